/*
 * Toggles a two-state lever when a figure interacts with it. The figure is placed at the
 * interaction point, and the pull or push animation and sound start. After that the stored state
 * flips, and every worker registered under IOwner is sent its command. The state is set to Pushed
 * in Start, so the first use pulls.
 */
namespace Quabetro.Dungeon
{
  using Cysharp.Threading.Tasks;
  using DG.Tweening;
  using NaughtyAttributes;
  using System;
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.Events;

  /// <summary>
  /// レバー式スイッチロジック
  /// </summary>
  public class LeverSwitchGimmick : BaseGimmick, IOwner
  {
    /// <summary>
    /// レバーの状態
    /// </summary>
    enum LeverState
    {
      Pulled,
      Pushed,
    }

    //--------------------------------------------
    // Unity Editor
    //--------------------------------------------
    [Header("プレイヤーがいるべき座標")]
    [SerializeField]
    private GameObject interacterPoint_;

    [Header("アニメーション制御器")]
    [SerializeField]
    private Animator animator_;

    //--------------------------------------------
    // Private
    //--------------------------------------------
    private LeverState leverState_;

    /// <summary>
    /// Reached only through the IOwner interface. When the list is empty, the lever toggles without
    /// notifying anything.
    /// </summary>
    List<IWorker> IOwner.Workers { get; set; } = new List<IWorker>();

    //--------------------------------------------
    // Monobehaviour method
    //--------------------------------------------

    protected override void initByAwake()
    {
    }

    protected override void initByStart()
    {
      this.leverState_ = LeverState.Pushed;
    }

    //--------------------------------------------
    // IEnterable method
    // 対象が一致した
    //--------------------------------------------
    protected async override UniTask onAct(IReadOnlyFigure figure)
    {
      figure.Transform.position = interacterPoint_.transform.position;
      figure.Transform.rotation = interacterPoint_.transform.rotation;

      // 状態遷移
      switch (leverState_)
      {
        case LeverState.Pulled:
          await pushLever(figure);
          break;
        case LeverState.Pushed:
          await pullLever(figure);
          break;
      }

      var owner = (this as IOwner);
      // Workers are notified in list order after the lever step. Each one is cast to
      // IEventInvokable and receives the command the owner maps to it, plus the figure and this
      // gameObject as sender. LiftGimmick uses that sender's position to decide whether to move.
      foreach (var worker in owner.Workers)
      {
        ((IEventInvokable)worker).InvokeEvent(owner.GetCommand(worker), figure, this.gameObject);
      }
    }

    private async UniTask pullLever(IReadOnlyFigure op)
    {
      // WhenAny resumes as soon as the first of the character animation, the lever animation or
      // the sound completes. The state can therefore flip, and workers fire, while the others are
      // still playing.
      await UniTask.WhenAny(
        op.CharaAnime.Ex.PlayEmotionAsync("LeverPull"),
        animator_.PlayAsync("Pull"),
        playLeverSound()
        );
      this.leverState_ = LeverState.Pulled;
    }

    private async UniTask pushLever(IReadOnlyFigure op)
    {
      await UniTask.WhenAny(
       op.CharaAnime.Ex.PlayEmotionAsync("LeverPush"),
       animator_.PlayAsync("Push"),
       playLeverSound()
       );
      this.leverState_ = LeverState.Pushed;
    }

    private async UniTask playLeverSound()
    {
      await playSeAsync("202_IronboxOpen", 1000);
    }
  }
}

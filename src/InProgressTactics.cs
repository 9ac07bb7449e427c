/*
 * Shows the title banner of the running plan. Open fills in the title and plays In; Close waits
 * for Out to finish, then clears every child TaskContents that Awake collected, including inactive
 * ones.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// 進行中の作戦テロップ
/// </summary>
[RequireComponent( typeof( UIPlayableEx ) )]
public class InProgressTactics : MonoBehaviourEx
{
  private UIPlayableEx uiPlayable_;
  private List<TaskContents> taskContents_;

  public TextMeshProUGUI TitleText;

  protected void Awake()
  {
    uiPlayable_ = this.GetComponent<UIPlayableEx>();
    taskContents_ = this.GetComponentsInChildren<TaskContents>( true ).ToList();
  }

  /// <summary>
  /// 作戦テロップを開く
  /// </summary>
  public void Open()
  {
    TitleText.text = Quabetro.Middleware.GameMaster.Player.Party.PlanInfo.Name;

    uiPlayable_.Play( "In" );
  }

  /// <summary>
  /// 作戦テロップを閉じる
  /// </summary>
  public async UniTaskVoid Close()
  {
    await uiPlayable_.PlayAsync( "Out" );

    // Clearing only after Out completes keeps the task icons visible while the banner animates
    // away.
    this.ClearTask();
  }

  public void ClearTask()
  {
    foreach( var task in taskContents_ )
    {
      task.ClearTask();
    }
  }
}

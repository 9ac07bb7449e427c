/*
 * Switches two serialized lists of scene objects on or off together and ties that switch to the
 * global directional light. Enable caches the current light and lerps toward the light named
 * "MinotaurRoomDirectionalLight". Disable reloads the cached light. Awake can run either path
 * once, as chosen per instance by awakeAction_. The subclass only adds the IEventInvokable members
 * to the same behaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using System.Linq;
using Game;
using Quabetro.ShaderBase.Graphics;
using Cysharp.Threading.Tasks;

namespace Quabetro.Dungeon
{
  public class ActiveController : MonoBehaviourEx
  {
    [SerializeField]
    List<GameObject> groupA_;

    [SerializeField]
    List<GameObject> groupB_;

    [Header("生成時の振る舞い")]
    [SerializeField]
    AwakeActionType awakeAction_ = default;

    enum AwakeActionType
    {
      None,
      Enable,
      Disable,
    }

    void Awake()
    {
      var readField = Middleware.GameMaster.ReadField;

      // Returning here also skips awakeAction_, so no group is toggled when no field is being
      // read.
      if (readField == null) { return; }

      // On any map whose template id is not 10069, the player camera's
      // LabyrinthSnowParticleSystem_ object is switched off; on that map it is left as it is.
      if (!(readField.Map.TemplateId.Equals(10069)))
      {
        if (GameManager.CameraHandler.PlayerCamera.LabyrinthSnowParticleSystem_ != null)
        {
          GameManager.CameraHandler.PlayerCamera.LabyrinthSnowParticleSystem_.SetActive(false);
        }
      }

      switch (awakeAction_)
      {
        case AwakeActionType.Enable:
          Enable();
          break;

        case AwakeActionType.Disable:
          Disable();
          break;

        default:
          break;
      }
    }

    public void Disable()
    {
      SetActiveGroupA(false);
      SetActiveGroupB(false);

      // Restores the light cached by enterMinotaurRoomProcess, so Disable is meant to follow an
      // Enable.
      leaveMinotaurRoomProcess();
    }

    public void Enable()
    {
      SetActiveGroupA(true);
      SetActiveGroupB(true);

      enterMinotaurRoomProcess();
    }

    #region Event

    void enterMinotaurRoomProcess()
    {
      if (GraphicsSetter<GameObject>.Instance)
      {
        var globalLightSetter = GraphicsSetter<GameObject>.Instance as GlobalLightSetter;

        // 前回保存したdirectionalLightを保存し直す
        globalLightSetter.SaveCurrentDirectionAsCache();

        // ミノタウロス部屋の条件に対応したライトをセットする
        globalLightSetter
          .TryLerpToTargetGlobalLight("MinotaurRoomDirectionalLight", 1.0f, globalLightSetter.destroyCancellationToken).Forget();

      }
    }

    void leaveMinotaurRoomProcess()
    {
      if (GraphicsSetter<GameObject>.Instance)
      {
        var globalLightSetter = GraphicsSetter<GameObject>.Instance as GlobalLightSetter;

        // 入る前に保存したdirectionalLightをセットする
        globalLightSetter.TryLoadLastCache();
      }
    }

    #endregion

    /// <summary>
    /// グループAのオブジェクトを表示/非表示する
    /// </summary>
    /// <param name="value"></param>
    public void SetActiveGroupA(bool value)
    {
      // Entries for which IsNull is true are skipped, so empty slots in the list do not stop the
      // loop.
      foreach (var v in groupA_.Where(v => !v.IsNull()))
      {
        v.SetActiveEx(value);
      }
    }

    /// <summary>
    /// グループBのオブジェクトを表示/非表示する
    /// </summary>
    /// <param name="value"></param>
    public void SetActiveGroupB(bool value)
    {
      foreach (var v in groupB_.Where(v => !v.IsNull()))
      {
        v.SetActiveEx(value);
      }
    }
  }
  public class ActiveControllerWithEventReceiver : ActiveController, IEventInvokable
  {
    IEventInvokable.SerialInfo IEventInvokable.Serial { get; set; }
    public void InvokeEvent(string eventName, IReadOnlyFigure figure, object by = null)
    {
    }
  }
}

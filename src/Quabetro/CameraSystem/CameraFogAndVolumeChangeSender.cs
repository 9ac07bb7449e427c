/*
 * On Start, tells the CameraFogController instance, if one exists, which fog data to use, keyed by
 * the current map's template ID or else by this object's name.
 */
using UnityEngine;

namespace Quabetro.CameraSystem
{
  // 各ステージのゲームオブジェクトにこのスクリプトをアタッチしといてな
  public class CameraFogAndVolumeChangeSender : MonoBehaviour
  {
    // stageIdを利用したいときに利用する
    public bool useStageId = false;
    public void Start()
    {
      if (useStageId)
      {
        CameraFogController.Instance?.UpdateCurrentFogData(Middleware.GameMaster.ReadField.Map.TemplateId.ToString());
      }
      else
      {
        CameraFogController.Instance?.UpdateCurrentFogData(this.gameObject.name);
      }
    }
  }
}

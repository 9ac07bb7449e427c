/*
 * Runs named groups of moves, rotations, fades and on/off toggles on its own GameObject. Start
 * copies the inspector list into a key-to-actions dictionary and, if enabled, registers itself
 * with each AnimateStateObjectController on its own Animator. DoControlEvent looks a key up and
 * dispatches each action by type. Move, rotate and fade start fire-and-forget UniTask loops that
 * step once per frame by Time.time; the on/off toggle takes effect at once. The nested
 * serializable types only hold inspector data, and their ShowIf flags reveal the fields that match
 * the chosen type.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using NaughtyAttributes;
using UnityEngine;

public class AnimateStateObjectControlReceiver : MonoBehaviour
{
    [Label("データリスト")]
    [SerializeField, AllowNesting]
    private List<ControlAction> dataList_;
    /// <summary>
    /// When false, Start stops after building the dictionary and no controller is wired to this
    /// receiver here.
    /// </summary>
    [SerializeField, Label("自分のアニメーターの通知を受ける")] 
    private bool toReceiveSelfAnimator_ = false;
    
    [System.Serializable]
    private struct SingleActionData
    {
        [Label("タイプ"), SerializeField, AllowNesting]      public  ControlType Type;
        [Label("移動設定"), SerializeField, AllowNesting, ShowIf("isMove_")]   public MoveData      MoveData;
        [Label("回転設定"), SerializeField, AllowNesting, ShowIf("isRotate_")]  public RotateData   RotateData;
        [Label("フェイド設定"), SerializeField, AllowNesting, ShowIf("isFade_")]   public FadeData     FadeData;
        [Label("On/Off設定"), SerializeField, AllowNesting, ShowIf("isActive_")] public ActiveData   ActiveData;

        /// <summary>
        /// ShowIf refers to these properties by their name strings, so renaming one hides its field
        /// in the inspector.
        /// </summary>
        private bool isMove_   => Type == ControlType.Move;
        private bool isRotate_ => Type == ControlType.Rotate;
        private bool isFade_   => Type == ControlType.Fade;
        private bool isActive_ => Type == ControlType.Active;
    }
    
    [System.Serializable]
    private struct MoveData
    {
        [Label("移動タイプ"), SerializeField, AllowNesting]  public MoveType Type;
        [Label("移動先"), SerializeField, ShowIf("isMoveToObj_"), AllowNesting]   public Transform TargetTransform;
        [Label("移動量"), SerializeField, ShowIf("isMoveWithOffset_"), AllowNesting]   public Vector3 Offset;
        [Label("移動時間(秒)"), SerializeField, AllowNesting]        public float   MoveTime;
        
        private bool isMoveToObj_     => Type == MoveType.ToObjectPos;
        private bool isMoveWithOffset_ => Type == MoveType.MoveOffset;
    }

    [System.Serializable]
    private struct RotateData
    {
        [Label("回転タイプ"), AllowNesting]           public RotateType Type;
        [Label("Up方向"), AllowNesting, ShowIf("isAroundUp_")]            public Vector3 UpVector;
        [Label("回転先の角度"), AllowNesting, ShowIf("isAroundUp_")]      public Vector3 GoalEulerAngle;
        [Label("回転時間(秒)"), AllowNesting, ShowIf("isAroundUp_")]      public float   RotateTime;
        [Label("ターゲット"), AllowNesting, ShowIf("isLookAt_")]        public Transform LookAtTarget;

        private bool isAroundUp_ => Type == RotateType.RotateAroundUp;
        private bool isLookAt_   => Type == RotateType.LookAt;
    }

    [System.Serializable]
    private enum ActiveType
    {
        On,
        Off
    }

    [System.Serializable]
    private struct ActiveData
    {
        [Label("On/Off"), AllowNesting] public ActiveType Type;
    }

    [System.Serializable]
    private struct ControlAction
    {
        [Label("操作のKey"), SerializeField, AllowNesting]      public  string ControlKey;
        [Label("全ての操作の設定"), SerializeField, AllowNesting] public  List<SingleActionData> ActionList;
    }
    
    [System.Serializable]
    private enum ControlType { Move, Rotate, Fade, Active }
    
    [System.Serializable]
    private struct FadeData
    {
        [Label("フェイドタイプ"), AllowNesting]    public FadeType Type;
        [Label("時間(秒)"), AllowNesting]       public float    Time;
    }
    
    [System.Serializable]
    private enum FadeType { FadeIn, FadeOut }

    [System.Serializable]
    private enum MoveType { ToObjectPos, MoveOffset }

    [System.Serializable]
    private enum RotateType {RotateAroundUp, LookAt }

    /// <summary>
    /// Not serialized, so it starts false and only the context menu in the test region turns it on.
    /// </summary>
    private bool isShowTestUi_ = false;
    
    [SerializeField, Label("テストデータ"), AllowNesting, ShowIf("isShowTestUi_")] private SingleActionData testData_;

    /// <summary>
    /// Filled in Start; a DoControlEvent call that comes before Start finds no key and only logs a
    /// warning.
    /// </summary>
    private Dictionary<string, List<SingleActionData>> controlDataDic_ = new Dictionary<string, List<SingleActionData>>();

    private void Start()
    {
        foreach (var controlAction in dataList_)
        {
            // TryAdd keeps the first list for a key and later duplicates are logged and skipped; a
            // null ControlKey makes TryAdd throw.
            if(!controlDataDic_.TryAdd(controlAction.ControlKey, controlAction.ActionList))
            {
                Debug.LogWarning(gameObject.name + "で"+ controlAction.ControlKey + "の操作が重複している");
                continue;
            }
        }

        if (toReceiveSelfAnimator_ == false)
        {
            return;
        }

        // Without an Animator on this object nothing is registered and no warning is given.
        if (gameObject.TryGetComponent<Animator>(out var myAnimator))
        {
            var controllers = myAnimator.GetBehaviours<AnimateStateObjectController>();

            foreach (var controller in controllers)
            {
                controller.SetControlReceiver(this);
            }
        }
    }


    /// <summary>
    /// Runs every action stored under the key in list order; the timed ones all start in the same
    /// frame and then run side by side.
    /// </summary>
    public void DoControlEvent(string eventKey)
    {
        if (controlDataDic_.TryGetValue(eventKey, out var actionList))
        {
            foreach (var it in actionList)
            {
                doControlData(it);
            }
        }
        else
        {
            Debug.LogWarning(gameObject.name + "での" + eventKey + "操作が見つからない");    
        }
    }

    private void doControlData(SingleActionData data)
    {
        switch (data.Type)
        {
            // Forget starts the task without awaiting it, so this call returns at once and the
            // task's exceptions do not reach the caller.
            case    ControlType.Move:   move(data.MoveData, gameObject).Forget();   break;
            case    ControlType.Rotate: rotate(data.RotateData, gameObject).Forget();   break;
            case    ControlType.Fade:   fade(data.FadeData, gameObject).Forget();   break;
            case    ControlType.Active: active(data.ActiveData, gameObject); break;
        }
    }

    private async UniTask move(MoveData data, GameObject target)
    {
        float startTime = Time.time;
        float goalTime = startTime + data.MoveTime;
        // The goal is fixed at the start, so a TargetTransform that moves later is not followed.
        var goalPos = getGlobalPos(data, target.transform);
        var oriPos = target.transform.position;

        await foreach (var _ in UniTaskAsyncEnumerable.EveryUpdate())
        {
            // Example: MoveTime 2 and 1 s elapsed give rate 0.5, the midpoint; Vector3.Lerp clamps
            // rate to 0..1, so overshooting frames stay at the goal.
            float rate = (Time.time - startTime) / data.MoveTime;
            var moveToPos = Vector3.Lerp(oriPos, goalPos, rate);
            target.transform.SetPosition(moveToPos);

            
            // The check follows the step, so the last frame snaps exactly onto goalPos before the
            // loop ends.
            if (Time.time > goalTime)
            {
                //　終了　予定時間が過ぎてたら
                target.transform.SetPosition(goalPos);
                break;
            }
        }
    }

    private Vector3 getGlobalPos(MoveData data, Transform moveObject)
    {
        switch (data.Type)
        {
            case MoveType.ToObjectPos:  return data.TargetTransform.position;
            case MoveType.MoveOffset:
                // TransformVector applies rotation and scale, so Offset is read in local axes:
                // rotated 90 degrees about Y, an Offset of (0,0,1) moves along world +X.
                return moveObject.transform.position + moveObject.transform.TransformVector(data.Offset);
            default:
                // Only reached for a value outside the two defined move types.
                throw new System.Exception("Animate State Object Controller 移動設定が間違っている");
        }
    }
    
    private async UniTask rotate(RotateData data, GameObject target)
    {
        switch (data.Type)
        {
            case RotateType.RotateAroundUp: await rotateWithAxisAndAngle(data, target);     break;
            case RotateType.LookAt:         await keepLookAt(data, target); break;
        }
    }

    private async UniTask rotateWithAxisAndAngle(RotateData data, GameObject target)
    {
        float startTime = Time.time;
        float goalTime = startTime + data.RotateTime;
        var oriEulerAngle = target.transform.localEulerAngles;

        await foreach (var _ in UniTaskAsyncEnumerable.EveryUpdate(PlayerLoopTiming.TimeUpdate))
        {
            // The check comes before the step, so the final frame writes the goal angles directly.
            if(Time.time > goalTime)
            {
                // ゴールを行き過ぎるのを防ぐ為、加算では無く、値代入
                target.transform.localEulerAngles = data.GoalEulerAngle;
                break;
            }
            
            var rate = (Time.time - startTime) / data.RotateTime;
            // Each Euler component is interpolated on its own: from Y 350 to Y 10, the midpoint is
            // Y 180, so the turn is not the short 20 degree path.
            var currentEulerAngle = Vector3.Lerp(oriEulerAngle, data.GoalEulerAngle, rate);

            // オブジェクトを自身の座標軸上を軸に回転する
            target.transform.localEulerAngles = currentEulerAngle;
        }
    }

    private async UniTask keepLookAt(RotateData data, GameObject target)
    {
        // Nothing in this loop ends it, so the object keeps facing LookAtTarget every frame from
        // then on.
        await foreach (var _ in UniTaskAsyncEnumerable.EveryUpdate())
        {
            target.transform.LookAt(data.LookAtTarget);
        }
    }
    
    private async UniTask fade(FadeData data, GameObject target)
    {
        switch (data.Type)
        {
            // 目標値から初期値に戻す使用
            case FadeType.FadeIn:  await fadeProcess(0.0f, 1.0f, data.Time, target);   break;
            case FadeType.FadeOut: await fadeProcess(1.0f, 0.0f, data.Time, target);   break;
            default: return;
        }
    }

    private void active(ActiveData data, GameObject target)
    {
        switch (data.Type)
        {
            case    ActiveType.On:  target.SetActiveEx(true);   break;
            case    ActiveType.Off: target.SetActiveEx(false);    break;
        }
    }


    private async UniTask fadeProcess(float startValue, float endValue, float fadeTime, GameObject target)
    {
        // The list is taken once, including inactive children; with no Renderer at all, the index
        // below throws.
        var rendererList = new List<Renderer>(target.GetComponentsInChildren<Renderer>(true));
        var setShaderKey = Shader.PropertyToID("_AlphaFade");

        // FadeIn用
        if (rendererList[0].material.HasFloat(setShaderKey))
        {
            startValue = rendererList[0].material.GetFloat(setShaderKey);
        }
        
        foreach (var r in target.GetComponentsInChildren<Renderer>(true))
        {
            // Shadow-only renderers are disabled before the fade starts and are not turned back on
            // in this method.
            if (r.shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly)
            {
                r.enabled = false;
            }
        }

        float startTime = Time.time;
        float goalTime = Time.time + fadeTime;

        await foreach (var _ in UniTaskAsyncEnumerable.EveryUpdate(PlayerLoopTiming.TimeUpdate))
        {
            float rate = (Time.time - startTime) / fadeTime;
            float currentValue = Mathf.Lerp(startValue, endValue, rate);
            // Mathf.Lerp already clamps the rate, so this clamp matters only when the alpha read
            // from the material lies outside 0..1.
            currentValue = Mathf.Clamp(currentValue, 0.0f, 1.0f);

            foreach (var renderer in rendererList)
            {
                // Skips renderers destroyed during the fade, which compare equal to null in Unity.
                if (renderer == null)
                {
                    continue;
                }
                
                // Renderer.materials returns per-renderer material instances, so the whole
                // hierarchy is faded without editing shared material assets.
                foreach (var mat in renderer.materials)
                {
                    if (mat == null)
                    {
                        continue;                        
                    }

                    mat.SetFloat(setShaderKey, currentValue);
                }
            }

            // Example: with fadeTime 0.5, the frame past 0.5 s has already written the clamped end
            // value before the loop stops.
            if (Time.time > goalTime)
            {
                break;
            }
        }
    }
    
    
    
    //region --- ここからテスト用---
    /// <summary>
    /// テストデータ表示
    /// </summary>
    [ContextMenu("テスト用UIを表示")]
    private void showTestUiPanel()
    {
        isShowTestUi_ = true;
    }

    [Button("操作テスト"), ShowIf("isShowTestUi_")]
    private void testData()
    {
        // Sends the inspector test entry through the same dispatch as a keyed action.
        doControlData(testData_);
    }
    //endregion --- ここまでテスト用---
}

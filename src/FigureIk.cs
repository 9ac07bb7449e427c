/*
 * Drives a figure's inverse kinematics once it is initialized. It moves the eye bones under the
 * head when look-at IK is active, caches the full-body solver, and hands the figure and game board
 * to the look-at mediator. The private handlers pass target updates, animation frame events,
 * look-at commands and skill cancellation to the mediator's look-at system, which changes its rule
 * type, rig setting or forced target. Each frame, Update sets the full-body solver's position
 * weight from whether the figure can move, with a counter acting as a short cooldown.
 */
using CharacterSystem;
using RootMotion.FinalIK;
using UnityEngine;
using Views.FigureResponseHandler.FigureIk.LookAt.Rule;
using Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem;

/// <summary>
/// IK用の動作を受け持つクラス
/// </summary>
public class FigureIk : FigureCommandResponseHandler
{
    /// <summary>
    /// 多分 FullBodyIkの子要素を拘束するIK Solver
    /// </summary>
    private IKSolver fullBodyBipedIKSolver = null;

    /// <summary>
    /// 注目システムのメディエーター
    /// </summary>
    [NaughtyAttributes.Label("注目システム")]
    [SerializeField] private LookAtSystemMediator lookAtSystemMediator_ = null;

    /// <summary>
    /// IKを再度有効化する制限カウント
    /// </summary>
    private int canMovingCount_ = 0;

    protected override void afterInit()
    {
        // Eyes are reparented only when the look-at IK component exists and is enabled; otherwise
        // they keep their original parents.
        if (figure_.Avatar.RMLookAtIK && figure_.Avatar.RMLookAtIK.enabled)
        {
            setEyeObjectsToHead();
        }

        // The full-body component is optional; without it the solver field stays null and Update
        // never touches IK weight.
        FullBodyBipedIK fullBodyBipedIK = figure_.GameObject.GetComponent<FullBodyBipedIK>();
        if (fullBodyBipedIK)
        {
            fullBodyBipedIKSolver = fullBodyBipedIK.GetIKSolver();
        }

        // Initializes the mediator, which creates the LookAtSystem that every handler below reads.
        setLookAtSystem();
    }

    /// <summary>
    /// 眼をIK対象の頭 Boneに付与する
    /// </summary>
    private void setEyeObjectsToHead()
    {
        // Without a head bone neither eye is moved; otherwise each eye is reparented on its own,
        // so a missing eye does not stop the other.
        if (!figure_.Avatar.TryGetParts(AvatarPartsInfo.AvatarPartsType.Head, out Transform head))
        {
            return;
        }

        if (figure_.Avatar.TryGetParts(AvatarPartsInfo.AvatarPartsType.RightEye, out Transform right))
        {
            right.SetParent(head);
        }
        
        if (figure_.Avatar.TryGetParts(AvatarPartsInfo.AvatarPartsType.LeftEye, out Transform left))
        {
            left.SetParent(head);
        }
    }

    /// <summary>
    /// 注目システムの Setupをする
    /// </summary>
    private void setLookAtSystem()
    {
        if (lookAtSystemMediator_ == null) return;

        lookAtSystemMediator_.Init(gameObject, figure_, gameBoard_);
    }

    /// <summary>
    /// ターゲットが更新された
    /// </summary>
    /// <param name="res"></param>
    private void doUpdateTarget(Command.UpdateTargetResponse res)
    {
        lookAtSystemMediator_.LookAtSystem.UpdateFigureTargetId(res.TargetFigureId);
    }

    /// <summary>
    /// アニメーションイベントが来た。
    /// </summary>
    /// <param name="animationEvent"></param>
    private void onAnimationEvent(AnimationFrameEvent animationEvent)
    {
        switch (animationEvent.Event)
        {
        case AnimationFrameEvent.EventType.LookAtForceOn:
            lookAtSystemMediator_.LookAtSystem.SetRuleType(LookAtRule.RuleType.ForceOn);
            log($"Set look at force on, current: {lookAtSystemMediator_.LookAtSystem.CurrentRuleType.ToString()}");
            break;

        case AnimationFrameEvent.EventType.SetLookAtDefault:
            lookAtSystemMediator_.LookAtSystem.SetRuleType(LookAtRule.RuleType.Default);
            log($"Set look at default");
            break;

        case AnimationFrameEvent.EventType.LookAtForceOff:
            lookAtSystemMediator_.LookAtSystem.SetRuleType(LookAtRule.RuleType.ForceOff);
            log($"Set look at off");
            break;

        case AnimationFrameEvent.EventType.SwitchRig:
            // The event's Key selects which rig setting the look-at system switches to.
            lookAtSystemMediator_.LookAtSystem.ChangeSettingTo(animationEvent.Key);
            break;
        }
    }

    /// <summary>
    /// 注目の状態を更新する命令が来た
    /// </summary>
    /// <param name="res"></param>
    private void onLookAtResponse(Command.SetLookAtResponse res)
    {
        log($"Set look at from response: {res.LookAtSetting.ToString()}".AttachColor(Color.cyan));
        switch (res.LookAtSetting)
        {
        case Command.SetLookAtResponse.Types.LookAtSetting.ForceLook:
            // A force-look aimed at a figure id that is not on the board is ignored.
            if (gameBoard_.TryGetFigure(res.FigureId, out IReadOnlyFigure lookAtTarget))
            {
                lookAtSystemMediator_.LookAtSystem.ForceLookAt(lookAtTarget.Transform);
            }
            break;

        case Command.SetLookAtResponse.Types.LookAtSetting.CancelForceLook:
            lookAtSystemMediator_.LookAtSystem.CancelForceLookAt();
            break;
        }
    }

    /// <summary>
    /// アクションスキル終了時
    /// </summary>
    private void onActionSkillCancel()
    {
        lookAtSystemMediator_.LookAtSystem.ResetRuleType();
    }

    /// <summary>
    /// FullBodyIKの Weightをアニメーターの値で単純制御する。
    /// FullBodyIKの Transformが壊れてしまう問題を回避するため
    /// なんちゃってハック
    /// </summary>
    private void Update()
    {
        if (fullBodyBipedIKSolver is not null)
        {
            // Weight stays 0 while the figure cannot move and for ten frames after it can again.
            // Example: CanMoving turns true with the counter at 10; the frames with counts 10 down
            // to 1 give weight 0, and the eleventh frame, at count 0, gives 1.
            var weight = canMovingCount_ > 0 || !figureData_.CanMoving ? 0 : 1f;
            fullBodyBipedIKSolver.IKPositionWeight = weight;

            if (figureData_.CanMoving)
            {
                canMovingCount_--;
            }
            else
            {
                // Reset to 10 on every frame the figure cannot move, so the cooldown only starts
                // counting down once movement resumes.
                canMovingCount_ = 10;
            }
        }
    }
}

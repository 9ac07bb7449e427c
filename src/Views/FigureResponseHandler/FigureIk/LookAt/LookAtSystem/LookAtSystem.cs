/*
 * Coordinates where a figure looks. Init builds a LookAtTargetHandler and a LookAtRule from the
 * setting, lets the subclass create the IK implementation in subInit, then copies the weight
 * change time to it, so subInit must assign lookAtImplement_. Every public change to the
 * high-priority aim, the figure target id or the rule type ends in UpdateActualAim. That method
 * asks the rule for an aim, moves the aim mover, and switches the IK implementation on or off.
 * LookAtSystemFactory picks the subclass by SystemType and initialises it.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;
using Views.FigureResponseHandler.FigureIk.LookAt.QuabetroLookAt;
using Views.FigureResponseHandler.FigureIk.LookAt.IkSettingSwitcher;
using Views.FigureResponseHandler.FigureIk.LookAt.Rule;
using Views.FigureResponseHandler.FigureIk.LookAt.Rule.PositionPreset;

namespace Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem
{
    public abstract class LookAtSystem
    {
        private LookAtAimMover lookAtAimMover_;
        private LookAtRule lookAtRule_;
        /// <summary>
        /// Remembered so that ResetRuleType and CancelForceLookAt can return to the starting rule.
        /// </summary>
        private LookAtRule.RuleType initRuleType_;
        /// <summary>
        /// Used for warning messages and as the source of the destroy cancellation token passed to
        /// the IK implementation.
        /// </summary>
        private GameObject user_;

        protected abstract QuabetroLookAt.QuabetroLookAt lookAtImplement_ { get; set; }
        protected LookAtTargetHandler targetHandler_ { get; set; }
        /// <summary>
        /// Stays null unless a subclass assigns it; ChangeSettingTo and GetCurrentSettingKey both
        /// handle that null.
        /// </summary>
        protected virtual IkSettingSwitcher.IkSettingSwitcher settingSwitcher_ { get; set; }

        /// <summary>
        /// Every other member relies on fields set here, so Init must run first; the factory calls
        /// it.
        /// </summary>
        public void Init(LookAtSystemSetting setting)
        {
            targetHandler_ = new LookAtTargetHandler();
            lookAtRule_ = new LookAtRule(targetHandler_, setting.PositionPreset);
            lookAtRule_.SetGetFigureTransformFunc(setting.GetFigureTransformFunc);
            lookAtRule_.SetCheckIsIdleFunc(setting.IsIdleStateFunc);
            initRuleType_ = setting.InitRuleType;
            lookAtRule_.SetRuleType(initRuleType_);
            lookAtAimMover_ = setting.LookAtAimMover;
            user_ = setting.User;
            // subInit must come before afterInit, because afterInit writes to lookAtImplement_,
            // which only subInit creates.
            subInit(setting);
            afterInit(setting);
        }

        protected virtual void subInit(LookAtSystemSetting setting)
        {
        }

        private void afterInit(LookAtSystemSetting setting)
        {
            lookAtImplement_.WeightChangeSecond = setting.WeightChangeSecond;
        }
        
        public float CurrentLookAtWeight  => lookAtImplement_.Weight;

        
        // 視線を指定のTransformで操作する
        public void ForceLookAt(Transform aimTransform)
        {
            // The aim is set before the rule type so that the update run inside SetRuleType
            // already sees the new aim.
            targetHandler_.SetHighPriorityLookAtAim(aimTransform);
            SetRuleType(LookAtRule.RuleType.ForceOn);
        }

        public void ForceLookAt(string positionPresetKey)
        {
            // Looks up a named preset transform; an unknown key only logs a warning and leaves the
            // aim and rule as they were.
            if (lookAtRule_.TryGetPositionPreset(positionPresetKey, out var pos))
            {
                ForceLookAt(pos);
            }
            else
            {
                Debug.LogWarning(user_.name + " 注目システムエラー : 注目位置 " + positionPresetKey + " が存在してない");
            }
        }

        public void SetHighPriorityLookAtAim(Transform aimTransform)
        {
            // Unlike ForceLookAt, this keeps the current rule type, so whether the aim is actually
            // used depends on that rule.
            targetHandler_.SetHighPriorityLookAtAim(aimTransform);
            UpdateActualAim();
        }

        // 注目対象のmainAimを更新
        public void UpdateActualAim()
        {
            // When the rule yields an aim, the mover follows it and the IK is switched on.
            // Otherwise the IK is switched off, and the callback given to SetActive removes the
            // default preset position from the mover.
            var hasAim = lookAtRule_.TryGetAimTransform(out var aim);
            System.Action onActiveEnded = null;
            if (hasAim)
            {
                lookAtAimMover_.LookAtTargetFollowTo(aim);
            }
            else
            {
                var defaultTransform = lookAtRule_.GetDefaultPosition();
                // The default transform is captured now, so the callback removes that same
                // transform whenever it runs.
                onActiveEnded = () => lookAtAimMover_.RemoveFollowTarget(defaultTransform);
            }
            // The user's destroy token ties the IK weight transition to the lifetime of the user
            // GameObject.
            lookAtImplement_.SetActive(hasAim,user_.GetCancellationTokenOnDestroy(),onActiveEnded);
        }
        
        public void CancelForceLookAt()
        {
            // Clears the high-priority aim and returns to the initial rule; the aim update happens
            // inside SetRuleType.
            targetHandler_.RemoveHighPriorityLookAtAim();
            ResetRuleType();
        }

        public void RemoveHighPriorityLookAtAim()
        {
            // Keeps the current rule type, unlike CancelForceLookAt.
            targetHandler_.RemoveHighPriorityLookAtAim();
            UpdateActualAim();
        }
        
        public Transform GetHighPriorityLookAtAim() => targetHandler_.GetHighPriorityLookAtAim();


        public void UpdateFigureTargetId(int id)
        {
            // Changing the tracked figure id re-evaluates the aim at once.
            targetHandler_.UpdateFigureTargetId(id);
            UpdateActualAim();
        }

        public int GetFigureTargetId() => targetHandler_.GetFigureTargetId();

        public void ResetRuleType() => SetRuleType(initRuleType_);

        public void SetRuleType(LookAtRule.RuleType ruleType)
        {
            lookAtRule_.SetRuleType(ruleType);
            UpdateActualAim();
        }

        public bool TryGetAimTransform(out Transform result) => lookAtRule_.TryGetAimTransform(out result);
        public LookAtRule.RuleType CurrentRuleType => lookAtRule_.CurrentRuleType;

        public void ChangeSettingTo(string settingKey)
        {
            // Does nothing when no switcher was created.
            settingSwitcher_?.SwitchTo(settingKey);
        }

        public string GetCurrentSettingKey()
        {
            // An empty string means this system has no setting switcher.
            if (settingSwitcher_ == null)
                return string.Empty;

            return settingSwitcher_.GetCurrentKey();
        }
    }

    public static class LookAtSystemFactory
    {
        public static LookAtSystem GetLookAtSystem(LookAtSystemSetting setting)
        {
            LookAtSystem result;
            // Any SystemType other than FinalIk or MultiAim falls back to NotWorkLookAtSystem.
            switch (setting.SystemType)
            {
                case LookAtSystemType.FinalIk:
                    result = new FinalIkLookAtSystem();
                    break;
                case LookAtSystemType.MultiAim:
                    result = new MultiAimLookAtSystem();
                    break;
                default:
                    result = new NotWorkLookAtSystem();
                    break;
            }
            
            // Init runs here, so every system the factory returns is ready to use.
            result.Init(setting);
            return result;
        }
        
    }
    
    [System.Serializable]
    public struct LookAtSystemSetting
    {
        [Label("注目システムのタイプ")][AllowNesting]
        public LookAtSystemType SystemType;
        [Label("Final IK のシステムで必要なコンポーネント") ][ShowIf(nameof(SystemType),LookAtSystemType.FinalIk)][AllowNesting]
        public FinalIkLookAtSystem.NecessaryComponent FinalIkNecessaryComponent;
        /// <summary>
        /// Read by MultiAimLookAtSystem and shown only when SystemType is MultiAim.
        /// </summary>
        [Label("Final IK のシステムで必要なコンポーネント") ][ShowIf(nameof(SystemType),LookAtSystemType.MultiAim)][AllowNesting]
        public MultiAimLookAtSystem.NecessaryComponent MultiAimNecessaryComponent;
        /// <summary>
        /// Copied into the IK implementation by afterInit.
        /// </summary>
        [Label("WeightのOn/Off秒数") ][AllowNesting]
        public float WeightChangeSecond;
        [Label("注目目標の移動")][AllowNesting]
        public LookAtAimMover LookAtAimMover;
        [Label("最初の注目ルール")][AllowNesting]
        public LookAtRule.RuleType InitRuleType;
        [SerializeField] [Label("事前設定の位置データ")][DeepNaughty]
        public Rule.PositionPreset.PositionPreset PositionPreset;

        /// <summary>
        /// Only MultiAimLookAtSystem reads this, to decide whether to build a RigSwitcher.
        /// </summary>
        [Label("設定を切り替え可能")][AllowNesting]
        public bool CanSwitchIkSetting;
        
        [Label("設定を切り替える秒数")][ShowIf(nameof(CanSwitchIkSetting))][AllowNesting]
        public float IkSettingSwitchSecond;

        [Label("Rig切り替えの設定") ][ShowIf(nameof(showSwitchRigSetting_))][AllowNesting]
        public RigSwitcher.SwitchRigInfo SwitchRigInfo;

        /// <summary>
        /// The rig settings are shown only when both MultiAim and switching are chosen, which is
        /// the only case in which a RigSwitcher is built.
        /// </summary>
        [HideInInspector]
        private bool showSwitchRigSetting_ =>
            SystemType == LookAtSystemType.MultiAim
            && CanSwitchIkSetting;
        
        
        /// <summary>
        /// Assigned from code rather than the inspector, and handed to the rule in Init.
        /// </summary>
        public System.Func<int, Transform> GetFigureTransformFunc;
        public System.Func<bool> IsIdleStateFunc;

        /// <summary>
        /// Assigned from code; supplies the name used in warnings and the destroy token used in
        /// UpdateActualAim.
        /// </summary>
        [HideInInspector] public GameObject User;
    }
}

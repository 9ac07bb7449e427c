/*
 * Decides whether and where a figure looks. SetRuleType picks the activation rule,
 * TryGetAimTransform consults it before asking AimTransformRule for a target, and position lookups
 * go straight to the PositionPreset.
 */
using System;
using Views.FigureResponseHandler.FigureIk.LookAt.Rule.PositionPreset;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.Rule
{
    public class LookAtRule
    {
        private AimTransformRule aimTransformRule_;
        private ActiveRule activeRule_;

        private Func<bool> isIdleState_;
        private PositionPreset.PositionPreset positionPreset_;

        public RuleType CurrentRuleType => activeRule_.Type;

        public enum RuleType
        {
            Default,
            ForceOn,
            ForceOff,
        }

        public LookAtRule(LookAtTargetHandler targetHandler, PositionPreset.PositionPreset positionPreset)
        {
            aimTransformRule_ = new AimTransformRule(targetHandler);
            positionPreset_ = positionPreset;
        }

        public void SetGetFigureTransformFunc(Func<int, Transform> getFigureTransform) =>
            aimTransformRule_.SetGetFigureTransformFunc(getFigureTransform);

        public void SetCheckIsIdleFunc(Func<bool> isIdleState) => isIdleState_ = isIdleState;

        /// <summary>
        /// Call SetCheckIsIdleFunc before choosing Default, because DefaultRule keeps the idle
        /// check it is given here, so setting the check later has no effect until SetRuleType runs
        /// again. Any value other than Default or ForceOn yields ForceOff.
        /// </summary>
        public void SetRuleType(RuleType ruleType)
        {
            activeRule_ = ruleType switch
            {
                RuleType.Default => new DefaultRule(isIdleState_),
                RuleType.ForceOn => new ForceOn(),
                _ => new ForceOff()
            };
        }

        public bool TryGetPositionPreset(string key, out Transform result) => positionPreset_.TryGetPosition(key, out result);
        public Transform GetDefaultPosition() => positionPreset_.GetDefaultPosition();

        /// <summary>
        /// SetRuleType must have been called first, since activeRule_ starts null. The != null test
        /// uses Unity's equality, so a destroyed Transform also counts as no target.
        /// </summary>
        public bool TryGetAimTransform(out Transform aimTransform)
        {
            aimTransform = null;
            if (activeRule_.GetActive())
                aimTransform = aimTransformRule_.GetCurrentAimTransform();

            return aimTransform != null;
        }
    }
}

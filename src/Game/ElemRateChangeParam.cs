/*
 * ElemParamUtil.Match decides whether an entry's element applies to a parameter's element, and
 * ElemRateChangeParam uses it to restrict a rate parameter to one element before the base
 * RateChangeParam does the arithmetic.
 */
using System;
using Master;

namespace Game
{
    public static class ElemParamUtil
    {
        public static bool Match(SkillElement element, SkillElement argElem)
        {
            // Standard doubles as the target for entries tagged All; for instance Match(Standard,
            // All) is true but Match(Fire, All) is false.
            if ( element == SkillElement.Standard && argElem == SkillElement.All )
            {
                return true;
            }

            if ( element == argElem )
            {
                return true;
            }

            return false;
        }
    }

    public class ElemRateChangeParam : RateChangeParam
    {
        private SkillElement skillElement_ = SkillElement.All;

        /// <summary>
        /// elem defaults to All, which the constructor rejects, so every caller must name an
        /// element.
        /// </summary>
        public ElemRateChangeParam(string displayMessage, SkillElement elem = SkillElement.All, ChangeParamType upType = ChangeParamType.NoneChangeParamType, ChangeParamType downType = ChangeParamType.NoneChangeParamType, ChangeParamType rateType = ChangeParamType.NoneChangeParamType, float value = 1.0f)
            : base(displayMessage, upType, downType, rateType, value)
        {
            skillElement_ = elem;
            if ( skillElement_ == SkillElement.All )
            {
                throw new Exception("SkillElement.All は指定できません。");
            }
        }

        protected override void update(ChangeParam param, int count)
        {
            if ( ElemParamUtil.Match(this.skillElement_, param.Elem) )
            {
                doUpdate( param.Type, param.Rate, count );
            }
        }
    }
}

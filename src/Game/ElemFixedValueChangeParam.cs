/*
 * Fixed-value parameter bound to a single element: it applies up and down entries whose element
 * passes ElemParamUtil.Match, adding or subtracting their Amount times count through the base
 * class's doUpdate.
 */
using System;
using Master;

namespace Game
{
    /// <summary>
    /// 属性によって固定値が変更される変更パラメータ
    /// </summary>
    public class ElemFixedValueChangeParam : FixedValueChangeParam
    {
        private SkillElement skillElement_ = SkillElement.All;

        public ElemFixedValueChangeParam(string displayMessage, SkillElement elem, ChangeParamType upType = ChangeParamType.NoneChangeParamType, ChangeParamType downType = ChangeParamType.NoneChangeParamType, int value = 0)
            :base(displayMessage, upType, downType, value)
        {
            skillElement_ = elem;
            // All is rejected because this class matches entries by one specific element; Standard
            // is the element that also accepts entries tagged All.
            if ( skillElement_ == SkillElement.All )
            {
                throw new Exception("SkillElement.All は指定できません。");
            }
        }

        protected override void update(ChangeParam param, int count)
        {
            if ( ElemParamUtil.Match( this.skillElement_, param.Elem ) )
            {
                doUpdate( param.Type, param.Amount, count );
            }
        }
    }
}

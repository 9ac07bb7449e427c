/*
 * Keeps an integer that starts at a configured default and moves up or down as matching entries
 * arrive, each contributing Amount times the stack count. This class takes only entries tagged
 * SkillElement.All; ElemFixedValueChangeParam overrides update to filter by element and then
 * reuses doUpdate. Reset restores the default and ToDisplayText prints a signed value.
 */
using System;
using Master;

namespace Game
{
    /// <summary>
    /// 固定値変更パラメータ
    /// </summary>
    public class FixedValueChangeParam : BaseChangeParam<int>
    {
        /// <summary>
        /// Starting value given to the constructor, restored by Reset.
        /// </summary>
        private int defaultValue_;

        private string displayMessage_ = "";

        private ChangeParamType upType_ = ChangeParamType.NoneChangeParamType;
        private ChangeParamType downType_ = ChangeParamType.NoneChangeParamType;

        public FixedValueChangeParam(string displayMessage, ChangeParamType upType, ChangeParamType downType, int value = 0)
        {
            displayMessage_ = displayMessage;
            Value = value;
            defaultValue_ = value;
            upType_ = upType;
            downType_ = downType;
        }

        public override void Reset()
        {
            Value = defaultValue_;
        }

        public override string ToDisplayText()
        {
            var valueText = createText( Value );
            return string.Format( "{0} {1}", displayMessage_, valueText );
        }

        protected override bool match(ChangeParamType type)
        {
            if ( type == upType_ || type == downType_ )
            {
                return true;
            }
            return false;
        }

        protected override void update(ChangeParam param, int count)
        {
            // Element-tagged entries are left to the element-specific subclass, so they do not
            // also change this element-free value.
            if ( param.Elem == SkillElement.All )
            {
                doUpdate( param.Type, param.Amount, count );
            }
        }

        protected void doUpdate(ChangeParamType type, int changeValue, int count)
        {
            if ( type == upType_ )
            {
                Value = getUpValue( changeValue, count);
                return;
            }

            if ( type == downType_ )
            {
                Value = getDownValue( changeValue, count);
                return;
            }
        }

        /// <summary>
        /// Amount 5 with count 3 moves a value of 10 to 25; getDownValue would give -5.
        /// </summary>
        private int getUpValue(int value, int count)
        {
            return Value + ( value * count );
        }

        private int getDownValue(int value, int count)
        {
            return Value - ( value * count );
        }

        /// <summary>
        /// 表示用の値を作成する
        /// </summary>
        private string createText(int value)
        {
            // 0 prints as 0, 7 as +7 and -3 as -3, since a negative int already carries its sign.
            if ( value == 0 )
            {
                return "0";
            }

            if ( value > 0 )
            {
                return string.Format("+{0}", value);
            }
            else
            {
                return value.ToString();
            }
        }
    }
}

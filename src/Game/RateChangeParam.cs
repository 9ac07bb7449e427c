/*
 * Keeps a float multiplier that starts at a configured default and is changed by up to three entry
 * types: the rate type multiplies by Rate raised to the stack count, the up type adds Rate times
 * count, and the down type subtracts it. Only element-free entries are taken here;
 * ElemRateChangeParam overrides update to filter by element and reuses doUpdate. ToDisplayText
 * expresses the value as a percent difference from 1.
 */
using System;
using Master;

namespace Game
{
    /// <summary>
    /// 割合変更パラメータ
    /// </summary>
    public class RateChangeParam : BaseChangeParam<float>, IReadOnlyBaseChangeParam<float>
    {
        /// <summary>
        /// Restored by Reset; 1 unless the constructor is given another value.
        /// </summary>
        private float defaultValue_;

        private string displayMessage_ = "";

        private ChangeParamType upType_         = ChangeParamType.NoneChangeParamType;
        private ChangeParamType downType_       = ChangeParamType.NoneChangeParamType;
        private ChangeParamType rateType_       = ChangeParamType.NoneChangeParamType;

        public RateChangeParam(string displayMessage, ChangeParamType upType = ChangeParamType.NoneChangeParamType, ChangeParamType downType = ChangeParamType.NoneChangeParamType, ChangeParamType rateType = ChangeParamType.NoneChangeParamType, float value = 1)
        {
            displayMessage_ = displayMessage;
            Value = value;
            defaultValue_ = value;
            upType_ = upType;
            downType_ = downType;
            rateType_ = rateType;
        }

        public override void Reset()
        {
            Value = defaultValue_;
        }

        public override string ToDisplayText()
        {
            var rateText = createRateText( Value );
            return string.Format( "{0} {1}", displayMessage_, rateText );
        }

        protected override bool match(ChangeParamType type)
        {
            if ( type == rateType_ || type == upType_ || type == downType_ )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override void update(ChangeParam param, int count)
        {
            if (param.Elem == SkillElement.All )
            {
                doUpdate( param.Type, param.Rate, count );
            }
        }

        /// <summary>
        /// Entries apply in arrival order, and mixing kinds makes that order matter: from 1, an up
        /// entry of 0.2 then a rate entry of 1.5 gives 1.8, while the reverse gives 1.7.
        /// </summary>
        protected void doUpdate(ChangeParamType type, float changeValue, int count)
        {
            if ( type == rateType_ )
            {
                Value = getRateValue( changeValue, count );
                return;
            }

            if ( type == upType_ )
            {
                Value = getUpValue( changeValue, count );
                return;
            }

            if ( type == downType_ )
            {
                Value = getDownValue( changeValue, count );
                return;
            }
        }

        private float getUpValue(float rate, float count)
        {
            return Value + ( rate * count );
        }

        private float getDownValue(float rate, float count)
        {
            return Value - ( rate * count );
        }

        /// <summary>
        /// For Rate 1.2 and count 2 a value of 1 becomes 1.44; count 1 multiplies once.
        /// </summary>
        private float getRateValue(float rate, float count)
        {
            return Value * (float)Math.Pow( rate, count );
        }

        /// <summary>
        /// 表示用の値を作成する
        /// </summary>
        private string createRateText(float rate)
        {
            // The text is the distance from 1 in percent: 1 prints 0%, 1.5 passes 50 to
            // GameMath.FloorToPositive behind a plus sign, and 0.5 passes 50 behind a minus sign.
            if ( rate == 1 )
            {
                return "0%";
            }

            if ( rate > 1 )
            {
                return string.Format("+{0}%", (GameMath.FloorToPositive((rate - 1) * 100f)));
            }
            else
            {
                return string.Format("-{0}%", (GameMath.FloorToPositive((1 - rate) * 100f)));
            }
        }
    }
}

/*
 * Counts extra cooldown slots: starts at 0, each AddCooldownSlot entry adds its amount times the
 * stack count, and Reset returns the count to 0.
 */
using System;
using Master;


namespace Game
{
    public class CooldownSlotNumChangeParam : BaseChangeParam<int>
    {
        public CooldownSlotNumChangeParam()
        {
            Value = 0;
        }

        public override string ToDisplayText()
        {
            return string.Format("クールダウンスロット増加 x{0}", Value);
        }

        protected override bool match(ChangeParamType type)
        {
            if ( type == ChangeParamType.AddCooldownSlot )
            {
                return true;
            }

            return false;
        }

        public override void Reset()
        {
            Value = 0;
        }

        protected override void update(ChangeParam param, int count)
        {
            switch ( param.Type )
            {
                case ChangeParamType.AddCooldownSlot:
                    // AmountOrDefault is given 1 as its fallback; with an amount of 2 and count 3
                    // the value rises by 6.
                    Value += (param.AmountOrDefault(1) * count);
                    return;
            }
        }
    }
}

/*
 * Collects the elements named by DebuffStackInvalid entries into a list that Reset empties and
 * ToDisplayText joins with commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Master;

namespace Game
{
    public class DebuffStackInvalidChangeParam : BaseChangeParam<List<SkillElement>>
    {
        public DebuffStackInvalidChangeParam()
        {
            Value = new();
        }

        public override string ToDisplayText()
        {
            // string.Join formats each SkillElement by its enum name, and an empty list leaves
            // only the label.
            return "状態異常蓄積無効: " + string.Join( ", ", Value );
        }

        protected override bool match(ChangeParamType type)
        {
            return type == ChangeParamType.DebuffStackInvalid;
        }

        public override void Reset()
        {
            Value.Clear();
        }

        protected override void update(ChangeParam param, int count)
        {
            switch ( param.Type )
            {
                case ChangeParamType.DebuffStackInvalid:
                    // The stack count is ignored, and an element named by two entries is added
                    // twice.
                    Value.Add( param.Elem );
                    return;
            }
        }
    }
}

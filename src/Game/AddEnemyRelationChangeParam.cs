/*
 * Collects enemy relation entries keyed by their Key, each holding a hostility flag taken from the
 * entry's Flag, and reports whether the collection switched between empty and non-empty across the
 * last Reset. Reset records the size before clearing, so Change only means something once the
 * entries for the new cycle have been applied.
 */
using System.Collections.Generic;
using Game;
using Master;

namespace Game
{
    public class AddEnemyRelationChangeParam : BaseChangeParam<Dictionary<string, EnemyRelation>>
    {
        /// <summary>
        /// Size of the dictionary captured at the most recent Reset, zero before any Reset. With 2
        /// entries before Reset and none after, Change is true; with 2 before and 3 after, Change
        /// is false, because only the empty and non-empty switch is detected.
        /// </summary>
        private int countBeforeReset_ = 0;

        /// <summary>
        /// 変更が行われたかどうか
        /// </summary>
        public bool Change => (countBeforeReset_ > 0 && Value.Count == 0) || (countBeforeReset_ == 0 && Value.Count > 0);

        public AddEnemyRelationChangeParam()
        {
            Value = new();
        }

        public override string ToDisplayText()
        {
            return string.Empty;
        }

        protected override bool match(ChangeParamType type)
        {
            return type == ChangeParamType.AddEnemyRelation;
        }

        public override void Reset()
        {
            countBeforeReset_ = Value.Count;
            Value.Clear();
        }

        protected override void update(ChangeParam param, int count)
        {
            switch ( param.Type )
            {
                case ChangeParamType.AddEnemyRelation:
                    // A later entry with the same key replaces the earlier one until the next
                    // Reset. The stack count is ignored.
                    Value[param.Key] = new() { ParamId = param.Key, Hostility = param.Flag.TrueFalseOrDefault(false) };
                    return;
            }
        }
    }
}

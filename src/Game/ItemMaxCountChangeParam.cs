/*
 * Tracks, per item id, the net change to that item's maximum count: AddItemMaxCount entries add
 * and SubItemMaxCount entries subtract their amount times the stack count, and Reset clears every
 * id.
 */
using System;
using System.Collections.Generic;
using Master;

namespace Game
{
    public class ItemMaxCountChangeParam : BaseChangeParam<Dictionary<int, int>>
    {
        public ItemMaxCountChangeParam()
        {
            Value = new();
        }

        public override string ToDisplayText()
        {
            // Nothing is shown for this parameter's display text.
            return string.Empty;
        }

        protected override bool match(ChangeParamType type)
        {
            return type == ChangeParamType.AddItemMaxCount || type == ChangeParamType.SubItemMaxCount;
        }

        public override void Reset()
        {
            Value.Clear();
        }

        protected override void update(ChangeParam param, int count)
        {
            switch ( param.Type )
            {
                case ChangeParamType.AddItemMaxCount:
                    // AmountOrDefault is given 1 as its fallback in both branches.
                    addValue( param.Id, param.AmountOrDefault(1) * count );
                    return;
                case ChangeParamType.SubItemMaxCount:
                    subValue( param.Id, param.AmountOrDefault(1) * count );
                    return;
            }
        }

        private void addValue(int id, int value)
        {
            if ( Value.ContainsKey( id ) )
            {
                Value[id] += value;
            }
            else
            {
                Value[id] = value;
            }
        }

        /// <summary>
        /// An id seen first through a subtraction starts negative; for id 10, Sub 2 alone gives -2,
        /// and a later Add 3 brings it to 1.
        /// </summary>
        private void subValue(int id, int value)
        {
            if ( Value.ContainsKey( id ) )
            {
                Value[id] -= value;
            }
            else
            {
                Value[id] = -value;
            }
        }
    }
}

/*
 * Lists the keys of OverrideEnemyRelation entries in arrival order, joined after a label for
 * display and cleared by Reset.
 */
using System.Collections.Generic;
using Game;
using Master;

namespace Game
{
    public class OverrideEnemyRelationChangeParam : BaseChangeParam<List<string>>
    {
        public OverrideEnemyRelationChangeParam()
        {
            Value = new();
        }

        public override string ToDisplayText()
        {
            return "上書き敵対設定: " + string.Join( ", ", Value );
        }

        protected override bool match(ChangeParamType type)
        {
            return type == ChangeParamType.OverrideEnemyRelation;
        }

        public override void Reset()
        {
            Value.Clear();
        }

        protected override void update(ChangeParam param, int count)
        {
            switch ( param.Type )
            {
                case ChangeParamType.OverrideEnemyRelation:
                    // The stack count is ignored and duplicate keys are kept as separate items.
                    Value.Add(param.Key);
                    return;
            }
        }
    }
}

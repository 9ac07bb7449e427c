/*
 * Sums each equipment parameter type over a set of items into Params. UpdateParam overwrites one
 * entry per type in EquipmentData.EquipmentParamTypes; an empty item set yields zeros, and keys
 * are never removed.
 */
using System.Collections.Generic;
using System.Linq;
using Master;

namespace Game
{
    public class EquipmentParameter
    {
        public Dictionary<BaseParamType, int> Params = new();

        /// <summary>
        /// Throws KeyNotFoundException until an entry for Health has been stored.
        /// </summary>
        public int Health => Params[BaseParamType.Health];
        
        public EquipmentParameter(){ }

        public EquipmentParameter(IEnumerable<IReadOnlyItemData> items)
        {
            UpdateParam(items);
        }
                        
        public void UpdateParam(IEnumerable<IReadOnlyItemData> items)
        {
            var equipmentParamTypes = EquipmentData.EquipmentParamTypes;
            foreach (var paramType in equipmentParamTypes)
            {
                Params[paramType] = items.Sum(item => item.EquipmentParam.GetParam(paramType));
            }
        }
    }
}

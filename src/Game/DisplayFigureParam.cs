/*
 * Carries a before snapshot and an after snapshot of a figure's displayed stats, plus a list of
 * named status entries with an updated flag, so a change can be shown side by side. Each snapshot
 * holds current and maximum health and stamina, attack, defense and toughness, along with the item
 * templates in the two action slots.
 */
using System.Collections.Generic;
using Master;

namespace Game
{
    /// <summary>
    /// 表示用の上昇量、レベル等々
    /// </summary>
    [System.Serializable]
    public struct DisplayFigureParam
    {
        public DisplayParam AfterFigureParam;
        public DisplayParam BeforeFigureParam;

        public List<DisplayStatus> DisplayStatusList;
        
        public struct DisplayParam
        {
            public int CurrentHealth;
            public int MaxHealth;
            public int CurrentStamina;
            public int MaxStamina;
            
            public int Attack;
            public int Defense;
            public int Toughness;

            public ItemTemplate ActionSlotItem1;
            public ItemTemplate ActionSlotItem2;
        }

        public struct DisplayStatus
        {
            /// <summary>
            /// 押していない時は上か下しか使用していない
            /// </summary>
            public bool Updated;
            public string Name;
        }
    }
}

/*
 * Parses a PlayerRandomItem row into a key (Arg1), a list of item types (Arg2), a rarity range
 * (Arg3) and a jump label (Arg6); DoCommand is empty. Arg2 may be left out, while a malformed Arg3
 * throws.
 */
using System;
using System.Collections.Generic;
using static Quabetro.Scenario.ScenarioPlayer;
using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// プレイヤーの持っていないランダムアイテムだけ出すコマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// PlayerRandomItem 	MemoryChip	*sf_main001_035	View,FarmingTool,~NotHold,	~Rare,
    ///			ex: パターンA
    ///				PlayerRandomItem	MemoryChip	*sf_main001_035	Face,FarmingTool	Rare,
    /// 		パターンB
    ///				PlayerRandomItem	MemoryChip	*sf_main001_035		Rare,	~NotHold
    ///			パターンC
    ///				PlayerRandomItem	MemoryChip	*sf_main001_035	Face,FarmingTool	Rare,Legend	~NotHold
    /// </remarks>
    public class ScenarioCommandPlayerRandomItem : AdvCommand
    {
        public const string PARAM_PLAYER_RANDOM_ITEM = "PlayerRandomItem";
        
        const char SPLIT_ITEM_TYPE_CHAR = ',';
        const char SPLIT_RARITY_CHAR = '~';

        public string Key { get; private set; }
        /// <summary>
        /// Min and max rarity, in the order written; nothing checks that min is not above max.
        /// </summary>
        public (Game.RarityRank, Game.RarityRank) RarityRange { get; private set; }
        public string JumpLabel { get; private set; }
        public List<Game.ItemType> ItemTypes { get; private set; } = new List<Game.ItemType>();

        public ScenarioCommandPlayerRandomItem(StringGridRow row) : base(row)
        {
            Key = ParseCell<string>(AdvColumnName.Arg1);

            if (TryParseCell(AdvColumnName.Arg2, out string itemType))
            {
                // Example: "Face,FarmingTool" adds both types; names Enum.TryParse rejects, such
                // as the empty part after a trailing comma, are skipped without error, so the list
                // can end up empty.
                string[] itemTypes = itemType.Trim().Split(SPLIT_ITEM_TYPE_CHAR);
                foreach (string s in itemTypes)
                {
                    if (Enum.TryParse(s, out Game.ItemType t))
                    {
                        ItemTypes.Add(t);
                    }
                }
            }
            else // 空のとき全部ぶち込む
            {
                // A missing Arg2 means every ItemType except NoItemType.
                foreach (Game.ItemType t in Enum.GetValues(typeof(Game.ItemType)))
                {
                    if (t != Game.ItemType.NoItemType)
                    {
                        ItemTypes.Add(t);
                    }
                }
            }

            string rarityRange = ParseCell<string>(AdvColumnName.Arg3);
            string[] rarityStrings = rarityRange.Split(SPLIT_RARITY_CHAR);
            // Needs exactly one '~' with a RarityRank name or number on each side: "2~4" gives
            // RarityRank values 2 and 4, while "Rare," has no '~' and throws.
            if (rarityStrings.Length == 2
                && Enum.TryParse(rarityStrings[0], out Game.RarityRank min)
                && Enum.TryParse(rarityStrings[1], out Game.RarityRank max))
            {
                RarityRange = (min, max);
            }
            else
                throw new ScenarioException($"PlayerRandomItem のレアリティが正しくない\nex: 2~4");

            // 最初が * で始まるので削除して格納
            string jumpLabel = ParseCell<string>(AdvColumnName.Arg6);
            // The first character is dropped unchecked, and the label is read from Arg6.
            JumpLabel = jumpLabel.Substring(1, jumpLabel.Length - 1);
        }

        public override void DoCommand(AdvEngine engine) { }
    }
}

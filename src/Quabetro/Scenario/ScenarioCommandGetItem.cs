/*
 * Turns a GetItem row into either a fixed grant from Arg1 or a lottery key from Arg2; DoCommand is
 * empty, so the properties are the output. With neither cell readable nothing throws: IsLott is
 * false, Key is null and ItemInfo keeps its defaults.
 */
using System;
using static Quabetro.Scenario.ScenarioPlayer;
using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// アイテム入手コマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// GetItem	1008:3
    ///			ex: ItemID 1008:a
    ///				1008:a (1008:3 --> 1008番を3個入手)
    /// </remarks>
    public class ScenarioCommandGetItem : AdvCommand
    {
        public bool IsLott { get; private set; }
        public string Key { get; private set; }
        public ItemInfo ItemInfo { get; private set; } = new ItemInfo();

        const char SPLIT_ITEM_CHAR = ':';

        public ScenarioCommandGetItem(StringGridRow row) : base(row)
        {
            if (TryParseCell(AdvColumnName.Arg1, out string itemId))
            {
                // Example: "1008" gives one part and one item, "1008:3" gives id 1008 and count 3,
                // and "1:2:3" throws.
                string[] strings = itemId.Split(SPLIT_ITEM_CHAR);
                IsLott = false;

                if (strings.Length == 1) // 1個のとき
                {
                    ItemInfo.TemplateId = Int32.Parse(itemId);
                    ItemInfo.Count = 1;
                } else if (strings.Length == 2) // 個数付きのとき
                {
                    ItemInfo.TemplateId = Int32.Parse(strings[0]);
                    ItemInfo.Count = Int32.Parse(strings[1]);
                }
                else
                    throw new ScenarioException($"GetItem のデータ形式が正しくない\nex: GetItem\t1008:3");

                // Only a negative id is rejected; the count is not range-checked.
                if (ItemInfo.TemplateId < 0)
                    throw new ScenarioException($"GetItem の Item ID が正しくない\nex: GetItem\t1008:3");
            }
            // 抽選で入手
            else
            {
                // Reached only when Arg1 can't be read, so Arg1 takes precedence.
                if (TryParseCell(AdvColumnName.Arg2, out string key))
                {
                    IsLott = true;
                    Key = key;
                }
            }
        }

        public override void DoCommand(AdvEngine engine) { }
    }
}

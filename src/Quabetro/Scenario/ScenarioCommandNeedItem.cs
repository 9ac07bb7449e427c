/*
 * Parses a NeedItem row's Arg1 into a required item id and count plus a jump label; unlike
 * ConsumeItem there is no lottery form, and DoCommand is empty.
 */
using System;
using static Quabetro.Scenario.ScenarioPlayer;
using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// アイテム必要コマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// NeedItem	1008:3,*sc008_001
    ///			ex: ItemID 1008:a,*sheetName_0000
    ///				1008:a,('a'は個数を表す)
    ///				NeedItem	01012,*sc008_045
    /// </remarks>
    public class ScenarioCommandNeedItem : AdvCommand
    {
        const char SPLIT_ARG_CHAR = ',';
        const char SPLIT_ITEM_CHAR = ':';

        public string JumpLabel { get; private set; }
        public ItemInfo ItemInfo { get; private set; } = new ItemInfo();

        public ScenarioCommandNeedItem(StringGridRow row) : base(row)
        {
            string arg1 = ParseCell<string>(AdvColumnName.Arg1);
            // Exactly one comma is required; none or several throw ScenarioException, and
            // non-numeric id or count text throws FormatException from Int32.Parse.
            string[] strings = arg1.Split(SPLIT_ARG_CHAR);

            if (strings.Length == 2)
            {
                string info = strings[0];
                // Example: "01012,*sc008_045" has no colon, so TemplateId is 1012, since
                // Int32.Parse drops the leading zero, and Count is 1; "1008:3,*sc008_001" gives
                // 1008 and 3.
                if (info.Contains(SPLIT_ITEM_CHAR))
                {
                    ItemInfo.TemplateId = Int32.Parse(info.Split(SPLIT_ITEM_CHAR)[0]);
                    ItemInfo.Count = Int32.Parse(info.Split(SPLIT_ITEM_CHAR)[1]);
                }
                else
                {
                    ItemInfo.TemplateId = Int32.Parse(info);
                    ItemInfo.Count = 1;
                }

                // Only negative ids throw; Count is not checked.
                if (ItemInfo.TemplateId < 0)
                    throw new ScenarioException(
                        $"ScenarioCommandNeedItem の Item ID が正しくない\nex: NeedItem\t1008:3,*sc008_001");

                // 最初が * で始まるので削除して格納
                string jumpLabel = strings[1];
                // Drops the first character, turning "*sc008_045" into "sc008_045".
                JumpLabel = jumpLabel.Substring(1, jumpLabel.Length - 1);
            }
            else
                throw new ScenarioException($"ScenarioCommandNeedItem のデータ形式が正しくない\nex: NeedItem\t1008:3,*sc008_001");
        }

        public override void DoCommand(AdvEngine engine) { }
    }
}

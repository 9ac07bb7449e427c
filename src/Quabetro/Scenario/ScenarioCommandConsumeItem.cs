/*
 * Parses one ConsumeItem row into either a fixed item cost or a lottery key, plus the label to
 * jump to; DoCommand does nothing, so other code reads the parsed properties. Arg1 is checked
 * first and wins. Arg2 is read only when Arg1 can't be, and a row with neither throws
 * ScenarioException.
 */
using System;
using static Quabetro.Scenario.ScenarioPlayer;
using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// アイテム消費コマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// ConsumeItem	1008:3,*sc008
    ///			ex: ItemID 1008:a,*sheetName_0000
    ///				1008:a,('a'は個数を表す)
    ///				ConsumeItem,ConsumeItem01,*sc008_001
    /// </remarks>
    public class ScenarioCommandConsumeItem : AdvCommand
    {
        /// <summary>
        /// True only for the Arg2 form, where Key is set and ItemInfo keeps its defaults; false for
        /// the Arg1 form, where Key stays null.
        /// </summary>
        public bool IsLott { get; private set; }
        public string Key { get; private set; }
        public string JumpLabel { get; private set; }
        public ItemInfo ItemInfo { get; private set; } = new ItemInfo();

        const char SPLIT_ARG_CHAR = ',';
        const char SPLIT_ITEM_CHAR = ':';

        public ScenarioCommandConsumeItem(StringGridRow row) : base(row)
        {
            if (TryParseCell(AdvColumnName.Arg1, out string arg1)) {
                // Example: "1008:3,*sc008" splits into "1008:3" and "*sc008"; any number of commas
                // other than exactly one throws.
                string[] strings = arg1.Split(SPLIT_ARG_CHAR);
                
                if (strings.Length == 2)
                {
                    IsLott = false;
                    
                    // アイテム情報
                    string info = strings[0];
                    // With a colon, "1008:3" gives TemplateId 1008 and Count 3, and parts past a
                    // second colon are ignored; without one, "1008" means one item. Int32.Parse
                    // throws FormatException on non-numeric text.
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

                    // Only the id is range-checked; a zero or negative Count passes.
                    if (ItemInfo.TemplateId < 0)
                        throw new ScenarioException($"ConsumeItem の Item ID が正しくない\nex: ConsumeItem\t1008:3,*sc008_001");

                    // 最初が * で始まるので削除して格納
                    string jumpLabel = strings[1];
                    // Drops the first character whatever it is, so "*sc008" becomes "sc008".
                    JumpLabel = jumpLabel.Substring(1, jumpLabel.Length - 1);
                }
                else
                    throw new ScenarioException($"ConsumeItem のデータ形式が正しくない\nex: ConsumeItem\t1008:3,*sc008_001");
            }
            else
            {
                if (TryParseCell(AdvColumnName.Arg2, out string arg2))
                {
                    string[] strings = arg2.Split(SPLIT_ARG_CHAR);
                    
                    if (strings.Length == 2)
                    {
                        IsLott = true;
                        Key = strings[0];
                        
                        string jumpLabel = strings[1];
                        JumpLabel = jumpLabel.Substring(1, jumpLabel.Length - 1);
                    }
                    else
                        throw new ScenarioException($"ConsumeItem のデータ形式が正しくない\nex: ConsumeItem\tConsumeItem01,*sc008_001");
                }
                else
                    throw new ScenarioException($"ConsumeItem のデータ形式が正しくない、Arg1 か Arg2 かに消費したいアイテムを記入");
            }
        }

        public override void DoCommand(AdvEngine engine) { }
    }
}

/*
 * Parses an ItemLott row into a lottery id (Arg1, an int), a key (Arg2) and an optional condition
 * with a jump label (Arg3); DoCommand is empty. Without Arg3, Cond stays None and JumpLabel stays
 * empty.
 */
using System;
using static Quabetro.Scenario.ScenarioPlayer;
using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// アイテム抽選コマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// ItemLott	ticket	itemKey	NotEquippedSkill,*sf_main001_035
    ///			ex: パターンA
    ///				ItemLott	Temp_ticket0No1_01	Temp_ticket0No1	NotEquippedSkill,*sc008_001
    ///			パターン B
    ///				ItemLott	Temp_ticket0No1_01	Temp_ticket0No1
    ///				ex: パターンB
    ///					ItemLott	Temp_ticket0No1_01	Temp_ticket0No1
    /// ```
    /// </remarks>
    public class ScenarioCommandItemLott : AdvCommand
    {
        /// <summary>
        /// Values are matched by Enum.TryParse against the text before the comma in Arg3.
        /// </summary>
        public enum Condition
        {
            None,
            // 装備可能品をまだ持っていない
            NotEquippedSkill,
        }

        const char SPLIT_COND_CHAR = ',';
        
        public int LottId { get; private set; } = 0;
        public string Key { get; private set; } = string.Empty;
        public Condition Cond { get; private set; } = Condition.None;
        public string JumpLabel { get; private set; } = string.Empty;

        public ScenarioCommandItemLott(StringGridRow row) : base(row)
        {
            LottId = ParseCell<int>(AdvColumnName.Arg1);
            Key = ParseCell<string>(AdvColumnName.Arg2);

            if (TryParseCell(AdvColumnName.Arg3, out string sel))
            {
                // Example: "NotEquippedSkill,*sc008_001" gives Cond NotEquippedSkill and JumpLabel
                // "sc008_001"; parts past the second are ignored, and fewer than two parts throw.
                string[] strings = sel.Split(SPLIT_COND_CHAR);

                if (strings.Length < 2)
                    throw new ScenarioException($"ScenarioCommandItemLott 不正な記述 Arg3 {sel}, シナリオラベルがない");
                
                // Enum.TryParse is case-sensitive here and also accepts integer text, so "1" gives
                // NotEquippedSkill, and "None" is accepted as well.
                if (Enum.TryParse(strings[0], out Condition condition))
                {
                    Cond = condition;
                }
                else
                    throw new ScenarioException($"ScenarioCommandItemLott 不正な記述 Arg3 {sel}, 条件が存在しない {strings[0]}");

                // 最初が * で始まるので削除して格納
                string jumpLabel = strings[1];
                // The first character is dropped unchecked, following the rule that labels start
                // with '*'.
                JumpLabel = jumpLabel.Substring(1, jumpLabel.Length - 1);
            }
        }

        // コマンドの実行
        // ReSharper disable once MemberCanBeMadeStatic.Global
        public override void DoCommand(AdvEngine engine) { }
    }
}

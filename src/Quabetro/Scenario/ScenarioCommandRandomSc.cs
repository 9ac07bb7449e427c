/*
 * Parses a RandomSc row into candidate scenario labels from Arg1 through Arg6, each optionally
 * with an integer weight; DoCommand is empty. Whether weights are used is decided once from Arg1,
 * and every other filled cell must follow the same form or the constructor throws.
 */
using System;
using System.Collections.Generic;
using static Quabetro.Scenario.ScenarioPlayer;
using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// ランダム処理コマンド
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// RandomSc	*sc102_003	*sc102_004	*sc102_005
    ///		1:100 2:200 3:300 : 重み付きランダムにしたいとき
    ///		ex: 
    ///			きのこ開けて豚汁
    ///				RandomSc	*sc102_003	*sc102_004	*sc102_005
    ///			きのこ開けて豚汁(ex:豚汁 : 200%、きのこ : 100%、おにぎり: 30%)
    ///				RandomSc	*sc102_003:200	*sc102_004:100	*sc102_005:30
    /// ```
    /// </remarks>
    public class ScenarioCommandRandomSc : AdvCommand
    {
        public List<string> ScLabels { get; private set; } = new List<string>();
        public List<int> Weights { get; private set; } = new List<int>();
        /// <summary>
        /// In weighted mode each label adds one weight, so the counts match; otherwise Weights
        /// stays empty and this is false.
        /// </summary>
        public bool IsWeight => Weights.Count == ScLabels.Count;
        
        public ScenarioCommandRandomSc(StringGridRow row) : base(row)
        {
            bool isWeight = false;
            //check first arg
            if (ParseCell<string>(AdvColumnName.Arg1).Contains(":"))
            {
                isWeight = true;
            }

            //For arg
            for (AdvColumnName n = AdvColumnName.Arg1; n <= AdvColumnName.Arg6; n++)
            {
                if (TryParseCell(n, out string s))
                {
                    if (isWeight)
                    {
                        //error if you didn't write weight when first-arg have weight
                        string[] strings = s.Split(':');
                        // Example: "*sc102_003:200" gives label "sc102_003" and weight 200; a cell
                        // with no colon, or with two, throws.
                        if (strings.Length == 2)
                        {
                            string piece1 = strings[0];
                            string piece2 = strings[1];
                            this.ScLabels.Add(piece1.Substring(1, piece1.Length - 1));
                            this.Weights.Add(Int32.Parse(piece2));
                        }
                        else
                            throw new ScenarioException($"重み付きを書いていないシナリオラベルがある");
                    }
                    else
                    {
                        //error if you wrote weight when first-arg don`t have weight
                        if (s.Contains(":"))
                        {
                            throw new ScenarioException($"重み付きを書いたシナリオラベルがある");
                        }
                        else
                        {
                            // As in the weighted form, the first character, the '*', is dropped
                            // unchecked.
                            this.ScLabels.Add(s.Substring(1, s.Length - 1));
                        }
                    }

                }
            }

            if (!ScLabels.Valid())
                throw new ScenarioException($"ScenarioCommandRandomSc 抽選候補シナリオラベルがない");
        }

        public override void DoCommand(AdvEngine engine) { }
    }
}

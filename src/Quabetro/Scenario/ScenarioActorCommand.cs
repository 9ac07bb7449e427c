/*
 * Base for scenario commands that target an actor. The constructor reads the Arg1 cell once and
 * turns it into an ActorType, plus an ActorKey for free-form names. Derived commands inherit this
 * and parse their own columns from Arg2 onward, so a bad actor cell fails when the command is
 * built.
 */
using Quabetro.Scenario;
using Game;
using UnityEngine;
using Utage;
using static Quabetro.Scenario.ScenarioPlayer;

namespace Quabetro.Scenario
{
    /// <summary>
    /// シナリオのアクター命令コマンド
    /// </summary>
    public abstract class ScenarioActorCommand : AdvCommand
    {
        /// <summary>
        /// アクターの種類
        /// </summary>
        public ScenarioCommandManager.ActorTypes ActorType { get; private set; } = ScenarioCommandManager.ActorTypes.None;

        /// <summary>
        /// アクターキー
        /// </summary>
        public string ActorKey { get; private set; } = string.Empty;

        /// <summary>
        /// コマンド生成
        /// </summary>
        /// <param name="row"></param>
        public ScenarioActorCommand(StringGridRow row) : base(row)
        {
            // アクタータイプ
            var actorTypeArg = this.ParseCell<string>(AdvColumnName.Arg1);
            // Any Arg1 that is not exactly one of the eight listed enum names becomes ActorKey:
            // "Owner" gives Owner, but "owner" or "Merchant" gives ActorKey.
            this.ActorType = parseActorType(actorTypeArg);
            if (this.ActorType == ScenarioCommandManager.ActorTypes.ActorKey)
            {
                // A null or empty Arg1 also falls through the switch to ActorKey, so it is
                // rejected here instead of being stored as a key; the message is prefixed with the
                // row's file, sheet and line text.
                if (actorTypeArg.IsNullOrEmpty())
                {
                    throw new ScenarioException($"{row.ToStringOfFileSheetLine()} ActorType を設定してください");
                }

                // The raw cell text becomes the key, and ActorKey stays empty for every named
                // type.
                this.ActorKey = actorTypeArg;
            }
        }

        /// <summary>
        /// コマンド実行
        /// </summary>
        /// <param name="engine"></param>
        public override void DoCommand(AdvEngine engine)
        {
        }

        /// <summary>
        /// キャストタイプの文字列をEnum値に変換
        /// </summary>
        /// <param name="actorType">アクタータイプの文字列</param>
        /// <returns>アクタータイプのEnum値</returns>
        private ScenarioCommandManager.ActorTypes parseActorType(string actorType)
        {
            // Matching against the nameof values is exact and case-sensitive, so renaming an enum
            // member changes which sheet text it accepts.
            return actorType switch
            {
                nameof(ScenarioCommandManager.ActorTypes.None) => ScenarioCommandManager.ActorTypes.None,
                nameof(ScenarioCommandManager.ActorTypes.Owner) => ScenarioCommandManager.ActorTypes.Owner,
                nameof(ScenarioCommandManager.ActorTypes.Partner) => ScenarioCommandManager.ActorTypes.Partner,
                nameof(ScenarioCommandManager.ActorTypes.Party) => ScenarioCommandManager.ActorTypes.Party,
                nameof(ScenarioCommandManager.ActorTypes.PartyAll) => ScenarioCommandManager.ActorTypes.PartyAll,
                nameof(ScenarioCommandManager.ActorTypes.PartyMember1) => ScenarioCommandManager.ActorTypes.PartyMember1,
                nameof(ScenarioCommandManager.ActorTypes.PartyMember2) => ScenarioCommandManager.ActorTypes.PartyMember2,
                nameof(ScenarioCommandManager.ActorTypes.PartyMember3) => ScenarioCommandManager.ActorTypes.PartyMember3,
                _ => ScenarioCommandManager.ActorTypes.ActorKey,
            };
        }
    }
}

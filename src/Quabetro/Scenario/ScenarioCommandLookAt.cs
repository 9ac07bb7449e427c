/*
 * Parses a LookAt row naming who turns (Arg1), what they face (Arg2) and how (Arg3); DoCommand is
 * empty, so the properties are the result. Actor words go through parseActorType, and any unknown
 * word is kept as a literal actor key. An Arg2 holding the Pos: prefix switches the target to a
 * position preset and overrides the parsed type.
 */
using System;
using static Quabetro.Scenario.ScenarioPlayer;
using Utage;

namespace Quabetro.Scenario
{
    /// <summary>
    /// キャラ同士を向かせる
    /// </summary>
    /// <remarks>
    /// ```
    /// ===INPUT===
    /// LookAt	Party	PartyMember2	Body
    /// ```
    /// </remarks>
    public class ScenarioCommandLookAt : AdvCommand
    {
        public enum LookAtType
        {
            None,
            Face,
            FaceToPositionPresetKey,
            Body,
        }

        private const string FACE = "Face";
        private const string BODY = "Body";
        private const string POSITION_PRESET_PREFIX = "Pos:";

        public ScenarioCommandManager.ActorTypes ActorA { get; private set; } = ScenarioCommandManager.ActorTypes.None;
        public string ActorKeyA { get; private set; } = string.Empty;
        public ScenarioCommandManager.ActorTypes ActorB { get; private set; } = ScenarioCommandManager.ActorTypes.None;
        public string ActorKeyB { get; private set; } = string.Empty;
        public string PositionPresetKey { get; private set; } = string.Empty;
        /// <summary>
        /// After construction this is Face, Body or FaceToPositionPresetKey, since parseTypes
        /// throws on any other text and None is never assigned.
        /// </summary>
        public LookAtType Type { get; private set; } = LookAtType.None;

        public ScenarioCommandLookAt(StringGridRow row) : base(row)
        {
            // Example: "LookAt Party PartyMember2 Body" gives ActorA Party, ActorB PartyMember2
            // and Type Body, with both key strings left empty.
            string actorKeyA = ParseCell<string>(AdvColumnName.Arg1);
            ActorA = parseActorType(actorKeyA);
            if (ActorA == ScenarioCommandManager.ActorTypes.ActorKey)
            {
                // Only an unknown word reaches ActorKey, so this check rejects a blank Arg1 that
                // IsNullOrEmpty flags.
                if (actorKeyA.IsNullOrEmpty())
                {
                    throw new ScenarioException($"ScenarioCommandLookAt ActorTypes を設定してください\n{row.Grid.SheetName}");
                }

                ActorKeyA = actorKeyA;
            }
            // Arg3 is parsed before Arg2 is looked at, so even a position-preset row needs Face or
            // Body in Arg3, or it throws before the override below.
            Type = parseTypes(row, ParseCell<string>(AdvColumnName.Arg3));

            var actorKeyB = ParseCell<string>(AdvColumnName.Arg2);
            // Contains matches the prefix anywhere, and Replace strips every occurrence:
            // "Pos:Gate" gives key "Gate", and ActorB then stays None with ActorKeyB empty.
            if (actorKeyB.Contains(POSITION_PRESET_PREFIX))
            {
                PositionPresetKey = actorKeyB.Replace(POSITION_PRESET_PREFIX, String.Empty);
                Type = LookAtType.FaceToPositionPresetKey;
            }
            else
            {
                ActorB = parseActorType(actorKeyB);
                if (ActorB == ScenarioCommandManager.ActorTypes.ActorKey)
                {
                    if (actorKeyB.IsNullOrEmpty())
                    {
                        throw new ScenarioException($"ScenarioCommandLookAt ActorTypes を設定してください\n{row.Grid.SheetName}");
                    }

                    ActorKeyB = actorKeyB;
                }
            }
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void DoCommand(AdvEngine engine) { }
        
        /// <summary>
        /// Exact, case-sensitive match against the ScenarioCommandManager constants; everything
        /// else, null included, falls to ActorKey.
        /// </summary>
        private ScenarioCommandManager.ActorTypes parseActorType(string actorType)
        {
            switch (actorType)
            {
                case ScenarioCommandManager.NONE:
                    return ScenarioCommandManager.ActorTypes.None;
                case ScenarioCommandManager.OWNER:
                    return ScenarioCommandManager.ActorTypes.Owner;
                case ScenarioCommandManager.PARTNER:
                    return ScenarioCommandManager.ActorTypes.Partner;
                case ScenarioCommandManager.PARTY:
                    return ScenarioCommandManager.ActorTypes.Party;
                case ScenarioCommandManager.PARTY_ALL:
                    return ScenarioCommandManager.ActorTypes.PartyAll;
                case ScenarioCommandManager.PARTY_MEMBER_1:
                    return ScenarioCommandManager.ActorTypes.PartyMember1;
                case ScenarioCommandManager.PARTY_MEMBER_2:
                    return ScenarioCommandManager.ActorTypes.PartyMember2;
                case ScenarioCommandManager.PARTY_MEMBER_3:
                    return ScenarioCommandManager.ActorTypes.PartyMember3;
                default:
                    return ScenarioCommandManager.ActorTypes.ActorKey;
            }
        }
        
        /// <summary>
        /// Accepts only the exact strings Face and Body; the constructor sets the preset type,
        /// never this method.
        /// </summary>
        private LookAtType parseTypes(StringGridRow row, string typeName)
        {
            switch (typeName)
            {
                case FACE:
                    return LookAtType.Face;
                case BODY:
                    return LookAtType.Body;
                default:
                    throw new ScenarioException($"ScenarioCommandLookAt LookAtType {typeName} が見つかりません\n{row.Grid.SheetName}");
            }
        }
    }
}

/*
 * Registers the custom scenario commands with Utage and holds helpers those commands share.
 * OnBootInit hooks createCustomCommand into AdvCommandParser, which then maps each command id from
 * a sheet row to a new command object whose constructor parses the row. ParseDirection turns sheet
 * direction words into Game.Directions. The two movement helpers step a transform a little each
 * frame, yielding through UniTask between steps, and they end by cancellation when the token is
 * cancelled.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using static Quabetro.Scenario.ScenarioPlayer;
using UnityEngine;
using Utage;
using CharacterAnimator = CharacterSystem.CharacterAnimator;

namespace Quabetro.Scenario
{
    public class ScenarioCommandManager : AdvCustomCommandManager
    {
        /// <summary>
        /// Who a command targets; ActorKey means the sheet named a specific actor rather than one
        /// of the fixed roles.
        /// </summary>
        public enum ActorTypes
        {
            None,
            Owner,
            Partner,
            Party,
            PartyAll,
            PartyMember1,
            PartyMember2,
            PartyMember3,
            ActorKey,
        }

        /// <summary>
        /// シナリオ間で移動する
        /// </summary>
        public const string SCENARIO_COMMAND_TEST_STORY_NODE = "sto9999_999";
        
        /// <summary>
        /// Sheet words matched by ScenarioCommandLookAt.parseActorType, each spelled like the
        /// ActorTypes member it maps to.
        /// </summary>
        public const string NONE = "None";
        public const string OWNER = "Owner";
        public const string PARTNER = "Partner";
        public const string PARTY = "Party";
        public const string PARTY_ALL = "PartyAll";
        public const string PARTY_MEMBER_1 = "PartyMember1";
        public const string PARTY_MEMBER_2 = "PartyMember2";
        public const string PARTY_MEMBER_3 = "PartyMember3";

        public override void OnBootInit()
        {
            // Subscribing at boot is what makes the parser call createCustomCommand; without it
            // none of the ids below are built.
            AdvCommandParser.OnCreateCustomCommandFromID += createCustomCommand;
        }

        public override void OnClear() { }

        /// <summary>
        /// カスタムコマンドをセットする
        /// </summary>
        private void createCustomCommand(string id, StringGridRow row, AdvSettingDataManager dataManager, ref AdvCommand command)
        {
            // Ids are matched exactly; an id not listed leaves command untouched, so whatever the
            // parser already had stands. A ScenarioException thrown by a constructor surfaces from
            // here during parsing.
            switch (id)
            {
                // 基本コマンド
                case "CameraEvent": command = new ScenarioCommandCameraEvent(row); break;
                case "CameraShake": command = new ScenarioCommandCameraShake(row); break;
                case "LoadMap": command = new ScenarioCommandLoadMap(row); break;
                case "Log": command = new ScenarioCommandLog(row); break;
                case "SoundEffect": command = new ScenarioCommandSoundEffect(row); break;
                case "RandomSc": command = new ScenarioCommandRandomSc(row); break;
                case "SelectionModal": command = new ScenarioCommandSelectionModal(row); break;
                // アイテム
                case "ConsumeItem": command = new ScenarioCommandConsumeItem(row); break;
                case "GetItem": command = new ScenarioCommandGetItem(row); break;
                case "ItemLott": command = new ScenarioCommandItemLott(row); break;
                case "NeedItem": command = new ScenarioCommandNeedItem(row); break;
                case "PlayerRandomItem": command = new ScenarioCommandPlayerRandomItem(row); break;
                // 調理
                case "CookingModal": command = new ScenarioCommandCookingModal(row); break;
                // UI
                case "FadeInOut": command = new ScenarioCommandFadeInOut(row); break;
                case "PartySettingPage": command = new ScenarioCommandPartySettingPage(row); break;
                case "TraderMenu": command = new ScenarioCommandTraderMenu(row); break;
                // 生成
                case "CreateActor": command = new ScenarioCommandCreateActor(row); break;
                case "CreateFigure": command = new ScenarioCommandCreateFigure(row); break;
                case "WalkFadein": command = new ScenarioCommandWalkFadein(row); break;
                // アクター制御
                case "AiSignal": command = new ScenarioCommandAiSignal(row); break;
                case "Anim": command = new ScenarioCommandAnim(row); break;
                case "EffectActive": command = new ScenarioCommandEffectActive(row); break;
                case "EffectInactive": command = new ScenarioCommandEffectInactive(row); break;
                case "Emoticon": command = new ScenarioCommandEmoticon(row); break;
                case "JumpFadeout": command = new ScenarioCommandJumpFadeout(row); break;
                case "MatAdd": command = new ScenarioCommandMatAdd(row); break;
                case "ResetIdle": command = new ScenarioCommandResetIdle(row); break;
                case "StatusSet": command = new ScenarioCommandStatusSet(row); break;
                case "SetIdle": command = new ScenarioCommandSetIdle(row); break;
                case "Walk": command = new ScenarioCommandWalk(row); break;
                case "WalkFadeout": command = new ScenarioCommandWalkFadeout(row); break;

                case "LookAt": command = new ScenarioCommandLookAt(row); break;
            }
        }
        
        /// <summary>
        /// Front maps to Game.Directions.Back and Back to Front, while Left and Right map directly;
        /// any other text, Center included, throws with info naming the source so the bad row can
        /// be found.
        /// </summary>
        public static Game.Directions ParseDirection(string direction, string info)
        {
            switch (direction)
            {
                case "Front":
                    return Game.Directions.Back;
                case "Back":
                    return Game.Directions.Front;
                case "Left":
                    return Game.Directions.Left;
                case "Right":
                    return Game.Directions.Right;
                default: throw new ScenarioException($"{info} 無効な方向: {direction} (Front, Back, Left, Right)");
            }
        }


        /// <summary>
        /// シナリオ時の距離を保つ処理
        /// </summary>
        public static async UniTask KeepScenarioDistance(IReadOnlyFigure owner, Vector3 actorPosition,
            CancellationToken token)
        {
            // Only an owner closer than this radius is walked outward; at or beyond it nothing
            // happens.
            float scenarioDistance = 2f;

            Vector3 dist = owner.Transform.position - actorPosition;
            if (dist.magnitude < scenarioDistance)
            {
                // The target offset is 95% of the radius along the actor-to-owner line with its
                // height dropped. Example: an owner 1 unit from the actor on x gives an end point
                // 1.9 units out, vec 0.9, time 18, so 18 steps of 0.05.
                Vector3 newDist = dist.normalized * scenarioDistance * 0.95f;
                newDist.y = 0;
                Vector3 end = actorPosition + newDist;
                owner.Transform.LookAt(end);

                owner.CharaAnime.Param.SetWalk(CharacterAnimator.Parameter.WalkValueType.Walk);
                owner.CharaAnime.PlayWithIdle();

                Vector3 vec = end - owner.Transform.position;
                // 移動完了までの時間を計算
                float time = vec.magnitude / 0.05f;

                for (int t = 0; t < time; t++)
                {
                    // Each step is an equal share of vec; vec keeps any height difference, since
                    // end takes the actor's height.
                    Vector3 p = vec / time;
                    owner.Transform.AddPosition(p.x, p.y, p.z);
                    await UniTask.Yield(token);
                }

                // Reached only when the loop finishes; cancellation leaves through Yield before
                // this line.
                owner.CharaAnime.Param.SetWalk(CharacterAnimator.Parameter.WalkValueType.Idle);
            }
        }
        
        public static async UniTask ScenarioMove(Transform tf, Game.Directions direction, string animationState,
            string baseParamId, string customParamId, float time, CancellationToken token)
        {
            // Converts a duration in seconds into a deadline on Time.time and delegates to the
            // predicate overload.
            float endTime = Time.time + time;
            await ScenarioMove(tf, direction, animationState, baseParamId, customParamId, () => Time.time < endTime,
                token);
        }

        /// <summary>
        /// シナリオ時の移動処理
        /// </summary>
        public static async UniTask ScenarioMove(Transform tf, Game.Directions direction, string animationState,
            string baseParamId, string customParamId, Func<bool> isMoving, CancellationToken token)
        {
            // The speed lookup falls back from baseParamId to customParamId and then to the
            // Default entry.
            Master.AnimMoveSpeed speedInfo = Game.G.FindAnimMoveSpeedByKeyAndParamId(animationState, baseParamId);
            if (speedInfo == null)
                speedInfo = Game.G.FindAnimMoveSpeedByKeyAndParamId(animationState, customParamId);
            if (speedInfo == null)
                speedInfo = Game.G.FindAnimMoveSpeedByKeyAndParamId(animationState, "Default", true);

            // The heading comes from the game camera's forward with its height zeroed, combined
            // with direction, so the move is relative to where the camera looks.
            var forward = GameManager.CameraHandler.PlayerCamera.GameCamera.transform.forward.ToQuabetro();
            forward.Y = 0;
            Vector3 dir = Game.Direction.GetVector3ByRotateDirection(forward, direction).ToUnity();
            tf.LookAt(tf.position + dir);

            // isMoving is checked before each step, so a predicate that is false at the start
            // moves nothing but still turns tf. Speed is applied per frame and is not scaled by
            // frame time.
            while (isMoving())
            {
                Vector3 p = (speedInfo.Speed * dir);
                tf.AddPosition(p.x, p.y, p.z);
                await UniTask.Yield(token);
            }
        }
    }
}

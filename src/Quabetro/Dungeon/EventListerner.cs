/*
 * Holds the event handlers that EventTrigger finds by reflection: each is a private static method,
 * and the event name picks it once its first letter is lowered. A handler with parameters gets the
 * trigger's world position first, then the comma-separated strings from the event name in order.
 * Each handler passes its work on to a game-wide system such as the figure list, the talk system,
 * the player's party or the narrative.
 */
using System;
using System.Linq;
using Quabetro.Middleware;
using UnityEngine;

namespace Quabetro.Dungeon
{
    /// <summary>
    /// EventTrigger にバインドする。
    /// 引数を持つイベントには、第一引数として EventTrigger の position が渡される。
    /// </summary>
    public static class EventListerner
    {
        static void leaveBossRoom()
        {
            var boss = GameMaster.ReadField.Boss;
            // With no boss on the field, nothing is sent.
            if (boss == null) { return; }

            var cmd = new Command.ExecuteMapEventCommand
            {
                MapEventKey = "LeaveBossRoom",
            };
            // The boss id goes in first, then every party member except the player's own figure.
            cmd.FigureId.Add(boss.Id);
            cmd.FigureId.AddRange(GameMaster.Player.Party.MemberFigureIds.Where(id => !GameMaster.Player.Figure.IsSameFigureId(id)));
            GameMaster.FigureAll.Execute(cmd);
        }

        static void killedMonseterEvent()
        {
            Home.Instance.ResetGameProgression(Game.KeyAmountRecord.Types.ResetCond.OnEventBattleStart); 
        }

        static void talk(Vector3 _, string talkKey)
        {
            GameMaster.CasualTalkSystem.Talk(talkKey, 0);
        }

        static void execPassive(Vector3 _, string passiveItemTemplateId)
        {
            // The string argument must be an integer skill key; anything else throws instead of
            // being ignored.
            if (int.TryParse(passiveItemTemplateId, out var skillKeyId))
            {
                GameMaster.Player.UsePartyMembersPassive(skillKeyId);
            }
            else
            {
                throw new Exception("PassiveItemTemplateId のパースに失敗しました PassiveItemTemplateId: " + passiveItemTemplateId);
            }
        }

        /// 状態を強制的に変更する。
        static void setScenario(Vector3 pos, string figureParamId, string scenarioLabel)
        {
            // The trigger position is converted with ToQuabetro and passed as the scenario's
            // location.
            GameMaster.FigureAll.SetScenario(figureParamId, scenarioLabel, pos.ToQuabetro());
        }

        /// エリアによるイベント。指定されたエリアに到達していたら 登録されているイベントを実行する
        static void reachedPlace(Vector3 _, string placeId)
        {
            Home.Narrative.ExecuteEventReachPlace(placeId);
        }
    }
}

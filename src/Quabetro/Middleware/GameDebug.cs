/*
 * Debug entry points that reach into the running Field directly. Most helpers look a figure up
 * with DebugGetFigure and change its status, inventory or stats. CreateEffect goes out through
 * send. GameMaster.Init fills and empties FigureViewModels as figures are created and leave the
 * world, and Hitback and RemoveFigure read it. ChangeNotPlayersInFight flips doFight_ and adds or
 * removes two debug statuses across the field.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System;
using Game;
using UnityEngine;

namespace Quabetro.Middleware
{
    public class GameDebug : BaseViewModel
    {
        public IObservable<Command.EffectDebugCommand> OnEffectEvent 
            => getResponseObservable<Command.EffectDebugCommand>();

        /// <summary>
        /// Keyed by figure id. Init in GameMaster adds entries with Add, so a repeated id throws,
        /// and removes them on OnLeaveFromWorld.
        /// </summary>
        public Dictionary<int, IFigureViewModel> FigureViewModels = new Dictionary<int, IFigureViewModel>();

        public void CreateEffect(int figureId, string effectPresetId)
        {
            send(new Command.EffectDebugCommand
            {
                FigureId       = figureId,
                EffectPresetId = effectPresetId,
            });
        }

        // test1. アビリティとぶつけるためのコマンド, 主観値は外からやりましょう
        public void Hitback(int figureId, QuabetroVector3 Direction)
        {
            // The hitback level is always Medium. The indexer below throws KeyNotFoundException
            // when the figure has no registered view model.
            var hitbackInfo = Field.Instance.DebugGetFigure(figureId).GetHitbackInfo(HitbackLevel.Medium);
            FigureViewModels[figureId].DebugExecute(new Command.HitbackEventResponse
            {
                HitbackInfoId   = hitbackInfo.Id,
                HitbackLevel    = hitbackInfo.HitbackLevel,
                SkillForward    = Direction
            });
        }

        /// <summary>
        /// StopAll only calls PerformanceStart, which GameMaster documents as switching the Field
        /// to its no-Update mode.
        /// </summary>
        public void StopAll() => Field.Instance.PerformanceStart();

        /// <summary>
        /// Each call adds one to the status count. RemoveStatus resets the status through
        /// ResetStatus instead of subtracting one.
        /// </summary>
        public IReadOnlyStatusData AddStatus(int figureId, string status) =>
            Field.Instance.DebugGetFigure(figureId).Status.AddSubStatusCount(status, 1);

        public void RemoveStatus(int figureId, string status) =>
            Field.Instance.DebugGetFigure(figureId).Status.ResetStatus(status);
        
        public IReadOnlyItemData AddItem(int figureId, int itemTemplateId, int count = 1)
        {
            return Field.Instance.DebugGetFigure(figureId).Inventory.ItemBox.AddItem( itemTemplateId , count);
        }

        public void SetStatsBySkillTreeNode(int figureId, int itemId, int index)
        {
            // An index outside Nodes throws.
            var node = G.FindItemById(itemId).Nodes[index];
            var fig  = Field.Instance.DebugGetFigure(figureId);
            // This overwrites StatsData with the base stats plus this one node, so nodes do not
            // stack. Calling with node 2 and then node 1 leaves only node 1 on top of the base.
            fig.StatsData = fig.Template.BaseStatsData + node.StatsData;
        }

        public void ResetStats(int figureId) =>
            Field.Instance.DebugGetFigure(figureId).ResetStats();

        public void ChangeStats(int figureId,
            int vigour  = 0, int endurance = 0, int strength     = 0,
            int dexterity = 0, int agility   = 0, int intelligence = 0, int wisdom = 0)
        {
            var fig = Field.Instance.DebugGetFigure(figureId);
            // Unlike SetStatsBySkillTreeNode, this adds deltas to the current stats. Two calls
            // with strength 5 give +10, and named arguments choose which stats move.
            fig.StatsData = fig.StatsData.Inc(vigour
                , endurance
                , strength
                , dexterity
                , agility
                , intelligence
                , wisdom);
        }

        public void CreateFigure(int figureId, bool isPlayer = false)
        {
            // The figureId parameter is used as a template id, not as the id of an existing
            // figure.
            var command = new Command.CreateFigureCommand
            {
                FigureTemplateId = figureId,
                IsPlayer         = isPlayer,
            };
            // Player and non-player figures spawn at two fixed positions and facings, so repeated
            // calls place figures on the same spot.
            if (isPlayer)
            {
                command.Position = new QuabetroVector3(-4, 1.0f, -6.5f);
                command.Rotation = new QuabetroVector3(0, 40, 0);
            }
            else
            {
                command.Position = new QuabetroVector3(4, 1.0f, -1);
                command.Rotation = new QuabetroVector3(0, 260, 0);
            }
            GameMaster.GameBoard.CreateFigure(command);
        }

        public void RemoveFigure(int figureId)
        {
            // The FigureViewModels entry is not removed here. That happens through GameMaster's
            // OnLeaveFromWorld subscription.
            Field.Instance.DebugRemoveFigure(figureId);

            if (FigureViewModels.TryGetValue(figureId, out var vm))
            {
                vm.Action("LeaveFromWorld", true);
            }
        }
        public void Refresh() => Field.Instance.Refresh();

        /// <summary>
        /// Starts true, so the first ChangeNotPlayersInFight call disables fighting.
        /// </summary>
        private bool doFight_ = true;

        /// <summary>
        /// パーティメンバー以外のすべてのFigureの戦闘不可を切り替え.
        /// </summary>
        public bool ChangeNotPlayersInFight()
        {
            doFight_ = !doFight_;
            if (doFight_)
            {
                notPlayersStart();
            }
            else
            {
                notPlayersStop();
            }
            // Returns the new state: true means fighting is enabled again.
            return doFight_;
        }

        private void notPlayersStart()
        {
            // 戦闘OK
            foreach (var fig in Field.Instance.Figures)
            {
                // Figures outside the party lose DebugStatus023, and party members other than the
                // player lose DebugStatus022. notPlayersStop adds the same pair.
                if (Field.Instance.Player.Party.HasPartyMember(fig.Id) == false)
                {
                    RemoveStatus(fig.Id, "DebugStatus023");
                }
            }

            Logger.Log("パーティメンバー以外のすべてのFigureの戦闘不可を解除");

            foreach (var mem in Field.Instance.Player.Party.Members)
            {
                // The player is skipped, so only companions get DebugStatus022.
                if (mem.IsPlayer)
                {
                    continue;
                }

                RemoveStatus(mem.Id, "DebugStatus022");
            }

            Logger.Log("パーティメンバーが攻撃しない状態を解除");
        }

        private void notPlayersStop()
        {
            // 戦闘不可
            foreach (var fig in Field.Instance.Figures)
            {
                if (Field.Instance.Player.Party.HasPartyMember(fig.Id) == false)
                {
                    AddStatus(fig.Id, "DebugStatus023");
                }
            }
            
            Logger.Log("パーティメンバー以外のすべてのFigureが戦闘不可を付与");

            foreach (var mem in Field.Instance.Player.Party.Members)
            {
                if (mem.IsPlayer)
                {
                    continue;
                }

                AddStatus(mem.Id, "DebugStatus022");          
            }
            
            Logger.Log("パーティメンバーが攻撃しない状態を付与");
        }
    }

}

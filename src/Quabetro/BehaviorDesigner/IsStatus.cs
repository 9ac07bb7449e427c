/*
 * Condition that picks a figure and tests one property of it. The figure is either the owner or
 * one resolved through figureAi_ by a name-matched target type. A Status other than None selects a
 * single flag check. None falls to the default branch, which tests a status effect by template id
 * against a turn count. A non-self target that cannot be resolved gives Failure. A found target is
 * looked up twice, once for the null check and once to read its data.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Game;
using NodeGraphProcessor.Examples;
using UnityEngine;
using UniRx;
using static FigureAi;
using System;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 特定の状態
    /// 特定の状態かどうか
    /// # IsStatus
    /// </summary>
    [TaskName("特定の状態？")]
    [TaskDescription("特定の状態になっているか.\n● CompareStatusTemplateId: 判定する状態異常\n● Count: ターン数（0は指定なしの意味）\n● Status: 判定する状態（移動可能とか）" + 
    "\n【Success】: なっている.\n【Failure】: なっていない.")]
    public class IsStatus : ConditionalBase
    {
        [Header("判定対象")]
        public Targets TargetType = Targets.Self;
        /// <summary>
        /// Every name except Self must exist in FigureAi.TargetType for ConvertType to parse it.
        /// Self never reaches ConvertType, because OnUpdate reads figureData_ directly for it.
        /// </summary>
        public enum Targets
        {
            Self,
            Target,
            MainCharacterOfTactics,
            Player,
            PartyLeader,
        } 
        
        [Header("判定する状態（高い優先度）")]
        public Status_ Status;
        /// <summary>
        /// Status takes priority. CompareStatusTemplateId, Count and IsSuccessOnlySame are only
        /// read when Status is None.
        /// </summary>
        public enum Status_
        {
            None,
            Moving,
            CanMove,
            Infight,
            IsDeath,
            IsTargeting,
            BeTargeted,
            IsDyingAndCanRevive,
            CanRevive,
            UnableRevive,
        } 
        
        [Header("判定したい状態異常")]
        public string CompareStatusTemplateId;
        
        [Header("ターン数（0は指定なしの意味）")]
        public SharedInt Count = 0;

        /// <summary>
        /// True selects HasStatusSameCount and false selects HasStatusAboveCount in the default
        /// branch.
        /// </summary>
        [Header("同じ値だけを判定するか？")]
        public bool IsSuccessOnlySame;

        private FigureAi.TargetType ConvertType(Targets type)
        {
            Type enumType = typeof(FigureAi.TargetType);
            return (FigureAi.TargetType)Enum.Parse(enumType, type.ToString());
        }

        private IReadOnlyFigure FindTarget(FigureAi.TargetType type)
        {
            return figureAi_.GetFigure(type);
        }

        public override TaskStatus OnUpdate()
        {
            var isNotBase = TargetType != Targets.Self;

            // The && short-circuits, so Self skips the lookup entirely.
            if (isNotBase && FindTarget(ConvertType(TargetType)) == null)
            {
                return TaskStatus.Failure;
            }
            else
            {
                // Self uses the owner's data. Other targets read Data from a second FindTarget
                // call after the null check above.
                var figureModel = (TargetType == Targets.Self) ? figureData_ : FindTarget(ConvertType(TargetType)).Data;
                
                bool match = false;
                switch (Status)
                {
                    case Status_.Moving:
                        match = figureModel.IsMoving;
                        break;
                    case Status_.CanMove:
                        match = figureModel.CanMoving;
                        break;
                    case Status_.Infight:
                        match = figureModel.Infight;
                        break;
                    case Status_.IsDeath:
                        match = figureModel.IsDeath;
                        break;
                    case Status_.IsTargeting:
                        match = figureModel.IsTargeting;
                        break;
                    case Status_.BeTargeted:
                        // BeTargeted asks the game field, not the figure, whether anyone targets
                        // this figure's Id.
                        match = Middleware.GameMaster.ReadField.HasTargeted(figureModel.Id);
                        break;
                    case Status_.IsDyingAndCanRevive:
                        // Both flags must hold: the figure is in its death moment and can still be
                        // revived.
                        match = (figureModel.IsDeathMoment && figureModel.CanRevive);
                        break;
                    case Status_.CanRevive:
                        match = figureModel.CanRevive;
                        break;
                    case Status_.UnableRevive:
                        match = figureModel.UnableRevive;
                        break;
                    // This branch handles None and any value without its own case.
                    default:
                        if (IsSuccessOnlySame)
                        {
                            match = figureModel.Status.HasStatusSameCount(CompareStatusTemplateId, Count.Value);
                        }
                        else
                        {
                            match = figureModel.Status.HasStatusAboveCount(CompareStatusTemplateId, Count.Value);
                        }

                        break;
                }
                
                
                return match ? TaskStatus.Success : TaskStatus.Failure;
            }
        }
    }
    
    
}

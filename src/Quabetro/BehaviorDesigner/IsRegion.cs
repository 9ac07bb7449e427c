/*
 * Condition that compares the owning figure's region with the configured RegionType, returning
 * Success on a match and Failure otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UniRx;
using Game;
using System;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 同じ所属か？
    /// 自分が指定した「敵」「プレイヤー」「モンスター」所属か？ 
    /// # IsRegion
    /// </summary>
    [TaskName("同じ所属か？")]
    public class IsRegion : ConditionalBase
    {
        [Header("判定対象")]
        public Targets TargetType = Targets.Self;
        /// <summary>
        /// Each member name must also exist in FigureAi.TargetType, because ConvertType maps
        /// between the two enums by name.
        /// </summary>
        public enum Targets
        {
            Self,
            Target,
            MainCharacterOfTactics,
            Player,
        } 

        [Header("所属設定")]
        public FigureRegionType RegionType;

        /// <summary>
        /// Enum.Parse maps by name, so a Targets name with no FigureAi.TargetType counterpart makes
        /// it throw ArgumentException.
        /// </summary>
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
            // figureData_ holds the owning figure's data, so this compares the owner's own region.
            if(figureData_.RegionType == RegionType)
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}

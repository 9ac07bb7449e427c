/*
 * Points the figure's look-at at a chosen figure, or clears it, and returns Success in a single
 * update. The inspector enum TargetTypes is converted by member name into FigureAi.TargetType, the
 * figure is fetched through figureAi_, and its id goes with Mode to
 * figureViewModel_.UpdateLookAtTarget. If no figure is found, nothing is updated.
 */
using System;
using Game;
using BehaviorDesigner.Runtime.Tasks;
using RSG;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("注目対応を変更")]
    [TaskName("注目対応を変更")]
    public class ChangeLookAtTarget : ActionBase
    {
        /// <summary>
        /// Each member name must also exist in FigureAi.TargetType, because convertType matches
        /// them by name, not by numeric value.
        /// </summary>
        public enum TargetTypes{
            Target,
            None,
            Player,
            Friend ,
            MainCharacterOfTactics    , // Tacticsインスタンスのメインキャラクター.
            NearestMapObjectInSearchRange, // 捜索範囲内で一番近いマップオブジェクト
            NearestDeathParty, //一番近い死んだプレイヤー
            NearestEnemy, //一番近い次敵
            SpawnPosition,
            NearestDeathFigure, //一番近い死んだフィギュア
            NearestDeathHumanoid, //一番近い死んだ人型のフィギュア
            NearestDeathHumanCorpseStripping, //剥ぎ取り可能の人型フィギュア
            PartyLeader, //自分と紐づいたパーティリーダー.
            DropParts, //ドロップアイテム
            PartyLeaderDropParts,  //パーティリーダーが設定したドロップアイテム
        }

        /// <summary>
        /// When this is CancelForceLook, TargetType is ignored and the look-at is cleared with
        /// UniqueId.DEFAULT_VALUE (no figure).
        /// </summary>
        public Command.SetLookAtResponse.Types.LookAtSetting Mode;

        [Header("判定する対象の種類")]
        public TargetTypes TargetType = TargetTypes.Target;

        public override TaskStatus OnUpdate()
        {
            if (Mode == Command.SetLookAtResponse.Types.LookAtSetting.CancelForceLook)
            {
                figureViewModel_.UpdateLookAtTarget(UniqueId.DEFAULT_VALUE, Mode);
            }
            else
            {
                // A null figure leaves the current look-at unchanged, and the task still succeeds.
                IReadOnlyFigure target = figureAi_.GetFigure(convertType(TargetType));
                if (target != null) figureViewModel_.UpdateLookAtTarget(target.FigureId,Mode);
            }

            return TaskStatus.Success;
        }

        private FigureAi.TargetType convertType(TargetTypes type)
        {
            Type enumType = typeof(FigureAi.TargetType);
            // Enum.Parse throws ArgumentException if the name is missing from FigureAi.TargetType.
            return (FigureAi.TargetType) Enum.Parse(enumType, type.ToString());
        }
        

    }
}

/*
 * Action that spawns a figure through the game board in a single update. It fills a
 * CreateFigureCommand from the inspector fields and the owner's party group. The figure is placed
 * at the chosen target's position plus an optional offset rotated to the target's facing, and it
 * takes the owner's local rotation. The action always returns Success.
 */
using BehaviorDesigner.Runtime.Tasks;
using Command;
using Quabetro.Middleware;
using Game;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 対象を召喚する。
    /// </summary>
    [TaskDescription("指定対象を召喚する。\n【Success】: 常に。\n")]
    [TaskName("対象を召喚する")]
    public class SummonAction : ActionBase
    {
        /// <summary>
        /// Npc/Enemy/Object
        /// </summary>
        public FigureRegionType RegionType = FigureRegionType.NoneFigureRegionType;

        public int FigureTemplateId;
        public bool IsBoss;
        public bool IsElite;
        public bool IsLeaveFromWorldOnDeath;
        public string BehaviorType;
        public string DefaultAnimation;

        [Header("なにに近づくか")]
        public TargetTypes Target = TargetTypes.Self;

        public enum TargetTypes
        {
            Self,
            Target,
            Player,
            Friend,
            MainCharacterOfTactics,
            NearestMapObjectInSearchRange,
            NearestDeathParty,
            NearestEnemy,
            SpawnPosition,
        }


        [Header("目標先の調整(Yは無効)")]
        public Vector3 TargetPosOffset;

        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override TaskStatus OnUpdate()
        {
            var command = new CreateFigureCommand();
            command.RegionType = RegionType;
            command.GroupId = figureData_.Party.GroupId;
            command.FigureTemplateId = FigureTemplateId;
            command.BehaviorType = BehaviorType;
            command.DefaultAnimation = DefaultAnimation;

            var pos = calcDestination();
            QuabetroUtil.Convert(command.Position, pos);
            QuabetroUtil.Convert(command.Rotation, transform.localEulerAngles);

            if (IsBoss)
            {
                // The flags combine with OR, so a figure can be marked both Boss and Elite.
                command.AdditionalFigureType |= FigureType.Boss;
            }

            if (IsElite)
            {
                command.AdditionalFigureType |= FigureType.Elite;
            }

            if (IsLeaveFromWorldOnDeath)
            {
                command.Option.Add(CreateFigureOption.LeaveFromWorldOnDeath);
            }

            //パーティーIDは、発見者と同様。

            if (GameMaster.GameBoard != null)
            {
                // With no game board the command is dropped, yet the task still returns Success.
                GameMaster.GameBoard.CreateFigure(command);
            }

            return TaskStatus.Success;
        }

        ///<summary>
        /// 目標位置の取得
        ///</summary>
        private Vector3 calcDestination()
        {
            var destination = getTarget().position;
            // A zero offset skips the rotation step entirely.
            if (TargetPosOffset != Vector3.zero)
            {
                // オフセット適用後の目標地点
                destination = calcWithOffset(destination);
            }

            return destination;
        }

        ///<summary>
        /// ターゲットのTransformを返す。
        ///</summary>
        private Transform getTarget()
        {
            // Self is answered from this transform directly, so it never reaches convertType and
            // needs no counterpart in FigureAi.TargetType.
            if (Target == TargetTypes.Self)
            {
                return transform;
            }

            return figureAi_.GetFigure(convertType(Target)).Transform;
        }

        ///<summary>
        /// 値を変換する。
        ///</summary>
        private FigureAi.TargetType convertType(TargetTypes type)
        {
            var enumType = typeof(FigureAi.TargetType);
            // Parses by name, so every other TargetTypes member needs a same-named
            // FigureAi.TargetType member; a missing one makes Enum.Parse throw ArgumentException.
            return (FigureAi.TargetType)System.Enum.Parse(enumType, type.ToString());
        }

        ///<summary>
        /// オフセットを加味した位置調整
        ///</summary>
        private Vector3 calcWithOffset(Vector3 destination)
        {
            Vector3 selfPos = Vector3.forward;
            Vector3 targetPos = getTarget().transform.forward;

            Vector3 dirVertical = Vector3.up;
            Vector3 selfProVector =
                Vector3.ProjectOnPlane(selfPos, dirVertical); //プレイヤーの向きベクトルの水平成分

            Vector3 targetProVector =
                Vector3.ProjectOnPlane(targetPos, dirVertical); // 対象物の向きベクトルの水平成分
            // The signed yaw from world forward to the target's horizontal forward expresses the
            // offset in the target's frame. A target facing world +X gives 90 degrees, which turns
            // an offset of (0, 0, 2) into (2, 0, 0), two units in front of the target.
            float angle = Vector3.SignedAngle(selfProVector, targetProVector, dirVertical);

            // This writes to the serialized field, so the Y component stays zero for later runs
            // too.
            TargetPosOffset.y = 0f;
            var offset = Quaternion.AngleAxis(angle, Vector3.up) * TargetPosOffset;

            return destination + offset;
        }
    }
}

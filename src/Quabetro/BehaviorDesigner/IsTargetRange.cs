/*
 * Behavior Designer conditional that succeeds when a chosen target is in range of this agent.
 * OnUpdate fails first if the target cannot be resolved. It then builds both positions, reducing
 * them to height alone in HeightOnly mode, and passes them to IsRange, whose base version returns
 * false. Figure targets come from figureAi_ by enum name, the spawn point from blackBoard_, and
 * drop parts from a DropParts entry looked up by Key.
 */
using System;

using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskCategory("Quabetro/IsTargetRange")]
    public abstract class IsTargetRange : ConditionalBase
    {
        /// <summary>
        /// Apart from SpawnPosition, DropParts and PartyLeaderDropParts, which are handled
        /// separately, each name is parsed into FigureAi.TargetType, so a name with no match there
        /// makes Enum.Parse throw ArgumentException.
        /// </summary>
        public enum TargetTypes
        {
            Target,
            None,
            Player,
            Friend,
            MainCharacterOfTactics,
            NearestMapObjectInSearchRange,
            NearestDeathParty,
            NearestEnemy,
            SpawnPosition,
            NearestDeathFigure,
            NearestDeathHumanoid,
            NearestDeathHumanCorpseStripping,
            NearestBoss,
            PartyLeader,
            DropParts,
            PartyLeaderDropParts,
        }

        #region [List]Key
        [UnityEngine.Header("[無 Figure 専用]Key")]
        public string Key;

        #endregion [List]Key

        #region 判定の種類
        public enum CalculateTypes
        {
	        PointToPoint,   // 点と点
	        HeightOnly,     // 高さ
        }

        #endregion 判定の種類

        [UnityEngine.Header("判定する対象の種類")]
        public TargetTypes TargetType = TargetTypes.Target;

        [UnityEngine.Header("判定する方法")]
        public CalculateTypes CalculateType = CalculateTypes.PointToPoint;

        /// <summary>
        /// 判定する
        /// </summary>
        public override TaskStatus OnUpdate()
        {
            if (isTargetNull())
            {
                return TaskStatus.Failure;
            }

            // getSelfPos is a property, so it is read fresh on each update in the current
            // CalculateType.
            return IsRange(getSelfPos, getTargetPos()) ? TaskStatus.Success : TaskStatus.Failure;
        }

        /// <summary>
        /// ターゲットの有無をチェック
        /// </summary>
        private bool isTargetNull()
        {
            // The spawn position is read from the blackboard and needs no figure to exist.
            if (TargetType == TargetTypes.SpawnPosition)
            {
                return false;
            }

            if (TargetType == TargetTypes.DropParts || TargetType == TargetTypes.PartyLeaderDropParts)
            {
                // PartyLeaderDropParts looks in the party leader's blackboard, the other case in
                // this agent's own.
                var bb = TargetType == TargetTypes.PartyLeaderDropParts ? figureAi_.GetFigure(FigureAi.TargetType.PartyLeader).BlackBoard : blackBoard_;

                // A Key missing from DropParts counts as no target, so the task fails instead of
                // reaching the indexer in getTargetPos.
                return !bb.DropParts.ContainsKey(Key);
            }

            return figureAi_.GetFigure(convertType(TargetType)) == null;
        }

        private FigureAi.TargetType convertType(TargetTypes type)
        {
            var enumType = typeof(FigureAi.TargetType);

            // Example: TargetTypes.Player becomes the string "Player", then
            // FigureAi.TargetType.Player.
            return (FigureAi.TargetType)Enum.Parse(enumType, type.ToString());
        }

        /// <summary>
        /// 自身の座標を取得
        /// </summary>
        private UnityEngine.Vector3 getSelfPos
        {
            get
            {
                switch (CalculateType)
                {
                    case CalculateTypes.PointToPoint:   return transform.position;
                    // Zeroing x and z leaves only height: self y 2 against target y 5 gives
                    // (0,2,0) and (0,5,0), which are 3 apart.
                    case CalculateTypes.HeightOnly:     return new UnityEngine.Vector3(0.0f, transform.position.y, 0.0f);

                    default:                            return UnityEngine.Vector3.zero;
                }
            }
        }

        /// <summary>
        /// 目標の座標を取得
        /// </summary>
        private UnityEngine.Vector3 getTargetPos()
        {
            if (TargetType == TargetTypes.SpawnPosition)
            {
                var spawnPos = blackBoard_.SpawnPosition;
                return CalculateType == CalculateTypes.HeightOnly ? new UnityEngine.Vector3(0.0f, spawnPos.y, 0.0f) : spawnPos;
            }

            if (TargetType == TargetTypes.DropParts || TargetType == TargetTypes.PartyLeaderDropParts)
            {
                var bb = TargetType == TargetTypes.PartyLeaderDropParts ? figureAi_.GetFigure(FigureAi.TargetType.PartyLeader).BlackBoard : blackBoard_;

                // Reached only after isTargetNull found Key in the same update, so this lookup
                // finds the entry.
                var partsPos = bb.DropParts[Key].transform.position;
                return CalculateType == CalculateTypes.HeightOnly ? new UnityEngine.Vector3(0.0f, partsPos.y, 0.0f) : partsPos;
            }

            // This path ignores Key and applies CalculateType. The spawn and drop-parts paths
            // above also reduce to height only in HeightOnly mode.
            var posVec = figureAi_.GetFigure(convertType(TargetType)).Transform.position;

            switch (CalculateType)
            {
                case CalculateTypes.PointToPoint:   return posVec;
                case CalculateTypes.HeightOnly:     return new UnityEngine.Vector3(0.0f, posVec.y, 0.0f);
            }

            // Only reached by a CalculateType value outside the two defined ones.
            return UnityEngine.Vector3.zero;
        }

        /// <summary>
        /// 範囲内にいるかチェック
        /// </summary>
        protected virtual bool IsRange(UnityEngine.Vector3 selfPos, UnityEngine.Vector3 targetPos)
        {
            return false;
        }
    }
}

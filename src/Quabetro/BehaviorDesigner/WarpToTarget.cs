/*
 * Action that teleports the owner to a chosen figure or to its spawn point without following a
 * path, and succeeds once the owner is within 1.5 units of the destination. OnStart resolves the
 * destination once. It takes the target position and applies an optional offset rotated to the
 * target's facing. It then pulls the point back from walls with raycasts and a ring search and
 * snaps it to the navmesh before calling Warp. OnUpdate only polls the distance to that stored
 * point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using Game;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// navmesh関係なくワープ
    /// </summary>
    [TaskName("目標にワープ")]
    public class WarpToTarget : ActionBase
    {
        public enum TargetTypes
        {
            None,
            Target,
            Player,
            Friend,
            MainCharacterOfTactics,
            NearestMapObjectInSearchRange,
            NearestDeathParty,
            NearestEnemy,
            SpawnPosition,
        }

        [Header("なにに近づくか")]
        public TargetTypes Target;

        [Header("目標先の調整(Yは無効)")]
        public Vector3 TargetPosOffset;

        [Header("フェードを使用か")]
        public bool UseVisibleFade;

        private QuabetroVector3 targetPosition_;
        
        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override void OnStart()
        {
            // The destination is fixed here, so later movement of the target does not change it.
            targetPosition_ = calcDestination().ToQuabetro();
            figureViewModel_.Warp(targetPosition_, UseVisibleFade);
        }

        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override TaskStatus OnUpdate()
        {
            if (figureData_.WithinDistance(targetPosition_, 1.5f))
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }

        ///<summary>
        /// ターゲットのTransformを返す。
        ///</summary>
        private Transform getTarget()
        {
            return figureAi_.GetFigure(convertType(Target)).Transform;
        }

        ///<summary>
        /// 値を変換する。
        ///</summary>
        private FigureAi.TargetType convertType(TargetTypes type)
        {
            var enumType = typeof(FigureAi.TargetType);
            // Parses by name, so each member used here needs a same-named FigureAi.TargetType
            // member, or Enum.Parse throws ArgumentException.
            return (FigureAi.TargetType)System.Enum.Parse(enumType, type.ToString());
        }

        ///<summary>
        /// 目標位置の取得
        ///</summary>
        private Vector3 calcDestination()
        {
            Vector3 destination = Vector3.zero;
            
            switch (Target)
            {
                case TargetTypes.SpawnPosition:
                    // SpawnPosition reads the blackboard directly and never goes through
                    // convertType.
                    destination = blackBoard_.SpawnPosition;
                    break;
                default:
                {
                    
                    IReadOnlyFigure target = figureAi_.GetFigure(convertType(Target));
                    if (target == null)
                    {
                        // When no figure is found, the current position is returned as is,
                        // skipping both the offset and the wall and navmesh correction.
                        return transform.position;
                    }
                    
                    destination =  figureAi_.GetFigure(convertType(Target)).Transform.position;
                    break;
                }
            }
            
            if (TargetPosOffset != Vector3.zero)
            {
                // オフセット適用後の目標地点
                destination = calcWithOffset(destination);
            }
            destination = fixPositionToValid(destination);

            return destination;
        }

        ///<summary>
        /// オフセットを加味した位置調整
        ///</summary>
        private Vector3 calcWithOffset(Vector3 destination)
        {
            Vector3 selfPos = Vector3.forward;
            // For SpawnPosition there is no facing vector, so world forward is used and the
            // offset is applied unrotated.
            Vector3 targetPos = 
                Target == TargetTypes.SpawnPosition ? Vector3.forward : getTarget().transform.forward;
            
            Vector3 dirVertical = Vector3.up;
            Vector3 selfProVector =
                Vector3.ProjectOnPlane(selfPos, dirVertical); //プレイヤーの向きベクトルの水平成分

            Vector3 targetProVector =
                Vector3.ProjectOnPlane(targetPos, dirVertical); // 対象物の向きベクトルの水平成分
            float angle = Vector3.SignedAngle(selfProVector, targetProVector, dirVertical);

            // This writes to the serialized field, so the offset's Y stays zero for later runs as
            // well.
            TargetPosOffset.y = 0f;
            var offset = Quaternion.AngleAxis(angle, Vector3.up) * TargetPosOffset;

            return destination + offset;
        }

        /// <summary>
        /// Ring search settings for GenerateCircleArea: rings reach out to radius_ in steps of
        /// spaceBetween_.
        /// </summary>
        private float radius_ = 16.0f;
        private float spaceBetween_ = 2.0f;
        
        /// <summary>
        /// 指定された位置が移動可能かを考慮した上で、最も有効な位置を返す。
        /// </summary>
        /// <param name="wantPos"></param>
        /// <returns></returns>
        private Vector3 fixPositionToValid(Vector3 wantPos)
        {
            // Walls are handled first and the result is then snapped with the owner's seeker; the
            // raycast below tests the snapped point, not the wanted one.
            var wallValidPos = getWallValidPosition(wantPos);
            var navMeshValidPos = NavmeshCreator.GetNavmeshValidPosition(wallValidPos, figure_.Seeker);
            
            Vector3 currentPos = this.transform.position;
            if (IsHitWall(currentPos, navMeshValidPos, out RaycastHit hitInfo))
            {
                // Vector3 equality in Unity is approximate, so a wanted point within a tiny
                // distance of the current position counts as equal and ends the recursion here.
                if (wantPos == currentPos)
                {
                    return currentPos;
                }

                // Each retry keeps 90 percent of the distance: a wanted point 10 units away
                // becomes 9, then 8.1, and so on toward the current position.
                Vector3 direction = (wantPos - currentPos) / 10.0f;
                Vector3 newPosition = currentPos + direction * 9.0f;
                
                // Recursion ends once the navmesh point has a clear line from the current
                // position, or the wanted point has shrunk to the current position.
                return fixPositionToValid(newPosition); 
            }

            return navMeshValidPos;
        }
        
        /// <summary>
        /// 指定位置が移動可能かで調べて、不可であれば代替位置を探す。
        /// </summary>
        /// <param name="wantPos"></param>
        /// <returns></returns>
        private Vector3 getWallValidPosition(Vector3 wantPos)
        {
            Vector3 selfPos = this.transform.position;

            if (IsHitWall(selfPos, wantPos, out RaycastHit hitInfo))
            {
                //AreaPointsの有効点がすべて選べなくなることを防ぐため、リストをClearしておく。
                AreaPoints.Clear();
                
                // Candidates are gathered around the wall hit point and kept only if the owner has
                // a clear line to them. The one nearest the wanted point wins, and if none is
                // clear the owner's own position is used.
                Vector3 wallHitPos = hitInfo.point;
                List<Vector3> areaPoints = AreaPoints = GenerateCircleArea(wallHitPos);

                var cacheAreaPoints = 
                    areaPoints.Where(x => !IsHitWall(selfPos, x, out RaycastHit hitInfo)).ToList();
                
                Vector3 nearestPos = cacheAreaPoints.IsZero()
                    ? selfPos
                    : cacheAreaPoints.OrderBy(x => (x - wantPos).sqrMagnitude).FirstOrDefault();

                return nearestPos;
            }
            
            return wantPos;
        }
        
        /// <summary>
        /// 指定位置が壁に当っているか
        /// </summary>
        /// <param name="selfPos"></param>
        /// <param name="wantPos"></param>
        /// <returns></returns>
        private bool IsHitWall(Vector3 selfPos, Vector3 wantPos, out RaycastHit hitInfo)
        {
            // The ray starts 0.3 units above the given position and is as long as the distance to
            // the wanted point, so only FieldLayerMask hits in between count.
            Vector3 rayOrigin = new Vector3(0.0f, 0.3f, 0.0f);
            Vector3 range = (wantPos - selfPos);
            bool isHitWall = Physics.Raycast(selfPos + rayOrigin, range, out hitInfo, range.magnitude,
                (int)LayerTagPack.FieldLayerMask);
            
            return isHitWall;
        }

        public List<Vector3> GenerateCircleArea(Vector3 spawnPos)
        {
            List<Vector3> list = new List<Vector3>();
            Vector3 vector = Vector3.zero;
            // The center point comes first; IsWalkable writes its result into vector, which is
            // then added.
            if ((spawnPos + vector).IsWalkable(out vector))
            {
                list.Add(vector);
            }

            // With radius_ 16 and spaceBetween_ 2 there are 8 rings. Ring i holds 8 times i points
            // on a circle of radius 2i, so there are up to 1 + 8 × 36 = 289 candidates.
            int ringCount = (int)UnityEngine.Mathf.Ceil(radius_ / spaceBetween_);
            for (int i = 1; i <= ringCount; i++)
            {
                for (int j = 0; j < i * 8; j++)
                {
                    // This equals j times pi over 4i, so the 8i points of ring i cover a full
                    // turn; ring 1 steps by 45 degrees and ring 2 by 22.5.
                    float angle = 1.0f / i * j * MathF.PI / 4.0f;
                    // vector was overwritten by the previous IsWalkable call, so all three
                    // components are set again before each test.
                    vector.x = i * spaceBetween_ * UnityEngine.Mathf.Sin(angle);
                    vector.y = 0f;
                    vector.z = i * spaceBetween_ * UnityEngine.Mathf.Cos(angle);
                    if ((spawnPos + vector).IsWalkable(out vector))
                    {
                        list.Add(vector);
                    }
                }
            }

            return list;
        }

        private List<Vector3> AreaPoints = new ();
        
        public override void OnDrawGizmos()
        {
        }
    }
}

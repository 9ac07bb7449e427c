/*
 * Links scene objects into a graph of points and works out which of them to fade around the
 * player. RemoveSameDirectionLinkedPoint uses each object's name, its parent names and its
 * rotation to prune LinkedPoints, build ExpandPoints for IsInsideBound and sometimes retype the
 * point. UpdateBaseCheckData then caches one neighbor per direction in the direction fields, which
 * HasDirection, endGroupPoint, SpreadLoop and GetNext read. SpreadLoop and GetNext walk the graph
 * recursively into one shared HashSet, adding or removing points by type, direction of travel and
 * player position. FadeOut and FadeIn play the point's shader processes forward or backward as one
 * DOTween sequence and toggle its sub controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using NaughtyAttributes;
using UnityEngine;
using DG.Tweening;
using Quabetro.Dungeon.ObjectGroup.ShaderProcess;
using Quabetro.Dungeon.ObjectGroup.InsideCheck;

namespace Quabetro.Dungeon.ObjectGroup
{
    /// <summary>
    /// The search methods read the cached direction fields, so UpdateBaseCheckData has to run after
    /// LinkedPoints last changes, for example after RemoveSameDirectionLinkedPoint, or the searches
    /// act on old neighbors.
    /// </summary>
    public class GroupPoint : MonoBehaviour
    {

        /// <summary>
        /// 点表示機能
        /// </summary>
        public static bool ShowGizmos = false;

        /// <summary>
        /// ポイントの種類
        /// </summary>
        [NaughtyAttributes.Label("ポイントの種類")]
        public PointTypes PointType = PointTypes.None;

        /// <summary>
        /// 判定処理コントロール
        /// </summary>
        [NaughtyAttributes.Label("Boundsの判定処理")]
        public InsideCheckProcess InsideCheckProcess = new InsideCheckProcess();

        /// <summary>
        /// ポイント補正値
        /// </summary>
        [NaughtyAttributes.Label("判定頂点の補正")]
        public Vector3 PointOffset = new Vector3(0, 2f, 0);

        /// <summary>
        /// 拡張ポイント情報
        /// </summary>
        public List<Vector3> ExpandPoints = new List<Vector3>();

        /// <summary>
        /// 方向情報
        /// </summary>
        [NaughtyAttributes.Label("リンク中のオブジェクト")]
        [NaughtyAttributes.AllowNesting]
        public List<LinkPointInfo> LinkedPoints = new List<LinkPointInfo>();

        /// <summary>
        /// シェーダーの処理タイプ
        /// </summary>
        [NaughtyAttributes.Label("隠す処理のリスト")]
        [NaughtyAttributes.AllowNesting]
        public List<ObjectFadeProcess> ShaderProcesses = new List<ObjectFadeProcess>();

        /// <summary>
        /// サブコントロールの取得
        /// </summary>
        public List<ISubControl> SubControls = null;

        /// <summary>
        /// 演出中かどうか
        /// </summary>
        [ReadOnly]
        [NaughtyAttributes.Label("演出中か？")]
        public bool IsFading = false;

        /// <summary>
        /// カメライベント中のシェーダーフェード処理を行うかどうか
        /// </summary>
        [NaughtyAttributes.Label("カメライベント中は隠す処理を飛ばすか？")]
        public bool SkipShaderProcessesWhenCameraEvent = false;

        /// <summary>
        /// シェーダーのオート設定処理を行わないか
        /// </summary>
        [NaughtyAttributes.Label("隠す処理の自動セットアップ処理を飛ばすか？")]
        public bool SkipShaderProcessesAutoSetup = false;

        /// <summary>
        /// リンク処理をスキップするか
        /// </summary>
        [NaughtyAttributes.Label("リンク処理を飛ばすか？")]
        public bool SkipLinkProcess = false;

        /// <summary>
        /// Playerの位置から座標位置のY位置を合わせるか
        /// </summary>
        [NaughtyAttributes.Label("チェックをするときキャラのYを使うか？")]
        public bool LinkYToPlayer = false;

        /// <summary>
        /// 扉、ゲートが含まれるか
        /// </summary>
        [ReadOnly]
        [NaughtyAttributes.Label("ドアかゲートがあるか？")]
        public bool HasDoorOrGate = false;

        /// <summary>
        /// 機能が有効か
        /// </summary>
        [SerializeField]
        [NaughtyAttributes.Label("機能が有効か？")]
        public bool Enable = true;

        /// <summary>
        /// 方向情報フラグ
        /// </summary>
        [HideInInspector]
        public bool HasForwardDirection = false;

        /// <summary>
        /// 方向情報
        /// </summary>
        [HideInInspector]
        private GroupPoint ForwardDirection = null;

        /// <summary>
        /// 方向情報フラグ
        /// </summary>
        [HideInInspector]
        public bool HasBackDirection = false;

        /// <summary>
        /// 方向情報
        /// </summary>
        [HideInInspector]
        public GroupPoint BackDirection = null;

        /// <summary>
        /// 方向情報フラグ
        /// </summary>
        [HideInInspector]
        public bool HasRightDirection = false;

        /// <summary>
        /// 方向情報
        /// </summary>
        [HideInInspector]
        public GroupPoint RightDirection = null;

        /// <summary>
        /// 方向情報フラグ
        /// </summary>
        [HideInInspector]
        public bool HasLeftDirection = false;

        /// <summary>
        /// 方向情報
        /// </summary>
        [HideInInspector]
        public GroupPoint LeftDirection = null;

        /// <summary>
        /// どっかでドアかゲートがあったか
        /// </summary>
        [HideInInspector]
        private bool HasDoorOrGateInLinkedPoint = false;

        /// <summary>
        /// Scratch list for rebuilding LinkedPoints in RemoveSameDirectionLinkedPoint. It is
        /// cleared before each use and again after its contents are copied back, so it holds
        /// nothing between calls.
        /// </summary>
        private List<LinkPointInfo> tmpLinkedPoints_ = new List<LinkPointInfo>();

        /// <summary>
        /// The fade sequence this point currently owns. FadeOut and FadeIn kill it before building
        /// a new one, so only one fade runs at a time.
        /// </summary>
        private Sequence sequence_;

        /// <summary>
        /// Matches names containing WallC or WallWith. Such points get the rotation-based pruning
        /// and, when the name carries a length, extra expand points along the wall.
        /// </summary>
        private static System.Text.RegularExpressions.Regex regexIsWallC_ = new System.Text.RegularExpressions.Regex(@"(WallC|WallWith)", RegexOptions.Compiled);
        /// <summary>
        /// Tested against the parent's name. A parent containing Gate sends the point down the gate
        /// rotation path.
        /// </summary>
        private static System.Text.RegularExpressions.Regex regexIsGate_ = new System.Text.RegularExpressions.Regex(@"(Gate)", RegexOptions.Compiled);
        /// <summary>
        /// Matches WallA, WallB, WallD or WallE, since the classes A-B and D-E leave out C. When
        /// the grandparent matches, the gate path keeps the grandparent's rotation instead of the
        /// parent's.
        /// </summary>
        private static System.Text.RegularExpressions.Regex regexAllCornerParts_ = new System.Text.RegularExpressions.Regex(@"(Wall[A-B]|Wall[D-E])", RegexOptions.Compiled);
        /// <summary>
        /// Parent names matching WallA or WallB turn a Center-named point into a Corner.
        /// </summary>
        private static System.Text.RegularExpressions.Regex regexCornerParts_ = new System.Text.RegularExpressions.Regex(@"(Wall[A-B])", RegexOptions.Compiled);
        /// <summary>
        /// Parent names matching WallD turn a Center-named point into a TCorner.
        /// </summary>
        private static System.Text.RegularExpressions.Regex regexTCornerParts_ = new System.Text.RegularExpressions.Regex(@"(WallD)", RegexOptions.Compiled);
        /// <summary>
        /// Selects points whose own name contains Center for the Corner and TCorner retyping.
        /// </summary>
        private static System.Text.RegularExpressions.Regex regexCenter_ = new System.Text.RegularExpressions.Regex(@"(Center)", RegexOptions.Compiled);
        /// <summary>
        /// Captures the digits before an m, so a name such as Wall12m yields 12 for
        /// setupStraightWallExpandPoints.
        /// </summary>
        private static System.Text.RegularExpressions.Regex regexGetLength_ = new System.Text.RegularExpressions.Regex(@"(\d+)m", RegexOptions.Compiled);

        /// <summary>
        /// Scratch result of endGroupPoint, shared by every instance. Each use reads it right after
        /// assigning it, because the recursive SpreadLoop and GetNext calls overwrite it.
        /// </summary>
        private static GroupPoint deepGroupPoint_;

        /// <summary>
        /// シェーダー処理の自動セットアップ
        /// </summary>
        [NaughtyAttributes.Button]
        private void AutoSetShaderProcess()
        {
        }

        [NaughtyAttributes.Button]
        //showGizmoの表示
        private void showGizmo()
        {
            // The flag is static, so this inspector button turns gizmos on for every GroupPoint,
            // not just this one.
            GroupPoint.ShowGizmos = true;
        }

        [NaughtyAttributes.Button]
        //hideGizmoの表示
        private void hideGizmo()
        {
            // Clears the shared flag, hiding gizmos for all points.
            GroupPoint.ShowGizmos = false;
        }

        // Start is called before the first frame update
        void Start()
        {
            // The shader processes receive this GameObject here, before FadeOut or FadeIn can play
            // them.
            shaderProcessDataInitialize();

            if (LinkYToPlayer)
            {
                // The check type is switched before Initialize runs, so the check process is
                // initialized in the player-height mode.
                InsideCheckProcess.InsideCheckType = InsideCheckTypes.LinkYWihPlayerPosition;
            }

            InsideCheckProcess.Initialize();
        }

        /// <summary>
        /// シェーダーのデータ初期化処理
        /// </summary>
        private void shaderProcessDataInitialize()
        {
            if (!ShaderProcesses.IsEmpty())
            {
                foreach (var item in ShaderProcesses)
                {
                    // Each process is initialized with this point's GameObject, in list order.
                    item.DataInitialize(gameObject);
                }
            }
        }

        /// <summary>
        /// 点の種類を設定する
        /// </summary>
        /// <param name="newType"></param>
        public void SetPointType(PointTypes newType)
        {
            PointType = newType;
        }

        /// <summary>
        /// ポイントの内部判定
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool IsInsideBound(InsideCheckDataEntity entity)
        {
            // With no expand points, PointOffset is added to the given position and that position
            // is tested. Otherwise the given position is overwritten with each expand point plus
            // the offset and tested, returning true at the first hit. Example: with expand points
            // at (-3,0,0) and (3,0,0) and offset (0,2,0), the checks run at (-3,2,0) and then
            // (3,2,0).
            if (ExpandPoints.Count == 0)
            {
                entity.CheckPosition += PointOffset;
                return InsideCheckProcess.IsInside(entity);
            }
            else
            {
                for(int i = 0; i < ExpandPoints.Count; i++)
                {
                    entity.CheckPosition = ExpandPoints[i] + PointOffset;

                    if (InsideCheckProcess.IsInside(entity))
                    {
                        return true;
                    }
                }

                // Reached only after every expand point has missed.
                return false;
            }
        }

        /// <summary>
        /// Prunes LinkedPoints to the links that fit this object's orientation and type, keeps only
        /// the nearest link per direction, rebuilds ExpandPoints, and may retype the point as
        /// Corner, TCorner or Single. Because it rewrites LinkedPoints and PointType,
        /// UpdateBaseCheckData must run afterwards to refresh the cached direction fields.
        /// </summary>
        public void RemoveSameDirectionLinkedPoint()
        {

            // Names containing WallC or WallWith get the rotation-based pruning and, when the name
            // carries a length, extra expand points.
            bool hasUseYCheck = regexIsWallC_.IsMatch(name);
            // True when the parent's name contains Stair. It sends the point down the gate path
            // and adds 90 degrees to its angle there.
            bool isNotPillar = transform.parent != null ? transform.parent.name.Contains("Stair") : false;
            bool isPillar = name.Contains("Pillar");
            bool isTorch = name.Contains("Torch");
            bool isTorchGround = name.Contains("TorchGround");
            // A point takes the gate path when its own name is exactly A, B, C, D or Mesh, when
            // its parent's name contains Stair or Gate, or when it is a Pillar that is not a
            // Torch. The gate path reads transform.parent, so points on it need a parent.
            bool isGate = name switch
            {
                "A" or "B" or "C" or "D" or "Mesh" => true,
                _ => false
            } || isNotPillar || (isPillar && !isTorch) || (transform.parent != null ? regexIsGate_.IsMatch(transform.parent.name) : false);
            // Starts from this object's own local rotation; the gate path replaces it with a
            // parent's rotation.
            Vector3 checkAngle = transform.localRotation.eulerAngles;
            float yLocalAngle = 0f;

            // ExpandPoints is rebuilt from scratch on every call, so repeated calls do not pile up
            // points.
            ExpandPoints.Clear();

            //床の処理
            if (PointType == PointTypes.Floor)
            {
                // A floor tests only its own position and keeps its links as they are, skipping
                // every pruning and retyping step below.
                setupFloorExpandPoints();
            }
            else
            {
                //ポジションを入れておく
                if (InsideCheckProcess.InsideCheckType == InsideCheckTypes.SimpleContains)
                {
                    // SimpleContains checks test this point's own position in addition to any wall
                    // expand points added below.
                    ExpandPoints.Add(transform.position);
                }

                //壁の場合はROT判定を行う
                if (hasUseYCheck
                    || isGate || PointType switch
                    {
                        PointTypes.Gate or PointTypes.Normal => true,
                        _ => false
                    })
                {
                    //Gateの場合は
                    if (isGate)
                    {
                        // Takes the grandparent's rotation by default; with no grandparent the
                        // angle is zero.
                        checkAngle = transform.parent.parent != null ? transform.parent.parent.localRotation.eulerAngles : Vector3.zero;

                        //角じゃない場合の処理だけ角度を親の値から取る
                        if (transform.parent.parent != null && !regexAllCornerParts_.IsMatch(transform.parent.parent.name))
                        {
                            // When the grandparent is not a corner wall (WallA, WallB, WallD or
                            // WallE), the parent's rotation is used instead.
                            checkAngle = transform.parent.localRotation.eulerAngles;
                        }

                        //角の処理
                        if (name switch
                        {
                            "B" or "D" => true,
                            _ => false
                        })
                        {
                            // Points named B or D turn back 90 degrees. A B or D point under a
                            // Stair parent then gets +90 below, ending at the base angle.
                            checkAngle.y -= 90;
                        }

                        //角の場合の処理を、角度に加算する
                        if (isNotPillar || isPillar)
                        {
                            // Stair-parented points and Pillar points add 90 degrees.
                            checkAngle.y += 90;
                        }
                    }


                    //特定のオブジェクトの時はグループでチェックを行う
                    if (hasUseYCheck && InsideCheckProcess.InsideCheckType != InsideCheckTypes.LinkAllWithPlayerPosition)
                    {
                        // Straight-wall expand points are skipped when the check uses
                        // LinkAllWithPlayerPosition.
                        setupStraightWallExpandPoints();
                    }

                    //マイナス値になる場合は、360で割った値を考慮する
                    yLocalAngle = checkAngle.y;
                    // Rounds the angle and wraps it into 0-360 so the exact float cases below can
                    // match. For example, -90.2 rounds to -90 and wraps to 270, and 360 wraps to
                    // 0. An angle that is not a multiple of 90, such as 45, matches no case and
                    // skips the axis filtering.
                    yLocalAngle = Mathf.Repeat(Mathf.Round(checkAngle.y), 360f);

                    //角度測定を行い、マイナス値になる場合は360で割った値に直す
                    var checkAngleY = yLocalAngle;

                    switch (checkAngleY)
                    {
                        case 0f:
                        case 180f:
                            // At 0 or 180 degrees only Left and Right links survive, and only
                            // those whose neighbor shares this point's z and y, so the neighbors
                            // lie on one line along x.
                            LinkedPoints.RemoveAll(i => (i.ToDirection == PointTypeDirection.Forward || i.ToDirection == PointTypeDirection.Back));
                            LinkedPoints.RemoveAll(i => !Mathf.Approximately(i.GroupPoint.transform.position.z, transform.position.z));
                            LinkedPoints.RemoveAll(i => !Mathf.Approximately(i.GroupPoint.transform.position.y, transform.position.y));

                            break;

                        case 90f:
                        case 270f:
                            // At 90 or 270 degrees the same filter runs on the other axis: only
                            // Forward and Back links to neighbors with the same x and y remain.
                            LinkedPoints.RemoveAll(i => (i.ToDirection == PointTypeDirection.Left || i.ToDirection == PointTypeDirection.Right));
                            LinkedPoints.RemoveAll(i => !Mathf.Approximately(i.GroupPoint.transform.position.x, transform.position.x));
                            LinkedPoints.RemoveAll(i => !Mathf.Approximately(i.GroupPoint.transform.position.y, transform.position.y));

                            break;
                    }

                    // Every wall or gate point drops links to neighbors still typed None, whatever
                    // its angle.
                    LinkedPoints.RemoveAll(i => i.GroupPoint.PointType == PointTypes.None);
                }
                else if (PointType == PointTypes.BreakPoint)
                {
                    //分かれ道の場合、中心と直線を結ぶ情報のみ残す
                    tmpLinkedPoints_.Clear();
                    // A BreakPoint keeps a Forward/Back or Left/Right link only when the neighbor
                    // sits at a different height and the direction to it has almost no component
                    // (within 0.05) along that link's axis. Example: a Forward link to a neighbor
                    // 3 units straight up has normalized z 0 and is kept. A Forward link to a
                    // neighbor 4 units ahead on the same level has z 1 and is dropped. Links filed
                    // as None are dropped.
                    for (int i = 0; i < LinkedPoints.Count; i++)
                    {
                        var linkedPoint = LinkedPoints[i];
                        var moveVec = linkedPoint.GroupPoint.transform.position - transform.position;
                        var moveDire = moveVec.normalized;

                        //高さが同じ場合にtrueとなる
                        var isSameHeight = Mathf.Approximately(linkedPoint.GroupPoint.transform.position.y, transform.position.y);

                        //縦方向
                        if (linkedPoint.ToDirection is PointTypeDirection.Forward
                            or PointTypeDirection.Back)
                        {
                            //ある程度Vecが横方向に無い場合は躊躇して登録する
                            if (!isValidSidePoint(moveDire.z)
                                && !isSameHeight)
                            {
                                tmpLinkedPoints_.Add(linkedPoint);
                            }
                        }
                        //横方向
                        else if (linkedPoint.ToDirection is PointTypeDirection.Left
                            or PointTypeDirection.Right)
                        {
                            //ある程度Vecが縦方向に無い場合は躊躇して登録する
                            if (!isValidSidePoint(moveDire.x)
                                && !isSameHeight)
                            {
                                tmpLinkedPoints_.Add(linkedPoint);
                            }
                        }
                    }

                    // The kept links replace LinkedPoints through the scratch list, because the
                    // loop above reads LinkedPoints while it decides.
                    LinkedPoints.Clear();
                    LinkedPoints.AddRange(tmpLinkedPoints_);
                    tmpLinkedPoints_.Clear();
                }


                // Emptied here as well, since the nearest-link pass below builds its result in the
                // same list.
                tmpLinkedPoints_.Clear();

                //同一方向にリンクされたオブジェクトは一番近い物のみ残す
                foreach (PointTypeDirection direction in System.Enum.GetValues(typeof(PointTypeDirection)))
                {
                    // Every enum value is visited, None included. Links to Single or Door
                    // neighbors never become candidates, so they are missing from the rebuilt list
                    // altogether.
                    var sameDirectionLinkredPoints = LinkedPoints.Where(i => i.ToDirection == direction && i.GroupPoint.PointType is not PointTypes.Single and not PointTypes.Door);

                    if (sameDirectionLinkredPoints.IsEmpty())
                    {
                        continue;
                    }

                    // Starts from the first candidate and replaces it only on a strictly smaller
                    // squared distance, so the first of equally distant candidates wins. Example:
                    // candidates at squared distances 16, 9 and 9 leave the first one at 9.
                    var currentLinkedPoint = sameDirectionLinkredPoints.ElementAt(0);
                    var currentDistanceSqrMagnitude = getSqrMagnitude(transform, currentLinkedPoint.GroupPoint.transform);

                    for (int i = 0; i < sameDirectionLinkredPoints.Count(); i++)
                    {
                        var targetDistanceSqrMagnitude = getSqrMagnitude(transform, sameDirectionLinkredPoints.ElementAt(i).GroupPoint.transform);

                        if (currentDistanceSqrMagnitude > targetDistanceSqrMagnitude)
                        {
                            currentLinkedPoint = sameDirectionLinkredPoints.ElementAt(i);
                            currentDistanceSqrMagnitude = targetDistanceSqrMagnitude;
                        }
                    }
                    // One link is kept per direction that had candidates, so the rebuilt list
                    // follows the enum's value order.
                    tmpLinkedPoints_.Add(currentLinkedPoint);
                }

                LinkedPoints.Clear();
                LinkedPoints.AddRange(tmpLinkedPoints_);
                tmpLinkedPoints_.Clear();

                // A Center-named point is retyped from its parent's name. This reads
                // transform.parent, so such points need a parent.
                if (regexCenter_.IsMatch(name))
                {
                    if (regexCornerParts_.IsMatch(transform.parent.name))
                    {
                        PointType = PointTypes.Corner;
                    }
                    else if (regexTCornerParts_.IsMatch(transform.parent.name))
                    {
                        PointType = PointTypes.TCorner;
                    }
                }

                // A TorchGround point not typed Gate becomes Single with no links. That also keeps
                // it out of other points' nearest-link candidates when their pruning runs later.
                if (isTorch && PointType != PointTypes.Gate)
                {
                    if (isTorchGround)
                    {
                        PointType = PointTypes.Single;
                        LinkedPoints.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// 床ポイントの処理
        /// </summary>
        private void setupFloorExpandPoints()
        {
            // A floor is tested at its own position only.
            ExpandPoints.Add(transform.position);
        }

        /// <summary>
        /// 壁ポイントの処理
        /// </summary>
        private void setupStraightWallExpandPoints()
        {
            // Adds pairs of points at 3, 8, 13 and so on units to either side along
            // transform.right while the offset stays below the length in the name. Example:
            // Wall12m gives ±3 and ±8, and Wall4m gives ±3. Wall3m or shorter, or a name with no
            // digits before an m, adds nothing.
            var match = regexGetLength_.Match(name);

            if (match.Success)
            {
                if (int.TryParse(match.Groups[1].Value, out var meter))
                {
                    if (meter > 2)
                    {
                        for (int i = 3; i < meter; i += 5)
                        {
                            ExpandPoints.Add(transform.position + (transform.right * i));
                            ExpandPoints.Add(transform.position + (transform.right * -i));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 横方向のポイントが十分か
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool isValidSidePoint(float value)
        {
            // True when the value lies more than 0.05 from zero on either side; exactly ±0.05
            // counts as not valid.
            return value > 0.05f || value < -0.05f;
        }

        /// <summary>
        /// 親オブジェクトの回転を抽出する
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="checkRule"></param>
        /// <returns></returns>
        private Vector3 findTargetParent(Transform parent, Regex checkRule)
        {
            // Climbs the ancestors and returns the local rotation of the outermost ancestor in the
            // first run of names matching checkRule, or the root's rotation when the climb ends.
            // Example: with a rule matching WallA and the chain WallA_part, WallA, Room,
            // WallA_part matches but so does its parent, so the climb moves on. WallA matches and
            // Room does not, so WallA's rotation is returned.
            if (checkRule.IsMatch(parent.name))
            {
                if (parent.parent != null && !checkRule.IsMatch(parent.parent.name))
                {
                    return parent.localRotation.eulerAngles;
                }
            }

            // A transform with no parent ends the climb with its own rotation.
            if (parent.parent.IsNull())
            {
                return parent.localRotation.eulerAngles;
            }

            return findTargetParent(parent.parent, checkRule);
        }

        /// <summary>
        /// Squared distance avoids a square root and still orders distances the same way.
        /// </summary>
        private float getSqrMagnitude(Transform a, Transform b) => (a.position - b.position).sqrMagnitude;

        /// <summary>
        /// 指定した点が登録済みか
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool IsContainPoint(GroupPoint target, out PointTypeDirection toDirection)
        {
            // Finds the first link to target and reports the opposite of that link's direction. A
            // missing link, or one filed as None, leaves None and returns false.
            toDirection = PointTypeDirection.None;

            var find = LinkedPoints.FindIndex(i => i.GroupPoint == target);

            if (find != -1)
            {
                switch (LinkedPoints[find].ToDirection)
                {
                    case PointTypeDirection.Left:
                        toDirection = PointTypeDirection.Right;
                        break;
                    case PointTypeDirection.Right:
                        toDirection = PointTypeDirection.Left;
                        break;
                    case PointTypeDirection.Forward:
                        toDirection = PointTypeDirection.Back;
                        break;
                    case PointTypeDirection.Back:
                        toDirection = PointTypeDirection.Forward;
                        break;
                }
            }

            return toDirection != PointTypeDirection.None;
        }

        /// <summary>
        /// 特定の方向に特定のポイントテルか調べる
        /// </summary>
        /// <param name="checkDirection"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool IsSameAtDirection(PointTypeDirection checkDirection, GroupPoint target)
        {
            // True only when one link matches both the direction and the target.
            var find = LinkedPoints.FindIndex(i => (i.ToDirection == checkDirection) && (i.GroupPoint == target));
            return find == -1 ? false : true;
        }

        /// <summary>
        /// Caches, for each direction, whether a link exists and the first neighbor in it, plus
        /// whether any neighbor has HasDoorOrGate. HasDirection, HasTargetTypeAtDirection,
        /// endGroupPoint, SpreadLoop and GetNext all read these caches.
        /// </summary>
        public void UpdateBaseCheckData()
        {
            HasForwardDirection = hasDirection(PointTypeDirection.Forward, ref ForwardDirection);
            HasBackDirection = hasDirection(PointTypeDirection.Back, ref BackDirection);
            HasRightDirection = hasDirection(PointTypeDirection.Right, ref RightDirection);
            HasLeftDirection = hasDirection(PointTypeDirection.Left, ref LeftDirection);

            HasDoorOrGateInLinkedPoint = hasDoorOrGateInLinkedPoints();
        }

        /// <summary>
        /// 特定の方向のポイントリンクがあるか
        /// </summary>
        /// <param name="checkDirection"></param>
        /// <returns></returns>
        private bool hasDirection(PointTypeDirection checkDirection, ref GroupPoint set)
        {
            // When no link exists in the direction, the reference keeps its previous value, so the
            // returned flag, not the reference, tells whether a neighbor is there.
            var find = LinkedPoints.FindIndex(i => i.ToDirection == checkDirection);

            if (find >= 0)
            {
                set = LinkedPoints[find].GroupPoint;
            }
            return find == -1 ? false : true;
        }

        /// <summary>
        /// 特定方向のリンク情報があるかのみ判定のみに特化した処理
        /// </summary>
        /// <param name="checkDirection"></param>
        /// <returns></returns>
        public bool HasDirection(PointTypeDirection checkDirection)
        {
            switch(checkDirection)
            {
                case PointTypeDirection.Forward:
                    return HasForwardDirection;
                case PointTypeDirection.Back:
                    return HasBackDirection;
                case PointTypeDirection.Right:
                    return HasRightDirection;
                case PointTypeDirection.Left:
                    return HasLeftDirection;
                default: return false;
            }
        }
        

        /// <summary>
        /// 指定方向にドアかゲートが含まれるか
        /// </summary>
        /// <returns></returns>
        private bool hasDoorOrGateInLinkedPoints()
        {
            int find = -1;
            try
            {
                // A link whose GroupPoint is null makes this lambda throw.
                find = LinkedPoints.FindIndex(i => i.GroupPoint.HasDoorOrGate);
            }
            catch (System.Exception e)
            {
                // On an exception the error is logged, the object gets an [ERROR!] suffix so it
                // stands out in the hierarchy, and false is returned. After the rename, exact-name
                // tests such as the A/B/C/D match in RemoveSameDirectionLinkedPoint no longer
                // match this object.
                Debug.LogError(gameObject.name + " => "+ e.Message);
                gameObject.name += "[ERROR!]";
                return false;
            }

            return find != -1;
        }

        /// <summary>
        /// 方向データを操作する
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        private PointTypeDirection invertDirection(PointTypeDirection direction)
        {
            // None and any value other than the four directions map to None.
            return direction switch
            {
                PointTypeDirection.Back => PointTypeDirection.Forward,
                PointTypeDirection.Forward => PointTypeDirection.Back,
                PointTypeDirection.Right => PointTypeDirection.Left,
                PointTypeDirection.Left => PointTypeDirection.Right,
                _ => PointTypeDirection.None,
            };
        }

        /// <summary>
        /// 削除中に使用する
        /// </summary>
        /// <param name="currentDirection"></param>
        /// <param name="lastGroup"></param>
        /// <returns></returns>
        public bool GetLastDirectionGroupPoint(PointTypeDirection currentDirection, out GroupPoint lastGroup)
        {
            //一旦方向を反転し、逆方向からを取得する
            var invertDirection = this.invertDirection(currentDirection);

            // Looks for the neighbor on the side opposite currentDirection, the one a walk in
            // currentDirection would have come from. The first such link wins.
            var find = LinkedPoints.FindIndex(i => i.ToDirection == invertDirection);

            //もしインデックス情報が取れない場合はfalseを返す
            if (find == -1)
            {
                lastGroup = null;
                return false;
            }

            lastGroup = LinkedPoints[find].GroupPoint;
            return true;
        }

        /// <summary>
        /// 周囲に特定のタイプがあるかを確認する
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="pointerType"></param>
        /// <returns></returns>
        public bool HasTargetTypeAtDirection(PointTypeDirection direction, PointTypes pointerType)
        {
            // The flag is tested first and && short-circuits, so the cached neighbor is
            // dereferenced only when UpdateBaseCheckData found a link in that direction.
            bool selfCheck = HasDirection(direction);

            return selfCheck && direction switch
            {
                PointTypeDirection.Forward => ForwardDirection.PointType == pointerType,
                PointTypeDirection.Back => BackDirection.PointType == pointerType,
                PointTypeDirection.Right => RightDirection.PointType == pointerType,
                PointTypeDirection.Left => LeftDirection.PointType == pointerType,
                _ => false,
            };
        }

        /// <summary>
        /// 特定のタイプを持っているかを確認する
        /// </summary>
        /// <param name="pointerType"></param>
        /// <returns></returns>
        public bool HasTargetType(PointTypes pointerType)
        {
            // Checks every linked neighbor, whatever its direction.
            var find = LinkedPoints.FindIndex(i => i.GroupPoint.PointType == pointerType);
            return find == -1 ? false : true;
        }


        /// <summary>
        /// 入力した方向の情報を取る
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public GroupPoint.LinkPointInfo GetDirection(Transform source)
        {
            // Only an offset lying exactly along one axis normalizes to a component of 1, so any
            // diagonal or height difference falls through to None. Example: a source at (5,0,0)
            // from this point gives x 1 and Left. A source at (5,0,1) gives x about 0.98 and None.
            var checkVector = (source.position - this.transform.position).normalized;

            //横方向
            if (checkVector.x >= 1.0f)
            {
                return new GroupPoint.LinkPointInfo()
                {
                    GroupPoint = this,
                    ToDirection = PointTypeDirection.Left
                };
            }
            else if (checkVector.x <= -1.0f)
            {
                return new GroupPoint.LinkPointInfo()
                {
                    GroupPoint = this,
                    ToDirection = PointTypeDirection.Right
                };
            }
            //縦方向
            else if (checkVector.z >= 1.0f)
            {
                return new GroupPoint.LinkPointInfo()
                {
                    GroupPoint = this,
                    ToDirection = PointTypeDirection.Back
                };
            }
            else if (checkVector.z <= -1.0f)
            {
                return new GroupPoint.LinkPointInfo()
                {
                    GroupPoint = this,
                    ToDirection = PointTypeDirection.Forward
                };
            }

            return new GroupPoint.LinkPointInfo()
            {
                GroupPoint = this,
                ToDirection = PointTypeDirection.None
            };
        }

        /// <summary>
        /// Entry point of the fade search. It adds this point and each neighbor except
        /// lastGroupPoint to the shared set, then continues from each neighbor through GetNext in
        /// that link's direction. The set is both the visited marker and the result, and the same
        /// instance is returned. Several player-position checks around BreakPoints remove a point
        /// and return at once, which also leaves the remaining links unvisited.
        /// </summary>
        public HashSet<GroupPoint> SpreadLoop(
            HashSet<GroupPoint> fadeGroupPoints,
            Vector3 playerPosition,
            GroupPoint lastGroupPoint = null,
            int foundDeep = 0)
        {
            //もしLink情報が無い場合は、自分だけ登録して終了する
            if (LinkedPoints.Count == 0)
            {
                // A point with no links is added even if it is already present; the HashSet
                // ignores the duplicate.
                fadeGroupPoints.Add(this);
                return fadeGroupPoints;
            }

            //既に登録済みならスルー
            if (fadeGroupPoints.Contains(this))
            {
                // A point already in the set is not expanded again, which ends cycles that come
                // back through SpreadLoop.
                return fadeGroupPoints;
            }

            //本人を登録
            fadeGroupPoints.Add(this);

            var isDirectionTypeNormal = PointType == PointTypes.Normal;
            var isDirectionTypeBreakPoint = PointType == PointTypes.BreakPoint;

            //リンク数分ループする
            for (int i = 0; i < LinkedPoints.Count; i++)
            {
                //現在のポイントと一緒だったら処理を飛ばす
                if ((lastGroupPoint != null && (lastGroupPoint == LinkedPoints[i].GroupPoint)))
                {
                    // Skips the neighbor the search came from, so it does not walk straight back.
                    continue;
                }

                var isBreakPoint = LinkedPoints[i].GroupPoint.PointType == PointTypes.BreakPoint;
                // Runs when a point that is not a BreakPoint links to a BreakPoint. It decides
                // from the player's position whether that BreakPoint is dropped from the fade set.
                if (!(isDirectionTypeBreakPoint) && isBreakPoint)
                {
                    //左にすすめるか
                    if (LinkedPoints[i].GroupPoint.HasLeftDirection)
                    {
                        // Follows the BreakPoint's left chain to the first point with a Forward
                        // link, to a start point with exactly 3 links, or to the end of the chain.
                        // isBreakPoint is true throughout this branch, so the condition that
                        // follows holds for any end type.
                        deepGroupPoint_ = endGroupPoint(LinkedPoints[i].GroupPoint.LeftDirection, PointTypeDirection.Left, 3);

                        //もし次の群が次にすすめない状況なら、探索範囲から除外する
                        if (deepGroupPoint_.PointType == PointTypes.Normal || isBreakPoint)
                        {
                            //奥がBreakPointで、かつ膨らんでいたら、フェードを除外する
                            if (LinkedPoints[i].GroupPoint.transform.position.z > playerPosition.z)
                            {
                                //プレイヤーが手前側にいる場合は、連結先のデータのリンク先がある場合は、フェードを除外する
                                if (playerPosition.x > LinkedPoints[i].GroupPoint.LeftDirection.InsideCheckProcess.MinMoveablePosition.x
                                    && playerPosition.x < LinkedPoints[i].GroupPoint.LeftDirection.InsideCheckProcess.MaxMoveablePosition.x)
                                {
                                    // The player is behind the BreakPoint along z and within the x
                                    // span of its left neighbor's moveable range, so the
                                    // BreakPoint is removed and the search from this point stops.
                                    fadeGroupPoints.Remove(LinkedPoints[i].GroupPoint);
                                    return fadeGroupPoints;
                                }
                                else if (deepGroupPoint_.HasBackDirection && !deepGroupPoint_.ForwardDirection)
                                {
                                    // ForwardDirection here uses UnityEngine.Object's bool
                                    // conversion, which is true when the reference is assigned and
                                    // the object not destroyed; it is not the HasForwardDirection
                                    // flag.
                                    fadeGroupPoints.Remove(LinkedPoints[i].GroupPoint);
                                    return fadeGroupPoints;
                                }
                                else if (deepGroupPoint_.transform.position.z > playerPosition.z && deepGroupPoint_.HasLeftDirection && deepGroupPoint_.ForwardDirection)
                                {
                                    fadeGroupPoints.Remove(LinkedPoints[i].GroupPoint);
                                    return fadeGroupPoints;
                                }
                                else if (deepGroupPoint_.PointType == PointTypes.BreakPoint)
                                {
                                    // A BreakPoint at the end of the chain that continues Back but
                                    // not Forward also drops the linked BreakPoint.
                                    if (deepGroupPoint_.HasBackDirection && !deepGroupPoint_.HasForwardDirection)
                                    {
                                        fadeGroupPoints.Remove(LinkedPoints[i].GroupPoint);
                                        return fadeGroupPoints;
                                    }
                                }
                            }
                        }
                    }

                    //Wallで上方向に分かれ道が存在する & プレイヤーがその分かれ道よりも先にいる場合は削除する
                    if (LinkedPoints[i].ToDirection == PointTypeDirection.Left)
                    {
                        // Here the left walk starts from this point itself, not from the neighbor.
                        deepGroupPoint_ = endGroupPoint(this, PointTypeDirection.Left, 3);

                        // When the player is past the linked BreakPoint along x, and either that
                        // BreakPoint has a Forward link or the end of this point's left chain has
                        // one, the BreakPoint is removed and the search returns.
                        if (LinkedPoints[i].GroupPoint.transform.position.x < playerPosition.x
                            && LinkedPoints[i].GroupPoint.HasForwardDirection)
                        {
                            fadeGroupPoints.Remove(LinkedPoints[i].GroupPoint);
                            return fadeGroupPoints;
                        }
                        else if (deepGroupPoint_.HasForwardDirection && LinkedPoints[i].GroupPoint.transform.position.x < playerPosition.x)
                        {
                            fadeGroupPoints.Remove(LinkedPoints[i].GroupPoint);
                            return fadeGroupPoints;
                        }
                    }
                }
                else if (isDirectionTypeBreakPoint)
                {
                    // A BreakPoint running this loop removes itself in two cases: the player is
                    // past it along x and it has Forward and Right links but no Left, or the
                    // player is behind it along z and it has Back and Left links but no Right.
                    // These tests do not depend on i, so they fire on the first link that is not
                    // skipped, or never.
                    if (transform.position.x < playerPosition.x
                        && HasForwardDirection && HasRightDirection && !HasLeftDirection)
                    {
                        fadeGroupPoints.Remove(this);
                        return fadeGroupPoints;
                    }
                    else if (transform.position.z > playerPosition.z
                        && HasBackDirection && HasLeftDirection && !HasRightDirection)
                    {
                        fadeGroupPoints.Remove(this);
                        return fadeGroupPoints;
                    }

                }

                // The neighbor is added before GetNext, which may remove it again. Passing
                // callFromSpreadLoop as true lets GetNext's first step follow neighbors already in
                // the set.
                fadeGroupPoints.Add(LinkedPoints[i].GroupPoint);

                LinkedPoints[i].GroupPoint.GetNext(playerPosition, this, LinkedPoints[i].ToDirection, fadeGroupPoints, foundDeep, true);
            }
            return fadeGroupPoints;
        }


        /// <summary>
        /// 次に進むポイント情報を取る
        /// </summary>
        /// <param name="data"></param>
        /// <param name="playerPosition"></param>
        /// <param name="direction"></param>
        public HashSet<GroupPoint> GetNext(
            Vector3 playerPosition,
            GroupPoint lastGroupPoint,
            PointTypeDirection direction,
            HashSet<GroupPoint> data,
            int foundDeep,
            bool callFromSpreadLoop
            )
        {
            // Continues a walk in one direction. This point may first remove itself when its type
            // and links show the walk cannot go on, and then it follows neighbors by type: Normal
            // and Gate neighbors continue the same direction, Corner neighbors turn to the link's
            // direction and raise foundDeep, and BreakPoints are entered only when foundDeep is
            // above zero. Single, Door and None neighbors are not followed. A None direction stops
            // here with data unchanged.
            if (direction == PointTypeDirection.None)
            {
                return data;
            }

            //もし次の進行方向が無い場合は、フェードの探索を中断して範囲に含めない
            if (PointType == PointTypes.None)
            {
                // A point typed None ends the walk and is taken out of the result.
                remove(this);
                return data;
            }

            // A TCorner reached going Right is dropped when it branches both Forward and Back, or
            // one of them plus Right. Reached going Forward, it is dropped when it branches both
            // Left and Right, or Forward plus one of them. In either of those directions it is
            // also dropped when it has no link onward. Reached going Back or Left, it passes every
            // test here.
            if (PointType is PointTypes.TCorner)
            {
                if (direction is PointTypeDirection.Right)
                {
                    if (HasForwardDirection && HasBackDirection)
                    {
                        remove(this);
                        return data;
                    }

                    if ((HasForwardDirection || HasBackDirection) && HasRightDirection)
                    {
                        remove(this);
                        return data;
                    }
                }

                if (direction is PointTypeDirection.Forward)
                {
                    if (HasLeftDirection && HasRightDirection)
                    {
                        remove(this);
                        return data;
                    }

                    if (HasForwardDirection && (HasLeftDirection || HasRightDirection))
                    {
                        remove(this);
                        return data;
                    }
                }

                if (
                    (direction is PointTypeDirection.Right && !HasRightDirection)
                    || (direction is PointTypeDirection.Forward && !HasForwardDirection))
                {
                    remove(this);
                    return data;
                }
            }
            else if (PointType is PointTypes.Corner)
            {

                // A Corner is dropped when entered going Right while branching Forward or Back, or
                // entered going Forward while branching Left or Right; other directions pass.
                if (direction is PointTypeDirection.Right)
                {
                    if (HasForwardDirection || HasBackDirection)
                    {
                        remove(this);
                        return data;
                    }
                }
                else if (direction is PointTypeDirection.Forward)
                {
                    if (HasLeftDirection || HasRightDirection)
                    {
                        remove(this);
                        return data;
                    }
                }
            }

            for (int i = 0; i < LinkedPoints.Count; i++)
            {
                // After the first step, neighbors already in data are skipped. This keeps the
                // recursion from walking back to lastGroupPoint, which the caller added before
                // recursing.
                if (callFromSpreadLoop == false && data.Contains(LinkedPoints[i].GroupPoint))
                {
                    continue;
                }

                //高さによる除外を行う
                if (InsideCheckProcess.OnLineClosestPoint.y < playerPosition.y)
                {
                    // A point whose closest on-line position lies below the player's height
                    // removes itself. The test does not depend on i, so every link is skipped and
                    // nothing beyond this point is followed.
                    remove(this);
                    continue;
                }

                switch (LinkedPoints[i].GroupPoint.PointType)
                {
                    case PointTypes.Normal:
                    case PointTypes.Gate:
                        {
                            // Normal and Gate neighbors are added and continue the walk in the
                            // same direction.
                            data.Add(LinkedPoints[i].GroupPoint);
                            LinkedPoints[i].GroupPoint.GetNext(playerPosition, this, direction, data, foundDeep, false);
                        }
                        break;
                    case PointTypes.Corner:
                        {
                            data.Add(LinkedPoints[i].GroupPoint);
                            // A Corner continues in its link's direction and raises foundDeep by
                            // one, which is how a later BreakPoint becomes reachable. Example:
                            // SpreadLoop starts at foundDeep 0, one Corner makes it 1, and a
                            // BreakPoint after that is expanded with SpreadLoop at foundDeep 0.
                            LinkedPoints[i].GroupPoint.GetNext(playerPosition, this, LinkedPoints[i].ToDirection, data, foundDeep + 1, false);
                        }
                        break;
                    case PointTypes.BreakPoint:
                        {
                            // With foundDeep 0 a BreakPoint is neither added nor followed.
                            if (foundDeep > 0)
                            {
                                //分かれ道に接続数が3以上あった時は、左方向を上から探索しにいかない
                                if (LinkedPoints[i].GroupPoint.LinkedPoints.Count() >= 3)
                                {
                                    //左方向は探索しない
                                    if (direction == PointTypeDirection.Left)
                                    {
                                        // A BreakPoint with 3 or more links is not entered while
                                        // travelling Left.
                                        continue;
                                    }
                                }

                                //手前側のBreakPointのみ消す、動かない
                                switch (direction)
                                {
                                    case PointTypeDirection.Left:
                                        //自分がBreakPointで、奥ではなく手前側なら消す
                                        if (transform.position.x > playerPosition.x)
                                        {
                                            // When this point lies ahead of the player along x,
                                            // the Left checks are skipped and the BreakPoint is
                                            // expanded.
                                            break;
                                        }
                                        else
                                        {
                                            //次に進む際に、左から右に行く際に条件を指定し、左右関連なくすべり出ししないという判定を行う
                                            //リンク先が上から出てくる(breakpointで空いているとき)
                                            if (LinkedPoints[i].GroupPoint.HasForwardDirection)
                                            {
                                                if (LinkedPoints[i].GroupPoint.transform.position.x < playerPosition.x)
                                                {
                                                    // Otherwise, when the BreakPoint has a Forward link
                                                    // and the player is past it along x, this point
                                                    // removes itself and the whole walk from here stops.
                                                    data.Remove(this);
                                                    return data;
                                                }
                                            }
                                        }
                                        break;
                                    // Travelling Forward, a BreakPoint whose left neighbor is
                                    // Normal is checked against the player's position and the end
                                    // of its left chain. Each check that passes removes this point
                                    // and returns.
                                    case PointTypeDirection.Forward:
                                        //リンク先にNormal(壁)が存在し、かつ自分が奥にある場合
                                        if (LinkedPoints[i].GroupPoint.HasLeftDirection && LinkedPoints[i].GroupPoint.LeftDirection.PointType == PointTypes.Normal)
                                        {
                                            //諸にで屋根伸ばし処理の時は、インデックスを検索するが、リンク先の左方向が存在する場合は、屋根を表示しない仕組みを追加
                                            if (LinkedPoints[i].GroupPoint.transform.position.z > playerPosition.z)
                                            {
                                                //プレイヤーが手前側にいる場合は、連結先のデータのリンク先がある場合は、屋根を表示する
                                                if (playerPosition.x > LinkedPoints[i].GroupPoint.LeftDirection.InsideCheckProcess.MinMoveablePosition.x
                                                    && playerPosition.x < LinkedPoints[i].GroupPoint.LeftDirection.InsideCheckProcess.MaxMoveablePosition.x)
                                                {
                                                    data.Remove(this);
                                                    return data;
                                                }
                                            }

                                            //collapse_left_issues
                                            deepGroupPoint_ = endGroupPoint(LinkedPoints[i].GroupPoint.LeftDirection, PointTypeDirection.Left, 3);

                                            //もし次の群が次にすすめない状況なら、キャンセルする
                                            if (deepGroupPoint_.PointType == PointTypes.BreakPoint)
                                            {
                                                //奥がBreakPointで、かつ膨らんでいたら、探索を中断する
                                                if (deepGroupPoint_.HasBackDirection && !deepGroupPoint_.ForwardDirection)
                                                {
                                                    data.Remove(this);
                                                    return data;
                                                }
                                            }

                                            //プレイヤーが手前に居て、次にすすめないBreakPointの場合はpassする
                                            if (deepGroupPoint_.transform.position.z > playerPosition.z && deepGroupPoint_.HasLeftDirection && deepGroupPoint_.ForwardDirection)
                                            {
                                                data.Remove(this);
                                                return data;
                                            }
                                        }

                                        //裏道があるかを確かめ、プレイヤーが表にいたら、BreakPointを削除する
                                        if (LinkedPoints[i].GroupPoint.HasLeftDirection && LinkedPoints[i].GroupPoint.HasRightDirection)
                                        {
                                            // A BreakPoint with both Left and Right links also
                                            // removes this point and stops the walk.
                                            data.Remove(this);
                                            return data;
                                        }
                                        break;
                                }
                                // Expands the BreakPoint through SpreadLoop with one less depth.
                                // data is passed in and changed in place, and SpreadLoop returns
                                // that same set.
                                data.AddRange(LinkedPoints[i].GroupPoint.SpreadLoop(data, playerPosition, this, foundDeep - 1));
                            }
                        }
                        break;
                    case PointTypes.TCorner:
                        {
                            //Normalから進んでいて、
                            if (PointType == PointTypes.Normal)
                            {
                                // A Normal point travelling Right or Forward drops a TCorner
                                // neighbor that has no onward link in that direction, and does not
                                // follow it.
                                if ((direction == PointTypeDirection.Right || direction == PointTypeDirection.Forward)
                                    && !LinkedPoints[i].GroupPoint.HasDirection(direction))
                                {
                                    remove(LinkedPoints[i].GroupPoint);
                                    continue;
                                }
                            }
                        }
                        break;
                }
            }

            return data;

            //探索結果から除外する
            void remove(GroupPoint target)
            {
                // Removes target from data if present and ignores a null target. It does not
                // return from GetNext, so each call site follows it with return or continue.
                if (target.IsNull())
                {
                    return;
                }

                if (data.Contains(target))
                {
                    data.Remove(target);
                }
            }
        }

        /// <summary>
        /// 指定した方向の一番深いグループポイントを探す
        /// </summary>
        /// <param name="groupPoint"></param>
        /// <param name="direction"></param>
        /// <param name="breakLinksLimit"></param>
        /// <returns></returns>
        private GroupPoint endGroupPoint(GroupPoint groupPoint, PointTypeDirection direction, int breakLinksLimit = -1)
        {
            // Walks from groupPoint along direction through the cached neighbor fields and returns
            // the last point reached. breakLinksLimit applies only to the start point, because the
            // recursive calls use the default -1. Example: going Left along P, Q, R, where R has a
            // Forward link, returns R; if P itself has exactly 3 links and the limit is 3, P is
            // returned.
            if (breakLinksLimit > 0)
            {
                if (groupPoint.LinkedPoints.Count() == breakLinksLimit)
                {
                    return groupPoint;
                }
            }

            switch (direction)
            {
                case PointTypeDirection.Left:
                    // Going Left, the walk stops at the first point with a Forward link; going
                    // Forward, at the first with a Left link. Back and Right run to the end of the
                    // chain.
                    if (groupPoint.HasForwardDirection)
                    {
                        return groupPoint;
                    }
                    else if (groupPoint.HasLeftDirection)
                    {
                        return endGroupPoint(groupPoint.LeftDirection, direction);
                    }
                    break;
                case PointTypeDirection.Forward:
                    if (groupPoint.HasLeftDirection)
                    {
                        return groupPoint;
                    }
                    if (groupPoint.HasForwardDirection)
                    {
                        return endGroupPoint(groupPoint.ForwardDirection, direction);
                    }
                    break;
                case PointTypeDirection.Back:
                    if (groupPoint.HasBackDirection)
                    {
                        return endGroupPoint(groupPoint.BackDirection, direction);
                    }
                    break;
                case PointTypeDirection.Right:
                    if (groupPoint.HasRightDirection)
                    {
                        return endGroupPoint(groupPoint.RightDirection, direction);
                    }
                    break;
            }
            // A point with no onward link in the direction is the end itself.
            return groupPoint;
        }

        /// <summary>
        /// サブコントロールの取得
        /// </summary>
        private void checkSubControls()
        {
            // Looks up the ISubControl components once and caches them, so components added later
            // are not picked up. Assigning a non-null list to SubControls beforehand skips the
            // lookup.
            if (SubControls == null)
            {
                SubControls = new List<ISubControl>();

                var sub = GetComponents<ISubControl>();

                if (sub != null)
                {
                    SubControls.AddRange(sub);
                }
            }
        }

        /// <summary>
        /// フェードアウトを行う
        /// </summary>
        public void FadeOut()
        {
            // With no shader processes nothing happens, including the sub control toggling.
            if (ShaderProcesses.Count <= 0)
            {
                return;
            }

            checkSubControls();

            if (sequence_ != null)
            {
                // Killing the running sequence stops a fade in progress without running its
                // OnComplete, so IsFading is set again here for the new sequence.
                sequence_.Kill();
            }

            IsFading = true;

            //アニメーションを生成する
            sequence_ = DOTween.Sequence();

            // Every valid process is joined, so the forward tweens run in parallel and the
            // sequence ends with the longest one.
            for (int i = 0; i < ShaderProcesses.Count; i++)
            {
                if (ShaderProcesses[i].IsValid())
                {
                    sequence_.Join(ShaderProcesses[i].PlayForward());
                }
            }

            // Sub controls disable their objects when the sequence starts, and IsFading goes back
            // to false once all joined tweens have finished.
            sequence_.OnStart(() =>
            {
                foreach (var control in SubControls)
                {
                    control.DisableObjects();
                }
            })
            .OnComplete(() =>
            {
                IsFading = false;
            })
            .Play();
        }

        /// <summary>
        /// フェードインを行う
        /// </summary>
        public void FadeIn()
        {
            // Mirrors FadeOut: the same processes play backward, and the sub controls enable their
            // objects when the sequence starts.
            if (ShaderProcesses.Count <= 0)
            {
                return;
            }

            checkSubControls();

            if (sequence_ != null)
            {
                sequence_.Kill();
            }

            IsFading = true;

            //アニメーションを生成する
            sequence_ = DOTween.Sequence();

            for (int i = 0; i < ShaderProcesses.Count; i++)
            {
                if (ShaderProcesses[i].IsValid())
                {
                    sequence_.Join(ShaderProcesses[i].PlayBackward());
                }
            }

            sequence_.OnStart(() =>
            {
                foreach (var control in SubControls)
                {
                    control.EnableObjects();
                }
            })
            .OnComplete(() =>
            {
                IsFading = false;
            })
            .Play();
        }

        /// <summary>
        /// Draws only while the object is selected and the static flag is on; the color shows
        /// PointType.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            //非表示設定
            if (!ShowGizmos)
            {
                return;
            }

            //ポイントの描画
            switch (PointType)
            {
                case PointTypes.None:
                    Gizmos.color = Color.green;
                    break;
                case PointTypes.BreakPoint:
                    Gizmos.color = Color.red;
                    break;
                case PointTypes.Normal:
                    Gizmos.color = Color.yellow;
                    break;
                case PointTypes.Door:
                    Gizmos.color = new Color(0, 0.64f, 0);
                    break;
                case PointTypes.Single:
                    Gizmos.color = new Color(1f, 0.64f, 0);
                    break;
                case PointTypes.Gate:
                    Gizmos.color = new Color(0, 0.64f, 1f);
                    break;
                case PointTypes.Corner:
                    Gizmos.color = new Color(0, 0, 0.64f);
                    break;
                case PointTypes.TCorner:
                    Gizmos.color = new Color(0.64f, 0, 0.64f);
                    break;
            }

            // Without expand points the sphere marks this point's position plus offset, matching
            // where IsInsideBound tests.
            if (ExpandPoints.Count() == 0)
            {
                Gizmos.DrawSphere(transform.position + PointOffset, 0.5f);
            }

            foreach (var expandPoint in ExpandPoints)
            {
                Gizmos.DrawSphere(expandPoint + PointOffset, 0.5f);
            }

            // When the check process uses a moveable range, the red line shows that range and the
            // blue sphere its closest on-line point, which GetNext compares with the player's
            // height.
            if (InsideCheckProcess.HasUseMaxMinMoveablePosition)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawLine(InsideCheckProcess.MinMoveablePosition, InsideCheckProcess.MaxMoveablePosition);
                Gizmos.color = Color.blue;
                Gizmos.DrawSphere(InsideCheckProcess.OnLineClosestPoint, 0.25f);
            }
        }

        /// <summary>
        /// リンクしているポイントの情報
        /// </summary>
        [System.Serializable]
        public struct LinkPointInfo
        {
            /// <summary>
            /// The neighbor point. The pruning and search methods dereference it for every link.
            /// </summary>
            public GroupPoint GroupPoint;
            /// <summary>
            /// Direction the link is filed under. The axis filters, the nearest-link selection and
            /// the cached direction fields are all keyed by it.
            /// </summary>
            public PointTypeDirection ToDirection;
        }
    }
}

/*
 * Decides, update by update, which dungeon group points fade out and back in around the player,
 * and keeps each point in one of several lists. DoUpdate first moves idle points that fall inside
 * any of the entity's bounds into the fading list, together with their spread neighbours. It then
 * returns fading points that are no longer inside any bound to the idle list, and finally
 * re-checks the far-away lazy points. Points beyond LazyUpdateDistance leave the idle list for the
 * lazy list until they come closer again. Init must seed the idle list first. WaitForProcess,
 * KeepSameProcess, removeProcess and tempLoopData_ are scratch storage shared by the checks and
 * cleared before each use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ch.sycoforge.Decal;
using Quabetro.Middleware;
using NaughtyAttributes;
using UniRx;
using UnityEngine;
using Zenject;
using Object = System.Object;

namespace Quabetro.Dungeon.ObjectGroup
{
    /// <summary>
    /// マップをフェードするため中間クラス
    /// 主にメンバー変数初期化、親オブジェクトのメソッドなどを包んで、処理消除するなど
    /// </summary>
    public abstract class FadeObjectCollectorCore
    {
        /// <summary>
        /// Set to the runtime type name in the constructor, for example FloorFadeObjectCollector
        /// for that subclass.
        /// </summary>
        [ReadOnly] public string ProcessName;

        [Label("チェックしているもののリスト")]
        public List<GroupPoint> IdleProcessList = new List<GroupPoint>();
        [Label("消えているもののリスト")]
        public List<GroupPoint> InFadeOutProcessList = new List<GroupPoint>();
        [Label("遠く離れているもののリスト")]
        public List<GroupPoint> LazyIdleProcessList = new List<GroupPoint>();
        
        /// <summary>
        /// Holds points whose camera-event skip flag was set when they were first found inside a
        /// bound. An entry leaves this list when the point comes close or when
        /// DoUnlockAfterEventCameraProcessList runs.
        /// </summary>
        [Label("カメライベント中終わった後解除するリスト")]
        public List<GroupPoint> UnlockAfterEventCameraProcessList = new List<GroupPoint>();
        
        /// <summary>
        /// Depth passed to SpreadLoop when a point pulls its group into fading; it defaults to 0.
        /// </summary>
        [SerializeField] public int FadeOutDepth = 0;
        /// <summary>
        /// Compared against squared distances, so it is squared first: 80 gives a threshold of
        /// 6400.
        /// </summary>
        [SerializeField] public virtual float LazyUpdateDistance => 80;
        /// <summary>
        /// Frame interval for fade-in checks while the player is on the ground; 20 means every 20th
        /// frame.
        /// </summary>
        [SerializeField] public virtual int FadeInCheckPerFrame => 20;
        /// <summary>
        /// Frame interval for re-checking lazy points.
        /// </summary>
        [SerializeField] public virtual int LazyIdleCheckPerFrame => 30;

        /// <summary>
        /// Scratch lists reused across checks and cleared at the start of each, so their contents
        /// never outlive one call.
        /// </summary>
        protected      List<GroupPoint> WaitForProcess   = new  List<GroupPoint>();
        protected      List<GroupPoint> KeepSameProcess  = new  List<GroupPoint>();
        protected      List<GroupPoint> removeProcess  = new  List<GroupPoint>();

        /// <summary>
        /// Visited set handed to SpreadLoop; it is cleared before every SpreadLoop call so each
        /// spread starts empty.
        /// </summary>
        private HashSet<GroupPoint> tempLoopData_ = new HashSet<GroupPoint>();
        
        public FadeObjectCollectorCore()
        {
            ProcessName = this.GetType().Name;
        }
        
        /// <summary>
        /// Replaces the idle list with a fresh copy of the given points and leaves the other lists
        /// as they are.
        /// </summary>
        public virtual void Init(IEnumerable<GroupPoint> defaultGroupPoints)
        {
            IdleProcessList = new List<GroupPoint>();
            IdleProcessList.AddRange(defaultGroupPoints);
        }
        
        /// <summary>
        /// Fades every non-null point in the group and removes it from the idle list, then appends
        /// the whole group to the fading list.
        /// </summary>
        public void ProcessFadeOut(IEnumerable<GroupPoint> fadeOutGroup)
        {
            for (int i = 0; i < fadeOutGroup.Count(); i++)
            {
                if (fadeOutGroup.ElementAt(i).IsNull()) continue;

                fadeOutGroup.ElementAt(i).FadeOut();
                IdleProcessList.Remove(fadeOutGroup.ElementAt(i));
            }

            InFadeOutProcessList.AddRange(fadeOutGroup.ToArray());
        }

        /// <summary>
        /// Re-issues FadeOut on every non-null fading point without changing any list; DoUpdate
        /// calls it when ForceUpdateFadeOut is set.
        /// </summary>
        public void ProcessFadeOut()
        {
            for (int i = 0; i < InFadeOutProcessList.Count(); i++)
            {
                if (!InFadeOutProcessList.ElementAt(i).IsNull())
                    InFadeOutProcessList.ElementAt(i).FadeOut();
            }
        }

        /// <summary>
        /// Moves one point from the fading list back to the idle list, calling FadeIn in between.
        /// </summary>
        public void ProcessFadeIn(GroupPoint groupPoint)
        {
            InFadeOutProcessList.Remove(groupPoint);
            groupPoint.FadeIn();
            IdleProcessList.Add(groupPoint);
        }
        
        /// <summary>
        /// Fade-out selection runs first, so points it has just moved to the fading list are also
        /// checked by CheckIsNeedFadeIn in the same call whenever that check is not throttled.
        /// </summary>
        public void DoUpdate(FadeObjectCollectorUpdateEntity entity, Quabetro.Dungeon.ObjectGroup.InsideCheck.InsideCheckDataEntity
        insideCheckDataEntity)
        {
            CheckIsNeedFadeOut(entity, insideCheckDataEntity);
            CheckIsNeedFadeIn(entity,insideCheckDataEntity, FadeInCheckPerFrame);

            UpdateLazyIdleProcess(entity, LazyIdleCheckPerFrame);
            
            if (entity.ForceUpdateFadeOut) ProcessFadeOut();
        }

        //フェードアウトするもの処理を選別する
        public virtual void CheckIsNeedFadeOut(FadeObjectCollectorUpdateEntity entity, Quabetro.Dungeon.ObjectGroup.InsideCheck.InsideCheckDataEntity insideCheckDataEntity)
        {
            var bounds = entity.Bounds;
            var playerPosition = entity.PlayerPosition;
            
            WaitForProcess.Clear();
            KeepSameProcess.Clear();

            for (int i = 0; i < IdleProcessList.Count(); i++)
            {
                GroupPoint point = IdleProcessList[i];
                if (point.IsNull()) continue;
                // Skips points already pulled into WaitForProcess by an earlier point's group.
                // These points are not re-added to KeepSameProcess, and ProcessFadeOut removes
                // them from the idle list in any case.
                if (WaitForProcess.Contains(point)) continue;
                
                var distance = (point.transform.position - playerPosition).sqrMagnitude;
                
                // Far points go to the lazy list. Because they are not added to KeepSameProcess,
                // they leave the idle list when it is rebuilt below.
                if (CheckIsInLazyZone(point ,distance)) continue;
                // Disabled points stay idle without a bounds test.
                if (point.Enable is false)
                {
                    KeepSameProcess.Add(point);
                    continue;
                }
                
                // Kept even if selected below, because ProcessFadeOut removes the fading points
                // from the rebuilt idle list afterwards.
                KeepSameProcess.Add(point);
                bool isInsideBounds = false;
                insideCheckDataEntity.DefaultObjectCenter = point.transform.position;
                insideCheckDataEntity.CheckPosition       = point.transform.position;
                
                //各プレイヤー視線領域でチェック、どれか一つでも見えたら処理しない
                for (int j = 0; j < bounds.Count(); j++)
                {
                    insideCheckDataEntity.Bounds = bounds[j];
                    isInsideBounds = point.IsInsideBound(insideCheckDataEntity);
                    if (isInsideBounds) break;
                }

                // A point inside any one bound counts as inside. Only then, and only if no camera
                // event holds it, is it queued with its group.
                if (isInsideBounds)
                {
                    if (checkIsSkipShaderProcesses(point, distance)) continue;

                    GrabUseableGroupPointsIntoTargetList(playerPosition, point, WaitForProcess);
                }
            }

            //削除処理
            IdleProcessList.Clear();
            // The idle list must be rebuilt before ProcessFadeOut runs, since that call removes
            // the selected points from it; in the other order the rebuild would bring them back as
            // idle.
            IdleProcessList.AddRange(KeepSameProcess);

            if (!WaitForProcess.IsEmpty()) ProcessFadeOut(WaitForProcess);
        }

        /// <summary>
        /// A PointTypes.Single point queues only itself. Any other type queues the set that
        /// SpreadLoop returns from the point using FadeOutDepth.
        /// </summary>
        protected virtual void GrabUseableGroupPointsIntoTargetList(Vector3 playerPosition, GroupPoint point, List<GroupPoint> processList)
        {
            switch (point.PointType)
            {
                case PointTypes.Single:
                    processList.Add(point);
                    return;
            }

            tempLoopData_.Clear();
            processList.AddRange(point.SpreadLoop(tempLoopData_, playerPosition, point, FadeOutDepth));
        }

        /// <summary>
        /// カメライベントで, 次の処理はSkip  (UnlockAfterEventCameraProcessListに格納された後対象距離 << 既定の値になると解除される)
        /// </summary>
        protected bool checkIsSkipShaderProcesses(GroupPoint target, float distance)
        {
            // Returns true, skipping the point, while its camera-event flag is set. On the first
            // call it only records the point. On later calls, a squared distance below 40 (about
            // 6.3 units) clears the flag, drops the point from the list and returns false so it is
            // processed. For example, at 5 units, 25 < 40 unlocks the point, while at 10 units,
            // 100 keeps it locked.
            if (target.SkipShaderProcessesWhenCameraEvent)
            {
                bool isContain = UnlockAfterEventCameraProcessList.Contains(target);
                if (isContain is false)
                {
                    UnlockAfterEventCameraProcessList.Add(target);
                }
                else
                {
                    if (distance < 40)
                    {
                        target.SkipShaderProcessesWhenCameraEvent = false;
                        if (isContain)
                        {
                            UnlockAfterEventCameraProcessList.Remove(target);
                        }

                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// The distance argument is expected to be squared, and the -1 default means
        /// LazyUpdateDistance is used. For example, with 80, a point 90 units away gives 8100 ≥
        /// 6400, so it is added to the lazy list and true is returned.
        /// </summary>
        public virtual bool CheckIsInLazyZone(GroupPoint groupPoint, float distance,float lazyUpdateDistance = -1)
        {
            var lazyDistance = lazyUpdateDistance;
            if (lazyUpdateDistance is -1)
            {
                lazyDistance = LazyUpdateDistance;
            }
            
            if (distance >= Mathf.Pow(lazyDistance, 2))
            {
                LazyIdleProcessList.Add(groupPoint);
                return true;
            }

            return false;
        }

        //フェードインするもの処理を選別する
        public virtual void CheckIsNeedFadeIn(FadeObjectCollectorUpdateEntity        entity,
                                              Quabetro.Dungeon.ObjectGroup.InsideCheck.InsideCheckDataEntity insideCheckDataEntity, int        checkPerFrame) {
            var bounds = entity.Bounds;
            // Runs only on every checkPerFrame-th frame while the player is on the ground, but on
            // every frame while airborne; with 20, a grounded player gets checks on frames 20, 40
            // and 60.
            if (Time.frameCount % checkPerFrame != 0 && GameMaster.Player.Figure.OnGround) return;
            
            WaitForProcess.Clear();
            KeepSameProcess.Clear();
            
            for (int i = 0; i < InFadeOutProcessList.Count; i++)
            {
                GroupPoint point = InFadeOutProcessList[i];
                if (point.IsNull()) continue;
                // Points already covered by an earlier inside point's spread group are kept
                // without a separate test.
                if (KeepSameProcess.Contains(point)) continue;
                if (WaitForProcess.Contains(point)) continue;

                bool isInsideBounds = false;
                insideCheckDataEntity.DefaultObjectCenter = point.transform.position;
                insideCheckDataEntity.CheckPosition       = point.transform.position;

                for (int j = 0; j < bounds.Count(); j++)
                {
                    insideCheckDataEntity.Bounds = bounds[j];
                    if (point.IsInsideBound(insideCheckDataEntity))
                    {
                        isInsideBounds = true;
                        break;
                    }
                }

                if (isInsideBounds)
                {
                    tempLoopData_.Clear();
                    // A point still inside a bound keeps its whole spread group fading, and any
                    // group member already queued for fade-in is taken back out of WaitForProcess.
                    HashSet<GroupPoint> tempList = point.SpreadLoop(tempLoopData_, entity.PlayerPosition, point,
                                                                    FadeOutDepth);
                    for (int j = 0; j < tempList.Count; j++)
                    {
                        if (WaitForProcess.Contains(tempList.ElementAtOrDefault(j)))
                        {
                            WaitForProcess.Remove(tempList.ElementAtOrDefault(j));
                        }
                    }

                    KeepSameProcess.AddRange(tempList);
                }
                else
                {
                    // Outside every bound: the point is queued to fade in unless a later inside
                    // point's group reclaims it.
                    WaitForProcess.Add(point);
                }
            }
            if (!WaitForProcess.IsEmpty())
            {
                // Fading in waits until after the loop because ProcessFadeIn removes entries from
                // InFadeOutProcessList, which the loop indexes.
                for (int i = 0; i < WaitForProcess.Count; i++)
                {
                    ProcessFadeIn(WaitForProcess[i]);
                }
            }
        }
        
        public virtual void UpdateLazyIdleProcess(FadeObjectCollectorUpdateEntity entity, int checkPerFrame)
        {
            // Throttled to every checkPerFrame-th frame. Points still at or beyond
            // LazyUpdateDistance remain lazy, closer ones return to the idle list once, and null
            // ones are dropped. For example, with 80, a point 50 units away gives 2500 < 6400 and
            // becomes idle again.
            if ( Time.frameCount % checkPerFrame != 0) return;
            
            Vector3 playerPosition = entity.PlayerPosition;
            
            removeProcess.Clear();

            for (int i = 0; i < LazyIdleProcessList.Count; i++)
            {
                GroupPoint point = LazyIdleProcessList[i];
                if (point.IsNull()) continue;
                
                if ((point.transform.position - playerPosition).sqrMagnitude >= Mathf.Pow(LazyUpdateDistance, 2))
                {
                    removeProcess.Add(point);
                    continue;
                }

                if (!IdleProcessList.Contains(point))
                {
                    IdleProcessList.Add(point);
                }
            }

            // The lazy list is replaced with only the still-far points, so the points that
            // returned to idle leave it here.
            LazyIdleProcessList.Clear();
            LazyIdleProcessList.AddRange(removeProcess);
            removeProcess.Clear();
        }

        /// <summary>
        /// Clears the skip flag on every listed non-null point and empties the list, releasing all
        /// camera-event locks at once.
        /// </summary>
        public void DoUnlockAfterEventCameraProcessList()
        {
            for (int i = 0; i < UnlockAfterEventCameraProcessList.Count; i++)
            {
                if (UnlockAfterEventCameraProcessList[i].IsNull()) continue;
                UnlockAfterEventCameraProcessList[i].SkipShaderProcessesWhenCameraEvent = false;
            }
           
            UnlockAfterEventCameraProcessList.Clear();
        }

        /// <summary>
        /// Sends the message's ToString text to Logger under the FadeObjectCollector category.
        /// </summary>
        protected void log(System.Object message)
        {
            Logger.Log(message.ToString(), "FadeObjectCollector");
        }
    }
}

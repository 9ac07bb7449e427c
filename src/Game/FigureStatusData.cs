/*
 * Keeps a figure's statuses in a list handed in by the caller and finds each by template id with a
 * linear scan. Setters find or create the entry, call Setup, change it and then pass it to the
 * update callback. Queries combine that lookup with the Active flag, so a status that was never
 * set reads as false. Passive statuses gain one count per AddPassiveStatus call and are stripped
 * together by ClearPassive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Master;

namespace Game
{
    public class FigureStatusData : IReadOnlyFigureStatusData, IDebugInitializer
    {
        /// <summary>
        /// Called with the changed entry by SetStatus, AddSubStatusCount, both ResetStatus
        /// overloads and AddPassiveStatus; AdvanceStatus and ClearPassive do not call it.
        /// </summary>
        private readonly Action<StatusData> updateStatusAction_;
        /// <summary>
        /// The constructor stores the caller's list itself, so additions and removals here show up
        /// in that list too.
        /// </summary>
        private readonly List<StatusData> statuses_;

        public bool CanTalk => HasStatusActive("CanTalk");
        public bool Levitation => HasStatusEffectActive(StatusAttributeType.Levitation);
                
        /// <summary>
        /// Comma-separated template ids; empty pieces are kept by the split, and each id is set
        /// with count 99 only when the figure's party contains the player.
        /// </summary>
        public static string DebugPlayerStatus;
        
        public FigureStatusData(List<StatusData> statuses, Action<StatusData> updateStatusAction)
        {
            statuses_ = statuses;
            updateStatusAction_ = updateStatusAction;
        }

        public void DebugInit(FigureModel figure)
        {
            // デバッグ用のステータスを付与
            if (figure.Party.ContainsPlayer && !string.IsNullOrEmpty(DebugPlayerStatus))
            {
                var ids = DebugPlayerStatus.Split(',', StringSplitOptions.None);
                foreach (var id in ids) SetStatus(id, count: 99);
            }
        }
        
        public void EnabledTalk() => SetStatus("CanTalk");
        public void DisableTalk() => ResetStatus("CanTalk");
        public void EnabledLeaveFromWorldOnDeath() => SetStatus("LeaveFromWorldOnDeath");
        
        // 指定ステータスが有効か
        public bool HasStatusEffectActive(StatusAttributeType type)
        {
            // Returns true at the first status that is active and carries the type; inactive
            // entries are skipped even if they carry it.
            var count = statuses_.Count;
            for (var i = 0; i < count; i++)
            {
                var status = statuses_[i];
                if (!status.Active || !status.ContainsStatusType(type)) continue;
                
                return true;
            }

            return false;
        }
        // 特定のIDのステータスが有効かどうか
        public bool HasStatusActive(string statusTemplateId)
        {
            if (tryGet(statusTemplateId, out var statusData)) return statusData.Active;

            return default;
        }
        
        /// <summary>
        /// True if any listed id is active; an empty sequence gives false.
        /// </summary>
        public bool HasStatusActive(IEnumerable<string> statusTemplateIds)
        {
            foreach (var statusId in statusTemplateIds)
            {
                if (HasStatusActive(statusId)) return true;
            }

            return false;
        }

        /// <summary>
        /// 指定回数（[count]回目以上）のステータスが有効か
        /// </summary>
        public bool HasStatusAboveCount(string statusTemplateId, int count)
        {
            // Both this and HasStatusSameCount also require the status to be active, so an
            // inactive one with a high count still gives false.
            if (tryGet(statusTemplateId, out var statusData)) return statusData.Active && statusData.HasAboveCount(count);

            return default;
        }

        /// <summary>
        /// 指定回数（[count]回目）のステータスであるかどうか
        /// </summary>
        public bool HasStatusSameCount(string statusTemplateId, int count)
        {
            if (tryGet(statusTemplateId, out var statusData)) return statusData.Active && statusData.HasSameCount(count);

            return default;
        }

        public bool TryGetStatus(string statusTemplateId, out IReadOnlyStatusData statusData)
        {
            // On a miss the out value is null and the result false.
            statusData = null;
            if (tryGet(statusTemplateId, out var data))
            {
                statusData = data;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first entry whose template id matches; create runs only after this misses,
        /// so these methods never add a second entry for an id.
        /// </summary>
        private bool tryGet(string statusTemplateId, out StatusData statusData)
        {
            var statusesLen = statuses_.Count;
            for (var i = 0; i < statusesLen; i++)
            {
                if (!statuses_[i].IsSameTemplateId(statusTemplateId)) continue;

                statusData = statuses_[i];
                return true;
            }

            statusData = null;
            return false;
        }

        private StatusData create(string statusTemplateId)
        {
            var statusData = new StatusData
            {
                TemplateId = statusTemplateId
            };
            statuses_.Add(statusData);

            return statusData;
        }

        /// <summary>
        /// Omitted arguments default to 0 and an empty skill id, so every call overwrites frame,
        /// count, delay and skill id rather than keeping earlier values.
        /// </summary>
        public IReadOnlyStatusData SetStatus(string statusTemplateId, int activeFrame = default, int delayFrame = default, int count = default, string actionSkillId = "") 
        {
            if (!tryGet(statusTemplateId, out var statusData)) statusData = create(statusTemplateId);

            // Setup runs before the new values are written, so it cannot undo them.
            statusData.Setup(); // 洗い替え対応
            statusData.SetActiveFrame(activeFrame);
            statusData.Count = count;
            statusData.DelayFrame = delayFrame;
            statusData.ActionSkillId = actionSkillId;

            updateStatusAction_(statusData);

            return statusData;
        }

        public IReadOnlyStatusData AddSubStatusCount(string statusTemplateId, int count)
        {
            if (!tryGet(statusTemplateId, out var statusData)) statusData = create(statusTemplateId);
            
            statusData.Setup(); // 洗い替え対応
            // The count is adjusted, not replaced; a negative count lowers it and no bound is
            // applied here.
            statusData.Count += count;

            updateStatusAction_(statusData);
            return statusData;
        }

        public void ResetStatus(string statusTemplateId)
        {
            // An unknown id is ignored and the callback is not called.
            if (tryGet(statusTemplateId, out var statusData))
            {
                statusData.Reset();
                updateStatusAction_(statusData);
            }
        }

        public void ResetStatus(EventCondType type)
        {
            foreach (var status in statuses_)
            {
                // Only active statuses that list this event as a cancel condition are reset, each
                // one notified separately.
                if (status.Active && status.ContainsCancelEvent(type))
                {
                    status.Reset();
                    updateStatusAction_(status);
                }
            }
        }

        public void AdvanceStatus(string statusTemplateId, int frame)
        {
            // Moves the status's frame forward without calling the update callback; unknown ids
            // are ignored.
            if (tryGet(statusTemplateId, out var statusData)) statusData.AdvanceCurrentFrame(frame);
        }
        
        /// <summary>
        /// パッシブ状態のステータスを削除する
        /// </summary>
        public void ClearPassive()
        {
            // Keeps every non-passive status in its order; ToArray is needed because Where is lazy
            // and would otherwise read the list after Clear empties it.
            var passiveStatuses =
                    statuses_.Where(status => status.Category != StatusData.Types.Category.Passive)
                        .ToArray();

            statuses_.Clear();
            statuses_.AddRange(passiveStatuses);
        }
        
        /// <summary>
        /// パッシブ属性のステータスを付与する
        /// </summary>
        public StatusData AddPassiveStatus(string statusTemplateId, bool dry = false)
        {
            // A null or empty id returns null without creating anything.
            if (string.IsNullOrEmpty(statusTemplateId)) return null;

            if (!tryGet(statusTemplateId, out var statusData))
                statusData = create(statusTemplateId);

            // With dry set, the changes go to a deep copy and the callback receives that copy, but
            // a miss has already added a fresh entry to the list.
            if(dry) statusData = statusData.DeepCopy();
            
            statusData.Setup(); // 洗い替え対応
            statusData.Count++;
            statusData.Category = StatusData.Types.Category.Passive;

            updateStatusAction_(statusData);

            return statusData;
        }

        /// <summary>
        /// One list reused by every call to TryGetStatusEventCode, so a result from an earlier call
        /// is cleared and refilled by the next one; copy it to keep it.
        /// </summary>
        private List<SkillEventCode> tryGetStatusEventCodeResultCache_ = new();

        public bool TryGetStatusEventCode(EventCondType type, out List<SkillEventCode> result)
        {
            result = tryGetStatusEventCodeResultCache_;
            result.Clear();
            
            foreach (var status in statuses_)
            {
                // Codes from all matching statuses are appended in list order; active state is not
                // checked here.
                if (status.HasStatusEvent(type) && status.TryGetStatusEventCode(type, out var statusEventCodes))
                {
                    result.AddRange(statusEventCodes);
                }
            }

            return result.Count > 0;
        }
        
        // 前後に使用した案件が判明した際に、イベントを考慮する必要のあるステータスを更新する
        public void UpdateStatusForAfterEvent(EventCondType type)
        {
            // Every status gets the event, whether active or not.
            foreach (var status in statuses_)
            {
                status.UpdateForAfterEvent(type);
            }
        }
        
        // [category]と一致するステータスを持っている場合はリストにして返します。
        // [argStatuses]にnull以外を指定すると、その中から[category]と一致する要素を持つリストを返します
        private List<StatusData> getStatuses(StatusData.Types.Category category = StatusData.Types.Category.NoneCategory, List<StatusData> argStatuses = null) {
            // NoneCategory returns the list itself, not a copy; any other category returns a new
            // filtered list.
            if (category == StatusData.Types.Category.NoneCategory) {
                return argStatuses == null ? statuses_ : argStatuses;
            }
            return argStatuses == null
                ? statuses_.Where(s => s.Category == category).ToList()
                : argStatuses.Where(s => s.Category == category).ToList();
        }
    }
}

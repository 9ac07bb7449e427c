/*
 * Loads master data tables from protobuf files into static lists on G and builds lookup indexes
 * over them. Each table's load method fills its list through LoadPbFiles and wraps it in a
 * read-only view. For most tables it also builds a dictionary keyed by one field. The matching
 * unload method clears the list and the view. Keyed lookups come as a Find method, which throws or
 * returns a fallback, and a TryGet method that mirrors Dictionary.TryGetValue. Some indexes hold
 * one row per key and log duplicates, others collect every row sharing a key into a list, and the
 * effect and animation tables keep no index at all.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Cysharp.Threading.Tasks;
using Google.Protobuf;

namespace Game
{
    public partial class G
    {
        /// <summary>
        /// Returns the one MapTemplate whose Id equals key_. With errorIfNotFound left at true, a
        /// missing Id throws a plain Exception that names the Id. Passing false returns null
        /// instead, so those callers must null-check. DebuggerNonUserCode makes the debugger step
        /// over this and the other lookup helpers.
        /// </summary>
        [DebuggerNonUserCode]
        public static Master.MapTemplate FindMapTemplateById(int key_, bool errorIfNotFound = true)
        {

            // A single hash lookup in the index built by loadMapTemplate, so it needs that load to
            // have run first.
            if (MapTemplateById_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            // The thrown type is System.Exception, not KeyNotFoundException, so a catch on the
            // latter will not see it.
            if (errorIfNotFound) throw new Exception("MapTemplate が見つかりません。 Id = " + key_);

            return null;
        }
        /// <summary>
        /// Non-throwing form. When the Id is absent it returns false and leaves found null.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetMapTemplateById(int key_, out Master.MapTemplate found) => MapTemplateById_.TryGetValue(key_, out found);
        /// <summary>
        /// Builds the MapTemplate list, its read-only view and the Id index, in that order.
        /// Example: rows with Ids 3, 8, 3 add entries 3 and 8. At the second 3 the duplicate is
        /// logged, then Dictionary.Add throws ArgumentException, so loading stops with only the
        /// first two rows indexed.
        /// </summary>
        private static void loadMapTemplate()
        {
            MapTemplates_ = LoadPbFiles(Master.MapTemplate.CreateInstance, "MapTemplate");
            // AsReadOnly wraps the list rather than copying it, so the view shows the same rows as
            // MapTemplates_.
            readOnlyMapTemplates_ = MapTemplates_.AsReadOnly();
            // A new dictionary on every load, so a reload does not collide with keys left from an
            // earlier load.
            MapTemplateById_ = new Dictionary<int, Master.MapTemplate>();
            for (int i = 0, n = MapTemplates.Count; i < n; i++)
            {
                var item = MapTemplates[i];
                // This check only logs. It does not skip the row, so the Add below still runs with
                // the repeated Id.
                if (MapTemplateById_.ContainsKey(item.Id))
                {
                    Logger.Error($"Idがかぶっています, Type=MapTemplate, ID={item.Id}");
                }
                MapTemplateById_.Add(item.Id, item);
            }
        }
        /// <summary>
        /// Clears the list field and its read-only view together.
        /// </summary>
        private static void unloadMapTemplate()
        {
            MapTemplates_ = null;
            readOnlyMapTemplates_ = null;
        }
        /// <summary>
        /// Public read-only view of the MapCustomPreset rows. It is null until loadMapCustomPreset
        /// runs and null again after unloadMapCustomPreset.
        /// </summary>
        public static ReadOnlyCollection<Master.MapCustomPreset> MapCustomPresets => readOnlyMapCustomPresets_;
        /// <summary>
        /// Same contract as the MapTemplate lookup: one row per Id, a throw by default, and null
        /// when errorIfNotFound is false.
        /// </summary>
        [DebuggerNonUserCode]
        public static Master.MapCustomPreset FindMapCustomPresetById(int key_, bool errorIfNotFound = true)
        {

            if (MapCustomPresetById_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("MapCustomPreset が見つかりません。 Id = " + key_);

            return null;
        }
        /// <summary>
        /// Returns false with found set to null for an unknown Id.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetMapCustomPresetById(int key_, out Master.MapCustomPreset found) => MapCustomPresetById_.TryGetValue(key_, out found);
        /// <summary>
        /// Loads the rows, then indexes them by Id, one row per Id.
        /// </summary>
        private static void loadMapCustomPreset()
        {
            MapCustomPresets_ = LoadPbFiles(Master.MapCustomPreset.CreateInstance, "MapCustomPreset");
            // The view has to be assigned before the loop. The loop reads rows through the
            // MapCustomPresets property, which returns this view, so reversing the two steps would
            // make the loop dereference null.
            readOnlyMapCustomPresets_ = MapCustomPresets_.AsReadOnly();
            MapCustomPresetById_ = new Dictionary<int, Master.MapCustomPreset>();
            // n is read once before any Add. Example: Ids 10 and 11 give a two-entry index after
            // two iterations.
            for (int i = 0, n = MapCustomPresets.Count; i < n; i++)
            {
                var item = MapCustomPresets[i];
                // A repeated Id is logged here, and the Add that follows then throws, which ends
                // the load.
                if (MapCustomPresetById_.ContainsKey(item.Id))
                {
                    Logger.Error($"Idがかぶっています, Type=MapCustomPreset, ID={item.Id}");
                }
                MapCustomPresetById_.Add(item.Id, item);
            }
        }
        /// <summary>
        /// Sets both fields to null, so MapCustomPresets returns null afterwards.
        /// </summary>
        private static void unloadMapCustomPreset()
        {
            MapCustomPresets_ = null;
            readOnlyMapCustomPresets_ = null;
        }
        /// <summary>
        /// Public read-only view of the MapStage rows, available between loadMapStage and
        /// unloadMapStage.
        /// </summary>
        public static ReadOnlyCollection<Master.MapStage> MapStages => readOnlyMapStages_;
        /// <summary>
        /// Single-row lookup by integer Id. It throws on a miss unless errorIfNotFound is false, in
        /// which case it returns null.
        /// </summary>
        [DebuggerNonUserCode]
        public static Master.MapStage FindMapStageById(int key_, bool errorIfNotFound = true)
        {

            if (MapStageById_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("MapStage が見つかりません。 Id = " + key_);

            return null;
        }
        [DebuggerNonUserCode]
        public static bool TryGetMapStageById(int key_, out Master.MapStage found) => MapStageById_.TryGetValue(key_, out found);
        /// <summary>
        /// Same load sequence as the other one-row-per-key tables: list, view, then a fresh Id
        /// dictionary.
        /// </summary>
        private static void loadMapStage()
        {
            MapStages_ = LoadPbFiles(Master.MapStage.CreateInstance, "MapStage");
            readOnlyMapStages_ = MapStages_.AsReadOnly();
            // Keys are the rows' integer Id values. A duplicate is logged and then rejected by
            // Add.
            MapStageById_ = new Dictionary<int, Master.MapStage>();
            for (int i = 0, n = MapStages.Count; i < n; i++)
            {
                var item = MapStages[i];
                if (MapStageById_.ContainsKey(item.Id))
                {
                    Logger.Error($"Idがかぶっています, Type=MapStage, ID={item.Id}");
                }
                MapStageById_.Add(item.Id, item);
            }
        }
        /// <summary>
        /// Releases the list and its view.
        /// </summary>
        private static void unloadMapStage()
        {
            MapStages_ = null;
            readOnlyMapStages_ = null;
        }
        /// <summary>
        /// Public view of every MetaMap row in load order, including rows that share an Id.
        /// </summary>
        public static ReadOnlyCollection<Master.MetaMap> MetaMaps => readOnlyMetaMaps_;
        /// <summary>
        /// MetaMap Ids may repeat, so the result is every row with that Id, in file order. On a
        /// miss with errorIfNotFound false, each call returns a new empty list rather than null, so
        /// callers can iterate without a check. That empty list is not stored in the index. A found
        /// list is the instance kept in the index, so adding to it changes later lookups.
        /// </summary>
        [DebuggerNonUserCode]
        public static List<Master.MetaMap> FindMetaMapById(int key_, bool errorIfNotFound = true)
        {

            if (MetaMapById_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("MetaMap が見つかりません。 Id = " + key_);

            // A new list per miss, so a caller that fills it does not affect the index.
            return new List<Master.MetaMap>();
        }
        /// <summary>
        /// On a hit, found is the stored list. On a miss, found is null, not an empty list, unlike
        /// FindMetaMapById with errorIfNotFound false.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetMetaMapById(int key_, out List<Master.MetaMap> found) => MetaMapById_.TryGetValue(key_, out found);
        /// <summary>
        /// Groups rows by Id. Example: rows a (Id 5), b (Id 7) and c (Id 5) give {5: [a, c], 7:
        /// [b]}. Nothing is logged, because this index allows repeated Ids.
        /// </summary>
        private static void loadMetaMap()
        {
            MetaMaps_ = LoadPbFiles(Master.MetaMap.CreateInstance, "MetaMap");
            readOnlyMetaMaps_ = MetaMaps_.AsReadOnly();
            MetaMapById_ = new Dictionary<int, List<Master.MetaMap>>();
            for (int i = 0, n = MetaMaps.Count; i < n; i++)
            {
                var item = MetaMaps[i];
                // The first row with a new Id creates and registers its list. Later rows with that
                // Id are appended to the same list, which keeps file order.
                if (!MetaMapById_.TryGetValue(item.Id, out var item_)) { item_ = new List<Master.MetaMap>(); MetaMapById_.Add(item.Id, item_); }
                item_.Add(item);
            }
        }
        /// <summary>
        /// Clears the MetaMap list and its view.
        /// </summary>
        private static void unloadMetaMap()
        {
            MetaMaps_ = null;
            readOnlyMetaMaps_ = null;
        }
        /// <summary>
        /// Public view of all AreaSet rows.
        /// </summary>
        public static ReadOnlyCollection<Master.AreaSet> AreaSets => readOnlyAreaSets_;
        /// <summary>
        /// String-keyed grouped lookup. A null key_ makes Dictionary.TryGetValue throw
        /// ArgumentNullException before errorIfNotFound is looked at.
        /// </summary>
        [DebuggerNonUserCode]
        public static List<Master.AreaSet> FindAreaSetById(string key_, bool errorIfNotFound = true)
        {

            if (AreaSetById_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("AreaSet が見つかりません。 Id = " + key_);

            // A fresh empty list on each miss when errorIfNotFound is false.
            return new List<Master.AreaSet>();
        }
        [DebuggerNonUserCode]
        public static bool TryGetAreaSetById(string key_, out List<Master.AreaSet> found) => AreaSetById_.TryGetValue(key_, out found);
        /// <summary>
        /// Groups AreaSet rows by their string Id.
        /// </summary>
        private static void loadAreaSet()
        {
            AreaSets_ = LoadPbFiles(Master.AreaSet.CreateInstance, "AreaSet");
            readOnlyAreaSets_ = AreaSets_.AsReadOnly();
            AreaSetById_ = new Dictionary<string, List<Master.AreaSet>>();
            for (int i = 0, n = AreaSets.Count; i < n; i++)
            {
                var item = AreaSets[i];
                // Keys compare with the default string comparer, which is ordinal and
                // case-sensitive, so Ids differing only in case form separate groups.
                if (!AreaSetById_.TryGetValue(item.Id, out var item_)) { item_ = new List<Master.AreaSet>(); AreaSetById_.Add(item.Id, item_); }
                item_.Add(item);
            }
        }
        /// <summary>
        /// Clears the AreaSet list and its view.
        /// </summary>
        private static void unloadAreaSet()
        {
            AreaSets_ = null;
            readOnlyAreaSets_ = null;
        }
        /// <summary>
        /// Public view of all AttachRoom rows.
        /// </summary>
        public static ReadOnlyCollection<Master.AttachRoom> AttachRooms => readOnlyAttachRooms_;
        /// <summary>
        /// Returns every AttachRoom row sharing the string Id. On a miss it throws by default, or
        /// returns an empty list when errorIfNotFound is false.
        /// </summary>
        [DebuggerNonUserCode]
        public static List<Master.AttachRoom> FindAttachRoomById(string key_, bool errorIfNotFound = true)
        {

            if (AttachRoomById_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("AttachRoom が見つかりません。 Id = " + key_);

            return new List<Master.AttachRoom>();
        }
        /// <summary>
        /// found is null on a miss. A null key throws ArgumentNullException from the dictionary.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetAttachRoomById(string key_, out List<Master.AttachRoom> found) => AttachRoomById_.TryGetValue(key_, out found);
        /// <summary>
        /// Builds the AttachRoom list, its view and a grouped string-Id index.
        /// </summary>
        private static void loadAttachRoom()
        {
            AttachRooms_ = LoadPbFiles(Master.AttachRoom.CreateInstance, "AttachRoom");
            readOnlyAttachRooms_ = AttachRooms_.AsReadOnly();
            AttachRoomById_ = new Dictionary<string, List<Master.AttachRoom>>();
            for (int i = 0, n = AttachRooms.Count; i < n; i++)
            {
                var item = AttachRooms[i];
                // Creates a group on the first sighting of an Id and appends to that group after
                // that.
                if (!AttachRoomById_.TryGetValue(item.Id, out var item_)) { item_ = new List<Master.AttachRoom>(); AttachRoomById_.Add(item.Id, item_); }
                item_.Add(item);
            }
        }
        /// <summary>
        /// Clears the AttachRoom list and its view.
        /// </summary>
        private static void unloadAttachRoom()
        {
            AttachRooms_ = null;
            readOnlyAttachRooms_ = null;
        }
        /// <summary>
        /// Public view of all MapArea rows.
        /// </summary>
        public static ReadOnlyCollection<Master.MapArea> MapAreas => readOnlyMapAreas_;
        /// <summary>
        /// Keyed by AreaId rather than Id, so all MapArea rows with the same area number come back
        /// together. The empty-list fallback applies when errorIfNotFound is false.
        /// </summary>
        [DebuggerNonUserCode]
        public static List<Master.MapArea> FindMapAreaByAreaId(int key_, bool errorIfNotFound = true)
        {

            if (MapAreaByAreaId_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("MapArea が見つかりません。 AreaId = " + key_);

            return new List<Master.MapArea>();
        }
        /// <summary>
        /// Non-throwing grouped lookup by AreaId. found is null on a miss.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetMapAreaByAreaId(int key_, out List<Master.MapArea> found) => MapAreaByAreaId_.TryGetValue(key_, out found);
        /// <summary>
        /// Builds the MapArea index grouped by AreaId.
        /// </summary>
        private static void loadMapArea()
        {
            MapAreas_ = LoadPbFiles(Master.MapArea.CreateInstance, "MapArea");
            readOnlyMapAreas_ = MapAreas_.AsReadOnly();
            MapAreaByAreaId_ = new Dictionary<int, List<Master.MapArea>>();
            for (int i = 0, n = MapAreas.Count; i < n; i++)
            {
                var item = MapAreas[i];
                // Grouping uses item.AreaId. Example: rows x and y with AreaId 2 and row z with
                // AreaId 4 give {2: [x, y], 4: [z]}.
                if (!MapAreaByAreaId_.TryGetValue(item.AreaId, out var item_)) { item_ = new List<Master.MapArea>(); MapAreaByAreaId_.Add(item.AreaId, item_); }
                item_.Add(item);
            }
        }
        /// <summary>
        /// Clears the MapArea list and its view.
        /// </summary>
        private static void unloadMapArea()
        {
            MapAreas_ = null;
            readOnlyMapAreas_ = null;
        }
        /// <summary>
        /// Public view of all MapTmx rows.
        /// </summary>
        public static ReadOnlyCollection<Master.MapTmx> MapTmxes => readOnlyMapTmxes_;
        /// <summary>
        /// Single-row lookup by string Id. It returns null on a miss only when errorIfNotFound is
        /// false.
        /// </summary>
        [DebuggerNonUserCode]
        public static Master.MapTmx FindMapTmxById(string key_, bool errorIfNotFound = true)
        {

            if (MapTmxById_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("MapTmx が見つかりません。 Id = " + key_);

            return null;
        }
        /// <summary>
        /// Returns false and null when the string Id is not indexed.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetMapTmxById(string key_, out Master.MapTmx found) => MapTmxById_.TryGetValue(key_, out found);
        /// <summary>
        /// Builds the MapTmx list, view and one-row-per-Id index.
        /// </summary>
        private static void loadMapTmx()
        {
            MapTmxes_ = LoadPbFiles(Master.MapTmx.CreateInstance, "MapTmx");
            readOnlyMapTmxes_ = MapTmxes_.AsReadOnly();
            MapTmxById_ = new Dictionary<string, Master.MapTmx>();
            for (int i = 0, n = MapTmxes.Count; i < n; i++)
            {
                var item = MapTmxes[i];
                // A repeated Id is logged with its value before Add throws on it.
                if (MapTmxById_.ContainsKey(item.Id))
                {
                    Logger.Error($"Idがかぶっています, Type=MapTmx, ID={item.Id}");
                }
                MapTmxById_.Add(item.Id, item);
            }
        }
        /// <summary>
        /// Clears the MapTmx list and its view.
        /// </summary>
        private static void unloadMapTmx()
        {
            MapTmxes_ = null;
            readOnlyMapTmxes_ = null;
        }
        /// <summary>
        /// Public view of all MapEventInfo rows.
        /// </summary>
        public static ReadOnlyCollection<Master.MapEventInfo> MapEventInfos => readOnlyMapEventInfos_;
        /// <summary>
        /// One MapEventInfo per string Id. It throws by default or returns null on a miss.
        /// </summary>
        [DebuggerNonUserCode]
        public static Master.MapEventInfo FindMapEventInfoById(string key_, bool errorIfNotFound = true)
        {

            if (MapEventInfoById_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("MapEventInfo が見つかりません。 Id = " + key_);

            return null;
        }
        /// <summary>
        /// Non-throwing lookup. found is null for an unknown Id.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetMapEventInfoById(string key_, out Master.MapEventInfo found) => MapEventInfoById_.TryGetValue(key_, out found);
        /// <summary>
        /// Builds the MapEventInfo list, view and unique Id index.
        /// </summary>
        private static void loadMapEventInfo()
        {
            MapEventInfos_ = LoadPbFiles(Master.MapEventInfo.CreateInstance, "MapEventInfo");
            readOnlyMapEventInfos_ = MapEventInfos_.AsReadOnly();
            MapEventInfoById_ = new Dictionary<string, Master.MapEventInfo>();
            for (int i = 0, n = MapEventInfos.Count; i < n; i++)
            {
                var item = MapEventInfos[i];
                // The log names the repeated Id, and Add then rejects it.
                if (MapEventInfoById_.ContainsKey(item.Id))
                {
                    Logger.Error($"Idがかぶっています, Type=MapEventInfo, ID={item.Id}");
                }
                MapEventInfoById_.Add(item.Id, item);
            }
        }
        /// <summary>
        /// Clears the MapEventInfo list and its view.
        /// </summary>
        private static void unloadMapEventInfo()
        {
            MapEventInfos_ = null;
            readOnlyMapEventInfos_ = null;
        }
        /// <summary>
        /// Public view of all MapEnemy rows.
        /// </summary>
        public static ReadOnlyCollection<Master.MapEnemy> MapEnemies => readOnlyMapEnemies_;
        /// <summary>
        /// Returns every MapEnemy row for the integer Id. An empty new list comes back on a miss
        /// when errorIfNotFound is false.
        /// </summary>
        [DebuggerNonUserCode]
        public static List<Master.MapEnemy> FindMapEnemyById(int key_, bool errorIfNotFound = true)
        {

            if (MapEnemyById_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("MapEnemy が見つかりません。 Id = " + key_);

            return new List<Master.MapEnemy>();
        }
        /// <summary>
        /// Hands back the stored group on a hit and null on a miss.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetMapEnemyById(int key_, out List<Master.MapEnemy> found) => MapEnemyById_.TryGetValue(key_, out found);
        /// <summary>
        /// Groups MapEnemy rows by Id, keeping file order inside each group.
        /// </summary>
        private static void loadMapEnemy()
        {
            MapEnemies_ = LoadPbFiles(Master.MapEnemy.CreateInstance, "MapEnemy");
            readOnlyMapEnemies_ = MapEnemies_.AsReadOnly();
            MapEnemyById_ = new Dictionary<int, List<Master.MapEnemy>>();
            for (int i = 0, n = MapEnemies.Count; i < n; i++)
            {
                var item = MapEnemies[i];
                // Rows with a repeated Id are allowed here and land in the existing group.
                if (!MapEnemyById_.TryGetValue(item.Id, out var item_)) { item_ = new List<Master.MapEnemy>(); MapEnemyById_.Add(item.Id, item_); }
                item_.Add(item);
            }
        }
        /// <summary>
        /// Clears the MapEnemy list and its view.
        /// </summary>
        private static void unloadMapEnemy()
        {
            MapEnemies_ = null;
            readOnlyMapEnemies_ = null;
        }
        /// <summary>
        /// Public view of all ShortEventInfo rows.
        /// </summary>
        public static ReadOnlyCollection<Master.ShortEventInfo> ShortEventInfos => readOnlyShortEventInfos_;
        /// <summary>
        /// Keyed by ShortEventKey, not Id. It returns the single matching row, throws by default on
        /// a miss, or returns null when errorIfNotFound is false.
        /// </summary>
        [DebuggerNonUserCode]
        public static Master.ShortEventInfo FindShortEventInfoByShortEventKey(string key_, bool errorIfNotFound = true)
        {

            if (ShortEventInfoByShortEventKey_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("ShortEventInfo が見つかりません。 ShortEventKey = " + key_);

            return null;
        }
        /// <summary>
        /// Non-throwing form of the ShortEventKey lookup.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetShortEventInfoByShortEventKey(string key_, out Master.ShortEventInfo found) => ShortEventInfoByShortEventKey_.TryGetValue(key_, out found);
        /// <summary>
        /// Builds the ShortEventInfo list, view and a unique index on ShortEventKey.
        /// </summary>
        private static void loadShortEventInfo()
        {
            ShortEventInfos_ = LoadPbFiles(Master.ShortEventInfo.CreateInstance, "ShortEventInfo");
            readOnlyShortEventInfos_ = ShortEventInfos_.AsReadOnly();
            ShortEventInfoByShortEventKey_ = new Dictionary<string, Master.ShortEventInfo>();
            for (int i = 0, n = ShortEventInfos.Count; i < n; i++)
            {
                var item = ShortEventInfos[i];
                // The duplicate check and the log both use ShortEventKey, the same field as the
                // index, so the ID= part of the message shows that key.
                if (ShortEventInfoByShortEventKey_.ContainsKey(item.ShortEventKey))
                {
                    Logger.Error($"ShortEventKeyがかぶっています, Type=ShortEventInfo, ID={item.ShortEventKey}");
                }
                ShortEventInfoByShortEventKey_.Add(item.ShortEventKey, item);
            }
        }
        /// <summary>
        /// Clears the ShortEventInfo list and its view.
        /// </summary>
        private static void unloadShortEventInfo()
        {
            ShortEventInfos_ = null;
            readOnlyShortEventInfos_ = null;
        }
        /// <summary>
        /// Public view of all CutinEvent rows.
        /// </summary>
        public static ReadOnlyCollection<Master.CutinEvent> CutinEvents => readOnlyCutinEvents_;
        /// <summary>
        /// Single-row lookup by string Id. It throws unless errorIfNotFound is false, and then
        /// returns null.
        /// </summary>
        [DebuggerNonUserCode]
        public static Master.CutinEvent FindCutinEventById(string key_, bool errorIfNotFound = true)
        {

            if (CutinEventById_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("CutinEvent が見つかりません。 Id = " + key_);

            return null;
        }
        /// <summary>
        /// Returns false and null for an unknown Id.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetCutinEventById(string key_, out Master.CutinEvent found) => CutinEventById_.TryGetValue(key_, out found);
        /// <summary>
        /// Presence test only. It answers like TryGetCutinEventById without returning the row.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool ExistsCutinEventById(string key_) => CutinEventById_.ContainsKey(key_);
        /// <summary>
        /// Builds the CutinEvent list, view and unique Id index.
        /// </summary>
        private static void loadCutinEvent()
        {
            CutinEvents_ = LoadPbFiles(Master.CutinEvent.CreateInstance, "CutinEvent");
            readOnlyCutinEvents_ = CutinEvents_.AsReadOnly();
            CutinEventById_ = new Dictionary<string, Master.CutinEvent>();
            for (int i = 0, n = CutinEvents.Count; i < n; i++)
            {
                var item = CutinEvents[i];
                // A repeated Id is logged and then makes Add throw.
                if (CutinEventById_.ContainsKey(item.Id))
                {
                    Logger.Error($"Idがかぶっています, Type=CutinEvent, ID={item.Id}");
                }
                CutinEventById_.Add(item.Id, item);
            }
        }
        /// <summary>
        /// Clears the CutinEvent list and its view.
        /// </summary>
        private static void unloadCutinEvent()
        {
            CutinEvents_ = null;
            readOnlyCutinEvents_ = null;
        }
        /// <summary>
        /// Public view of all GameNotification rows.
        /// </summary>
        public static ReadOnlyCollection<Master.GameNotification> GameNotifications => readOnlyGameNotifications_;
        /// <summary>
        /// Indexed by the enum Timing, so there is at most one notification per timing value. It
        /// throws on a miss by default or returns null.
        /// </summary>
        [DebuggerNonUserCode]
        public static Master.GameNotification FindGameNotificationByTiming(Master.GameNotificationTiming key_, bool errorIfNotFound = true)
        {

            if (GameNotificationByTiming_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            // Concatenating the enum prints its member name, or its number for a value with no
            // named member.
            if (errorIfNotFound) throw new Exception("GameNotification が見つかりません。 Timing = " + key_);

            return null;
        }
        /// <summary>
        /// Non-throwing lookup by timing. It returns false with found null when no row has that
        /// timing.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetGameNotificationByTiming(Master.GameNotificationTiming key_, out Master.GameNotification found) => GameNotificationByTiming_.TryGetValue(key_, out found);
        /// <summary>
        /// Reports whether any notification is registered for the timing.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool ExistsGameNotificationByTiming(Master.GameNotificationTiming key_) => GameNotificationByTiming_.ContainsKey(key_);
        /// <summary>
        /// Builds the GameNotification list, view and a unique index on Timing.
        /// </summary>
        private static void loadGameNotification()
        {
            GameNotifications_ = LoadPbFiles(Master.GameNotification.CreateInstance, "GameNotification");
            readOnlyGameNotifications_ = GameNotifications_.AsReadOnly();
            GameNotificationByTiming_ = new Dictionary<Master.GameNotificationTiming, Master.GameNotification>();
            for (int i = 0, n = GameNotifications.Count; i < n; i++)
            {
                var item = GameNotifications[i];
                if (GameNotificationByTiming_.ContainsKey(item.Timing))
                {
                    // ToString gives the enum member name in the duplicate log. Add then throws
                    // for the repeated timing.
                    Logger.Error($"Timingがかぶっています, Type=GameNotification, ID={item.Timing.ToString()}");
                }
                GameNotificationByTiming_.Add(item.Timing, item);
            }
        }
        /// <summary>
        /// Clears the GameNotification list and its view.
        /// </summary>
        private static void unloadGameNotification()
        {
            GameNotifications_ = null;
            readOnlyGameNotifications_ = null;
        }
        /// <summary>
        /// Exposes AiThinkingPatternTable rows under the shorter AiThinking names.
        /// </summary>
        public static ReadOnlyCollection<Master.AiThinkingPatternTable> AiThinkings => readOnlyAiThinkings_;
        /// <summary>
        /// Single-row lookup by string Id. It throws by default or returns null when
        /// errorIfNotFound is false.
        /// </summary>
        [DebuggerNonUserCode]
        public static Master.AiThinkingPatternTable FindAiThinkingById(string key_, bool errorIfNotFound = true)
        {

            if (AiThinkingById_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("AiThinking が見つかりません。 Id = " + key_);

            return null;
        }
        /// <summary>
        /// Returns false and null for an unknown Id.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetAiThinkingById(string key_, out Master.AiThinkingPatternTable found) => AiThinkingById_.TryGetValue(key_, out found);
        /// <summary>
        /// Presence test on the AiThinking Id index.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool ExistsAiThinkingById(string key_) => AiThinkingById_.ContainsKey(key_);
        /// <summary>
        /// Loads from the file set named AiThinkingPatternTable, the type name, although the fields
        /// and accessors use AiThinking.
        /// </summary>
        private static void loadAiThinking()
        {
            AiThinkings_ = LoadPbFiles(Master.AiThinkingPatternTable.CreateInstance, "AiThinkingPatternTable");
            readOnlyAiThinkings_ = AiThinkings_.AsReadOnly();
            AiThinkingById_ = new Dictionary<string, Master.AiThinkingPatternTable>();
            for (int i = 0, n = AiThinkings.Count; i < n; i++)
            {
                var item = AiThinkings[i];
                // A duplicate Id is logged and then rejected by Add.
                if (AiThinkingById_.ContainsKey(item.Id))
                {
                    Logger.Error($"Idがかぶっています, Type=AiThinkingPatternTable, ID={item.Id}");
                }
                AiThinkingById_.Add(item.Id, item);
            }
        }
        /// <summary>
        /// Clears the AiThinking list and its view.
        /// </summary>
        private static void unloadAiThinking()
        {
            AiThinkings_ = null;
            readOnlyAiThinkings_ = null;
        }
        /// <summary>
        /// FigureDebug has no index, so rows are reached only through this view, by position or by
        /// scanning.
        /// </summary>
        public static ReadOnlyCollection<Master.FigureDebug> FigureDebugs => readOnlyFigureDebugs_;
        /// <summary>
        /// Loads the rows and wraps them, with no key check.
        /// </summary>
        private static void loadFigureDebug()
        {
            FigureDebugs_ = LoadPbFiles(Master.FigureDebug.CreateInstance, "FigureDebug");
            readOnlyFigureDebugs_ = FigureDebugs_.AsReadOnly();
        }
        /// <summary>
        /// Clears the FigureDebug list and its view.
        /// </summary>
        private static void unloadFigureDebug()
        {
            FigureDebugs_ = null;
            readOnlyFigureDebugs_ = null;
        }
        /// <summary>
        /// AnimationBlendTreeParam rows are exposed as a list only, with no lookup by key.
        /// </summary>
        public static ReadOnlyCollection<Master.AnimationBlendTreeParam> AnimationBlendTreeParams => readOnlyAnimationBlendTreeParams_;
        /// <summary>
        /// Loads the rows and wraps them. Repeated keys pass through unchecked.
        /// </summary>
        private static void loadAnimationBlendTreeParam()
        {
            AnimationBlendTreeParams_ = LoadPbFiles(Master.AnimationBlendTreeParam.CreateInstance, "AnimationBlendTreeParam");
            readOnlyAnimationBlendTreeParams_ = AnimationBlendTreeParams_.AsReadOnly();
        }
        /// <summary>
        /// Clears the AnimationBlendTreeParam list and its view.
        /// </summary>
        private static void unloadAnimationBlendTreeParam()
        {
            AnimationBlendTreeParams_ = null;
            readOnlyAnimationBlendTreeParams_ = null;
        }
        /// <summary>
        /// EffectCharacterAnimation rows are reachable only through this list view.
        /// </summary>
        public static ReadOnlyCollection<Master.EffectCharacterAnimation> EffectCharacterAnimations => readOnlyEffectCharacterAnimations_;
        /// <summary>
        /// Loads and wraps the rows without building an index.
        /// </summary>
        private static void loadEffectCharacterAnimation()
        {
            EffectCharacterAnimations_ = LoadPbFiles(Master.EffectCharacterAnimation.CreateInstance, "EffectCharacterAnimation");
            readOnlyEffectCharacterAnimations_ = EffectCharacterAnimations_.AsReadOnly();
        }
        /// <summary>
        /// Clears the EffectCharacterAnimation list and its view.
        /// </summary>
        private static void unloadEffectCharacterAnimation()
        {
            EffectCharacterAnimations_ = null;
            readOnlyEffectCharacterAnimations_ = null;
        }
        /// <summary>
        /// EffectAnimation rows are exposed as a list with no keyed lookup.
        /// </summary>
        public static ReadOnlyCollection<Master.EffectAnimation> EffectAnimations => readOnlyEffectAnimations_;
        /// <summary>
        /// Loads and wraps the rows. No duplicate detection runs here.
        /// </summary>
        private static void loadEffectAnimation()
        {
            EffectAnimations_ = LoadPbFiles(Master.EffectAnimation.CreateInstance, "EffectAnimation");
            readOnlyEffectAnimations_ = EffectAnimations_.AsReadOnly();
        }
        /// <summary>
        /// Clears the EffectAnimation list and its view.
        /// </summary>
        private static void unloadEffectAnimation()
        {
            EffectAnimations_ = null;
            readOnlyEffectAnimations_ = null;
        }
        /// <summary>
        /// EffectAdditionalGround rows are exposed as a list only.
        /// </summary>
        public static ReadOnlyCollection<Master.EffectAdditionalGround> EffectAdditionalGrounds => readOnlyEffectAdditionalGrounds_;
        /// <summary>
        /// Loads and wraps the rows without an index.
        /// </summary>
        private static void loadEffectAdditionalGround()
        {
            EffectAdditionalGrounds_ = LoadPbFiles(Master.EffectAdditionalGround.CreateInstance, "EffectAdditionalGround");
            readOnlyEffectAdditionalGrounds_ = EffectAdditionalGrounds_.AsReadOnly();
        }
        /// <summary>
        /// Clears the EffectAdditionalGround list and its view.
        /// </summary>
        private static void unloadEffectAdditionalGround()
        {
            EffectAdditionalGrounds_ = null;
            readOnlyEffectAdditionalGrounds_ = null;
        }
        /// <summary>
        /// EffectAdditionalParticle rows are exposed as a list only.
        /// </summary>
        public static ReadOnlyCollection<Master.EffectAdditionalParticle> EffectAdditionalParticles => readOnlyEffectAdditionalParticles_;
        /// <summary>
        /// Loads and wraps the rows without an index.
        /// </summary>
        private static void loadEffectAdditionalParticle()
        {
            EffectAdditionalParticles_ = LoadPbFiles(Master.EffectAdditionalParticle.CreateInstance, "EffectAdditionalParticle");
            readOnlyEffectAdditionalParticles_ = EffectAdditionalParticles_.AsReadOnly();
        }
        /// <summary>
        /// Clears the EffectAdditionalParticle list and its view.
        /// </summary>
        private static void unloadEffectAdditionalParticle()
        {
            EffectAdditionalParticles_ = null;
            readOnlyEffectAdditionalParticles_ = null;
        }
        /// <summary>
        /// Public view of all KeyBindingIcon rows.
        /// </summary>
        public static ReadOnlyCollection<Master.KeyBindingIcon> KeyBindingIcons => readOnlyKeyBindingIcons_;
        /// <summary>
        /// Single-row lookup by string Id. It throws by default, or returns null when
        /// errorIfNotFound is false. A null key_ throws ArgumentNullException from the dictionary.
        /// </summary>
        [DebuggerNonUserCode]
        public static Master.KeyBindingIcon FindKeyBindingIconById(string key_, bool errorIfNotFound = true)
        {

            if (KeyBindingIconById_.TryGetValue(key_, out var res_))
            {
                return res_;
            }

            if (errorIfNotFound) throw new Exception("KeyBindingIcon が見つかりません。 Id = " + key_);

            return null;
        }
        /// <summary>
        /// Non-throwing form. It returns false with found null when the Id is absent.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool TryGetKeyBindingIconById(string key_, out Master.KeyBindingIcon found) => KeyBindingIconById_.TryGetValue(key_, out found);
    }

}

/*
 * Builds and serves in-memory lookup indexes over master data tables, each loaded from pb files by
 * name through LoadPbFiles. A load method keeps the loaded list and wraps it in a
 * ReadOnlyCollection, which a static property exposes. It then walks the rows to fill either a
 * unique-key dictionary (one row per Id or Key) or a grouping dictionary (Id to every row with
 * that Id). The hitback and stat growth tables also get a two-level index keyed by Id and then an
 * enum. Find methods throw on a miss unless errorIfNotFound is false, TryGet methods report a miss
 * through their bool result, and Exists methods only test presence.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

	public partial class G
    {
	
		/// <summary>
		/// Returns, in load order, every hitback row that shares the Id. The list handed out is the
		/// same object the index holds, so adding to or removing from it changes what later lookups
		/// see.
		/// </summary>
		public static bool TryGetFigureHitbackInfoById(string key_, out List<global::Master.FigureHitbackInfo> found)
		{
			return FigureHitbackInfoById_.TryGetValue(key_, out found);
		}
		
		/// <summary>
		/// Looks up the Id first and then the HitbackLevel in the two-level index. A miss at either
		/// level falls through to the same error handling, so with errorIfNotFound false the caller
		/// gets null whether the Id is unknown or only the level is absent. A null id throws
		/// ArgumentNullException from the dictionary rather than counting as a miss.
		/// </summary>
		public static global::Master.FigureHitbackInfo FindFigureHitbackInfoByIdAndHitbackLevel(string id, global::Game.HitbackLevel key, bool errorIfNotFound = true)
		{
			Dictionary<global::Game.HitbackLevel, global::Master.FigureHitbackInfo> keyDict;
			if (FigureHitbackInfoByIdAndKey_.TryGetValue(id, out keyDict))
			{
				global::Master.FigureHitbackInfo found;
				if (keyDict.TryGetValue(key, out found))
				{
					return found;
				}
			}
			if (errorIfNotFound)
            {
                throw new Exception("FigureHitbackInfo が見つかりません。 Id = " + id + " HitbackLevel = " + key);
            }
            return null;
		}
		
		/// <summary>
		/// Never throws on a miss. An unknown Id sets found to null here. A known Id with an
		/// unknown level leaves found as the inner dictionary's default, which is also null.
		/// </summary>
		public static bool TryGetFigureHitbackInfoByIdAndHitbackLevel(string id, global::Game.HitbackLevel key, out global::Master.FigureHitbackInfo found)
		{
			Dictionary<global::Game.HitbackLevel, global::Master.FigureHitbackInfo> keyDict;
			if (FigureHitbackInfoByIdAndKey_.TryGetValue(id, out keyDict))
			{
				return keyDict.TryGetValue(key, out found);
			}
			found = null;
			return false;
		}

		/// <summary>
		/// Checks only the Id-grouping index, so true means at least one row has this Id. It says
		/// nothing about which hitback levels exist for it.
		/// </summary>
		public static bool ExistsFigureHitbackInfoById(string key_)
		{
			return FigureHitbackInfoById_.ContainsKey(key_);
		}

		private static void loadFigureHitbackInfo()
		{
			// The loaded list stays as the backing store. AsReadOnly on the next line wraps this
			// list instead of copying it, so the field and the exposed view always show the same
			// rows.
			FigureHitbackInfos_ = LoadPbFiles(global::Master.FigureHitbackInfo.CreateInstance, "FigureHitbackInfo");
			readOnlyFigureHitbackInfos_ = FigureHitbackInfos_.AsReadOnly();
			
			FigureHitbackInfoById_ = new Dictionary<string, List<global::Master.FigureHitbackInfo>>();
			// Groups rows by Id and keeps their order from the loaded list. For example, rows A,
			// B, A give A → [first A, second A] and B → [B]. An Id seen for the first time gets a
			// new list before its row is appended.
			for (var i = 0; i < FigureHitbackInfos.Count; ++i)
			{
				var value = FigureHitbackInfos[i];
				List<global::Master.FigureHitbackInfo> found;
				if (!FigureHitbackInfoById_.TryGetValue(value.Id, out found))
				{
					found = new List<global::Master.FigureHitbackInfo>();
					FigureHitbackInfoById_.Add(value.Id, found);
				}
				found.Add(value);
			}
			
			// Built in a second pass over the same rows. The inner assignment uses the indexer, so
			// a repeated (Id, HitbackLevel) pair replaces the earlier row without error. For
			// example, rows (A, L1), (A, L2), (A, L1') leave A → {L1: L1', L2}, while the grouping
			// index above still lists all three rows.
			FigureHitbackInfoByIdAndKey_ = new Dictionary<string, Dictionary<global::Game.HitbackLevel, global::Master.FigureHitbackInfo>>();
			for (var i = 0; i < FigureHitbackInfos.Count; ++i)
			{
				var value = FigureHitbackInfos[i];
				if (!FigureHitbackInfoByIdAndKey_.ContainsKey(value.Id))
				{
					FigureHitbackInfoByIdAndKey_[value.Id] = new Dictionary<global::Game.HitbackLevel, global::Master.FigureHitbackInfo>();
				}
				FigureHitbackInfoByIdAndKey_[value.Id][value.HitbackLevel] = value;
			}
			
			
		}
		
		/// <summary>
		/// Clears the list and its read-only view, so the table property returns null until the
		/// table is loaded again.
		/// </summary>
		private static void unloadFigureHitbackInfo()
		{
			FigureHitbackInfos_ = null;
			readOnlyFigureHitbackInfos_ = null;
			
			
		}

		public static ReadOnlyCollection<global::Master.FigureBodyPartsInfo> FigureBodyPartsInfos
		{
			get
			{
				return readOnlyFigureBodyPartsInfos_;
			}
		}
			
		/// <summary>
		/// On a hit, returns the stored group list itself. On a miss with errorIfNotFound false, it
		/// returns a new empty list instead of null, so callers can iterate the result directly.
		/// Anything added to that empty list never reaches the index.
		/// </summary>
		public static List<global::Master.FigureBodyPartsInfo> FindFigureBodyPartsInfoById(string key_, bool errorIfNotFound = true)
		{
			List<global::Master.FigureBodyPartsInfo> found;
			if (FigureBodyPartsInfoById_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("FigureBodyPartsInfo が見つかりません。 Id = " + key_);
            }
            return new List<global::Master.FigureBodyPartsInfo>();
		}
		
		/// <summary>
		/// On a miss, found is set to null, unlike the Find variant, which returns an empty list.
		/// </summary>
		public static bool TryGetFigureBodyPartsInfoById(string key_, out List<global::Master.FigureBodyPartsInfo> found)
		{
			return FigureBodyPartsInfoById_.TryGetValue(key_, out found);
		}

		public static bool ExistsFigureBodyPartsInfoById(string key_)
		{
			return FigureBodyPartsInfoById_.ContainsKey(key_);
		}

		/// <summary>
		/// Works like the hitback load but builds no two-level index. The loop reads rows through
		/// the public FigureBodyPartsInfos property, which returns readOnlyFigureBodyPartsInfos_.
		/// That field must therefore be assigned before the loop, or the loop would see null.
		/// </summary>
		private static void loadFigureBodyPartsInfo()
		{
			FigureBodyPartsInfos_ = LoadPbFiles(global::Master.FigureBodyPartsInfo.CreateInstance, "FigureBodyPartsInfo");
			readOnlyFigureBodyPartsInfos_ = FigureBodyPartsInfos_.AsReadOnly();
			
			FigureBodyPartsInfoById_ = new Dictionary<string, List<global::Master.FigureBodyPartsInfo>>();
			for (var i = 0; i < FigureBodyPartsInfos.Count; ++i)
			{
				var value = FigureBodyPartsInfos[i];
				List<global::Master.FigureBodyPartsInfo> found;
				if (!FigureBodyPartsInfoById_.TryGetValue(value.Id, out found))
				{
					found = new List<global::Master.FigureBodyPartsInfo>();
					FigureBodyPartsInfoById_.Add(value.Id, found);
				}
				found.Add(value);
			}
			
		}
		
		private static void unloadFigureBodyPartsInfo()
		{
			FigureBodyPartsInfos_ = null;
			readOnlyFigureBodyPartsInfos_ = null;
			
		}

		public static ReadOnlyCollection<global::Master.FigureInteractionInfo> FigureInteractionInfos
		{
			get
			{
				return readOnlyFigureInteractionInfos_;
			}
		}
			
		/// <summary>
		/// Returns all interaction rows grouped under the Id, or a fresh empty list on a miss when
		/// errorIfNotFound is false.
		/// </summary>
		public static List<global::Master.FigureInteractionInfo> FindFigureInteractionInfoById(string key_, bool errorIfNotFound = true)
		{
			List<global::Master.FigureInteractionInfo> found;
			if (FigureInteractionInfoById_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("FigureInteractionInfo が見つかりません。 Id = " + key_);
            }
            return new List<global::Master.FigureInteractionInfo>();
		}
		
		public static bool TryGetFigureInteractionInfoById(string key_, out List<global::Master.FigureInteractionInfo> found)
		{
			return FigureInteractionInfoById_.TryGetValue(key_, out found);
		}

		/// <summary>
		/// True when at least one row carries the Id. A null key throws ArgumentNullException from
		/// the dictionary rather than returning false.
		/// </summary>
		public static bool ExistsFigureInteractionInfoById(string key_)
		{
			return FigureInteractionInfoById_.ContainsKey(key_);
		}

		private static void loadFigureInteractionInfo()
		{
			FigureInteractionInfos_ = LoadPbFiles(global::Master.FigureInteractionInfo.CreateInstance, "FigureInteractionInfo");
			readOnlyFigureInteractionInfos_ = FigureInteractionInfos_.AsReadOnly();
			
			FigureInteractionInfoById_ = new Dictionary<string, List<global::Master.FigureInteractionInfo>>();
			for (var i = 0; i < FigureInteractionInfos.Count; ++i)
			{
				var value = FigureInteractionInfos[i];
				List<global::Master.FigureInteractionInfo> found;
				if (!FigureInteractionInfoById_.TryGetValue(value.Id, out found))
				{
					found = new List<global::Master.FigureInteractionInfo>();
					FigureInteractionInfoById_.Add(value.Id, found);
				}
				found.Add(value);
			}
			
		}
		
		private static void unloadFigureInteractionInfo()
		{
			FigureInteractionInfos_ = null;
			readOnlyFigureInteractionInfos_ = null;
			
		}

		public static ReadOnlyCollection<global::Master.FigureEnemyRelation> FigureEnemyRelations
		{
			get
			{
				return readOnlyFigureEnemyRelations_;
			}
		}
			
		/// <summary>
		/// Unique-key lookup that returns the single relation stored for the Id. Unlike the grouped
		/// tables, there is no empty-collection fallback, so a permitted miss yields null.
		/// </summary>
		public static global::Master.FigureEnemyRelation FindFigureEnemyRelationById(string key_, bool errorIfNotFound = true)
		{
			global::Master.FigureEnemyRelation found;
			if (FigureEnemyRelationById_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("FigureEnemyRelation が見つかりません。 Id = " + key_);
            }
            return null;
		}
		
		public static bool TryGetFigureEnemyRelationById(string key_, out global::Master.FigureEnemyRelation found)
		{
			return FigureEnemyRelationById_.TryGetValue(key_, out found);
		}

		
		private static void loadFigureEnemyRelation()
		{
			FigureEnemyRelations_ = LoadPbFiles(global::Master.FigureEnemyRelation.CreateInstance, "FigureEnemyRelation");
			readOnlyFigureEnemyRelations_ = FigureEnemyRelations_.AsReadOnly();
			
			FigureEnemyRelationById_ = new Dictionary<string, global::Master.FigureEnemyRelation>();
			for (var i = 0; i < FigureEnemyRelations.Count; ++i)
			{
				var value = FigureEnemyRelations[i];
				// A repeated Id is logged first. Dictionary.Add then throws ArgumentException for
				// the same key, so loading stops at that row and later rows are not indexed.
				if (FigureEnemyRelationById_.ContainsKey(value.Id))
				{
					Logger.Error("Idがかぶっています, Type=FigureEnemyRelation, ID=" + value.Id);
				}
				FigureEnemyRelationById_.Add(value.Id, value);
			}
			
		}
		
		private static void unloadFigureEnemyRelation()
		{
			FigureEnemyRelations_ = null;
			readOnlyFigureEnemyRelations_ = null;
			
		}

		public static ReadOnlyCollection<global::Master.FigurePlanInfo> FigurePlanInfos
		{
			get
			{
				return readOnlyFigurePlanInfos_;
			}
		}
			
		/// <summary>
		/// Same grouped lookup as the other Id tables: several plan rows may share one Id, and all
		/// of them come back in load order.
		/// </summary>
		public static List<global::Master.FigurePlanInfo> FindFigurePlanInfoById(string key_, bool errorIfNotFound = true)
		{
			List<global::Master.FigurePlanInfo> found;
			if (FigurePlanInfoById_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("FigurePlanInfo が見つかりません。 Id = " + key_);
            }
            return new List<global::Master.FigurePlanInfo>();
		}
		
		public static bool TryGetFigurePlanInfoById(string key_, out List<global::Master.FigurePlanInfo> found)
		{
			return FigurePlanInfoById_.TryGetValue(key_, out found);
		}

		
		private static void loadFigurePlanInfo()
		{
			FigurePlanInfos_ = LoadPbFiles(global::Master.FigurePlanInfo.CreateInstance, "FigurePlanInfo");
			readOnlyFigurePlanInfos_ = FigurePlanInfos_.AsReadOnly();
			
			FigurePlanInfoById_ = new Dictionary<string, List<global::Master.FigurePlanInfo>>();
			for (var i = 0; i < FigurePlanInfos.Count; ++i)
			{
				var value = FigurePlanInfos[i];
				List<global::Master.FigurePlanInfo> found;
				if (!FigurePlanInfoById_.TryGetValue(value.Id, out found))
				{
					found = new List<global::Master.FigurePlanInfo>();
					FigurePlanInfoById_.Add(value.Id, found);
				}
				found.Add(value);
			}
			
		}
		
		private static void unloadFigurePlanInfo()
		{
			FigurePlanInfos_ = null;
			readOnlyFigurePlanInfos_ = null;
			
		}

		public static ReadOnlyCollection<global::Master.FigureAvatar> FigureAvatars
		{
			get
			{
				return readOnlyFigureAvatars_;
			}
		}
			
		/// <summary>
		/// Keyed by an int Id, so there is no null-key case. Zero and negative values are looked up
		/// like any other key.
		/// </summary>
		public static global::Master.FigureAvatar FindFigureAvatarById(int key_, bool errorIfNotFound = true)
		{
			global::Master.FigureAvatar found;
			if (FigureAvatarById_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("FigureAvatar が見つかりません。 Id = " + key_);
            }
            return null;
		}
		
		public static bool TryGetFigureAvatarById(int key_, out global::Master.FigureAvatar found)
		{
			return FigureAvatarById_.TryGetValue(key_, out found);
		}

		
		private static void loadFigureAvatar()
		{
			FigureAvatars_ = LoadPbFiles(global::Master.FigureAvatar.CreateInstance, "FigureAvatar");
			readOnlyFigureAvatars_ = FigureAvatars_.AsReadOnly();
			
			FigureAvatarById_ = new Dictionary<int, global::Master.FigureAvatar>();
			for (var i = 0; i < FigureAvatars.Count; ++i)
			{
				var value = FigureAvatars[i];
				// Same duplicate handling as the relation table: the log entry is written, then
				// Add throws on the repeated Id.
				if (FigureAvatarById_.ContainsKey(value.Id))
				{
					Logger.Error("Idがかぶっています, Type=FigureAvatar, ID=" + value.Id);
				}
				FigureAvatarById_.Add(value.Id, value);
			}
			
		}
		
		private static void unloadFigureAvatar()
		{
			FigureAvatars_ = null;
			readOnlyFigureAvatars_ = null;
			
		}

		public static ReadOnlyCollection<global::Master.InteractionInfo> InteractionInfos
		{
			get
			{
				return readOnlyInteractionInfos_;
			}
		}
			
		/// <summary>
		/// Indexed by the row's Key field rather than an Id, and the exception message reports it
		/// as Key. Keys compare with the dictionary's default string comparer, which is ordinal and
		/// case-sensitive, so keys that differ only in case are distinct.
		/// </summary>
		public static global::Master.InteractionInfo FindInteractionInfoByKey(string key_, bool errorIfNotFound = true)
		{
			global::Master.InteractionInfo found;
			if (InteractionInfoByKey_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("InteractionInfo が見つかりません。 Key = " + key_);
            }
            return null;
		}
		
		public static bool TryGetInteractionInfoByKey(string key_, out global::Master.InteractionInfo found)
		{
			return InteractionInfoByKey_.TryGetValue(key_, out found);
		}

		
		private static void loadInteractionInfo()
		{
			InteractionInfos_ = LoadPbFiles(global::Master.InteractionInfo.CreateInstance, "InteractionInfo");
			readOnlyInteractionInfos_ = InteractionInfos_.AsReadOnly();
			
			InteractionInfoByKey_ = new Dictionary<string, global::Master.InteractionInfo>();
			for (var i = 0; i < InteractionInfos.Count; ++i)
			{
				var value = InteractionInfos[i];
				// Duplicate Keys go through the same log-then-throw sequence used for the Id
				// tables.
				if (InteractionInfoByKey_.ContainsKey(value.Key))
				{
					Logger.Error("Keyがかぶっています, Type=InteractionInfo, ID=" + value.Key);
				}
				InteractionInfoByKey_.Add(value.Key, value);
			}
			
		}
		
		private static void unloadInteractionInfo()
		{
			InteractionInfos_ = null;
			readOnlyInteractionInfos_ = null;
			
		}

		public static ReadOnlyCollection<global::Master.StatGrowthTable> StatGrowthTables
		{
			get
			{
				return readOnlyStatGrowthTables_;
			}
		}
			
		/// <summary>
		/// Returns every growth row with the Id, in load order. To pick the row for a single
		/// StatsType, use FindStatGrowthTableByIdAndStatsType.
		/// </summary>
		public static List<global::Master.StatGrowthTable> FindStatGrowthTableById(string key_, bool errorIfNotFound = true)
		{
			List<global::Master.StatGrowthTable> found;
			if (StatGrowthTableById_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("StatGrowthTable が見つかりません。 Id = " + key_);
            }
            return new List<global::Master.StatGrowthTable>();
		}
		
		public static bool TryGetStatGrowthTableById(string key_, out List<global::Master.StatGrowthTable> found)
		{
			return StatGrowthTableById_.TryGetValue(key_, out found);
		}
		
		/// <summary>
		/// Looks up the Id first and then the StatsType, with the same miss handling as the hitback
		/// version. For example, if the index holds "x" → {one StatsType}, asking for "x" with
		/// another StatsType finds the inner dictionary but not the type. That call throws, or
		/// returns null when errorIfNotFound is false.
		/// </summary>
		public static global::Master.StatGrowthTable FindStatGrowthTableByIdAndStatsType(string id, global::Game.StatsType key, bool errorIfNotFound = true)
		{
			Dictionary<global::Game.StatsType, global::Master.StatGrowthTable> keyDict;
			if (StatGrowthTableByIdAndKey_.TryGetValue(id, out keyDict))
			{
				global::Master.StatGrowthTable found;
				if (keyDict.TryGetValue(key, out found))
				{
					return found;
				}
			}
			if (errorIfNotFound)
            {
                throw new Exception("StatGrowthTable が見つかりません。 Id = " + id + " StatsType = " + key);
            }
            return null;
		}
		
		/// <summary>
		/// found ends up null on both kinds of miss: an unknown Id is set explicitly, and an
		/// unknown StatsType gets the inner TryGetValue default.
		/// </summary>
		public static bool TryGetStatGrowthTableByIdAndStatsType(string id, global::Game.StatsType key, out global::Master.StatGrowthTable found)
		{
			Dictionary<global::Game.StatsType, global::Master.StatGrowthTable> keyDict;
			if (StatGrowthTableByIdAndKey_.TryGetValue(id, out keyDict))
			{
				return keyDict.TryGetValue(key, out found);
			}
			found = null;
			return false;
		}

		
		private static void loadStatGrowthTable()
		{
			StatGrowthTables_ = LoadPbFiles(global::Master.StatGrowthTable.CreateInstance, "StatGrowthTable");
			readOnlyStatGrowthTables_ = StatGrowthTables_.AsReadOnly();
			
			StatGrowthTableById_ = new Dictionary<string, List<global::Master.StatGrowthTable>>();
			for (var i = 0; i < StatGrowthTables.Count; ++i)
			{
				var value = StatGrowthTables[i];
				List<global::Master.StatGrowthTable> found;
				if (!StatGrowthTableById_.TryGetValue(value.Id, out found))
				{
					found = new List<global::Master.StatGrowthTable>();
					StatGrowthTableById_.Add(value.Id, found);
				}
				found.Add(value);
			}
			
			// A repeated (Id, StatsType) pair keeps only the last row, as in the hitback two-level
			// index. The grouping index filled above still holds every such row.
			StatGrowthTableByIdAndKey_ = new Dictionary<string, Dictionary<global::Game.StatsType, global::Master.StatGrowthTable>>();
			for (var i = 0; i < StatGrowthTables.Count; ++i)
			{
				var value = StatGrowthTables[i];
				if (!StatGrowthTableByIdAndKey_.ContainsKey(value.Id))
				{
					StatGrowthTableByIdAndKey_[value.Id] = new Dictionary<global::Game.StatsType, global::Master.StatGrowthTable>();
				}
				StatGrowthTableByIdAndKey_[value.Id][value.StatsType] = value;
			}
			
			
		}
		
		private static void unloadStatGrowthTable()
		{
			StatGrowthTables_ = null;
			readOnlyStatGrowthTables_ = null;
			
			
		}

		public static ReadOnlyCollection<global::Master.CasualTalkMessage> CasualTalkMessages
		{
			get
			{
				return readOnlyCasualTalkMessages_;
			}
		}
			
		/// <summary>
		/// Grouped lookup for talk messages. On a permitted miss it returns a new empty list, never
		/// null.
		/// </summary>
		public static List<global::Master.CasualTalkMessage> FindCasualTalkMessageById(string key_, bool errorIfNotFound = true)
		{
			List<global::Master.CasualTalkMessage> found;
			if (CasualTalkMessageById_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("CasualTalkMessage が見つかりません。 Id = " + key_);
            }
            return new List<global::Master.CasualTalkMessage>();
		}
		
		public static bool TryGetCasualTalkMessageById(string key_, out List<global::Master.CasualTalkMessage> found)
		{
			return CasualTalkMessageById_.TryGetValue(key_, out found);
		}

		
		private static void loadCasualTalkMessage()
		{
			CasualTalkMessages_ = LoadPbFiles(global::Master.CasualTalkMessage.CreateInstance, "CasualTalkMessage");
			readOnlyCasualTalkMessages_ = CasualTalkMessages_.AsReadOnly();
			
			CasualTalkMessageById_ = new Dictionary<string, List<global::Master.CasualTalkMessage>>();
			for (var i = 0; i < CasualTalkMessages.Count; ++i)
			{
				var value = CasualTalkMessages[i];
				List<global::Master.CasualTalkMessage> found;
				if (!CasualTalkMessageById_.TryGetValue(value.Id, out found))
				{
					found = new List<global::Master.CasualTalkMessage>();
					CasualTalkMessageById_.Add(value.Id, found);
				}
				found.Add(value);
			}
			
		}
		
		private static void unloadCasualTalkMessage()
		{
			CasualTalkMessages_ = null;
			readOnlyCasualTalkMessages_ = null;
			
		}

		public static ReadOnlyCollection<global::Master.ItemTemplate> Items
		{
			get
			{
				return readOnlyItems_;
			}
		}
			
		/// <summary>
		/// Item templates are indexed by their int Id. A miss returns null only when
		/// errorIfNotFound is false; otherwise it throws.
		/// </summary>
		public static global::Master.ItemTemplate FindItemById(int key_, bool errorIfNotFound = true)
		{
			global::Master.ItemTemplate found;
			if (ItemById_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("Item が見つかりません。 Id = " + key_);
            }
            return null;
		}
		
		public static bool TryGetItemById(int key_, out global::Master.ItemTemplate found)
		{
			return ItemById_.TryGetValue(key_, out found);
		}

		
		private static void loadItem()
		{
			// The name passed to LoadPbFiles is "ItemTemplate", while the accessors and fields use
			// the shorter Item names.
			Items_ = LoadPbFiles(global::Master.ItemTemplate.CreateInstance, "ItemTemplate");
			readOnlyItems_ = Items_.AsReadOnly();
			
			ItemById_ = new Dictionary<int, global::Master.ItemTemplate>();
			for (var i = 0; i < Items.Count; ++i)
			{
				var value = Items[i];
				// A duplicate template Id is logged, then Add throws, which ends the load at that
				// row.
				if (ItemById_.ContainsKey(value.Id))
				{
					Logger.Error("Idがかぶっています, Type=ItemTemplate, ID=" + value.Id);
				}
				ItemById_.Add(value.Id, value);
			}
			
		}
		
		private static void unloadItem()
		{
			Items_ = null;
			readOnlyItems_ = null;
			
		}

		public static ReadOnlyCollection<global::Master.EquipmentParam> EquipmentParams
		{
			get
			{
				return readOnlyEquipmentParams_;
			}
		}
			
		/// <summary>
		/// Single-row lookup by int Id with the usual throw-or-null miss handling.
		/// </summary>
		public static global::Master.EquipmentParam FindEquipmentParamById(int key_, bool errorIfNotFound = true)
		{
			global::Master.EquipmentParam found;
			if (EquipmentParamById_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("EquipmentParam が見つかりません。 Id = " + key_);
            }
            return null;
		}
		
		public static bool TryGetEquipmentParamById(int key_, out global::Master.EquipmentParam found)
		{
			return EquipmentParamById_.TryGetValue(key_, out found);
		}

		/// <summary>
		/// Gives the same answer as the bool result of TryGetEquipmentParamById without fetching
		/// the row.
		/// </summary>
		public static bool ExistsEquipmentParamById(int key_)
		{
			return EquipmentParamById_.ContainsKey(key_);
		}

		private static void loadEquipmentParam()
		{
			EquipmentParams_ = LoadPbFiles(global::Master.EquipmentParam.CreateInstance, "EquipmentParam");
			readOnlyEquipmentParams_ = EquipmentParams_.AsReadOnly();
			
			EquipmentParamById_ = new Dictionary<int, global::Master.EquipmentParam>();
			for (var i = 0; i < EquipmentParams.Count; ++i)
			{
				var value = EquipmentParams[i];
				if (EquipmentParamById_.ContainsKey(value.Id))
				{
					Logger.Error("Idがかぶっています, Type=EquipmentParam, ID=" + value.Id);
				}
				EquipmentParamById_.Add(value.Id, value);
			}
			
		}
		
		private static void unloadEquipmentParam()
		{
			EquipmentParams_ = null;
			readOnlyEquipmentParams_ = null;
			
		}

		public static ReadOnlyCollection<global::Master.SkillTreeNode> SkillTreeNodes
		{
			get
			{
				return readOnlySkillTreeNodes_;
			}
		}
			
		/// <summary>
		/// Skill tree nodes are grouped by int Id, so several nodes may share one Id and all of
		/// them are returned in load order.
		/// </summary>
		public static List<global::Master.SkillTreeNode> FindSkillTreeNodeById(int key_, bool errorIfNotFound = true)
		{
			List<global::Master.SkillTreeNode> found;
			if (SkillTreeNodeById_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("SkillTreeNode が見つかりません。 Id = " + key_);
            }
            return new List<global::Master.SkillTreeNode>();
		}
		
		public static bool TryGetSkillTreeNodeById(int key_, out List<global::Master.SkillTreeNode> found)
		{
			return SkillTreeNodeById_.TryGetValue(key_, out found);
		}

		/// <summary>
		/// Exists stays true for an Id as long as its group holds at least one node from the load.
		/// </summary>
		public static bool ExistsSkillTreeNodeById(int key_)
		{
			return SkillTreeNodeById_.ContainsKey(key_);
		}

		private static void loadSkillTreeNode()
		{
			// Same grouping pattern as the string-keyed tables, but keyed by int. The loop relies
			// on the read-only view having been assigned first.
			SkillTreeNodes_ = LoadPbFiles(global::Master.SkillTreeNode.CreateInstance, "SkillTreeNode");
			readOnlySkillTreeNodes_ = SkillTreeNodes_.AsReadOnly();
			
			SkillTreeNodeById_ = new Dictionary<int, List<global::Master.SkillTreeNode>>();
			for (var i = 0; i < SkillTreeNodes.Count; ++i)
			{
				var value = SkillTreeNodes[i];
				List<global::Master.SkillTreeNode> found;
				if (!SkillTreeNodeById_.TryGetValue(value.Id, out found))
				{
					found = new List<global::Master.SkillTreeNode>();
					SkillTreeNodeById_.Add(value.Id, found);
				}
				found.Add(value);
			}
			
		}
		
		private static void unloadSkillTreeNode()
		{
			SkillTreeNodes_ = null;
			readOnlySkillTreeNodes_ = null;
			
		}

		public static ReadOnlyCollection<global::Master.FigureExclusiveItem> FigureExclusiveItems
		{
			get
			{
				return readOnlyFigureExclusiveItems_;
			}
		}
			
		/// <summary>
		/// Unique int-keyed lookup. With errorIfNotFound false, a missing exclusive item yields
		/// null.
		/// </summary>
		public static global::Master.FigureExclusiveItem FindFigureExclusiveItemById(int key_, bool errorIfNotFound = true)
		{
			global::Master.FigureExclusiveItem found;
			if (FigureExclusiveItemById_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("FigureExclusiveItem が見つかりません。 Id = " + key_);
            }
            return null;
		}
		
		public static bool TryGetFigureExclusiveItemById(int key_, out global::Master.FigureExclusiveItem found)
		{
			return FigureExclusiveItemById_.TryGetValue(key_, out found);
		}

		
		private static void loadFigureExclusiveItem()
		{
			FigureExclusiveItems_ = LoadPbFiles(global::Master.FigureExclusiveItem.CreateInstance, "FigureExclusiveItem");
			readOnlyFigureExclusiveItems_ = FigureExclusiveItems_.AsReadOnly();
			
			FigureExclusiveItemById_ = new Dictionary<int, global::Master.FigureExclusiveItem>();
			for (var i = 0; i < FigureExclusiveItems.Count; ++i)
			{
				var value = FigureExclusiveItems[i];
				// A repeated exclusive-item Id is logged, then Add throws.
				if (FigureExclusiveItemById_.ContainsKey(value.Id))
				{
					Logger.Error("Idがかぶっています, Type=FigureExclusiveItem, ID=" + value.Id);
				}
				FigureExclusiveItemById_.Add(value.Id, value);
			}
			
		}
		
		private static void unloadFigureExclusiveItem()
		{
			FigureExclusiveItems_ = null;
			readOnlyFigureExclusiveItems_ = null;
			
		}

		/// <summary>
		/// Returns the readOnlyItemRecipes_ view as it currently stands.
		/// </summary>
		public static ReadOnlyCollection<global::Master.ItemRecipe> ItemRecipes
		{
			get
			{
				return readOnlyItemRecipes_;
			}
		}
			
		/// <summary>
		/// Single-row lookup in ItemRecipeById_ by int Id. It throws on a miss unless
		/// errorIfNotFound is false, in which case it returns null.
		/// </summary>
		public static global::Master.ItemRecipe FindItemRecipeById(int key_, bool errorIfNotFound = true)
		{
			global::Master.ItemRecipe found;
			if (ItemRecipeById_.TryGetValue(key_, out found))
			{
				return found;
			}
			if (errorIfNotFound)
            {
                throw new Exception("ItemRecipe が見つかりません。 Id = " + key_);
            }
            return null;
		}
		
		/// <summary>
		/// Reports a miss through the bool result and sets found to null, without throwing.
		/// </summary>
		public static bool TryGetItemRecipeById(int key_, out global::Master.ItemRecipe found)
		{
			return ItemRecipeById_.TryGetValue(key_, out found);
		}

	}
}

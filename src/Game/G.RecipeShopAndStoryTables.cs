/*
 * Loads master-data tables from protobuf files into static lists and builds id lookups for each
 * one. Every load method fills the row list, wraps it in a read-only view and then indexes the
 * rows; the Find, TryGet and Exists methods read only those indexes, so a table's load must run
 * before its lookups. Most tables map one key to one row, but DropItemLott, ShopItem and
 * MultiStoryEnding group several rows under one id, and DropItemLott also keeps a second index by
 * id and SkillElementOnDeath. The unload methods clear the list and the view but keep the index
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Google.Protobuf;
using UnityEngine;
namespace Game
{
	public partial class G
	{
		/// <summary>
		/// Reads every "ItemRecipe" row and indexes it by Id. On a duplicate Id the error is logged
		/// first, then Dictionary.Add throws ArgumentException. That stops the load with the list
		/// and view already assigned and the index holding only the rows before the duplicate.
		/// </summary>
		static void loadItemRecipe()
		{
			ItemRecipes_ = LoadPbFiles<Master.ItemRecipe>(Master.ItemRecipe.CreateInstance, "ItemRecipe", null);
			readOnlyItemRecipes_ = ItemRecipes_.AsReadOnly();
			ItemRecipeById_ = new Dictionary<int, Master.ItemRecipe>();
			// The loop reads through the ItemRecipes property rather than the ItemRecipes_ field,
			// so it sees whatever view that property exposes.
			for (var i = 0; i < ItemRecipes.Count; ++i) {
			var row = ItemRecipes[i];
			if (ItemRecipeById_.ContainsKey(row.Id)) {
			Logger.Error("Idがかぶっています, Type=ItemRecipe, ID=" + row.Id.ToString(), "");
			}
			ItemRecipeById_.Add(row.Id, row);
			}
		}
		/// <summary>
		/// Clears only the row list and its view. ItemRecipeById_ is not reset here, so id lookups
		/// still return the old rows after an unload.
		/// </summary>
		static void unloadItemRecipe()
		{
			ItemRecipes_ = null;
			readOnlyItemRecipes_ = null;
		}
		/// <summary>
		/// Returns the view made in loadRecipeProposeMessage. It is null before that load and again
		/// after unloadRecipeProposeMessage.
		/// </summary>
		public static ReadOnlyCollection<Master.RecipeProposeMessage> RecipeProposeMessages
		{
			get {
				return readOnlyRecipeProposeMessages_;
			}
		}
		/// <summary>
		/// DebuggerNonUserCode makes the debugger step over this lookup. It throws on a miss unless
		/// errorIfNotFound is false, in which case it returns null. For example, an unknown id 42
		/// throws with that id in the message.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.RecipeProposeMessage FindRecipeProposeMessageById(int key_, bool errorIfNotFound = true)
		{
			Master.RecipeProposeMessage row_;
			if (RecipeProposeMessageById_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("RecipeProposeMessage が見つかりません。 Id = " + key_.ToString());
			}
			return null;
		}
		/// <summary>
		/// Returns false and sets found to null when the id is absent, and never throws on a miss.
		/// Use it when absence is an expected case rather than a data error.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetRecipeProposeMessageById(int key_, out Master.RecipeProposeMessage found)
		{
			return RecipeProposeMessageById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Indexes each RecipeProposeMessage row by its int Id. A duplicate is logged and then
		/// makes Dictionary.Add throw.
		/// </summary>
		static void loadRecipeProposeMessage()
		{
			RecipeProposeMessages_ = LoadPbFiles<Master.RecipeProposeMessage>(Master.RecipeProposeMessage.CreateInstance, "RecipeProposeMessage", null);
			// The view has to be assigned before the loop, because the loop reads rows through the
			// RecipeProposeMessages property, which returns this view.
			readOnlyRecipeProposeMessages_ = RecipeProposeMessages_.AsReadOnly();
			RecipeProposeMessageById_ = new Dictionary<int, Master.RecipeProposeMessage>();
			for (var i = 0; i < RecipeProposeMessages.Count; ++i) {
			var row = RecipeProposeMessages[i];
			if (RecipeProposeMessageById_.ContainsKey(row.Id)) {
			Logger.Error("Idがかぶっています, Type=RecipeProposeMessage, ID=" + row.Id.ToString(), "");
			}
			RecipeProposeMessageById_.Add(row.Id, row);
			}
		}
		/// <summary>
		/// RecipeProposeMessageById_ survives this call, so FindRecipeProposeMessageById keeps
		/// answering from the unloaded rows.
		/// </summary>
		static void unloadRecipeProposeMessage()
		{
			RecipeProposeMessages_ = null;
			readOnlyRecipeProposeMessages_ = null;
		}
		public static ReadOnlyCollection<Master.RecipeEmote> RecipeEmotes
		{
			get {
				return readOnlyRecipeEmotes_;
			}
		}
		/// <summary>
		/// On a miss this either throws or returns null, depending on errorIfNotFound. It does the
		/// same work as TryGetRecipeEmoteById, except that it signals the miss differently.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.RecipeEmote FindRecipeEmoteById(int key_, bool errorIfNotFound = true)
		{
			Master.RecipeEmote row_;
			if (RecipeEmoteById_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("RecipeEmote が見つかりません。 Id = " + key_.ToString());
			}
			return null;
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetRecipeEmoteById(int key_, out Master.RecipeEmote found)
		{
			return RecipeEmoteById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Loads the "RecipeEmote" rows, publishes the read-only view and then indexes by Id. A
		/// repeated Id is logged before Add throws on it.
		/// </summary>
		static void loadRecipeEmote()
		{
			RecipeEmotes_ = LoadPbFiles<Master.RecipeEmote>(Master.RecipeEmote.CreateInstance, "RecipeEmote", null);
			readOnlyRecipeEmotes_ = RecipeEmotes_.AsReadOnly();
			RecipeEmoteById_ = new Dictionary<int, Master.RecipeEmote>();
			for (var i = 0; i < RecipeEmotes.Count; ++i) {
			var row = RecipeEmotes[i];
			if (RecipeEmoteById_.ContainsKey(row.Id)) {
			Logger.Error("Idがかぶっています, Type=RecipeEmote, ID=" + row.Id.ToString(), "");
			}
			RecipeEmoteById_.Add(row.Id, row);
			}
		}
		/// <summary>
		/// Leaves RecipeEmoteById_ populated after the list and view are cleared.
		/// </summary>
		static void unloadRecipeEmote()
		{
			RecipeEmotes_ = null;
			readOnlyRecipeEmotes_ = null;
		}
		public static ReadOnlyCollection<Master.RecipePerformance> RecipePerformances
		{
			get {
				return readOnlyRecipePerformances_;
			}
		}
		/// <summary>
		/// A hit returns the stored row object itself. A miss throws, or returns null when
		/// errorIfNotFound is false.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.RecipePerformance FindRecipePerformanceById(int key_, bool errorIfNotFound = true)
		{
			Master.RecipePerformance row_;
			if (RecipePerformanceById_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("RecipePerformance が見つかりません。 Id = " + key_.ToString());
			}
			return null;
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetRecipePerformanceById(int key_, out Master.RecipePerformance found)
		{
			return RecipePerformanceById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Loads the RecipePerformance table. The view is assigned before the index is built
		/// because the loop iterates the RecipePerformances property. A duplicate Id is logged and
		/// then throws from Add.
		/// </summary>
		static void loadRecipePerformance()
		{
			RecipePerformances_ = LoadPbFiles<Master.RecipePerformance>(Master.RecipePerformance.CreateInstance, "RecipePerformance", null);
			readOnlyRecipePerformances_ = RecipePerformances_.AsReadOnly();
			RecipePerformanceById_ = new Dictionary<int, Master.RecipePerformance>();
			for (var i = 0; i < RecipePerformances.Count; ++i) {
			var row = RecipePerformances[i];
			if (RecipePerformanceById_.ContainsKey(row.Id)) {
			Logger.Error("Idがかぶっています, Type=RecipePerformance, ID=" + row.Id.ToString(), "");
			}
			RecipePerformanceById_.Add(row.Id, row);
			}
		}
		/// <summary>
		/// The id index is kept, so lookups still resolve after this clears the list and view.
		/// </summary>
		static void unloadRecipePerformance()
		{
			RecipePerformances_ = null;
			readOnlyRecipePerformances_ = null;
		}
		public static ReadOnlyCollection<Master.DropItemSet> DropItemSets
		{
			get {
				return readOnlyDropItemSets_;
			}
		}
		/// <summary>
		/// One row per id. With errorIfNotFound false, an unknown id yields null instead of an
		/// exception.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.DropItemSet FindDropItemSetById(int key_, bool errorIfNotFound = true)
		{
			Master.DropItemSet row_;
			if (DropItemSetById_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("DropItemSet が見つかりません。 Id = " + key_.ToString());
			}
			return null;
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetDropItemSetById(int key_, out Master.DropItemSet found)
		{
			return DropItemSetById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Builds the one-row-per-Id index for DropItemSet. The first duplicate logs an error and
		/// then aborts the load through Dictionary.Add.
		/// </summary>
		static void loadDropItemSet()
		{
			DropItemSets_ = LoadPbFiles<Master.DropItemSet>(Master.DropItemSet.CreateInstance, "DropItemSet", null);
			readOnlyDropItemSets_ = DropItemSets_.AsReadOnly();
			DropItemSetById_ = new Dictionary<int, Master.DropItemSet>();
			for (var i = 0; i < DropItemSets.Count; ++i) {
			var row = DropItemSets[i];
			if (DropItemSetById_.ContainsKey(row.Id)) {
			Logger.Error("Idがかぶっています, Type=DropItemSet, ID=" + row.Id.ToString(), "");
			}
			DropItemSetById_.Add(row.Id, row);
			}
		}
		/// <summary>
		/// Only the list and view are released; DropItemSetById_ still holds the rows.
		/// </summary>
		static void unloadDropItemSet()
		{
			DropItemSets_ = null;
			readOnlyDropItemSets_ = null;
		}
		public static ReadOnlyCollection<Master.DropItemLott> DropItemLotts
		{
			get {
				return readOnlyDropItemLotts_;
			}
		}
		/// <summary>
		/// Returns the list of every row sharing the id, in file order. On a hit the caller
		/// receives the stored list itself, so adding to or removing from it changes the index.
		/// With errorIfNotFound false, a miss returns a new empty list on each call rather than
		/// null.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public List<Master.DropItemLott> FindDropItemLottById(int key_, bool errorIfNotFound = true)
		{
			List<Master.DropItemLott> row_;
			if (DropItemLottById_.TryGetValue(key_, out row_)) return row_;
			if (errorIfNotFound) { 
				throw new Exception("DropItemLott が見つかりません。 Id = " + key_.ToString());
			}
			return new List<Master.DropItemLott>();
		}
		/// <summary>
		/// found receives the shared stored list, or null when the id has no rows.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetDropItemLottById(int key_, out List<Master.DropItemLott> found)
		{
			return DropItemLottById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Looks up in two steps: first the id, then SkillElementOnDeath within that id. A miss at
		/// either step leads to the same throw, or to a null return when errorIfNotFound is false.
		/// For example, id 7 with no Water row fails even if id 7 has Fire rows.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.DropItemLott FindDropItemLottByIdAndSkillElementOnDeath(int id, Game.SkillElement key, bool errorIfNotFound = true)
		{
			Dictionary<Game.SkillElement, Master.DropItemLott> dictionary_;
			if (DropItemLottByIdAndKey_.TryGetValue(id, out dictionary_)) {
				Master.DropItemLott found_;
				if (dictionary_.TryGetValue(key, out found_)) {
					return found_;
				}
			}
			if (errorIfNotFound) { 
				throw new Exception("DropItemLott が見つかりません。 Id = " + id.ToString() + " SkillElementOnDeath = " + key.ToString());
			}
			return null;
		}
		/// <summary>
		/// If the id is missing, found is set to null explicitly. If the id exists but the element
		/// does not, the inner TryGetValue sets found to null and returns false.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetDropItemLottByIdAndSkillElementOnDeath(int id, Game.SkillElement key, out Master.DropItemLott found)
		{
			Dictionary<Game.SkillElement, Master.DropItemLott> dictionary_;
			if(DropItemLottByIdAndKey_.TryGetValue(id, out dictionary_)) {
				return dictionary_.TryGetValue(key, out found);
			}
			found = null;
			return false;
		}
		/// <summary>
		/// Builds two indexes over the same rows, and duplicate ids are allowed in both. For
		/// example, rows (5, Fire, A), (5, Fire, B), (5, Water, C) give the list [A, B, C] for id
		/// 5. The same rows give the pair map {Fire: B, Water: C}, because the indexer assignment
		/// lets the later Fire row replace A without any log.
		/// </summary>
		static void loadDropItemLott()
		{
			DropItemLotts_ = LoadPbFiles<Master.DropItemLott>(Master.DropItemLott.CreateInstance, "DropItemLott", null);
			readOnlyDropItemLotts_ = DropItemLotts_.AsReadOnly();
			DropItemLottById_ = new Dictionary<int, List<Master.DropItemLott>>();
			for (var i = 0; i < DropItemLotts.Count; ++i) {
			var row = DropItemLotts[i];
			// Despite its name, this local holds the per-id list of rows, not a dictionary.
			List<Master.DropItemLott> dictionary_;
			if (!DropItemLottById_.TryGetValue(row.Id, out dictionary_)) {
			dictionary_ = new List<Master.DropItemLott>();
			DropItemLottById_.Add(row.Id, dictionary_);
			}
			dictionary_.Add(row);
			}
			// The second pass builds the id-then-element map. Its indexer writes never throw on
			// repeats, unlike the Add calls in the single-row tables.
			DropItemLottByIdAndKey_ = new Dictionary<int, Dictionary<Game.SkillElement,Master.DropItemLott>>();
			for (int i = 0; i < DropItemLotts.Count; i++) {
				var row = DropItemLotts[i];
				if (!DropItemLottByIdAndKey_.ContainsKey(row.Id)) {
					DropItemLottByIdAndKey_[row.Id] = new Dictionary<Game.SkillElement, Master.DropItemLott>();
				}
				DropItemLottByIdAndKey_[row.Id][row.SkillElementOnDeath] = row;
			}
		}
		/// <summary>
		/// Both DropItemLottById_ and DropItemLottByIdAndKey_ are left intact. Only the list and
		/// view become null.
		/// </summary>
		static void unloadDropItemLott()
		{
			DropItemLotts_ = null;
			readOnlyDropItemLotts_ = null;
		}
		public static ReadOnlyCollection<Master.ShopItem> ShopItems
		{
			get {
				return readOnlyShopItems_;
			}
		}
		/// <summary>
		/// Returns every shop row registered under the id, as the shared stored list. A miss
		/// throws, or returns a fresh empty list when errorIfNotFound is false.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public List<Master.ShopItem> FindShopItemById(int key_, bool errorIfNotFound = true)
		{
			List<Master.ShopItem> row_;
			if (ShopItemById_.TryGetValue(key_, out row_)) return row_;
			if (errorIfNotFound) { 
				throw new Exception("ShopItem が見つかりません。 Id = " + key_.ToString());
			}
			return new List<Master.ShopItem>();
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetShopItemById(int key_, out List<Master.ShopItem> found)
		{
			return ShopItemById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Groups ShopItem rows by Id in file order. Repeated ids are expected here, so there is no
		/// duplicate check or log.
		/// </summary>
		static void loadShopItem()
		{
			ShopItems_ = LoadPbFiles<Master.ShopItem>(Master.ShopItem.CreateInstance, "ShopItem", null);
			readOnlyShopItems_ = ShopItems_.AsReadOnly();
			ShopItemById_ = new Dictionary<int, List<Master.ShopItem>>();
			for (var i = 0; i < ShopItems.Count; ++i) {
			var row = ShopItems[i];
			List<Master.ShopItem> dictionary_;
			if (!ShopItemById_.TryGetValue(row.Id, out dictionary_)) {
			dictionary_ = new List<Master.ShopItem>();
			ShopItemById_.Add(row.Id, dictionary_);
			}
			dictionary_.Add(row);
			}
		}
		/// <summary>
		/// ShopItemById_ keeps its grouped lists after this clears the flat list and view.
		/// </summary>
		static void unloadShopItem()
		{
			ShopItems_ = null;
			readOnlyShopItems_ = null;
		}
		public static ReadOnlyCollection<Master.ShopLott> ShopLotts
		{
			get {
				return readOnlyShopLotts_;
			}
		}
		/// <summary>
		/// One row per id. A miss returns null only when errorIfNotFound is false.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.ShopLott FindShopLottById(int key_, bool errorIfNotFound = true)
		{
			Master.ShopLott row_;
			if (ShopLottById_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("ShopLott が見つかりません。 Id = " + key_.ToString());
			}
			return null;
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetShopLottById(int key_, out Master.ShopLott found)
		{
			return ShopLottById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Loads the ShopLott rows and indexes them one per Id. A duplicate Id is logged and then
		/// throws from Dictionary.Add, ending the load part way.
		/// </summary>
		static void loadShopLott()
		{
			ShopLotts_ = LoadPbFiles<Master.ShopLott>(Master.ShopLott.CreateInstance, "ShopLott", null);
			readOnlyShopLotts_ = ShopLotts_.AsReadOnly();
			ShopLottById_ = new Dictionary<int, Master.ShopLott>();
			for (var i = 0; i < ShopLotts.Count; ++i) {
			var row = ShopLotts[i];
			if (ShopLottById_.ContainsKey(row.Id)) {
			Logger.Error("Idがかぶっています, Type=ShopLott, ID=" + row.Id.ToString(), "");
			}
			ShopLottById_.Add(row.Id, row);
			}
		}
		/// <summary>
		/// Leaves ShopLottById_ as it is.
		/// </summary>
		static void unloadShopLott()
		{
			ShopLotts_ = null;
			readOnlyShopLotts_ = null;
		}
		/// <summary>
		/// The members say Status but hold StatusTemplate rows, which loadStatus reads from the
		/// "StatusTemplate" files.
		/// </summary>
		public static ReadOnlyCollection<Master.StatusTemplate> Statuses
		{
			get {
				return readOnlyStatuses_;
			}
		}
		/// <summary>
		/// The key is a string compared exactly and case-sensitively, because StatusById_ uses the
		/// default string comparer. A null key makes the dictionary throw ArgumentNullException
		/// before errorIfNotFound is checked.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.StatusTemplate FindStatusById(string key_, bool errorIfNotFound = true)
		{
			Master.StatusTemplate row_;
			if (StatusById_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("Status が見つかりません。 Id = " + key_);
			}
			return null;
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetStatusById(string key_, out Master.StatusTemplate found)
		{
			return StatusById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Tests presence only, with no row returned and no exception on a miss.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool ExistsStatusById(string key_)
		{
			return StatusById_.ContainsKey(key_);
		}
		/// <summary>
		/// Indexes StatusTemplate rows by their string Id. A row whose Id is null makes ContainsKey
		/// throw ArgumentNullException, and a duplicate Id is logged and then throws from Add.
		/// </summary>
		static void loadStatus()
		{
			Statuses_ = LoadPbFiles<Master.StatusTemplate>(Master.StatusTemplate.CreateInstance, "StatusTemplate", null);
			readOnlyStatuses_ = Statuses_.AsReadOnly();
			StatusById_ = new Dictionary<string, Master.StatusTemplate>();
			for (var i = 0; i < Statuses.Count; ++i) {
			var row = Statuses[i];
			if (StatusById_.ContainsKey(row.Id)) {
			Logger.Error("Idがかぶっています, Type=StatusTemplate, ID=" + row.Id, "");
			}
			StatusById_.Add(row.Id, row);
			}
		}
		/// <summary>
		/// StatusById_ still answers Find, TryGet and Exists calls after this runs.
		/// </summary>
		static void unloadStatus()
		{
			Statuses_ = null;
			readOnlyStatuses_ = null;
		}
		public static ReadOnlyCollection<Master.UiSetting> UiSettings
		{
			get {
				return readOnlyUiSettings_;
			}
		}
		/// <summary>
		/// Exact, case-sensitive string match. With errorIfNotFound false, a miss returns null.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.UiSetting FindUiSettingById(string key_, bool errorIfNotFound = true)
		{
			Master.UiSetting row_;
			if (UiSettingById_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("UiSetting が見つかりません。 Id = " + key_);
			}
			return null;
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetUiSettingById(string key_, out Master.UiSetting found)
		{
			return UiSettingById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Loads UiSetting rows and indexes them by string Id. As with the other one-row tables, a
		/// repeated Id is logged before Dictionary.Add throws.
		/// </summary>
		static void loadUiSetting()
		{
			UiSettings_ = LoadPbFiles<Master.UiSetting>(Master.UiSetting.CreateInstance, "UiSetting", null);
			readOnlyUiSettings_ = UiSettings_.AsReadOnly();
			UiSettingById_ = new Dictionary<string, Master.UiSetting>();
			for (var i = 0; i < UiSettings.Count; ++i) {
			var row = UiSettings[i];
			if (UiSettingById_.ContainsKey(row.Id)) {
			Logger.Error("Idがかぶっています, Type=UiSetting, ID=" + row.Id, "");
			}
			UiSettingById_.Add(row.Id, row);
			}
		}
		/// <summary>
		/// The UiSettingById_ index is not cleared.
		/// </summary>
		static void unloadUiSetting()
		{
			UiSettings_ = null;
			readOnlyUiSettings_ = null;
		}
		public static ReadOnlyCollection<Master.Emoticon> Emoticons
		{
			get {
				return readOnlyEmoticons_;
			}
		}
		/// <summary>
		/// Lookup by exact string id. It throws on a miss unless errorIfNotFound is false.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.Emoticon FindEmoticonById(string key_, bool errorIfNotFound = true)
		{
			Master.Emoticon row_;
			if (EmoticonById_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("Emoticon が見つかりません。 Id = " + key_);
			}
			return null;
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetEmoticonById(string key_, out Master.Emoticon found)
		{
			return EmoticonById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// A plain presence check on the Emoticon index. It never throws for a missing id.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool ExistsEmoticonById(string key_)
		{
			return EmoticonById_.ContainsKey(key_);
		}
		/// <summary>
		/// Builds EmoticonById_ one row per string Id. The view is set first because the loop reads
		/// rows through the Emoticons property.
		/// </summary>
		static void loadEmoticon()
		{
			Emoticons_ = LoadPbFiles<Master.Emoticon>(Master.Emoticon.CreateInstance, "Emoticon", null);
			readOnlyEmoticons_ = Emoticons_.AsReadOnly();
			EmoticonById_ = new Dictionary<string, Master.Emoticon>();
			for (var i = 0; i < Emoticons.Count; ++i) {
			var row = Emoticons[i];
			if (EmoticonById_.ContainsKey(row.Id)) {
			Logger.Error("Idがかぶっています, Type=Emoticon, ID=" + row.Id, "");
			}
			EmoticonById_.Add(row.Id, row);
			}
		}
		/// <summary>
		/// The Emoticon index is left in place.
		/// </summary>
		static void unloadEmoticon()
		{
			Emoticons_ = null;
			readOnlyEmoticons_ = null;
		}
		public static ReadOnlyCollection<Master.CollaboInfo> CollaboInfos
		{
			get {
				return readOnlyCollaboInfos_;
			}
		}
		/// <summary>
		/// This table is keyed by CollaboKey rather than by Id, so the exception message names
		/// CollaboKey.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.CollaboInfo FindCollaboInfoByCollaboKey(string key_, bool errorIfNotFound = true)
		{
			Master.CollaboInfo row_;
			if (CollaboInfoByCollaboKey_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("CollaboInfo が見つかりません。 CollaboKey = " + key_);
			}
			return null;
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetCollaboInfoByCollaboKey(string key_, out Master.CollaboInfo found)
		{
			return CollaboInfoByCollaboKey_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Indexes CollaboInfo rows by CollaboKey. The duplicate log labels the key as ID, but the
		/// value shown is the CollaboKey. After logging, Dictionary.Add throws on the repeated key.
		/// </summary>
		static void loadCollaboInfo()
		{
			CollaboInfos_ = LoadPbFiles<Master.CollaboInfo>(Master.CollaboInfo.CreateInstance, "CollaboInfo", null);
			readOnlyCollaboInfos_ = CollaboInfos_.AsReadOnly();
			CollaboInfoByCollaboKey_ = new Dictionary<string, Master.CollaboInfo>();
			for (var i = 0; i < CollaboInfos.Count; ++i) {
			var row = CollaboInfos[i];
			if (CollaboInfoByCollaboKey_.ContainsKey(row.CollaboKey)) {
			Logger.Error("CollaboKeyがかぶっています, Type=CollaboInfo, ID=" + row.CollaboKey, "");
			}
			CollaboInfoByCollaboKey_.Add(row.CollaboKey, row);
			}
		}
		/// <summary>
		/// CollaboInfoByCollaboKey_ keeps the rows after this runs.
		/// </summary>
		static void unloadCollaboInfo()
		{
			CollaboInfos_ = null;
			readOnlyCollaboInfos_ = null;
		}
		public static ReadOnlyCollection<Master.StoryInfo> StoryInfos
		{
			get {
				return readOnlyStoryInfos_;
			}
		}
		/// <summary>
		/// String-keyed lookup with an exact match. With errorIfNotFound false, a miss returns
		/// null.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.StoryInfo FindStoryInfoById(string key_, bool errorIfNotFound = true)
		{
			Master.StoryInfo row_;
			if (StoryInfoById_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("StoryInfo が見つかりません。 Id = " + key_);
			}
			return null;
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetStoryInfoById(string key_, out Master.StoryInfo found)
		{
			return StoryInfoById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Loads StoryInfo rows and indexes them one per string Id. A duplicate is logged and then
		/// aborts the load through Add.
		/// </summary>
		static void loadStoryInfo()
		{
			StoryInfos_ = LoadPbFiles<Master.StoryInfo>(Master.StoryInfo.CreateInstance, "StoryInfo", null);
			readOnlyStoryInfos_ = StoryInfos_.AsReadOnly();
			StoryInfoById_ = new Dictionary<string, Master.StoryInfo>();
			for (var i = 0; i < StoryInfos.Count; ++i) {
			var row = StoryInfos[i];
			if (StoryInfoById_.ContainsKey(row.Id)) {
			Logger.Error("Idがかぶっています, Type=StoryInfo, ID=" + row.Id, "");
			}
			StoryInfoById_.Add(row.Id, row);
			}
		}
		/// <summary>
		/// StoryInfoById_ is not reset.
		/// </summary>
		static void unloadStoryInfo()
		{
			StoryInfos_ = null;
			readOnlyStoryInfos_ = null;
		}
		public static ReadOnlyCollection<Master.StoryLott> StoryLotts
		{
			get {
				return readOnlyStoryLotts_;
			}
		}
		/// <summary>
		/// StoryLott uses int ids, unlike StoryInfo, which is keyed by string.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.StoryLott FindStoryLottById(int key_, bool errorIfNotFound = true)
		{
			Master.StoryLott row_;
			if (StoryLottById_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("StoryLott が見つかりません。 Id = " + key_.ToString());
			}
			return null;
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetStoryLottById(int key_, out Master.StoryLott found)
		{
			return StoryLottById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Indexes StoryLott rows by int Id, one row each. A repeated Id is logged before
		/// Dictionary.Add throws.
		/// </summary>
		static void loadStoryLott()
		{
			StoryLotts_ = LoadPbFiles<Master.StoryLott>(Master.StoryLott.CreateInstance, "StoryLott", null);
			readOnlyStoryLotts_ = StoryLotts_.AsReadOnly();
			StoryLottById_ = new Dictionary<int, Master.StoryLott>();
			for (var i = 0; i < StoryLotts.Count; ++i) {
			var row = StoryLotts[i];
			if (StoryLottById_.ContainsKey(row.Id)) {
			Logger.Error("Idがかぶっています, Type=StoryLott, ID=" + row.Id.ToString(), "");
			}
			StoryLottById_.Add(row.Id, row);
			}
		}
		/// <summary>
		/// The id index outlives this unload.
		/// </summary>
		static void unloadStoryLott()
		{
			StoryLotts_ = null;
			readOnlyStoryLotts_ = null;
		}
		public static ReadOnlyCollection<Master.MultiStoryEnding> MultiStoryEndings
		{
			get {
				return readOnlyMultiStoryEndings_;
			}
		}
		/// <summary>
		/// Returns the stored list of endings for the id, which can hold several rows. A miss
		/// throws, or returns a new empty list when errorIfNotFound is false.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public List<Master.MultiStoryEnding> FindMultiStoryEndingById(int key_, bool errorIfNotFound = true)
		{
			List<Master.MultiStoryEnding> row_;
			if (MultiStoryEndingById_.TryGetValue(key_, out row_)) return row_;
			if (errorIfNotFound) { 
				throw new Exception("MultiStoryEnding が見つかりません。 Id = " + key_.ToString());
			}
			return new List<Master.MultiStoryEnding>();
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetMultiStoryEndingById(int key_, out List<Master.MultiStoryEnding> found)
		{
			return MultiStoryEndingById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Groups MultiStoryEnding rows by Id in file order. Repeated ids are appended to the same
		/// list rather than reported.
		/// </summary>
		static void loadMultiStoryEnding()
		{
			MultiStoryEndings_ = LoadPbFiles<Master.MultiStoryEnding>(Master.MultiStoryEnding.CreateInstance, "MultiStoryEnding", null);
			readOnlyMultiStoryEndings_ = MultiStoryEndings_.AsReadOnly();
			MultiStoryEndingById_ = new Dictionary<int, List<Master.MultiStoryEnding>>();
			for (var i = 0; i < MultiStoryEndings.Count; ++i) {
			var row = MultiStoryEndings[i];
			List<Master.MultiStoryEnding> dictionary_;
			if (!MultiStoryEndingById_.TryGetValue(row.Id, out dictionary_)) {
			dictionary_ = new List<Master.MultiStoryEnding>();
			MultiStoryEndingById_.Add(row.Id, dictionary_);
			}
			dictionary_.Add(row);
			}
		}
		/// <summary>
		/// MultiStoryEndingById_ keeps its lists after the flat list and view are cleared.
		/// </summary>
		static void unloadMultiStoryEnding()
		{
			MultiStoryEndings_ = null;
			readOnlyMultiStoryEndings_ = null;
		}
		public static ReadOnlyCollection<Master.StoryNodeInfo> StoryNodeInfos
		{
			get {
				return readOnlyStoryNodeInfos_;
			}
		}
		/// <summary>
		/// Exact, case-sensitive string lookup. With errorIfNotFound false, it returns null on a
		/// miss.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.StoryNodeInfo FindStoryNodeInfoById(string key_, bool errorIfNotFound = true)
		{
			Master.StoryNodeInfo row_;
			if (StoryNodeInfoById_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("StoryNodeInfo が見つかりません。 Id = " + key_);
			}
			return null;
		}
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetStoryNodeInfoById(string key_, out Master.StoryNodeInfo found)
		{
			return StoryNodeInfoById_.TryGetValue(key_, out found);
		}
		/// <summary>
		/// Presence test on the StoryNodeInfo index. It never throws for an absent id.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool ExistsStoryNodeInfoById(string key_)
		{
			return StoryNodeInfoById_.ContainsKey(key_);
		}
		/// <summary>
		/// Loads StoryNodeInfo rows and indexes them by string Id. A duplicate Id is logged and
		/// then makes Dictionary.Add throw.
		/// </summary>
		static void loadStoryNodeInfo()
		{
			StoryNodeInfos_ = LoadPbFiles<Master.StoryNodeInfo>(Master.StoryNodeInfo.CreateInstance, "StoryNodeInfo", null);
			readOnlyStoryNodeInfos_ = StoryNodeInfos_.AsReadOnly();
			StoryNodeInfoById_ = new Dictionary<string, Master.StoryNodeInfo>();
			for (var i = 0; i < StoryNodeInfos.Count; ++i) {
			var row = StoryNodeInfos[i];
			if (StoryNodeInfoById_.ContainsKey(row.Id)) {
			Logger.Error("Idがかぶっています, Type=StoryNodeInfo, ID=" + row.Id, "");
			}
			StoryNodeInfoById_.Add(row.Id, row);
			}
		}
		/// <summary>
		/// StoryNodeInfoById_ is kept, so lookups still succeed after this runs.
		/// </summary>
		static void unloadStoryNodeInfo()
		{
			StoryNodeInfos_ = null;
			readOnlyStoryNodeInfos_ = null;
		}
		public static ReadOnlyCollection<Master.ActorInfo> ActorInfos
		{
			get {
				return readOnlyActorInfos_;
			}
		}
		/// <summary>
		/// Looks up an actor by ActorKey rather than by Id. A miss throws unless errorIfNotFound is
		/// false, in which case it returns null.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public Master.ActorInfo FindActorInfoByActorKey(string key_, bool errorIfNotFound = true)
		{
			Master.ActorInfo row_;
			if (ActorInfoByActorKey_.TryGetValue(key_, out row_)) return row_;

			if (errorIfNotFound) { 
				throw new Exception("ActorInfo が見つかりません。 ActorKey = " + key_);
			}
			return null;
		}
		/// <summary>
		/// Returns false with found null when the ActorKey is absent, and never throws on a miss.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		static public bool TryGetActorInfoByActorKey(string key_, out Master.ActorInfo found)
		{
			return ActorInfoByActorKey_.TryGetValue(key_, out found);
		}
	}
}

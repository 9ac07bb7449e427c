/*
 * Loads the cooking-related master tables from protobuf files and serves lookups over them,
 * alongside the shared startup loader, actor registration helpers and message resolution.
 * LoadPbFiles is the common reader: it finds files whose names end in "_<type>.pb" on the file
 * system given to Init and parses every record into one list. Each load method stores that list,
 * wraps it read-only and builds an index dictionary, which the Find and TryGet methods read.
 * LoadAll runs every table's loader in a fixed order and ends with loadOther, which runs the
 * AfterLoad hooks once all tables exist. Init must run before LoadAll, because file discovery is
 * cached in filenameDict_.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Google.ProtocolBuffers;
using System.Linq;
using System;
using Master;
using System.Text.RegularExpressions;
using System.Numerics;
using EasingFunction;
using UnityEngine.Sprites;
using UnityEngine.Profiling;
namespace Game
{
	// 定数
	public partial class G
	{

		/// <summary>
		/// These return the read-only wrappers built by the matching load method, so they are null
		/// until LoadAll has run and again after UnloadAll.
		/// </summary>
		public static ReadOnlyCollection<CookingElement> CookingElements => readOnlyCookingElements_;
		public static ReadOnlyCollection<DishRecipe> DishRecipes => readOnlyDishRecipes_;
		public static ReadOnlyCollection<CookingSpeech> CookingSpeeches => readOnlyCookingSpeeches_;
		public static ReadOnlyCollection<DishSpecialSpeech> DishSpecialSpeeches => readOnlyDishSpecialSpeeches_;
		public static ReadOnlyCollection<CookingStatusRiseRate> CookingStatusRiseRates => readOnlyCookingStatusRiseRates_;
		public static ReadOnlyCollection<InitialNutrition> InitialNutritions => readOnlyInitialNutritions_;

		/// <summary>
		/// Builds the string-keyed index for key binding icons in file order; a repeated Id is
		/// logged and then rejected by Dictionary.Add, which throws, so loading stops at the first
		/// duplicate.
		/// </summary>
		private static void loadKeyBindingIcon()
		{
			KeyBindingIcons_ = LoadPbFiles(KeyBindingIcon.CreateInstance, "KeyBindingIcon");
			readOnlyKeyBindingIcons_ = KeyBindingIcons_.AsReadOnly();
			// A fresh dictionary on every load means a reload drops entries from the previous one
			// instead of merging with them.
			KeyBindingIconById_ = new Dictionary<string, KeyBindingIcon>();
			for (int i = 0, n = KeyBindingIcons.Count; i < n; i++)
			{
				var item = KeyBindingIcons[i];
				// The error log comes first so the duplicate Id is recorded before the Add below
				// throws ArgumentException for the same key.
				if (KeyBindingIconById_.ContainsKey(item.Id))
					Logger.Error("Idがかぶっています, Type=KeyBindingIcon, ID=" + item.Id);
				KeyBindingIconById_.Add(item.Id, item);
			}

		}
		/// <summary>
		/// Only the list and its wrapper are set to null here; the Id dictionary is not touched.
		/// </summary>
		private static void unloadKeyBindingIcon()
		{
			KeyBindingIcons_ = null;
			readOnlyKeyBindingIcons_ = null;
		}

		/// <summary>
		/// 料理要素マスタ、Idから検索
		/// </summary>
		/// <param name="key_">
		/// 料理要素マスタId
		/// </param>
		/// <param name="errorIfNotFound">
		/// 対応する料理要素マスタがない場合にアプリ側エラーを出すかどうか
		/// </param>
		[System.Diagnostics.DebuggerNonUserCode]
		public static CookingElement FindCookingElementById(int key_, bool errorIfNotFound = true)
		{
			// Returns the single element stored for this Id; uniqueness is enforced in
			// loadCookingElement.
			if (CookingElementById_.TryGetValue(key_, out var val))
				return val;
			else
			{
				// With errorIfNotFound left at its default of true, a missing Id throws; passing
				// false makes it return null, so the caller must check for null.
				if (errorIfNotFound)
					throw new Exception("CookingElement が見つかりません。 Id = " + key_);
				return null;
			}
		}

		/// <summary>
		/// 料理要素マスタ、Idから検索
		/// </summary>
		/// <param name="key_">
		/// 料理要素マスタId
		/// </param>
		/// <param name="found">
		/// 戻り値
		/// </param>
		/// <returns>
		/// 対応する料理要素マスタが存在していたらtrue
		/// </returns>
		[System.Diagnostics.DebuggerNonUserCode]
		public static bool TryGetCookingElementById(int key_, out CookingElement found)
		{
			// Works like the Find method but never throws, and found is null when it returns
			// false.
			return CookingElementById_.TryGetValue(key_, out found);
		}



		/// <summary>
		/// Same pattern as loadKeyBindingIcon, but keyed by an int Id: an Id that appears twice is
		/// logged and then makes Add throw.
		/// </summary>
		private static void loadCookingElement()
		{

			CookingElements_ = LoadPbFiles(CookingElement.CreateInstance, "CookingElement");
			readOnlyCookingElements_ = CookingElements_.AsReadOnly();
			// The dictionary is built from CookingElements, the read-only view set on the line
			// above, so that assignment has to happen first.
			CookingElementById_ = new Dictionary<int, CookingElement>();

			for (int i = 0, n = CookingElements.Count; i < n; i++)
			{
				var item = CookingElements[i];
				if (CookingElementById_.ContainsKey(item.Id))
					Logger.Error("Idがかぶっています, Type=CookingElement, ID=" + item.Id);
				CookingElementById_.Add(item.Id, item);
			}

		}

		private static void unloadCookingElement()
		{
			CookingElements_ = null;
			readOnlyCookingElements_ = null;
		}

		/// <summary>
		/// 料理レシピマスタ、MainIngredientIdから検索
		/// </summary>
		/// <param name="key_">
		/// 料理レシピマスタMainIngredientId
		/// </param>
		/// <param name="errorIfNotFound">
		/// 対応する料理レシピマスタがない場合にアプリ側エラーを出すかどうか
		/// </param>
		[System.Diagnostics.DebuggerNonUserCode]
		public static List<DishRecipe> FindDishRecipeByMainIngredientId(int key_, bool errorIfNotFound = true)
		{
			// Returns the live list held in the index, so anything the caller adds to or removes
			// from it changes what later lookups see.
			if (DishRecipeByMainIngredientId_.TryGetValue(key_, out var val))
				return val;
			else
			{
				if (errorIfNotFound)
					throw new Exception("DishRecipe が見つかりません。 MainIngredientId = " + key_);
				// With errorIfNotFound false the result is a new empty list rather than null, so
				// callers can iterate it directly; it is not stored in the index.
				return new List<DishRecipe>();
			}
		}

		/// <summary>
		/// 料理レシピマスタ、MainIngredientIdから検索
		/// </summary>
		/// <param name="key_">
		/// 料理レシピマスタMainIngredientId
		/// </param>
		/// <param name="found">
		/// 戻り値
		/// </param>
		/// <returns>
		/// 対応する料理レシピマスタが存在していたらtrue
		/// </returns>
		[System.Diagnostics.DebuggerNonUserCode]
		public static bool TryGetDishRecipeByMainIngredientId(int key_, out List<DishRecipe> found)
		{
			// Unlike FindDishRecipeByMainIngredientId, found is null on a miss rather than an
			// empty list.
			return DishRecipeByMainIngredientId_.TryGetValue(key_, out found);
		}



		/// <summary>
		/// Groups recipes by MainIngredientId, so sharing a key is allowed and nothing is logged.
		/// Example: recipes with MainIngredientId 5, 7, 5 in that order give key 5 → [first, third]
		/// and key 7 → [second].
		/// </summary>
		private static void loadDishRecipe()
		{

			DishRecipes_ = LoadPbFiles(DishRecipe.CreateInstance, "DishRecipe");
			readOnlyDishRecipes_ = DishRecipes_.AsReadOnly();
			DishRecipeByMainIngredientId_ = new Dictionary<int, List<DishRecipe>>();

			for (int i = 0, n = DishRecipes.Count; i < n; i++)
			{
				var item = DishRecipes[i];
				// The first recipe seen for a key creates its list and registers it; later recipes
				// with that key append to the same list, so file order is kept within each key.
				if (!DishRecipeByMainIngredientId_.TryGetValue(item.MainIngredientId, out var itemList))
				{
					itemList = new List<DishRecipe>();
					DishRecipeByMainIngredientId_.Add(item.MainIngredientId, itemList);
				}
				itemList.Add(item);
			}

		}

		private static void unloadDishRecipe()
		{
			DishRecipes_ = null;
			readOnlyDishRecipes_ = null;
		}

		/// <summary>
		/// 調理時セリフマスタ、Idから検索
		/// </summary>
		/// <param name="key_">
		/// 調理時セリフマスタId
		/// </param>
		/// <param name="errorIfNotFound">
		/// 対応する調理時セリフマスタがない場合にアプリ側エラーを出すかどうか
		/// </param>
		[System.Diagnostics.DebuggerNonUserCode]
		public static List<CookingSpeech> FindCookingSpeechById(int key_, bool errorIfNotFound = true)
		{
			// Ids in this table are not unique: each Id maps to every speech row that carries it,
			// in load order.
			if (CookingSpeechById_.TryGetValue(key_, out var val))
				return val;
			else
			{
				if (errorIfNotFound)
					throw new Exception("CookingSpeech が見つかりません。 Id = " + key_);
				return new List<CookingSpeech>();
			}
		}

		/// <summary>
		/// 調理時セリフマスタ、Idから検索
		/// </summary>
		/// <param name="key_">
		/// 調理時セリフマスタId
		/// </param>
		/// <param name="found">
		/// 戻り値
		/// </param>
		/// <returns>
		/// 対応する調理時セリフマスタが存在していたらtrue
		/// </returns>
		[System.Diagnostics.DebuggerNonUserCode]
		public static bool TryGetCookingSpeechById(int key_, out List<CookingSpeech> found)
		{
			return CookingSpeechById_.TryGetValue(key_, out found);
		}



		/// <summary>
		/// Groups speech rows by Id in the same way loadDishRecipe groups recipes by
		/// MainIngredientId, so repeated Ids are expected and not logged.
		/// </summary>
		private static void loadCookingSpeech()
		{

			CookingSpeeches_ = LoadPbFiles(CookingSpeech.CreateInstance, "CookingSpeech");
			readOnlyCookingSpeeches_ = CookingSpeeches_.AsReadOnly();
			CookingSpeechById_ = new Dictionary<int, List<CookingSpeech>>();

			for (int i = 0, n = CookingSpeeches.Count; i < n; i++)
			{
				var item = CookingSpeeches[i];
				if (!CookingSpeechById_.TryGetValue(item.Id, out var itemList))
				{
					itemList = new List<CookingSpeech>();
					CookingSpeechById_.Add(item.Id, itemList);
				}
				itemList.Add(item);
			}

		}

		private static void unloadCookingSpeech()
		{
			CookingSpeeches_ = null;
			readOnlyCookingSpeeches_ = null;
		}

		/// <summary>
		/// 料理特別セリフマスタ、Idから検索
		/// </summary>
		/// <param name="key_">
		/// 料理特別セリフマスタId
		/// </param>
		/// <param name="errorIfNotFound">
		/// 対応する料理特別セリフマスタがない場合にアプリ側エラーを出すかどうか
		/// </param>
		[System.Diagnostics.DebuggerNonUserCode]
		public static DishSpecialSpeech FindDishSpecialSpeechById(int key_, bool errorIfNotFound = true)
		{
			// Returns the one special speech for this Id, or null when errorIfNotFound is false
			// and the Id is absent.
			if (DishSpecialSpeechById_.TryGetValue(key_, out var val))
				return val;
			else
			{
				if (errorIfNotFound)
					throw new Exception("DishSpecialSpeech が見つかりません。 Id = " + key_);
				return null;
			}
		}

		/// <summary>
		/// 料理特別セリフマスタ、Idから検索
		/// </summary>
		/// <param name="key_">
		/// 料理特別セリフマスタId
		/// </param>
		/// <param name="found">
		/// 戻り値
		/// </param>
		/// <returns>
		/// 対応する料理特別セリフマスタが存在していたらtrue
		/// </returns>
		[System.Diagnostics.DebuggerNonUserCode]
		public static bool TryGetDishSpecialSpeechById(int key_, out DishSpecialSpeech found)
		{
			return DishSpecialSpeechById_.TryGetValue(key_, out found);
		}



		/// <summary>
		/// Unique-Id table: a duplicate Id is logged and then makes Dictionary.Add throw.
		/// </summary>
		private static void loadDishSpecialSpeech()
		{

			DishSpecialSpeeches_ = LoadPbFiles(DishSpecialSpeech.CreateInstance, "DishSpecialSpeech");
			readOnlyDishSpecialSpeeches_ = DishSpecialSpeeches_.AsReadOnly();
			DishSpecialSpeechById_ = new Dictionary<int, DishSpecialSpeech>();

			for (int i = 0, n = DishSpecialSpeeches.Count; i < n; i++)
			{
				var item = DishSpecialSpeeches[i];
				if (DishSpecialSpeechById_.ContainsKey(item.Id))
					Logger.Error("Idがかぶっています, Type=DishSpecialSpeech, ID=" + item.Id);
				DishSpecialSpeechById_.Add(item.Id, item);
			}

		}

		private static void unloadDishSpecialSpeech()
		{
			DishSpecialSpeeches_ = null;
			readOnlyDishSpecialSpeeches_ = null;
		}

		/// <summary>
		/// 調理時ステータス上昇マスタ、ApplyScopeから検索
		/// </summary>
		/// <param name="key_">
		/// 調理時ステータス上昇マスタApplyScope
		/// </param>
		/// <param name="errorIfNotFound">
		/// 対応する調理時ステータス上昇マスタがない場合にアプリ側エラーを出すかどうか
		/// </param>
		[System.Diagnostics.DebuggerNonUserCode]
		public static List<CookingStatusRiseRate> FindCookingStatusRiseRateByApplyScope(string key_, bool errorIfNotFound = true)
		{
			// The key is a string ApplyScope, compared with the dictionary's default ordinal
			// comparison, so case and whitespace must match exactly; a null key makes TryGetValue
			// throw ArgumentNullException.
			if (CookingStatusRiseRateByApplyScope_.TryGetValue(key_, out var val))
				return val;
			else
			{
				if (errorIfNotFound)
					throw new Exception("CookingStatusRiseRate が見つかりません。 ApplyScope = " + key_);
				return new List<CookingStatusRiseRate>();
			}
		}

		/// <summary>
		/// 調理時ステータス上昇マスタ、ApplyScopeから検索
		/// </summary>
		/// <param name="key_">
		/// 調理時ステータス上昇マスタApplyScope
		/// </param>
		/// <param name="found">
		/// 戻り値
		/// </param>
		/// <returns>
		/// 対応する調理時ステータス上昇マスタが存在していたらtrue
		/// </returns>
		[System.Diagnostics.DebuggerNonUserCode]
		public static bool TryGetCookingStatusRiseRateByApplyScope(string key_, out List<CookingStatusRiseRate> found)
		{
			return CookingStatusRiseRateByApplyScope_.TryGetValue(key_, out found);
		}



		/// <summary>
		/// Groups rise-rate rows by their ApplyScope string; several rows may share a scope, and
		/// each scope's list keeps file order.
		/// </summary>
		private static void loadCookingStatusRiseRate()
		{

			CookingStatusRiseRates_ = LoadPbFiles(CookingStatusRiseRate.CreateInstance, "CookingStatusRiseRate");
			readOnlyCookingStatusRiseRates_ = CookingStatusRiseRates_.AsReadOnly();
			CookingStatusRiseRateByApplyScope_ = new Dictionary<string, List<CookingStatusRiseRate>>();

			for (int i = 0, n = CookingStatusRiseRates.Count; i < n; i++)
			{
				var item = CookingStatusRiseRates[i];
				if (!CookingStatusRiseRateByApplyScope_.TryGetValue(item.ApplyScope, out var itemList))
				{
					itemList = new List<CookingStatusRiseRate>();
					CookingStatusRiseRateByApplyScope_.Add(item.ApplyScope, itemList);
				}
				itemList.Add(item);
			}

		}

		private static void unloadCookingStatusRiseRate()
		{
			CookingStatusRiseRates_ = null;
			readOnlyCookingStatusRiseRates_ = null;
		}

		/// <summary>
		/// 料理初期栄養設定マスタ、Idから検索
		/// </summary>
		/// <param name="key_">
		/// 料理初期栄養設定マスタId
		/// </param>
		/// <param name="errorIfNotFound">
		/// 対応する料理初期栄養設定マスタがない場合にアプリ側エラーを出すかどうか
		/// </param>
		[System.Diagnostics.DebuggerNonUserCode]
		public static InitialNutrition FindInitialNutritionById(int key_, bool errorIfNotFound = true)
		{
			// Returns the single initial nutrition row for the Id; a miss throws by default or
			// returns null when errorIfNotFound is false.
			if (InitialNutritionById_.TryGetValue(key_, out var val))
				return val;
			else
			{
				if (errorIfNotFound)
					throw new Exception("InitialNutrition が見つかりません。 Id = " + key_);
				return null;
			}
		}

		/// <summary>
		/// 料理初期栄養設定マスタ、Idから検索
		/// </summary>
		/// <param name="key_">
		/// 料理初期栄養設定マスタId
		/// </param>
		/// <param name="found">
		/// 戻り値
		/// </param>
		/// <returns>
		/// 対応する料理初期栄養設定マスタが存在していたらtrue
		/// </returns>
		[System.Diagnostics.DebuggerNonUserCode]
		public static bool TryGetInitialNutritionById(int key_, out InitialNutrition found)
		{
			return InitialNutritionById_.TryGetValue(key_, out found);
		}



		/// <summary>
		/// Unique-Id table built like loadCookingElement; a repeated Id is logged and then stops
		/// loading when Add throws.
		/// </summary>
		private static void loadInitialNutrition()
		{

			InitialNutritions_ = LoadPbFiles(InitialNutrition.CreateInstance, "InitialNutrition");
			readOnlyInitialNutritions_ = InitialNutritions_.AsReadOnly();
			InitialNutritionById_ = new Dictionary<int, InitialNutrition>();

			for (int i = 0, n = InitialNutritions.Count; i < n; i++)
			{
				var item = InitialNutritions[i];
				if (InitialNutritionById_.ContainsKey(item.Id))
					Logger.Error("Idがかぶっています, Type=InitialNutrition, ID=" + item.Id);
				InitialNutritionById_.Add(item.Id, item);
			}

		}

		private static void unloadInitialNutrition()
		{
			InitialNutritions_ = null;
			readOnlyInitialNutritions_ = null;
		}

		/// <summary>
		/// 起動時に全て読み込む。
		/// </summary>
		public static void LoadAll()
		{
			// Loaders run one after another in this order, and a throw from any of them, such as a
			// duplicate Id, leaves the later tables unloaded.
			loadDebugMenuInfo();
			loadI18nMessage();
			loadFigure();
			loadFigureReaction();
			loadFigureInventory();
			loadFigureSkillInfo();
			loadFigureDefaultStatsSetting();
			loadFigureSearchInfo();
			loadFigureHitbackInfo();
			loadFigureBodyPartsInfo();
			loadFigureInteractionInfo();
			loadFigureEnemyRelation();
			loadFigurePlanInfo();
			loadFigureAvatar();
			loadInteractionInfo();
			loadStatGrowthTable();
			loadCasualTalkMessage();
			loadItem();
			loadEquipmentParam();
			loadSkillTreeNode();
			loadFigureExclusiveItem();
			loadItemRecipe();
			loadRecipeProposeMessage();
			loadRecipeEmote();
			loadRecipePerformance();
			loadDropItemSet();
			loadDropItemLott();
			loadShopItem();
			loadShopLott();
			loadStatus();
			loadUiSetting();
			loadEmoticon();
			loadCollaboInfo();
			loadStoryInfo();
			loadStoryLott();
			loadMultiStoryEnding();
			loadStoryNodeInfo();
			loadActorInfo();
			loadScenarioInfo();
			loadKeyAmountDatabaseTemplate();
			loadAnimMoveSpeed();
			loadPlanTask();
			loadEffectPreset();
			loadActionSkill();
			loadCombatAction();
			loadPartyPlanInfo();
			loadScopePattern();
			loadInputKeyMapping();
			loadInputKeyBinding();
			loadInputMapDefaultLayer();
			loadAiReservedActionSet();
			loadMapTemplate();
			loadMapCustomPreset();
			loadMapStage();
			loadMetaMap();
			loadAreaSet();
			loadAttachRoom();
			loadMapArea();
			loadMapTmx();
			loadMapEventInfo();
			loadMapEnemy();
			loadShortEventInfo();
			loadCutinEvent();
			loadGameNotification();
			loadAiThinking();
			loadFigureDebug();
			loadAnimationBlendTreeParam();
			loadEffectCharacterAnimation();
			loadEffectAnimation();
			loadEffectAdditionalGround();
			loadEffectAdditionalParticle();
			// The cooking tables defined above load here, after the other tables in this list.
			loadKeyBindingIcon();
			loadCookingElement();
			loadDishRecipe();
			loadCookingSpeech();
			loadDishSpecialSpeech();
			loadCookingStatusRiseRate();
			loadInitialNutrition();
			loadActionConfig();
			loadCookingSystemConfig();
			loadEffectConfig();
			loadFigureConfig();
			loadInputConfig();
			loadInventory();
			loadLockTargetConfig();
			loadMapConfig();
			loadPlayerConfig();
			loadSound();
			loadSpecialItemMessageConfig();
			loadWorld();
			// loadOther must stay last, because it runs afterLoaded, whose hooks are only meant to
			// run once every table above has been loaded.
			loadOther();
		}

		public static void UnloadAll()
		{
			// Calls each table's unload in the same order that LoadAll loads them.
			unloadDebugMenuInfo();
			unloadI18nMessage();
			unloadFigure();
			unloadFigureReaction();
			unloadFigureInventory();
			unloadFigureSkillInfo();
			unloadFigureDefaultStatsSetting();
			unloadFigureSearchInfo();
			unloadFigureHitbackInfo();
			unloadFigureBodyPartsInfo();
			unloadFigureInteractionInfo();
			unloadFigureEnemyRelation();
			unloadFigurePlanInfo();
			unloadFigureAvatar();
			unloadInteractionInfo();
			unloadStatGrowthTable();
			unloadCasualTalkMessage();
			unloadItem();
			unloadEquipmentParam();
			unloadSkillTreeNode();
			unloadFigureExclusiveItem();
			unloadItemRecipe();
			unloadRecipeProposeMessage();
			unloadRecipeEmote();
			unloadRecipePerformance();
			unloadDropItemSet();
			unloadDropItemLott();
			unloadShopItem();
			unloadShopLott();
			unloadStatus();
			unloadUiSetting();
			unloadEmoticon();
			unloadCollaboInfo();
			unloadStoryInfo();
			unloadStoryLott();
			unloadMultiStoryEnding();
			unloadStoryNodeInfo();
			unloadActorInfo();
			unloadScenarioInfo();
			unloadKeyAmountDatabaseTemplate();
			unloadAnimMoveSpeed();
			unloadPlanTask();
			unloadEffectPreset();
			unloadActionSkill();
			unloadCombatAction();
			unloadPartyPlanInfo();
			unloadScopePattern();
			unloadInputKeyMapping();
			unloadInputKeyBinding();
			unloadInputMapDefaultLayer();
			unloadAiReservedActionSet();
			unloadMapTemplate();
			unloadMapCustomPreset();
			unloadMapStage();
			unloadMetaMap();
			unloadAreaSet();
			unloadAttachRoom();
			unloadMapArea();
			unloadMapTmx();
			unloadMapEventInfo();
			unloadMapEnemy();
			unloadShortEventInfo();
			unloadCutinEvent();
			unloadGameNotification();
			unloadAiThinking();
			unloadFigureDebug();
			unloadAnimationBlendTreeParam();
			unloadEffectCharacterAnimation();
			unloadEffectAnimation();
			unloadEffectAdditionalGround();
			unloadEffectAdditionalParticle();
			unloadKeyBindingIcon();
			unloadCookingElement();
			unloadDishRecipe();
			unloadCookingSpeech();
			unloadDishSpecialSpeech();
			unloadCookingStatusRiseRate();
			unloadInitialNutrition();
			unloadActionConfig();
			unloadCookingSystemConfig();
			unloadEffectConfig();
			unloadFigureConfig();
			unloadInputConfig();
			unloadInventory();
			unloadLockTargetConfig();
			unloadMapConfig();
			unloadPlayerConfig();
			unloadSound();
			unloadSpecialItemMessageConfig();
			unloadWorld();
			unloadOther();
		}

		/// <summary>
		/// Calls each template type's static AfterLoad hook in this fixed order; it is reached only
		/// through loadOther at the end of LoadAll.
		/// </summary>
		private static void afterLoaded() {
			FigureTemplate.AfterLoad();
			FigureEnemyRelation.AfterLoad();
			FigureDefaultStatsSetting.AfterLoad();
			SkillTreeNode.AfterLoad();
			CombatAction.AfterLoad();
			StoryInfo.AfterLoad();
			StoryNodeInfo.AfterLoad();
			ScenarioInfo.AfterLoad();
			StatusTemplate.AfterLoad();
			EffectPreset.AfterLoad();
		}

		/// <summary>
		/// Maps each game Ease value to the EasingFunction.Ease member with the same name.
		/// </summary>
		public static EasingFunction.Ease GameEaseToQuabetroEase(Ease ease)
		{
			switch (ease)
			{
				case Ease.EaseInQuad: return EasingFunction.Ease.EaseInQuad;
				case Ease.EaseOutQuad: return EasingFunction.Ease.EaseOutQuad;
				case Ease.EaseInOutQuad: return EasingFunction.Ease.EaseInOutQuad;
				case Ease.EaseInCubic: return EasingFunction.Ease.EaseInCubic;
				case Ease.EaseOutCubic: return EasingFunction.Ease.EaseOutCubic;
				case Ease.EaseInOutCubic: return EasingFunction.Ease.EaseInOutCubic;
				case Ease.EaseInQuart: return EasingFunction.Ease.EaseInQuart;
				case Ease.EaseOutQuart: return EasingFunction.Ease.EaseOutQuart;
				case Ease.EaseInOutQuart: return EasingFunction.Ease.EaseInOutQuart;
				case Ease.EaseInQuint: return EasingFunction.Ease.EaseInQuint;
				case Ease.EaseOutQuint: return EasingFunction.Ease.EaseOutQuint;
				case Ease.EaseInOutQuint: return EasingFunction.Ease.EaseInOutQuint;
				case Ease.EaseInSine: return EasingFunction.Ease.EaseInSine;
				case Ease.EaseOutSine: return EasingFunction.Ease.EaseOutSine;
				case Ease.EaseInOutSine: return EasingFunction.Ease.EaseInOutSine;
				case Ease.EaseInExpo: return EasingFunction.Ease.EaseInExpo;
				case Ease.EaseOutExpo: return EasingFunction.Ease.EaseOutExpo;
				case Ease.EaseInOutExpo: return EasingFunction.Ease.EaseInOutExpo;
				case Ease.EaseInCirc: return EasingFunction.Ease.EaseInCirc;
				case Ease.EaseOutCirc: return EasingFunction.Ease.EaseOutCirc;
				case Ease.EaseInOutCirc: return EasingFunction.Ease.EaseInOutCirc;
				case Ease.Linear: return EasingFunction.Ease.Linear;
				case Ease.Spring: return EasingFunction.Ease.Spring;
				case Ease.EaseInBounce: return EasingFunction.Ease.EaseInBounce;
				case Ease.EaseOutBounce: return EasingFunction.Ease.EaseOutBounce;
				case Ease.EaseInOutBounce: return EasingFunction.Ease.EaseInOutBounce;
				case Ease.EaseInBack: return EasingFunction.Ease.EaseInBack;
				case Ease.EaseOutBack: return EasingFunction.Ease.EaseOutBack;
				case Ease.EaseInOutBack: return EasingFunction.Ease.EaseInOutBack;
				case Ease.EaseInElastic: return EasingFunction.Ease.EaseInElastic;
				case Ease.EaseOutElastic: return EasingFunction.Ease.EaseOutElastic;
				case Ease.EaseInOutElastic: return EasingFunction.Ease.EaseInOutElastic;
				// Any value not listed, including one added to the game enum later, falls back to
				// Linear instead of throwing.
				default: return EasingFunction.Ease.Linear;
			}

		}

		/// <summary>
		/// Registers an actor under its ActorKey. A key that is already taken is logged with the
		/// StoryInfo Ids of both actors, and then Add throws.
		/// </summary>
		public static void AddActorInfoByActorKey(ActorInfo actorInfo)
		{
			if (ActorInfoByActorKey_.ContainsKey(actorInfo.ActorKey))
				Logger.Error("ActorKeyがかぶっています, Type=ActorInfo, ID=" + actorInfo.ActorKey + $": {actorInfo.StoryInfo.Id} & {ActorInfoByActorKey_[actorInfo.ActorKey].StoryInfo.Id})");
			ActorInfoByActorKey_.Add(actorInfo.ActorKey, actorInfo);
			// The read-only actor list is rebuilt from all dictionary values on every add, so it
			// follows dictionary enumeration order rather than file order, and each add costs time
			// proportional to the number of actors.
			readOnlyActorInfos_ = ActorInfoByActorKey_.Values.ToList().AsReadOnly();
		}

		/// <summary>
		/// Returns the actor for the figure's template CustomParamId, creating and registering one
		/// if none exists; in both cases the overwrite scenario is set before it returns.
		/// </summary>
		public static ActorInfo AddActorInfoByActorKey(IReadOnlyFigureModel figureModel, string overwriteScenario)
		{
			ActorInfo actorInfo;
			// An actor already registered under this key is reused as it is; only its overwrite
			// scenario changes, so its Name and FigureTemplateId are not refreshed from the
			// figure.
			if (TryGetActorInfoByActorKey(figureModel.Template.CustomParamId, out actorInfo))
			{
				actorInfo.SetOverwriteScenario(overwriteScenario);
				return actorInfo;
			}
			// A new actor takes its key, name and template id from the figure's template, and the
			// first overload registers it so later calls find it.
			actorInfo = new ActorInfo { ActorKey = figureModel.Template.CustomParamId, Name = figureModel.Template.Name, FigureTemplateId = figureModel.Template.Id };
			actorInfo.SetOverwriteScenario(overwriteScenario);
			AddActorInfoByActorKey(actorInfo);
			return actorInfo;
		}

		public static void OverwriteScenarioOfActorInfoByActorKey(string actorKey, string overwriteScenario)
		{
			// Passes true to the lookup, so a missing key goes down that lookup's not-found path
			// instead of being skipped here.
			var actorInfo = FindActorInfoByActorKey(actorKey, true);
			actorInfo.SetOverwriteScenario(overwriteScenario);
		}

		public static void ClearOverwriteScenarioOfActorInfoByStoryId(string storyId)
		{
			// Clears only the actors listed on the given story; the story lookup is also called
			// with true, so an unknown story Id is not silently ignored.
			foreach (var actorInfo in FindStoryInfoById(storyId, true).ActorInfos)
				actorInfo.SetOverwriteScenario(string.Empty);
		}

		public static void ClearAllOverwriteScenarioOfActorInfo()
		{
			// Resets the overwrite scenario to an empty string for every actor registered,
			// whatever story it belongs to.
			foreach (var keyValue in ActorInfoByActorKey_)
			{
				var actorInfo = keyValue.Value;
				actorInfo.SetOverwriteScenario(string.Empty);
			}
		}

		/// <summary>
		/// ファイルシステムを初期化する。
		/// </summary>
		public static void Init(UnionFileSystem fileSystem)
		{
			// Clearing filenameDict_ forces the next LoadPbFiles call to scan the new file system
			// instead of reusing file names found on the old one.
			FileSystem = fileSystem;
			filenameDict_ = null;
		}

		/// <summary>
		/// 指定タイプのファイルを読み込む。
		/// ファイル名は「xxx_(type).pb」
		/// </summary>
		public static List<T> LoadPbFiles<T>(
			System.Func<T> constructor,
			string type, Func<string, bool> filter = null) where T : Message
		{
			// Opens a profiler sample named after T; it is closed by EndSample at the end of the
			// method, so every path has to reach that line.
			Profiler.BeginSample("LoadPbFile." + typeof(T));
			if (filenameDict_ is null)
			{
				// The capture is the text between the last underscore and ".pb", and it may
				// contain neither "_" nor ".". For example, "data_CookingElement.pb" files under
				// "CookingElement", while a name with no underscore, or with a dot inside that
				// segment, is ignored.
				var matcher = new Regex("_([^_.]+)\\.pb$");
				var query = from f in FileSystem.GetFiles()
							let m = matcher.Match(f)
							where m.Success
							select new[] { m.Groups[1].Value, f };
				// Groups the matching paths by the captured type name, so one type can span
				// several files; they are read in the order GetFiles returned them.
				filenameDict_ = (from v in query
								 group v[1] by v[0]).ToDictionary(v => v.Key, v => v.ToArray());
			}
			var list = new List<T>();

			// An unknown type skips the whole block and returns an empty list without logging
			// anything.
			if (filenameDict_.TryGetValue(type, out var files))
			{
				foreach (var file in files)
				{
					// The filter gets each file path and can skip that file; skipped files add
					// nothing to the result.
					if (filter is not null && !filter(file))
						continue;
					int length;
					// The stream is disposed at the end of each loop pass, so only one file is
					// open at a time.
					using var rs = FileSystem.OpenRead(file);
					// Each file is read to the end, starting in the shared buf_ and moving to a larger
					// copy when it fills, and only the bytes read in length are parsed.
					length = 0;
					var data = buf_;
					int read;
					// Growing the buffer as soon as it is full keeps the count passed to Read
					// above zero, so a return of 0 really means end of stream. Example with a
					// 1024-byte buffer and a 1500-byte file: the first read fills 1024 bytes, data
					// grows to 2048, the next read returns 476, and the one after returns 0.
					while ((read = rs.Read(data, length, data.Length - length)) > 0)
					{
						length += read;
						// Array.Resize puts the larger copy in the local data only; buf_ keeps its
						// original array for the next file.
						if (length == data.Length)
							Array.Resize(ref data, data.Length * 2);
					}
					// Items from each file are appended after those of earlier files, so the list
					// keeps file order and then record order within each file.
					list.AddRange(PbFile.ReadPbList(constructor, data, 0, length).ToList());
				}
				// The error is logged only when files for the type exist but no items came out of
				// them, for example when the filter skipped every file or the files held no
				// records.
				if (!(list.Count > 0))
				{
					Logger.Error("no items found for " + type);
				}
			}
			Profiler.EndSample();

			return list;
		}

		///=== Other ===

		private static void loadOther()
		{
			afterLoaded();
		}

		private static void unloadOther()
		{

		}



		/// <summary>
		/// Resolves a message by Id for the current language and tag. It prefers the exact variant,
		/// then a row with an empty variant, then null when nullIfNotFound is true, and otherwise
		/// returns the messageId itself.
		/// </summary>
		public static string ResolveMessage(string tag, string messageId, string variant, bool nullIfNotFound = false, bool noGaijiConvert = false)
		{
			string paramText = null;
			string result = null;
			// Passing false means a missing Id does not raise an error here; a null result skips
			// straight to the fallbacks below.
			var translatedList = FindI18nMessageById(messageId, false);
			if (translatedList is not null)
			{
				var lang = GameSetting.Lang;
				foreach (var m in translatedList)
				{
					// Rows are skipped unless both the tag and GameSetting.Lang match, so rows in
					// other languages are never used as a fallback.
					if (m.Tag != tag)
						continue;
					if (m.Lang != lang)
						continue;
					// An exact variant match ends the search at once. Example: with rows ("",
					// "Hello") and ("female", "Hi"), variant "female" returns "Hi" and variant
					// "child" returns "Hello".
					if (m.Variant == variant)
					{
						result = m.Text;
						return noGaijiConvert ? result : result;
					}
					// If several rows have an empty variant, the last one seen wins as the
					// fallback. A null or empty requested variant equal to the row's variant has
					// already matched above.
					if (string.IsNullOrEmpty(m.Variant))
						paramText = m.Text;
				}
			}

			// The empty-variant text is used only when no row matched the requested variant
			// exactly.
			if (paramText is not null)
				return paramText;

			// When nothing matched, the caller chooses between null and the raw messageId, which
			// is the default so that something can still be displayed.
			if (nullIfNotFound)
				return null;
			return messageId;
		}

	}
}

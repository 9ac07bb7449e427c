#pragma warning disable 0618
#pragma warning disable 0414
#pragma warning disable 0169
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Game {
    public partial class G {
        /// <summary>
        /// Each read-only wrapper is set by its load method right after the list loads and is set
        /// back to null by its unload. The public property returns the wrapper as it stands, so
        /// before loading or after unloading the property gives null rather than an empty
        /// collection.
        /// </summary>
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.DebugMenuInfo> readOnlyDebugMenuInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.I18nMessage> readOnlyI18nMessages_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureTemplate> readOnlyFigures_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureReaction> readOnlyFigureReactions_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureInventory> readOnlyFigureInventories_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureSkillInfo> readOnlyFigureSkillInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureDefaultStatsSetting> readOnlyFigureDefaultStatsSettings_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureSearchInfo> readOnlyFigureSearchInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureHitbackInfo> readOnlyFigureHitbackInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureBodyPartsInfo> readOnlyFigureBodyPartsInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureInteractionInfo> readOnlyFigureInteractionInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureEnemyRelation> readOnlyFigureEnemyRelations_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigurePlanInfo> readOnlyFigurePlanInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureAvatar> readOnlyFigureAvatars_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.InteractionInfo> readOnlyInteractionInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.StatGrowthTable> readOnlyStatGrowthTables_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.CasualTalkMessage> readOnlyCasualTalkMessages_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.ItemTemplate> readOnlyItems_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.EquipmentParam> readOnlyEquipmentParams_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.SkillTreeNode> readOnlySkillTreeNodes_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureExclusiveItem> readOnlyFigureExclusiveItems_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.ItemRecipe> readOnlyItemRecipes_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.RecipeProposeMessage> readOnlyRecipeProposeMessages_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.RecipeEmote> readOnlyRecipeEmotes_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.RecipePerformance> readOnlyRecipePerformances_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.DropItemSet> readOnlyDropItemSets_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.DropItemLott> readOnlyDropItemLotts_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.ShopItem> readOnlyShopItems_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.ShopLott> readOnlyShopLotts_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.StatusTemplate> readOnlyStatuses_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.UiSetting> readOnlyUiSettings_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.Emoticon> readOnlyEmoticons_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.CollaboInfo> readOnlyCollaboInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.StoryInfo> readOnlyStoryInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.StoryLott> readOnlyStoryLotts_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.MultiStoryEnding> readOnlyMultiStoryEndings_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.StoryNodeInfo> readOnlyStoryNodeInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.ActorInfo> readOnlyActorInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.ScenarioInfo> readOnlyScenarioInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.KeyAmountDatabaseTemplate> readOnlyKeyAmountDatabaseTemplates_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.AnimMoveSpeed> readOnlyAnimMoveSpeeds_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.PlanTask> readOnlyPlanTasks_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.EffectPreset> readOnlyEffectPresets_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.ActionSkillTemplate> readOnlyActionSkills_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.CombatAction> readOnlyCombatActions_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.PartyPlanInfo> readOnlyPartyPlanInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.ScopePattern> readOnlyScopePatterns_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.InputKeyMapping> readOnlyInputKeyMappings_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.InputKeyBinding> readOnlyInputKeyBindings_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.InputMapDefaultLayer> readOnlyInputMapDefaultLayers_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.AiReservedActionSet> readOnlyAiReservedActionSets_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.MapTemplate> readOnlyMapTemplates_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.MapCustomPreset> readOnlyMapCustomPresets_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.MapStage> readOnlyMapStages_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.MetaMap> readOnlyMetaMaps_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.AreaSet> readOnlyAreaSets_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.AttachRoom> readOnlyAttachRooms_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.MapArea> readOnlyMapAreas_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.MapTmx> readOnlyMapTmxes_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.MapEventInfo> readOnlyMapEventInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.MapEnemy> readOnlyMapEnemies_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.ShortEventInfo> readOnlyShortEventInfos_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.CutinEvent> readOnlyCutinEvents_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.GameNotification> readOnlyGameNotifications_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.AiThinkingPatternTable> readOnlyAiThinkings_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureDebug> readOnlyFigureDebugs_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.AnimationBlendTreeParam> readOnlyAnimationBlendTreeParams_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.EffectCharacterAnimation> readOnlyEffectCharacterAnimations_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.EffectAnimation> readOnlyEffectAnimations_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.EffectAdditionalGround> readOnlyEffectAdditionalGrounds_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.EffectAdditionalParticle> readOnlyEffectAdditionalParticles_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.KeyBindingIcon> readOnlyKeyBindingIcons_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.CookingElement> readOnlyCookingElements_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.DishRecipe> readOnlyDishRecipes_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.CookingSpeech> readOnlyCookingSpeeches_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.DishSpecialSpeech> readOnlyDishSpecialSpeeches_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.CookingStatusRiseRate> readOnlyCookingStatusRiseRates_;
        private static System.Collections.ObjectModel.ReadOnlyCollection<Master.InitialNutrition> readOnlyInitialNutritions_;
        /// <summary>
        /// Maps a table key to its file names. Each key equals the second argument that a load
        /// method passes to LoadPbFiles; for example, Figures loads under the record type name
        /// FigureTemplate, not the property name. Every value is an array that holds one name,
        /// built as BasicRule_&lt;key&gt;.pb for rule settings and Master_&lt;key&gt;.pb for
        /// tables.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string[]> filenameDict_ = new System.Collections.Generic.Dictionary<string, string[]> {{"ActionConfig", new string[]{"BasicRule_ActionConfig.pb"}}, {"CookingSystemConfig", new string[]{"BasicRule_CookingSystemConfig.pb"}}, {"EffectConfig", new string[]{"BasicRule_EffectConfig.pb"}}, {"FigureConfig", new string[]{"BasicRule_FigureConfig.pb"}}, {"InputConfig", new string[]{"BasicRule_InputConfig.pb"}}, {"Inventory", new string[]{"BasicRule_Inventory.pb"}}, {"LockTargetConfig", new string[]{"BasicRule_LockTargetConfig.pb"}}, {"MapConfig", new string[]{"BasicRule_MapConfig.pb"}}, {"PlayerConfig", new string[]{"BasicRule_PlayerConfig.pb"}}, {"Sound", new string[]{"BasicRule_Sound.pb"}}, {"SpecialItemMessageConfig", new string[]{"BasicRule_SpecialItemMessageConfig.pb"}}, {"World", new string[]{"BasicRule_World.pb"}}, {"DebugMenuInfo", new string[]{"Master_DebugMenuInfo.pb"}}, {"I18nMessage", new string[]{"Master_I18nMessage.pb"}}, {"FigureTemplate", new string[]{"Master_FigureTemplate.pb"}}, {"FigureReaction", new string[]{"Master_FigureReaction.pb"}}, {"FigureInventory", new string[]{"Master_FigureInventory.pb"}}, {"FigureSkillInfo", new string[]{"Master_FigureSkillInfo.pb"}}, {"FigureDefaultStatsSetting", new string[]{"Master_FigureDefaultStatsSetting.pb"}}, {"FigureSearchInfo", new string[]{"Master_FigureSearchInfo.pb"}}, {"FigureHitbackInfo", new string[]{"Master_FigureHitbackInfo.pb"}}, {"FigureBodyPartsInfo", new string[]{"Master_FigureBodyPartsInfo.pb"}}, {"FigureInteractionInfo", new string[]{"Master_FigureInteractionInfo.pb"}}, {"FigureEnemyRelation", new string[]{"Master_FigureEnemyRelation.pb"}}, {"FigurePlanInfo", new string[]{"Master_FigurePlanInfo.pb"}}, {"FigureAvatar", new string[]{"Master_FigureAvatar.pb"}}, {"InteractionInfo", new string[]{"Master_InteractionInfo.pb"}}, {"StatGrowthTable", new string[]{"Master_StatGrowthTable.pb"}}, {"CasualTalkMessage", new string[]{"Master_CasualTalkMessage.pb"}}, {"EquipmentParam", new string[]{"Master_EquipmentParam.pb"}}, {"FigureExclusiveItem", new string[]{"Master_FigureExclusiveItem.pb"}}, {"ItemRecipe", new string[]{"Master_ItemRecipe.pb"}}, {"RecipeProposeMessage", new string[]{"Master_RecipeProposeMessage.pb"}}, {"RecipeEmote", new string[]{"Master_RecipeEmote.pb"}}, {"RecipePerformance", new string[]{"Master_RecipePerformance.pb"}}, {"DropItemSet", new string[]{"Master_DropItemSet.pb"}}, {"DropItemLott", new string[]{"Master_DropItemLott.pb"}}, {"ShopItem", new string[]{"Master_ShopItem.pb"}}, {"ShopLott", new string[]{"Master_ShopLott.pb"}}, {"Emoticon", new string[]{"Master_Emoticon.pb"}}, {"CollaboInfo", new string[]{"Master_CollaboInfo.pb"}}, {"StoryInfo", new string[]{"Master_StoryInfo.pb"}}, {"StoryLott", new string[]{"Master_StoryLott.pb"}}, {"MultiStoryEnding", new string[]{"Master_MultiStoryEnding.pb"}}, {"StoryNodeInfo", new string[]{"Master_StoryNodeInfo.pb"}}, {"ActorInfo", new string[]{"Master_ActorInfo.pb"}}, {"ScenarioInfo", new string[]{"Master_ScenarioInfo.pb"}}, {"KeyAmountDatabaseTemplate", new string[]{"Master_KeyAmountDatabaseTemplate.pb"}}, {"AnimMoveSpeed", new string[]{"Master_AnimMoveSpeed.pb"}}, {"PlanTask", new string[]{"Master_PlanTask.pb"}}, {"EffectPreset", new string[]{"Master_EffectPreset.pb"}}, {"CombatAction", new string[]{"Master_CombatAction.pb"}}, {"PartyPlanInfo", new string[]{"Master_PartyPlanInfo.pb"}}, {"ScopePattern", new string[]{"Master_ScopePattern.pb"}}, {"InputKeyMapping", new string[]{"Master_InputKeyMapping.pb"}}, {"InputKeyBinding", new string[]{"Master_InputKeyBinding.pb"}}, {"InputMapDefaultLayer", new string[]{"Master_InputMapDefaultLayer.pb"}}, {"AiReservedActionSet", new string[]{"Master_AiReservedActionSet.pb"}}, {"MapCustomPreset", new string[]{"Master_MapCustomPreset.pb"}}, {"MapStage", new string[]{"Master_MapStage.pb"}}, {"MetaMap", new string[]{"Master_MetaMap.pb"}}, {"AreaSet", new string[]{"Master_AreaSet.pb"}}, {"AttachRoom", new string[]{"Master_AttachRoom.pb"}}, {"MapArea", new string[]{"Master_MapArea.pb"}}, {"MapTmx", new string[]{"Master_MapTmx.pb"}}, {"MapEventInfo", new string[]{"Master_MapEventInfo.pb"}}, {"MapEnemy", new string[]{"Master_MapEnemy.pb"}}, {"ShortEventInfo", new string[]{"Master_ShortEventInfo.pb"}}, {"CutinEvent", new string[]{"Master_CutinEvent.pb"}}, {"GameNotification", new string[]{"Master_GameNotification.pb"}}, {"AiThinkingPatternTable", new string[]{"Master_AiThinkingPatternTable.pb"}}, {"FigureDebug", new string[]{"Master_FigureDebug.pb"}}, {"AnimationBlendTreeParam", new string[]{"Master_AnimationBlendTreeParam.pb"}}, {"EffectCharacterAnimation", new string[]{"Master_EffectCharacterAnimation.pb"}}, {"EffectAnimation", new string[]{"Master_EffectAnimation.pb"}}, {"EffectAdditionalGround", new string[]{"Master_EffectAdditionalGround.pb"}}, {"EffectAdditionalParticle", new string[]{"Master_EffectAdditionalParticle.pb"}}, {"KeyBindingIcon", new string[]{"Master_KeyBindingIcon.pb"}}, {"CookingElement", new string[]{"Master_CookingElement.pb"}}, {"DishRecipe", new string[]{"Master_DishRecipe.pb"}}, {"CookingSpeech", new string[]{"Master_CookingSpeech.pb"}}, {"DishSpecialSpeech", new string[]{"Master_DishSpecialSpeech.pb"}}, {"CookingStatusRiseRate", new string[]{"Master_CookingStatusRiseRate.pb"}}, {"InitialNutrition", new string[]{"Master_InitialNutrition.pb"}}};
        /// <summary>
        /// LoadPbFiles gets the record factory, the key ActionConfig and null, and returns a list.
        /// A rule setting is one record, so the count is checked before the record is stored.
        /// </summary>
        private static void loadActionConfig() {
            System.Collections.Generic.List<BasicRule.ActionConfig> tmpList = LoadPbFiles(BasicRule.ActionConfig.CreateInstance, "ActionConfig", null);
            // Zero records and two or more records both reach the throw. For example, a Count of 2
            // throws rather than keeping the first record, and ActionConfig keeps whatever value
            // it held before the call.
            if(tmpList.Count == 1) {
                ActionConfig = tmpList[0];
            } else {
                // The exception message names the .pb file that was expected. Callers get an
                // IndexOutOfRangeException for a wrong record count, even though no index is used.
                throw new System.IndexOutOfRangeException("BasicRule_ActionConfig.pb はロードされていません");
            }
        }
        /// <summary>
        /// After this runs, readers of ActionConfig get null until loadActionConfig runs again.
        /// </summary>
        private static void unloadActionConfig() {
            ActionConfig = null;
        }
        /// <summary>
        /// Follows the same exactly-one-record rule as loadActionConfig, this time for the cooking
        /// system settings.
        /// </summary>
        private static void loadCookingSystemConfig() {
            System.Collections.Generic.List<BasicRule.CookingSystemConfig> tmpList = LoadPbFiles(BasicRule.CookingSystemConfig.CreateInstance, "CookingSystemConfig", null);
            if(tmpList.Count == 1) {
                CookingSystemConfig = tmpList[0];
            } else {
                throw new System.IndexOutOfRangeException("BasicRule_CookingSystemConfig.pb はロードされていません");
            }
        }
        private static void unloadCookingSystemConfig() {
            CookingSystemConfig = null;
        }
        /// <summary>
        /// Follows the same one-record rule, for EffectConfig. A failed count leaves the previous
        /// EffectConfig value in place.
        /// </summary>
        private static void loadEffectConfig() {
            System.Collections.Generic.List<BasicRule.EffectConfig> tmpList = LoadPbFiles(BasicRule.EffectConfig.CreateInstance, "EffectConfig", null);
            if(tmpList.Count == 1) {
                EffectConfig = tmpList[0];
            } else {
                throw new System.IndexOutOfRangeException("BasicRule_EffectConfig.pb はロードされていません");
            }
        }
        private static void unloadEffectConfig() {
            EffectConfig = null;
        }
        private static void loadFigureConfig() {
            System.Collections.Generic.List<BasicRule.FigureConfig> tmpList = LoadPbFiles(BasicRule.FigureConfig.CreateInstance, "FigureConfig", null);
            if(tmpList.Count == 1) {
                FigureConfig = tmpList[0];
            } else {
                throw new System.IndexOutOfRangeException("BasicRule_FigureConfig.pb はロードされていません");
            }
        }
        private static void unloadFigureConfig() {
            FigureConfig = null;
        }
        private static void loadInputConfig() {
            System.Collections.Generic.List<BasicRule.InputConfig> tmpList = LoadPbFiles(BasicRule.InputConfig.CreateInstance, "InputConfig", null);
            if(tmpList.Count == 1) {
                InputConfig = tmpList[0];
            } else {
                throw new System.IndexOutOfRangeException("BasicRule_InputConfig.pb はロードされていません");
            }
        }
        private static void unloadInputConfig() {
            InputConfig = null;
        }
        /// <summary>
        /// The key, the member and the record type are all named Inventory here. The member holds
        /// the single BasicRule.Inventory record, not a list.
        /// </summary>
        private static void loadInventory() {
            System.Collections.Generic.List<BasicRule.Inventory> tmpList = LoadPbFiles(BasicRule.Inventory.CreateInstance, "Inventory", null);
            if(tmpList.Count == 1) {
                Inventory = tmpList[0];
            } else {
                throw new System.IndexOutOfRangeException("BasicRule_Inventory.pb はロードされていません");
            }
        }
        private static void unloadInventory() {
            Inventory = null;
        }
        private static void loadLockTargetConfig() {
            System.Collections.Generic.List<BasicRule.LockTargetConfig> tmpList = LoadPbFiles(BasicRule.LockTargetConfig.CreateInstance, "LockTargetConfig", null);
            if(tmpList.Count == 1) {
                LockTargetConfig = tmpList[0];
            } else {
                throw new System.IndexOutOfRangeException("BasicRule_LockTargetConfig.pb はロードされていません");
            }
        }
        private static void unloadLockTargetConfig() {
            LockTargetConfig = null;
        }
        private static void loadMapConfig() {
            System.Collections.Generic.List<BasicRule.MapConfig> tmpList = LoadPbFiles(BasicRule.MapConfig.CreateInstance, "MapConfig", null);
            if(tmpList.Count == 1) {
                MapConfig = tmpList[0];
            } else {
                throw new System.IndexOutOfRangeException("BasicRule_MapConfig.pb はロードされていません");
            }
        }
        private static void unloadMapConfig() {
            MapConfig = null;
        }
        private static void loadPlayerConfig() {
            System.Collections.Generic.List<BasicRule.PlayerConfig> tmpList = LoadPbFiles(BasicRule.PlayerConfig.CreateInstance, "PlayerConfig", null);
            if(tmpList.Count == 1) {
                PlayerConfig = tmpList[0];
            } else {
                throw new System.IndexOutOfRangeException("BasicRule_PlayerConfig.pb はロードされていません");
            }
        }
        private static void unloadPlayerConfig() {
            PlayerConfig = null;
        }
        /// <summary>
        /// Follows the same one-record rule, for the Sound settings record.
        /// </summary>
        private static void loadSound() {
            System.Collections.Generic.List<BasicRule.Sound> tmpList = LoadPbFiles(BasicRule.Sound.CreateInstance, "Sound", null);
            if(tmpList.Count == 1) {
                Sound = tmpList[0];
            } else {
                throw new System.IndexOutOfRangeException("BasicRule_Sound.pb はロードされていません");
            }
        }
        private static void unloadSound() {
            Sound = null;
        }
        private static void loadSpecialItemMessageConfig() {
            System.Collections.Generic.List<BasicRule.SpecialItemMessageConfig> tmpList = LoadPbFiles(BasicRule.SpecialItemMessageConfig.CreateInstance, "SpecialItemMessageConfig", null);
            if(tmpList.Count == 1) {
                SpecialItemMessageConfig = tmpList[0];
            } else {
                throw new System.IndexOutOfRangeException("BasicRule_SpecialItemMessageConfig.pb はロードされていません");
            }
        }
        private static void unloadSpecialItemMessageConfig() {
            SpecialItemMessageConfig = null;
        }
        /// <summary>
        /// World is the last BasicRule setting in filenameDict_. It follows the same load-and-check
        /// pattern as the ones above.
        /// </summary>
        private static void loadWorld() {
            System.Collections.Generic.List<BasicRule.World> tmpList = LoadPbFiles(BasicRule.World.CreateInstance, "World", null);
            if(tmpList.Count == 1) {
                World = tmpList[0];
            } else {
                throw new System.IndexOutOfRangeException("BasicRule_World.pb はロードされていません");
            }
        }
        private static void unloadWorld() {
            World = null;
        }
        ///<summary>DebugMenuInfo の Collection</summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.DebugMenuInfo> DebugMenuInfos { get { return readOnlyDebugMenuInfos_; } }
        /// <summary>
        /// A plain list table with no Id index, so callers scan DebugMenuInfos directly; there is
        /// no Find method for it.
        /// </summary>
        private static void loadDebugMenuInfo() {
            DebugMenuInfos_ = LoadPbFiles(Master.DebugMenuInfo.CreateInstance, "DebugMenuInfo", null);
            // AsReadOnly wraps the same list instead of copying it. The property therefore shows
            // exactly the records that LoadPbFiles returned.
            readOnlyDebugMenuInfos_ = DebugMenuInfos_.AsReadOnly();
        }
        /// <summary>
        /// The list and its wrapper are cleared together, so the property returns null afterwards.
        /// </summary>
        private static void unloadDebugMenuInfo() {
            DebugMenuInfos_ = null;
            readOnlyDebugMenuInfos_ = null;
        }
        ///<summary>I18nMessage の Collection</summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.I18nMessage> I18nMessages { get { return readOnlyI18nMessages_; } }
        /// <summary>
        /// Returns every I18nMessage whose Id equals key_, in the order they were loaded. The list
        /// returned is the one held inside the index, so changes made to it appear in later
        /// lookups. A missing key throws when errorIfNotFound is true and otherwise returns a new
        /// empty list, never null. A null key_ makes the dictionary throw ArgumentNullException.
        /// DebuggerNonUserCode lets the debugger step over this helper.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static System.Collections.Generic.List<Master.I18nMessage> FindI18nMessageById(string key_, bool errorIfNotFound = true) {
            var o = new System.Collections.Generic.List<Master.I18nMessage>();
            // The lookup goes only through the Id index built by loadI18nMessage, never through
            // the list.
            if(!I18nMessageById_.TryGetValue(key_, out o)) {
                if(errorIfNotFound) {
                    throw new System.Exception("I18nMessage が見つかりません。 Id = " + key_);
                } else {
                    // A new list is made on each miss, so a caller that adds to it does not change
                    // the index.
                    return new System.Collections.Generic.List<Master.I18nMessage>();
                }
            }
            return o;
        }
        /// <summary>
        /// Unlike FindI18nMessageById, this never throws for a missing key. It returns false and
        /// leaves found null.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static bool TryGetI18nMessageById(string key_, out System.Collections.Generic.List<Master.I18nMessage> found) { return I18nMessageById_.TryGetValue(key_, out found); }
        /// <summary>
        /// Builds a one-to-many index because several messages can share one Id, and returns
        /// nothing.
        /// </summary>
        private static void loadI18nMessage() {
            I18nMessages_ = LoadPbFiles(Master.I18nMessage.CreateInstance, "I18nMessage", null);
            readOnlyI18nMessages_ = I18nMessages_.AsReadOnly();
            // A new dictionary replaces the previous one, so reloading does not add records to
            // groups left from an earlier load.
            I18nMessageById_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Master.I18nMessage>>();
            // The loop reads through the public I18nMessages property, which returns the wrapper,
            // so the wrapper must be assigned on the line above first. The size is read once,
            // before the loop starts.
            for(int i=0, size=I18nMessages.Count; i<size; ++i) {
                var x = I18nMessages[i];
                System.Collections.Generic.List<Master.I18nMessage> list;
                // On a missing Id, TryGetValue leaves list null, and the next line creates and
                // registers a new group.
                I18nMessageById_.TryGetValue(x.Id, out list);
                // Example: Ids a, b, a in that order give a → [first, third] and b → [second].
                // Each group keeps the order the records were loaded in.
                if(list == null) { list = new System.Collections.Generic.List<Master.I18nMessage>(); I18nMessageById_.Add(x.Id, list); }
                list.Add(x);
            }
        }
        /// <summary>
        /// Only the list and its wrapper are cleared here. The property returns null after this
        /// call.
        /// </summary>
        private static void unloadI18nMessage() {
            I18nMessages_ = null;
            readOnlyI18nMessages_ = null;
        }
        ///<summary>FigureTemplate の Collection</summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureTemplate> Figures { get { return readOnlyFigures_; } }
        /// <summary>
        /// Single-record lookup by int Id. A missing Id throws when errorIfNotFound is true;
        /// otherwise the method returns null, so a caller passing false must check the result for
        /// null.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static Master.FigureTemplate FindFigureById(int key_, bool errorIfNotFound = true) {
            // TryGetValue writes o on both a hit and a miss, so the value assigned here is never
            // what the method returns.
            var o = new Master.FigureTemplate();
            if (!FigureById_.TryGetValue(key_, out o)) {
                if (errorIfNotFound) {
                    throw new System.Exception("Figure が見つかりません。 Id = " + key_);
                }
                else { return null; }
            }
            // On a hit, this returns the FigureTemplate instance held in the index, which is the
            // same object as the one in Figures.
            return o;
        }
        /// <summary>
        /// Returns false and sets found to null on a miss, without the exception that
        /// FindFigureById can throw.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static bool TryGetFigureById(int key_, out Master.FigureTemplate found) { return FigureById_.TryGetValue(key_, out found); }
        /// <summary>
        /// Loads under the key FigureTemplate but is exposed as Figures. Builds a one-to-one index
        /// from int Id to record.
        /// </summary>
        private static void loadFigure() {
            Figures_ = LoadPbFiles(Master.FigureTemplate.CreateInstance, "FigureTemplate", null);
            readOnlyFigures_ = Figures_.AsReadOnly();
            FigureById_ = new System.Collections.Generic.Dictionary<int, Master.FigureTemplate>();
            // Records are indexed in the order they were loaded, reading through the Figures
            // wrapper assigned just above.
            for(int i=0, size=Figures.Count; i<size; ++i) {
                var x = Figures[i];
                // A repeated Id is logged first. Dictionary.Add on the next line then throws
                // ArgumentException for the same key. Loading stops at the second record with that
                // Id, and the index keeps only the records before it.
                if(FigureById_.ContainsKey(x.Id)){
                    Logger.Error("Idがかぶっています, Type=FigureTemplate, ID="+ x.Id);
                }
                FigureById_.Add(x.Id, x);
            }
        }
        /// <summary>
        /// The list and its wrapper go back to null, and Figures returns null until loadFigure runs
        /// again.
        /// </summary>
        private static void unloadFigure() {
            Figures_ = null;
            readOnlyFigures_ = null;
        }
        ///<summary>FigureReaction の Collection</summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureReaction> FigureReactions { get { return readOnlyFigureReactions_; } }
        /// <summary>
        /// List-valued lookup like FindI18nMessageById: all FigureReaction records with this string
        /// Id, in load order. A miss gives an exception, or an empty new list when errorIfNotFound
        /// is false.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static System.Collections.Generic.List<Master.FigureReaction> FindFigureReactionById(string key_, bool errorIfNotFound = true) {
            // TryGetValue below always writes o, so the returned list is either the index's own
            // list or null on a miss.
            var o = new System.Collections.Generic.List<Master.FigureReaction>();
            if(!FigureReactionById_.TryGetValue(key_, out o)) {
                if(errorIfNotFound) {
                    throw new System.Exception("FigureReaction が見つかりません。 Id = " + key_);
                } else {
                    // On a miss the caller gets a new empty list, so iterating over the result
                    // needs no null check.
                    return new System.Collections.Generic.List<Master.FigureReaction>();
                }
            }
            return o;
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static bool TryGetFigureReactionById(string key_, out System.Collections.Generic.List<Master.FigureReaction> found) { return FigureReactionById_.TryGetValue(key_, out found); }
        /// <summary>
        /// Checks only whether the Id has a group in the index. It builds no list and cannot throw
        /// for a missing key, though a null key still throws.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static bool ExistsFigureReactionById(string key_) { return FigureReactionById_.ContainsKey(key_); }
        /// <summary>
        /// Groups FigureReaction records by Id the same way loadI18nMessage does, in a dictionary
        /// that is rebuilt on every call.
        /// </summary>
        private static void loadFigureReaction() {
            FigureReactions_ = LoadPbFiles(Master.FigureReaction.CreateInstance, "FigureReaction", null);
            readOnlyFigureReactions_ = FigureReactions_.AsReadOnly();
            // Replacing the dictionary means records from an earlier load do not stay in any
            // group.
            FigureReactionById_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Master.FigureReaction>>();
            for(int i=0, size=FigureReactions.Count; i<size; ++i) {
                var x = FigureReactions[i];
                System.Collections.Generic.List<Master.FigureReaction> list;
                FigureReactionById_.TryGetValue(x.Id, out list);
                if(list == null) { list = new System.Collections.Generic.List<Master.FigureReaction>(); FigureReactionById_.Add(x.Id, list); }
                // Adds each record to its group in load order. Example: Ids x, x, y give x →
                // [first, second] and y → [third].
                list.Add(x);
            }
        }
        /// <summary>
        /// Clears the list and its wrapper, so FigureReactions returns null after this call.
        /// </summary>
        private static void unloadFigureReaction() {
            FigureReactions_ = null;
            readOnlyFigureReactions_ = null;
        }
        ///<summary>FigureInventory の Collection</summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureInventory> FigureInventories { get { return readOnlyFigureInventories_; } }
        /// <summary>
        /// Int-keyed, single-record lookup. On a miss it throws, or returns null when
        /// errorIfNotFound is false.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static Master.FigureInventory FindFigureInventoryById(int key_, bool errorIfNotFound = true) {
            var o = new Master.FigureInventory();
            if (!FigureInventoryById_.TryGetValue(key_, out o)) {
                if (errorIfNotFound) {
                    throw new System.Exception("FigureInventory が見つかりません。 Id = " + key_);
                }
                else { return null; }
            }
            return o;
        }
        /// <summary>
        /// Returns false and sets found to null on a miss, with no exception.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static bool TryGetFigureInventoryById(int key_, out Master.FigureInventory found) { return FigureInventoryById_.TryGetValue(key_, out found); }
        /// <summary>
        /// Builds a one-to-one int index. A duplicate Id is logged and then makes Add throw, as in
        /// loadFigure.
        /// </summary>
        private static void loadFigureInventory() {
            FigureInventories_ = LoadPbFiles(Master.FigureInventory.CreateInstance, "FigureInventory", null);
            readOnlyFigureInventories_ = FigureInventories_.AsReadOnly();
            FigureInventoryById_ = new System.Collections.Generic.Dictionary<int, Master.FigureInventory>();
            for(int i=0, size=FigureInventories.Count; i<size; ++i) {
                var x = FigureInventories[i];
                if(FigureInventoryById_.ContainsKey(x.Id)){
                    Logger.Error("Idがかぶっています, Type=FigureInventory, ID="+ x.Id);
                }
                // Add, not the indexer, so a second record with an existing Id throws instead of
                // replacing the first one.
                FigureInventoryById_.Add(x.Id, x);
            }
        }
        private static void unloadFigureInventory() {
            FigureInventories_ = null;
            readOnlyFigureInventories_ = null;
        }
        ///<summary>FigureSkillInfo の Collection</summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureSkillInfo> FigureSkillInfos { get { return readOnlyFigureSkillInfos_; } }
        /// <summary>
        /// Int-keyed, single-record lookup over the FigureSkillInfo index. It returns null on a
        /// miss only when errorIfNotFound is false.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static Master.FigureSkillInfo FindFigureSkillInfoById(int key_, bool errorIfNotFound = true) {
            var o = new Master.FigureSkillInfo();
            if (!FigureSkillInfoById_.TryGetValue(key_, out o)) {
                if (errorIfNotFound) {
                    throw new System.Exception("FigureSkillInfo が見つかりません。 Id = " + key_);
                }
                else { return null; }
            }
            return o;
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static bool TryGetFigureSkillInfoById(int key_, out Master.FigureSkillInfo found) { return FigureSkillInfoById_.TryGetValue(key_, out found); }
        /// <summary>
        /// Same pattern as loadFigure: store the list, wrap it, then index it by int Id, logging
        /// any duplicate before Add throws.
        /// </summary>
        private static void loadFigureSkillInfo() {
            FigureSkillInfos_ = LoadPbFiles(Master.FigureSkillInfo.CreateInstance, "FigureSkillInfo", null);
            readOnlyFigureSkillInfos_ = FigureSkillInfos_.AsReadOnly();
            FigureSkillInfoById_ = new System.Collections.Generic.Dictionary<int, Master.FigureSkillInfo>();
            for(int i=0, size=FigureSkillInfos.Count; i<size; ++i) {
                var x = FigureSkillInfos[i];
                if(FigureSkillInfoById_.ContainsKey(x.Id)){
                    Logger.Error("Idがかぶっています, Type=FigureSkillInfo, ID="+ x.Id);
                }
                FigureSkillInfoById_.Add(x.Id, x);
            }
        }
        /// <summary>
        /// Clears the list and its wrapper, leaving FigureSkillInfos null.
        /// </summary>
        private static void unloadFigureSkillInfo() {
            FigureSkillInfos_ = null;
            readOnlyFigureSkillInfos_ = null;
        }
        ///<summary>FigureDefaultStatsSetting の Collection</summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureDefaultStatsSetting> FigureDefaultStatsSettings { get { return readOnlyFigureDefaultStatsSettings_; } }
        /// <summary>
        /// Single-record lookup with a string key. A null key_ makes the dictionary throw
        /// ArgumentNullException, whatever errorIfNotFound is set to.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static Master.FigureDefaultStatsSetting FindFigureDefaultStatsSettingById(string key_, bool errorIfNotFound = true) {
            var o = new Master.FigureDefaultStatsSetting();
            if(!FigureDefaultStatsSettingById_.TryGetValue(key_, out o)) {
                if(errorIfNotFound) {
                    throw new System.Exception("FigureDefaultStatsSetting が見つかりません。 Id = " + key_);
                } else {
                    // With errorIfNotFound false, a missing Id returns null rather than an empty
                    // or default record.
                    return null;
                }
            }
            return o;
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static bool TryGetFigureDefaultStatsSettingById(string key_, out Master.FigureDefaultStatsSetting found) { return FigureDefaultStatsSettingById_.TryGetValue(key_, out found); }
        /// <summary>
        /// Indexes FigureDefaultStatsSetting records one-to-one by string Id. A record whose Id is
        /// null would make ContainsKey throw.
        /// </summary>
        private static void loadFigureDefaultStatsSetting() {
            FigureDefaultStatsSettings_ = LoadPbFiles(Master.FigureDefaultStatsSetting.CreateInstance, "FigureDefaultStatsSetting", null);
            readOnlyFigureDefaultStatsSettings_ = FigureDefaultStatsSettings_.AsReadOnly();
            // A new dictionary on each load, so Ids from a previous load cannot cause a duplicate
            // error.
            FigureDefaultStatsSettingById_ = new System.Collections.Generic.Dictionary<string, Master.FigureDefaultStatsSetting>();
            for(int i=0, size=FigureDefaultStatsSettings.Count; i<size; ++i) {
                var x = FigureDefaultStatsSettings[i];
                if(FigureDefaultStatsSettingById_.ContainsKey(x.Id)){
                    Logger.Error("Idがかぶっています, Type=FigureDefaultStatsSetting, ID="+ x.Id);
                }
                FigureDefaultStatsSettingById_.Add(x.Id, x);
            }
        }
        /// <summary>
        /// Clears the list and its wrapper, leaving FigureDefaultStatsSettings null.
        /// </summary>
        private static void unloadFigureDefaultStatsSetting() {
            FigureDefaultStatsSettings_ = null;
            readOnlyFigureDefaultStatsSettings_ = null;
        }
        ///<summary>FigureSearchInfo の Collection</summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureSearchInfo> FigureSearchInfos { get { return readOnlyFigureSearchInfos_; } }
        /// <summary>
        /// String-keyed, single-record lookup over the FigureSearchInfo index. It throws or returns
        /// null on a miss, depending on errorIfNotFound.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static Master.FigureSearchInfo FindFigureSearchInfoById(string key_, bool errorIfNotFound = true) {
            var o = new Master.FigureSearchInfo();
            if(!FigureSearchInfoById_.TryGetValue(key_, out o)) {
                if(errorIfNotFound) {
                    throw new System.Exception("FigureSearchInfo が見つかりません。 Id = " + key_);
                } else {
                    return null;
                }
            }
            return o;
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static bool TryGetFigureSearchInfoById(string key_, out Master.FigureSearchInfo found) { return FigureSearchInfoById_.TryGetValue(key_, out found); }
        /// <summary>
        /// Loads FigureSearchInfo records and indexes them one-to-one by string Id, in load order.
        /// </summary>
        private static void loadFigureSearchInfo() {
            FigureSearchInfos_ = LoadPbFiles(Master.FigureSearchInfo.CreateInstance, "FigureSearchInfo", null);
            readOnlyFigureSearchInfos_ = FigureSearchInfos_.AsReadOnly();
            FigureSearchInfoById_ = new System.Collections.Generic.Dictionary<string, Master.FigureSearchInfo>();
            for(int i=0, size=FigureSearchInfos.Count; i<size; ++i) {
                var x = FigureSearchInfos[i];
                if(FigureSearchInfoById_.ContainsKey(x.Id)){
                    // The duplicate Id is logged before Add throws, so the log shows which Id
                    // stopped the load.
                    Logger.Error("Idがかぶっています, Type=FigureSearchInfo, ID="+ x.Id);
                }
                FigureSearchInfoById_.Add(x.Id, x);
            }
        }
        /// <summary>
        /// Clears the list and its wrapper, leaving FigureSearchInfos null.
        /// </summary>
        private static void unloadFigureSearchInfo() {
            FigureSearchInfos_ = null;
            readOnlyFigureSearchInfos_ = null;
        }
        ///<summary>FigureHitbackInfo の Collection</summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.FigureHitbackInfo> FigureHitbackInfos { get { return readOnlyFigureHitbackInfos_; } }
        /// <summary>
        /// List-valued lookup over FigureHitbackInfo records keyed by string Id. On a hit it
        /// returns the index's own group; on a miss it throws, or returns an empty new list when
        /// errorIfNotFound is false.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static System.Collections.Generic.List<Master.FigureHitbackInfo> FindFigureHitbackInfoById(string key_, bool errorIfNotFound = true) {
            var o = new System.Collections.Generic.List<Master.FigureHitbackInfo>();
            if(!FigureHitbackInfoById_.TryGetValue(key_, out o)) {
                if(errorIfNotFound) {
                    throw new System.Exception("FigureHitbackInfo が見つかりません。 Id = " + key_);
                } else {
                    // The empty list on a miss matches the other list-valued Find methods, so
                    // callers can iterate over the result directly.
                    return new System.Collections.Generic.List<Master.FigureHitbackInfo>();
                }
            }
            // The list returned here is shared with the index, so a caller that needs to change it
            // should copy it first.
            return o;
        }
    }
}
#pragma warning restore 0618
#pragma warning restore 0414
#pragma warning restore 0169

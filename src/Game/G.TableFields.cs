/*
 * Holds the game's static table state: BasicRule configuration objects exposed as properties, then
 * one public list per row type, most paired with private dictionaries that index the same rows. A
 * key→row dictionary holds at most one row per key. A key→List dictionary groups several rows
 * under one key. A key→(key→row) dictionary gives a two-level lookup whose inner key is a second
 * field such as HitbackLevel or StatsType. Every collection starts empty and every config starts
 * default-constructed, except FileSystem, which starts null; a single 1 MiB byte buffer is also
 * kept here.
 */
using System.Collections.Generic;
using BasicRule;
using Master;

namespace Game
{
    public partial class G
    {
        /// <summary>
        /// The private setter means only members of G, in any part of this partial class, can swap
        /// in another instance. The initializer means a read before any swap returns a
        /// default-constructed object rather than null. The same holds for each config property
        /// below.
        /// </summary>
        public static BasicRule.ActionConfig ActionConfig { get; private set; } = new BasicRule.ActionConfig();
        public static BasicRule.CookingSystemConfig CookingSystemConfig { get; private set; } = new BasicRule.CookingSystemConfig();
        public static BasicRule.EffectConfig EffectConfig { get; private set; } = new BasicRule.EffectConfig();
        public static BasicRule.FigureConfig FigureConfig { get; private set; } = new BasicRule.FigureConfig();
        public static BasicRule.InputConfig InputConfig { get; private set; } = new BasicRule.InputConfig();
        public static BasicRule.Inventory Inventory { get; private set; } = new BasicRule.Inventory();
        public static BasicRule.LockTargetConfig LockTargetConfig { get; private set; } = new BasicRule.LockTargetConfig();
        public static BasicRule.MapConfig MapConfig { get; private set; } = new BasicRule.MapConfig();
        public static BasicRule.PlayerConfig PlayerConfig { get; private set; } = new BasicRule.PlayerConfig();
        public static BasicRule.Sound Sound { get; private set; } = new BasicRule.Sound();
        public static BasicRule.SpecialItemMessageConfig SpecialItemMessageConfig { get; private set; } = new BasicRule.SpecialItemMessageConfig();
        public static BasicRule.World World { get; private set; } = new BasicRule.World();

        /// <summary>
        /// This row type has no index dictionary, so finding a particular entry means scanning the
        /// list.
        /// </summary>
        public static List<DebugMenuInfo> DebugMenuInfos_ = new List<DebugMenuInfo>();
        /// <summary>
        /// The list is public and mutable, so anyone can edit it, but the paired dictionary is
        /// private. Code outside G therefore sees the rows only through the list or through members
        /// of G.
        /// </summary>
        public static List<I18nMessage> I18nMessages_ = new List<I18nMessage>();
        /// <summary>
        /// Maps one string id to a list, so several messages may share the same id and a lookup
        /// hands back all of them together.
        /// </summary>
        static Dictionary<string, List<I18nMessage>> I18nMessageById_ = new Dictionary<string, List<I18nMessage>>();
        public static List<FigureTemplate> Figures_ = new List<FigureTemplate>();
        /// <summary>
        /// A Dictionary cannot hold two entries for one key, so this index keeps at most one
        /// FigureTemplate per int id even if the list holds more rows with that id.
        /// </summary>
        static Dictionary<int, FigureTemplate> FigureById_ = new Dictionary<int, FigureTemplate>();
        public static List<FigureReaction> FigureReactions_ = new List<FigureReaction>();
        /// <summary>
        /// Grouped by string id: a figure id can carry many reaction rows, and the lookup yields
        /// the whole list rather than a single row.
        /// </summary>
        static Dictionary<string, List<FigureReaction>> FigureReactionById_ = new Dictionary<string, List<FigureReaction>>();
        public static List<FigureInventory> FigureInventories_ = new List<FigureInventory>();
        static Dictionary<int, FigureInventory> FigureInventoryById_ = new Dictionary<int, FigureInventory>();
        public static List<FigureSkillInfo> FigureSkillInfos_ = new List<FigureSkillInfo>();
        static Dictionary<int, FigureSkillInfo> FigureSkillInfoById_ = new Dictionary<int, FigureSkillInfo>();
        public static List<FigureDefaultStatsSetting> FigureDefaultStatsSettings_ = new List<FigureDefaultStatsSetting>();
        /// <summary>
        /// Unlike the int-keyed figure indexes above, this one is keyed by string, so a caller
        /// needs the string form of the id.
        /// </summary>
        static Dictionary<string, FigureDefaultStatsSetting> FigureDefaultStatsSettingById_ = new Dictionary<string, FigureDefaultStatsSetting>();
        public static List<FigureSearchInfo> FigureSearchInfos_ = new List<FigureSearchInfo>();
        static Dictionary<string, FigureSearchInfo> FigureSearchInfoById_ = new Dictionary<string, FigureSearchInfo>();
        public static List<FigureHitbackInfo> FigureHitbackInfos_ = new List<FigureHitbackInfo>();
        /// <summary>
        /// Two-level index: for an id "x" and a level L, FigureHitbackInfoByIdAndKey_["x"][L]
        /// yields a single row, and each level under "x" holds at most one row.
        /// </summary>
        static Dictionary<string, Dictionary<HitbackLevel, FigureHitbackInfo>> FigureHitbackInfoByIdAndKey_ = new Dictionary<string, Dictionary<HitbackLevel, FigureHitbackInfo>>();
        /// <summary>
        /// Same row type as the nested index above, but grouped: FigureHitbackInfoById_["x"] yields
        /// every row filed under "x" as one list, whatever its level.
        /// </summary>
        static Dictionary<string, List<FigureHitbackInfo>> FigureHitbackInfoById_ = new Dictionary<string, List<FigureHitbackInfo>>();
        public static List<FigureBodyPartsInfo> FigureBodyPartsInfos_ = new List<FigureBodyPartsInfo>();
        /// <summary>
        /// Body-part rows are grouped per string id, so one id can own several rows.
        /// </summary>
        static Dictionary<string, List<FigureBodyPartsInfo>> FigureBodyPartsInfoById_ = new Dictionary<string, List<FigureBodyPartsInfo>>();
        public static List<FigureInteractionInfo> FigureInteractionInfos_ = new List<FigureInteractionInfo>();
        static Dictionary<string, List<FigureInteractionInfo>> FigureInteractionInfoById_ = new Dictionary<string, List<FigureInteractionInfo>>();
        public static List<FigureEnemyRelation> FigureEnemyRelations_ = new List<FigureEnemyRelation>();
        /// <summary>
        /// Single-valued string index: at most one enemy-relation row per id.
        /// </summary>
        static Dictionary<string, FigureEnemyRelation> FigureEnemyRelationById_ = new Dictionary<string, FigureEnemyRelation>();
        public static List<FigurePlanInfo> FigurePlanInfos_ = new List<FigurePlanInfo>();
        static Dictionary<string, List<FigurePlanInfo>> FigurePlanInfoById_ = new Dictionary<string, List<FigurePlanInfo>>();
        public static List<FigureAvatar> FigureAvatars_ = new List<FigureAvatar>();
        static Dictionary<int, FigureAvatar> FigureAvatarById_ = new Dictionary<int, FigureAvatar>();
        public static List<InteractionInfo> InteractionInfos_ = new List<InteractionInfo>();
        /// <summary>
        /// Keyed by a field named Key rather than Id; each key maps to one row.
        /// </summary>
        static Dictionary<string, InteractionInfo> InteractionInfoByKey_ = new Dictionary<string, InteractionInfo>();
        public static List<StatGrowthTable> StatGrowthTables_ = new List<StatGrowthTable>();
        /// <summary>
        /// Same nested pattern as hitback info, with a StatsType as the inner key, so an id plus a
        /// stat type names at most one growth row.
        /// </summary>
        static Dictionary<string, Dictionary<StatsType, StatGrowthTable>> StatGrowthTableByIdAndKey_ = new Dictionary<string, Dictionary<StatsType, StatGrowthTable>>();
        /// <summary>
        /// Grouped companion of the nested index, returning every growth row for one id in a single
        /// list.
        /// </summary>
        static Dictionary<string, List<StatGrowthTable>> StatGrowthTableById_ = new Dictionary<string, List<StatGrowthTable>>();
        public static List<CasualTalkMessage> CasualTalkMessages_ = new List<CasualTalkMessage>();
        /// <summary>
        /// Several casual-talk rows may share one string id; the lookup returns all of them.
        /// </summary>
        static Dictionary<string, List<CasualTalkMessage>> CasualTalkMessageById_ = new Dictionary<string, List<CasualTalkMessage>>();
        public static List<ItemTemplate> Items_ = new List<ItemTemplate>();
        /// <summary>
        /// At most one ItemTemplate per int id.
        /// </summary>
        static Dictionary<int, ItemTemplate> ItemById_ = new Dictionary<int, ItemTemplate>();
        public static List<EquipmentParam> EquipmentParams_ = new List<EquipmentParam>();
        static Dictionary<int, EquipmentParam> EquipmentParamById_ = new Dictionary<int, EquipmentParam>();
        public static List<SkillTreeNode> SkillTreeNodes_ = new List<SkillTreeNode>();
        /// <summary>
        /// Int id mapped to a list, so a single id can cover several skill tree nodes.
        /// </summary>
        static Dictionary<int, List<SkillTreeNode>> SkillTreeNodeById_ = new Dictionary<int, List<SkillTreeNode>>();
        public static List<FigureExclusiveItem> FigureExclusiveItems_ = new List<FigureExclusiveItem>();
        static Dictionary<int, FigureExclusiveItem> FigureExclusiveItemById_ = new Dictionary<int, FigureExclusiveItem>();
        public static List<ItemRecipe> ItemRecipes_ = new List<ItemRecipe>();
        static Dictionary<int, ItemRecipe> ItemRecipeById_ = new Dictionary<int, ItemRecipe>();
        public static List<RecipeProposeMessage> RecipeProposeMessages_ = new List<RecipeProposeMessage>();
        static Dictionary<int, RecipeProposeMessage> RecipeProposeMessageById_ = new Dictionary<int, RecipeProposeMessage>();
        public static List<RecipeEmote> RecipeEmotes_ = new List<RecipeEmote>();
        static Dictionary<int, RecipeEmote> RecipeEmoteById_ = new Dictionary<int, RecipeEmote>();
        public static List<RecipePerformance> RecipePerformances_ = new List<RecipePerformance>();
        static Dictionary<int, RecipePerformance> RecipePerformanceById_ = new Dictionary<int, RecipePerformance>();
        public static List<DropItemSet> DropItemSets_ = new List<DropItemSet>();
        static Dictionary<int, DropItemSet> DropItemSetById_ = new Dictionary<int, DropItemSet>();
        public static List<DropItemLott> DropItemLotts_ = new List<DropItemLott>();
        /// <summary>
        /// Outer int id, inner SkillElement: each pair names at most one lottery row.
        /// </summary>
        static Dictionary<int, Dictionary<SkillElement, DropItemLott>> DropItemLottByIdAndKey_ = new Dictionary<int, Dictionary<SkillElement, DropItemLott>>();
        /// <summary>
        /// Grouped companion listing all lottery rows under one int id, across every SkillElement.
        /// </summary>
        static Dictionary<int, List<DropItemLott>> DropItemLottById_ = new Dictionary<int, List<DropItemLott>>();
        public static List<ShopItem> ShopItems_ = new List<ShopItem>();
        /// <summary>
        /// Shop rows are grouped per int id, so one id can list several items.
        /// </summary>
        static Dictionary<int, List<ShopItem>> ShopItemById_ = new Dictionary<int, List<ShopItem>>();
        public static List<ShopLott> ShopLotts_ = new List<ShopLott>();
        static Dictionary<int, ShopLott> ShopLottById_ = new Dictionary<int, ShopLott>();
        public static List<StatusTemplate> Statuses_ = new List<StatusTemplate>();
        static Dictionary<string, StatusTemplate> StatusById_ = new Dictionary<string, StatusTemplate>();
        public static List<UiSetting> UiSettings_ = new List<UiSetting>();
        static Dictionary<string, UiSetting> UiSettingById_ = new Dictionary<string, UiSetting>();
        public static List<Emoticon> Emoticons_ = new List<Emoticon>();
        static Dictionary<string, Emoticon> EmoticonById_ = new Dictionary<string, Emoticon>();
        public static List<CollaboInfo> CollaboInfos_ = new List<CollaboInfo>();
        /// <summary>
        /// Keyed by a field named CollaboKey, one CollaboInfo per key.
        /// </summary>
        static Dictionary<string, CollaboInfo> CollaboInfoByCollaboKey_ = new Dictionary<string, CollaboInfo>();
        public static List<StoryInfo> StoryInfos_ = new List<StoryInfo>();
        static Dictionary<string, StoryInfo> StoryInfoById_ = new Dictionary<string, StoryInfo>();
        public static List<StoryLott> StoryLotts_ = new List<StoryLott>();
        static Dictionary<int, StoryLott> StoryLottById_ = new Dictionary<int, StoryLott>();
        public static List<MultiStoryEnding> MultiStoryEndings_ = new List<MultiStoryEnding>();
        /// <summary>
        /// Several ending rows may share an int id and come back together as one list.
        /// </summary>
        static Dictionary<int, List<MultiStoryEnding>> MultiStoryEndingById_ = new Dictionary<int, List<MultiStoryEnding>>();
        public static List<StoryNodeInfo> StoryNodeInfos_ = new List<StoryNodeInfo>();
        static Dictionary<string, StoryNodeInfo> StoryNodeInfoById_ = new Dictionary<string, StoryNodeInfo>();
        public static List<ActorInfo> ActorInfos_ = new List<ActorInfo>();
        /// <summary>
        /// Keyed by a field named ActorKey, at most one ActorInfo per key.
        /// </summary>
        static Dictionary<string, ActorInfo> ActorInfoByActorKey_ = new Dictionary<string, ActorInfo>();
        public static List<ScenarioInfo> ScenarioInfos_ = new List<ScenarioInfo>();
        static Dictionary<string, ScenarioInfo> ScenarioInfoById_ = new Dictionary<string, ScenarioInfo>();
        public static List<KeyAmountDatabaseTemplate> KeyAmountDatabaseTemplates_ = new List<KeyAmountDatabaseTemplate>();
        /// <summary>
        /// One KeyAmountDatabaseTemplate per string key.
        /// </summary>
        static Dictionary<string, KeyAmountDatabaseTemplate> KeyAmountDatabaseTemplateByKey_ = new Dictionary<string, KeyAmountDatabaseTemplate>();
        public static List<AnimMoveSpeed> AnimMoveSpeeds_ = new List<AnimMoveSpeed>();
        /// <summary>
        /// Two string keys: the outer and inner strings together pick at most one move-speed row.
        /// </summary>
        static Dictionary<string, Dictionary<string, AnimMoveSpeed>> AnimMoveSpeedByIdAndKey_ = new Dictionary<string, Dictionary<string, AnimMoveSpeed>>();
        /// <summary>
        /// The grouped index here is named ByKey rather than ById, and returns a list of move-speed
        /// rows per string.
        /// </summary>
        static Dictionary<string, List<AnimMoveSpeed>> AnimMoveSpeedByKey_ = new Dictionary<string, List<AnimMoveSpeed>>();
        public static List<PlanTask> PlanTasks_ = new List<PlanTask>();
        static Dictionary<int, PlanTask> PlanTaskById_ = new Dictionary<int, PlanTask>();
        public static List<EffectPreset> EffectPresets_ = new List<EffectPreset>();
        static Dictionary<string, EffectPreset> EffectPresetById_ = new Dictionary<string, EffectPreset>();
        public static List<ActionSkillTemplate> ActionSkills_ = new List<ActionSkillTemplate>();
        static Dictionary<string, ActionSkillTemplate> ActionSkillById_ = new Dictionary<string, ActionSkillTemplate>();
        public static List<CombatAction> CombatActions_ = new List<CombatAction>();
        /// <summary>
        /// A string id can map to several combat actions, returned as one list.
        /// </summary>
        static Dictionary<string, List<CombatAction>> CombatActionById_ = new Dictionary<string, List<CombatAction>>();
        public static List<PartyPlanInfo> PartyPlanInfos_ = new List<PartyPlanInfo>();
        static Dictionary<int, PartyPlanInfo> PartyPlanInfoById_ = new Dictionary<int, PartyPlanInfo>();
        public static List<ScopePattern> ScopePatterns_ = new List<ScopePattern>();
        static Dictionary<string, ScopePattern> ScopePatternById_ = new Dictionary<string, ScopePattern>();
        public static List<InputKeyMapping> InputKeyMappings_ = new List<InputKeyMapping>();
        /// <summary>
        /// Key mappings are grouped per string id, so one id may have several mappings.
        /// </summary>
        static Dictionary<string, List<InputKeyMapping>> InputKeyMappingById_ = new Dictionary<string, List<InputKeyMapping>>();
        public static List<InputKeyBinding> InputKeyBindings_ = new List<InputKeyBinding>();
        /// <summary>
        /// InputKeyBinding has two single-valued indexes, this one by id and the next by path. A
        /// binding can be found from either field, each key naming at most one row.
        /// </summary>
        static Dictionary<string, InputKeyBinding> InputKeyBindingById_ = new Dictionary<string, InputKeyBinding>();
        /// <summary>
        /// Second index over the same binding rows, keyed by path.
        /// </summary>
        static Dictionary<string, InputKeyBinding> InputKeyBindingByPath_ = new Dictionary<string, InputKeyBinding>();
        public static List<InputMapDefaultLayer> InputMapDefaultLayers_ = new List<InputMapDefaultLayer>();
        static Dictionary<string, InputMapDefaultLayer> InputMapDefaultLayerById_ = new Dictionary<string, InputMapDefaultLayer>();
        public static List<AiReservedActionSet> AiReservedActionSets_ = new List<AiReservedActionSet>();
        /// <summary>
        /// Outer and inner strings pick one reserved action set; the grouped index below lists all
        /// sets for an outer id.
        /// </summary>
        static Dictionary<string, Dictionary<string, AiReservedActionSet>> AiReservedActionSetByIdAndKey_ = new Dictionary<string, Dictionary<string, AiReservedActionSet>>();
        static Dictionary<string, List<AiReservedActionSet>> AiReservedActionSetById_ = new Dictionary<string, List<AiReservedActionSet>>();
        public static List<MapTemplate> MapTemplates_ = new List<MapTemplate>();
        static Dictionary<int, MapTemplate> MapTemplateById_ = new Dictionary<int, MapTemplate>();
        public static List<MapCustomPreset> MapCustomPresets_ = new List<MapCustomPreset>();
        static Dictionary<int, MapCustomPreset> MapCustomPresetById_ = new Dictionary<int, MapCustomPreset>();
        public static List<MapStage> MapStages_ = new List<MapStage>();
        static Dictionary<int, MapStage> MapStageById_ = new Dictionary<int, MapStage>();
        public static List<MetaMap> MetaMaps_ = new List<MetaMap>();
        /// <summary>
        /// Meta map rows are grouped per int id.
        /// </summary>
        static Dictionary<int, List<MetaMap>> MetaMapById_ = new Dictionary<int, List<MetaMap>>();
        public static List<AreaSet> AreaSets_ = new List<AreaSet>();
        static Dictionary<string, List<AreaSet>> AreaSetById_ = new Dictionary<string, List<AreaSet>>();
        public static List<AttachRoom> AttachRooms_ = new List<AttachRoom>();
        static Dictionary<string, List<AttachRoom>> AttachRoomById_ = new Dictionary<string, List<AttachRoom>>();
        public static List<MapArea> MapAreas_ = new List<MapArea>();
        /// <summary>
        /// Keyed by a field named AreaId, grouping several map areas under one int.
        /// </summary>
        static Dictionary<int, List<MapArea>> MapAreaByAreaId_ = new Dictionary<int, List<MapArea>>();
        public static List<MapTmx> MapTmxes_ = new List<MapTmx>();
        static Dictionary<string, MapTmx> MapTmxById_ = new Dictionary<string, MapTmx>();
        public static List<MapEventInfo> MapEventInfos_ = new List<MapEventInfo>();
        static Dictionary<string, MapEventInfo> MapEventInfoById_ = new Dictionary<string, MapEventInfo>();
        public static List<MapEnemy> MapEnemies_ = new List<MapEnemy>();
        /// <summary>
        /// Enemy rows are grouped per int id, so one id can carry several enemy rows.
        /// </summary>
        static Dictionary<int, List<MapEnemy>> MapEnemyById_ = new Dictionary<int, List<MapEnemy>>();
        public static List<ShortEventInfo> ShortEventInfos_ = new List<ShortEventInfo>();
        /// <summary>
        /// Keyed by a field named ShortEventKey, one row per key.
        /// </summary>
        static Dictionary<string, ShortEventInfo> ShortEventInfoByShortEventKey_ = new Dictionary<string, ShortEventInfo>();
        public static List<CutinEvent> CutinEvents_ = new List<CutinEvent>();
        static Dictionary<string, CutinEvent> CutinEventById_ = new Dictionary<string, CutinEvent>();
        public static List<GameNotification> GameNotifications_ = new List<GameNotification>();
        /// <summary>
        /// Keyed by a GameNotificationTiming value rather than an id, so each timing maps to at
        /// most one notification.
        /// </summary>
        static Dictionary<GameNotificationTiming, GameNotification> GameNotificationByTiming_ = new Dictionary<GameNotificationTiming, GameNotification>();
        public static List<AiThinkingPatternTable> AiThinkings_ = new List<AiThinkingPatternTable>();
        /// <summary>
        /// One thinking-pattern table per string id.
        /// </summary>
        static Dictionary<string, AiThinkingPatternTable> AiThinkingById_ = new Dictionary<string, AiThinkingPatternTable>();
        /// <summary>
        /// This list and the five that follow have no index dictionary, so callers must search them
        /// in order.
        /// </summary>
        public static List<FigureDebug> FigureDebugs_ = new List<FigureDebug>();
        public static List<AnimationBlendTreeParam> AnimationBlendTreeParams_ = new List<AnimationBlendTreeParam>();
        public static List<EffectCharacterAnimation> EffectCharacterAnimations_ = new List<EffectCharacterAnimation>();
        public static List<EffectAnimation> EffectAnimations_ = new List<EffectAnimation>();
        public static List<EffectAdditionalGround> EffectAdditionalGrounds_ = new List<EffectAdditionalGround>();
        public static List<EffectAdditionalParticle> EffectAdditionalParticles_ = new List<EffectAdditionalParticle>();
        public static List<KeyBindingIcon> KeyBindingIcons_ = new List<KeyBindingIcon>();
        /// <summary>
        /// One KeyBindingIcon per string id.
        /// </summary>
        static Dictionary<string, KeyBindingIcon> KeyBindingIconById_ = new Dictionary<string, KeyBindingIcon>();
        public static List<CookingElement> CookingElements_ = new List<CookingElement>();
        static Dictionary<int, CookingElement> CookingElementById_ = new Dictionary<int, CookingElement>();
        public static List<DishRecipe> DishRecipes_ = new List<DishRecipe>();
        /// <summary>
        /// Grouped by a main-ingredient id, so every recipe sharing that ingredient comes back in
        /// one list.
        /// </summary>
        static Dictionary<int, List<DishRecipe>> DishRecipeByMainIngredientId_ = new Dictionary<int, List<DishRecipe>>();
        public static List<CookingSpeech> CookingSpeeches_ = new List<CookingSpeech>();
        /// <summary>
        /// Cooking speech rows are grouped per int id.
        /// </summary>
        static Dictionary<int, List<CookingSpeech>> CookingSpeechById_ = new Dictionary<int, List<CookingSpeech>>();
        public static List<DishSpecialSpeech> DishSpecialSpeeches_ = new List<DishSpecialSpeech>();
        static Dictionary<int, DishSpecialSpeech> DishSpecialSpeechById_ = new Dictionary<int, DishSpecialSpeech>();
        public static List<CookingStatusRiseRate> CookingStatusRiseRates_ = new List<CookingStatusRiseRate>();
        /// <summary>
        /// Keyed by a field named ApplyScope, with several rise-rate rows allowed per scope.
        /// </summary>
        static Dictionary<string, List<CookingStatusRiseRate>> CookingStatusRiseRateByApplyScope_ = new Dictionary<string, List<CookingStatusRiseRate>>();
        public static List<InitialNutrition> InitialNutritions_ = new List<InitialNutrition>();
        /// <summary>
        /// At most one InitialNutrition row per int id.
        /// </summary>
        static Dictionary<int, InitialNutrition> InitialNutritionById_ = new Dictionary<int, InitialNutrition>();
        /// <summary>
        /// Starts null rather than default-constructed like the configs, so any read before G
        /// assigns it yields null. Only members of G can assign it.
        /// </summary>
        public static UnionFileSystem FileSystem { get; private set; } = null;
        /// <summary>
        /// 1048576 bytes is 1024 × 1024, a 1 MiB array allocated once when G is first initialized.
        /// Being static, this single array is shared by every use in G rather than allocated per
        /// call.
        /// </summary>
        static byte[] buf_ = new byte[1048576];
    }
}

// The master data of the cooking job (G1): the dish made when no recipe matches, what the party says while cooking and
// after eating, and how much each member's stats rise per meal rank (the boot holds the ingredients, the stew's recipe
// and the cooking steps).
using System.Linq;
using Game;
using Master;

public static partial class Program
{
    static partial void CookingTables()
    {
        // The dish offered when the chosen ingredients match no recipe (SelectDishStep's fixed id 2659). Meat with herbs also
        // makes a hunter's stew (BootTables' recipe), which holds a skill for the thief (100013) alone, the fire slash (CombatTables'
        // CombatFireSlash).
        Write("Cooking", "ItemTemplate", new[]
        {
            new ItemTemplate { Id = 2659, Name = "Camp hash", ItemType = ItemType.Food, DefaultMaxCount = 9, Desc = "Whatever was at hand, cooked together." },
            new ItemTemplate { Id = 3302, Name = "Hunter's stew", ItemType = ItemType.Food, DefaultMaxCount = 9, Desc = "A stew with a hunter's trick in it.", PackedItemIds = { 7306 } },
            new ItemTemplate { Id = 7306, Name = "Fire slash", ItemType = ItemType.AttackTech, DefaultMaxCount = 1, Desc = "A slash that feeds the foe's fire.", Rarity = 2 },
        });
        Write("Cooking", "SkillTreeNode", new[] { new SkillTreeNode { Id = 7306, Name = "Fire slash", ActionSkillId = "CombatFireSlash", CooldownFrame = 60 } });
        Write("Cooking", "FigureExclusiveItem", new[] { new FigureExclusiveItem { Id = 7306, FigureTemplateIds = { 100013 }, Available = { true } } });
        // The player and the party (FigureTemplate ids; CookingElement.PreferenceValue follows this order).
        var party = new (int Id, string Avatar)[] { (100001, "Player"), (100002, "Knight"), (100012, "Mage"), (100013, "Thief") };
        Write("Cooking", "CookingElement", new[]
        {
            new CookingElement { Id = 2659, ElementType = CookingElement.Types.Type.Dish, Carbohydrates = 5, Cookery = "Hash", FigureIds = party.Select(p => p.Id).ToList(), PreferenceValue = { 0, 0, 0, 0 } },
            new CookingElement { Id = 3302, ElementType = CookingElement.Types.Type.Dish, Carbohydrates = 10, Cookery = "Stew", FigureIds = party.Select(p => p.Id).ToList(), PreferenceValue = { 1, 1, 1, 1 } },
        });
        // After eating a stew each member says how they liked it (the party's order, one second apart); after eating a
        // hunter's stew its performance hands over the skill (GetItem, the dish's first packed item): the replacement modal
        // asks to put it in place of the skill held.
        Write("Cooking", "RecipePerformance", new[] { new RecipePerformance { Id = 3301, Performance = party.Select((p, i) =>
            new RecipePerformance.Types.PerformanceCode { Type = RecipePerformance.Types.PerformanceType.PreferenceValueChat, Frame = 60 * i, MemberIndex = i }).ToList() },
            new RecipePerformance { Id = 3302, Performance = { new RecipePerformance.Types.PerformanceCode { Type = RecipePerformance.Types.PerformanceType.GetItem, Index = 0 } } } });
        // One line per preference value (0 plain, 1 liked, 2 loved), on choosing ingredients and after eating.
        Write("Cooking", "CookingSpeech", party.SelectMany(p => new[]
        {
            new CookingSpeech { Id = p.Id, DisplayTiming = CookingSpeech.Types.Timing.SelectIngredient, PreferenceValues = { 0, 1, 2 },
                PreferenceValueSpeech = { "{ItemName}? Fine.", "{ItemName}, please.", "{ItemName}! My favourite!" } },
            new CookingSpeech { Id = p.Id, DisplayTiming = CookingSpeech.Types.Timing.AfterEating, PreferenceValues = { 0, 1, 2 },
                PreferenceValueSpeech = { "That filled me up.", "Tasty.", "The best meal in ages!" } },
        }));
        // Stat rises per meal rank (CookingSystemConfig thresholds 0-2, one more for a liked dish): a min and a max per rank.
        // The player's scope is "Player", a member's its avatar key.
        Write("Cooking", "CookingStatusRiseRate", party.SelectMany(p => System.Enum.GetValues<CookingStatusRiseRate.Types.Status>()
            .Select(st => new CookingStatusRiseRate { ApplyScope = p.Avatar, StatusName = st, RankValue = { 0.2f, 0.4f, 0.5f, 0.8f, 1f, 1.5f, 1.5f, 2f } })));
    }
}

// The effects job's master rows: the effect the sword's slash shows (CombatTables' combatSwordSlash: it also paints the
// figure while it plays), and a blow's ground decal.
using System.Linq;
using Game;
using Master;

public static partial class Program
{
    static partial void EffectTables()
    {
        // A blow's hit effect (a figure's FigureAvatar.DamagedEffect "CombatHitSpark") leaves a decal on the floor below it.
        Write("Effect", "EffectAdditionalGround", new[] { new EffectAdditionalGround { SourceNames = "CombatHitSpark", HitNames = "(floor)", EffectNames = "CombatSlashDecal" } });
        // The slash's effect "EffectPrefab/SlashTrail", at the figure (no parts named), taken away by its entry key.
        Write("Effect", "EffectPreset", new[]
        {
            new EffectPreset { Id = "EffectSlashTrail", EffectAssetsName = "SlashTrail", Scale = 1f, ActiveEntryKey = "EffectSlashTrail", UsableFigureType = FigureType.ALL },
        }.Concat(new[] { "001_HitSpark", "101_TeleportSign", "201_SlashTrail" }.Select(name =>
            // The effects the figure debug menu's エフェクト 1-99, 100-199 and 200-299 list (by the number their asset names start
            // with): a blow's spark, the teleport's sign and the slash, shown on the figure until their entry key takes them away.
            new EffectPreset { Id = "Debug" + name, EffectAssetsName = name, Scale = 1f, ActiveEntryKey = "Debug" + name, UsableFigureType = FigureType.ALL })));
    }
}

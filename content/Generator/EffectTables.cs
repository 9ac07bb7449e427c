// The effects job's master rows: the effect the sword's slash shows (CombatTables' combatSwordSlash: it also paints the
// figure while it plays), and a blow's ground decal.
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
        });
    }
}

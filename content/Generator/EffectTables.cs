// The effects job's master rows: a slash that shows its trail effect and paints the player while it plays, and a blow's
// ground decal.
using Game;
using Master;

public static partial class Program
{
    static partial void EffectTables()
    {
        // The slash creates the preset's effect ("EffectPrefab/SlashTrail") at the figure (no parts named), and takes it
        // away by its entry key 15 frames later; meanwhile the figure's meshes carry the material "Material/EffectGlow".
        Write("Effect", "ActionSkillTemplate", new[]
        {
            new ActionSkillTemplate
            {
                Id = "EffectSlash", Name = "Slash with trail", ActionFrame = 20,
                PlaySkillEvents =
                {
                    new SkillEventCode { Type = SkillEventType.Effect, Key = "EffectSlashTrail" },
                    new SkillEventCode { Type = SkillEventType.RemoveEffect, Key = "EffectSlashTrail", StartF = 15 },
                    new SkillEventCode { Type = SkillEventType.AddMat, Key = "EffectGlow" },
                    new SkillEventCode { Type = SkillEventType.RemoveMat, Key = "EffectGlow", StartF = 15 },
                },
            },
        });
        // A blow's hit effect (a figure's FigureAvatar.DamagedEffect "CombatHitSpark") leaves a decal on the floor below it.
        Write("Effect", "EffectAdditionalGround", new[] { new EffectAdditionalGround { SourceNames = "CombatHitSpark", HitNames = "(floor)", EffectNames = "CombatSlashDecal" } });
        Write("Effect", "EffectPreset", new[]
        {
            new EffectPreset { Id = "EffectSlashTrail", EffectAssetsName = "SlashTrail", Scale = 1f, ActiveEntryKey = "EffectSlashTrail", UsableFigureType = FigureType.ALL },
        });
    }
}

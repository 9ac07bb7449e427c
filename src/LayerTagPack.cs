/*
 * Central tag and layer names, plus layer masks and LayerData objects that Init resolves from
 * those names through Unity's LayerMask API. The static properties hold their defaults until Init
 * runs: a mask of 0 and null LayerData. Init therefore has to be called before any of them is
 * read.
 */
using UnityEngine;

public static class LayerTagPack
{
    #region タグ
    
    public const string FIGURE_TAG              = "Figure";
    public const string PUSH_BOX_TAG            = "PushBox";
    public const string HIT_BOX_TAG             = "HitBox";
    public const string HURT_BOX_TAG            = "HurtBox";
    public const string AVATAR_PARTS_POINT_TAG  = "PartsPoint";
    public const string WALL_TAG                = "MapWall";
    public const string TRANSPARENT_WALL_TAG    = "MapTransparentWall";
    public const string GROUND_TAG              = "MapGround";
    public const string INTERACTION_SPOT_TAG    = "InteractionSpot";
    public const string GIMMICK_TAG             = "Gimmick";
    public const string AUTO_ACT_GIMMICK_AREA_TAG = "AutoActGimmickArea";
    public const string TRAP_TAG                = "Trap";
    public const string ENVIRONMENT_OBJECT_TAG  = "EnvironmentObject";
    public const string DEATH_ZONE              = "DeathZone";
    public const string MAIN_CAMERA_TAG         = "MainCamera";
    public const string FOG_OF_WAR_TAG          = "FogOfWar";

    #endregion

    #region レイヤー
    
    public const string PUSH_BOX_ONLY_LAYER     = "PushBoxOnly";
    public const string PUSH_BOX_LAYER          = "PushBox";
    public const string HIT_BOX_LAYER           = "HitBox";
    public const string HIT_BOX_ONLY_LAYER      = "HitBoxOnly";
    public const string HURT_BOX_LAYER          = "HurtBox";
    public const string GHOST_HURT_BOX_LAYER    = "GhostHurtBox";
    public const string FIELD_LAYER             = "Field";
    public const string MINI_MAP_LAYER          = "MiniMap";
    public const string RENDER_LAYER_4          = "RenderLayer4";
    /// <summary>
    /// These stay null until Init assigns them.
    /// </summary>
    public static LayerTagPack.LayerData PushBoxOnly { get; private set; }
    public static LayerTagPack.LayerData HurtBox { get; private set; }
    public static LayerTagPack.LayerData GhostHurtBox { get; private set; }
    public static LayerTagPack.LayerData FieldLayer { get; private set; }

    #endregion

    /// <summary>
    /// Holds the name, index and mask of one layer, all resolved once in the constructor.
    /// </summary>
    public class LayerData
    {
        public string Name { get; private set; }
        public int    Index { get; private set; }
        public LayerMask Mask { get; private set; }

        /// <summary>
        /// The value compared here is a layer index such as GameObject.layer, not a mask.
        /// </summary>
        public bool IsSameIndex(int value)
        {
            return value == Index;
        }

        public LayerData(string name)
        {
            Name  = name;
            // NameToLayer returns -1 for a name that is not defined in the project. GetMask skips
            // such names and otherwise sets bit 1 << index. For example, layer 8 gives Index 8 and
            // Mask 256.
            Index = LayerMask.NameToLayer(name);
            Mask  = LayerMask.GetMask(name);
        }
    }

    /// <summary>
    /// Each of these is mask 0 until Init runs.
    /// </summary>
    public static LayerMask FieldLayerMask { get; private set; }
    public static LayerMask VisibilityTargetLayerMask { get; private set; }
    public static LayerMask PushBoxLayerMask { get; private set; }
    public static LayerMask HitBoxOnlyLayerMask { get; private set; }
    public static LayerMask FogOfWayLayerMask { get; private set; }

    public static void Init()
    {
        FieldLayerMask              = LayerMask.GetMask(FIELD_LAYER);
        // This ORs both layer bits together. For example, layers 9 and 10 give 512 | 1024 = 1536.
        VisibilityTargetLayerMask   = LayerMask.GetMask(PUSH_BOX_LAYER, FIELD_LAYER);
        PushBoxLayerMask            = LayerMask.GetMask(PUSH_BOX_LAYER);
        HitBoxOnlyLayerMask         = LayerMask.GetMask(HIT_BOX_LAYER);
        FogOfWayLayerMask           = LayerMask.GetMask(RENDER_LAYER_4);
        
        // Each call to Init builds new LayerData objects.
        PushBoxOnly     = new LayerData(PUSH_BOX_ONLY_LAYER);
        HurtBox         = new LayerData(HURT_BOX_LAYER);
        GhostHurtBox    = new LayerData(GHOST_HURT_BOX_LAYER);
        FieldLayer      = new LayerData(FIELD_LAYER);
    }
}

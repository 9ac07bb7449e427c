namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// Numeric values are sparse and grouped in blocks, so stored map data depends on them; never
    /// renumber an existing member, only add new ones at free values.
    /// </summary>
    public enum TileTypes
    {
        /** 未定義 */
        Undefined = 0,

        /** 空白 */
        Void = 1,

        /** 壁A */
        WallA = 2,

        /** 床A */
        FloorA = 3,

        /** 水場A */
        WaterA = 4,

        /// <summary>
        /// Ground sits at 7 with 5 and 6 left free, so a new member must not reuse a neighbouring
        /// value by counting members.
        /// </summary>
        Ground = 7,

        /** 縁A */
        EdgeA = 8,

        /** 手すりA */
        HandrailA = 9,

        /** 落とし穴（？） */
        Abyss = 10,

        /** 明かりLayout */
        TorchSingle = 22,

        /// <summary>
        /// TorchDouble shares the light layout group started by TorchSingle at 22.
        /// </summary>
        TorchDouble = 23,

        /// <summary>
        /// TorchGround closes the light layout group at 24; 25 is left free before Guardwall.
        /// </summary>
        TorchGround = 24,

        /** 柵 */
        Guardwall = 26,

        /** 壁B */
        WallB = 61,

        /** 壁C */
        WallC = 62,

        /** 壁D */
        WallD = 63,

        /** 壁P */
        WallP = 80,

        /** 床B */
        FloorB = 81,

        /** 床C */
        FloorC = 82,

        /** 床D */
        FloorD = 83,

        /** 床P */
        FloorP = 100,

        /** 縁B */
        EdgeB = 101,

        /** 縁C */
        EdgeC = 102,

        /** 縁D */
        EdgeD = 103,

        /** 縁P */
        EdgeP = 120,

        /** 手すりB */
        HandrailB = 121,

        /** 手すりC */
        HandrailC = 122,

        /** 手すりD */
        HandrailD = 123,

        /** 手すりP */
        HandrailP = 140,

        /** 窓壁 UD */
        WallWindowUD = 201,

        /** 窓壁 LR */
        WallWindowLR = 202,

        /** 小物 */
        Sundries = 221,

        /** 絨毯 */
        Carpet = 222,

        /** 拷問器具 */
        TortureDevices = 223,

        /** 金属製の机 */
        MetalTable = 224,
             
        /** 金属製の椅子 */
        MetalChair = 225,

        /** ランドマーク */
        LandMark = 226,

        /** 金属製の像 */
        MetalStatues = 227,

        /** 金属製の柵 */
        MetalFence = 228,

        /** 飛び込み台 */
        JumpRamp = 229,

        /** 布の装飾 */
        Tapestry = 230,

        /* エレベーター */
        Elevator = 231,

        /** 天井トラップ */
        CeilingTrap = 232,

        /** キャンプ地帯 */
        CampZone = 233,

        /** エネミー A */
        EnemyA = 241,

        /// <summary>
        /// EnemyB to EnemyI continue the enemy block from EnemyA at 241, one value per letter,
        /// ending at 249.
        /// </summary>
        EnemyB = 242,

        EnemyC = 243,

        EnemyD = 244,

        EnemyE = 245,

        EnemyF = 246,

        EnemyG = 247,

        EnemyH = 248,

        EnemyI = 249,

        /** 装飾草 */
        GrassSpec = 261,

        /** オブジェクト */
        TerrainObject = 262,

        /** ポイントライト */
        PointLight = 263,

        /** 武器棚 */
        WeaponRack = 264,

        /** アラーム(パーティ) */
        AlarmToParty = 265,

        /** 巨大オブジェクト */
        MegaGiantObject = 266,

        /** テレポーター */
        Teleporter = 267,

        /** 篝火 */
        Brazier = 268,

        /** 領域ステップ */
        AreaStair = 269,

        /** 登って行くオブジェクト */
        ClimbableObject = 270,

        /** 構造物OBJ */
        StructureObject = 271,

        /** ソウル */
        Soul = 272,

        /** 梯子 */
        Ladder = 273,

        /** インタラクトスイッチ */
        InteractSwitch = 274,

        /** 扉 */
        FloodGate = 275,

        /** ペイント */
        Paint = 276,

        /** 滝 */
        Waterfall = 277,

        /** キャビネット */
        Cabinet = 278,

        /** 椅子 */
        Chair = 279,

        /// <summary>
        /// Props sits at 280 between Chair and the collapsing walls; the value alone identifies it
        /// in map data.
        /// </summary>
        Props = 280,

        /** 崩れる壁 UD */
        CollapseWallUD = 281,

        /** 崩れる壁 LR */
        CollapseWallLR = 282,

        /* ボス専用の扉 UD */
        DoorBossUD = 283,
        
        /* ボス専用の扉 LR */
        DoorBossLR = 284,

        /* ゲートなどで繋いでいる場所を視覚的にごまかすための壁 */
        Stair = 285,
        
        /* 穴だけ空いてる壁 UD */
        WallWithHoleUD = 286, 
        
        /* 穴だけ空いてる壁 LR */
        WallWithHoleLR = 287,

        /* 破壊できる壁 UD */
        BreakableWallUD = 288,

        /* 破壊できる壁 LR */
        BreakableWallLR = 289,

        /* ダンジョン突入口のオブジェクト */
        Entrance = 290,

        /* ボスマップから探索済みのマップに戻る際の出口のゲート */
        ExitGateUD = 291,

        /* ボスマップから探索済みのマップに戻る際の出口のゲート */
        ExitGateLR = 292,
        
        /* 透明割れる壁UD */
        SeeThroughWallUD = 293,
        
        /* 透明割れる壁LR */
        SeeThroughWallLR = 294,
        
        /* 透明アーチ壁UD */
        WallArchUD = 295,
        
        /* 透明アーチ壁LR */
        WallArchLR = 296,
        
        /* 暖炉UD */
        FireplaceUD = 297,
        
        /* 暖炉LR */
        FireplaceLR = 298,
        
        /* ニッチUD */
        NicheUD = 299,
        
        /* ニッチLR */
        NicheLR = 300,
        
        /* 領域Layout①*/
        Area1 = 321,

        /* 領域Layout②*/
        Area2 = 322,

        /* 領域Layout③*/
        Area3 = 323,

        /* 領域Layout④*/
        Area4 = 324,

        /* 領域Layout⑤*/
        Area5 = 325,

        /* 領域Layout⑥*/
        Area6 = 326,

        /* 領域Layout⑦*/
        Area7 = 327,

        /* 領域Layout⑧*/
        Area8 = 328,

        /* 領域Layout⑨*/
        Area9 = 329,

        /* 領域Layout⑩ */
        Area10 = 330,

        /* 岩 */
        Rock = 341,

        /* 扉 UD */
        DoorUD = 342,

        /* 扉 LR */
        DoorLR = 343,

        /* 門 UD */
        GateUD = 344,

        /* 門 LR */
        GateLR = 345,

        /* ランダムドア UD */
        RandomDoorUD = 346,

        /* ランダムドア LR */
        RandomDoorLR = 347,

        /* 穴が空いた壁、UD */
        PeeHoleUD = 348,

        /* 穴が空いた壁、LR */
        PeeHoleLR = 349,

        /** 火の罠 */
        FireTrap = 351,

        /** 一方通行ドア(上方向) */
        OneWayDoorU = 354,

        /** 一方通行ドア(下方向) */
        OneWayDoorD = 355,

        /** 一方通行ドア(左方向) */
        OneWayDoorL = 356,

        /** 一方通行ドア(右方向) */
        OneWayDoorR = 357,

        /** ドア UD */
        DoorVerticalUD = 358,

        /** ドア LR */
        DoorVerticalLR = 359,

        /** 割れる可能性のある瓶 */
        BrokenObject = 360,

        /** スタート地点 */
        Start = 361,

        /** 何かしらのトリガー */
        EventTrigger = 362,

        /** 宝箱 */
        Treasure = 363,

        /** キャンプ地 */
        Camp = 364,

        /* コンパニオン */
        Companion = 365,

        /** アラーム(範囲) */
        AlarmToRange = 367,

        /** 木の箱 */
        WoodenBox = 368,
        
        /** 看板 */
        Signboard = 369,
        
        /** 壺 */
        Pot = 370,
        
        /** 草 */
        Grass = 371,
        
        /** 床の模様 */
        FloorPattern = 372,
        
        /** 蛇口 */
        Faucet = 373,
        
        /** 机一式 */
        TableSet = 374,
        
        /** 霧の中を照らすスポットライト */
        SpotLightInFog = 375,
        
        /** 篝火 */
        Bonfire = 376,
        
        /** spotライト*/
        SpotLight = 377,
        
        /** 棺桶 */
        Coffin = 378,
        
        /** 使用で消えるアイテム */
        DropItem = 379,
        
        /** 女神像 */
        GoddessStatue = 380,

        /** NPC */
        NPC = 382,

        /** キャンプ地停滞中コンパニオン */
        CompanionsOnCamp = 384,

        /** 血溜まり */
        BloodStain = 385,

        /** 壁の血溜まり */
        BloodStainOnWall = 386,

        /** 拷問に処されるコンパニオン */
        PainedCompanion = 387,

        /** 墓石 */
        Tombstone = 388,

        /** 樽 */
        Barrel = 389,

        /** マットな塗料 */
        MmattePaint = 390,

        /** 霧 */
        Fog = 391,
        
        /** 矢の罠 */
        ArrowTrap = 392,
        
        /** グランドの罠 */
        GroundTrap = 393,

        /* 釣り */
        FishingPoint = 394,

        /* 木 */
        Tree = 395,
        
        /* 基壇 */
        Pedestal = 396,
        
        /* 崩れる床 */
        CollapseGround = 397,
        
        /* 橋 */
        Bridge = 398,
        
        /* テント */
        Tent = 399,
        
        /// <summary>
        /// Fence is at 400, directly before the structure and unbreakable tile block that starts at
        /// 401.
        /// </summary>
        Fence = 400,
        
        /* 構造物ブロック。Askで何かにくっついてるかなど判定できる */
        Structure = 401,

        /** 敵の攻撃で破壊せれないタイル WAll */
        FixedWall = 402,

        /** 敵の攻撃で破壊せれないタイル ground */
        FixedGround = 403,

        /* 角 破壊不能 */
        Corner = 404,

        /* 破壊不可能な縁 */
        FixedEdge = 405,

        /* 破壊不可能だけど任意 */
        FixEdgeMustDelete = 406,

        /* 角 破壊不能。明かりがつく */
        EdgeCornerMustDelete = 407,
        
        /// <summary>
        /// The tiles from 408 to 412 carry their descriptions as trailing comments rather than doc
        /// comments.
        /// </summary>
        WallWithTorch = 408, //松明が付く壁

        OutsideDarkWall = 409, // 薄暗い壁

        FixedOutsideDarkWall = 410, // 薄暗い壁。破壊不能。

        CorridorGrid = 411, // 通路タイルインデックス

        StructureFog = 412, // フォグ内にある構造物ブロック。破壊不能。
        
        
        // 破壊不能(ボス戦専用・ループから戻っても残っているタイル)
        FixedWallA = 461,
        /// <summary>
        /// Wall variants B, C and O keep the same offsets as the breakable set: 461 to 463 for B
        /// and C, 480 for O.
        /// </summary>
        FixedWallB = 462,
        FixedWallC = 463,
        FixedWallO = 480,

        // 破壊不能(ボス戦専用・ループから戻っても残っているタイル)
        FixedFloorA = 481,
        /// <summary>
        /// Floor variants follow the same pattern as the fixed walls, 20 values higher, 481 to 483
        /// and 500.
        /// </summary>
        FixedFloorB = 482,
        FixedFloorC = 483,
        FixedFloorO = 500,
        // ここから下は任意
        
        /* 建物 */
        Building = 763,
    }
}

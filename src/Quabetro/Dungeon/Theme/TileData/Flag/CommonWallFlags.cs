namespace Quabetro.Dungeon.Theme.TileData.Flag
{
    /// <summary>
    /// 角に実装されている情報（共通で使われる場合が多い）
    /// </summary>
    public enum CommonWallFlags
    {
        /// <summary>
        /// オブジェクトタイプ
        /// </summary>
        ObjectType,
        /// <summary>
        /// 単独・単純に設置される壁
        /// </summary>
        ObjectType_CornerSingleGrid_F,
        /// <summary>
        /// 3方向
        /// </summary>
        ObjectType_Cross_E,
        /// <summary>
        /// T字（3方向）
        /// </summary>
        ObjectType_TRoad_D,
        /// <summary>
        /// タイプA
        /// </summary>
        ObjectType_Corner_A,
        /// <summary>
        /// タイプB
        /// </summary>
        ObjectType_Corner_B,
        /// <summary>
        /// 終端点
        /// </summary>
        ObjectType_EndPoint_C,
        /// <summary>
        /// The variants below have no descriptions; the suffix letter matches the end point letter
        /// C.
        /// </summary>
        ObjectType_WallEndPoint_C,
        ObjectType_HorizontalStraight_C,
        ObjectType_VerticalStraight_C,

        /// <summary>
        /// 地面の有無
        /// </summary>
        Has_Ground,
        /// <summary>
        /// Ground that cannot be walked on.
        /// </summary>
        Has_NotWalkAbleGround,

        /// <summary>
        /// 俺的に見た向き
        /// </summary>
        SideDirection,
        /// <summary>
        /// 設置されている向き（単体）
        /// </summary>
        SideDirection_Single,
        /// <summary>
        /// 向かい合わせ
        /// </summary>
        SideDirection_Double,

        /// <summary>
        /// 位置の高さ
        /// </summary>
        HeightType,
        /// <summary>
        /// 下部分のパーツ
        /// </summary>
        HeightType_DownPart,
        /// <summary>
        /// 中間パーツ
        /// </summary>
        HeightType_MidPart,
        /// <summary>
        /// 上部分パーツ
        /// </summary>
        HeightType_UpPart,
        /// <summary>
        /// 独立したパーツ
        /// </summary>
        HeightType_IndPart,

        /// <summary>
        /// 向いてる方向
        /// </summary>
        /// <returns></returns>
        FaceTo,
        /// <summary>
        /// 上方向
        /// </summary>
        FaceTo_Up,
        /// <summary>
        /// 下方向
        /// </summary>
        FaceTo_Down,
        /// <summary>
        /// 左方向
        /// </summary>
        FaceTo_Left,
        /// <summary>
        /// 右方向
        /// </summary>
        FaceTo_Right,

        /// <summary>
        /// 仮の地形として置き換えるかどうか
        /// </summary>
        IsTileForReplace,
    
        /// <summary>
        /// 所定の角度の回転
        /// </summary>
        Rotation,
        /// <summary>
        /// Rotation variants in 90 degree steps.
        /// </summary>
        Rotation_0,
        Rotation_90,
        Rotation_180,
        Rotation_270,
    }
}

namespace Game
{
    /// <summary>
    /// Ordered roughly by strength from WeakHit to Launch; 0 means no hitback.
    /// </summary>
    public enum HitbackLevel
    {
        NoneHitbackLevel = 0,

        WeakHit = 1,      // 弱ヒット
        Light   = 2,      // 軽傷ヒットバック 機械的死亡時は記録しない
        Medium  = 3,      // 中傷ヒットバック
        Heavy   = 4,      // 重傷ヒットバック
        BlowAway = 5,    // 吹っ飛ばし
        Smash    = 6,    // 叩きつけ
        /// <summary>
        /// CrashHitback carries the same comment as Smash but is its own value, 7.
        /// </summary>
        CrashHitback = 7,//叩きつけ
        Launch = 8, //打ち上げ        
    }
}

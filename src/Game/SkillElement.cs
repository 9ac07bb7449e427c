/*
 * Declares skill damage elements with All at 0, and skill event attribute bits whose explicit
 * powers of two can be OR-combined.
 */
namespace Game
{
    public enum SkillElement
    {
        All,

        // 足す場合はこの下
        Standard,
        /// <summary>
        /// Implicit numbering gives Standard 1 through Poison 6; appending keeps these values,
        /// inserting shifts them.
        /// </summary>
        Fire,
        Frost,
        Lightning,
        Magic,
        Poison,
    }

    public enum SkillEventAttribute
     {
         NoneSkillEventAttributeType = 0,
         FromInventory = 1, // Party->Playerのコピー
         FromParty = 2,
         NoAssist = 4, // アシストしない
         UseAssist = 8, // アシストを使う
         UseClashToWall = 16, // 壁に吹き飛んだときの衝撃を発生させる
         Backstab = 32,  // 裏取り
         DigitalDir = 64,  // 方向を８方位に丸める
         WhenNotDying = 128,  // 倒れている時には数えない
         IsPotion = 256,  // ポーション類系なら
         Stripping = 512,
         NoNavMesh = 1024,
         LeaveFromWorldOnDeath = 2048, // DeathStatusがついた場合にWorldから離脱する設定
         Reverse = 4096,
         Solo = 8192, // ヘイトを１あげる
     }
}

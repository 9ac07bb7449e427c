/*
 * Options passed along with damage: the name of the hit part and two flags that limit when damage
 * applies.
 */
namespace Game
{
   public struct DamageOption
   {
      public string HitParts;

      /// <summary>死亡していない時にのみダメージ処理を実行する</summary>
      public   bool WhenNotDying;
      
      /// <summary>対象が瀕死状態の時には、ダメージ処理を実行しない</summary>
      public   bool DyingInvalid;
   
   }
}

/*
 * Sets the default state of the first EasyAnimator under a GameObject from DefaultAnimation.
 */
using RenriRia;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IAnimatable
  {
    string DefaultAnimation { get; }

    public void SetState (GameObject g)
    {
      var animator = g.GetComponentInChildren<EasyAnimator> (); 
      // With no EasyAnimator, an empty DefaultAnimation is accepted silently; only a named one is
      // an error.
      if (animator == null)
      {
        if (!DefaultAnimation.IsNullOrEmpty())
        {
          throw new System.Exception(Game.Marker.D($"[{g.name}] モーションの初期設定に失敗しました.\nAnimator がアタッチされている GameObject に EasyAnimator をアタッチしてください.").Text);
        }
      }
      else
      {
        animator.DefaultState = DefaultAnimation;
      }
    }
  }
}

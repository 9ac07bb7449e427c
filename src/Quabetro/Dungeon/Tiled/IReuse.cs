/*
 * Copies Reusable into the first Protocol.IReuse found on a GameObject or its children, and throws
 * if there is none.
 */
using RenriRia;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IReuse
  {
    bool Reusable { get; set; }

    public void Apply (GameObject g)
    {
      var comp = g.GetComponentInChildren<Protocol.IReuse>();
      if (comp != null)
      {
        comp.Reusable = Reusable;
      }
      else
      {
        throw new System.Exception(Game.Marker.D($"[{g.name}] {nameof(Reusable)} パラメータを使用するために {nameof(Protocol.IReuse)} インターフェースを持つコンポーネントのアタッチが必要です.\n{this}").Text);
      }
    }
  }
}

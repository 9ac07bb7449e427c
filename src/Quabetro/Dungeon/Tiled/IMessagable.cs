/*
 * Copies Text into every IMessageText component on a GameObject and its children, inactive ones
 * included, unless Text is empty.
 */
using Quabetro.Protocol;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IMessagable : IMessageText
  {
    public void Apply (GameObject g)
    {
      if (Text.IsNullOrEmpty())
      {
        return;
      }
      
      foreach (var comp in g.GetComponentsInChildren<IMessageText>(true))
      {
        comp.Text = Text;
      }
    }
  }
}

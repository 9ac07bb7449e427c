/*
 * Configures item dispensers and runs initializers on the components under a GameObject.
 */
using Quabetro.Protocol;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IDispenser : IItemLot
  {
    public void Apply (GameObject g)
    {
      // Prob alone does nothing here. Each dispenser gets all three values before Fill runs.
      if ((Lottery == 0) && (Fixed == 0))
      {
        return;
      }

      foreach (var dispenser in g.GetComponentsInChildren<Protocol.IDispenser>(true))
      {
        dispenser.Prob = Prob;
        dispenser.Lottery = Lottery;
        dispenser.Fixed = Fixed;
        dispenser.Fill();
      }
    }
  }

  public interface IInitializable
  {
    public void Init (GameObject g)
    {
      // Only active components are found, since includeInactive is not passed.
      foreach (var initializer in g.GetComponentsInChildren<Protocol.IInitializable>())
      {
        initializer.Init();
      }
    }
  }
}

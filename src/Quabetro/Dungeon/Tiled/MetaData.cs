/*
 * Declares how map metadata is loaded and finalized, draws area and section budgets from stage
 * master data, and links the loaded objects to one another by id.
 */
using System.Collections.Generic;
using System.Linq;
using RenriRia;
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Threading;
using Master;
using static Master.Extension;

namespace Quabetro.Dungeon.Tiled
{
  public interface IMetaData : ITmx, IPoolable
  {
    #region Method

    IEnumerable<Lot> Finalize (MapStage masterData, IEnumerable<string> blackList, int budget);
    UniTask LoadTmx (CancellationToken token);
    void FixFrame (MapStage masterData);

    IEnumerable<Tmx> GetTmxes ();

    #endregion

    #region Budget

    public static int CalcAreaBudget (MapStage masterData)
    {
      return Randomizer.GetOrRandomRange(masterData.Budget);
    }

    public static int CalcSectionBudget (MapStage masterData)
    {
      return Randomizer.GetOrRandomRange(masterData.ExtraBudget);
    }

    #endregion
  }

  public interface ITmx : IPoolable
  {
    string FileName { get; }
    GridData<int> Layer { get; }
    Vector2Int Size { get; }

    IEnumerable<T> GetObjects<T> () where T : class;

    new void Link ()
    {
      // Every ILinkable gets the whole object list, so a link can point to any object in the same
      // map regardless of the order in which objects were loaded.
      var total = GetObjects<IObject>();

      foreach (var linker in total.Where(v => v is ILinkable))
      {
        (linker as ILinkable).Link(total);
      }
    }
  }
}

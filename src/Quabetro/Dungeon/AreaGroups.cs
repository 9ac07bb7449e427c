#if UNITY_EDITOR
#endif
using System.Collections.Generic;
using System.Linq;
using Game;
using Master;
using static Master.AreaGroup.Types;

namespace Quabetro.Dungeon
{
  public class AreaGroups
  {
    private readonly IEnumerable<AreaGroup> areaGroups_;

    public static AreaGroups Create(MapStage masterData)
    {
      var areaGroups = masterData.AreaGroups.Select(v => new AreaGroup.InitialParam { AreaGroup = v })
                                              .Select(v => new AreaGroup(v, masterData.Id));

      var list = new List<AreaGroup>(masterData.AreaGroups.Count);
      list.AddRange(areaGroups);
      return new AreaGroups(list);
    }

    private readonly Dictionary<int, int> reserved_ = new Dictionary<int, int>();

    public AreaGroups(IEnumerable<AreaGroup> value)
    {
      areaGroups_ = value;
      prePick();
    }

    void prePick()
    {
      reserved_.Clear();

      foreach (var src in areaGroups_)
      {
        foreach (var (areaId, areaArrangementId) in src.Pick(LotTypes.RequiredAny, reserved_.Keys).Where(v => !v.Item1.Equals(0)))
        {
          reserved_[areaId] = areaArrangementId;
        }
      }

    }

    public void Reset()
    {
      foreach (var src in areaGroups_)
      {
        src.Reset();
      }
      prePick();
    }

    /// <summary>
    /// エリアに該当する配置リストをランダムで取得する
    /// </summary>
    /// <param name="areaId"></param>
    /// <returns></returns>
    public IEnumerable<MapArea> Pick(int areaId)
    {
      if (reserved_.ContainsKey(areaId))
      {
        return G.FindMapAreaByAreaId(reserved_[areaId]);
      }

      var candidate = areaGroups_.Where(v => v.Contains(areaId) && v.CanPick).RandomAt();
      return candidate != null ? G.FindMapAreaByAreaId(candidate.Pick()) : Enumerable.Empty<MapArea>();
    }

    public Dictionary<int, Palette> GetPaletteTable()
    {
      var table = new Dictionary<int, Palette>();

      var list = areaGroups_.ToList();

      var idx = 1;
      while (list.Exists(v => v.Contains(idx)))
      {
        table[idx] = list.First(v => v.Contains(idx)).Palette;
        idx++;
      }

      return table;
    }
  }
}

/*
 * Marks map objects as losers by connection direction, by chance or by closeness to the start.
 * Each filter only ever sets IsLoser to true, so a mark from an earlier filter is kept.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Quabetro.Dungeon.Tiled.Enums;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IFilterableByConnection : IFilter, IParser
  {
    Direction Dir { get; set; }
    
    public void Filtering (IEnumerable<Direction> dirs)
    {
      var obj = this as Object;
      Logger.Log($"[{obj.FileName}, {obj.Id}] {Dir} 接続方向: {dirs.ToText(",")}.", "IFilterableByConnection");

      foreach (var v in dirs)
      {
        // A direction matches when all its bits are set in Dir. With Dir holding two flags, either
        // one alone matches, but a direction carrying any other bit does not.
        if ((v & Dir) == v)
        {
          Logger.Log($"[{obj.FileName}, {obj.Id}] 接続方向によってフィルタリングされました.", "IFilterableByConnection");
          IsLoser = true;
          break;
        }
      }
    }

    void IParser.Parse (XElement element)
    {
      Dir = Enum.Parse<Direction>(element.LastAttribute.Value);
    }
  }

  public interface IFilterableByProb : IFilter
  {
    int Prob { get; set; }

    public bool Filtering ()
    {
      // A Prob of 0 or below never filters.
      IsLoser = IsLoser | (Prob > 0 && !Randomizer.RandomProb(Prob));
      return IsLoser;
    }
  }

  public interface IFilterableByStartPoint : IAreaId, IFilter, IPosition
  {
    bool RemoveIfNearTheStart { get; }
    const float RADIUS = 10;

    public void Filtering (Vector3 startPosition, int areaId)
    {
      if (!RemoveIfNearTheStart)
      {
        return;
      }
      
      // Distance is measured in 3D, height included, and counts only within the same area.
      var isNear = (areaId == AreaId && Vector3.Distance(Position, startPosition) <= RADIUS);
      
      if (GameSetting.IsEditor)
      {
        var obj = this as Object;
        Logger.Log($"[{obj.FileName}, {obj.Id}] スタート地点によるフィルタリング: {isNear}", nameof(DungeonGenerator));
      }

      IsLoser = IsLoser || isNear;
    }
  }
}

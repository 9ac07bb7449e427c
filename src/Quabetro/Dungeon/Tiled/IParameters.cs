/*
 * Small per-object parameters applied to spawned GameObjects: scale, vertical offset, variant
 * choice from a list, random placement, turn matching, light settings and size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.RoomGroup;
using Quabetro.Gimmick;
using RenriRia;
using UnityEngine;
using Random = System.Random;
using Math = System.Math;

namespace Quabetro.Dungeon.Tiled
{
  public interface IScalable
  {
    Vector2Int Scale { get; }

    public void Apply (GameObject g)
    {
      // The map's 2D scale goes onto x and z, y stays 1, and any earlier local scale is replaced.
      var scale = new Vector3(Scale.x, 1, Scale.y);
      g.transform.localScale = scale;
    }
  }

  public interface IHeight
  {
    float Height { get; set; }

    public void Apply (GameObject g)
    {
      // Adds to the current position, so each call raises the object again.
      g.transform.position += Vector3.up * Height;
    }
  }

  public interface IVariant
  {
    int Id { get; set; }

    public int GetOrRandom (int maxNum)
    {
      return Id == 0 ? Randomizer.RandomRange(0, maxNum) : Id;
    }

    public T GetOrRandom<T> (IEnumerable<T> items)
    {
      // The random branch draws 0 to count - 1 (both ends included) and is used as the index
      // directly; a set Id is 1-based, so it is shifted down by one.
      int no = Math.Max(0, Id == 0 ? GetOrRandom(items.Count() - 1) : Id - 1);

      // With 3 items, Id 3 picks index 2 and Id 4 throws; this check runs after the index is
      // worked out.
      if (Id > items.Count())
      {
        throw new System.Exception(Game.Marker.D($"Id: {Id} のオブジェクトはありません.\n{this}").Text);
      }
      
      return items.ElementAt(no);
    }

    public GameObject TryGetRandomObject (IList<GameObject> list)
    {
      if (Id > list.Count)
      {
        throw new System.Exception(Game.Marker.D($"Id: {Id} のオブジェクトはありません.\n{this}").Text);
      }

      // With Id 0 the random range covers every index from 0 to Count - 1; a set Id
      // is 1-based, so it is shifted down by one, clamped at 0.
      int no = Math.Max(0, Id == 0 ? GetOrRandom(list.Count - 1) : Id - 1);

      return list[no];
    }

    public GameObject TryGetObjectFromList (IList<GameObject> list)
    {
      // Unlike the methods above, Id is a 0-based index here: with 3 objects, Id 2 picks list[2],
      // Id 3 throws and a negative Id picks list[0].
      if (Id >= list.Count)
      {
        throw new System.Exception(Game.Marker.D($"Id:{Id}のオブジェクトはありません.\n{this}").Text);
      }

      int no = Math.Max(0, Id);

      return list[no];
    }
  }

  public interface IRandomPlace
  {
    public Vector3 GetPosition (UnityEngine.Rect rect, Vector3 position)
    {
      float x = Randomizer.RandomRange((-rect.width / 2f), (rect.width / 2f));
      float z = Randomizer.RandomRange((-rect.height / 2f), (rect.height / 2f));

      // The offset is centred on position and spans the rect's width on x and its height on z. The
      // rect's own x and y are not used, and y is kept.
      return new Vector3(position.x + x, position.y, position.z + z);
    }
  }

  public interface IStandBy
  {
    string Turn { get; }

    /// <summary>
    /// True when either string contains the other, for example Turn "AB" with turn "A"; an empty
    /// Turn never matches.
    /// </summary>
    public bool IsTurn (string turn) => !Turn.IsNullOrEmpty() && (Turn.Contains(turn) || turn.Contains(Turn));
  }

  public interface ILight : IColor, IHeight
  {
    int Intensity { get; }
    float Range { get; }

    void IColor.SetColor (GameObject g)
    {
      var light = g.GetComponentInChildren<Light>();
      // A default Color keeps the light's own color.
      if (Color != default(Color))
      {
        light.color = Color;
      }
    }

    public void SetLightProperty (GameObject g)
    {
      // Only a Light on g itself is set, unlike SetColor, which also searches children.
      if (g.TryGetComponent<Light>(out var light))
      {
        light.intensity = Intensity;
        light.range = Range;
      }
    }
  }

  public interface ISize
  {
    int Size { get; set; }

    public void Set (GameObject g)
    {
      var sizable = g.GetComponentsInChildren<ISize>(true);

      foreach (var v in sizable)
      {
        v.Size = Size;
      }
    }
  }
}

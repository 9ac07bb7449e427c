/*
 * Torch uses the wall-with-torch prefab and stamps a WallWithTorch tile into a map layer at a cell
 * worked out from its position and rotation. Both Mapping overloads first compute and store
 * MappingPosition through CalculateMappingPosition. They let a ground torch float and set IsInWall
 * when they write a tile. The one-argument overload replaces an existing wall tile, while the
 * two-argument overload fills a void or undefined cell and records it in MappedTile.
 */
using System;
using System.Collections.Generic;
using Quabetro.Dungeon.Tiled.Enums;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class Torch : Object, IMappable, IFilterableByConnection, IRoomGroup
  {
    Enums.Direction IFilterableByConnection.Dir { get; set; }

    public int GroupId { get; set; }
    public string Style { get; set; }
    public string Torchs { get; set; }

    public bool IncludeDownPart { get; set; }

    public bool IsNeedUnlockCallingByPlayer { get; set; }


    /// <summary>
    /// It stays false unless Mapping finds a TorchGround gid.
    /// </summary>
    public override bool CanFloating { get; set; } = false;

    public bool IncludeWallBase { get; set; } = true;
    public Vector2Int MappingPosition { get; set; } = Vector2Int.zero;
    int IMappable.Height { get; }

    public bool IsInWall { get; set; } = false;

    /// <summary>
    ///  松明に隠された領域.
    ///  マップ外の可能性もある.
    /// </summary>
    public HashSet<KeyValuePair<Layer, Vector2Int>> MappedTile { get; private set; } = new();

    public Action<(Object, GameObject)> Action { private get; set; }

    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      return (palette.WallWithTorch, string.Empty);
    }

    public void Mapping(Layer layer)
    {
      // Only a ground torch may float; every other torch keeps the false default.
      if (Gid == (int)TileTypes.TorchGround)
      {
        CanFloating = true;
      }

      var mappingPosition = CalculateMappingPosition();
      // The cell is stored so later code can read where the torch was mapped.
      MappingPosition = mappingPosition;
      var tile = (TileTypes)layer.Get(mappingPosition.x, mappingPosition.y);

      // Only wall tiles in the WallB..WallP range or WallA are replaced; other tiles are left as
      // they are.
      if (TileTypes.WallB <= tile && tile <= TileTypes.WallP || tile == TileTypes.WallA)
      {
        layer.Set(mappingPosition.x, mappingPosition.y, (int)TileTypes.WallWithTorch, false);
        // IsInWall stays false when the target cell held no wall tile.
        IsInWall = true;
      }
    }

    public Vector2Int CalculateMappingPosition()
    {
      // A rotation of 90 shifts one cell toward +z, 180 shifts by (-1, 0, +1), 270 shifts one cell
      // toward -x, and any other angle keeps the position. Abs makes -90 act like 90, so a torch
      // at (3,0,5) rotated 180 maps to (2,6).
      var vec = Position;
      if (Mathf.Approximately(Mathf.Abs(Rotate), 90))
      {
        vec += Vector3Int.forward;
      }
      else if (Mathf.Approximately(Mathf.Abs(Rotate), 180))
      {
        vec += new Vector3Int(-1, 0, 1);
      }
      else if (Mathf.Approximately(Mathf.Abs(Rotate), 270))
      {
        vec += Vector3Int.left;
      }
      // Only x and z become the grid cell; y is dropped.
      return new Vector2Int(Mathf.RoundToInt(vec.x), Mathf.RoundToInt(vec.z));
    }

    public void Mapping(Layer layer, TileTypes tileTypes)
    {
      if (Gid == (int)TileTypes.TorchGround)
      {
        CanFloating = true;
      }

      var mappingPosition = CalculateMappingPosition();
      MappingPosition = mappingPosition;

      // Only an empty cell is filled, so existing tiles are never overwritten by this overload.
      if (Util.IsVoidOrUndefined(layer.Get(mappingPosition.x, mappingPosition.y)))
      {
        layer.Set(mappingPosition.x, mappingPosition.y, (int)TileTypes.WallWithTorch, false);
        // The recorded layer and cell let the added tile be found later.
        MappedTile.Add(new KeyValuePair<Layer, Vector2Int>(layer, mappingPosition));
        IsInWall = true;
      }
    }
  }
}

/*
 * Teleporter picks its prefab from the palette's teleporter list by variant id, and it fails
 * validation when its References set is empty. TeleportPoint always uses the palette's pointer
 * prefab. When set up, it names the spawned GameObject after its Name, or after its position when
 * the name is missing.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class Teleporter : Object, ISingleGroup, IPointerable, ILinkable, IVariant
  {
    int IVariant.Id { get; set; }
    public int SingleGroupId { get; set; }

    public bool IsNeedUnlockCallingByPlayer { get; set; }

    /// <summary>
    /// These are the ILinkable references, and Validate requires at least one.
    /// </summary>
    public HashSet<IObject> References { get; private set; } = new HashSet<IObject>();

    int IPointerable.Target { get; set; }

    float IPointerable.Height { get; set; }

    string IPointerable.Key { get; set; }

    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      // Ids greater than the teleporter count are rejected, with the id and this object in the
      // message.
      if (((IVariant)this).Id > palette.Teleporter.Count)
      {
        throw new Exception(Game.Marker.D($"Id:{((IVariant)this).Id}のテレポートはありません.\n{this}").Text);
      }
      // The id is used directly as a zero-based index, and negative ids clamp to 0, so -3 and 0
      // both select the first prefab; no random pick happens here.
      int idx = Math.Max(0, ((IVariant)this).Id);

      return (palette.Teleporter[idx], string.Empty);
    }

    public override bool Validate(IValidatable.Reference reference = null)
    {
      // An empty set means nothing was linked, and this throws rather than returning false.
      if (References.Count == 0)
      {
        throw new Exception(Game.Marker.D($"{nameof(IPointerable.Target)} が未設定です.\n\n{this}").Text);
      }
      return true;
    }
  }

  public class TeleportPoint : Object
  {
    public string Key { get; set; } = string.Empty;

    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
    {
      return (palette.Pointer, null);
    }

    public override void Setup(GameObject g)
    {
      // An unnamed point is labelled by its position in parentheses.
      string value = Name.IsNullOrEmpty() ? $"({Position})" : Name;

      g.name = $"{nameof(TeleportPoint)}: {value}";
    }
  }
}

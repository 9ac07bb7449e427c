/*
 * A wooden box picks a variant prefab from the palette. It can lift its spawned object by a
 * multiple of its mesh height. It also writes its identity and origin transform into a Serial
 * component. IHeight.Apply and ISerializable.Serialize both read the height from the first
 * MeshRenderer among the object's children.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using Enums = Quabetro.Dungeon.Tiled.Enums;
using Light = UnityEngine.Light;
using Theme = Quabetro.Dungeon.Theme.ObjectData;

namespace Quabetro.Dungeon.Tiled
{
  public class WodenBox : Object, IHeight, IFilterableByProb, IVariant, IFilterableByConnection, IParser, IDispenser, IRoomGroup, ISerializable, IFileName, Theme.ObjectData.IThemeMaker
  {
    public float Height { get; set; } = 0;
    int IVariant.Id { get; set; }

    Enums.Direction IFilterableByConnection.Dir { get; set; }

    int Protocol.IItemLot.Prob { get; set; }
    int Protocol.IItemLot.Lottery { get; set; }
    int Protocol.IItemLot.Fixed { get; set; }

    public int Prob { get; set; }

    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
    {
      // Ids above the wooden box count throw, with the id and this object in the message.
      if (((IVariant)this).Id > palette.WoodenBox.Count)
      {
        throw new Exception(Game.Marker.D($"Id: {((IVariant)this).Id} の木箱はありません.\n{this}").Text);
      }
      return (((IVariant)this).GetOrRandom(palette.WoodenBox), string.Empty);
    }

    void IHeight.Apply(GameObject g)
    {
      // A Height of 0 leaves the object in place and does not need a renderer.
      if (Height == 0)
      {
        return;
      }

      var meshRenderer = g.GetComponentInChildren<MeshRenderer>();

      if (meshRenderer == null)
      {
        throw new Exception(Game.Marker.D($"[{FileName}, {Id}] {Height} パラメータをオブジェクトに反映できません.\n {g.name} に {nameof(MeshRenderer)} をアタッチしてください.").Text);
      }
      // Height is a fraction of the mesh height, so a mesh 2 units tall with Height 0.5 rises by 1
      // unit.
      g.transform.Translate(0, meshRenderer.bounds.size.y * Height, 0);
    }

    void ISerializable.Serialize(GameObject g)
    {
      var ser = g.AddComponent<Serial>();
      ser.OwnerFileName = FileName;
      ser.Id = Id;
      // The transform is recorded as it is at call time, so a call made after Apply stores the
      // lifted position.
      ser.OriginPosition = g.transform.position;
      ser.OriginRotation = g.transform.eulerAngles.y;
      ser.CanRotate = CanRotate;
      // HeightRate holds the full height of the mesh bounds, not the Height fraction.
      ser.HeightRate = g.GetComponentInChildren<MeshRenderer>().bounds.size.y;
    }
  }
}

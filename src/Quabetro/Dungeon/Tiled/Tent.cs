/*
 * Tent chooses a variant prefab from the palette's tent list. Through IRole it copies one actor's
 * key and identification tags onto itself, picking the actor by its role id.
 */
using System;
using System.Collections.Generic;
using static Master.SituationActors.Types;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class Tent : Object, IVariant, Theme.ObjectData.IThemeMaker, IRole, IStandBy, IRoomGroup
  {
    int IVariant.Id { get; set; }

    public int RoleId { get; private set; }

    public string Turn { get; private set; }

    void IRole.Set(List<Actor> actors)
    {
      // RoleId is one-based and 0 means no role, so RoleId 2 reads actors[1]; a null list also
      // leaves the tent unchanged.
      if (actors == null || RoleId == 0)
      {
        return;
      }
      var role = actors[RoleId - 1];
      //キャラ判定
      (this as IActor).ActorKey = role.ActorKey;
      (this as IIdentificationTag).SetIdentificationTags(role.Tags);
    }
    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      // The variant id is one-based, so id 1 maps to the first prefab; zero picks at random.
      return (((IVariant)this).GetOrRandom(palette.Tent), string.Empty);
    }
  }
}

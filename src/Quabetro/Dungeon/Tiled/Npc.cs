/*
 * Describes an NPC placement that resolves either to an addressable path or to a prefab from
 * palette.Npcs. IRole.Set takes a list of actors. When that list is present and RoleId is
 * non-zero, Set fills Address, ActorKey and the identification tags from the chosen actor. Calling
 * Set before UnityPrefab therefore switches the NPC to that actor's address. Item lot values are
 * stored only through the IItemLot interface.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Unity.Mathematics;
using Quabetro.Dungeon.Theme.ObjectData;
using Quabetro.Protocol;

namespace Quabetro.Dungeon.Tiled
{
	public class Npc : Object, IVariant, IIdentificationTag, IActor, IAnimatable, IAddress, IRole, IStandBy, IDispenser, IItemLot, IThemeMaker, IRoomGroup
	{
		// ==================================================
		// IVariant
		// ==================================================
		int IVariant.Id { get; set; }

		// ==================================================
		// IActor
		// ==================================================
		[Obsolete]
		public string ScenarioLabel { get; set; }
		string IActor.ActorKey { get; set; }

		// ==================================================
		// IIdentificationTag
		// ==================================================
		List<string> IIdentificationTag.IdentificationTags { get; } = new List<string>();

		// ==================================================
		// IAnimatable
		// ==================================================
		public string DefaultAnimation { get; private set; }

		// ==================================================
		// IAddress
		// ==================================================
		public string Address { get; private set; }

		// ==================================================
		// IRole
		// ==================================================
		public int RoleId { get; private set; }

		// ==================================================
		// IStandBy
		// ==================================================
		public string Turn { get; }


		// ==================================================
		// Dispenser
		// ==================================================
		int IItemLot.Prob { get; set; }
		int IItemLot.Lottery { get; set; }
		int IItemLot.Fixed { get; set; }

		override public (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			// A non-empty Address takes priority, so no prefab is returned and the caller gets the
			// path instead.
			if (!Address.IsNullOrEmpty())
			{
				return (null, Address);
			}

			var self = (IVariant)this;

			var length = palette.Npcs.Count;
			// A set Id is 1-based; Id 0 draws an index from 0 to length - 1.
			var index = self.Id > 0 ? self.GetOrRandom(length) - 1 : self.GetOrRandom(length - 1);

			if (index > palette.Npcs.Count)
			{
				throw new Exception(Game.Marker.D($"番号: {index} のオブジェクトはありません.\n{this}").Text);
			}

			// A negative index is clamped to 0 before indexing.
			var prefab = palette.Npcs[math.max(0, index)];
			return (prefab, string.Empty);
		}

		void IRole.Set(List<Master.SituationActors.Types.Actor> actors)
		{
			// Without actors, or with RoleId 0, the NPC is left unchanged.
			if (actors == null || RoleId == 0)
			{
				return;
			}

			// RoleId is 1-based, so RoleId 2 takes actors[1].
			var actor = actors[RoleId - 1];
			// Address is set here, so a later UnityPrefab call returns this path instead of a
			// palette prefab.
			Address = Game.G.FindActorInfoByActorKey(actor.ActorKey, true).Addr;
			((IActor)this).ActorKey = actor.ActorKey;
			((IIdentificationTag)this).SetIdentificationTags(actor.Tags);
		}
	}

}

/*
 * Represents a numbered point on a patrol route. Setup renames the spawned marker to its No and
 * moves it under a sibling PatrolWay named after RouteId, creating that PatrolWay when none
 * exists, so points that share a RouteId end up grouped. Validate requires a Figure with the same
 * RouteId, and Link forwards to the overload that takes Next.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace Quabetro.Dungeon.Tiled
{
	public class RelayPorint : Object, ILinkable
	{
		public int RouteId;
		public int No;
		public int Next { get; private set; }

		public HashSet<IObject> References { get; } = new HashSet<IObject>();

		override public (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
		{
			// The path here is null rather than an empty string.
			return (palette.Pointer, null);
		}

		override public void Setup(GameObject g)
		{
			// Only points that have a route are grouped here.
			if (RouteId <= 0)
			{
				return;
			}

			g.name = No.ToString();
			var parent = g.transform.parent.GetComponentsInChildren<PatrolWay>().FirstOrDefault(v => v.name.Equals(RouteId.ToString()));
			if (parent == null)
			{
				parent = new GameObject($"{RouteId}").AddComponent<PatrolWay>();
				parent.transform.SetParent(g.transform.parent);
			}
			g.transform.SetParent(parent.transform);
			parent.SetPoint(g.transform);
		}

		public void Validate(IEnumerable<Object> objects)
		{
			var filtered = objects.Where(v => v is Figure).Select(v => v as Figure);
			// When objects holds no Figure at all, All is true and this also throws.
			if (filtered.All(v => !v.RouteId.Equals(RouteId)))
			{
				throw new Exception(Game.Marker.D($"リンクしているキャラクターが見つかりません.\n{this}").Text);
			}
		}

		void ILinkable.Link(IEnumerable<IObject> objects)
		{
			((ILinkable)this).Link(objects, Next);
		}
	}
}

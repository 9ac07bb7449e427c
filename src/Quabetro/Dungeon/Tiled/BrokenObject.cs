/*
 * Breakable map object that links to a Target. Once spawned, breaking it triggers the events of
 * the linked objects that have a spawned GameObject.
 */
using ch.sycoforge.Decal;
using Quabetro.Dungeon.Theme.ObjectData;
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{

	public class BrokenObject : Object, IVariant, IRoomGroup, ILinkable
	{
		public int Target { get; set; }
		int IVariant.Id { get; set; }
		public System.Collections.Generic.HashSet<IObject> References { get; set; } = new System.Collections.Generic.HashSet<IObject>();

		public void Link(System.Collections.Generic.IEnumerable<IObject> objects)
		{
			(this as ILinkable).Link(objects, Target);
		}

		void ILinkable.Link(GameObject self, System.Collections.Generic.Dictionary<Object, GameObject> objects)
		{
			foreach (var r in References)
			{
				GameObject target;
				if (objects.TryGetValue(r as Object, out target) == false) continue;

				// global:: selects the top-level BreakableObject component rather than this
				// namespace's class of the same name.
				global::BreakableObject breakable;
				if (self.TryGetComponent<global::BreakableObject>(out breakable))
				{

					if (target.TryGetComponent<IWorker>(out var worker))
					{
						// The worker must also implement IEventInvokable, because the cast happens
						// when the extra process runs.
						breakable.SetExtraProcess(() => ((IEventInvokable)worker).InvokeEvent());
					}
				}
			}
		}

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return ((this as IVariant).GetOrRandom(palette.BrokenObject), string.Empty);
		}
	}
}

/*
 * Abstract base for breakable map objects that hold item-lot values. Subclasses may override
 * settingRequired_, which defaults to true.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public abstract class BreakableObject : Object, IDispenser, Protocol.IItemLot, IRoomGroup
	{
		int Protocol.IItemLot.Prob { get; set; }
		int Protocol.IItemLot.Lottery { get; set; }
		int Protocol.IItemLot.Fixed { get; set; }
		public int Prob { get; set; }
		protected virtual bool settingRequired_ { get; } = true;
	}
}

/*
 * Grouping object with no substance that owns its linked Figures. Setting its group id passes the
 * id on to them, and probability filtering can drop them all at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Protocol;

namespace Quabetro.Dungeon.Tiled
{
	public class CharacterGroup : Object, IGroupable, IOwner, ILinkable, IParser, IFilterable, IFilterableByProb, IFilter
	{
		public override bool IsSubstance { get; protected set; } = false;
		public HashSet<IObject>	References { get; } = new HashSet<IObject>();
		HashSet<int> IOwner.Members { get; } = new HashSet<int>();
		public int Prob { get; set; }
		public int GroupId { get; private set; }

		void IGroupable.SetGroupId(int groupId)
		{
			(this as IGroupable).SetGroupId<Figure>(groupId);
			GroupId = groupId;
		}

		void IFilterable.Filtering(object param)
		{
			// When the probability check returns true, every referenced Figure is marked IsLoser.
			// A false result leaves them all in play.
			if((this as IFilterableByProb).Filtering() == false) return;
			var losers = References.Where(v => v is Figure).Select(v => v as Object);
			foreach (var loser in losers) loser.IsLoser = true;
		}
	}
}

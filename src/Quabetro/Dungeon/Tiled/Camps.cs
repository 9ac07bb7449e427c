/*
 * Collection of camp objects that a lottery narrows down: every member the lottery does not select
 * is marked IsLoser.
 */
using Quabetro.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quabetro.Dungeon.Tiled
{
	public class Camps : ObjectCollection, IFilterable
	{
		/// <summary>
		///     教会の候補地を必要数に絞り込む.
		/// </summary>
		public void Filtering(object param)
		{
			// param must be an IEnumerable<int>; any other type reaches Screening as null.
			var winers = lotteryMachine_.Screening(collection_, param as IEnumerable<int>);
			var losers = collection_.Where(v => winers.Contains(v) == false).ToList();

			foreach (var loser in losers) loser.IsLoser = true;
		}

		readonly Tmx.LotteryMachine lotteryMachine_ = new Tmx.LotteryMachine();
	}
}

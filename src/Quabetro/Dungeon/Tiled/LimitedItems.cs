/*
 * Filtering runs a LotteryMachine over the collection, passing param as IEnumerable<int> or null
 * when it is not one. It then sets IsLoser on every item not among the winners and leaves the
 * winners' flags unchanged.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using System;

namespace Quabetro.Dungeon.Tiled
{
    public class LimitedItems : ObjectCollection, IFilterable
    {

        public void Filtering(object param)
        {
            var winers = lotteryMachine_.Screening(collection_, param as IEnumerable<int>);
            var loser = collection_.Where(v => !winers.Contains(v)).ToList();

            foreach (var l in loser)
            {
                l.IsLoser = true;
            }
        }

        private readonly Tmx.LotteryMachine lotteryMachine_ = new Tmx.LotteryMachine();
    }
}

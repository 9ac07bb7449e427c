/*
 * Decides which stairs in the collection survive: with two or more, each stair in the start area
 * loses, and only one randomly chosen stair from another area is kept.
 */
using System.Linq;
using System.Security.Policy;

namespace Quabetro.Dungeon.Tiled
{
    public class Stairs : ObjectCollection, IFilterable
    {
        public void Filtering(object param)
        {
            // param must be a boxed int holding the start area id.
            int startAreaId = (int)param;
            var stairs = collection_.Select(v => v as Stair);

            // A lone stair is kept even when it shares the start area.
            if(stairs.Count() == 1)
            {
                return;
            }

            // 開始位置と同じIdを持つ通路は落選とする
            // Idが開始位置と同一＝スペース単独で敷き詰められた敵陣である

            foreach (var v in stairs.Where(v => startAreaId == v.AreaId))
            {
                v.IsLoser = true;
            }

            // それを除いた後に抽選
            foreach (var v in stairs.Where(v => startAreaId != v.AreaId).Shuffle().Skip(1))
            {
                v.IsLoser = true;
            }
        }
    }
}

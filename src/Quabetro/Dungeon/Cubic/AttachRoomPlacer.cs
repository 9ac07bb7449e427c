using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Master;
using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.Cubic
{
    /// <summary>
    /// Puts attach rooms into the situations of the areas (Tmx.SetAttachRooms), at most maxCount
    /// situations, never using a room named in the black list or placed before.
    /// </summary>
    public static class AttachRoomPlacer
    {
        public static string LogPrefix => nameof(AttachRoomPlacer);

        public static async UniTask Place(CancellationToken token, List<Tmx> tmxes, MapStage stage, int maxCount, IEnumerable<string> blackList)
        {
            var used = blackList.ToList();
            int count = 0;
            foreach (var tmx in tmxes)
            {
                if (count >= maxCount) break;
                var lots = await tmx.SetAttachRooms(token,
                    s => s.IsAttachRoom && !s.IsLoser && (s.Prob == 0 || Randomizer.RandomProb(s.Prob)) && count++ < maxCount,
                    stage, used);
                used.AddRange(lots.Select(v => v.FileName));
            }
        }
    }
}

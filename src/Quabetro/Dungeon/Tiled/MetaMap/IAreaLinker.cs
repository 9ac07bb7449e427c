/*
 * Declares the contract for area linkers, where CalcNext returns false on a failed link, plus a
 * shared Validate that checks an area's finished Next list and returns an error message for the
 * first broken rule, or an empty string when all pass.
 */
using System.Linq;

namespace Quabetro.Dungeon.Tiled.MetaMap {
    public interface IAreaLinker {
        bool CalcNext(IArea from);

        /// <summary>
        /// はしご区画同士の接続や、Nextの始点に対して階差が取れるのははしご区画だけなどの接続条件のチェック.
        /// </summary>
        public static string Validate(IArea from) {
            if (from is Ladder) {
                // One ladder-to-ladder link is enough to fail.
                var ladderNext = from.Next.FirstOrDefault(v => v.To is Ladder);
                if (ladderNext != null) {
                    return Game.Marker.D($"[{from.Position} - {ladderNext.To.Position}] はしご区画同士は接続できません.").Text;
                }
            }
            
            // Links whose ends share a y pass; every other one must have a ladder at one end.
            foreach (var next in from.Next.Where(v => !v.To.Position.y.Equals(from.Position.y))) {
                if (!(from is Ladder) && !(next.To is Ladder)) {
                    return Game.Marker.D($"[{from.Position} - {next.To.Position}] 階差のある区画同士は、いずれかがはしご区画でないと接続できません.").Text;
                }

                // The check above guarantees that one end is a Ladder, so this cast yields a
                // value.
                var ladder = (from is Ladder ? from : next.To) as Ladder;
                var other = ladder.Equals(from) ? next.To : from;

                // The non-ladder end must sit within the ladder's floors: a ladder at y 2 with
                // Height 3 gives bounds 2 and 4.
                if (!other.Position.y.IsRange(ladder.Position.y, ladder.Position.y + ladder.Height - 1)) {
                    return Game.Marker.D($"[{ladder.Position} - {other.Position}] 段違いになっているため、接続できません.").Text;
                }
            }

            return string.Empty;
        }
    }
}

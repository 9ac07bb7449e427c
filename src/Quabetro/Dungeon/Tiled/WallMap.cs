/*
 * Numbers wall tiles so each connected wall gets its own id. Every id handed out is kept in
 * usedIds_, and the next id is their maximum plus one; 0 is held from the start and again after
 * Clear.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quabetro.Dungeon.Tiled {
    public class WallMap : Layer {
        readonly HashSet<int> usedIds_ = new HashSet<int> {
            0
        };

        /// <summary>
        /// Takes the maximum, not the lowest gap: with ids {0, 5} in use, the next is 6.
        /// </summary>
        int getMinDeadNumber_ => usedIds_.Max() + 1;
        
        public int AutoSet(int x, int y) {
            var number = getMinDeadNumber_;
            Set(x, y, number);
            usedIds_.Add(number);
            return number;
        }

        /// <summary>
        /// Reserves an id without placing a tile.
        /// </summary>
        public int AutoNext() {
            var number = getMinDeadNumber_;
            usedIds_.Add(number);
            return number;
        }

        public void Set(int x, int y, int id) {
            Set(x, y, id, false);
            usedIds_.Add(id);
        }

        /// <summary>
        /// 四角い範囲を一つの連結された壁と認識して未使用の番号を割り振る。隣接していなくても良い
        /// </summary>
        public void AutoSet(int x1, int y1, int x2, int y2) {
            if (x1 > x2) (x1, x2) = (x2, x1);
            if (y1 > y2) (y1, y2) = (y2, y1);
            var number = getMinDeadNumber_;
            // The upper bounds are exclusive, so corners (1, 1) and (3, 2) fill (1, 1) and (2, 1);
            // an empty span still uses up an id.
            for (var yi = y1; yi < y2; yi++) {
                for (var xi = x1; xi < x2; xi++) {
                    Set(xi, yi, number, true);
                }
            }
            
            usedIds_.Add(number);
        }

        /// <summary>
        /// 複数の座標を受け取って、１個の未使用番号を割り振る。隣接していなくても良い。
        /// </summary>
        public void AutoSet(IEnumerable<(int x, int y)> points) {
            var number = getMinDeadNumber_;
            foreach (var (x, y) in points) {
                Set(x, y, number, true);
            }

            usedIds_.Add(number);
        }

        /// <summary>
        /// Hides Layer.Clear rather than overriding it, so a call through a Layer reference leaves
        /// usedIds_ untouched.
        /// </summary>
        public new void Clear() {
            base.Clear();
            usedIds_.Clear();
            usedIds_.Add(0);
        }
    }
}

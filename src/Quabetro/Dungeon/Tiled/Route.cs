/*
 * Holds the Rects of a corridor with its direction and trims them along that direction so a map UI
 * curtain can be drawn over the straight part.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Quabetro.Dungeon.Tiled.Enums;

namespace Quabetro.Dungeon.Tiled
{
    public class Route
    {
        private readonly List<Rect> rects_;
        private readonly Direction dir_;

        public Route(List<Rect> rects, Direction dir)
        {
            rects_ = rects;
            dir_ = dir;
        }

        /// <summary>
        /// 直線部分の Rect に対して、幕を引くように.
        /// </summary>
        public List<Rect> RouteToMapUiCurtain()
        {
            // For North/South the length lies in Size.y and the start moves in +z; other
            // directions use Size.x and +x.
            var chip = dir_ switch
            {
                Direction.North or Direction.South => Vector2Int.up,
                _ => Vector2Int.right
            };
            var directionNoMove = dir_ switch
            {
                Direction.North or Direction.South => Vector3Int.forward,
                _ => Vector3Int.right
            };

            var first = rects_.First();
            // rects_ が2つあるのは、I字型ではなくT字型の短い直線通路であり、その為に最初の1つを除いて逆方向にサイズを減らして表示を短くする.
            if (rects_.Count() > 1)
            {
                // T shape: the first Rect loses one cell at its start, and the second loses one
                // cell from its length; any further Rects are left unchanged.
                first.Position += directionNoMove;
                first.Size -= chip;
                rects_[0] = first;

                var second = rects_[1];
                second.Size -= chip; // 逆方向へ進行を調整する.
                rects_[1] = second;
            }
            else
            {
                // I字型直線通路
                first.Position += directionNoMove;
                first.Size -= chip * 2;
                rects_[0] = first;
            }

            // rects_ is modified in place and that same list is returned, so each call trims
            // again.
            return rects_;
        }

        public bool IsEmpty { get => rects_.IsEmpty(); }
    }
}

/*
 * Gives meta-map objects a position and a size, and works out the compass direction from one
 * object to another by their positions.
 */
using Quabetro.Dungeon.Tiled.Enums;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled.MetaMap
{
    /// <summary>
    /// メタマップで管理するオブジェクトのインタフェースです.
    /// 区画セットに紐づくオブジェクトが対象です.
    /// </summary>
    public interface IMetaMapObject : IObject
    {
        /// <summary>
        /// 区画の座標を取得または設定します.
        /// </summary>
        Vector3Int Position { get; set; }

        /// <summary>
        /// 区画のサイズを取得します.
        /// </summary>
        Vector3Int Size { get; }

        /// <summary>
        /// 基準から to の方角を返します.
        /// </summary>
        /// <param name="to">対象.</param>
        /// <returns>方角.</returns>
        public Direction Dir(IMetaMapObject to)
        {
            // Only x and z are compared: north is -z, east is +x, and y is ignored. From (2,0,5)
            // to (3,0,4), d.x is 1 and d.z is -1, giving NorthEast.
            var d = to.Position - Position;
            if (d.x == 0 && d.z < 0)
            {
                return Direction.North;
            }
            else if (d.x > 0 && d.z < 0)
            {
                return Direction.NorthEast;
            }
            else if (d.x > 0 && d.z == 0)
            {
                return Direction.East;
            }
            else if (d.x > 0 && d.z > 0)
            {
                return Direction.SouthEast;
            }
            else if (d.x == 0 && d.z > 0)
            {
                return Direction.South;
            }
            else if (d.x < 0 && d.z > 0)
            {
                return Direction.SouthWest;
            }
            else if (d.x < 0 && d.z == 0)
            {
                return Direction.West;
            }
            else if (d.x < 0 && d.z < 0)
            {
                return Direction.NorthWest;
            }
            else
            {
                // Equal x and z, as for areas stacked vertically, yields None.
                return Direction.None;
            }
        }
    }
}

/*
 * The connection points of one area. Validate logs an error and returns false when none of them is
 * paired, naming the area of the first entry.
 */
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// 接続ポイント.
    /// </summary>
    public class Connections:
        ObjectCollection
    {
        public override bool Validate(IValidatable.Reference reference = null)
        {
            var result = true;
            // Each connection is validated without a reference, so edge checks are skipped, while
            // width or layer errors still throw.
            if (collection_.All(v => !v.Validate()))
            {
                var area = (collection_.First() as Connection).AreaId;
                Debug.LogError(Game.Marker.D($"区画 {area} はどの区画とも繋がっていません.").Text);
                result = false;
            }
            return result;
        }
    }
}

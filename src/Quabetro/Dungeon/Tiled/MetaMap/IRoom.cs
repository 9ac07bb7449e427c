/*
 * Adds start and stair flags to areas and replaces area validation with one that returns true on
 * every path.
 */
using UnityEngine;
using Logger = Quabetro.Dungeon.Logger;

namespace Quabetro.Dungeon.Tiled.MetaMap
{
    /// <summary>
    /// 部屋のインタフェースです.
    /// </summary>
    public interface IRoom : IArea, IAreaSet
    {
        /// <summary>
        /// 開始地点部屋であるか.
        /// </summary>
        bool IsStart { get; set; }

        /// <summary>
        /// 階段部屋であるか.
        /// </summary>
        bool IsStair { get; set; }

        /// <inheritdoc/>
        bool IValidatable.Validate(IValidatable.Reference reference)
        {
            // Start rooms pass before reference is read, so reference.Items must hold an entry
            // only for other rooms.
            if (this.IsStart)
            {
                return true;
            }
            
            var id = reference.Items[0].ToString();
            var tmx = Tmx;
            if (tmx == null)
            {
                // A room without a loaded Tmx passes with a warning.
                Logger.LogWarning($"[{id}, {this.Position}] {nameof(Tmx)} がロードされていないため、true を返します.");
                return true;
            }

            return true;
        }
    }
}

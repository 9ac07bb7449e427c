/*
 * Stores a tile's flags as a set of strings, with lookups by exact name or by substring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Quabetro.Dungeon.Theme.TileData.Flag
{
    public class FlagData
    {
        public HashSet<string> Flags { get; protected set; } = new HashSet<string>();

        public bool HasFlag(string flag)
        {
            return Flags.Contains(flag);
        }

        /// <summary>
        /// Part-name matching is an ordinal substring test, so a filter such as the HeightType name
        /// matches every flag whose text contains it.
        /// </summary>
        public List<string> GetFlagsByPartName(string filterName)
        {
            return Flags.Where(i => i.Contains(filterName)).ToList();
        }

        public void RemoveFlagsByPartName(string filterName)
        {
            Flags.RemoveWhere(i => i.Contains(filterName));
        }

        public void AddFlag(string flag)
        {
            if (!HasFlag(flag))
            {
                Flags.Add(flag);
            }
        }

        public void AddFlags(List<string> flags)
        {
            Flags.AddRange(flags);
        }

        public void RemoveFlag(string flag)
        {
            if (HasFlag(flag))
            {
                Flags.Remove(flag);
            }
        }
    }
}

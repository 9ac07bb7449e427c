/*
 * Holds a list of lottery boxes alongside a list of already-picked lots; both start empty and are
 * public for callers to fill.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon
{
    public class LotteryBoxManager<T>
    {
        public List<LotteryBox<T>> LotteryBoxes;

        public List<T> PickedLots;

        public LotteryBoxManager()
        {
            LotteryBoxes = new List<LotteryBox<T>>();
            PickedLots = new List<T>();
        }
    }
}

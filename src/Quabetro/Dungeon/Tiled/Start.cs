/*
 * Figure that is never filtered out by stage probability.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Start : Figure, IFilterableByStageId
    {
        void IFilterableByStageId.Filtering(int stageId) { }
    }
}

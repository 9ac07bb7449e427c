/*
 * Enemy figure that skips template checks and stage filtering; SetTemplateId picks its template
 * from the stage's weighted enemy table.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class RandomEnemy : Figure, IFilterableByStageId, IRoomGroup
    {
        public bool Fixed { get; private set; }

        public override bool Validate(IValidatable.Reference reference = null) => true;

        void IFilterableByStageId.Filtering(int stageId) { }

        public void SetTemplateId(int stageId)
        {
            var info = Game.G.FindMapEnemyById(stageId).FirstOrDefault(v => v.Table.Equals(table_));
            // RandomChoice returns an index weighted by ItemProbs, and the same index reads
            // ItemIds.
            int idx = Randomizer.RandomChoice(info.ItemProbs);
            FigureTemplateId = info.ItemIds[idx];
        }

        /// <summary>
        /// Table key is the single character whose code is Gid minus 176; Gid 241 gives 'A'.
        /// </summary>
        string table_ => ((char)(Gid - 176)).ToString();
    }
}

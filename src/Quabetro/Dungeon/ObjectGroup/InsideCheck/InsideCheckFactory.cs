/*
 * Maps each inside-check type to a new instance of its check strategy, and returns null for a type
 * it does not handle.
 */
using UnityEngine;
using NaughtyAttributes;

namespace Quabetro.Dungeon.ObjectGroup.InsideCheck
{
    public class InsideCheckFactory
    {        
        public static InsideCheckProcessBase Create(InsideCheckTypes type)
        {            
            // A new object is built on every call, and LinkAllWithPlayerPosition maps to
            // AdvanceInsideCheckProcess. A null result makes InsideCheckProcess.IsInside always
            // answer false.
            switch (type)
            {
                case InsideCheckTypes.SimpleContains: return new SimpleContainsInsideCheckProcess();
                case InsideCheckTypes.LinkYWihPlayerPosition: return new LinkYWihPlayerPositionInsideCheckProcess();
                case InsideCheckTypes.LinkAllWithPlayerPosition: return new AdvanceInsideCheckProcess();
                case InsideCheckTypes.FloorCheck: return new FloorCheckProcess();
                case InsideCheckTypes.EdgeCheck: return new EdgeCheckProcess();
                default: return null;
            }
        }

    }
}

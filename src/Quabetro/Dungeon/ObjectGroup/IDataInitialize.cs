/*
 * Declares a setup call that takes the owning GameObject; its default body does nothing, so
 * implementers may leave it out.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup
{
    public interface IDataInitialize
    {
        public void DataInitialize(GameObject host)
        {

        }
    }
}

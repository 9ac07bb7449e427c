/*
 * Maps each FadeObjectCollectorTypes value to a new collector instance: CommonObject, Floor and
 * Single each get their own class, and any other value yields null.
 */
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup
{
    public class FadeObjectCollectorFactory
    {
        public static FadeObjectCollectorBase Create(FadeObjectCollectorTypes type)
        {
            switch (type)
            {
                case FadeObjectCollectorTypes.CommonObject:
                    return new CommonFadeObjectCollector();
                case FadeObjectCollectorTypes.Floor:
                    return new FloorFadeObjectCollector();
                case FadeObjectCollectorTypes.Single:
                    return new SingleFadeObjectCollector();
            }

            return null;
        }
    }
}

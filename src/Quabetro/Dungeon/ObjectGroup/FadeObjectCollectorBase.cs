/*
 * The base collector adds nothing to its core type, and the common variant differs only in setting
 * FadeOutDepth to 2 at construction.
 */
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup
{
    [System.Serializable]
    public class FadeObjectCollectorBase : FadeObjectCollectorCore
    {
    }

    [System.Serializable]
    public sealed class CommonFadeObjectCollector : FadeObjectCollectorBase
    {
        public CommonFadeObjectCollector()
        {
            FadeOutDepth = 2;
        }
    }
}

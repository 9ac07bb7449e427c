/*
 * An empty MonoBehaviour component that declares no fields or methods.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Tester : MonoBehaviour
    {
    }
}

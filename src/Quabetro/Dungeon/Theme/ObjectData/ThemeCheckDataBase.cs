/*
 * A common ScriptableObject base for theme check data assets.
 */
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    public class ThemeCheckDataBase : ScriptableObject
    {
        
    }
}

/*
 * Turns on MapObjectGenerator's static edit mode when this object wakes.
 */
using UnityEngine;

namespace InGameEditor
{
    public class EditorSceneInitialize : MonoBehaviour
    {
        void Awake()
        {
            MapObjectGenerator.EnabledEditMode = true;
        }
    }
}

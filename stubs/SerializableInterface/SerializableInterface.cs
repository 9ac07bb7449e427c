// Stand-in for TNRD's SerializableInterface<T> (a serialized field holding an interface, as a Unity object or a plain reference).
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TNRD
{
    [Serializable]
    public class SerializableInterface<TInterface> where TInterface : class
    {
        [SerializeField] Object unityReference;
        [SerializeReference] object rawReference;

        public TInterface Value
        {
            get => unityReference != null ? unityReference as TInterface : rawReference as TInterface;
            set
            {
                if (value is Object o) { unityReference = o; rawReference = null; }
                else { rawReference = value; unityReference = null; }
            }
        }
    }
}

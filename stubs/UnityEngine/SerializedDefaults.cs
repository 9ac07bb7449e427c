// Stand-in for Unity's serializer defaults: a new component or ScriptableObject never holds null serialized data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// As Unity's serializer does for every object it creates, a game type's null serialized fields (public or [SerializeField],
    /// not [NonSerialized]/[SerializeReference]/readonly/static) get a value: a string "", an array or List&lt;T&gt; an empty one,
    /// a [Serializable] plain class a new instance filled the same way (to Unity's depth of 10). Object references stay null.
    /// </summary>
    internal static class SerializedDefaults
    {
        const int MaxDepth = 10;
        static readonly Assembly s_Stubs = typeof(Object).Assembly;

        internal static void Fill(object target) => Fill(target, 0);

        static void Fill(object target, int depth)
        {
            for (var c = target.GetType(); c != null && c.Assembly != s_Stubs && c != typeof(object); c = c.BaseType)
                foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(SerializeReference))
                        || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.GetValue(target) != null) continue;
                    var v = Blank(f.FieldType, depth);
                    if (v != null) f.SetValue(target, v);
                }
        }

        static object Blank(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray && t.GetArrayRank() == 1) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (depth >= MaxDepth || !t.IsClass || t.IsAbstract || t.IsGenericTypeDefinition || typeof(Object).IsAssignableFrom(t)
                || typeof(Delegate).IsAssignableFrom(t) || !t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(Type.EmptyTypes) == null) return null;
            var data = Activator.CreateInstance(t);
            Fill(data, depth + 1);
            return data;
        }
    }
}

/*
 * Read-only contract for a three-component float vector: component accessors, conversion to
 * Unity's Vector3, and distance and magnitude queries. Its static operators give interface-typed
 * vectors arithmetic by forwarding to QuabetroVector3's static helpers, each returning a
 * QuabetroVector3.
 */
using UnityEngine;

namespace Game
{
    public interface IReadOnlyQuabetroVector3
    {
        float X { get; }
        float Y { get; }
        float Z { get; }

        UnityEngine.Vector3 ToUnity();
        QuabetroVector3 Clone { get; }
        void SetToUnity(ref Vector3 target);
        float Distance(IReadOnlyQuabetroVector3 pos);
        bool WithinDistance(IReadOnlyQuabetroVector3 pos, float distance);
        bool WithoutDistance(IReadOnlyQuabetroVector3 pos, float distance);

        QuabetroVector3 Normalized { get; }
        float SqrMagnitude { get; }
        float Magnitude { get; }

        // 値チェック
        bool IsZero { get; }

        // 値比較
        bool Equal(IReadOnlyQuabetroVector3 v);

        // static vector3
        public static QuabetroVector3 operator +(IReadOnlyQuabetroVector3 a, IReadOnlyQuabetroVector3 b) => QuabetroVector3.Add(a, b);
        public static QuabetroVector3 operator -(IReadOnlyQuabetroVector3 a, IReadOnlyQuabetroVector3 b) => QuabetroVector3.Sub(a, b);
        public static QuabetroVector3 operator *(IReadOnlyQuabetroVector3 a, float b) => QuabetroVector3.Multi(a, b);
        /// <summary>
        /// Reorders its arguments so 2 * v and v * 2 reach the same Multi(vector, scalar) call.
        /// </summary>
        public static QuabetroVector3 operator *(float a, IReadOnlyQuabetroVector3 b) => QuabetroVector3.Multi(b, a);
        public static QuabetroVector3 operator /(IReadOnlyQuabetroVector3 a, float b) => QuabetroVector3.Div(a, b);
    }
}

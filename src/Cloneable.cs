using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MemberwiseClone（浅いコピー）で自身を複製する汎用クラス
/// </summary>
/// <typeparam name="T">Clone対象</typeparam>
public class Cloneable<T> : ICloneable<T>
{
    /// <summary>
    /// MemberwiseClone makes a shallow copy: reference-type fields still point to the same objects
    /// as the original.
    /// </summary>
    public T Clone() { return (T) base.MemberwiseClone(); }
}

/*
 * Virtual mouse button choice: Left has value 0 and Right has value 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem;
using UniRx;
using Cysharp.Threading.Tasks;

public enum VitualMouseButton
{
    Left, Right
}

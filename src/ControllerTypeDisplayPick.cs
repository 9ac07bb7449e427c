/*
 * Holds a cursor Image reference, set in the inspector.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;
using Cysharp.Threading.Tasks;

public class ControllerTypeDisplayPick : MonoBehaviour
{
    [LabelAttribute("カーソル"), AllowNesting, SerializeField]
    public Image Currsor;
}

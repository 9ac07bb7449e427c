/*
 * Displays a buff's effect description by copying the given string into its TextMeshPro label.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;

public class BuffEffectObject : MonoBehaviourEx
{
    [Label("効果文字")]
    [SerializeField]
    private TextMeshProUGUI effectText_;

    public void SetDesc(string effectDesc)
    {
        effectText_.text = effectDesc;
    }
}

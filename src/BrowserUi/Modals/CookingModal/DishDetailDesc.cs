/*
 * A pooled detail line for a dish that writes the given description into its text field with a
 * bullet mark in front.
 */
using BrowserUi.CommonComponent;
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal
{
    public class DishDetailDesc : BrowserUiPool<DishDetailDesc>
    {
        [SerializeField, Label("説明文")] TextMeshProUGUI desc_;

        public void Set(string desc)
        {
            desc_.text = "・" + desc;
        }
    }
}

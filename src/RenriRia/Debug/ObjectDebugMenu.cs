/*
 * An infinite scroll list whose Resize sets the width of every scroll item, inactive ones
 * included. It then gives the list itself that width plus 20, and the given height.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Scrmizu;
using TMPro;

namespace RenriRia.Debug
{
    public class ObjectDebugMenu : InfiniteScrollRect
    {
        public void Resize(float width, float height)
        {
            foreach (RectTransform rt in GetComponentsInChildren<IInfiniteScrollItem>
                (true).Select(v => ((Component)v).transform as RectTransform))
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);

            (transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width + 20);
            (transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }
}

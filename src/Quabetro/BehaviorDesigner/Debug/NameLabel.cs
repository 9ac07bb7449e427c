/*
 * Debug label that looks up a figure by id in GameMaster.ReadField and writes that figure's
 * template name into a TextMeshPro text field.
 */
using Quabetro.Middleware;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace Quabetro.BehaviorDesigner.Debug
{
    public class NameLabel : MonoBehaviourEx
    {
        [SerializeField]
        private TextMeshProUGUI label_;

        public void SetName(int id)
        {
            var name = GameMaster.ReadField.GetFigure(id).Template.Name;
            label_.SetText(name);
        }
    }
}

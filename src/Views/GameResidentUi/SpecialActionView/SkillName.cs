/*
 * Holds a skill's name text and shows or hides its game object.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace Views.GameResidentUi.SpecialActionView
{
    public class SkillName : MonoBehaviour
    {
        [SerializeField, Label("名前")]
        private TextMeshProUGUI name_;

        public void Set(string name)
        {
            name_.text = name;
        }

        public void Show() => gameObject.SetActiveEx(true);
        public void Hide() => gameObject.SetActiveEx(false);
    }
}

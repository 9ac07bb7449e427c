/*
 * An info panel that shows an ingredient's name and description. Show activates the panel and
 * plays Open unless Open is already the current state, and Hide only deactivates it.
 */
using BrowserUi.CommonComponent;
using Game;
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal
{
    public class TopicIngredientInfo : MonoBehaviour
    {
        [SerializeField, Label("名前")] TextMeshProUGUI name_;
        [SerializeField, Label("説明文")] TextMeshProUGUI desc_;
        [SerializeField, Label("UiPlayable")]
        UIPlayable uiPlayable_;

        public void Set(string name, string desc)
        {
            name_.text = name;
            desc_.text = desc;
        }

        public void Show()
        {
            gameObject.SetActiveEx(true);
            
            // A null current state means nothing has played yet, so Open must be played. The name
            // check keeps an Open that is already current from restarting.
            if (uiPlayable_.currentState == null)
            {
                uiPlayable_.Play("Open");
            }
            else if(uiPlayable_.currentState.name != "Open")
            {
                uiPlayable_.Play("Open");
            }
        }

        public void Hide() => gameObject.SetActiveEx(false);
    }
}

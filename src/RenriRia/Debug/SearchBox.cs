/*
 * Filters a folder of nodes by the text in an input field. Each frame it compares the field with
 * the last search word, and only on a change does it show the nodes whose label contains the text
 * and hide the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace RenriRia.Debug
{
    public class SearchBox : MonoBehaviourEx
    {
        [Header("入力フィールド"), SerializeField]private TMP_InputField inputField_;
        [Header("ノードが入っているフォルダ"), SerializeField]private GameObject contents_;

        private string searchWord_;
        /// <summary>
        /// Keeps only nodes whose label has non-empty text; subclasses can override this to narrow
        /// the set further.
        /// </summary>
        protected virtual System.Collections.Generic.IEnumerable<UnityEngine.Component> filtering(System.Collections.Generic.IEnumerable<UnityEngine.Component> nodes)
        {
            return nodes.Where(v =>
            {
                var label = v.GetComponentInChildren<TextMeshProUGUI>(true);
                return label != null && !label.text.IsNullOrEmpty();
            });
        }

        private void Update()
        {
            if(searchWord_ == inputField_.text)
            {
                return; 
            }

            searchWord_ = inputField_.text;

            // Inactive nodes are included, so nodes hidden by an earlier search reappear when they
            // match again.
            var childeren = contents_.GetComponentsInChildren(nodeType_, true);

            childeren = filtering(childeren).ToArray();

            foreach (var v in childeren)
            {
                var text = v.GetComponentInChildren<TextMeshProUGUI>(true);
                if (text == null) continue;

                // The match is case-sensitive and ordinal, and an empty word matches every label,
                // so all nodes are shown.
                var contained = text.text.Contains(searchWord_);
                v.gameObject.SetActive(contained);
            }
        }

        /// <summary>
        /// The component type collected under contents_; subclasses can override it.
        /// </summary>
        protected virtual System.Type nodeType_ { get; } = typeof(AppButton);
    }
}

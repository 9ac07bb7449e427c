/*
 * Shows an optional message and one row for each diff entry passed in as a Param. It closes with a
 * result of true when the east or south button is pressed, or at once when no Param is given.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.InputSystem;

namespace BrowserUi.Modals.DiffInfoModal
{
    /// <summary>
    /// さかを確認モーダル
    /// </summary>
    public class DiffInfoModal : Modal
    {
        /// <summary>
        /// Option
        /// </summary>
        public struct Param
        {
            /// <summary>
            /// Each entry becomes one cloned row in diffInfoView_.
            /// </summary>
            public List < BrowserUi.Modals.DiffInfoModal.DiffInfoView.IDiffInfo > DiffInfoList;
            public string                                                     Message;
            /// <summary>
            /// Passed to every row, which decides whether to show its description.
            /// </summary>
            public bool                                                       IsShowDiffDesc;
        }

        /// <summary>
        /// Hidden when the given message is null or empty.
        /// </summary>
        [SerializeField]
        [LabelAttribute( "メッセージ" )]
        private TextMeshProUGUI message_;

        /// <summary>
        /// 差分情報Pool
        /// </summary>
        [SerializeField]
        [LabelAttribute( "差分Pool" )]
        private DiffInfoView diffInfoView_;

        public override void OnActivateWidget( ModalOption Option )
        {
            if ( Option.Param is Param param )
            {
                message_.text = param.Message;
                message_.gameObject.SetActiveEx( !message_.text.IsNullOrEmpty() );
                setUpInfo( param.DiffInfoList, param.IsShowDiffDesc );
            }
            else
            {
                // A missing or wrong option still closes the modal, with a result of true.
                close();
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        private void close()
        {
            // The result is always true, so callers cannot tell which button closed the modal.
            ModalResult = true;
            Close( null );
        }

        public override void OnEastButtonClick( InputAction.CallbackContext context )
        {
            if ( context.started )
            {
                close();
            }
        }
        public override void OnSouthButtonClick( InputAction.CallbackContext context )
        {
            if ( context.started )
            {
                close();
            }
        }

        private void setUpInfo( List < BrowserUi.Modals.DiffInfoModal.DiffInfoView.IDiffInfo > diffInfos,
                                bool                                                        isShowDiffDesc )
        {
            // ReleaseAll clears the rows of a previous activation; then each entry gets one clone
            // of the template row.
            diffInfoView_.ReleaseAll();
            foreach ( var info in diffInfos )
            {
                var ui = diffInfoView_.CloneSelf();
                ui.Set( info, isShowDiffDesc );
            }
        }
    }
}

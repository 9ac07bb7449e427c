/*
 * Base for views whose messages share one display slot on a figure: subclasses add messages in
 * setUpMsgList, and the base subscribes them all in SetupSubscribe.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using Ui.UiMediator.UiSetting;
using Views.FigureUi.FigureTextMessageView.Message;

namespace Views.FigureUi.FigureTextMessageView
{
    /// <summary>
    /// 表示上１枠を共有するメッセージの為の抽象クラス
    /// </summary>
    public abstract class FigureMessageViewBase<T> : FigureCommandResponseHandler, IMediatorSettingMember where T : FigureMessage.BaseInfo
    {
        private List<FigureMessage> messageList_ = new List<FigureMessage>();
        
        [Label("メッセージの設定")]
        [SerializeField, AllowNesting]
        protected T msgCommonInfo;

        
        public UiMediatorControlTarget MediatorControlTarget { get; set; }

        public Transform GetSelfTransform() => transform;

        /// <summary>
        /// Figure and view model are written into the shared info before setUpMsgList, so messages
        /// created there already see them.
        /// </summary>
        protected override void afterInit()
        {
            GameManager.Ui.AddControlUi(this);
            
            msgCommonInfo.Figure = figure_;
            msgCommonInfo.FigureViewModel = figureViewModel_;
            setUpMsgList();
        }

        /// <summary>
        /// 表示上1枠を共有するメッセージをここで追加する
        /// </summary>
        protected virtual void setUpMsgList()
        {
            
        }

        protected void addMsg(FigureMessage msg)
        {
            messageList_.Add(msg);
        }


        /// <summary>
        /// Only messages added before this call get subscribed; customizeSubscribe runs afterwards
        /// for subclass extras.
        /// </summary>
        public override void SetupSubscribe()
        {
            messageList_.ForEach(msg => msg.SetSubscribe());
            customizeSubscribe();
        }


        protected virtual void customizeSubscribe() { }
    }
}

/*
 * Connects the UI's message events and the player's item-add events to a set of message players
 * built from serialized settings in Awake. Most messages are wrapped as tasks and queued on the
 * shared UI task scheduler. Common messages pass through CommonMessagePlayer's duplicate check
 * first, and side messages that do not wait for others start at once. IsAnythingShowing combines
 * the common dialogue and the centred item panels. A debug section that is revealed from the
 * context menu sends a test common message.
 */
using System;
using System.Collections.Generic;
using Command;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem.LowLevel;
using Views.GameResidentUi.ShowMessageView.Message;
using Views.GameResidentUi.ShowMessageView.MessagePlayer;

public class ShowMessageView : Ui.UiMediator.UiSetting.UiMediatorMember
{
    #region setter
    [Label("ダイアログサイズの設定"),SerializeField,ReorderableList,Foldout("ダイアログ設定")]
    private List<CommonMessagePlayer.SizeInfo> dialogueSizeInfoList_;
    [Label("ダイアログ位置の設定"),SerializeField,ReorderableList,Foldout("ダイアログ設定")]
    private List<CommonMessagePlayer.LocationInfo> dialogueLocationInfoList_;
    [Label("メッセージダイアログ"),SerializeField]
    private MessageDialogue messageDialogue_;
    
    [Label("アイテム取得の UI 設定"),SerializeField]
    private GetItemMessagePlayer.GetItemMessageInfo getItemMessageInfo_;
    [Label("アニメーション式メッセージ設定"),SerializeField]
    private AnimationMessage animationMessage_;
    [Label("会話用メッセージ"),SerializeField]
    private TalkMessage talkMessage_;
    [Label("アイテムの詳細データ"),SerializeField]
    private HugeItemDescMessage hugeItemDescMessage_;

    [Label("右側のメッセージ Pool"),SerializeField]
    private PoolBehaviour rightMessagePool_;
    [Label("右側メッセージを隠すコンテナ"),SerializeField]
    private Transform hideRightMsgContainer_;
    #endregion

    private CommonMessagePlayer commonMessagePlayer_;
    private GetItemMessagePlayer getItemMessagePlayer_;
    private RightMessagePlayer rightMessagePlayer_;
    private AnimationMessagePlayer animationMessagePlayer_;
    private TalkMessagePlayer talkMessagePlayer_;
    private HugeItemDescMessagePlayer hugeItemDescMessagePlayer_;
    /// <summary>
    /// Set only from the context menu; it controls whether the debug fields and the test button are
    /// shown.
    /// </summary>
    private bool showDebugButton_;
    #region デバッグパネル

    [UnityEngine.ContextMenu("デバッグボタンを表示")]
    [UnityEngine.SerializeField]
    private void showDebugPanel() => showDebugButton_ = true;
    
    [Label("表示する秒数"), SerializeField,ShowIf(nameof(showDebugButton_)),BoxGroup("Debug Panel")]
    private float testMessageShowingSecond_;
    [Label("メッセージ位置"), SerializeField,ShowIf(nameof(showDebugButton_)),BoxGroup("Debug Panel")] 
    private ShowMessageResponse.Types.MessageLocation testMessageLocation_;
    [Label("メッセージサイズ"), SerializeField,ShowIf(nameof(showDebugButton_)),BoxGroup("Debug Panel")] 
    private ShowMessageResponse.Types.MessageSize testMessageSize_;
    [Label("メッセージ内容"), SerializeField,ShowIf(nameof(showDebugButton_)),BoxGroup("Debug Panel")] 
    private string testMessageText_;
    [Button("メッセー表示テスト"),ShowIf(nameof(showDebugButton_))]
    private void BottomSmallMessageTest() => GameManager.Ui.CommonMessage(testMessageText_, 3, "", ShowMessageResponse.Types.MessageLocation.Bottom, ShowMessageResponse.Types.MessageSize.Small);
    #endregion

    public override Ui.UiMediator.UiSetting.UiMediatorControlTarget MediatorControlTarget { get; set; }

    /// <summary>
    /// Builds the message players from the serialized settings and subscribes them to the UI's and the
    /// player's message responses.
    /// </summary>
    void Awake()
    {
        commonMessagePlayer_ = new CommonMessagePlayer(dialogueSizeInfoList_, dialogueLocationInfoList_, messageDialogue_);
        getItemMessagePlayer_ = new GetItemMessagePlayer(getItemMessageInfo_);
        rightMessagePlayer_ = new RightMessagePlayer(rightMessagePool_, hideRightMsgContainer_);
        animationMessagePlayer_ = new AnimationMessagePlayer(animationMessage_);
        talkMessagePlayer_ = new TalkMessagePlayer(talkMessage_);
        hugeItemDescMessagePlayer_ = new HugeItemDescMessagePlayer(hugeItemDescMessage_);
        var view = GameManager.Ui.ViewObservable;
        // AddTo(this) disposes each subscription when this component is destroyed.
        view.OnShowMessage.Subscribe(showCommonMessage).AddTo(this);
        view.OnRightMessaage.Subscribe(showRightMessage).AddTo(this);
        view.OnShowAnimationMessage.Subscribe(showAnimationMessage).AddTo(this);
        view.OnShowTalkMessage.Subscribe(showTalkMessage).AddTo(this);
        view.OnHugeItemMessage.Subscribe(showItemHugeMessage).AddTo(this);
        // The handler is async because kill drops wait before they are queued, so its task is
        // started and forgotten.
        Quabetro.Middleware.GameMaster.Player.OnAddItem.Subscribe(res => showGetItemMessage(res).Forget()).AddTo(this);
    }

    /// <summary>
    /// Hands the callback to the UI task scheduler instead of calling it directly.
    /// </summary>
    private void showMessage(Func<UniTask> showMessageCallback)
    {
        UiTaskScheduler.Instance.Scheduler.AddUnitask(showMessageCallback).Forget();
    }

    private void showCommonMessage(ShowMessageResponse res)
    {
        commonMessagePlayer_.TryAddToShowList(res);
    }

    /// <summary>
    /// Does the same as showMessage, written out inline.
    /// </summary>
    private void showAnimationMessage(ShowAnimationMessageResponse res)
    {
        UiTaskScheduler.Instance.Scheduler.AddUnitask(()=>animationMessagePlayer_.ShowMessage(res)).Forget();
    }
    
    private void showTalkMessage(ShowTalkMessageResponse res)
    {
        showMessage(() => talkMessagePlayer_.ShowMessage(res));
    }
        
    private void showItemHugeMessage(ShowHugeItemMessageResponse res)
    {
        showMessage(() => hugeItemDescMessagePlayer_.ShowMessage(res));
    }

    private async UniTask showGetItemMessage(AddItemResponse res)
    {
        // Items whose type is not in the player's ShowGetItemType setting get no message at all.
        if (isShowMessageItem(res.ItemTemplate))
        {
            if (res.AcquisitionType == AddItemResponse.Types.AcquisitionType.Kill)
            {
                // Kill drops wait AutoGetShowTime seconds of real time before they are queued, so
                // 0.5 waits 500 ms; the wait is cancelled if this view is destroyed.
                await UniTask.Delay((int)(getItemMessageInfo_.AutoGetShowTime * 1000), ignoreTimeScale: true, cancellationToken: this.GetCancellationTokenOnDestroy());
            }
            
            showMessage(() => getItemMessagePlayer_.ShowMessage(res));
        }
    }
    private void showRightMessage(RightMessageResponse res)
    {
        // With WaitOthers set, the message joins the scheduler queue; otherwise it starts at once,
        // alongside whatever is queued.
        if (res.WaitOthers)
        {
            showMessage(()=>rightMessagePlayer_.ShowMessage(res));
        }
        else
        {
            rightMessagePlayer_.ShowMessage(res).Forget();
        }
    }

    private bool isShowMessageItem(Master.ItemTemplate item)
    {
        return Game.G.PlayerConfig.ShowGetItemType.Contains(item.ItemType);
    }

    public bool IsAnythingShowing()
    {
        // Side, talk, animation and huge-item messages are not counted here.
        return commonMessagePlayer_.IsShowing || getItemMessagePlayer_.IsShowingCenterMessage;
    }
}

/*
 * Exposes typed streams of UI command responses for views to subscribe to. Send pushes any message
 * into the base class's shared subject, and each On property filters it down to one response type.
 * A separate subject signals hiding all right messages.
 */
using System;
using Google.ProtocolBuffers;
using UniRx;

/// <summary>
/// ViewのUI操作監視クラス
/// </summary>
public class ViewUiObservable : BaseViewModel
{
    /// <summary>
    /// Each getter returns a new OfType view of the same Subject, so subscribers get only messages
    /// sent after they subscribe. A message whose type matches no property reaches none of them.
    /// </summary>
    public IObservable<Command.ShowTalkMessageResponse> OnShowTalkMessage =>	getResponseObservable<Command.ShowTalkMessageResponse>();
    public IObservable<Command.ShowMessageResponse> OnShowMessage =>			getResponseObservable<Command.ShowMessageResponse>();
    public IObservable<Command.RightMessageResponse> OnRightMessaage => 		getResponseObservable<Command.RightMessageResponse>();
    public IObservable<Command.ShowAnimationMessageResponse> OnShowAnimationMessage => getResponseObservable<Command.ShowAnimationMessageResponse>();
    public IObservable<Command.OverlayViewFadeResponse> OnOverlayViewFade =>		getResponseObservable<Command.OverlayViewFadeResponse>();
	public IObservable<Command.OpenScreenOverlayResponse> OnOpenScreenOverlay =>		getResponseObservable<Command.OpenScreenOverlayResponse>();
	public IObservable<Command.EmoticonResponse> OnEmoticon =>				getResponseObservable<Command.EmoticonResponse>();
    public IObservable<Command.ShowHugeItemMessageResponse> OnHugeItemMessage => getResponseObservable<Command.ShowHugeItemMessageResponse>();
    public IObservable<Command.DebugSetUiActiveResponse> OnDebugSetViewActive => getResponseObservable<Command.DebugSetUiActiveResponse>();

    // 右メッセージはトグル表示なので、クライアント一部の文言入れ替えボタン用処理でhideのための信号を送る.
    Subject<Unit> hideAllRightMsgSubject_ = new Subject<Unit>();
    /// <summary>
    /// This is a separate subject from the response stream, so hide signals never reach the typed
    /// streams.
    /// </summary>
    public IObservable<Unit> OnHideAllRightMessage => hideAllRightMsgSubject_;

    // Commandの実行.
  	public void Send(Message message) => send(message);

	// 直接書き込むのはやっぱり気持ち悪かった.
	public void HideAllRightMessage() => hideAllRightMsgSubject_.OnNext(Unit.Default);
}

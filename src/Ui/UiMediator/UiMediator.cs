/*
 * Routes UI requests from game code to the view and the browser, and keeps every controlled UI in
 * line with one current setting. Message, emote and overlay requests are built as responses and
 * sent through ViewObservable. Pages and modals are opened through Browser, and each one is
 * registered as a control member. Before every send and every open, CurrentSetting is applied
 * again. That step drops dead members, runs the setting's process on each remaining member and
 * assigns canvas sort orders. Awaitable helpers wait on timers, on modal results or on
 * hash-matched end signals from ObservableEndResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using Quabetro.Scenario;
using Google.ProtocolBuffers;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem.LowLevel;
using BrowserUi.Modals;
using BrowserUi.Modals.DiffInfoModal;
using static BrowserUi.Modals.DiffInfoModal.DiffInfoView;
using Ui.UiMediator.UiSetting;
using Object = UnityEngine.Object;

namespace Ui.UiMediator
{
	/// <summary>
	/// UIの<br/>
	/// ・Open<br/>
	/// ・Close<br/>
	/// ・入力受付のon/off<br/>
	/// を管理する<br/>
	/// <br/>
	/// 媒介者<br/>
	/// </summary>
	public class UiMediator : MonoBehaviour
	{
		/// <summary>
		/// The position of each value in CurrentSetting.UiSort becomes that UI's sorting order in
		/// checkCurrentSetting.
		/// </summary>
		public enum UiType
		{
			Browser,
			ResidentUi,
		}

		public ScenarioPlayer? ScenarioPlayer { get; set; }
		/// <summary>
		/// Every response built below reaches the view through sendViewResponse, which calls Send
		/// on this.
		/// </summary>
		public ViewUiObservable ViewObservable { get; } = new ViewUiObservable();

		/// <summary>
		/// ブラウザUIが開いた時に情報を流してくれるオブザーバー<br/>
		/// ※ブラウザUI以外は流さない
		/// </summary>
		public IObservable<string> OnOpenBrowserUi => this.onOpenBrowserUi_;
		/// <summary>
		/// Receives the page or modal path at the start of OpenPage and OpenModal&lt;R&gt;, before
		/// Browser is asked to navigate.
		/// </summary>
		private Subject<string> onOpenBrowserUi_ = new Subject<string>();

		/// <summary>
		/// 再生終了が流れてくるフラグをまとめたクラス
		/// </summary>
		public ViewObservableEndChecker ViewObservableEnd { get; } = new ViewObservableEndChecker();

		//SEを再生しないブラウザUIの一覧
		private List<Type> notPlaySeBrowserUiTypes = new List<Type>
		{
			typeof(EmptyPage), //ポータル前のSEで鳴らすので
			typeof(LoadingPage),
		};

		/// <summary>
		/// 制御対象UIの一覧
		/// </summary>
		public SettingProxy CurrentSetting { get; set; } = SettingProxyCreator.GetSetting(UiMediatorSettingType.Default);

		#region UI制御対象に追加
		
		/// <summary>
		/// 明示的に制御を行う対象UIはここを経由させる
		/// </summary>
		private List<IMediatorSettingMember> controlTargets_ = new List<IMediatorSettingMember>();

		/// <summary>
		/// 制御対象UIに追加
		/// </summary>
		public void AddControlUi<T>(T target)
			where T : IMediatorSettingMember
		{
			// Pruning first means the list never keeps members whose wrapper has gone.
			checkControlUiList();

			// A member that already has a live wrapper keeps it.
			if (!target.MediatorControlTarget.IsNull())
			{
				// addToControlList ignores a member already in the list, so registering it again
				// is harmless.
				addToControlList(target);
				return;
			}

			// The first call inserts a wrapper object between the target and its current children, so
			// settings act on the wrapper rather than on the member itself.
			var controlTarget = addTargetComponent(target.GetSelfTransform());
			// GetType gives the runtime type of the member, not the generic T, and
			// SettingTarget.Valid tests this exact type.
			controlTarget.HolderType = target.GetType();

			// Storing the wrapper on the member sends later calls down the early-return path
			// above, so only one wrapper is ever inserted.
			target.MediatorControlTarget = controlTarget;

			addToControlList(target);
		}

		/// <summary>
		/// Setter取得がめんどくさすぎるのでアタッチする。親子構造についてはここで解決する
		/// </summary>
		private UiMediatorControlTarget addTargetComponent(Transform target)
		{
			// 現在の子を保持する
			List<Transform> apendChilds = new List<Transform>();
			// The children are captured before the wrapper is created, because the wrapper also
			// becomes a child and must not be moved under itself.
			for (int i = 0; i < target.childCount; ++i)
			{
				apendChilds.Add(target.GetChild(i));
			}

			// 対象を生成する
			var addObj = new GameObject("UiMediatorControlTarget", typeof(RectTransform));
			var result = addObj.AddComponentSingle<UiMediatorControlTarget>();
			result.transform.SetParent(target);
			// An identity local transform lets the reparented children keep their placement
			// relative to the target.
			result.transform.localPosition = Vector3.zero;
			result.transform.localEulerAngles = Vector3.zero;
			result.transform.localScale = Vector3.one;
			result.transform.RectTransform().FitParent();

			// もともとの要素を管理対象の下にする
			foreach (var child in apendChilds)
			{
				// The children keep the order in which they were captured, so their sibling order
				// under the wrapper is unchanged.
				child.transform.SetParent(result.transform);
			}

			return result;
		}
		

		/// <summary>
		/// 制御対象リストにコードから追加する場合はこっち
		/// </summary>
		private void addToControlList(IMediatorSettingMember target)
		{
			// This keeps one entry per member, so CurrentSetting.Set handles each member only
			// once.
			if (this.controlTargets_.Contains(target)) return;
			
			controlTargets_.Add(target);
		}
		
		#endregion //UI制御対象に追加
		
		#region ブロードキャスト処理
		
		/// <summary>
		/// 設定情報を受け渡しする
		/// </summary>
		public void SetCurrentSetting(UiMediatorSettingType type)
		{
			// The new setting is applied at once to all registered members and sort orders,
			// without waiting for the next send or open.
			this.CurrentSetting = SettingProxyCreator.GetSetting(type);
			checkCurrentSetting();
		}

		/// <summary>
		/// 明示的に制御を行う対象UIがnullっていないかチェックするだけ
		/// </summary>
		private void checkControlUiList()
		{
			// This runs before every add and every apply; members whose wrapper IsNull reports as
			// null are dropped.
			this.controlTargets_ = this.controlTargets_.Where(t => !t.MediatorControlTarget.IsNull()).ToList();
		}

		/// <summary>
		/// 現在設定されているものをUIたちに行っていく
		///
		/// 再生前提なのでbrowserUIも含めてなんの区別もない
		///
		/// </summary>
		private void checkCurrentSetting()
		{
			checkControlUiList();

			// Each member gets either the valid or the fail process, so every member's state is
			// overwritten by the new setting.
			CurrentSetting.Set(controlTargets_);

			// With the default UiSort [ResidentUi, Browser], ResidentUi gets order 0 and the
			// browser canvas gets 1, so the browser draws on top.
			for (int i = 0; i < CurrentSetting.UiSort.Count; ++i)
			{
				switch (CurrentSetting.UiSort[i])
				{
					case UiType.Browser:
						MonoSingleton<Browser>.Instance.Canvas.sortingOrder = i;
						break;
					case UiType.ResidentUi:
						// If no handler is set, the resident UI order is left unchanged.
						MonoSingleton<GameManager>.Instance.SetResidentUiOrder?.Invoke(i);
						break;
				}
			}
		}
		
		#endregion //ブロードキャスト処理

		#region メッセージ表示系

		/// <summary>
		/// ビューの返却を送信する
		/// </summary>
		private void sendViewResponse(Message viewMsg)
		{
			// Applying the setting before every send lets a UI opened since the last apply take
			// the current visibility.
			checkCurrentSetting();

			//送信。
			ViewObservable.Send(viewMsg);
		}
	
		/// <summary>
		/// 会話
		/// </summary>
		public void TalkMessage(string name, string msg)
		{
			//送信。
			sendViewResponse(new Command.ShowTalkMessageResponse
			{
				Name = name,
				Message = msg
			});
		}
	
		/// <summary>
		/// メッセージウィンドウで出してくれる見てるだけメッセージ
		/// </summary>
		public void CommonMessage
			(
			string message,
			float showSeconds = 3,
			string icon = "", 
			//DMPエンジン作者提案ではなく折衷案
			Command.ShowMessageResponse.Types.MessageLocation location = Command.ShowMessageResponse.Types.MessageLocation.Bottom,
			Command.ShowMessageResponse.Types.MessageSize size = Command.ShowMessageResponse.Types.MessageSize.Small
			)
		{
			//送信。
			sendViewResponse(new Command.ShowMessageResponse
			{
				Message = message,
				MessageLocation = location,
				MessageSize = size,
				ShowSecond = showSeconds,
				Icon = icon
			});
		}

		/// <summary>
		/// 右側に表示されるメッセージ
		/// </summary>
		public void RightMessage
			(
				string message,
				string iconAddress,
				int count = default,
				string se = "",
				Command.RightMessageResponse.Types.Decoration decoration = Command.RightMessageResponse.Types.Decoration.Normal,
				bool waitOthers = true
			)
		{
			//送信。
			sendViewResponse(new Command.RightMessageResponse
			{
				Message = message,
				IconAddress = iconAddress,
				WaitOthers = waitOthers,
				Count = count,
				Decoration = decoration,
				Se = se,
			});
		}


		/// <summary>
		/// 表示終了を待つタイプの見てるだけメッセージ
		/// ※CommonMessageはそのままメッセージ欄がかわって表示の終了に関わらずコマンドが終了する
		/// </summary>
		public async UniTask AsyncCommonMessage
		(
			string message,
			float showSeconds = 3,
			string icon = "",
			Command.ShowMessageResponse.Types.MessageLocation location = Command.ShowMessageResponse.Types.MessageLocation.Bottom,
			Command.ShowMessageResponse.Types.MessageSize size = Command.ShowMessageResponse.Types.MessageSize.Small
		)
		{
			CommonMessage(message, showSeconds, icon, location, size);

			// The delay ignores time scale and is cancelled when this object is destroyed; 3
			// seconds becomes 3000 ms, and fractions of a millisecond are truncated.
			await UniTask.Delay(((int)(1000 * showSeconds)), true, cancellationToken: this.GetCancellationTokenOnDestroy());
		}

		/// <summary>
		/// 同じ人が大量の経験値や勝利ポイントを受けとったり、
		/// 連続して何人もの人から経験値を受け取った時の表示を圧縮するためのメッセージ
		/// </summary>
		public void AnimationMessage(string message, string se)
		{
			sendViewResponse(new Command.ShowAnimationMessageResponse
			{
				Message = message,
				Se = se,
			});
		}

		/// <summary>
		/// 目立つアイテムメッセージ
		/// </summary>
		public void HugeItemMessage(int itemTemplateId)
		{
			sendViewResponse(new Command.ShowHugeItemMessageResponse
			{
				ItemTemplateId = itemTemplateId
			});
		}
		
		/// <summary>
		/// エモートを表示する
		/// </summary>
		public void Emoticon(string key, int figureId)
		{
			//無効なデータを弾く
			if (hasInvalidEmotion(key)) return;

			var response = new Command.EmoticonResponse
			{
				Key = key
			};

			// Only one figure is sent; the overload below sends a whole list.
			response.FigureIds.Add(figureId);

			//送信。
			sendViewResponse(response);
		}

		/// <summary>
		/// エモートを表示して終了を待つ
		/// </summary>
		public async UniTask EmoticonAsync(string key, int figureId, CancellationToken token)
		{
			//無効なデータを弾く
			if (hasInvalidEmotion(key)) return;

			var res = new Command.EmoticonResponse
			{
				Key = key
			};

			res.FigureIds.Add(figureId);

			// Completes only when OnEmoticonEnd is signalled with the hash of this exact response
			// object, or when the token is cancelled. It subscribes before the response is sent,
			// since an emote that shows nothing signals its end while it is being sent.
			var end = ViewObservableEnd.OnEmoticonEnd.WaitEnd(res.GetHashCode(), token);

			//送信。
			sendViewResponse(res);

			// The bool from WaitEnd is discarded, so a cancelled wait also returns normally.
			await end;
		}

		/// <summary>
		/// The list overload sends without waiting for the end of the emote.
		/// </summary>
		public void Emoticon(string key, List<int> figureIds)
		{
			//無効なデータを弾く
			if (hasInvalidEmotion(key)) return;
			
			var response = new Command.EmoticonResponse
			{
				Key = key
			};

			response.FigureIds.AddRange(figureIds);

			//送信。
			sendViewResponse(response);
		}

		/// <summary>
		/// A null or empty key, or one that ExistsEmoticonById rejects, drops the emote silently;
		/// EmoticonAsync then returns at once.
		/// </summary>
		private bool hasInvalidEmotion(string key) =>
			string.IsNullOrEmpty(key) || !Game.G.ExistsEmoticonById(key);
		#endregion //メッセージ表示系
		
		#region スクリーンオーバーレイ
		
		/// <summary>
		/// 画面最前面に表示するオーバーレイ
		/// ダイアログに被せるパターンもあったけどモードを切り替える方法を取った
		/// </summary>
		public void OpenScreenOverlay(string key)
		{
			//送信。
			sendViewResponse(new Command.OpenScreenOverlayResponse
			{
				Key = key,
			});
		}

		public async UniTask OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType type)
		{
			// Defaults to a black fade lasting 0.16 s.
			await OverlayImageFade(type, Color.black);
		}
		
		public async UniTask OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType type, Color color, float second = 0.16f)
		{
			//送信。
			sendViewResponse(new Command.OverlayViewFadeResponse
			{
				Type = type,
				Color = QuabetroUtil.ToQuabetro(color),
				Second = second,
			});

			// Waits for the fade's length after sending (0.16 s becomes 160 ms), so the await ends
			// about when the fade does.
			await UniTask.Delay((int)(second * 1000));
		}
		
		#endregion //スクリーンオーバーレイ

		#region UIを開く系

		/// <summary>
		/// ページを開く
		/// </summary>
		public async UniTask<Page> OpenPage(string pagePath, PageOption? pageOption = null, bool wait = false)
		{
			// Listeners hear the path even before navigation begins.
			onOpenBrowserUi_.OnNext(pagePath);

			//ページに移動
			if (wait)
			{
				await Browser.AsyncGoTo(pagePath, pageOption);
			}
			else
			{
				//移動処理を待てるが, 合意とらずに処理しているため, ページ戻しへの影響がある点強調して変えないこと
				Browser.GoTo(pagePath, pageOption).Forget();
			}
			
			// The sound and the registration below act on the page that Browser reports as current
			// once GoTo has been called or awaited.
			var page = MonoSingleton<Browser>.Instance.GetCurrentPage();

			//効果音の再生設定
			var playSe = pageOption?.PlayUiSe ?? true;
			// A null option or a null PlayUiSe counts as true.
			if (playSe)
			{
				//EmptyPageに戻る時だけ閉じる音を再生する
				if (page.GetType() == typeof(EmptyPage))
				{
					playCloseSe();
				}
				else
				{
					playOpenSe();
				}
			}

			AddControlUi(page);

			checkCurrentSetting();

			return page;
		}
		
		public async UniTask<Page> OpenPage<T>(PageOption? pageOption = null, bool wait = false) where T: Page
		{
			// The namespace-qualified type name serves as the page path.
			return await OpenPage(typeof(T).ToString(), pageOption, wait);
		}

		/// <summary>
		/// 全部閉じて、木の床を表示する
		/// </summary>
		public async UniTask CloseAll(bool keepBlack = false)
		{
			// The page is switched between the fade-out and the fade-in, so the change happens on
			// a hidden screen.
			await Browser.FadeOut();
			Browser.CloseAllModal();
			await OpenPage<EmptyPage>();
			if (keepBlack)
			{
				// With keepBlack, a black overlay fades in over 0.1 s before the browser fades
				// back in.
				await GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeIn, Color.black, 0.1f);
			}
			await Browser.FadeIn();
		}

		/// <summary>
		/// モーダルを開く
		/// </summary>
		public async UniTask OpenModal<T>(ModalOption? modalOption = null) where T: Modal
		{
			await OpenModal(typeof(T).ToString(), modalOption);
		}
	
		public async UniTask OpenModal(string modalPath, ModalOption? modalOption = null)
		{
			// Uses object as the result type, and the result is discarded.
			await OpenModal<object>(modalPath, modalOption);
		}
		
		public async UniTask<R> OpenModal<T, R>(ModalOption? modalOption = null) where T: Modal
		{
			return await OpenModal<R>(typeof(T).ToString(), modalOption);
		}
		
		public async UniTask<R> OpenModal<R>(string modalPath, ModalOption? modalOption = null)
		{
			onOpenBrowserUi_.OnNext(modalPath);
			
			// The task is held but not awaited yet, so the top modal can be read, the open sound
			// played and the modal registered while it is showing.
			UniTask<R> show = Browser.ShowModal<R>(modalPath, modalOption);
			var modal = MonoSingleton<Browser>.Instance.GetTopModal();
		
			var playSe = modalOption?.PlayUiSe ?? true;
			if (playSe)
			{
				playOpenSe();
			}
			
			AddControlUi(modal);
			
			checkCurrentSetting();

			var result = await show;
		
			// The close sound uses the same flag and plays only after the modal's task finishes.
			if (playSe)
			{
				playCloseSe();
			}

			return result;
		}

		public T GetTopModal<T>()
			where T : Modal
		{
			// Returns null when there is no top modal or the top one is not a T.
			if (MonoSingleton<Browser>.Instance.GetTopModal() is T modal)
			{
				return modal;
			}

			return default;
		}
		#endregion //UIを開く系
		
		#region ダイアログ

		/// <summary>
		/// はい・いいえダイアログ
		/// </summary>
		public async UniTask<bool> OpenYesNoModal(ModalOption? modalOption = null)
		{
			return await OpenModal<YesNoModal, bool>(modalOption);
		}
		
		/// <summary>
		/// 選択肢モーダル
		/// </summary>
		public async UniTask<T> OpenSelectionModal<T>(
			string modalMessage, bool useCustomizedNavigation = false, params SelectionButtonParam[] buttonParam)
		{
			// The params array is copied to a list, and input is held back for 0.5 s after the
			// modal opens.
			var modalParam = new SelectionModalParam
			{
				ModalMessage = modalMessage,
				ButtonParams = buttonParam.ToList(),
				UseCustomizedNavigation = useCustomizedNavigation,
			};

			return await OpenModal<TextSelectionModal, T>
			(
				modalOption: new ModalOption()
				{
					Param = modalParam, 
					DelayAcceptInputSecond = 0.5f,
				}
			);
		}

		/// <summary>
		/// 選択肢の威力や上昇量などが変わる場合に見せるモーダル
		/// </summary>
		public async UniTask OpenDiffCheckModal(
			string modalMessage, bool isShowDiffDesc = false, params IDiffInfo[] diffInfoList)
		{
			var infoList = diffInfoList.ToList();
			var modalParam = new DiffInfoModal.Param
			{
				Message = modalMessage,
				IsShowDiffDesc = isShowDiffDesc,
				DiffInfoList = infoList,
			};
			
			// The modal is opened by its type-name path, and its result is discarded.
			await OpenModal
			(
				typeof(DiffInfoModal).ToString(),
				modalOption: new ModalOption
				{
					Param = modalParam,
				}
			);
		}

		#endregion //ダイアログ
		
		#region 下空けページ

		/// <summary>
		/// 時間切れのポップアップ<br/>
		/// ポーズを掛けた状態でモーダルを表示する
		/// </summary>
		public async UniTask TimeUpMessageModal(string message, string iconAddress = "")
		{
			var gameManager = MonoSingleton<GameManager>.Instance;
			// The modal is shown through GameManager.ShowModalWithPause rather than OpenModal, so
			// it skips this class's sounds and registration.
			await gameManager.ShowModalWithPause
			(
				typeof(MessageModal).ToString(),
				new ModalOption
				{
					Param = new MessageModal.Param
					{
						Message = message,
						IconAddress = iconAddress
					}
				}
			);
		}
		
		/// <summary>
		/// 画面フッターにヒントがあるメッセージモーダルを開く<br/>
		/// ※Yボタンで閉じる
		/// </summary>
		public async UniTask WaitCloseMessageModal(
			string message, string iconAddress = "", 
			UiFooter.Location footerLocation = UiFooter.Location.Default,
			UiFooter.BackgroundSize footerBackgroundSize = UiFooter.BackgroundSize.Default)
		{
			// Only the Y button hint is shown, and IsCloseWithYBtn lets that button close the
			// modal.
			await this.OpenModal<MessageModal>(
				new ModalOption
				{
					Param = new MessageModal.Param
					{
						Message = message,
						IconAddress = iconAddress,
						IsCloseWithYBtn = true,
						ButtonHintList =
							new[]
							{
								new KeyValuePair<GamepadButton, string>(GamepadButton.Y, "閉じる")
							},
						FooterLocation = footerLocation,
						FooterBackgroundSize = footerBackgroundSize,
					}
				}
			);
		}

		/// <summary>
		/// アイテム取得パターンのフッターが表示されるメッセージモーダルを表示する
		/// </summary>
		public async UniTask AsyncGetItemMessage(int itemTemplateId, string title = "", bool isCloseWithYBtn = false,
			params KeyValuePair<GamepadButton, string>[] resetBtnInfo)
		{
			// The given hints replace the button hint list, and input is held back for 0.5 s.
			await this.OpenModal<ItemDescModal>(
				new ModalOption
				{
					Param = new ItemDescModal.Param
					{
						ItemTemplateId = itemTemplateId, 
						Title = title,
						ButtonHintList = resetBtnInfo,
						IsCloseWithYBtn = isCloseWithYBtn,
					},
					DelayAcceptInputSecond = 0.5f,
				}
			);
		}

		#endregion //下空けページ
		
		#region SE系
		
		private void playOpenSe() => MonoSingleton<AudioSystem>.Instance.PlayGameUI("WindowOn");

		private void playCloseSe() => MonoSingleton<AudioSystem>.Instance.PlayGameUI("WindowClose");
		
		#endregion //SE系

	}

	/// <summary>
	/// Holds the end signals that view code reports back, kept apart from the request stream.
	/// </summary>
	public class ViewObservableEndChecker
	{
		private Func<bool> getIsAnyRightMessage_;
		/// <summary>
		/// RegisterAnyRightMsgGetter must be called first; until then the getter is null and
		/// reading this throws.
		/// </summary>
		public bool IsAnyRightMessage => getIsAnyRightMessage_.Invoke();

		/// <summary>
		/// Each call replaces the previous getter; only the last one registered is used.
		/// </summary>
		public void RegisterAnyRightMsgGetter(Func<bool> getIsAnyRightMsg) => getIsAnyRightMessage_ = getIsAnyRightMsg;
		public ObservableEndResponse OnEmoticonEnd = new();
	}

	public class ObservableEndResponse
	{
		/// <summary>
		/// A plain Subject has no replay, so a hash sent before WaitEnd subscribes is never seen by
		/// that wait.
		/// </summary>
		private readonly global::UniRx.Subject<int> subject_ = new();
		private IObservable<int> observable_ => this.subject_;
		
		public void OnEnd(int hash) => subject_.OnNext(hash);

		public async UniTask<bool> WaitEnd(int hash, CancellationToken token)
		{
			var isWait = true;
			// The subscription is made synchronously, before the first await, so a caller can
			// start WaitEnd and then send.
			var observable = observable_.Subscribe(getEndHash =>
			{
				if (getEndHash == hash)
				{
					isWait = false;
				}
			});

			// Polls the flag every Update; SuppressCancellationThrow turns a cancellation into
			// true instead of an exception.
			var isCancel = await UniTask.WaitWhile(() => isWait, PlayerLoopTiming.Update, token)
				.SuppressCancellationThrow();

			// The subscription is disposed on both outcomes.
			observable.Dispose();
			
			// Returns true when the matching hash arrived and false when the token was cancelled.
			return !isCancel;
		}
	}
}

/*
 * Shared UI helpers built around the EventSystem on Browser.Instance, covering selection, icon
 * loading, canvas fades, rich-text coloring and explicit Selectable navigation. Instance members
 * carry a CanDoAction gate and one remembered selection. Static members act directly on the
 * EventSystem, which is fetched again on each access. Icons load through Toybox with the Image's
 * destroy token. Navigation helpers switch Selectables to Explicit mode, then link list neighbors;
 * for nested lists they link rows first and then transposed columns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BrowserUi.CommonComponent;
using System;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UtageExtensions;

namespace UiAction
{
    public class UiCommonAction
    {
        /// <summary>
        /// Filled by RecordCurrentSelecting, read by SelectRecordedSelection, and kept until
        /// overwritten.
        /// </summary>
        private GameObject tmpRecordSelected_;

        /// <summary>
        /// GetComponent runs on every access; no reference is cached.
        /// </summary>
        private static EventSystem currentEventSystem_
            => Browser.Instance.GetComponent<EventSystem>();

        /// <summary>
        /// When false, Select and AddEventTriggerActionToObject do nothing; Clone copies only this
        /// flag.
        /// </summary>
        public bool CanDoAction = true;

        public virtual void Select(Selectable target)
        {
            Select(target.gameObject);
        }

        public void Select(GameObject target)
        {
            if( CanDoAction == false )
            {
                return;
            }

            currentEventSystem_.SetSelectedGameObject(target);
        }

        /// <summary>
        /// 現在あるいは最後に選択したオブジェクトを記録しておく
        /// </summary>
        public void RecordCurrentSelecting()
        {
            // Stores null when nothing is selected, which makes SelectRecordedSelection return
            // false.
            tmpRecordSelected_ = currentEventSystem_.currentSelectedGameObject;
        }

        public bool SelectRecordedSelection()
        {
            if( tmpRecordSelected_ == null )
            {
                return false;     
            }

            // This goes through Select, so with CanDoAction false nothing is selected yet true is
            // still returned.
            Select(tmpRecordSelected_);
            return true;
        }

        /// <summary>
        /// 現在あるいは最後に選択したオブジェクトの記録を解除する
        /// </summary>
        public static void ReleaseSelection()
        {
            // Clears only the EventSystem's selection; an instance's tmpRecordSelected_ is left as
            // it was.
            currentEventSystem_.SetSelectedGameObject(null);
        }

        public static bool IsNotShowOnUi(int itemTemplateId)
        {
            return Game.G.Inventory.NotDisplayOnUiItems.Contains(itemTemplateId);
        }

        public static void PlayErrorSe()
        {
            AudioSystem.Instance.PlayGameUI("091_Error");
        }

        public static void SetIcon(Image target, Sprite sprite)
        {
            target.SetSprite(sprite);
        }
        
        public static async UniTask SetItemIcon(Image target, string iconAddress, bool disableWhenFail = false)
        {
            // The success flag from TrySetItemIcon is dropped.
            await TrySetItemIcon(target, iconAddress, disableWhenFail);
        }

        public static async UniTask<bool> TrySetItemIcon(Image target, string iconAddress, bool disableWhenFail = false)
        {
            return await TrySetIcon(target, GetItemIconAddress(iconAddress), disableWhenFail);
        }

        /// <summary>
        /// Prefixes the folder, e.g. "Sword" becomes "ItemIcons/Sword".
        /// </summary>
        public static string GetItemIconAddress(string address) => $"ItemIcons/{address}";

        public static async UniTask SetPartyIcon(Image target, string iconAddress)
        {
            // Calls without disableWhenFail, so a failed load still re-enables the Image with a
            // null sprite.
            await TrySetIcon(target, $"PartyIcons/{iconAddress}");
        }

        public static string GetPartyIcon(string iconAddress) => $"PartyIcons/{iconAddress}";

        public static async UniTask<bool> TrySetIcon(Image target, string iconAddress, bool disableWhenFail = false)
        {
            // The Image is hidden during the load so the old sprite isn't shown; with
            // disableWhenFail and a null result it stays hidden.
            target.enabled = false;
            var cts = target.GetCancellationTokenOnDestroy();
            var sprite = await Singleton<Toybox>.Instance.LoadImage(iconAddress, cts);
            bool fail = sprite == null;

            if( disableWhenFail && fail )
            {
                return false;
            }

            // Without disableWhenFail a null sprite is still assigned and the Image shown, and
            // false is returned.
            SetIcon(target, sprite);
            target.enabled = true;
            return sprite != null;
        }

        /// <summary>
        /// Imageの縦の長さを基準に横の長さを調整する。
        /// Imageの中のSpriteのアスペクト比を保てる。
        /// </summary>
        /// <param name="target"></param>
        public static void KeepIconRatioWithHeight(Image target)
        {
            // The target must already have a sprite; e.g. a 200×100 sprite on a 50-high Image
            // gives width 100.
            float ratio = target.sprite.rect.width / target.sprite.rect.height;
            float adjustWidth = target.rectTransform.GetHeight() * ratio;
            target.rectTransform.SetWidth(adjustWidth);
        }

        public static void SetInputIcon(Image target, GamePadIconFactory.QuabetroGamePadIconType iconType)
        {
            setInputIconTemplate(target, () => inputIconFactory_.GetIconAddress(iconType));
        }

        /// <summary>
        /// Created lazily in setInputIconTemplate before any address lambda reads it.
        /// </summary>
        private static GamePadIconFactory inputIconFactory_;

        private static void setInputIconTemplate(Image target, Func<string> getAddress)
        {
            if( inputIconFactory_ == null )
            {
                inputIconFactory_ = new GamePadIconFactory();
            }

            // The lambdas from both SetInputIcon overloads read inputIconFactory_, so they run
            // only after the check above.
            var address = getAddress();
            // Fire-and-forget with disableWhenFail, so a missing icon leaves the Image hidden.
            TrySetIcon(target, address, true).Forget();
        }
        
        public static void SetInputIcon(Image target, string inputKeyBindingId)
        {
            setInputIconTemplate(target, () => inputIconFactory_.GetIconAddress(inputKeyBindingId));
        }

        public static async UniTask CanvasFadeIn(CanvasGroup target, float second, CancellationToken cts = default)
        {
            await canvasFade(target, 1f, second, cts);
        }

        public static async UniTask CanvasFadeOut(CanvasGroup target, float second, CancellationToken cts = default)
        {
            await canvasFade(target, 0f, second, cts);
        }

        private static async UniTask canvasFade(CanvasGroup target, float endAlpha, float second, CancellationToken cts)
        {
            // OnComplete clears this flag, which ends the wait below when the tween finishes.
            bool wait = true;
            var tween = DOTween
                       .To(() => target.alpha
                          , value => target.alpha = value
                          , endAlpha
                          , second)
                       .SetEase(Ease.Linear)
                       .OnComplete(() => wait = false);

            // Cancellation comes back as a bool so the tween can be killed before the exception is
            // rethrown; without Kill the alpha would keep changing after the caller stopped.
            bool isCancel = await UniTask.WaitWhile(() => wait, cancellationToken: cts).SuppressCancellationThrow();
            if( isCancel )
            {
                tween.Kill();
                throw new OperationCanceledException(cts);
            }
        }
        
        
        public static string SetTextColor(string msg, Color color)
        {
            // ToHtmlStringRGB drops alpha; e.g. pure red gives "<color=#FF0000>msg</color>".
            string hexString = $"#{ColorUtility.ToHtmlStringRGB(color)}";
            string replacedText =
                $"<color={hexString}>{msg}</color>";

            return replacedText;
        }

        public static void SetSelectableNavigation(
            List<Selectable> targetList,
            NavigationDirection direction,
            bool isLoop = false)
        {
            // Every item gets Explicit mode first, so a one-item list ends in Explicit mode with
            // no new links added.
            foreach( var target in targetList )
            {
                var nav = target.navigation;
                nav.mode = Navigation.Mode.Explicit;
                target.navigation = nav;
            }

            if( targetList.Count < 2 )
            {
                return;
            }

            if( direction == NavigationDirection.Vertical )
            {
                // Only links that have a neighbor are written; without isLoop the end items keep
                // their outer links as they were.
                setVerticalNav(targetList, isLoop);
            }
            else
            {
                setHorizonNav(targetList, isLoop);
            }
        }

        /// <summary>
        /// ただのHorizonの配置ではなく、２次元的な配置で移動制御をするのに使う
        /// 例えば１行目はuidefine、２行目以下はサブカテゴリ名とする
        ///
        /// trivial:
        /// 横移動の場合、横	& 縦　で、横・直に整理して、横と順序が同じにして実行する
        /// 縦移動の場合、横ステップの配列とする
        /// </summary>
        public static void SetSelectableNavigation(List<List<Selectable>> targetList, NavigationDirection innerListDirection, bool isLoop = false)
        {
            // ex. 2×2の場合,    AB　CD　になる
            for( int i = 0; i < targetList.Count ; i++ )
            {
                // Each row is first linked along innerListDirection.
                var innerList = targetList[i];
                SetSelectableNavigation(innerList, innerListDirection, isLoop);
            }

            // 抜けている要素を一時的に入れて行列変換準備
            var filledInList = targetList.Where(l => l.Count > 0);

            // Empty rows are skipped; with one non-empty row there are no cross links to add.
            if( filledInList.Count() <= 1 )
            {
                // 行列変換必要ない
                return;
            }
            
            // List内にない要素を補充するために元の行列を変換　AC　BD,
            var transposedList =  matrixTranspose(filledInList.ToList());

            // 変換された行列をもとに遷移処理をセット
            // innerList方向が横の場合、横へ移動しながら上から下へと走査する
            var crossDirection = innerListDirection == NavigationDirection.Horizon ? NavigationDirection.Vertical : NavigationDirection.Horizon;
            // Columns are walked from last to first because a short row's last item is repeated in
            // several columns. Its own column runs last, so its cross links win; e.g. rows [A,B,C]
            // and [D] leave D's up link on A. Items in the extra columns still link down to D.
            for( int i = transposedList.Count - 1 ; i >= 0; i-- )
            {
                var innerList = transposedList[i];
                SetSelectableNavigation(innerList, crossDirection, isLoop);
            }
        }

        private static List<List<Selectable>> matrixTranspose(List<List<Selectable>> oriMatrix)
        {
            // The widest row sets how many columns the transposed matrix has.
            var maxColumn = oriMatrix.Max(r => r.Count);
            var afterMatrix = new List<List<Selectable>>();

            // ex. 2×2の場合,    AB　CD　になる
            // list数を縦の数のままとする、一つ一つのリストの長さをmaxの数にする
            for( int i = 0 ; i < oriMatrix.Count ; i++ )
            {
                var afterRow = new List<Selectable>();

                for( int j = 0; j < maxColumn; j++ )
                {
                    // Short rows are padded by repeating their last item, e.g. [D] with 3 columns
                    // becomes [D,D,D].
                    var rowIndex = j >= oriMatrix[i].Count ? oriMatrix[i].Count - 1 : j;
                    afterRow.Add(oriMatrix[i][rowIndex]);
                }

                afterMatrix.Add(afterRow); // (AB)　(CD)
            }

            // 行と列を変換、ずれた要素を入れ替え実行
            var totalColumn = maxColumn;    // 横行の合計数！！！
            var totalRow = oriMatrix.Count;     // 縦列の合計数！！！
            var transposeMatrix = new List<List<Selectable>>();

            for( int i = 0 ; i < totalColumn ; i++ )
            {
                var innerList = new List<Selectable>();
                for( int j = 0 ; j < totalRow ; j++ )
                {
                    // Column i collects the i-th item of every padded row.
                    innerList.Add(afterMatrix[j][i]);
                }
                transposeMatrix.Add(innerList);
            }

            // (AC)(BD) になる。
            return transposeMatrix;
        }

        public static void ClearNavigation(Selectable[] targetList)
        {
            foreach( var target in targetList )
            {
                // Links are cleared but the navigation mode is kept.
                var nav = target.navigation;
                nav.selectOnUp = null;
                nav.selectOnDown = null;
                nav.selectOnRight = null;
                nav.selectOnLeft = null;
                target.navigation = nav;
            }
        }

        public static void ClearNavigation(Selectable target)
        {
            var nav = target.navigation;
            nav.selectOnUp = null;
            nav.selectOnDown = null;
            nav.selectOnLeft = null;
            nav.selectOnRight = null;
            target.navigation = nav;
        }

        private static void setVerticalNav(List<Selectable> targetList, bool isLoop)
        {
            // Links each item down to the next and up to the previous; with isLoop the ends wrap,
            // e.g. [A,B,C] gives C down to A and A up to C.
            for( int i = 0; i < targetList.Count; i++ )
            {
                var target = targetList[i]; 
                var nav = target.navigation;
                int nextIndex = i + 1;

                if( nextIndex < targetList.Count )
                {
                    nav.selectOnDown = targetList[nextIndex];
                }

                int prevIndex = i - 1;

                if( prevIndex >= 0 )
                {
                    nav.selectOnUp = targetList[prevIndex];
                }

                if( isLoop )
                {
                    if( i == targetList.Count - 1 )
                    {
                        nav.selectOnDown = targetList.First();
                    }

                    if( i == 0 )
                    {
                        nav.selectOnUp = targetList.Last();
                    }
                }

                target.navigation = nav;
            }
        }

        private static void setHorizonNav(List<Selectable> targetList, bool isLoop)
        {
            // Same scheme as setVerticalNav using right and left, e.g. looping [A,B,C] gives C
            // right to A.
            for( int i = 0; i < targetList.Count; i++ )
            {
                var target = targetList[i]; 
                var nav = target.navigation;
                int nextIndex = i + 1;

                if( nextIndex < targetList.Count )
                {
                    nav.selectOnRight = targetList[nextIndex];
                }

                int prevIndex = i - 1;

                if( prevIndex >= 0 )
                {
                    nav.selectOnLeft = targetList[prevIndex];
                }

                if( isLoop )
                {
                    if( i == targetList.Count - 1 )
                    {
                        nav.selectOnRight = targetList.First();
                    }

                    if( i == 0 )
                    {
                        nav.selectOnLeft = targetList.Last();
                    }
                }

                target.navigation = nav;
            }
        }
        
        public void ChangeToCustomizedNavigation(List<INavigationTarget> targets)
        {
            foreach( var target in targets )
            {
                // Each target applies its own navigation, given this instance.
                target.ChangeToCustomizedNavigation(this);
            }
        }

        public void AddEventTriggerActionToObject(GameObject target, Action action, EventTriggerType eventType)
        {
            if( CanDoAction == false )
            {
                return;
            }

            // Each call adds a new entry, so registering the same action twice runs it twice per
            // event.
            var eventTrigger = target.AddComponentSingle<EventTrigger>();

            var onPointerEntry = new EventTrigger.Entry();

            onPointerEntry.eventID = eventType;
            onPointerEntry.callback.AddListener((EventData) =>
            {
                action.Invoke();
            });

            eventTrigger.triggers.Add(onPointerEntry);
        }
        
        #region Message

        public static void TestLog(string message)
        {
            Logger.Log(message, "UiTest");
        }

        #endregion

        public void Clone(UiCommonAction commonAction)
        {
            // Only the gate is copied; the recorded selection stays with the source.
            CanDoAction = commonAction.CanDoAction;
        }

        public enum NavigationDirection
        {
            Vertical,   // →↓
            Horizon,    // ↓→
        }
    }
}

/*
 * Shows one party member's icon, name and a line of cooking speech, and floats an emoticon over
 * them when a matching ingredient is picked. Set must run first, because UpdateSpeech and
 * DisplayEmoticon both read the stored figure. UpdateSpeech collects the cooking elements of the
 * selectable items, picks the one this figure likes most, shows the matching speech and remembers
 * that element. DisplayEmoticon later compares a chosen item's element with the remembered one. On
 * a match it clones an emote from the pool, plays it for the configured time and releases it.
 */
using System.Collections.Generic;
using BrowserUi.CommonComponent;
using Common.MultiAttributeValue;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.UI;
using Views.FigureUi;
using FigureTextMessageView = Views.FigureUi.FigureTextMessageView;

namespace BrowserUi.Modals.CookingModal
{
    /// <summary>
    /// キャラのセリフを表示
    /// </summary>
    public class MemberMessage : BrowserUiPool<MemberMessage>
    {
        [SerializeField][Label("アイコン")] private Image figureIcon_;
        [SerializeField][Label("名前")] private TextMeshProUGUI name_;
        [SerializeField][Label("セリフ")] private TextMeshProUGUI message_;
        [SerializeField][Label("エモーテイコン")] private FigureTextMessageView.EmoteMessagePool emote_;
        [SerializeField][Label("表示する時間設定")] private CommonTimeSetting timeSetting_;

        /// <summary>
        /// Element picked by the last successful UpdateSpeech. It is null after EmptyMessage, which
        /// keeps DisplayEmoticon silent until the speech is updated again.
        /// </summary>
        private CookingElement preferenceElement_;
        private IReadOnlyFigure figure_;
        
        public void Set(IReadOnlyFigure figure)
        {
            figure_ = figure;
            name_.text = figure.Template.Name;
            UiCommonAction.SetPartyIcon(figureIcon_, figure.Template.Avatar.Icon).Forget();
        }

        /// <summary>
        /// Clears both the text and the remembered element, so no emoticon can fire for a choice
        /// that is no longer on screen.
        /// </summary>
        public void EmptyMessage()
        {
            preferenceElement_ = null;
            setMessage("");
        }
        
        private void setMessage(string msg)
        {
            message_.text = msg;
        }

        public void UpdateSpeech(List<ItemTemplate> selectableList)
        {
            // Each failed lookup below logs an error and empties the message, rather than leaving
            // the previous line on screen.
            if (G.TryGetCookingSpeechById(figure_.Template.Id, out var speechList) is false)
            {
                logErrorAndEmptyMsg($"{figure_.Template.Id}のセリフがないので、CookingSpeech.xlsに追加してください");
                return;
            }
            
            // Only the entry with the SelectIngredient timing is used; other timings in the list
            // are ignored here.
            var selectSpeech = speechList.Find(s => s.DisplayTiming == CookingSpeech.Types.Timing.SelectIngredient);

            if (selectSpeech is null)
            {
                logErrorAndEmptyMsg($"{figure_.Template.Id}が食材選択時のセリフがないので、CookingSpeech.xlsに追加してください");
                return;
            }
            
            var elements = getElements(selectableList);

            // No error is logged in this case, unlike the missing-speech cases; the message is
            // simply cleared.
            if (elements.Valid() is false)
            {
                EmptyMessage();
                return;
            }
            
            // The chosen element feeds both the speech text now and the emoticon check in
            // DisplayEmoticon later.
            var preferenceElement = CookingElement.GetHighestPreferenceElement(figure_.Template.Id, elements);
            string message = selectSpeech.GetSpeech(figure_.Template.Id, preferenceElement);
            
            // 現在一番好感度が高い要素を保存
            preferenceElement_ = preferenceElement;

            // 好感度の一番高い食材のセリフをキャラをから取得してメッセージの更新
            setMessage(message);
        }

        private void logErrorAndEmptyMsg(string msg)
        {
            Debug.LogError(msg);
            EmptyMessage();
        }

        /// <summary>
        /// アイテムの持つ要素をまとめてリストにして返す。
        /// </summary>
        private List<CookingElement> getElements(List<ItemTemplate> selectableList)
        {
            List<CookingElement> elements = new List<CookingElement>();

            foreach (var item in selectableList)
            {
                // Items without a cooking element are skipped, so three items of which one has no
                // element yield two entries. Duplicates of the same element are kept.
                if (CookingElement.TryGetCookingElement(item, out var element) is false)
                {
                    continue;
                }
                
                elements.Add(element);
            }
            
            return elements;
        }

        public void DisplayEmoticon(ItemTemplate item)
        {
            if (preferenceElement_ is null)
                return;
            
            // 好感度の一番高いアイテムと合致しない場合はスルー
            if (CookingElement.TryGetCookingElement(item, out var element) is false)
            {
                //そもそも対象の種類ではない
                return;
            }

            // Matching is by element Id, so any item carrying the remembered element qualifies.
            if (element.Id != preferenceElement_.Id)
            {
                //一番好感度が高くならない場合はスルー
                return;
            }

            // 対象のアイテムの好感度が高い場合
            // キャラと好べ物要素から好感をもらう値をもらう
            int preference = preferenceElement_.GetPreference(figure_.Template.Id);
            
            // 好感度が高い場合は、ハートの絵文字を頭上に浮かばせる
            string id = G.CookingSystemConfig.GetPreferenceValueEmoticon(preference);
            
            // An empty id means no emoticon is set for this preference value, so nothing is shown.
            if (id.IsNullOrEmpty())
            {
                return;
            }
            
            //絵文字の表示
            if(G.TryGetEmoticonById(id, out var emoticon))    
                displayEmoticon(emoticon).Forget();
        }

        /// <summary>
        /// エモーテイコンの表示
        /// </summary>
        private async UniTask displayEmoticon(Emoticon emoticon)
        {
            // Each call takes its own clone, so quick successive picks can show overlapping
            // emotes. The clone goes back to the pool only after the await finishes.
            var emote = emote_.CloneSelf();
            
            // Clears any state a reused pooled clone may still hold before it is shown.
            emote.Reset();
            await emote.ShowPrefab(emoticon.Image, timeSetting_.Value);

            emote_.Release(emote.gameObject);
        }
    }
}

/*
 * Plays scripted casual-talk lines, looked up by key from master data. Talk and TalkToOnce start
 * doTalk without awaiting it. doTalk shows lines in Sort order after each line's delay and sends
 * each line to the given figure, to a party member or to no figure. Soliloquy shows one figure's
 * lines at once. showTalkUi renders the sound, emoticon and message for each line.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using UnityEngine;
using UnityEngine.Serialization;
using ViewModels;

namespace Quabetro.Middleware
{
    public class CasualTalkSystem : BaseViewModel
    {
        public const string DEATH_BOSS = ":DeathBoss";
        public const string DEATH_PLAYER = ":DeathPlayer";
        public const string DEATH_ELITE = ":DeathElite";
        
        /// <summary>
        /// Keys already played by TalkToOnce. Nothing shown removes entries, so each key plays at
        /// most once for the life of this object.
        /// </summary>
        private List<string> talkedKeys_ = new List<string>();

        public void Init()
        {
        }

        public void TalkToOnce(string casualTalkKey, int figureId = 0)
        {
            if (talkedKeys_.Contains(casualTalkKey))
            {
                return;
            }
            
            // The key is recorded before the talk starts. If the key has no messages, or the talk
            // is cancelled, it still counts as played.
            talkedKeys_.Add(casualTalkKey);
            doTalk(casualTalkKey, figureId).Forget();
        }

        public void Soliloquy(string casualTalkKey, int figureId)
        {
            if (!UniqueId.IsValid(figureId))
            {
                // Soliloquy needs a figure id. Without one, there is no figure whose CustomParamId
                // could filter the lines.
                throw new Exception("CasualTalkSystem.Soliloquy は FigureId の指定が必要です");
            }

            var figure = Field.Instance.GetFigure(figureId);
            
            if (G.TryGetCasualTalkMessageById(casualTalkKey, out var casualTalkDatas))
            {
                // Only lines tagged with exactly this figure's CustomParamId are kept, so untagged
                // lines are dropped, unlike in doTalk. DelaySeconds is ignored and the lines
                // appear in one go.
                var figureTalks = casualTalkDatas.Where(data => data.FigureParamId == figure.Template.CustomParamId).OrderBy(data => data.Sort);

                foreach (var data in figureTalks)
                {
                    showTalkUi(data, figureId);
                }
            }
        }

        public void Talk(string casualTalkKey, int figureId = 0)
        {
            doTalk(casualTalkKey, figureId).Forget();
        }

        private async UniTask doTalk(string casualTalkKey, int figureId = 0)
        {
            if (G.TryGetCasualTalkMessageById(casualTalkKey, out var casualTalkDatas))
            {
                IReadOnlyFigureModel figure = null;
                var isValidFigureId = UniqueId.IsValid(figureId);
                if (isValidFigureId)
                {
                    figure = Field.Instance.GetFigure(figureId);
                }
                
                // PartyMember にタグがあってるか用
                var playerPartyMembers = new Dictionary<string,int>();
                // Maps each party member's CustomParamId to its figure id, so lines tagged for a
                // companion reach that companion. Two members with the same CustomParamId would
                // make Add throw.
                foreach (var playerFigureMembers in GameMaster.Player.Figure.Party.Members)
                {
                    playerPartyMembers.Add(playerFigureMembers.Template.CustomParamId, playerFigureMembers.Id);
                }
                
                var sortedTalks = casualTalkDatas.OrderBy(data => data.Sort);

                foreach (var data in sortedTalks)
                {
                    // The delays add up in sequence. Delays of 1.0 and 0.5 show lines at 1.0 s and
                    // 1.5 s. Disposing the view model cancels the token and stops the remaining
                    // lines.
                    await UniTask.Delay((int) (data.DelaySeconds * 1000f), cancellationToken: viewModelDisposeCts_.Token);

                    // キャラ指定なし, もしくはキャラが一致する場合
                    if (isValidFigureId && (string.IsNullOrEmpty(data.FigureParamId) || data.FigureParamId == figure.Template.CustomParamId))
                    {
                        showTalkUi(data, figureId);
                    }
                    else if (playerPartyMembers.TryGetValue(data.FigureParamId, out var memberFiugreId))
                    {
                        // With a valid figureId, a line tagged for a different party member still
                        // reaches that member through this branch.
                        showTalkUi(data, memberFiugreId);
                    }
                    else if (string.IsNullOrEmpty(data.FigureParamId))
                    {
                        showTalkUi(data);
                    }
                    else
                    {
                        // Lines tagged for a figure that is neither the given figure nor in the
                        // party are dropped.
                        continue;
                    }
                }
            }
        }

        private void showTalkUi(CasualTalkMessage casualTalk, int figureId = 0)
        {
            // Dead figures stay silent: no sound, emoticon or message.
            if (Field.Instance.TryGetFigure(figureId, out var figure) && figure.IsDeath)
            {
                return;}

            var se = casualTalk.Se;
            
            if (!string.IsNullOrEmpty(se))
            {
                MonoSingleton<AudioSystem>.Instance.PlayGameUI(se);
            }

            var emoticonId = casualTalk.EmoticonId;
            if (!string.IsNullOrEmpty(emoticonId))
            {
                // Emoticons need a valid figure to appear on, so lines without a figure show only
                // sound and text.
                if(UniqueId.IsValid(figureId))
                {
                    GameManager.Ui.Emoticon(emoticonId, figureId);
                }
            }

            var message = casualTalk.Message;
            if (!string.IsNullOrEmpty(message))
            {
                // Fallback icon, used when figureId does not resolve to a figure on the field.
                var icon = "PartyIcon006";

                if (Field.Instance.TryGetFigure(figureId, out figure))
                {
                    icon = figure.Template.Avatar.Icon;
                }

                GameManager.Ui.RightMessage(message, UiAction.UiCommonAction.GetPartyIcon(icon), 0, "", Command.RightMessageResponse.Types.Decoration.UnderLine, true);
            }
        }
    }
}

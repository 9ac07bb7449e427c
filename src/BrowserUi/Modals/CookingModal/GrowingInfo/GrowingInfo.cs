/*
 * Runs the growth screen shown after cooking for one character: Display fills the icon and name,
 * builds one row per stat and a queue of newly unlocked skills, plays the opening animation,
 * flashes the stats that rose, then shows the queued skills one at a time in a pop-up window.
 * ToNext is the input handler that steps through that queue and closes the screen once it is empty
 * or no pop-up is open. canUseInput_ blocks ToNext during animations and pop-up loads, and Display
 * does not return until close clears IsDisplaying or the object is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Modals.CookingModal.GrowingInfo
{
    /// <summary>
    /// 料理クリア時に表示する能力値の上昇情報です。
    /// </summary>
    public class GrowingInfo : MonoBehaviour
    {
        /// <summary>
        /// キャラのアイコン
        /// </summary>
        [SerializeField, Label("キャラアイコン")]
        private Image figureIcon_;

        /// <summary>
        /// キャラの名前
        /// </summary>
        [SerializeField, Label("キャラ名前")]
        private TMPro.TextMeshProUGUI figureName_;
        
        /// <summary>
        /// 能力の変更情報コンテナ
        /// </summary>
        [SerializeField, Label("能力値の変化情報")]
        private ItemDiffContainer statsDiffContainer_;

        /// <summary>
        /// スキルの変更情報のコンテナ
        /// </summary>
        [SerializeField, Label("スキルの変化情報")]
        private ItemDiffContainer skillDiffContainer_;

        /// <summary>
        /// アニメーション制御
        /// </summary>
        [SerializeField, Label("UIPlayable")]
        private UIPlayable uiPlayable_;

        /// <summary>
        /// 上昇がある能力値の説明
        /// </summary>
        [SerializeField, Label("能力値上昇のpop window")]
        private GrowingInfoPopWindow growingInfoPopWindow_;

        /// <summary>
        /// 入力を受け付けるフラグ
        /// </summary>
        private bool canUseInput_;

        /// <summary>
        /// 開いているか
        /// </summary>
        public bool IsDisplaying { get; private set; } = false;

        /// <summary>
        /// 開きます
        /// </summary>
        /// <param name="figureModel">キャラモデル</param>
        /// <param name="growthResult">成長結果</param>
        public async UniTask Display(Game.IReadOnlyFigureModel figureModel, Game.CookingStatGrowthResult growthResult)
        {
            // 上昇情報の初期化
            unlockSkillInfoList_.Clear();
            // The queue and pop-up are reset first so nothing from a previous Display is shown for
            // this character.
            growingInfoPopWindow_.Hide();

            // キャラ関係の情報を設定
            UiAction.UiCommonAction.SetPartyIcon(figureIcon_, figureModel.Template.Avatar.Icon).Forget();
            figureName_.text = figureModel.Template.Name;
            
            // 能力体系の変更情報を生成
            setStatsDiff(growthResult);
            
            // スキルの変化情報を生成
            setSkillDiff(figureModel, growthResult);
            
            // アニメーションを再生
            canUseInput_ = false;
            // Input stays off through the opening animation and the stat flashes, so ToNext calls
            // made then are ignored.
            await uiPlayable_.PlayAsync("Open");
            
            // 上昇ある能力値をちらつかせる処理を起動
            await statsDiffContainer_.DisplayLazyFlashInDiff();

            // Input and IsDisplaying turn on only after every raised stat has flashed.
            canUseInput_ = true;
            IsDisplaying = true;

            // 遅延している能力値のPopWindow表示処理を起動
            tryDisplayLazyInfoPopWindow().Forget();
            // The first queued skill pop-up is started without awaiting, then Display waits here
            // until close sets IsDisplaying false; destroying the object cancels the wait through
            // its token, ending this task as cancelled.
            await UniTask.WaitWhile(() => IsDisplaying, cancellationToken: gameObject.GetCancellationTokenOnDestroy());
        }
        
        /// <summary>
        /// 能力値の変化情報を設定します。
        /// </summary>
        /// <param name="growthResult">成長結果</param>
        private void setStatsDiff(Game.CookingStatGrowthResult growthResult)
        {
            statsDiffContainer_.Clear();
            var diffInfoList = new List<ItemDiffContainer.DiffContainerInfoBase>();
            // Seven stat rows in a fixed order, each comparing the same stat in the before and
            // after data of the growth result.
            diffInfoList.Add(getStatsDiffInfo("体力", growthResult.BeforeStatsData.Vigour, growthResult.AfterStatsData.Vigour));
            diffInfoList.Add(getStatsDiffInfo("持久力", growthResult.BeforeStatsData.Endurance, growthResult.AfterStatsData.Endurance));
            diffInfoList.Add(getStatsDiffInfo("筋力", growthResult.BeforeStatsData.Strength, growthResult.AfterStatsData.Strength));
            diffInfoList.Add(getStatsDiffInfo("機転", growthResult.BeforeStatsData.Wisdom, growthResult.AfterStatsData.Wisdom));
            diffInfoList.Add(getStatsDiffInfo("魔力", growthResult.BeforeStatsData.Intelligence, growthResult.AfterStatsData.Intelligence));
            diffInfoList.Add(getStatsDiffInfo("器用さ", growthResult.BeforeStatsData.Dexterity, growthResult.AfterStatsData.Dexterity));
            diffInfoList.Add(getStatsDiffInfo("敏捷性", growthResult.BeforeStatsData.Agility, growthResult.AfterStatsData.Agility));
            statsDiffContainer_.Set(diffInfoList);
        }

        /// <summary>
        /// 能力値の差分情報を作成します。
        /// </summary>
        /// <param name="title">表示する能力値名前</param>
        /// <param name="beforeValue">比較用のBefore値</param>
        /// <param name="afterValue">比較用のAfter値</param>
        /// <returns></returns>
        private ItemDiffContainer.NumberDiffInfo getStatsDiffInfo(string title, float beforeValue, float afterValue)
        {
            var result = new ItemDiffContainer.NumberDiffInfo()
            {
                Title = title,
                OriValue = beforeValue,
                NewValue = afterValue,
            };
            // Only raised stats are flagged for the delayed flash: 10 to 12 gives Up and the row's
            // new value stays hidden until DisplayLazyFlashInDiff, while 10 to 10 or 12 to 10 is
            // shown at once.
            result.IsLazyFlashInDiff = result.Growing == ItemDiff.GrowingType.Up;
            return result;
        }

        /// <summary>
        /// 上昇したスキル情報を設定します。
        /// </summary>
        /// <param name="figureModel">キャラ情報</param>
        /// <param name="growthResult">能力値情報</param>
        private void setSkillDiff(Game.IReadOnlyFigureModel figureModel, Game.CookingStatGrowthResult growthResult)
        {
            // The skill container is only emptied here; tryDisplayLazyInfoPopWindow fills it
            // later, one unlocked skill at a time, and the three passes below queue attack, then
            // support, then passive skills in that order.
            skillDiffContainer_.Clear();
            // 料理前のスキルツリー
            List<Game.SkillTreeData> beforeSkillTree = figureModel.GetSkillTree(growthResult.BeforeStatsData);
            // 料理後のスキルツリー
            List<Game.SkillTreeData> afterSkillTree = figureModel.GetSkillTree(growthResult.AfterStatsData);
            
            // 技系アイテムの上昇情報を作る
            setSkillDiffInfoList(beforeSkillTree, afterSkillTree, Game.ItemType.AttackTech, figureModel);
            // 援護アイテムの値上昇情報を作る
            setSkillDiffInfoList(beforeSkillTree, afterSkillTree, Game.ItemType.SupportTech, figureModel);
            // パッシブの値上昇情報を作る
            setSkillDiffInfoList(beforeSkillTree, afterSkillTree, Game.ItemType.PassiveItem, figureModel);
        }

        /// <summary>
        /// スキル情報の差分情報を作ります。
        /// </summary>
        /// <param name="beforeSkillTree">変化前スキル</param>
        /// <param name="afterSkillTree">変化後スキル</param>
        /// <param name="itemType">現在作成しているスキルの種類</param>
        /// <param name="figureModel">比較したいキャラ</param>
        private void setSkillDiffInfoList(List<Game.SkillTreeData> beforeSkillTree, List<Game.SkillTreeData> afterSkillTree, Game.ItemType itemType, Game.IReadOnlyFigureModel figureModel)
        {
            // 変化後のスキル情報を検索
            foreach (var afterSkill in afterSkillTree)
            {
                // もし現在作成しているitemTypeのスキルではないなら、次のスキルへ
                if (!isValidSkillTreeData(beforeSkillTree, afterSkill, itemType))
                {
                    // Each pass walks the whole after tree and keeps only skills of its own item
                    // type, so a skill is queued in at most one of the three passes.
                    continue;
                }
                
                // 現在作成しているスキル
                var beforeSkill = beforeSkillTree.Find(s => s.ItemId == afterSkill.ItemId);
                
                // スキル名
                var skillDisplayName = beforeSkill.CurrentNode.Name;
                // スキルが習得できたのかどうか
                bool isUnlockSkill = beforeSkill.CurrentNode.ActionSkillId != afterSkill.CurrentNode.ActionSkillId;

                // 習得してないなら、次のスキルへ
                if (!isUnlockSkill)
                {
                    // An unlock is detected only when the current node's ActionSkillId differs
                    // between the before and after trees; a node change that keeps that ID queues
                    // nothing.
                    continue;
                }
                
                // スキルのタイトル情報を作る
                var skillDiffInfo = new ItemDiffContainer.StringDiffInfo()
                {
                    Title = skillDisplayName,
                    OriDesc = String.Empty,
                    NewDesc = afterSkill.CurrentNode.Name,
                    Growing = ItemDiff.GrowingType.Up,
                };
                // Marked lazy so the container builds the row hidden until DisplayLazyInfo reveals
                // it; the title is the node name held before cooking and the new text the name of
                // the node reached.
                skillDiffInfo.IsLazyDisplay = true;
                // スキル情報
                var popWindowInfo = new GrowingInfoPopWindow.Info()
                {
                    Name = afterSkill.CurrentNode.Name,
                    IconAddress = UiAction.UiCommonAction.GetItemIconAddress(afterSkill.CurrentNode.Icon),
                    Desc = afterSkill.CurrentNode.Desc,
                };
                // 装飾情報を作る
                var diffInfoList = getDecorations(afterSkill, figureModel);
                // スキル情報は末尾に追加
                diffInfoList.Add(skillDiffInfo);
                // スキルを習得した情報をリストに追加
                unlockSkillInfoList_.Add(new UnlockSkillInfo()
                {
                    DiffInfo = diffInfoList,
                    DiffInfoData = skillDiffInfo,
                    PopWindowInfo = popWindowInfo,
                });
            }
        }

        /// <summary>
        /// 有効なスキルデータ情報であるかどうかを確認します。
        /// </summary>
        /// <param name="beforeSkillTree">変化前スキル</param>
        /// <param name="afterSkillTreeData">変化後スキル</param>
        /// <param name="itemType">現在作成しているスキルの種類</param>
        /// <returns>結果</returns>
        private bool isValidSkillTreeData(List<Game.SkillTreeData> beforeSkillTree, Game.SkillTreeData afterSkillTreeData, Game.ItemType itemType)
        {
            // 現在作成しているスキル
            var beforeSkill = beforeSkillTree.Find(s => s.ItemId == afterSkillTreeData.ItemId);
            // 知っているスキルが1つなら、分岐が無いため習得したのかどうか判断できない
            if (beforeSkill.Nodes.Count <= 1) return false;
            // 現在検索中のスキル情報の詳細が取得できないなら
            if (!Game.G.TryGetItemById(afterSkillTreeData.CurrentNode.Id, out var afterSkillDetail)) return false;
            // 現在検索中のスキルアイテムが作成中スキルと同じではないなら
            if (afterSkillDetail.ItemType != itemType) return false;
            // All three checks must pass: the skill had more than one node before cooking, the
            // after tree's current node resolves through Game.G.TryGetItemById, and that item has
            // the type of the current pass.
            return true;
        }
        
        /// <summary>
        /// 装飾情報を作ります。
        /// </summary>
        /// <param name="afterSkillTreeData">スキルの説明に使用するスキルデータ情報</param>
        private List<ItemDiffContainer.DiffContainerInfoBase> getDecorations(Game.SkillTreeData afterSkillTreeData, Game.IReadOnlyFigureModel figureModel)
        {
            List<ItemDiffContainer.DiffContainerInfoBase> result = new List<ItemDiffContainer.DiffContainerInfoBase>();
            // 条件文の情報を名前に使いたいため、表示するスキル情報に更新する
            string conditionName = afterSkillTreeData.CurrentNode.GetFormattedConditionDesc(figureModel, false);
            // The formatted condition text of the node reached becomes a subtitle line naming what
            // unlocked the skill.
            string displaySubTitleText = $"「{conditionName}」で、スキルアンロック！";
            result.Add(new ItemDiffContainer.SubTitle()
            {
                SubTitleText = displaySubTitleText,
            });

            // The caller appends the skill row after this spacer, giving subtitle, space, row in
            // the container.
            result.Add(new ItemDiffContainer.Space());
            return result;
        }

        /// <summary>
        /// 遅延して表示する能力値の情報が表示するフラグがあるか確認します。
        /// </summary>
        /// <returns></returns>
        private async UniTask<bool> tryDisplayLazyInfoPopWindow()
        {
            // When Valid reports false the method returns false with no other effect; ToNext
            // treats false as the signal to close.
            if (!unlockSkillInfoList_.Valid())
            {
                return false;
            }
            
            var target = unlockSkillInfoList_.First();
            canUseInput_ = false;
            // Skills are taken oldest first, and input stays off while the pop-up loads, so ToNext
            // cannot skip past it; the entry is removed only after the load.
            await growingInfoPopWindow_.Display(target.PopWindowInfo);
            // Set clears the skill container first, so it holds only this skill's subtitle, space
            // and row; DisplayLazyInfo then finds that row by the same DiffInfoData instance and
            // reveals it.
            skillDiffContainer_.Set(target.DiffInfo);
            skillDiffContainer_.DisplayLazyInfo(target.DiffInfoData);
            unlockSkillInfoList_.Remove(target);
            canUseInput_ = true;
            return true;
        }

        /// <summary>
        /// 次へ
        /// </summary>
        public void ToNext()
        {
            // 入力を受け付けない状態だったら、抜ける
            if (!canUseInput_)
            {
                return;
            }
            
            // With the pop-up open, a press dismisses it and tries the next queued skill; with
            // none open, which is the case when no skill was unlocked, the press closes the screen
            // at once.
            if (growingInfoPopWindow_.IsDisplaying)
            {
                growingInfoPopWindow_.Hide();
                // The callback runs after the attempt completes; false means the queue was already
                // empty, so the screen closes.
                tryDisplayLazyInfoPopWindow().ContinueWith(isSuccess =>
                {
                    // もしまだ表示する能力値の情報ないなら、ウィンドウを閉じる
                    if (!isSuccess)
                    {
                        close().Forget();
                    }
                });
            }
            else
            {
                close().Forget();
            }
        }
        
        /// <summary>
        /// 閉じます
        /// </summary>
        private async UniTask close()
        {
            canUseInput_ = false;
            // 閉じるアニメーションを再生する
            await uiPlayable_.PlayAsync("Close");
            // Clearing IsDisplaying after the closing animation releases the wait in Display, so
            // its caller resumes only once the screen has closed.
            IsDisplaying = false;
        }

        /// <summary>
        /// スキル上昇情報
        /// </summary>
        private List<UnlockSkillInfo> unlockSkillInfoList_ = new List<UnlockSkillInfo>();
        
        
        /// <summary>
        /// スキルを習得した時の表示情報
        /// </summary>
        private struct UnlockSkillInfo
        {
            /// <summary>
            /// Everything the skill container shows for this skill, with the skill row last.
            /// </summary>
            public List<ItemDiffContainer.DiffContainerInfoBase> DiffInfo;
            /// <summary>
            /// The same object as the last element of DiffInfo, used as the key to reveal that row
            /// after Set.
            /// </summary>
            public ItemDiff.IDiffInfoData DiffInfoData;
            public GrowingInfoPopWindow.Info PopWindowInfo;

        }
    }
}

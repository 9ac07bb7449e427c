/*
 * Shows a character's skill slots and their cooldown gauges. SetSlot assigns a skill to every slot
 * of the given slot type and stores its action skill ID on that slot. StartCoolDown later matches
 * on that stored ID, so SetSlot must run first for a slot to be found. SetIsDisable tints all
 * icons at once. Each slot's SlotCoolDown animates the gauge; this class only chooses which slots
 * animate and which get a fixed gauge value.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using Object = System.Object;

namespace Views.GameResidentUi.PartyStatusView
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// キャラクターのスキル表示
    /// </summary>
    public class CharacterSkill : MonoBehaviour
    {
        /// <summary>
        /// スキルのスロット種類
        /// </summary>
        [Serializable]
        public enum SkillSlotType
        {
            /// <summary>
            /// メインスキル
            /// </summary>
            Main,
            
            /// <summary>
            /// サブスキル
            /// </summary>
            Sub
        }
        
        /// <summary>
        /// スロットの情報
        /// </summary>
        [Serializable]
        private class SlotInfo
        {
            /// <summary>
            /// スロットのタイプ
            /// </summary>
            [Label("タイプ")]
            [SerializeField, AllowNesting] public SkillSlotType SlotType;
            
            /// <summary>
            /// スキルアイコンのイメージ
            /// </summary>
            [Label("アイコン")]
            [SerializeField, AllowNesting] public Image MainIcon;

            /// <summary>
            /// クールダウン
            /// </summary>
            [Label("クールダウン")]
            [SerializeField, AllowNesting] public SlotCoolDown CoolDown;
            
            /// <summary>
            /// アクションスキルID
            /// </summary>
            [HideInInspector] public string ActionSkillId;
        }
        
        /// <summary>
        /// スロットリスト
        /// </summary>
        [Label("スロットリスト")]
        [SerializeField, AllowNesting] private List<SlotInfo> slotInfoList_;
        
        /// <summary>
        /// スロットにスキルデータをセットする
        /// </summary>
        /// <param name="type">スロットの種類</param>
        /// <param name="skill">スキルデータ</param>
        public void SetSlot(SkillSlotType type, Master.SkillTreeNode skill)
        {
            // Every slot is visited, not only the matching ones, because the gauge reset below
            // applies to all slots.
            for (var i = 0; i < slotInfoList_.Count; i++)
            {
                // Clears the gauge of each slot, including slots of other types, so assigning one
                // skill empties every cooldown display.
                slotInfoList_[i].CoolDown.SetCoolDownValue(0.0f);
                
                // スキルが指定のスロットではない場合は無視する
                if(slotInfoList_[i].SlotType != type)
                {
                    continue;
                }

                // The icon load is started and not awaited, so it may finish after the color and
                // ID below are set.
                UiCommonAction.SetItemIcon(slotInfoList_[i].MainIcon, skill.Icon).Forget();
                // An empty skill is greyed out, but SetIsDisable later overwrites this tint with
                // its own colors.
                slotInfoList_[i].MainIcon.SetColor(skill.IsNone ? Color.gray : Color.white);
                // StartCoolDown compares against this stored ID; if several slots share a type,
                // they all receive the same ID.
                slotInfoList_[i].ActionSkillId = skill.ActionSkillId;
            }
        }
        
        /// <summary>
        /// クールダウンの開始
        /// </summary>
        /// <param name="actionSkillId">行動スキルのID</param>
        /// <param name="frame">クールダウンのフレーム数</param>
        public void StartCoolDown(string actionSkillId, int frame)
        {
            // A slot whose ID matches starts an animated gauge, and any other slot is shown full
            // (1.0); a slot whose ID was never set matches only a null argument.
            foreach (var slot in slotInfoList_)
            {
                // アクションスキルIDが異なるスロットはゲージを満たしてスキップ
                if(slot.ActionSkillId != actionSkillId)
                {
                    slot.CoolDown.SetCoolDownValue(1.0f);
                    continue;
                }
                
                // When the matching slot's countdown ends, the callback clears the gauges of all
                // slots, including those just filled to 1.0. If two slots share the ID, each one's
                // completion runs it. The task is bound to this object's destroy token and is not
                // awaited.
                slot.CoolDown.StartCoolDown(frame, () =>
                {
                   foreach (var s in slotInfoList_)
                   {
                       s.CoolDown.SetCoolDownValue(0.0f);
                   }
                }).AttachExternalCancellation(this.GetCancellationTokenOnDestroy()).Forget();
            }
        }

        /// <summary>
        /// スキルの使用不可状態を表示に反映する
        /// </summary>
        /// <param name="isDisable">スキルが使用できない状態か</param>
        public void SetIsDisable(bool isDisable)
        {
            foreach (var slot in slotInfoList_)
            {
                // Disabled icons use a fixed dark grey (0.2, 0.2, 0.2). Enabling sets pure white,
                // which also removes the grey that SetSlot gives empty skills.
                slot.MainIcon.SetColor(isDisable ? new Color(0.2f, 0.2f, 0.2f, 1.0f) : Color.white );
            }
        }
    }
}

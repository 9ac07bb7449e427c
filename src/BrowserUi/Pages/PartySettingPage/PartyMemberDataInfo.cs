/*
 * Builds the party-setting detail view for one character: name and avatar, HP, stamina and
 * attribute panels, one button per equipment slot and one per skill slot, with button clicks and
 * selections exposed as UniRx streams. SetCharacterInfo is the entry point. It resets the shared
 * ButtonInfos lists, then setEquipment and setSkillSet clone buttons from pooled templates and
 * append them, and finally links the equipment row above the skill row for vertical controller
 * navigation. Passing null clears the name, hides the party icon and leaves no buttons.
 * SetButtonInteractable later switches a whole row on or off and rebuilds navigation from the
 * buttons still interactable.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UiAction;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

namespace BrowserUi.Pages.PartySettingPage {
    /// <summary>
    /// パーティメンバー情報を表すクラス
    /// </summary>
    public class PartyMemberDataInfo : MonoBehaviour {
        [SerializeField, LabelAttribute("名前")] TextMeshProUGUI name_ = default; // 名前
        [SerializeField, LabelAttribute("キャラクターアイコン")] Image partyIcon_ = default; // キャラクターアイコン
        /// <summary>
        /// Checked by setStatus before loading the character image; when false, that step is
        /// skipped entirely.
        /// </summary>
        [SerializeField, LabelAttribute("キャラクター画像を表示するか")] bool showCharacterIcon_ = true; // 立ち絵を表示するか
        [SerializeField, LabelAttribute("Status Display Group")] GameObject statusDisplayGroup_ = default; // ステータスGroup
        [SerializeField, LabelAttribute("Hp")] TextMeshProUGUI hpText_ = default; // HP
        [SerializeField, LabelAttribute("MaxHp")] TextMeshProUGUI maxHpText_ = default; // MaxHp
        [SerializeField, LabelAttribute("Mp")] TextMeshProUGUI mpText_ = default; // Mp
        [SerializeField, LabelAttribute("MaxMp")] TextMeshProUGUI maxMpText_ = default; // MaxMp
        [SerializeField, LabelAttribute("スタミナ")] TextMeshProUGUI staminaText_ = default; // スタミナ
        [SerializeField, LabelAttribute("Maxスタミナ")] TextMeshProUGUI maxStaminaText_ = default; // Maxスタミナ
        [SerializeField, LabelAttribute("情報Group1 (Atk,Def)")] CommonComponent.DescValuePairContainer statusGroup1_ = default; // 攻撃力、防御力
        [SerializeField, LabelAttribute("情報Group2 (Vigour,Strength...)")] CommonComponent.DescValuePairContainer statusGroup2_ = default; // 情報Group2
        /// <summary>
        /// Pooled template: every equipment button is a clone of it, and all clones are released
        /// together when a new character is set.
        /// </summary>
        [SerializeField, LabelAttribute("装備データ")] PartyMemberCharacterDataSet equipmentTemplate_ = default; // 装備
        /// <summary>
        /// Pooled template for every skill button, passive ones included.
        /// </summary>
        [SerializeField, LabelAttribute("スキルセット")] PartyMemberCharacterDataSet skillSetTemplate_ = default; // スキルセット
        /// <summary>
        /// Pool for the single spacer placed between the active skill buttons and the passive skill
        /// entries.
        /// </summary>
        [SerializeField, LabelAttribute("スキルの隙間")] PoolBehaviour skillSpace_ = default; // スキルの隙間
        [SerializeField, LabelAttribute("キャラクターアイコン")] Image characterIcon_ = default; // キャラクターアイコン

        /// <summary>
        /// Holds the buttons built for the character now shown. It is rebuilt on every
        /// SetCharacterInfo call and is the source for navigation and interactable changes.
        /// </summary>
        ButtonInfos buttonInfos_ = new ButtonInfos(); // 各ボタンの情報
        /// <summary>
        /// The subjects stay private and are exposed only as IObservable below, so outside code can
        /// subscribe but not push events.
        /// </summary>
        Subject<OnEquipmentClick> onEquipmentButtonClick_ = new Subject<OnEquipmentClick>(); // 装備ボタンを押した時
        Subject<SkillButtonInfo> onSkillButtonClick_ = new Subject<SkillButtonInfo>(); // スキルボタンを押した時
        Subject<SkillButtonInfo> onSkillButtonSelect_ = new Subject<SkillButtonInfo>(); // スキルボタンを選択した時

        /// <summary>
        /// 装備ボタンを押した時
        /// </summary>
        public IObservable<OnEquipmentClick> OnEquipmentButtonClick => onEquipmentButtonClick_;
        /// <summary>
        /// スキルボタンを押した時
        /// </summary>
        public IObservable<SkillButtonInfo> OnSkillButtonClick => onSkillButtonClick_;
        /// <summary>
        /// スキルボタンを選択した時
        /// </summary>
        public IObservable<SkillButtonInfo> OnSkillButtonSelect => onSkillButtonSelect_;

        /// <summary>
        /// ボタンのinteractableを切り替える
        /// </summary>
        /// <param name="buttonType">ボタンの種類</param>
        /// <param name="setting"></param>
        public void SetButtonInteractable(ButtonType buttonType, bool setting) {
            // Delegates to ButtonInfos, which also rebuilds navigation so that disabled buttons
            // are skipped.
            buttonInfos_.SetButtonInteractable(buttonType, setting);
        }

        /// <summary>
        /// スキルボタン情報を取得する
        /// </summary>
        public List<PartyMemberCharacterDataSet> GetSkillButtons() => buttonInfos_.SkillButtons;

        /// <summary>
        /// 装備ボタン情報を取得する
        /// </summary>
        /// <returns></returns>
        public List<PartyMemberCharacterDataSet> GetEquipmentButtons() => buttonInfos_.EquipmentButtons;

        /// <summary>
        /// データからキャラクター情報を設定する
        /// </summary>
        public void SetCharacterInfo(Game.IReadOnlyFigureModel data) {
            // 名前とアイコン
            if (data != null) {
                // Name and icon come from the character template; the icon load runs without being
                // awaited.
                name_.text = data.Template.Name;
                UiCommonAction.SetPartyIcon(partyIcon_, data.Template.Avatar.Icon).Forget();
            } else {
                // With no character, the party icon component is disabled rather than given a new
                // sprite.
                name_.text = "";
                partyIcon_.enabled = false;
            }

            // Must run before setEquipment and setSkillSet, which only append. Without it the
            // lists would still hold the previous character's released buttons, and navigation
            // would link them.
            buttonInfos_.Reset();

            // ステータスを設定
            setStatus(data);

            // 装備を設定
            setEquipment(data);

            // スキルを設定
            setSkillSet(data);

            // 装備、スキルの順でナビゲーションを設定しておく
            // こうしておくと、▼や▲でスキルから装備、装備からスキルに移動できる
            var navigation = new List<List<Selectable>>();
            // Row 0 is the equipment buttons and row 1 the skill buttons. Passive skills are not
            // in SkillButtons, so they stay out of navigation, and for a non-player character the
            // equipment row is empty.
            navigation.Add(buttonInfos_.EquipmentButtons.Select(b => b as Selectable).ToList());
            navigation.Add(buttonInfos_.SkillButtons.Select(b => b as Selectable).ToList());
            UiCommonAction.SetSelectableNavigation(navigation, UiCommonAction.NavigationDirection.Vertical);
        }

        /// <summary>
        /// ステータスを設定する
        /// </summary>
        void setStatus(Game.IReadOnlyFigureModel data) {
            var maxLevel = 0;
            // Only the post-equipment values in AfterFigureParam are displayed below.
            var displayParam = data?.GetDisplayParam(maxLevel) ?? default;

            var hp = displayParam.AfterFigureParam.CurrentHealth;
            var maxHp = displayParam.AfterFigureParam.MaxHealth;
            var stamina = displayParam.AfterFigureParam.CurrentStamina;
            var maxStamina = displayParam.AfterFigureParam.MaxStamina;
            var atk = displayParam.AfterFigureParam.Attack;
            var def = displayParam.AfterFigureParam.Defense;

            hpText_.text = hp.ToString();
            maxHpText_.text = maxHp.ToString();
            // MP is written as a fixed "0" for both current and maximum; no MP value is read from
            // the character.
            mpText_.text = "0";
            maxMpText_.text = "0";
            staminaText_.text = stamina.ToString();
            maxStaminaText_.text = maxStamina.ToString();

            // Group 1 always holds exactly attack and defence, in that order.
            statusGroup1_.SetInfo(new List<CommonComponent.DescValuePairContainer.IValueGetter> {
                new CommonComponent.DescValuePairContainer.Info<int> {
                    Desc = "攻撃力",
                    Value = atk,
                },
                new CommonComponent.DescValuePairContainer.Info<int> {
                    Desc = "防御力",
                    Value = def,
                },
            });
            // An empty slot (null data) shows the default stats too.
            var stats = data?.StatsData ?? new Game.StatsData();
            // Seven attributes in a fixed order, handed to the container as a list of labelled int
            // values.
            statusGroup2_.SetInfo(new List<CommonComponent.DescValuePairContainer.IValueGetter> {
                new CommonComponent.DescValuePairContainer.Info<int> {
                    Desc = "体力",
                    Value = stats.Vigour,
                },
                new CommonComponent.DescValuePairContainer.Info<int> {
                    Desc = "持久力",
                    Value = stats.Endurance,
                },
                new CommonComponent.DescValuePairContainer.Info<int> {
                    Desc = "筋力",
                    Value = stats.Strength,
                },
                new CommonComponent.DescValuePairContainer.Info<int> {
                    Desc = "機転",
                    Value = stats.Wisdom,
                },
                new CommonComponent.DescValuePairContainer.Info<int> {
                    Desc = "魔力",
                    Value = stats.Intelligence,
                },
                new CommonComponent.DescValuePairContainer.Info<int> {
                    Desc = "器用さ",
                    Value = stats.Dexterity,
                },
                new CommonComponent.DescValuePairContainer.Info<int> {
                    Desc = "敏捷性",
                    Value = stats.Agility,
                },
            });

            // キャラクター画像があれば適応する（空オブジェクトなら処理しない）
            if (showCharacterIcon_) {
                // The avatar key is read from the template; with null data, null is passed on.
                setCharacterIcon(data?.Template.Avatar.AvatarKey);
            }

            // The status group is activated on every call, including for null data.
            UnityExtensions.SetActiveEx(statusDisplayGroup_, true);
        }

        /// <summary>
        /// 装備を設定する
        /// </summary>
        void setEquipment(Game.IReadOnlyFigureModel data) {
            // Every earlier equipment clone goes back to the pool first, so a null or non-player
            // character ends with no equipment buttons.
            equipmentTemplate_.ReleaseAll();
            if (data != null) {
                // The release above has already run, so returning here leaves EquipmentButtons and
                // the equipment navigation row empty.
                if(data.IsPlayer == false) {
                    // プレイヤーパーティ以外は処理しない。
                    return;
                }
                // Fixed slot order: a button's position in EquipmentButtons (0 for the right hand
                // through 4 for leg armour) is the EquipmentIndex reported on click.
                buttonInfos_.EquipmentButtons.Add(createEquipment(data, Game.EquipmentType.RightHand));
                buttonInfos_.EquipmentButtons.Add(createEquipment(data, Game.EquipmentType.LeftHand));
                buttonInfos_.EquipmentButtons.Add(createEquipment(data, Game.EquipmentType.Helm));
                buttonInfos_.EquipmentButtons.Add(createEquipment(data, Game.EquipmentType.ChestArmor));
                buttonInfos_.EquipmentButtons.Add(createEquipment(data, Game.EquipmentType.LegArmor));
            }
        }

        /// <summary>
        /// 装備情報を作る
        /// </summary>
        PartyMemberCharacterDataSet createEquipment(Game.IReadOnlyFigureModel data, Game.EquipmentType equipmentType) {
            // The slot entry is always read; only the displayed name and icon depend on the check
            // below.
            var showEquipmentInfo = data.Inventory.Equipment.GetEquipment(equipmentType);
            var item = showEquipmentInfo.Template;
            var name = string.Empty;
            var icon = string.Empty;
            // Items flagged by IsNotShowOnUi keep an empty name and icon, but their button is
            // still created and still clickable.
            if (UiCommonAction.IsNotShowOnUi(item.Id) == false) {
                name = item.Name;
                icon = item.Icon;
            }

            var equipmentBtn = createDataInfo(equipmentTemplate_, name, icon);
            // The index is looked up when the button is clicked, not when it is created; for the
            // left-hand button it is 1.
            equipmentBtn.SetClickEvent(() => {
                onEquipmentButtonClick_.OnNext(new OnEquipmentClick {
                    Data = showEquipmentInfo.Template,
                    EquipmentIndex = buttonInfos_.EquipmentButtons.IndexOf(equipmentBtn),
                });
            });

            return equipmentBtn;
        }

        /// <summary>
        /// データ情報を作る
        /// </summary>
        PartyMemberCharacterDataSet createDataInfo(PartyMemberCharacterDataSet target, string name, string icon) {
            // Each button is a fresh clone of the pooled template. Its inherited navigation is
            // cleared so that only the navigation set later in SetCharacterInfo or
            // SetButtonInteractable links it.
            var clone = target.CloneSelf();
            UiCommonAction.ClearNavigation(clone);
            clone.SetData(name, icon);

            return clone;
        }

        /// <summary>
        ///  スキルのセットを設定する
        /// </summary>
        void setSkillSet(Game.IReadOnlyFigureModel data) {
            // Both pools are emptied even for null data, so a cleared view shows no skills and no
            // spacer.
            skillSpace_.ReleaseAll();
            skillSetTemplate_.ReleaseAll();
            if (data != null) {
                var slotData = data.Inventory.SkillSlot.SlotData;
                var passiveSkillSet = new List<Game.IReadOnlySkillSlotData>();
                foreach (var skillSlot in slotData) {
                    // Passive slots are held back so they are listed after all other slots, behind
                    // a spacer.
                    if (skillSlot.SlotType == Game.SkillSlotData.Types.SlotType.Passive) {
                        passiveSkillSet.Add(skillSlot);
                        continue;
                    }

                    // スキルを設定する
                    var index = slotData.IndexOf(skillSlot);
                    buttonInfos_.SkillButtons.Add(setSkill(data, skillSlot, index));
                }

                // パッシブスキルの説明
                if(passiveSkillSet.Count > 0) {
                    // The spacer is created only when at least one passive slot exists.
                    skillSpace_.CreateOrReuse(null);

                    foreach (var skillSlot in passiveSkillSet) {
                        var index = slotData.IndexOf(skillSlot);
                        // Passive buttons are made non-interactable and are not added to
                        // SkillButtons, so neither SetButtonInteractable nor navigation touches
                        // them.
                        var button = setSkill(data, skillSlot, index);
                        button.SetInteractable(false);
                    }
                }
            }
        }

        /// <summary>
        /// スキルを設定する
        /// </summary>
        /// <param name="figureModel"></param>
        PartyMemberCharacterDataSet setSkill(Game.IReadOnlyFigureModel figureModel, Game.IReadOnlySkillSlotData skillSlotData, int slotDataIndex) {
            // Name and icon come from the character's current skill tree node for the slotted
            // item.
            var skillTreeNode = figureModel.GetCurrentSkillTreeNode(skillSlotData.Item);

            var skillInfo = createDataInfo(skillSetTemplate_, skillTreeNode.Name, skillTreeNode.Icon);
            // Click and select both report the slot index captured here; subscribers tell them
            // apart only by which stream fires.
            skillInfo.SetClickEvent(() => {
                onSkillButtonClick_.OnNext(new SkillButtonInfo {
                    SlotDataIndex = slotDataIndex,
                });
            });
            skillInfo.SetSelectEvent(() => {
                onSkillButtonSelect_.OnNext(new SkillButtonInfo {
                    SlotDataIndex = slotDataIndex,
                });
            });

            return skillInfo;
        }

        /// <summary>
        /// キャラクター画像を設定する
        /// </summary>
        void setCharacterIcon(string icon) {
            if (showCharacterIcon_) {
                // The avatar key is joined to a fixed folder prefix to form the icon address.
                UiCommonAction.SetItemIcon(characterIcon_, "DummyCharacterIcons/" + icon).Forget();
            } else {
                characterIcon_.enabled = false;
            }
        }

        /// <summary>
        /// 各ボタン情報
        /// </summary>
        class ButtonInfos {
            /// <summary>
            /// Computed on each access as a new list: interactable skill buttons first, then
            /// interactable equipment buttons.
            /// </summary>
            public List<PartyMemberCharacterDataSet> InteractableButtons => SkillButtons.Where(b => b.interactable).Concat(EquipmentButtons.Where(b => b.interactable)).ToList();
            public List<PartyMemberCharacterDataSet> SkillButtons = new List<PartyMemberCharacterDataSet>();
            public List<PartyMemberCharacterDataSet> EquipmentButtons = new List<PartyMemberCharacterDataSet>();

            /// <summary>
            /// 一時的なボタン情報をリセットする
            /// </summary>
            public void Reset() {
                // Clears only the lists; the button objects are released by the pool calls in
                // setEquipment and setSkillSet.
                SkillButtons.Clear();
                EquipmentButtons.Clear();
            }

            /// <summary>
            /// ボタンのinteractableを切り替える
            /// </summary>
            public void SetButtonInteractable(ButtonType btnType, bool setting) {
                // Only the chosen row's buttons change; the other row keeps its state.
                switch (btnType) {
                case ButtonType.Equipment:
                    setInteractable(EquipmentButtons, setting);
                    break;
                case ButtonType.Skill:
                    setInteractable(SkillButtons, setting);
                    break;
                }

                // 全ボタンのナビゲーションを切って、もう一度付け直しておく
                // これでコントローラーで正しくボタンを選択できるようになる
                UiCommonAction.ClearNavigation(EquipmentButtons.ToArray());
                UiCommonAction.ClearNavigation(SkillButtons.ToArray());

                var navigation = new List<List<Selectable>>();
                // Only interactable buttons join navigation; disabling the skill row, for example,
                // leaves only the equipment row linked.
                navigation.Add(EquipmentButtons.Where(e => e.interactable).Select(b => b as Selectable).ToList());
                navigation.Add(SkillButtons.Where(e => e.interactable).Select(b => b as Selectable).ToList());
                UiCommonAction.SetSelectableNavigation(navigation, UiCommonAction.NavigationDirection.Vertical);
            }

            /// <summary>
            /// 担当項目のinteractableを切り替える
            /// </summary>
            /// <param name="setting"></param>
            void setInteractable(List<PartyMemberCharacterDataSet> targetList, bool setting) {
                foreach (var btn in targetList) {
                    btn.SetInteractable(setting);
                }
            }
        }
        /// <summary>
        /// ボタンの種類
        /// </summary>
        public enum ButtonType {
            Skill,
            Equipment,
        }

        /// <summary>
        /// 装備ボタンClickの内容
        /// </summary>
        public struct OnEquipmentClick {
            /// <summary>
            /// Template of the item in the clicked equipment slot.
            /// </summary>
            public Master.ItemTemplate Data;
            /// <summary>
            /// Position in the fixed five-slot order built by setEquipment.
            /// </summary>
            public int EquipmentIndex;
        }

        /// <summary>
        /// スキルボタンClickの内容
        /// </summary>
        public struct SkillButtonInfo {
            /// <summary>
            /// Index into the character's SlotData; positions of passive slots count too.
            /// </summary>
            public int SlotDataIndex;
        }
    }
}

/*
 * Shows the player's summed equipment stats (HP, attack and defence) on the shop page. While an
 * item is previewed, it also shows what those totals would become if the item replaced whatever is
 * in its slot. The nested calculator reads the player's equipment afresh on every call and builds
 * TempEquipmentDisplayData totals. CheckDiffParameter compares current and preview totals per
 * stat, and setDiff shows or hides each ParameterDiffContent. HideDiffParameter hides all three
 * rows when the preview ends.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using TMPro;
using Master;
using Game;
using UiAction;
using UnityEngine.UI;

namespace BrowserUi.Pages.ShopPage {
    /// <summary>
    /// 装備品データの表示
    /// </summary>
    public class EquipmentDataPanel : MonoBehaviour {
        [SerializeField, AllowNesting, Label("パラメータ")] ParameterContent parameterContent_ = default; // パラメータの補正
        [SerializeField, Label("値上昇の色")] Color valueUpColor_ = default; // 値が上がったときの色
        [SerializeField, Label("値減少の色")] Color valueDownColor_ = default; // 値が下がった時の色

        // 装備品データと値計算クラス
        EquipmentDataCalculator dataCalculator_ = new EquipmentDataCalculator();

        /// <summary>
        /// 現在の装備パラメータを表示
        /// </summary>
        public void SetCurrentParameter() {
            // Totals are recomputed from the live equipment on every call; nothing is cached.
            var currentEquipmentData = dataCalculator_.GetCurrentEquipmentData();
            parameterContent_.HpText.text = currentEquipmentData.Hp.ToString();
            parameterContent_.AttackText.text = currentEquipmentData.Attack.ToString();
            parameterContent_.DefenceText.text = currentEquipmentData.Defence.ToString();
        }
        
        /// <summary>
        /// プレビュー中の装備パラメータの差を表示する
        /// </summary>
        public void CheckDiffParameter(int itemId) {
            // The item id is resolved to its template, which is what the preview calculation works
            // from.
            var itemData = G.FindItemById(itemId);
            var currentEquipmentData = dataCalculator_.GetCurrentEquipmentData();
            var previewData = dataCalculator_.GetPreviewData(itemData);
            
            // 差分を表示（差がなければ表示しない）
            setDiff(parameterContent_.HpDiff, currentEquipmentData.Hp, previewData.Hp);
            setDiff(parameterContent_.AttackDiff, currentEquipmentData.Attack, previewData.Attack);
            setDiff(parameterContent_.DefenceDiff, currentEquipmentData.Defence, previewData.Defence);
        }

        /// <summary>
        /// プレビュー中のパラメータの差を非表示にする 
        /// </summary>
        public void HideDiffParameter() {
            // 差分を非表示
            parameterContent_.HpDiff.Hide();
            parameterContent_.AttackDiff.Hide();
            parameterContent_.DefenceDiff.Hide();
        }
        
        /// <summary>
        /// 値の差を計り、表示を反映する
        /// </summary>
        /// <param name="diffContent">差分表示のコンポーネント</param>
        /// <param name="oriValue">元の値</param>
        /// <param name="previewValue">差分の値</param>
        void setDiff(ParameterDiffContent diffContent, float oriValue, float previewValue) {
            // 値の変化がない場合は差分表示を行わない
            if (previewValue == oriValue) {
                // Exact float comparison: equal totals hide the row, and this includes every
                // non-equipment preview.
                diffContent.Hide();
            }
            else {
                // 値の大小で色を決定する
                var color = previewValue > oriValue ? valueUpColor_ : valueDownColor_; 
                // The previewed total is shown, not the difference. With current attack 20 and a
                // preview total of 23, the row reads "23" in the up colour; 17 would use the down
                // colour.
                diffContent.SetValue(previewValue, color);
            }
        }

        ///<summary>
        /// 装備品の能力値計算クラス
        /// </summary>
        class EquipmentDataCalculator {
            /// <summary>
            /// 現在の装備状況
            /// プレイヤーの装備品データに保存されているので、それを持ってくる
            /// </summary>
            IReadOnlyEquipmentData currentEquipment_ => Home.Info.Player.Inventory.Equipment;
            
            /// <summary>
            /// 現在の装備データを取得
            /// </summary>
            public TempEquipmentDisplayData GetCurrentEquipmentData() {
                // Starts at zero and adds each standard slot's item. Empty slots add nothing, so
                // with nothing equipped every total is 0.
                var resultData = new TempEquipmentDisplayData() {
                    Hp = 0, Attack = 0, Defence = 0,
                };
                
                // 全装備データを取得し、合算する
                foreach (var equipType in EquipmentData.StandardEquipments) {
                    if(currentEquipment_.TryGetEquipment(equipType, out var itemData)) {
                        resultData.Add(itemData);
                    }
                }

                return resultData; 
            }

            /// <summary>
            /// プレビュー装備のデータを取得
            /// </summary>
            public TempEquipmentDisplayData GetPreviewData(ItemTemplate previewTarget) {
                // Starts from the current totals. The struct is returned by value, so the changes
                // below alter no other copy.
                var resultData = GetCurrentEquipmentData();
                
                // 装備品ではない場合はそのまま返す
                if(previewTarget.IsEquipmentItem== false) {
                    // Non-equipment items leave the totals unchanged, so every diff row is then
                    // hidden.
                    return resultData;
                }

                // 装備しているものがある場合はそのデータを引く
                var equipType = previewTarget.EquipmentParam.EquipmentType;
                // Swap in place: the item now in the preview's slot is subtracted, then the
                // preview is added. With 20 attack that includes an 8-attack right-hand weapon, an
                // 11-attack preview gives 20 - 8 + 11 = 23; with that slot empty it gives 20 + 11
                // = 31.
                if(currentEquipment_.TryGetEquipment(equipType, out var itemData)) {
                    resultData.Minus(itemData);
                }
                
                // プレビューしている装備のデータを加算
                resultData.Add(previewTarget);
                
                return resultData;
            }
        }
        
    }

    /// <summary>
    /// 一時的な表示する装備品のデータ保持コンポーネント
    /// </summary>
    struct TempEquipmentDisplayData {
        public float Hp;
        public float Attack;
        public float Defence;

        public void Add(IReadOnlyItemData itemTarget) {
            // Item data is reduced to its template, so both overloads add the same three equipment
            // parameters.
            Add(itemTarget.Template);
        }
        public void Add(ItemTemplate itemTarget) {
            Hp += itemTarget.EquipmentParam.Health;
            Attack += itemTarget.EquipmentParam.StandardAttack;
            Defence += itemTarget.EquipmentParam.StandardDefense;
        }
        public void Minus(IReadOnlyItemData itemTarget) {
            // Subtracts the same three parameters that Add adds; the preview uses it to take out
            // the item already in the slot.
            Hp -= itemTarget.EquipmentParam.Health;
            Attack -= itemTarget.EquipmentParam.StandardAttack;
            Defence -= itemTarget.EquipmentParam.StandardDefense;
        }
    }    
    
    /// <summary>
    /// パラメータ上昇したときのアイテムデータの現在の値
    /// </summary>
    [Serializable]
    public struct ParameterDiffContent {
        [SerializeField, AllowNesting, Label("値の文字")] public TextMeshProUGUI ValueText; // 値の文字
        [SerializeField, AllowNesting, Label("矢印")] public Image Arrow; // 矢印
        [SerializeField, AllowNesting, Label("Group")] public GameObject DiffContentGroup; // このコンテンツのGroup
        
        /// <summary>
        /// 隠す
        /// </summary>
        public void Hide() {
            // Deactivates the whole group, so the text and arrow hide together.
            DiffContentGroup.SetActive(false);
        }

        /// <summary>
        /// 値を設定
        /// </summary>
        public void SetValue(float value, Color color) {
            // The number uses float.ToString's default format, and the text and arrow get the same
            // colour before the group is shown.
            ValueText.text = value.ToString();
            ValueText.SetColor(color);
            Arrow.SetColor(color);
            DiffContentGroup.SetActive(true);
        }
    }
}

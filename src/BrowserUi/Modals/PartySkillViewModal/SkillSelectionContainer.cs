/*
 * Builds a titled group of skill buttons, cloning one button per info entry and keeping them for
 * later lookup. When a button is selected, it passes its own skill back through that entry's
 * UpdateSkillInfo callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrowserUi.CommonComponent;
using Master;
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace BrowserUi.Modals.PartySkillViewModal
{
    /// <summary>
    /// 表示するスキルの情報を持つクラス
    /// </summary>
    public class SkillSelectionContainer : BrowserUiPool<SkillSelectionContainer>
    {
        [Label("タイトル")][SerializeField] private TextMeshProUGUI title_;
        [Label("スキルの選択UI")][SerializeField] private SkillSelection skillSelectionPool_;

        /// <summary>
        /// Grows on every Set call; nothing here removes entries.
        /// </summary>
        private List<SkillSelection> selectionList_ = new List<SkillSelection>();
        
        /// <summary>
        /// スキルの情報を設定
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="skillInfoList">スキルの情報リスト</param>
        public void Set(string title,List<SkillSelectionInfo> skillInfoList)
        {
            title_.text = title;

            // スキル表示UIの生成
            foreach (var info in skillInfoList)
            {
                var selection = skillSelectionPool_.CloneSelf(true);
                // The foreach variable is fresh for each iteration, so each button's lambda calls
                // its own entry's callback with its own skill.
                selection.Set(info.SkillData.Icon, () =>
                {
                    info.UpdateSkillInfo(info.SkillData);
                }, info.Count);
                
                selectionList_.Add(selection);
            }
        }
        
        /// <summary>
        /// The earliest-added selection, or null if none has been created.
        /// </summary>
        public SkillSelection GetFirstSelection() => selectionList_.FirstOrDefault();
        
        public struct SkillSelectionInfo
        {
            //スキルの情報
            public ItemTemplate SkillData;
            //スキルを更新する処理
            public Action<ItemTemplate> UpdateSkillInfo;
            //規定の個数
            public string Count;
        }
    }
}

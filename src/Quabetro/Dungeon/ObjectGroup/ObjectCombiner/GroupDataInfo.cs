/*
 * Holds one named group of combinable parts, which link logic data finds by GUID, and makes copies
 * of it that keep only the parts of an allowed length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    /// <summary>
    /// それぞれの単語は[ゲーム用語][変形・カスタマイズ用語][オブジェクト名][部品名][Mesh名]に相当
    /// 変形・カスタマイズ用語とMesh名は同じ値
    /// </summary>
    [Serializable]
    public class GroupDataInfo
    {
        public string Name;
        public string StyleName;
        public string GroupName;
        public string Filter;
        public string GUID;
        public List<PartInfo> UsableParts = new List<PartInfo>();

        /// <summary>
        /// Copies the identifying fields and keeps the parts whose Length is at most maxLength. For
        /// example, lengths 1, 2 and 3 with maxLength 2 keep 1 and 2. The list is new, so the
        /// source group is unchanged, but the PartInfo objects are shared.
        /// </summary>
        public GroupDataInfo GetUseableParts(int maxLength)
        {
            var newData = new GroupDataInfo();
            
            newData.Name = this.Name;
            newData.StyleName = this.StyleName;
            newData.GroupName = this.GroupName;
            newData.Filter = this.Filter;
            newData.GUID = this.GUID;
            newData.UsableParts = this.UsableParts.Where(i => i.Length <= maxLength).ToList();

            return newData;
        }
        /// <summary>
        /// Makes the same copy, but keeps only the parts whose Length equals targetLength.
        /// </summary>
        public GroupDataInfo GetTargetLengthUseableParts(int targetLength)
        {
            var newData = new GroupDataInfo();
            
            newData.Name = this.Name;
            newData.StyleName = this.StyleName;
            newData.GroupName = this.GroupName;
            newData.Filter = this.Filter;
            newData.GUID = this.GUID;
            newData.UsableParts = this.UsableParts.Where(i => i.Length == targetLength).ToList();

            return newData;
        }
    }
}

/*
 * Describes one combinable part. Length is checked against requested lengths, ContainerName
 * against flag strings, Probability is its default pick weight, and ObjectParts holds its pieces
 * by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    /// <summary>
    /// コンビネートするオブジェクトのデータクラス
    /// それぞれの単語は[ゲーム用語][変形・カスタマイズ用語][オブジェクト名][部品名][Mesh名]に相当
    /// 変形・カスタマイズ用語とMesh名は同じ値
    /// </summary>
    [Serializable]
    public class PartInfo
    {
        public string Name;
        public int Length;
        public string StyleName;
        public string ContainerName;
        public string TypeName;
        
        public int Index = -1;
        [Range(0,10)] public int Probability = 10;
    
        public List<Part> ObjectParts = new List<Part>();

        /// <summary>
        /// Returns the first piece at the given position. If none exists it logs a warning and
        /// returns null, so callers must check for null.
        /// </summary>
        public Part GetPart(PartPositions partPosition)
        {
            var part = ObjectParts.FirstOrDefault(x => x.PartPosition == partPosition);

            if (part == null)
            {
                Debug.LogWarning($"[NULL] {Name} Part Object was not include [{partPosition}]!");
                return null;
            }
            
            return part;
        }
    }
}

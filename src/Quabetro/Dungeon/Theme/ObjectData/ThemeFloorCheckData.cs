/*
 * Floor check data asset. It adds a list of tile types to restore after processing, plus add-on
 * hooks for the floor stages. Clone gives an independent instance whose lists are copies, so
 * changing the clone leaves the asset untouched. DataInit runs the base merge and then removes
 * duplicates from the restore list.
 */
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    /// <summary>
    /// 増床、地面のチェッキングデータは
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "ThemeFloorCheckData", menuName = "Theme/BaseData/Floor Check Data")]
    public class ThemeFloorCheckData : ThemeCheckData, IThemeAddOnProcessData, ICloneable<ThemeFloorCheckData>
    {
        [Header("処理済みになった後、元の値に戻す必要なタイプ")]
        public List<TileTypes> NeedSetBackToDefaultTypes = new List<TileTypes>();

        [field: Space(15)]
        [field: SerializeField]
        [field: Header("追加処理")]
        public AddOn AddOnProcess { get; set; }

        /// <summary>
        /// Only TileType and the two lists are copied. AddOnProcess is left unset on the new
        /// instance.
        /// </summary>
        public ThemeFloorCheckData Clone()
        {
            var instance = CreateInstance<ThemeFloorCheckData>();
            instance.TileType = this.TileType;
            instance.TypesForProcess = this.TypesForProcess.ToList();
            instance.NeedSetBackToDefaultTypes = this.NeedSetBackToDefaultTypes.ToList();
            return instance;
        }

        /// <summary>
        /// ThemeCheckData.DataInit runs first, so TypesForProcess already contains TileType when
        /// the restore list is deduplicated.
        /// </summary>
        public override void DataInit()
        {
            base.DataInit();
            NeedSetBackToDefaultTypes = this.NeedSetBackToDefaultTypes.Distinct().ToList();
        }
    }
}

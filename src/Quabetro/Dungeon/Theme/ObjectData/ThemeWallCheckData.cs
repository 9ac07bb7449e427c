/*
 * Wall check data asset. It holds the tile types a wall may be built on, avoid or face, the type
 * to write back once used, and two ids. Clone makes an instance with copied arrays, so changes to
 * the clone do not reach the asset. DataInit widens UseableTileTypes by every type the check
 * processes, including the tile's own type.
 */
using System.Linq;
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ThemeWallCheckData", menuName = "Theme/BaseData/Wall Check Data")]
    public class ThemeWallCheckData : ThemeCheckData, IFaceCheckData, IThemeAddOnProcessData, ICloneable<ThemeWallCheckData>
    {
        #region データ持つ値

        [field:SerializeField]
        public int TempOverriteId { get; set; } = 0;
        [field:SerializeField]
        public int ResetTempOverriteId { get; set; } = 0;

        [field: SerializeField]
        [field: Header("生成で使えるタイルタイプ")]
        public TileTypes[] UseableTileTypes { get; set; } = null;

        [field: SerializeField]
        [field: Header("避けて欲しいタイルタイプ")]
        public TileTypes[] AvoidTileTypes { get; set; } = new TileTypes[]{
            TileTypes.Undefined,
            TileTypes.Void
        };

        [field: SerializeField]
        [field: Header("向かう可能のタイルタイプ")]
        public TileTypes[] FaceToTileTypes { get; set; } = new TileTypes[]{
            TileTypes.FloorA
        };

        [field: SerializeField]
        [field: Header("生成済みで設定したいタイルタイプ")]
        public TileTypes OnUsedToSetTileType { get; set; } = TileTypes.Corner;

        #endregion
        
        #region Interface Implementation

        [field: Space(15)]
        [field: SerializeField]
        [field: Header("追加処理")]
        public AddOn AddOnProcess { get; set; }

        /// <summary>
        /// CloneするとInstanceになるが、戻すためにObjectの内容が戻るための処理
        /// </summary>
        /// <returns></returns>
        public ThemeWallCheckData Clone()
        {
            // UseableTileTypes, AvoidTileTypes, FaceToTileTypes and TypesForProcess must not be
            // null here, because each of them is copied with LINQ. AddOnProcess is not copied.
            var instance = CreateInstance<ThemeWallCheckData>();
            instance.TileType = this.TileType;
            instance.TypesForProcess = this.TypesForProcess.ToList();
            instance.UseableTileTypes = this.UseableTileTypes.ToArray();
            instance.AvoidTileTypes = this.AvoidTileTypes.ToArray();
            instance.FaceToTileTypes = this.FaceToTileTypes.ToArray();
            instance.OnUsedToSetTileType = this.OnUsedToSetTileType;
            instance.TempOverriteId = this.TempOverriteId;
            instance.ResetTempOverriteId = this.ResetTempOverriteId;
            return instance;
        }

        #endregion

        public override void DataInit()
        {
            base.DataInit();
            // The base call has already added TileType to TypesForProcess. For example,
            // UseableTileTypes [FloorA] with TileType WallA and an empty TypesForProcess becomes
            // [FloorA, WallA]. UseableTileTypes must not be null, since Concat throws on a null
            // source.
            UseableTileTypes = this.UseableTileTypes.Concat(this.TypesForProcess)
                .Distinct().ToArray();
        }
    }
}

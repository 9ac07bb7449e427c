/*
 * Builds one minimap icon for a tile. The icon's prop name comes from the pattern when it has one,
 * otherwise from shardMinimapIcon. A sort order comes from the tile type, so higher layers such as
 * walls draw over floors and water. The method clones a shared template cell under the height
 * layer and then sizes, places and skins the copy. The template is looked up or created once and
 * then cached in BaseCell, so later calls reuse it. The sprite is assigned only in play mode.
 */
using Quabetro.Dungeon.Map;
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    public interface IMakeMiniMapIconable
    {
        public GameObject BaseCell { get; set; }
        public Material SpriteMaterial { get; set; }

        public Vector2 ScaleRatio { get; set; }

        public bool MakeMiniMapIcon(UiMap map, MiniMapPattern patternInfo, Vector3 position,
            int height, ThemeCheckData themeCheckData, out GameObject miniMap, string shardMinimapIcon = null)
        {
            // A non-null patternInfo.Prop overrides the name passed in, but a null one falls back
            // to it. With no name from either source, no icon is made and the method returns
            // false.
            var prop = shardMinimapIcon;
            if (patternInfo != null)
            {
                if (patternInfo.Prop != null)
                {
                    prop = patternInfo.Prop;
                }
            }

            if (prop.IsNullOrEmpty())
            {
                miniMap = null;
                return false;
            }

            var ratio = patternInfo != null ? new Vector3(patternInfo.width, patternInfo.height, 1) : Vector3.one;
            //取り合えずSortg順番をハードコーディングする 
            int sortOrder = 0;
            var tileType = themeCheckData.TileType;
            var tileId = (int)tileType;
            // The first match wins. Ids 22 to 24 or WallWithTorch get 60, a WallA or id 61 to 80
            // gets 50, and so on down to WaterA or Abyss at 10. Any other type stays at 0.
            if (tileId is >= 22 and <= 24 || tileType == TileTypes.WallWithTorch)
            {
                sortOrder = 60;
            }
            else if (tileType == TileTypes.WallA || tileId is >= 61 and <= 80)
            {
                sortOrder = 50;
            }
            else if (tileType == TileTypes.EdgeA || tileId is >= 101 and <= 120)
            {
                sortOrder = 40;
            }
            else if (tileType == TileTypes.HandrailA || tileId is >= 121 and <= 140)
            {
                sortOrder = 30;
            }
            else if (tileType == TileTypes.FloorA || tileId is >= 81 and <= 100)
            {
                sortOrder = 20;
            }
            else if (tileType == TileTypes.WaterA || tileType == TileTypes.Abyss)
            {
                sortOrder = 10;
            }
            
            // The template is resolved once: first a "BaseCell" beside the map container, and only
            // if none exists a new one on the MiniMap layer with a SpriteRenderer.
            if (BaseCell == null)
            {
                var baseCell = map.Container.parent.Find("BaseCell");
                if (baseCell == null)
                {
                    BaseCell = new GameObject("BaseCell");
                    BaseCell.SetLayer("MiniMap");
                    BaseCell.transform.SetParent(map.GetHeightMap(height)); 
                    BaseCell.AddComponentSingle<SpriteRenderer>();
                }
                else
                {
                    BaseCell = baseCell.gameObject;
                }
            }

            var parent = map.GetHeightMap(height);
            // The clone takes its components from the template. The branch below depends on
            // whether that template has a SpriteRenderer or a mesh setup.
            miniMap = GameObject.Instantiate(BaseCell, parent);
            miniMap.name = prop ?? "";
            miniMap.transform.position = position;
            miniMap.transform.localRotation = Quaternion.identity;
            miniMap.transform.localScale = Vector3.Scale(ratio, new Vector3(ScaleRatio.x, ScaleRatio.y, 1));
            if (miniMap.TryGetComponent(out SpriteRenderer spriteRenderer))
            {
                // In edit mode the sprite the template already carries is kept.
                if (Application.isPlaying)
                {
                    spriteRenderer.sprite = map.GetMapchip(prop);
                }

                if (SpriteMaterial != null)
                {
                    spriteRenderer.sharedMaterial = SpriteMaterial;
                }

                if (spriteRenderer.sprite != null)
                {
                    // Reading .material gives this renderer its own material instance, so setting
                    // the texture does not alter the shared SpriteMaterial asset.
                    spriteRenderer.material.SetTexture("_MainTex", spriteRenderer.sprite.texture);
                }
                spriteRenderer.sortingOrder = sortOrder;
            }
            else
            {
                // In the mesh path the template must have a MeshFilter and a MeshRenderer, and the
                // looked-up sprite must not be null.
                var (mesh, sprite) = map.GetMapchipMesh(prop);
                miniMap.GetComponent<MeshFilter>().sharedMesh = mesh;
                var mr = miniMap.GetComponent<MeshRenderer>();
                mr.material.mainTexture = sprite.texture;
                mr.sortingOrder = sortOrder;
            }

            return miniMap != null;
        }
    }
}

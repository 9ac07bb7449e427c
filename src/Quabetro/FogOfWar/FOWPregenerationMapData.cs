/*
 * Stores the obstacle grid as a serialized flat array on a component, so a generated grid is saved
 * with the object. Generation reallocates the array from the current Width and Height and fills
 * each cell from FOWUtils.IsObstacle.
 */
using UnityEngine;

namespace Quabetro.FogOfWar
{

    [System.Serializable]
    public class FOWPregenerationMapData : MonoBehaviour,IFOWMapData
    {

        public bool IsPregeneration => true;

        public bool this[int i, int j]
        {
            // Cell (i, j) is at index j * Width + i, so with Width 4, cell (1, 2) is index 9.
            get => mapData_[j * Width + i];
        }

        public int Width;
        public int Height;

        [SerializeField]
        private bool[] mapData_;

        public void GenerateMapData(Vector3 beginPos, Vector3 rotationOffset, float xSize, float zSize, float deltax, float deltay, float heightRange, LayerMask layerMask, bool log)
        {
            // SetMap gets the rectangle's midpoint, which is beginPos plus half of (xSize, 0,
            // zSize).
            FOWUtils.SetMap(beginPos+new Vector3(xSize,0,zSize)/2, rotationOffset);
            mapData_ = new bool[Width * Height];
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    mapData_[j * Width + i] = FOWUtils.IsObstacle(beginPos,deltax, deltay, heightRange, new Vector3Int(i, 0, j), layerMask, log);
                }
            }
        }
    }
}

/*
 * Keeps a width-by-height grid of obstacle flags in memory, filled by GenerateMapData and read
 * through the indexer. Generation first passes beginPos to FOWUtils.SetMap, then stores
 * FOWUtils.IsObstacle's answer for every cell (i, 0, j). Until generation runs, every cell reads
 * false.
 */
using UnityEngine;

namespace Quabetro.FogOfWar
{
    public class FOWMapData : IFOWMapData
    {
        public bool IsPregeneration => false;

        private bool[,] mapData_;
        private int width_;
        private int height_;

        public int width => width_;
        public int height => height_;

        public bool this[int i, int j]
        {
            // An i or j outside width or height throws, because the array is sized exactly to the
            // constructor's arguments.
            get => mapData_[i, j];
        }

        public FOWMapData(int width,int height)
        {
            mapData_ = new bool[width, height];
            width_ = width;
            height_ = height;
        }

        public void GenerateMapData(Vector3 beginPos, Vector3 rotationOffset, float xSize, float zSize, float deltax, float deltay, float heightRange, LayerMask layerMask, bool log)
        {
            FOWUtils.SetMap(beginPos , rotationOffset);
            for (int i = 0; i < width_; i++)
            {
                for (int j = 0; j < height_; j++)
                {
                    mapData_[i, j] = FOWUtils.IsObstacle(beginPos,deltax, deltay, heightRange, new Vector3Int(i,0,j), layerMask, log);
                }
            }
        }
    }
}

/*
 * Defines a theme item asset: a marker name plus an Attachment. The Attachment holds the prefabs
 * that may be spawned, the chance and count of draws, and offset, static and snapping settings.
 * GetProp makes one weighted or uniform draw from TemplateObjects after an overall probability
 * check. DungeonThemeData calls it once per draw and applies the returned template's offsets.
 */
using Quabetro.Dungeon.Tiled;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.Item
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ItemThemeData", menuName = "Tmx Data/Item Theme Data")]
    public class DungeonThemeItem : ScriptableObject
    {
        /// <summary>
        /// Key used by DungeonThemeData to register and look up this item.
        /// </summary>
        public string MarkerName;

        public Attachment Item;

        [System.Serializable]
        public struct Attachment
        {
            [Header("全体の補正")] public OffsetInfo Offset;
            [Header("生成可能のリスト")] public List<TemplateObject> TemplateObjects;
            [Header("抽選の確率（全体）")] [Range(0, 100)] public int Probability;
            [Header("抽選数（デフォルトは1回）")] public int PickPropAmount;
            [Header("抽選の確率は個別の確率を利用するかどうか")] public bool UseCustomProbability;

            [Header("生成したのオブジェクトはStaticにするかどうか")]
            public bool ForceStatic;

            [Header("生成したのオブジェクトは地面に付けるかどうか")] public bool SnapToLayer;
            public LayerMask SnapLayer;

            [Header("生成する際にTmxデータ情報を確認する")] public bool CheckIsCanSpawnUseTmxData;
            public List<TileTypes> AvoidTileTypes;

            /// <summary>
            /// Returns default(TemplateObject), whose Prop is null, when the overall check fails or
            /// the weighted list is empty; callers skip such results.
            /// </summary>
            public TemplateObject GetProp()
            {
                if (!tryIsCanGetProp())
                {
                    return default(TemplateObject);
                }

                int count = TemplateObjects.Count;
                TemplateObject result;
                // Each template's index is repeated CustomProbability times, so weights 2 and 1
                // give [0,0,1]; in the editor path a uniform pick from that list chooses template
                // 0 two times in three, and a template with weight 0 is never picked.
                if (UseCustomProbability)
                {
                    int index = 0;
                    List<int> list = new List<int>();
                    foreach (TemplateObject obj in TemplateObjects)
                    {
                        list.AddRange(Enumerable.Repeat(index, obj.CustomProbability));
                        index++;
                    }

                    if (list.Count == 0)
                    {
                        return default(TemplateObject);
                    }

                    if (Application.isPlaying)
                    {
                        int[] shuffledIndexes = Randomizer.Shuffle(list).ToArray();
                        int pickedIndex = shuffledIndexes[Randomizer.RandomRange(0, shuffledIndexes.Length - 1)];
                        result = TemplateObjects[pickedIndex];
                    }
                    else
                    {
                        //https://stackoverflow.com/questions/19040531/shuffling-with-linq-orderby-random
                        int[] shuffledIndexes = list.OrderBy(_ => System.Guid.NewGuid()).ToArray();
                        // UnityEngine.Random.Range with ints excludes the upper bound, so Length
                        // is passed to reach the last entry.
                        int pickedIndex = shuffledIndexes[UnityEngine.Random.Range(0, shuffledIndexes.Length)];
                        result = TemplateObjects[pickedIndex];
                    }
                }
                else
                {
                    result = TemplateObjects[Randomizer.RandomRange(0, count - 1)];
                }

                return result;
            }

            /// <summary>
            /// Fails when there are no templates, or when a roll from Randomizer.RandomRange(0,
            /// 100) exceeds Probability.
            /// </summary>
            bool tryIsCanGetProp()
            {
                bool isCanGetProp = TemplateObjects.Count > 0;
                isCanGetProp &= Randomizer.RandomRange(0, 100) <= Probability;
                return isCanGetProp;
            }
        }

        [System.Serializable]
        public struct OffsetInfo
        {
            public UnityEngine.Vector3 Position;
            /// <summary>
            /// Euler angles in degrees, added together before being passed to Quaternion.Euler.
            /// </summary>
            public UnityEngine.Vector3 Rotation;
            /// <summary>
            /// Multiplied per axis rather than added.
            /// </summary>
            public UnityEngine.Vector3 Scale;
        }

        [System.Serializable]
        public struct TemplateObject
        {
            [Header("生成可能のプレハブ")] public GameObject Prop;
            /// <summary>
            /// Number of copies of this template's index in the weighted list.
            /// </summary>
            [Header("抽選の確率（個別）UseCustomProbability=Trueで有効")] [Range(0, 100)] public int CustomProbability;
            [Header("Transformの補正")] public OffsetInfo CustomOffse;
            /// <summary>
            /// Per-axis bounds for the random local position added when UseRandomPosition is set.
            /// </summary>
            public Vector3 MaxRandomPosition;
            public Vector3 MinRandomPosition;

            [Header("指定の補正を使うかどうか")] public bool UseCustomOffse;

            [Header("オブジェクトの回転方向をランダムするかどうか（Y\u30000-360）")]
            public bool UseRandomYRotation;

            [Header("オブジェクトの位置をランダムするかどうか")] public bool UseRandomPosition;
        }
    }
}

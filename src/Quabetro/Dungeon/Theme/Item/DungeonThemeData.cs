/*
 * Turns theme items into spawned props. Items are registered by MarkerName, and
 * RandomPickupTargetThemeItemProp draws prefabs from a registered item.
 * RandomCreateTargetThemeItemProp instead works from a marker's own ThemeItem. It instantiates the
 * drawn prefabs under the marker and applies offsets and randomness. It then lets the marker
 * rescale and scatter them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.Item
{
    public class DungeonThemeData
    {
        /// <summary>
        /// Keyed by MarkerName, so it holds at most one item per name.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, DungeonThemeItem> ThemeItemDataDictionary =
            new System.Collections.Generic.Dictionary<string, DungeonThemeItem>();

        public void AddThemeData(DungeonThemeItem themeItem)
        {
            // Duplicate names are ignored, so the first registered item wins; ReplaceThemeData
            // swaps it.
            if (!ThemeItemDataDictionary.ContainsKey(themeItem.MarkerName))
            {
                ThemeItemDataDictionary.Add(themeItem.MarkerName, themeItem);
            }
        }

        public void ReplaceThemeData(DungeonThemeItem themeItem)
        {
            // Only replaces; an unknown name is not added.
            if (ThemeItemDataDictionary.ContainsKey(themeItem.MarkerName))
            {
                ThemeItemDataDictionary[themeItem.MarkerName] = themeItem;
            }
        }

        public DungeonThemeItem GetThemeData(string markerName)
        {
            if (ThemeItemDataDictionary.ContainsKey(markerName))
            {
                return ThemeItemDataDictionary[markerName];
            }

            return null;
        }

        public List<GameObject> RandomPickupTargetThemeItemProp(string markerName)
        {
            DungeonThemeItem item = GetThemeData(markerName);
            if (item != null)
            {
                // At least one draw is made even when PickPropAmount is zero or negative.
                int amount = Mathf.Max(item.Item.PickPropAmount, 1);
                List<GameObject> props = new List<GameObject>();
                for (int i = 0; i < amount; i++)
                {
                    DungeonThemeItem.TemplateObject templateObject = item.Item.GetProp();
                    // GetProp returns a default TemplateObject with a null Prop when the
                    // probability roll fails or nothing can be picked, so the list may hold fewer
                    // than amount prefabs, or none.
                    if (templateObject.Prop == null)
                    {
                        continue;
                    }

                    props.Add(templateObject.Prop);
                }

                return props;
            }

            // Null only when no item is registered under markerName; an empty list means every
            // draw failed.
            return null;
        }

        public void RandomCreateTargetThemeItemProp(DungeonThemeMarker marker)
        {
            if (marker == null)
                return;
            if (marker.ThemeItem == null)
            {
                return;
            }

            // A positive marker override wins over the item's count; for example,
            // CustomPickPropAmount -1 with PickPropAmount 0 gives Max(0, 1) = 1 draw.
            int amount = Mathf.Max(
                marker.CustomPickPropAmount > 0 ? marker.CustomPickPropAmount : marker.ThemeItem.Item.PickPropAmount, 1);
            List<GameObject> objList = new List<GameObject>();
            for (int i = 0; i < amount; i++)
            {
                DungeonThemeItem.TemplateObject target = new DungeonThemeItem.TemplateObject
                {
                };

                target = marker.ThemeItem.Item.GetProp();
                if (target.Prop != null)
                {
                    DungeonThemeItem.OffsetInfo offset = marker.ThemeItem.Item.Offset;
                    // Instantiated as a child of the marker so the marker's later adjustment moves
                    // and scales it.
                    GameObject result = GameObject.Instantiate(target.Prop, marker.transform);
                    Vector3 objRotation = Vector3.zero;
                    Vector3 pos = Vector3.zero;
                    // In play mode randomness comes from Randomizer; in the editor
                    // UnityEngine.Random is used, whose int overload gives whole degrees 0 to 359
                    // for the Y rotation.
                    if (Application.isPlaying)
                    {
                        objRotation = target.UseRandomYRotation
                            ? new Vector3(0, Randomizer.RandomRange(0, 360), 0)
                            : Vector3.zero;
                        pos = target.UseRandomPosition
                            ? new Vector3(
                                Randomizer.RandomRange(target.MinRandomPosition.x, target.MaxRandomPosition.x),
                                Randomizer.RandomRange(target.MinRandomPosition.y, target.MaxRandomPosition.y),
                                Randomizer.RandomRange(target.MinRandomPosition.z, target.MaxRandomPosition.z))
                            : Vector3.zero;
                    }
                    else
                    {
                        objRotation = target.UseRandomYRotation
                            ? new Vector3(0, UnityEngine.Random.Range(0, 360), 0)
                            : Vector3.zero;
                        pos = target.UseRandomPosition
                            ? new Vector3(
                                UnityEngine.Random.Range(target.MinRandomPosition.x, target.MaxRandomPosition.x),
                                UnityEngine.Random.Range(target.MinRandomPosition.y, target.MaxRandomPosition.y),
                                UnityEngine.Random.Range(target.MinRandomPosition.z, target.MaxRandomPosition.z))
                            : Vector3.zero;
                    }

                    objList.Add(result);
                    // With a custom offset, positions and Euler rotations add up and scales
                    // multiply per axis: item scale (2,2,2) with template scale (0.5,1,1) gives
                    // (1,2,2).
                    if (target.UseCustomOffse)
                    {
                        result.transform.localPosition = offset.Position + target.CustomOffse.Position + pos;
                        result.transform.localRotation = Quaternion.Euler(offset.Rotation + target.CustomOffse.Rotation +
                                                                          objRotation);
                        result.transform.localScale = Vector3.Scale(offset.Scale, target.CustomOffse.Scale);
                    }
                    else
                    {
                        // Otherwise the item-wide offset alone sets position, rotation and scale,
                        // plus any random position and rotation.
                        result.transform.localPosition = offset.Position + pos;
                        result.transform.localRotation = Quaternion.Euler(offset.Rotation + objRotation);
                        result.transform.localScale = offset.Scale;
                    }
                }
            }

            // Runs after all draws so the marker can cancel its parent's scale and scatter every
            // new child at once.
            marker.AdjustChildWithParent();
            // Only the objects made in this call are marked static; objList is local and dropped
            // afterwards.
            if (marker.ThemeItem.Item.ForceStatic)
            {
                foreach (GameObject item in objList)
                {
                    item.isStatic = true;
                }
            }

            objList.Clear();
        }
    }
}

/*
 * On Awake, optionally regenerates the props of each active DungeonThemeMarker beneath this
 * object. It then optionally rebinds this object's Animator while keeping each clip's animation
 * events, and restarts an AnimationEventPlayer.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Quabetro.Dungeon.Theme.Item
{
    public class ThemeMarkerModule : MonoBehaviour
    {
        public bool AcitveThemeMarkerOnStart = false;

        public bool AutoRebindAnimatorAfterSpawn = false;

        public void Awake()
        {
            if (AcitveThemeMarkerOnStart)
            {
                DungeonThemeData dataSource = new DungeonThemeData();
                foreach (var marker in GetComponentsInChildren<DungeonThemeMarker>())
                {
                    // DestroyImmediate empties the marker at once; Destroy would leave childCount
                    // unchanged until the frame ends, and this loop would never finish.
                    while (marker.transform.childCount > 0)
                    {
                        DestroyImmediate(marker.transform.GetChild(0).gameObject);
                    }

                    // The DungeonThemeData dictionary stays empty; the method only reads
                    // marker.ThemeItem.
                    dataSource.RandomCreateTargetThemeItemProp(marker);
                }

                dataSource = null;
            }

            if (AutoRebindAnimatorAfterSpawn)
            {
                bool isSuccess = false;
                if (TryGetComponent<Animator>(out var targetAnimator))
                {
                    // Events are captured per clip index before Rebind and written back after it.
                    var animClips = targetAnimator.runtimeAnimatorController.animationClips.Select((v, i) =>
                            new KeyValuePair<int, AnimationEvent[]>(i, GetAnimationEvents(v)))
                        .ToList();

                    targetAnimator.Rebind();
                    isSuccess = true;
                    foreach (var item in animClips)
                    {
                        targetAnimator.runtimeAnimatorController.animationClips[item.Key].events = item.Value;
                    }
                }

                if (!isSuccess)
                    return;

                // Toggling enabled makes the player's OnDisable and OnEnable run again, if it
                // defines them; this step is skipped when no Animator was found.
                if (TryGetComponent<AnimationEventPlayer>(out var eventPlayer))
                {
                    eventPlayer.enabled = false;
                    eventPlayer.enabled = true;
                }
            }
        }

        AnimationEvent[] GetAnimationEvents(AnimationClip clip)
        {
            return clip.events;
        }
    }
}

/*
 * Holds a one-time set of identification tags for a GameObject. SetIdTags drops null or empty
 * entries and refuses an empty result, which leaves the tags unset so a later call can try again.
 * Otherwise it stores a set and ignores every later call.
 */
using Game;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IdentificationTag : MonoBehaviour
{
    public const string TILED_PROPERTY_NAME = "IdentificationTags";

    public HashSet<string> IdTags
    {
        get;
        private set;
    }

    private bool isSet_ = false;

    public void SetIdTags(params string[] tags)
    {
        SetIdTags(tags.ToList());
    }
    public void SetIdTags(IList<string> tags)
    {
        // A second successful set is refused with a warning, and IdTags keeps its first value.
        if (isSet_)
        {
            Logger.LogWarning($"認識用タグは設定済みで、再指定はできない {gameObject.name}", $"{GetType()}");
            return;
        }

        // For example, ["a", "", "a"] logs a warning and continues as ["a", "a"].
        if (tags.AnyFast(string.IsNullOrEmpty))
        {
            Logger.LogWarning($"空タグが入っている {gameObject.name}", $"{GetType()}");
            tags = tags.Where(t => !t.IsNullOrEmpty()).ToList();
        }
        if (tags.Valid() == false)
        {
            Logger.LogError($"認識用タグが設定されていない GameObject {gameObject.name}", $"{GetType()}");
            return;
        }

        // Duplicates collapse here, so ["a", "a"] becomes {"a"}.
        IdTags = tags.ToHashSet();
        
        isSet_ = true;
    }
}

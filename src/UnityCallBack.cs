/*
 * Plays a sound effect from a JSON key such as {"Id":"click"}, reading Id through JsonUtility. A
 * parse failure is rethrown with the object's hierarchy path and the raw key.
 */
using System;
using UnityEngine;

public class UnityCallBack : MonoBehaviourEx
{
    public class EventKey
    {
        public string Id;
    }

    public void PlaySe(string key)
    {
        var parsedKey = parse(key);
        MonoSingleton<AudioSystem>.Instance.PlaySe(parsedKey.Id);
    }

    private EventKey parse(string key)
    {
        try
        {
            return JsonUtility.FromJson<EventKey>(key);
        }
        catch
        {
            throw new Exception($"[{transform.GetHierarchyPath()}] Json が間違っています : {key}; ");
        }
    }
}

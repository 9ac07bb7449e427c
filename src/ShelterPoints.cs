/*
 * Gives every listed point the ShelterPoint tag when this object awakes.
 */
using UnityEngine;

public class ShelterPoints : MonoBehaviour
{
    public Transform[] Points;

    void Awake()
    {
        foreach (var p in Points)
        {
            p.tag = "ShelterPoint";
        }
    }
}

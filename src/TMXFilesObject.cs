/*
 * Create-menu asset that keeps a list of Unity objects in TMXFiles.
 */
using System;
using System.Collections.Generic;
using TNRD;
using UnityEngine;

[CreateAssetMenu(menuName = "TMX List ScriptableObject")]
public class TMXFilesObject : ScriptableObject
{
    public List<UnityEngine.Object> TMXFiles = new List<UnityEngine.Object>();
}

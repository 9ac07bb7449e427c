/*
 * Asset holding the transition links, starting with an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Assets/Create/TransitionData")]
public class TransitionDataAsset : ScriptableObject
{
    public List<TransitionData> TransitionDatas = new List<TransitionData>();
}

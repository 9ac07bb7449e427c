using UnityEngine;

/// <summary>
/// Marks the root object of a gimmick's prefab; the gimmick's parts are looked up from it.
/// </summary>
public class GimmickRoot : MonoBehaviour { }

/*
 * Stores camera values for the IMoveCameraToPoint interface. The field: SerializeField attribute
 * exposes the auto-property backing fields in the Inspector, while ViewRange is not serialized and
 * starts at (-1, -1).
 */
using Quabetro.Dungeon;
using UnityEngine;

public class ViewPortInfo : MonoBehaviour, IMoveCameraToPoint
{
    [field: SerializeField,Header("カメラ設定")]
    public string CameraSetting { get; set; } = "";

    [field: SerializeField,Header("カメラはキャラの前方にXm先に移動する距離")]
    public float MoveCameraDistance { get; set; } = 8;

    [field: SerializeField, Header("Front インタラクションをする時、カメラはキャラの前方にXm先に移動する距離")]
    public Vector3 MoveCameraToTargetPointFront { get; set; } = Vector3.zero;

    [field: SerializeField, Header("Back インタラクションをする時、カメラはキャラの前方にXm先に移動する距離")]
    public Vector3 MoveCameraToTargetPointBack { get; set; } = Vector3.zero;

    public Vector2 ViewRange { get; set; } = -Vector2.one;

    public bool IsInit = false;
}

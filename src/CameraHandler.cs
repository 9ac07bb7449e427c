/*
 * Holds the player camera and the map UI camera as settable references.
 */
using Quabetro.Dungeon.Map;

public class CameraHandler
{
    public PlayerCamera PlayerCamera { get; set; }
    public MapUiCamera UiMapCamera { get; set; }
}

namespace Quabetro.Dungeon.Tiled
{
  /// <summary>
  /// Its behaviour comes entirely from Polygon.
  /// </summary>
  public class TransparentWall : Polygon
  {
  }
}

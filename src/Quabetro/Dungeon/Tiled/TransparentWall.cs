namespace Quabetro.Dungeon.Tiled
{
  /// <summary>
  /// Its behaviour comes entirely from Core.Polygon.
  /// </summary>
  public class TransparentWall : Polygon
  {
  }
}

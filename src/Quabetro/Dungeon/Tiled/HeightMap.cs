/*
 * An integer tile grid used as a layer; GetHeight turns tile ids 321 to 330 into heights 1 to 10
 * (325 gives 5), and any other id into 0.
 */
namespace Quabetro.Dungeon.Tiled
{
  public class HeightMap : GridData<int>, ILayer
  {
    public float Height { get; set; }

    public int Hierarchy { get; set; }

    public HeightMap ()
    {
    }

    public HeightMap (int width, int height)
    {
      Create(width, height);
    }

    public int GetHeight (int x, int y)
    {
      int tileId = Get(x, y);
      if ((tileId < 321) || (tileId > 330))
      {
        return 0;
      }

      return tileId - 321 + 1;
    }

    GridData<int> ILayer.grid_ => this;
  }
}

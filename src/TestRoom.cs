/*
 * Builds a test room at Start from primitive planes: a 3 by 3 ground grid and four walls.
 */
using UnityEngine;

public class TestRoom : Map
{
  void Start()
  {
    createGround(3);
    createWall(3);
  }

  void createGround(int size)
  {
    GameObject parent = new GameObject("Ground");
    parent.transform.SetParent(this.transform);
    // Integer division centres the grid: size 3 starts at 10, so tiles sit at 10, 0 and -10 on
    // both axes, covering -15 to 15 with 10-unit planes.
    float startX = (float)((size / 2) * 10);
    for (int i = 0; i < size; i++)
    {
      float startY = (float)((size / 2) * 10);
      for (int j = 0; j < size; j++)
      {
        GameObject tile = GameObject.CreatePrimitive(PrimitiveType.Plane);
        tile.transform.SetParent(parent.transform);
        tile.transform.position = new Vector3(startX, 0f, startY);
        startY -= 10f;
      }
      startX -= 10f;
    }
  }

  void createWall(int size)
  {
    GameObject parent = new GameObject("Wall");
    parent.transform.SetParent(this.transform);
    int s = size * 2;
    for (int i = 0; i < 4; i++)
    {
      int d = i >= 2 ? -1 : 1;
      // For size 3, s is 6, so each side gets 6 planes scaled to 5 units and stood upright by the
      // 90-degree z turn at height 2.5. The values i and d pick the signs, placing walls at x =
      // 15, z = -15, x = -15 and z = 15, each stepped 5 units between 12.5 and -12.5 along the
      // other axis.
      float startZ = ((float)(s * 2) + 3f) * (i % 2 == 0 ? 1 : -1) * d;
      float startX = ((float)(s * 2) + 0.5f) * (i % 2 == 0 ? 1 : -1) * d;
      for (int j = 0; j < s; j++)
      {
        GameObject wallPiece = GameObject.CreatePrimitive(PrimitiveType.Plane);
        wallPiece.transform.SetParent(parent.transform);
        wallPiece.transform.localScale = new Vector3(0.5f, 0f, 0.5f);
        wallPiece.transform.rotation = Quaternion.Euler(0f, (float)(i * 90), 90f);
        if (i % 2 == 0)
        {
          wallPiece.transform.position = new Vector3(startZ, 2.5f, startX);
        }
        else
        {
          wallPiece.transform.position = new Vector3(startX, 2.5f, startZ);
        }

        startX += (i % 2 == 0 ? -5f : 5f) * d;
      }
    }
  }
}

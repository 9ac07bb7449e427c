/*
 * Copies Unity vectors and colors field by field into the Game.Quabetro types, either as new
 * instances (ToQuabetro) or by writing into an existing one (Convert).
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public static class QuabetroUtil 
{
    /// <summary>
    /// Unity用の多要素型(Vector3のDmp用構造体)-> ver
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static Game.QuabetroVector3 ToQuabetro(this Vector3 vector)
    {
        return new Game.QuabetroVector3
        {
            X = vector.x,
            Y = vector.y,
            Z = vector.z
        };
    }
    /// <summary>
    /// Writes the three components of source into X, Y and Z of self.
    /// </summary>
    public static void Convert(this Game.QuabetroVector3 self, Vector3 source)
    {
        self.X = source.x;
        self.Y = source.y;
        self.Z = source.z;
    }
    /// <summary>
    /// Takes a Vector3 but copies only x and y; z is dropped.
    /// </summary>
    public static void Convert(this Game.QuabetroVector2 self, Vector3 source)
    {
        self.X = source.x;
        self.Y = source.y;
    }

    /// <summary>
    /// Unity用の多要素型(Vector2のDmp用構造体)-> ver
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static Game.QuabetroVector2 ToQuabetro(this Vector2 vector)
    {
        // There is no Z field here; only x and y are carried over.
        return new Game.QuabetroVector2
        {
            X = vector.x,
            Y = vector.y,
        };
    }

    /// <summary>
    /// UnityColor -> QuabetroColor
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    public static Game.QuabetroColor ToQuabetro(this Color color)
    {
        // Channels are copied as raw floats, with no clamping or byte conversion.
        return new Game.QuabetroColor
        {
            R = color.r,
            G = color.g,
            B = color.b,
            A = color.a,
        };
    }
}

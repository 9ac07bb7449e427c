// Stand-in for CRI Sofdec2's CriMana namespace (CriWare): src only imports it, so it holds one empty type.
namespace CriMana
{
    public class MovieInfo
    {
    }
}

// Stand-in for Utage's UtageExtensions namespace (Utage): src only imports it, so it holds no members.
namespace UtageExtensions
{
    public static class UtageExtensions
    {
    }
}

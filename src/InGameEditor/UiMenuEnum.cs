// The button groups of the in-game editor menu.
namespace InGameEditor
{
    public static class UiMenuEnum
    {
        public enum MenuGroupNameList
        {
            Main,
        }
    }
}

// Stand-in placeholders for Sprite and Font (rendering stand-in's types), declared only so uGUI members can take them; drop this file when merging with the rendering stand-in.
namespace UnityEngine
{
    public partial class Sprite : Object { }
    public partial class Font : Object { }
}

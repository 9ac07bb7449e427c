using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.Cubic
{
    public partial class Stage
    {
        /// <summary>Writes the layers to "&lt;name&gt;.tmx" to look at a failed try.</summary>
        public void Dump(string name) => Layers.DumpToFile(name + ".tmx");
    }
}

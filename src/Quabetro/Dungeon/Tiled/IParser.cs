/*
 * Parses a single XML element, read through System.Xml.Linq.
 */
using System.Xml.Linq;

namespace Quabetro.Dungeon.Tiled {
    /// <summary>
    /// Tiledを解釈する解析者を生成するインターフェース。
    /// </summary>
    public interface IParser {
        void Parse(XElement element);
    }
}

/*
 * Takes Id from the last attribute of the first nested element whose first attribute reads
 * AreaSet, or null when there is none.
 */
using System.Linq;
using System.Xml.Linq;

namespace Quabetro.Dungeon.Tiled.MetaMap
{
    /// <summary>
    /// 区画セットに紐づくオブジェクトのインタフェースです.
    /// </summary>
    public interface IAreaSet
    {
        /// <summary>
        /// 区画セットの文字列 ID を取得または設定します.
        /// </summary>
        string Id { get; set; }

        /// <inheritdoc/>
        public new void Parse(XElement element)
        {
            var areaset = element.Descendants().Elements().FirstOrDefault(v => v.FirstAttribute.Value == "AreaSet");
            Id = areaset?.LastAttribute.Value;
        }
    }
}

/*
 * Reads connection records from Tiled XML and links objects that share a connection ID through
 * ILinkable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Quabetro.Dungeon.Tiled.MetaMap
{
    /// <summary>
    /// オブジェクト連携インタフェースです.
    /// Tiled で ID で設定し、同じ ID のオブジェクト間でデータを共有します.
    /// </summary>
    public interface IConnection : ILinkable
    {
        /// <summary>
        /// 接続したオブジェクトのリストを取得します.
        /// </summary>
        List<Connection> Connections { get; }

        /// <summary>
        /// オブジェクト間のやり取りを行います.
        /// </summary>
        /// <param name="objects">対象となるオブジェクトのリスト.</param>
        void ILinkable.Link(IEnumerable<IObject> objects)
        {
            // Only positive IDs are linked. The ID overload is called once per entry, so a
            // duplicate ID is passed again.
            foreach (var connection in Connections.Where(v => v.Id > 0))
            {
                ((ILinkable) this).Link(objects, connection.Id);
            }
        }

        /// <inheritdoc cref="IMetaMapObject.Parse"/>
        public new void Parse(XElement xDoc)
        {
            // Each descendant whose last attribute value is Path becomes one Connection, in
            // document order.
            var items = xDoc.Descendants()
                .Where(v => v.LastAttribute?.Value == "Path");

            foreach (var item in items)
            {
                var descendants = item.Descendants().Elements("property");
                Connection connection = new Connection();
                // The Link property is required and must be an integer; if it is missing or
                // malformed, parsing throws.
                connection.Id = int.Parse(descendants.FirstOrDefault(v => v.FirstAttribute.Value == "Link").LastAttribute.Value);
                var lenghtStr = descendants.FirstOrDefault(v => v.FirstAttribute.Value == "Length")?.LastAttribute.Value;

                // Length is optional and stays 0 when it is absent or not an integer.
                if (int.TryParse(lenghtStr, out int length))
                {
                    connection.Length = length;
                }

                this.Connections.Add(connection);
            }
        }

        /// <summary>
        /// 接続情報クラスです.
        /// </summary>
        public class Connection
        {
            /// <summary>
            /// 接続オブジェクト ID を取得または設定します.
            /// </summary>
            public int Id
            {
                get;
                set;
            }
            
            public int Length { get; set; }
        }
    }
}

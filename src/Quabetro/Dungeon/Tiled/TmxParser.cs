/*
 * Reads Tiled map XML in two ways. ParseFrame takes the outer size from the first layer after
 * sorting and collects each layer's bounding rectangle of non-zero chips, skipping rectangles as
 * large as the map. Parse routes the document by the tileset's source file name to StageDataParser
 * or MetaMap.MetaDataParser. calcFairArea finds a rectangle by running firstNonZeroOffset over the
 * cell list and then over its reverse.
 */
using UnityEngine;

using Game;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Quabetro.Dungeon.Tiled
{
    public static class TmxParser
    {
        private enum Types
        {
            Stage,
            Meta
        }

        /// <summary>
        /// Layers are sorted by the ToInt value of their first attribute. counter rises for every
        /// layer, named or not, so a layer whose name holds 区画 must carry its 1-based position: the
        /// third layer may be 区画3, but 区画2 there throws.
        /// </summary>
        public static FloorMeta ParseFrame(string text)
        {
            var xDoc = XDocument.Parse(text);

            var counter = 1;

            var layers = xDoc.Descendants().Elements("layer").OrderBy(v => v.FirstAttribute.Value.ToInt());

            var first = layers.First();

            var order = first.FirstAttribute.Value.ToInt();

            var fm = new FloorMeta(int.Parse(first.Attributes().FirstOrDefault(v => v.Name.LocalName.Equals("width")).Value),int.Parse(first.Attributes().FirstOrDefault(v => v.Name.LocalName.Equals("height")).Value));

            foreach (var l in layers)
            {

                var name = l.Attribute("name").Value;
                if (name.Contains("区画"))
                {
                    if (!name.Replace("区画",string.Empty).ToInt().Equals(counter))
                    {
                        throw new Exception($"{name} が 区画{counter} と入れ替わっている？".D().Text);
                    }
                }
                counter++;

                // A rectangle as large as the map, such as one from a layer with non-zero chips in
                // its first and last cells, is not added as an area.
                var area = l.calcFairArea();
                if(area.width.Equals(fm.Width) && area.height.Equals(fm.Height))
                {
                    continue;
                }
                fm.AddArea(area);

            }

            return fm;
        }

        /// <summary>
        /// Example, width 10 and height 8: the first non-zero cell at index 23 gives x 3 and y 2;
        /// in the reversed list the first non-zero cell is at 15, giving (5, 1) counted from the
        /// bottom-right, so width is 10 - 5 - 3 = 2 and height 8 - 1 - 2 = 5.
        /// </summary>
        static RectInt calcFairArea(this XElement self)
        {
            // 幅と高さを取得
            var width = int.Parse(self.Attributes().FirstOrDefault(v => v.Name.LocalName.Equals("width")).Value);
            var height = int.Parse(self.Attributes().FirstOrDefault(v => v.Name.LocalName.Equals("height")).Value);

            // データ配列を展開
            var data = self.Element("data").Value.Replace("\n", string.Empty).Split(',');

            // x, y は左から右へ, 上から下へ探し,0では無いときの番号を割り出し, ズレを取る

            var rect = new RectInt();

            var startOffset = firstNonZeroOffset(data, width, height);

            rect.x = startOffset.x;
            rect.y = startOffset.y;

            Array.Reverse(data);

            var endOffset = firstNonZeroOffset(data.ToArray(), width, height);

            rect.width = width - endOffset.x - rect.x;
            rect.height = height - endOffset.y - rect.y;

            return rect;
        }

        public static T Parse<T>(string text,string fileName) where T : class,ITmx
        {
            var xDoc = XDocument.Parse(text);
            return parse<T>(xDoc, fileName);
        }

        private static T parse<T>(XDocument xDoc, string fileName) where T : class, ITmx
        {
            // The tileset's last attribute, as a file name without extension, picks the parser; a
            // result that is not a T comes back as null through as.
            var type = Path.GetFileNameWithoutExtension(xDoc.Element("map").Element("tileset").LastAttribute.Value);

            return type switch
            {
                "mapchip" => StageDataParser.Parse(xDoc, fileName) as T,
                "Metachip" => MetaMap.MetaDataParser.Parse(xDoc, fileName) as T,
                _ => throw new Exception(("未定義のマップチップ:" + type + "\n.ファイル名を変更した or 新しいチップを追加した？").D().Text)
            };
        }

        /// <summary>
        /// Returns the column and row, in row-major order, of the first cell whose text does not
        /// start with 0; when every cell starts with 0 it returns (0, 0).
        /// </summary>
        private static Vector2Int firstNonZeroOffset(string[] data, int width, int height)
        {
            var v = 0;
            for (int i = 0; i < data.Length; i++)
            {
                var n = data[i];
                if (!n.Substring(0, 1).Equals("0"))
                {
                    v = i;
                    break;
                }
            }
            return new Vector2Int(v % width, v / width);
        }
    }
}

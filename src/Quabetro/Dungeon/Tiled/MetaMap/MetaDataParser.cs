using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled.MetaMap
{
    /// <summary>
    /// Reads a meta map: a TMX with the "Metachip" tileset. The map's width and height are the size of the
    /// area grid. Each objectgroup is one height level (y = its order in the file). Each tile object is an
    /// area by its gid (TileTypes: Room, AdditionalRoomPrimary/Secondary, Hub, Ladder; Start and Stair are a
    /// start or stair Room) at cell (x / tilewidth, y / tileheight - 1), with the optional properties Height
    /// (levels it spans, default 1), AreaSet (the AreaSet id of its files) and Path (class: Link = the id
    /// of the object it connects to, Length).
    /// </summary>
    public static class MetaDataParser
    {
        public static MetaData Parse(XDocument doc, string fileName)
        {
            var map = doc.Element("map");
            var meta = new MetaData(fileName) { Size = new Vector2Int(number(map, "width"), number(map, "height")) };
            float tileWidth = Math.Max(1, number(map, "tilewidth")), tileHeight = Math.Max(1, number(map, "tileheight"));
            foreach (var (group, level) in map.Descendants("objectgroup").Select((g, i) => (g, i)))
            {
                foreach (var e in group.Elements("object"))
                {
                    // The top bits of a gid are Tiled's flip flags.
                    var type = (TileTypes)((long)double.Parse((string)e.Attribute("gid") ?? "0", CultureInfo.InvariantCulture) & 0x0FFFFFFF);
                    IArea area = type switch
                    {
                        TileTypes.Room or TileTypes.Start or TileTypes.Stair => new Room { IsStart = type == TileTypes.Start, IsStair = type == TileTypes.Stair },
                        TileTypes.AdditionalRoomPrimary => new AdditionalRoomPrimary(),
                        TileTypes.AdditionalRoomSecondary => new AdditionalRoomSecondary(),
                        TileTypes.Hub => new Hub(),
                        TileTypes.Ladder => new Ladder(),
                        _ => null,
                    };
                    if (area == null) continue;
                    ((IObject)area).Parse(e);
                    area.Position = new Vector3Int(Mathf.RoundToInt(number(e, "x") / tileWidth), level, Mathf.RoundToInt(number(e, "y") / tileHeight) - 1);
                    var height = e.Descendants("property").FirstOrDefault(v => (string)v.Attribute("name") == "Height");
                    area.Height = height == null ? 1 : number(height, "value");
                    (area as IAreaSet)?.Parse(e);
                    ((IConnection)area).Parse(e);
                    meta.AddObject(area);
                }
            }
            ((ITmx)meta).Link();
            return meta;
        }

        static int number(XElement e, string attribute)
            => (int)Math.Round(double.Parse((string)e.Attribute(attribute) ?? "0", CultureInfo.InvariantCulture));
    }
}

/*
 * Extension helpers for Tiled data. They convert between vectors, Direction values and axes; read
 * XElement attributes with defaults of empty text or 0; classify map objects by gid or by named
 * properties; classify tile numbers through inclusive numeric ranges and TileTypes values; and
 * sort, filter and write out Layer collections. The Direction conversions share one grid
 * convention: negative y or z is North, positive is South, negative x is West and positive x is
 * East.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Game;
using Quabetro.Dungeon.Tiled.Enums;
using Direction = Quabetro.Dungeon.Tiled.Enums.Direction;
using UnityEngine;
using System.Xml.Linq;

namespace Quabetro.Dungeon.Tiled
{
    public static class Util
    {

        /// <summary>
        /// Both components non-zero throws; otherwise the sign of the non-zero one decides, so (0,
        /// 0, -2) is North and (0, 0, 0) is None. The y component is ignored.
        /// </summary>
        public static Direction ToDirection(this Vector3 self)
        {
            if(self.x != 0 && self.z != 0)
            {
                throw new Exception($"{nameof(Direction)} に変換できません:{self.x}.\n x, z いずれかが 0 でなければなりません.".D().Text);
            }

            if (self.z < 0) return Direction.North;
            if (self.z > 0) return Direction.South;
            if (self.x < 0) return Direction.West;
            if (self.x > 0) return Direction.East;
            return Direction.None;
        }

        /// <summary>
        /// Same rule as the Vector3 overload with y in place of z, so ToVector2Int(North, 1) = (0,
        /// -1) maps back to North.
        /// </summary>
        public static Direction ToDirection(this Vector2Int self)
        {
            if (self.x != 0 && self.y != 0)
            {
                throw new Exception($"{nameof(Direction)} に変換できません:{self.x}.\n x, y いずれかが 0 でなければなりません.".D().Text);
            }

            if (self.y < 0) return Direction.North;
            if (self.y > 0) return Direction.South;
            if (self.x < 0) return Direction.West;
            if (self.x > 0) return Direction.East;
            return Direction.None;
        }

        /// <summary>
        /// Only the exact name Int32 is rewritten to int; every other name, Int64 included, is
        /// returned unchanged.
        /// </summary>
        public static string ToTiledType(this string self)
        {
            return self switch
            {
                "Int32" => "int",
                _ => self
            };
        }

        public static string StringParseOrDefault(this XElement self, string attribute)
        {
            return self.Attribute(attribute)?.Value ?? string.Empty;
        }

        /// <summary>
        /// A missing attribute gives 0; a present one that int.TryParse rejects, such as 1.5 or a
        /// number above int.MaxValue, throws, naming o if given or else the element's id attribute.
        /// </summary>
        public static int IntParseOrDefault(this XElement self, string attribute,Object o = null)
        {
            var att = self.Attribute(attribute);
            if (att is null) return 0;
            if (int.TryParse(att.Value, out var result))
            {
                return result;
            }
            else
            {
                var str = o != null ? o.ToString() : "オブジェクトId: " + self.Attribute("id").Value;
                throw new Exception("不正なデータ: " + attribute + ": " + att.Value + "\n小数点が入っている？or 反転にチェックが入っている？\n" + str);
            }
            ;
        }

        /// <summary>
        /// A missing attribute gives 0; thousands separators are accepted, so 1,250.5 reads as
        /// 1250.5.
        /// </summary>
        public static float FloatParseOrDefault(this XElement self, string attribute)
        {
            var att = self.Attribute(attribute);
            if (att is null) return 0;
            // Parses with the invariant culture, so the decimal separator is always a point.
            if (float.TryParse(att.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var result))
            {
                return result;
            }
            else
            {
                throw new Exception($"id: " + self.Attribute("id").Value + ": " + attribute + $" 文字列？\n");
            }
        }

        public static bool IsTreasure(this XElement self)
        {
            // IsTreasure and IsCompanion compare gid as text, so a missing gid, read as empty
            // text, never matches.
            return self.StringParseOrDefault("gid").Equals("363");
        }
        public static bool IsCompanion(this XElement self)
        {
            return self.StringParseOrDefault("gid").Equals("365");
        }
        public static bool IsPeepHole(this XElement self)
        {
            // A missing gid becomes 0 before the IsRange test with 348 and 349.
            return self.IntParseOrDefault("gid").IsRange(348, 349);
        }
        public static bool IsFigure(this XElement self)
        {
            if (self.StringParseOrDefault("gid").Equals("361")) return true;
            // Descendants().Elements finds property elements at least two levels below the object,
            // as under a properties element, and only each one's first attribute is compared, so
            // the name must be the first attribute.
            var globalProperty = self.Descendants().Elements("property");
            return globalProperty.FirstOrDefault(v => v.FirstAttribute.Value.Equals("FigureTemplateId")) is not null;
        }
        public static bool IsPatrolPoint(this XElement self)
        {
            var globalProperty = self.Descendants().Elements("property");
            return globalProperty.FirstOrDefault(v => v.FirstAttribute.Value.Equals("RouteId")) is not null;
        }

        /// <summary>
        /// Turns each of the four straight directions back into a vector of the given length,
        /// matching ToDirection; None and the diagonals throw.
        /// </summary>
        public static Vector2Int ToVector2Int(this Direction self,int length)
        {
            return self switch
            {
                Direction.North => new Vector2Int(0, -length),
                Direction.South => new Vector2Int(0, length),
                Direction.East => new Vector2Int(length, 0),
                Direction.West => new Vector2Int(-length, 0),
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// Same mapping on the x-z plane, so East with length 4 gives (4, 0, 0).
        /// </summary>
        public static Vector3 ToVector3(this Direction self, int length)
        {
            return self switch
            {
                Direction.North => new Vector3(0, 0, -length),
                Direction.South => new Vector3(0, 0, length),
                Direction.East => new Vector3(length, 0, 0),
                Direction.West => new Vector3(-length, 0, 0),
                _ => throw new NotImplementedException(),
            };
        }
        /// <summary>
        /// Only the four straight directions have an opposite here; any other value throws.
        /// </summary>
        public static Direction Reverse(this Direction self)
        {
            return self switch
            {
                Direction.North => Direction.South,
                Direction.South => Direction.North,
                Direction.West => Direction.East,
                Direction.East => Direction.West,
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// Unlike the other overloads this never throws: the signs of x and y pick one of nine
        /// values and magnitudes are ignored, so (-0.2, 5) is SouthWest and (0, 0) is None.
        /// </summary>
        public static Direction ToDirection(this Vector2 self)
        {
            if (self.x < 0)
            {
                return self.y switch
                {
                    < 0 => Direction.NorthWest,
                    0 => Direction.West,
                    _ => Direction.SouthWest
                };
            }
            else if (self.x == 0)
            {
                return self.y switch
                {
                    < 0 => Direction.North,
                    0 => Direction.None,
                    _ => Direction.South
                };
            }
            else
            {
                return self.y switch
                {
                    < 0 => Direction.NorthEast,
                    0 => Direction.East,
                    _ => Direction.SouthEast
                };
            }
        }

        public static AxisTypes ToAxis(this Direction self)
        {
            return self switch
            {
                Direction.West or Direction.East => AxisTypes.Horizontal,
                Direction.South or Direction.North => AxisTypes.Vertical,
                _ => throw new Exception($"変換できない方角: {self}".D().Text),
            };
        }

        public static AxisTypes Inverse(this AxisTypes self)
        {
            return self switch
            {
                AxisTypes.Horizontal => AxisTypes.Vertical,
                AxisTypes.Vertical => AxisTypes.Horizontal,
                _ => throw new NotImplementedException(),
            };
        }
        public static bool IsDiagonal(this Direction self)
        {
            return self switch
            {
                Direction.NorthEast or Direction.NorthWest or Direction.SouthEast or Direction.SouthWest => true,
                _ => false
            };
        }
        /// <summary>
        /// None is neither straight nor diagonal, so it fails both this test and IsDiagonal.
        /// </summary>
        public static bool IsStraight(this Direction self)
        {
            return self switch
            {
                Direction.North or Direction.South or Direction.East or Direction.West => true,
                _ => false
            };
        }

        /// <summary>
        /// Folds a straight direction onto its positive-axis partner: North becomes South and West
        /// becomes East, while South, East, diagonals and None pass through, so both ends of a
        /// vertical pair give South.
        /// </summary>
        public static Direction DownOrRight(this Direction self)
        {
            return self switch
            {
                Direction.North => Direction.South,
                Direction.West => Direction.East,
                _ => self,
            };
        }

        /// <summary>
        /// Accepts 81 to 100 plus FloorA, Structure and StructureFog, so a Structure tile counts as
        /// floor here while IsGround leaves Structure out.
        /// </summary>
        public static bool IsFloor(this int self)
        {
            if (self is >= 81 and <= 100) return true;
            return (TileTypes)self switch
            {
                TileTypes.FloorA or TileTypes.Structure or TileTypes.StructureFog => true,
                _ => false,
            };
        }

        /// <summary>
        /// Adds the 481 to 500 range and Ground and FixedGround to the floor range, without
        /// Structure or StructureFog.
        /// </summary>
        public static bool IsGround(this int self)
        {
            if (self is >= 81 and <= 100 or >= 481 and <= 500) return true;
            return (TileTypes)self switch
            {
                TileTypes.Ground or TileTypes.FloorA or TileTypes.FixedGround => true,
                _ => false,
            };
        }

        /// <summary>
        /// Both wall ranges count, so a tile of 470 passes IsWall and IsFixedWall, while
        /// IsUsableWall tests it only against WallA.
        /// </summary>
        public static bool IsWall(this int self)
        {
            if (self is >= 61 and <= 80 or >= 461 and <= 480) return true;
            return (TileTypes)self switch
            {
                TileTypes.WallA or TileTypes.FixedWall => true,
                _ => false,
            };
        }

        public static bool IsUsableWall(this int self)
        {
            if (self is >= 61 and <= 80) return true;
            return (TileTypes)self switch
            {
                TileTypes.WallA => true,
                _ => false,
            };
        }

        /// <summary>
        /// The widest wall test: the IsWall ranges plus 401 and 402, and WallWithTorch,
        /// StructureFog and Building, so StructureFog counts both as a floor and as a wall type.
        /// </summary>
        public static bool IsWallTypes(this int self)
        {
            if (self is >= 61 and <= 80 or >= 401 and <= 402 or >= 461 and <= 480) return true;
            return (TileTypes)self switch
            {
                TileTypes.WallA or
                TileTypes.WallWithTorch or TileTypes.StructureFog or
                TileTypes.Building => true,
                _ => false,
            };
        }

        public static bool IsFixedWall(this int self)
        {
            if (self is >= 461 and <= 480) return true;
            return (TileTypes)self switch
            {
                TileTypes.FixedWall => true,
                _ => false,
            };
        }

        public static bool IsEdge(this int self)
        {
            if (self is >= 101 and <= 120) return true;
            return (TileTypes)self switch
            {
                TileTypes.EdgeA => true,
                _ => false,
            };
        }

        public static bool IsBalustrade(this int self)
        {
            if (self is >= 121 and <= 140) return true;
            return (TileTypes)self switch
            {
                TileTypes.HandrailA => true,
                _ => false,
            };
        }

        /// <summary>
        /// Matches the single value 10, with no TileTypes lookup.
        /// </summary>
        public static bool IsAbyss(this int self) => self is 10;


        /// <summary>
        /// 壊れたタイルの場当たり的な対処用
        /// </summary>
        public static bool IsVoidOrUndefined(this int self)
        {
            // Checks TileTypes values only, with no ranges; Structure and StructureFog appear here
            // too, so those tiles also pass IsFloor.
            return (TileTypes)self switch
            {
                TileTypes.Undefined or
                TileTypes.Void or
                TileTypes.Structure or
                TileTypes.StructureFog or
                TileTypes.AreaStair or
                TileTypes.CorridorGrid or
                TileTypes.WallWithTorch or
                TileTypes.Building => true,
                _ => false,
            };
        }

        public static bool IsUnusableTile(this int self)
        {
            // A subset of IsVoidOrUndefined: the same list without Structure, StructureFog,
            // WallWithTorch and Building.
            return (TileTypes)self switch
            {
                TileTypes.Undefined or
                TileTypes.Void or
                TileTypes.AreaStair or
                TileTypes.CorridorGrid => true,
                _ => false,
            };
        }

        public static bool IsDebugTile(this int self) => self is >= 321 and <= 330;

        public static bool IsWalkAbleTile(this int self)
        {
            // 歩けるタイル
            if (IsFloor(self) || IsEdge(self) || IsBalustrade(self)) return true;

            return false;
        }

        /// <summary>
        /// Not the negation of IsWalkAbleTile: it matches only the value 4, so failing one test
        /// does not imply passing the other.
        /// </summary>
        public static bool IsNotWalkAbleTile(this int self) => self is 4;

        public static void Clean(this IEnumerable<Layer> self)
        {
            foreach (var l in self)
            {
                l.Clean();
            }
        }

        /// <summary>
        /// Fetches a height map for every layer, empty ones included, then keeps the non-empty
        /// layers in order of Height * HierarchyCount + Hierarchy; if HierarchyCount were 3, height
        /// 1 hierarchy 2 would sort as 5, before height 2 hierarchy 0 at 6. Dictionary.Add throws
        /// if the same Layer appears twice.
        /// </summary>
        public static Dictionary<Layer, HeightMap> MergeLayerWithHeightMaps(this IEnumerable<Layer> self, Tmx tmx)
        {
            var l = self.Select(i => new KeyValuePair<Layer, HeightMap>(i, tmx.GetHeightMap((int)i.Height, i.Hierarchy, true))).ToList();

            var dic = new Dictionary<Layer, HeightMap>();
            foreach (var v in l.OrderBy(l => l.Key.Height * Tmx.HierarchyCount + l.Key.Hierarchy))
            {
                if (v.Key.IsEmpty) continue;
                dic.Add(v.Key, v.Value);
            }

            return dic;
        }
        /// <summary>
        /// Returns the non-empty layers as separate entries, contents untouched, in the same
        /// height-then-hierarchy order as MergeLayerWithHeightMaps.
        /// </summary>
        public static List<Layer> MergeLayers(this IEnumerable<Layer> self)
        {
            var maxColCount = self.Max(l => l.Width);
            var maxRowCount = self.Max(l => l.Depth);

            var list = new List<Layer>();
            foreach (var l in self.OrderBy(l => l.Height * Tmx.HierarchyCount + l.Hierarchy))
            {
                if (l.IsEmpty) continue;
                list.Add(l);
            }

            return list;
        }

        /// <summary>
        /// Writes the layers as a Tiled map that StageDataParser reads back: the main group holds one group per
        /// hierarchy, each layer's chips as CSV.
        /// </summary>
        public static void DumpToFile(this IEnumerable<Layer> self, string fileName)
        {
            XAttribute a(string name, object value) => new XAttribute(name, value);
            // Each layer's data writes row z = 0 first, columns x from left to right, with rows
            // joined by a comma and newline: a 2 by 2 layer holding 1, 2 over 3, 4 becomes
            // \n1,2,\n3,4\n.
            XElement layer(Layer l) => new XElement("layer", a("name", $"Height{l.Height}"), a("width", l.Width), a("height", l.Depth),
                new XElement("data", a("encoding", "csv"), "\n" + string.Join(",\n", Enumerable.Range(0, l.Depth)
                    .Select(z => string.Join(",", Enumerable.Range(0, l.Width).Select(x => l.Get(x, z))))) + "\n"));
            var layers = self.ToList();
            // The tileset's last attribute is source mapchip.tsx, which TmxParser.parse reads to
            // choose StageDataParser; the map size is the largest layer width and depth, and Save
            // overwrites fileName.
            new XDocument(new XElement("map", a("orientation", "orthogonal"), a("width", layers.Max(l => l.Width)), a("height", layers.Max(l => l.Depth)),
                new XElement("tileset", a("firstgid", 1), a("source", "mapchip.tsx")),
                new XElement("group", a("name", Tmx.DefaultGroup), layers.GroupBy(l => l.Hierarchy).Select(g => new XElement("group", a("name", g.Key), g.Select(layer))))))
                .Save(fileName);
        }

    }
}

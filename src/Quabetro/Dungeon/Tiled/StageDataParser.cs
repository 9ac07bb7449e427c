/*
 * Builds a Tmx stage model from a Tiled TMX XDocument. Parse reads the optional PopGroupProb map
 * property. It then either walks the top-level groups as direction groups, whose integer-named
 * child groups are hierarchy levels, or, for a map with no groups, takes its single layer and
 * every object. Tile layers become Layer or HeightMap grids filled from CSV data, and each object
 * element becomes a typed Object chosen by its gid, then by figure or patrol checks, then by its
 * type or class attribute. Object properties are written onto public fields or properties by
 * reflection, with interface-backed fallbacks resolved through ToInterface and IParser, and Parse
 * ends by calling Backup and then ITmx.Link.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using System.Globalization;
using System;
using System.Linq;
using UnityEngine;
using Quabetro.Protocol;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// Tiled の TMX ファイルをパースする静的クラス.
    /// </summary>
    public static class StageDataParser
    {
        /// <summary>
        /// XDocument から Tmx オブジェクトをパースする。
        /// </summary>
        public static Tmx Parse(XDocument xDoc, string fileName = null)
        {
            // The file name is kept on the Tmx and is also handed down to every parsed object and
            // into error logs, so messages can point back to the source map.
            var tmx = new Tmx(fileName);
            var map  = xDoc.Element("map");
            if (map != null)
            {
                try
                {
                    // Finds the first property element anywhere under the map whose first
                    // attribute equals PopGroupProb, and turns its comma-separated value into
                    // ints; for example "10,20,70" gives 10, 20, 70. If no such property exists,
                    // the null-conditional chain yields null and the list is left untouched.
                    // Select is lazy, so ToInt runs during the AddRange below, still inside the
                    // try. Any parse failure or a missing value attribute becomes the single
                    // PopGroupProb error.
                    var popGroupProb = map.Descendants().Elements("property")
                            ?.FirstOrDefault(v => v.FirstAttribute.Value.Equals("PopGroupProb"))
                            ?.Attribute("value").Value.Split(',')
                            ?.Select(v => v.ToInt());
                    if (popGroupProb != null) tmx.PopGroupProb.AddRange(popGroupProb);
                }
                catch { throw new Exception("マップのプロパティ: PopGroupProb の値が不正です."); }
            }
            var groups = map.Elements("group");
            // Top-level group elements decide the layout. With groups, each one is treated as a
            // direction and handed to parseDirection; without groups, the map is read as one flat
            // stage.
            if (groups.Count() > 0) parseDirection(tmx, groups, fileName);
            else
            {
                // Flat maps read only the first layer element and add it straight to Map, without
                // setting a group name or hierarchy.
                tmx.Map.Add(parseLayer(map.Element("layer")) as Layer);
                // Descendants().Elements picks object elements from object groups at any depth,
                // and all of them get hierarchy 0.
                var objects = map.Descendants().Elements("object");
                tmx.AddObjects(parseObject(objects, fileName));
            }
            // Backup runs only after every layer and object has been added, and Link is called
            // through the explicit ITmx interface afterwards.
            tmx.Backup();
            ((ITmx)tmx).Link();
            return tmx;
        }



        /// <summary>
        /// Recursively walks direction groups. A group whose child groups are named with integers
        /// is a direction with numbered levels, and each level is parsed with its number as the
        /// hierarchy. For example, a direction A with children named 0 and 1 leads to two
        /// parseGroup calls, with hierarchy 0 and 1. A group with no child groups is parsed
        /// directly at hierarchy 0.
        /// </summary>
        private static void parseDirection(Tmx tmx, IEnumerable<XElement> directionGroup, string fileName)
        {
            foreach (var direction in directionGroup)
            {
                var dirName = direction.Attribute("name").Value;
                var childs  = direction.Elements("group");
                if (childs.Count() > 0)
                {
                    var levelExists = false;
                    foreach (var level in childs)
                    {
                        // The first child whose name is not an integer stops the loop. levelExists
                        // is then false, so the same children are walked again as directions,
                        // which lets non-numeric groups nest further.
                        levelExists = int.TryParse(level.Attribute("name").Value, out var levelNum);
                        if (levelExists) parseGroup(tmx, fileName, level, dirName, levelNum);
                        else break;
                    }
                    if (!levelExists) parseDirection(tmx, childs, fileName);
                }
                else parseGroup(tmx, fileName, direction, dirName);
            }
        }
        /// <summary>
        /// Reads one group's layers and objects into the Tmx. Every layer gets the hierarchy value.
        /// Ordinary layers are tagged with the group name and added to Layers, and only those in
        /// Tmx.DefaultGroup are also added to Map; HeightMap layers go only to HeightMaps.
        /// </summary>
        private static void parseGroup(Tmx tmx, string fileName, XElement group, string dir, int hierarchy = 0)
        {
            var groupName = dir ?? "";
            var layers = group.Elements("layer");
            foreach (var layer in layers.Select(v => parseLayer(v)))
            {
                (layer as ILayer).Hierarchy = hierarchy;
                switch(layer)
                {
                    case Layer l:
                        l.GroupName = groupName;
                        tmx.Layers.Add(l);
                        if (dir == Tmx.DefaultGroup) tmx.Map.Add(l);
                        break;
                    case HeightMap h:
                        tmx.HeightMaps.Add(h);
                        break;
                }
            }
            // A group without layer elements is only logged, and its objects are still read.
            if (layers.IsEmpty()) Logger.LogError(Game.Marker.D($"[{fileName}] {groupName} の {hierarchy} にレイヤーデータが見つかりません.").Text);
            // Descendants reaches objects in object groups at any depth below this group, and each
            // of them gets this call's hierarchy.
            var objects = parseObject(group.Descendants().Elements("object"), fileName, hierarchy);
            foreach (var o in objects)
            {
                o.GroupName = groupName;
                // IsLoser is set true for every object outside Tmx.DefaultGroup; when DefaultGroup
                // is null, the comparison is made against the empty string.
                o.IsLoser = !o.GroupName.Equals(Tmx.DefaultGroup ?? "");
            }
            tmx.AddObjects(objects);
        }
        /// <summary>
        /// Builds a grid from one layer element and returns null when the element is missing. The
        /// grid type is picked by the layer name: exactly HeightMap gives a HeightMap, and any
        /// other name gives a Layer.
        /// </summary>
        private static GridData<int> parseLayer(XElement source)
        {
            if (source is null) return null;
            // Width and height are matched by attribute local name, and int.Parse throws if either
            // is missing or not a number.
            var width  = int.Parse(source.Attributes().FirstOrDefault(v => v.Name.LocalName.Equals("width")).Value);
            var height = int.Parse(source.Attributes().FirstOrDefault(v => v.Name.LocalName.Equals("height")).Value);
            var name   = source.Attribute("name").Value;
            GridData<int> layer = name switch
            {
                "HeightMap" => new HeightMap(width, height),
                _           => new Layer(width, height)
            };
            var row = 0;
            // Tiled CSV data starts with a newline right after the data tag, so the first split
            // piece is empty and is skipped; each following line is one row.
            foreach (var v in source.Element("data").Value.Split('\n').Skip(1))
            {
                var col = 0;
                foreach (var tile in v.Split(','))
                {
                    // Tokens that fail int parsing, such as the empty piece after a row's trailing
                    // comma, are skipped without advancing col. So the line "1,2,3," fills columns
                    // 0 to 2.
                    if (!int.TryParse(tile, out var chipNumber)) continue;
                    layer.Set(col, row, chipNumber);
                    col++;
                }
                row++;
            }
            return layer;
        }
        /// <summary>
        /// Turns object elements into typed Object instances. The gid is cast to TileTypes, and
        /// several gids can share one class: the nine enemy gids all produce RandomEnemy, and the
        /// eight door variants all produce Door. Each object then receives its file name, id, gid,
        /// name, hierarchy, position, scale and rotation, followed by its properties, and is
        /// appended in document order.
        /// </summary>
        private static IEnumerable<Object> parseObject(IEnumerable<XElement> elements, string fileName, int hierarchy = 0)
        {
            var list = new List<Object>();
            foreach (var e in elements)
            {
                // The gid must equal a TileTypes value exactly for the switch below to pick a
                // class; otherwise o stays null.
                var gid  = Util.IntParseOrDefault(e, "gid");
                Object o = null;
                switch ((TileTypes)gid)
                {
                    case TileTypes.WaterA:
                        o = new Water();
                        break;
                    case TileTypes.TorchSingle:
                    case TileTypes.TorchDouble:
                    case TileTypes.TorchGround:
                        o = new Torch();
                        break;
                    case TileTypes.EnemyA:
                    case TileTypes.EnemyB:
                    case TileTypes.EnemyC:
                    case TileTypes.EnemyD:
                    case TileTypes.EnemyE:
                    case TileTypes.EnemyF:
                    case TileTypes.EnemyG:
                    case TileTypes.EnemyH:
                    case TileTypes.EnemyI:
                        o = new RandomEnemy();
                        break;
                    case TileTypes.GrassSpec:
                        o = new GrassSpec();
                        break;
                    case TileTypes.TerrainObject:
                        o = new TerrainObject();
                        break;
                    case TileTypes.PointLight:
                        o = new PointLight();
                        break;
                    case TileTypes.WeaponRack:
                        o = new WeaponRack();
                        break;
                    case TileTypes.AlarmToParty:
                        o = new AlarmToParty();
                        break;
                    case TileTypes.MegaGiantObject:
                        o = new MegaGiantObject();
                        break;
                    case TileTypes.Teleporter:
                        o = new Teleporter();
                        break;
                    case TileTypes.Brazier:
                        o = new Brazier();
                        break;
                    case TileTypes.AreaStair:
                        o = new AreaStair();
                        break;
                    case TileTypes.ClimbableObject:
                        o = new ClimbableObject();
                        break;
                    case TileTypes.StructureObject:
                        o = new StructureObject();
                        break;
                    case TileTypes.Soul:
                        o = new Soul();
                        break;
                    case TileTypes.Ladder:
                        o = new Ladder();
                        break;
                    case TileTypes.InteractSwitch:
                        o = new InteractSwitch();
                        break;
                    case TileTypes.CollapseWallUD:
                    case TileTypes.CollapseWallLR:
                        o = new CollapseWall();
                        break;
                    case TileTypes.DoorBossUD:
                    case TileTypes.DoorBossLR:
                        o = new BossDoor();
                        break;
                    case TileTypes.Stair:
                        o = new Stair();
                        break;
                    case TileTypes.WallWithHoleUD:
                    case TileTypes.WallWithHoleLR:
                        o = new WallWithHole();
                        break;
                    case TileTypes.BreakableWallUD:
                    case TileTypes.BreakableWallLR:
                        o = new BreakableWall();
                        break;
                    case TileTypes.Entrance:
                        o = new Entrance();
                        break;
                    case TileTypes.ExitGateUD:
                    case TileTypes.ExitGateLR:
                        o = new ExitGate();
                        break;
                    case TileTypes.SeeThroughWallUD:
                    case TileTypes.SeeThroughWallLR:
                        o = new IronFence();
                        break;
                    case TileTypes.WallArchUD:
                    case TileTypes.WallArchLR:
                        o = new WallArch();
                        break;
                    case TileTypes.Rock:
                        o = new Rock();
                        break;
                    case TileTypes.DoorUD:
                    case TileTypes.DoorLR:
                    case TileTypes.RandomDoorUD:
                    case TileTypes.RandomDoorLR:
                    case TileTypes.OneWayDoorU:
                    case TileTypes.OneWayDoorD:
                    case TileTypes.OneWayDoorL:
                    case TileTypes.OneWayDoorR:
                        o = new Door();
                        break;
                    case TileTypes.GateUD:
                    case TileTypes.GateLR:
                        o = new Gate();
                        break;
                    case TileTypes.PeeHoleUD:
                    case TileTypes.PeeHoleLR:
                        o = new PeepHole();
                        break;
                    case TileTypes.FireTrap:
                        o = new FireTrap();
                        break;
                    case TileTypes.DoorVerticalUD:
                    case TileTypes.DoorVerticalLR:
                        o = new Shutter();
                        break;
                    case TileTypes.BrokenObject:
                        o = new BrokenObject();
                        break;
                    case TileTypes.Start:
                        o = new Start();
                        break;
                    case TileTypes.EventTrigger:
                        o = new EventTrigger();
                        break;
                    case TileTypes.Treasure:
                        o = new Treasure();
                        break;
                    case TileTypes.Camp:
                        o = new Camp();
                        break;
                    case TileTypes.Companion:
                        o = new Companion();
                        break;
                    case TileTypes.AlarmToRange:
                        o = new AlarmToRange();
                        break;
                    case TileTypes.WoodenBox:
                        o = new WodenBox();
                        break;
                    case TileTypes.Signboard:
                        o = new Signboard();
                        break;
                    case TileTypes.Pot:
                        o = new Pot();
                        break;
                    case TileTypes.Grass:
                        o = new Grass();
                        break;
                    case TileTypes.FloorPattern:
                        o = new FloorPattern();
                        break;
                    case TileTypes.Faucet:
                        o = new Faucet();
                        break;
                    case TileTypes.TableSet:
                        o = new TableSet();
                        break;
                    case TileTypes.SpotLightInFog:
                        o = new SpotLightInFog();
                        break;
                    case TileTypes.Bonfire:
                        o = new Bonfire();
                        break;
                    case TileTypes.SpotLight:
                        o = new SpotLight();
                        break;
                    case TileTypes.Coffin:
                        o = new Coffin();
                        break;
                    case TileTypes.DropItem:
                        o = new DropItem();
                        break;
                    case TileTypes.GoddessStatue:
                        o = new Statues();
                        break;
                    case TileTypes.NPC:
                        o = new Npc();
                        break;
                    case TileTypes.CompanionsOnCamp:
                        o = new CompanionsOnCamp();
                        break;
                    case TileTypes.BloodStain:
                        o = new BloodStain();
                        break;
                    case TileTypes.BloodStainOnWall:
                        o = new BloodStainOnWall();
                        break;
                    case TileTypes.PainedCompanion:
                        o = new PainedCompanion();
                        break;
                    case TileTypes.Tombstone:
                        o = new Tombstone();
                        break;
                    case TileTypes.Barrel:
                        o = new Barrel();
                        break;
                    case TileTypes.MmattePaint:
                        o = new MattePaint();
                        break;
                    case TileTypes.Fog:
                        o = new Fog();
                        break;
                    case TileTypes.ArrowTrap:
                        o = new ArrowTrap();
                        break;
                    case TileTypes.GroundTrap:
                        o = new GroundTrap();
                        break;
                    case TileTypes.FishingPoint:
                        o = new FishingPoint();
                        break;
                    case TileTypes.Tree:
                        o = new Tree();
                        break;
                    case TileTypes.Pedestal:
                        o = new Pedestal();
                        break;
                    case TileTypes.CollapseGround:
                        o = new CollapseGround();
                        break;
                    case TileTypes.Bridge:
                        o = new Bridge();
                        break;
                    case TileTypes.Tent:
                        o = new Tent();
                        break;
                    case TileTypes.Fence:
                        o = new Fence();
                        break;
                    case TileTypes.CampZone:
                        o = new CampZone();
                        break;
                    case TileTypes.WallWindowUD:
                    case TileTypes.WallWindowLR:
                        o = new WallWindow();
                        break;
                    case TileTypes.Elevator:
                        o = new Elevator();
                        break;
                    case TileTypes.Tapestry:
                        o = new Tapestry();
                        break;
                    case TileTypes.MetalFence:
                        o = new MetalFence();
                        break;
                    case TileTypes.MetalStatues:
                        o = new MetalStatues();
                        break;
                    case TileTypes.Carpet:
                        o = new Carpet();
                        break;
                    case TileTypes.MetalChair:
                        o = new MetalChair();
                        break;
                    case TileTypes.NicheUD:
                    case TileTypes.NicheLR:
                        o = new Niche();
                        break;
                    case TileTypes.FireplaceUD:
                    case TileTypes.FireplaceLR:
                        o = new Fireplace();
                        break;
                    case TileTypes.Sundries:
                        o = new Sundries();
                        break;
                    case TileTypes.JumpRamp:
                        o = new JumpRamp();
                        break;
                    case TileTypes.CeilingTrap:
                        o = new CeilingTrap();
                        break;
                    case TileTypes.Cabinet:
                        o = new Cabinet();
                        break;
                    case TileTypes.TortureDevices:
                        o = new TortureDevices();
                        break;
                    case TileTypes.MetalTable:
                        o = new MetalTable();
                        break;
                    case TileTypes.LandMark:
                        o = new LandMark();
                        break;
                    case TileTypes.Chair:
                        o = new Chair();
                        break;
                    case TileTypes.Props:
                        o = new Props();
                        break;
                    case TileTypes.Waterfall:
                        o = new Waterfall();
                        break;
                    case TileTypes.Paint:
                        o = new Paint();
                        break;
                    case TileTypes.FloodGate:
                        o = new FloodGate();
                        break;
                    default:
                        break;
                }
                // Objects whose gid matches no case fall back, in order, to Figure, then to
                // RelayPorint for patrol points, then to a class picked by name; unknown names
                // give a plain Object.
                if (o is null)
                {
                    if (Util.IsFigure(e))          o = new Figure();
                    else if (Util.IsPatrolPoint(e)) o = new RelayPorint();
                    else
                    {
                        var type = Util.StringParseOrDefault(e, "type");
                        // Tiled stores an object's class in the type attribute in older files and
                        // in the class attribute in newer ones, so both are checked.
                        if (type.IsNullOrEmpty()) type = Util.StringParseOrDefault(e, "class");
                        // Memo objects are dropped entirely: continue skips them before they reach
                        // the list or receive any values.
                        if (type.Equals("Memo")) continue;

                        o = type switch
                        {
                            "FogOfWar"               => new FogOfWar(),
                            "TeleportPoint"          => new TeleportPoint(),
                            "connect"                => new Connection(),
                            "MiniMapCurtain"         => new MapUiCurtain(),
                            "PrefabAnchor"           => new PrefabAnchor(),
                            "Situation"              => new Situation(),
                            "RelayPoint"             => new RelayPorint(),
                            "CharacterGroup"         => new CharacterGroup(),
                            "WallGroup"              => new WallGroup(),
                            "Point"                  => new Point(),
                            "CameraViewSpot"         => new CameraViewSpot(),
                            "LocalVolume"            => new LocalVolume(),
                            "LocalDirectionLight"    => new LocalDirectionLight(),
                            "TransparentWall"        => new TransparentWall(),
                            _                        => new Object()
                        };
                    }
                }
                o.FileName = fileName;
                o.Id = Util.IntParseOrDefault(e, "id", o);
                o.Gid = gid;
                o.Name = Util.StringParseOrDefault(e, "name");
                o.Hierarchy = hierarchy;
                // Tiled pixel positions are scaled at 20 per unit, so x=60, y=100 gives 3 and 5.
                // Width and height use integer division, so a 50-pixel width truncates to 2.
                var x = Util.FloatParseOrDefault(e, "x") / 20f;
                var y = Util.FloatParseOrDefault(e, "y") / 20f;
                var w = Util.IntParseOrDefault(e, "width", o) / 20;
                var h = Util.IntParseOrDefault(e, "height", o) / 20;
                // Tiled anchors tile objects at their bottom-left corner, so map-chip objects
                // subtract the height to reach the top edge. For example, y=100 and height=40 give
                // z = 5 - 2 = 3. Other objects keep y as z.
                if (!o.IsMapChip) o.Position = new Vector3(x, 0, y);
                else              o.Position = new Vector3(x, 0, (y - h));
                o.Scale = new Vector2Int(w, h);
                o.Rotate = Util.FloatParseOrDefault(e, "rotation");
                // Properties whose type attribute is class are applied first, through
                // SetClassValue. Because Descendants is used, these are found at any depth.
                foreach (var prop in e.Descendants().Where(v =>
                {
                    var att = v.Attribute("type");
                    if (att is null) return false;
                    return att.Value == "class";
                }))
                {
                    o.SetClassValue(prop);
                }
                // Grandchildren carrying a value attribute, meaning property elements inside the
                // properties element, are then set one by one. In Tiled's format a class property
                // holds member elements instead of a value attribute, so this filter leaves it
                // out.
                foreach (var prop in e.Elements().Elements().Where(v => !(v.Attribute("value") is null)))
                {
                    o.setValue(prop);
                }
                // Polygon outlines are direct children of the object and keep their data in a
                // points attribute, which setValue reads as a polygon.
                foreach (var prop in e.Elements().Where(v => v.Name.LocalName == "polygon"))
                {
                    o.setValue(prop);
                }
                list.Add(o);
            }
            return list;
        }


        /// <summary>
        /// Writes one property or polygon element onto a public field or property of the object,
        /// found by name. The member name is the element's first attribute value, or, for a
        /// polygon, the first attribute's name passed through ToPascal. If no member matches,
        /// ToInterface maps the property name to an interface. If the object implements that
        /// interface, an IParser-derived interface parses the element itself; otherwise the
        /// interface's property of that name is used. Unknown names with no matching interface
        /// throw.
        /// </summary>
        private static void setValue(this Object self, XElement property)
        {
            var attributes = property.Attributes();
            // The value is taken from value, or from points for polygons. Tiled omits the type
            // attribute for string properties, so those get the empty type, which the "" cases
            // below handle.
            var value = attributes.FirstOrDefault(v => v.Name.LocalName.Equals("value") || v.Name.LocalName.Equals("points")).Value;
            var type  = attributes.FirstOrDefault(v => v.Name.LocalName.Equals("type"))?.Value ?? string.Empty;
            // Polygon and polyline elements carry no type attribute, so they are tagged polygon
            // here to reach the polygon case.
            if (type.IsNullOrEmpty() && (property.Name == "polygon" || property.Name == "polyline")) type = "polygon";
            
            var attrName = property.FirstAttribute.Value;
            if (type == "polygon") attrName = property.FirstAttribute.Name.ToString().ToPascal();
            // The FigureTemplateName property is stored into the FigureTemplateId member, where
            // the empty-type branch keeps only the leading number.
            if (attrName == "FigureTemplateName") attrName = "FigureTemplateId";
            // GetField and GetProperty without binding flags see public members only, and a field
            // wins over a property of the same name.
            var target   = self.GetType().GetField(attrName) as System.Reflection.MemberInfo
                        ?? self.GetType().GetProperty(attrName) as System.Reflection.MemberInfo;
            if (target is null)
            {
                var name  = property.Attribute("name").Value;
                var inter = name.ToInterface(self);
                // An empty ToInterface result means no interface, so t stays null and the property
                // is reported as unregistered.
                var t = inter.IsNullOrEmpty() ? null : self.GetType().GetInterface(inter);
                if (t != null)
                {
                    var Iparser = t.GetInterface("IParser");
                    if (Iparser != null)
                    {
                        // Invoking the interface's Parse on self dispatches to the object's own
                        // implementation, which takes over the whole element, so no reflection
                        // write follows.
                        Iparser.GetMethod("Parse").Invoke(self, new object[] { property });
                        return;
                    }
                    // If the interface has no property of this name, target stays null. The
                    // generic setValue then matches neither its field branch nor its property
                    // branch and writes nothing.
                    var prop = t.GetProperty(name);
                    if (prop != null) target = prop;
                }
                else
                {
                    throw new Exception($"未登録のプロパティ: {attrName}.\ntypo,大文字小文字の間違いなどを確認してください.\n古いパラメータの場合、削除すると動作する可能性があります.{self.GetType().Name}\n{self}");
                }
            }
            // Type.GetType looks for a type named by propertytype inside
            // Quabetro.Dungeon.Tiled.Enums. If one resolves, the type becomes Enum, which only the
            // property branch below supports; a field reaches the default case and throws.
            var isEnum = Type.GetType($"Quabetro.Dungeon.Tiled.Enums.{property.Attribute("propertytype")?.Value}") is null ? false : true;
            self.setValue(target, isEnum?"Enum":type, attrName, value);
        }

        /// <summary>
        /// Converts the value text according to the type string and stores it through reflection.
        /// Fields and properties share the int, float, empty-type string, bool, color and object
        /// cases. Properties also accept int32, single and string, which are the lowercased C# type
        /// names that SetClassValue passes, plus polygon and Enum. Any other type string throws
        /// Undefined type.
        /// </summary>
        private static void setValue<T>(this Object self, T member, string type, string attribute, string value) where T : System.Reflection.MemberInfo
        {
            var field = member as System.Reflection.FieldInfo;
            var property = member as System.Reflection.PropertyInfo;
            if (field != null)
            {
                switch(type)
                {
                    case "int":
                        if (field.FieldType.Equals(typeof(int)))
                        {
                            // An int Tiled property must target an int member; otherwise the error
                            // names the member's real type.
                            field.SetValue(self, int.Parse(value));
                        }
                        else throw new Exception(Game.Marker.D($"{attribute} は {field.FieldType.Name} 型でなければなりません.\n{self}").Text);
                        break;
                    case "float":
                        // Invariant culture keeps a dot decimal such as 1.5 readable whatever the
                        // system locale.
                        field.SetValue(self, float.Parse(value, CultureInfo.InvariantCulture));
                        break;
                    case ""     :
                        if (field.FieldType.Name.Equals("String"))
                        {
                            // A Connection string may list several names separated by commas. Only
                            // the first entry of the list returned by Randomizer.Shuffle is
                            // stored, so "A,B,C" keeps one of A, B or C.
                            if (field.Name == "Connection") value = Randomizer.Shuffle(value.Split(",")).First();
                            field.SetValue(self, value);
                        }
                        else if (field.Name == "FigureTemplateId")
                        {
                            // The text 入力なし leaves the member unchanged; otherwise only the part
                            // before the first space is parsed, so "12 Goblin" stores 12.
                            if (value != "入力なし") field.SetValue(self, int.Parse(value.Split(" ").First()));
                        }
                        else throw new Exception($"{attribute}.\n プロパティの型が string になっています.\n {Util.ToTiledType(field.FieldType.Name)} に修正してください.\n{self}");
                        break;
                    case "bool":
                        // Only the exact text true sets true; True or 1 give false.
                        field.SetValue(self, value.Equals("true"));
                        break;
                    case "color":
                        // Tiled writes colors as #AARRGGBB while ColorUtility reads #RRGGBBAA, so
                        // the parsed channels are rotated. For example, #80FF0000 parses as r≈0.5,
                        // g=1, b=0, a=0 and is stored as Color(1, 0, 0, ≈0.5). A value that cannot
                        // be parsed stores Color(0, 0, 0, 100).
                        if (ColorUtility.TryParseHtmlString(value, out var color))
                        {
                            var c = new Color(color.g, color.b, color.a, color.r);
                            field.SetValue(self, c);
                        }
                        else field.SetValue(self, new Color(0f, 0f, 0f, 100f));
                        break;
                    case "object":
                        // Tiled object-reference properties hold the referenced object's id, which
                        // is stored here as an int.
                        field.SetValue(self, int.Parse(value));
                        break;
                    default:
                        throw new Exception($"Undefined type:{type}, {attribute},{value}");
                }
            }
            else if (property != null)
            {
                switch (type)
                {
                    // int32 and single arrive from SetClassValue, which passes the lowercased C#
                    // type name (Int32, Single) rather than a Tiled type.
                    case "int":
                    case "int32":
                        if (property.PropertyType.Equals(typeof(int)))
                        {
                            property.SetValue(self, int.Parse(value));
                        }
                        else throw new Exception(Game.Marker.D($"{attribute} は {property.PropertyType.Name} 型でなければなりません.\n{self}").Text);
                        break;
                    case "float":
                    case "single":
                        property.SetValue(self, float.Parse(value, CultureInfo.InvariantCulture));
                        break;
                    case ""     :
                    case "string":
                        // IdentificationTags is checked before the member type, so its comma list
                        // always goes to SetIdentificationTags; for example "a,b" gives two tags.
                        if (attribute == "IdentificationTags")
                        {
                            var tags = value.Split(",").ToList();
                            (self as IIdentificationTag).SetIdentificationTags(tags);
                        }
                        else if (property.PropertyType.Name.Equals("String"))
                        {
                            if (property.Name == "Connection") value = Randomizer.Shuffle(value.Split(",")).First();
                            property.SetValue(self, value);
                        }
                        else if (property.Name == "FigureTemplateId")
                        {
                            if (value != "入力なし") property.SetValue(self, int.Parse(value.Split(" ").First()));
                        }
                        else throw new Exception($"{attribute}.\n プロパティの型が string になっています.\n {Util.ToTiledType(property.PropertyType.Name)} に修正してください.\n{self}");
                        break;
                    case "bool":
                        property.SetValue(self, value.Equals("true"));
                        break;
                    case "color":
                        if (ColorUtility.TryParseHtmlString(value, out var color))
                        {
                            var c = new Color(color.g, color.b, color.a, color.r);
                            property.SetValue(self, c);
                        }
                        else property.SetValue(self, new Color(0f, 0f, 0f, 100f));
                        break;
                    case "object":
                        property.SetValue(self, int.Parse(value));
                        break;
                    case "polygon"  :
                        // Polygon points are space-separated x,y pairs, each scaled by 20 like
                        // object positions, so "0,0 20,0 20,40" becomes (0,0), (1,0), (1,2). A
                        // coordinate that fails to parse throws with the whole points text.
                        var points = value.Split(" ").Select(v => v.Split(",")).Select(v =>
                        {
                            if (!float.TryParse(v[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var x)
                                || !float.TryParse(v[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var y))
                            throw new Exception($"{value}\n Vector2に変換するとき、float型に変換できませんでした");
                            return new Vector2(x, y) / 20f;
                        }).ToList();
                        property.SetValue(self, points);
                        break;
                    case "Enum":
                        // Type.GetType resolves the member's enum type from its full name, and
                        // Enum.Parse turns the member-name text from Tiled into that enum value.
                        var enumType = Type.GetType(property.PropertyType.FullName);
                        var enumValue = Enum.Parse(enumType, value);
                        property.SetValue(self, enumValue);
                        break;
                    default:
                        throw new Exception($"Undefined type:{type}");
                }
            }
        }

        /// <summary>
        /// Looks up a property on a type, then depth-first through its interfaces, and returns the
        /// first match or null. The interface walk is needed because GetProperty on an interface
        /// does not see members declared on the interfaces it extends.
        /// </summary>
        private static System.Reflection.PropertyInfo getProperty(Type source, string propery)
        {
            var property = source.GetProperty(propery);
            if (property != null) return property;
            else
            {
                var interfaces = source.GetInterfaces();
                if (interfaces.Count() == 0) return null;
                foreach (var t in interfaces)
                {
                    var found = getProperty(t, propery);
                    if (found != null) return found;
                }
                return null;
            }
        }
        /// <summary>
        /// Applies the members of a class-typed property. Its propertytype is mapped through
        /// ToInterface. If the object does not implement that interface, every nested element goes
        /// through the name-based setValue. Otherwise each member is looked up on the interface:
        /// found members are set using their lowercased C# type name, so an Int32 member uses
        /// int32. Members absent from the interface go to the interface's IParser Parse if it
        /// extends IParser, or else to the name-based setValue.
        /// </summary>
        public static void SetClassValue(this Object self, XElement tmxClass)
        {
            var inter = tmxClass.Attribute("propertytype").Value.ToInterface(self);
            var t     = self.GetType().GetInterface(inter);
            // Descendants().Elements() visits property elements at every depth below the class
            // property, so members of nested classes are handled in the same loop.
            foreach (var prop in tmxClass.Descendants().Elements())
            {
                if (t == null) self.setValue(prop);
                else
                {
                    var name      = prop.Attribute("name").Value;
                    var property  = getProperty(t, name);
                    if (property == null)
                    {
                        var parser = t.GetInterface("IParser");
                        if (parser != null) parser.GetMethod("Parse").Invoke(self, new object[] { prop });
                        else self.setValue(prop);
                    }
                    else
                    {
                        // The Tiled type attribute is ignored here; the member's own type drives
                        // conversion, and the value attribute must be present.
                        var type = property.PropertyType.Name.ToLower();
                        var value = prop.Attribute("value").Value;
                        var attrib = prop.FirstAttribute.Value;
                        self.setValue(property, type, attrib, value);
                    }
                }
            }

        }
        /// <summary>
        /// Maps a Tiled property or class name to the name of the interface that owns it. Unknown
        /// names give the empty string, which setValue reads as no interface. Group picks the first
        /// interface of the object that itself extends ILinkable.
        /// </summary>
        public static string ToInterface(this string self, Object source) => self switch
        {
            "Skill"         => typeof(ISkillExecutable).Name,
            "MessageText"   => typeof(IMessagable).Name,
            "Lock"          => typeof(ILockableByItem).Name,
            "Item"          => typeof(IItemLot).FullName,
            "MovePoint"     => typeof(IPointerable).FullName,
            "Trap"          => typeof(ITrap).FullName,
            "Variant"       => typeof(IVariant).FullName,
            "Variables"     => typeof(IVariable).FullName,
            "ActorInfo"     => typeof(IActor).FullName,
            "Group"         => source.GetType().GetInterfaces().FirstOrDefault(v => !(v.GetInterface("ILinkable") is null)).ToString(),
            "EdgeDirection" => typeof(IFilterableByConnection).Name,
            "IsReverse"     => typeof(IReversible).Name,
            "Reusable"      => typeof(IReuse).Name,
            _               => string.Empty
        };
    }
}

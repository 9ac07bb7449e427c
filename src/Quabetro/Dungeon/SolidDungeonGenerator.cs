/*
 * Builds a floor blueprint. It loads a frame that gives the area count and offsets, then picks one
 * area tmx per slot, either from fixed area ids or from shuffled area groups. Next it joins
 * connection points of different areas that lie on the same row or column into doors. Each attempt
 * resets its lists, the used-file record and the door container, and a failed pick or connection
 * starts a new attempt, up to 50. Finally the start point is fixed and the generated doors are
 * appended in a separate container tmx.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Quabetro.Dungeon
{
    public class SolidDungeonGenerator : MonoBehaviourEx, IDungeonGenerator
    {
        struct ConnectParam
        {
            public IEnumerable<Tiled.Tmx> AreaInfo;
            public IEnumerable<int> ConnectionType;
            public bool IsShuffleDungeon;
            public int StartArea;
            public bool FixedConnectionPoint;
        }

        /// <summary>
        /// Set only by createAreaGoups, so it stays unassigned when the stage has no area groups.
        /// </summary>
        PaletteTable paletteTable_;

        public async UniTask<(Blueprint.Param?, string)> GenerateAsync(CancellationToken token, Master.MapStage masterData, IDungeonGenerator.Param param)
        {
            // Returns a null blueprint with a message only when both the area id list is empty and
            // the area groups are not valid.
            if (masterData.AreaIds.Count == 0 && !masterData.AreaGroups.Valid())
            {
                return (null, "[区画情報がありません.\n最新データがアップロードされていない or データが間違っている？");
            }

            // The frame file is registered first, and the per-attempt trim keeps only this entry
            // at index 0.
            param.UsedFiles.Register(masterData.Frame);

            Logger.Log("区画ファイル: " + masterData.Frame, "DungeonGenerator");

            Tiled.FloorMeta floorMeta = await Tiled.TmxPool.GetFrame(token, masterData.Frame);
            // A null value selects the fixed path, where slot i uses AreaIds[i].
            AreaGroups? areaJsons = masterData.AreaGroups.Count == 0
                ? null : await createAreaGoups(token, masterData.AreaGroups, floorMeta, masterData.Id);

            int loopCount = 0;
            var tmxes = new List<Tiled.Tmx>();
            var log = new StringBuilder();
            var pickedTmx_ = new HashSet<string>();
            var connectParam = new ConnectParam();
            var doorContainer = new Tiled.Tmx("DoorContainer");

            do
            {
                // The counter is incremented before the test, so 50 attempts run and the 51st
                // throws with a message that reports 50 failures.
                if (++loopCount > 50)
                {
                    string error = Game.Marker.D($"エリア間の接続に {loopCount - 1} 回連続で失敗しました.").Text;
                    Logger.LogError(error);
                    throw new Exception(error);
                }

                Logger.Log($"Dungeon Generate Try: {loopCount}", "DungeonGenerator");

                if (param.UsedFiles.List.Count > 0)
                {
                    // Drops area files registered by the previous attempt while keeping the frame.
                    param.UsedFiles.List.RemoveRange(1, param.UsedFiles.List.Count - 1);
                }

                tmxes.Clear();
                log.Clear();
                areaJsons?.Reset();
                pickedTmx_.Clear();
                // A fresh container per attempt keeps doors from a failed attempt out of the
                // result.
                doorContainer = new Tiled.Tmx("DoorContainer");

                // Only the fixed path needs at least AreaCount ids; extra ids are ignored.
                if (masterData.AreaIds.Count < floorMeta.AreaCount && areaJsons == null)
                {
                    throw new Exception(Game.Marker.D(
                        $"[{masterData.Id}]: 区画の数が足りません.\n" +
                        $"区画 tmx に定義されている区画の数:{floorMeta.AreaCount}, area_ids の数: {masterData.AreaIds.Count}").Text);
                }

                for (int i = 0; i < floorMeta.AreaCount; i++)
                {
                    // Slots are numbered from 1 for Pick, and one candidate tmx is chosen at
                    // random from the returned areas.
                    IEnumerable<Master.MapArea> area = areaJsons?.Pick(i + 1) ?? Master.MapStage.GetMapArea(masterData.AreaIds[i]);
                    string areaFile = area.RandomAt().Tmx;

                    // In shuffled mode a tmx already used by another slot ends the slot loop
                    // early. tmxes then holds fewer than AreaCount entries, so the loop condition
                    // starts a new attempt without trying to connect. The fixed path allows
                    // repeats.
                    if (pickedTmx_.Contains(areaFile) && areaJsons != null)
                    {
                        Logger.LogError(Game.Marker.D($"[区画 {i + 1}] {areaFile} は他の区画で使用済み.").Text);
                        break;
                    }

                    pickedTmx_.Add(areaFile);
                    log.AppendLine($"区画 {i + 1}: {areaFile}");

                    param.UsedFiles.Register(areaFile);

                    Tiled.Tmx tmx = await Tiled.TmxPool.Get<Tiled.Tmx>(token, areaFile);
                    // Moves the area to its frame offset; connection points are later offset by
                    // this position.
                    tmx.Position = floorMeta.GetOffset(i);
                    tmxes.Add(tmx);
                }

                connectParam.AreaInfo = tmxes;
                connectParam.ConnectionType = masterData.ConnectionType;
                connectParam.IsShuffleDungeon = areaJsons != null;
                // The loop condition short-circuits, so connection is attempted only when every
                // slot received a tmx.
                connectParam.StartArea = masterData.StartAreas.RandomAt();
            }
            while (tmxes.Count < floorMeta.AreaCount || !tryConnectArea(connectParam, doorContainer));

            // Start points are fixed among the area tmxes before the door container is appended as
            // the last entry.
            tmxes.FixStart(masterData.StartAreas);
            tmxes.Add(doorContainer);

            var result = new Blueprint.Param()
            {
                StageSize = new Vector2Int(floorMeta.Width, floorMeta.Height),
                Tmxes = tmxes
            };

            return (result, null);

        }

        /// <summary>
        /// Throws on bad area coverage, then loads each distinct palette name only once under this
        /// transform. It builds one AreaGroup per master group and also sets paletteTable_ from the
        /// combined groups.
        /// </summary>
        async UniTask<AreaGroups> createAreaGoups(CancellationToken token, IEnumerable<Master.AreaGroup> areaGroups, Tiled.FloorMeta meta, int stageId)
        {
            areaGroups.ValidateArea(meta.AreaCount, stageId);

            var palettes = new Dictionary<string, Palette>();
            var groups = new List<AreaGroup>();

            foreach (Master.AreaGroup g in areaGroups)
            {
                if (!palettes.TryGetValue(g.Palette, out Palette? palette))
                {
                    palette = await Toybox.Instance.Create<Palette>("Tiled/Palette/" + g.Palette, token, transform);
                    palettes[g.Palette] = palette;
                }

                var p = new AreaGroup.InitialParam()
                {
                    Palette = palette,
                    AreaGroup = g
                };

                groups.Add(new AreaGroup(p, stageId));
            }

            var areaJsons = new AreaGroups(groups);
            paletteTable_ = new PaletteTable(areaJsons.GetPaletteTable(), meta);
            return areaJsons;
        }

        /// <summary>
        /// Processes areas in order. Each point is compared only with points posted by earlier
        /// areas, because the current area's points are collected in tmpConnections and posted
        /// after the area finishes, so points of one area never pair. The result is false on a
        /// short overlap, on an invalid Connections collection after doors are added, or on a
        /// failed shuffled-floor test.
        /// </summary>
        bool tryConnectArea(ConnectParam param, Tiled.Tmx doorContainer)
        {
            var postedConnections = new List<Tiled.Connection>();
            var tmpConnections = new List<Tiled.Connection>();
            var connections = new List<Tiled.Structure>();

            foreach ((Tiled.Tmx tmx, int i) in param.AreaInfo.Indexed())
            {
                tmpConnections.Clear();
                List<Tiled.Connection> connectPoints = tmx.GetObjects<Tiled.Connection>().ToList();

                foreach (Tiled.Connection cp in connectPoints)
                {
                    // The count includes cp itself, so 2 or more means another point has the same
                    // Start and End. This throws instead of returning false, because retrying
                    // cannot change the tmx.
                    if (connectPoints.Count(v => v.Start == cp.Start && v.End == cp.End) >= 2)
                    {
                        throw new Exception(Game.Marker.D($"{tmx.FileName}: 同じ座標を示す接続ポイントが複数あります.: {cp.Start}, {cp.End}").Text);
                    }

                    // Area ids are 1-based, and offsetting puts the point in floor coordinates
                    // before it is compared.
                    cp.SetAreaId(i + 1);
                    cp.Offset(tmx.Position);

                    // Candidates lie on the same line: for a horizontal cp, earlier points whose
                    // Start.z and End.z both equal cp.Start.z; otherwise the same test on x.
                    IEnumerable<Tiled.Connection> only2Points = 
                        postedConnections.Where(v => cp.Axis == Tiled.AxisTypes.Horizontal
                            ? cp.Start.z == v.Start.z && cp.Start.z == v.End.z
                            : cp.Start.x == v.Start.x && cp.Start.x == v.End.x);

                    foreach (Tiled.Connection opponentPoint in only2Points)
                    {
                        Tiled.Door? door = null;

                        // There are three cases. Either point can contain the other, and the door
                        // then takes the inner one's extent. Otherwise a partial overlap takes the
                        // intersection. With no overlap the candidate is skipped.
                        if (cp.IsInRange(opponentPoint))
                        {
                            door = new Tiled.Door()
                            {
                                Position = opponentPoint.Position,
                                Scale = opponentPoint.Scale,
                            };
                        }
                        else if (opponentPoint.IsInRange(cp))
                        {
                            door = new Tiled.Door()
                            {
                                Position = cp.Position,
                                Scale = cp.Scale,
                            };
                        }
                        else if (cp.IsOverlap(opponentPoint))
                        {
                            door = new Tiled.Door();

                            if (cp.Axis == Tiled.AxisTypes.Horizontal)
                            {
                                // Example: cp spans x 0 to 10 and the opponent spans 6 to 20. cp
                                // starts first, so the door is at x 6 with width 10 - 6 = 4.
                                // Swapping the two gives the same result through the else branch.
                                door.Position = new Vector3Int(Mathf.Max(cp.Start.x, opponentPoint.Start.x), 0, cp.Start.z);

                                if (cp.Start.x < opponentPoint.Start.x)
                                {
                                    door.Scale = new Vector2Int(cp.End.x - opponentPoint.Start.x, 1);
                                }
                                else
                                {
                                    door.Scale = new Vector2Int(opponentPoint.End.x - cp.Start.x, 1);
                                }
                            }
                            else
                            {
                                door.Position = new Vector3Int(cp.Start.x, 0, Mathf.Max(cp.Start.z, opponentPoint.Start.z));
                                if (cp.Start.z < opponentPoint.Start.z)
                                {
                                    door.Scale = new Vector2Int(1, cp.End.z - opponentPoint.Start.z);
                                }
                                else
                                {
                                    door.Scale = new Vector2Int(1, opponentPoint.End.z - cp.Start.z);
                                }
                            }
                        }
                        else
                        {
                            continue;
                        }

                        if (cp.Axis == Tiled.AxisTypes.Horizontal)
                        {
                            // A line at z 0 faces North and any other z faces South. For vertical
                            // lines, x 0 faces East and any other x faces West.
                            door.Direction = cp.Start.z == 0 ? Tiled.Enums.Direction.North : Tiled.Enums.Direction.South;
                        }
                        else
                        {
                            door.Direction = cp.Start.x == 0 ? Tiled.Enums.Direction.East : Tiled.Enums.Direction.West;
                        }

                        // cp's door type wins unless it is null or empty.
                        string doorType = cp.DoorType.IsNullOrEmpty() ? opponentPoint.DoorType : cp.DoorType;
                        door.SetGid(doorType);

                        // Pairs are linked both ways, and the shuffled-floor test later uses only
                        // points with a Pair. A point that matches several opponents keeps the
                        // last one.
                        cp.Pair = opponentPoint;
                        opponentPoint.Pair = cp;

                        // The combined file name identifies the overlap in the too-short log of
                        // validate.
                        door.FileName = cp.FileName + " or " + opponentPoint.FileName;
                        door.Validate(null);

                        // These entries are overlap segments; addConnectDoor sizes the actual
                        // doors from them.
                        connections.Add(door);
                    }

                    tmpConnections.Add(cp);
                }

                postedConnections.AddRange(tmpConnections);
            }

            // A single overlap shorter than 6 fails the whole attempt.
            if (!validate(connections))
            {
                return false;
            }

            addConnectDoor(connections, param.ConnectionType, param.FixedConnectionPoint, doorContainer);

            if (param.AreaInfo.SelectMany(v => v.GetCollection<Tiled.Connections>()).Any(v => !v.Validate(null)))
            {
                return false;
            }

            if (param.IsShuffleDungeon)
            {
                IEnumerable<Tiled.Tmx> areas = param.AreaInfo;
                var floorValidator = new Tiled.FloorValidator(areas.Select(v => v.FileName));

                // Area sizes come from the width and depth of each tmx's first map.
                floorValidator.Connect(
                    areas.Select(v => new Vector2Int(v.Map.First().Width, v.Map.First().Depth)).ToList(),
                    areas.SelectMany(v => v.GetObjects<Tiled.Connection>().Where(a => a.Pair != null)));

                return floorValidator.RunTest(param.StartArea);
            }

            return true;
        }

        /// <summary>
        /// Logs every segment shorter than 6, then returns false if any exist; an empty list
        /// returns true.
        /// </summary>
        bool validate(IEnumerable<Tiled.Structure> connections)
        {
            foreach (Tiled.Structure c in connections)
            {
                if (c.Length < 6)
                {
                    Logger.LogError($"接続ポイントが短すぎます: {c.FileName}, {c.Start}, {c.End}");
                }
            }

            return connections.All(v => v.Length >= 6);
        }

        /// <summary>
        /// One connection type is chosen for the whole attempt: Both when the list is empty,
        /// otherwise a random entry plus one converted to the enum. Blank yields a plain Line and
        /// any other type yields a Door.
        /// </summary>
        void addConnectDoor(IEnumerable<Tiled.Structure> connections, IEnumerable<int> connectionType, bool fixedConnection, Tiled.Tmx tmx)
        {
            int maxDoorLength = 16;
            int middleDoorSize = 12;
            int minimumDoorSize = 8;

            Master.MapStage.Types.ConnectionType selectedType
                    = connectionType.Count() == 0 ? Master.MapStage.Types.ConnectionType.Both
                        : (Master.MapStage.Types.ConnectionType)Enum.ToObject(typeof(Master.MapStage.Types.ConnectionType), connectionType.RandomChoice() + 1);

            foreach (Tiled.Structure connect in connections)
            {
                Tiled.Line door = selectedType == Master.MapStage.Types.ConnectionType.Blank
                    ? new Tiled.Line() : new Tiled.Door();

                door.Name = "接続ポイント";
                int pos, scale;

                // Segments shorter than 12 get a centered 8-wide door, so length 10 gives pos 1
                // and scale 8. Lengths 12 to 15 get a centered 12-wide door, so 14 gives pos 1.
                // From 16 up the door is 16 wide at offset 0 when fixed, otherwise at a random
                // offset from Randomizer.RandomRange(0, Length - 16).
                if (connect.Length < middleDoorSize)
                {
                    pos = (connect.Length - minimumDoorSize) / 2;
                    scale = minimumDoorSize;
                }
                else if (connect.Length < maxDoorLength)
                {
                    pos = (connect.Length - middleDoorSize) / 2;
                    scale = middleDoorSize;
                }
                else
                {
                    pos = fixedConnection ? 0 : Randomizer.RandomRange(0, connect.Length - maxDoorLength);
                    scale = maxDoorLength;
                }

                if (connect.Axis == Tiled.AxisTypes.Horizontal)
                {
                    door.Position = new Vector3Int(connect.Start.x + pos, 0, connect.Start.z);
                    door.Scale = new Vector2Int(scale, 1);
                }
                else
                {
                    door.Position = new Vector3(connect.Start.x, 0, connect.Start.z + pos);
                    door.Scale = new Vector2Int(1, scale);
                }

                // A gid already set on the segment from its door type takes priority over the
                // selected connection type.
                if (connect.Gid != 0)
                {
                    door.Gid = connect.Gid;
                }
                else if (selectedType != Master.MapStage.Types.ConnectionType.Blank)
                {
                    ((Tiled.Door)door).SetGid(selectedType);
                }

                door.Validate(null);
                tmx.AddObject(door);
            }
        }
    }
}

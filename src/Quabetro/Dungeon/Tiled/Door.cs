/*
 * A door structure built from map data or generated from a Vector, covering plain doors, gates,
 * blanks, random doors and one-way doors. Gid decides the rotation and which prefab family
 * UnityPrefab searches, and the variant id and Length then pick the size. SetGid turns a
 * connection type into the gid for the door's axis. Link resolves the camera points and figure
 * lock ids into References. Setup then uses them, together with the light flags, fog range and
 * interaction flag, to configure the spawned object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quabetro.Dungeon.Tiled.Enums;
using Object = UnityEngine.Object;
using Zenject;
using VolumetricFogAndMist2;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// ドア（通常）.
    /// </summary>
    public class Door : 
        Structure, IMappable , ILinkable , IMoveCamera , ILockableByItem , IVariant , ILockableByFigure , IUid
    {
        // 方向.
        public Direction Direction;        
        // 照明のオンオフ.
        public bool FrontLight = true, BackLight = true;
        public bool IsLeftCorner = true;
        public bool IsRightCorner = true;

        public static int UidCounter { get; set; }
        // ビルダーメソッド.
        public static Door Create(string doorType)
        {
            // Door and Gate types map to their classes and Blank to Blank. Any other type, such as
            // Both, becomes a door or a gate on a 50% draw.
            return Master.Extension.ToConnectionType(doorType) switch
            {
                Master.MapStage.Types.ConnectionType.Door => new Door(),
                Master.MapStage.Types.ConnectionType.Gate => new Gate(),
                Master.MapStage.Types.ConnectionType.Blank => new Blank(),
                _ => Randomizer.RandomProb(50) ? new Door() : new Gate()
            };
        }

        public int Uid { get; set; }
        int ILockableByItem.KeyId { get; set; }
        int IVariant.Id { get; set; }

        /// <summary>
        /// Variant 1 reports height 1 and variant 2 height 3. Other variants report 0 below 6 m and
        /// 1 from 6 m up.
        /// </summary>
        int IMappable.Height => ((IVariant)this).Id switch
        {
            1 => 1,
            2 => 3,
            _ => Length < 6 ? 0 : 1
        };

        public static Door Create(Vector vector)
        {
            // A length of zero defaults to 6 m.
            vector.length = vector.length.Equals(0) ? 6 : vector.length;
            // MinMax orders the two ends so that a negative offset still gives a positive span;
            // for example, origin.x 10 with size.x −6 gives x1 4 and x2 10. origin.y supplies the
            // map z coordinate.
            var size = vector.dir.ToVector2Int(vector.length);
            var (x1, x2) = CSharpExtensions.MinMax(vector.origin.x, vector.origin.x + size.x);
            var (z1, z2) = CSharpExtensions.MinMax(vector.origin.y, vector.origin.y + size.y);
            // East and west doors span along x with a depth of 1 and use DoorLR. North and south
            // doors span along z and use DoorUD.
            return new Door()
            {
                Name = "自動生成",
                Position = new Vector3(x1, 0, z1),
                Scale = vector.dir == Direction.East || vector.dir == Direction.West ? new Vector2Int(x2 - x1, 1) : new Vector2Int(1, z2 - z1),
                Gid = vector.dir == Direction.East || vector.dir == Direction.West ? TileTypes.DoorLR.ToInt() : TileTypes.DoorUD.ToInt()
            };
        }

        /// <summary>
        /// The LR variants and OneWayDoorR turn 90°, OneWayDoorD 180° and OneWayDoorL 270°.
        /// OneWayDoorU and every other gid use the base rotation.
        /// </summary>
        public override Quaternion UnityRotate() => (TileTypes)Gid switch
        {
            TileTypes.DoorLR
            or TileTypes.DoorBossLR
            or TileTypes.RandomDoorLR
            or TileTypes.OneWayDoorR => Quaternion.Euler(0, 90 + RotateOffset, 0),

            TileTypes.OneWayDoorD => Quaternion.Euler(0, 180 + RotateOffset, 0),
            TileTypes.OneWayDoorL => Quaternion.Euler(0, 270 + RotateOffset, 0),
            _ => base.UnityRotate(),
        };

        /// <summary>
        /// 霧の消失半径.
        /// </summary>
        const float defaultFogVolumeVoidRange_ = 50.0f;

        /// <summary>
        /// Setup rescales the fog void only when this differs from the 50 default.
        /// </summary>
        public float FogVolumeVoidRange { get; set; } = defaultFogVolumeVoidRange_;
        public float MoveCameraDistance { get; set; } = -1f;
        public int MoveCameraToPointFront { get; set; } = 0;
        public int MoveCameraToPointBack { get; set; } = 0;
        public bool CannotInteract { get; set; } = false;
        public HashSet<IObject> References { get; } = new HashSet<IObject>();
        /// <summary>
        /// Ids of the figures that lock this door; Link resolves each one into References.
        /// </summary>
        public List<int> LockFigureIds { get; } = new List<int>();

        public override void Setup(GameObject g)
        {
            (this as IUid).SetupUid();
            
            // SetupUid runs just before this line, so the name carries the assigned id.
            g.name = $"[{Uid}] {g.name}（{Name},{Axis}）";
            // FrontLight switches group A and BackLight switches group B on every ActiveController
            // under the door.
            foreach (var v in g.GetComponentsInChildren<ActiveController>())
            {
                v.SetActiveGroupA(FrontLight);
                v.SetActiveGroupB(BackLight);
            }

            (this as IMoveCamera).SetupOpenDoorCamera(g, References);
            (this as ILockableByFigure).SetUp(g, References);

            // 開錠によって解除される霧の消失半径を設定.
            if (!FogVolumeVoidRange.Equals(defaultFogVolumeVoidRange_))
            {
                // The search includes inactive children.
                FogVoid visible = g.GetComponentInChildren<FogVoid>(true);
                // If a FogVoid exists, it is wrapped in a new parent placed at the origin of its
                // former parent, and the wrapper is scaled on x and z by range / 50; a range of
                // 75, for example, scales by 1.5. Doors without a FogVoid skip this step.
                if (visible != null)
                {
                    var go = new GameObject("FogVolumeVoid");
                    go.transform.SetParent(visible.transform.parent);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.SetLocalScaleX(FogVolumeVoidRange / defaultFogVolumeVoidRange_);
                    go.transform.SetLocalScaleZ(FogVolumeVoidRange / defaultFogVolumeVoidRange_);
                    visible.transform.SetParent(go.transform);
                }
            }

            if (CannotInteract)
            {
                // Looks for the gimmick on the root first, then in its children.
                DoorGimmick dg = g.GetComponent<DoorGimmick>() ?? g.GetComponentInChildren<DoorGimmick>();
                dg.CannotInteract = CannotInteract;
            }
        }

        public void SetGid(string enumValue) => SetGid(Master.Extension.ToConnectionType(enumValue));

        public void SetGid(Master.MapStage.Types.ConnectionType connectionType)
        {
            // The horizontal axis picks LR gids and any other axis picks UD. For Both, a Gate
            // instance takes the gate gid and any other door takes the door gid. Types without a
            // case, such as Blank, leave Gid unchanged.
            if (Axis == AxisTypes.Horizontal)
            {
                switch (connectionType)
                {
                    case Master.MapStage.Types.ConnectionType.Door:
                        Gid = TileTypes.DoorLR.ToInt();
                        break;

                    case Master.MapStage.Types.ConnectionType.Gate:
                        Gid = TileTypes.GateLR.ToInt();
                        break;

                    case Master.MapStage.Types.ConnectionType.Both:
                        Gid = this is Gate ? TileTypes.GateLR.ToInt() : TileTypes.DoorLR.ToInt();
                        break;
                }
            }
            else
            {
                switch (connectionType)
                {
                    case Master.MapStage.Types.ConnectionType.Door:
                        Gid = TileTypes.DoorUD.ToInt();
                        break;

                    case Master.MapStage.Types.ConnectionType.Gate:
                        Gid = TileTypes.GateUD.ToInt();
                        break;

                    case Master.MapStage.Types.ConnectionType.Both:
                        Gid = this is Gate ? TileTypes.GateUD.ToInt() : TileTypes.DoorUD.ToInt();
                        break;
                }
            }
        }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            var length = Length;
            switch ((TileTypes)Gid)
            {
                case TileTypes.DoorUD
                or TileTypes.DoorLR:{
                    // Variant 0 picks a 2, 4, 6 or 8 m door and variant 1 a 4 or 8 m iron fence.
                    // Variant 2 always returns the dragon portcullis, whatever the length.
                    switch (((IVariant)this).Id)
                    {
                        case 0:{
                            if (length == 2) return (palette.Door2m, null);
                            if (length == 4) return (palette.Door4m, null);
                            if (length == 6) return (palette.Door6m, null);
                            if (length == 8) return (palette.Door8m, null);
                            break;
                        }
                        case 1:{
                            if (length == 4) return (palette.IronFence4m, null);
                            if (length == 8) return (palette.IronFence8m, null);
                            break;
                        }
                        case 2:{
                            return (palette.DragonPortcullis, null);
                        }
                    }
                    break;
                }
                case TileTypes.RandomDoorLR
                or TileTypes.RandomDoorUD:{
                    // Gate or door is decided by a fresh 50% draw on each call, so repeated calls
                    // can return different prefabs.
                    if (Randomizer.RandomProb(50))
                    {
                        if (length == 2) return (palette.Gate2m, null);
                        if (length == 4) return (palette.Gate4m, null);
                        if (length == 6) return (palette.Gate6m, null);
                        if (length == 8) return (palette.Gate8m, null);
                    }
                    else
                    {
                        if (length == 2) return (palette.Door2m, null);
                        if (length == 4) return (palette.Door4m, null);
                        if (length == 6) return (palette.Door6m, null);
                        if (length == 8) return (palette.Door8m, null);
                    }
                    break;
                }
                case TileTypes.OneWayDoorU
                or TileTypes.OneWayDoorD
                or TileTypes.OneWayDoorL
                or TileTypes.OneWayDoorR:{
                    // One-way doors exist only at 6 and 8 m.
                    if (length == 6) return (palette.OneWayDoor6m, null);
                    if (length == 8) return (palette.OneWayDoor8m, null);
                    break;
                }
            }

            // Every gid and length combination not returned above, such as a 3 m plain door, ends
            // here.
            throw new Exception(Game.Marker.D($"[{Name}] {length}m の{(TileTypes)Gid}はありません{OriginalPosition}.\n{this}").Text);
        }

        void ILinkable.Link(IEnumerable<IObject> objects)
        {
            (this as ILinkable).Link(objects, MoveCameraToPointFront);
            (this as ILinkable).Link(objects, MoveCameraToPointBack);
            // Each figure lock id is linked as well, so the lock figures join References alongside
            // the camera points.
            foreach (var v in LockFigureIds)
            {
                (this as ILinkable).Link(objects, v);
            }
        }
        
        /// <summary>
        /// 広場建設用のドア情報.
        /// </summary>
        public struct Vector
        {
            /// <summary>
            /// Only x and y are read by Create, with y used as the map z coordinate.
            /// </summary>
            public Vector3Int origin;
            public Direction dir;
            public int length;
        }
    }
}

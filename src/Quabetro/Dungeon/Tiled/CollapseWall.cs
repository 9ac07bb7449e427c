/*
 * A collapsible wall structure that uses a single palette prefab, turns according to its tile
 * type, and keeps front and back camera points. Link resolves those two point ids into References.
 * Setup then passes References to the open-door camera setup, so that setup sees only what Link
 * has added by then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// 崩れる壁.
    /// </summary>
    public class CollapseWall :
        Structure, ILinkable , IMoveCamera
    {
        public float MoveCameraDistance { get; set; } = -1f;
        public int MoveCameraToPointFront { get; set; }  = 0;
        public int MoveCameraToPointBack { get; set; } = 0;
                
        public HashSet<IObject> References { get; } = new HashSet<IObject>();
        
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return (palette.CollapseWall, string.Empty);
        }
        public override void Setup(GameObject g)
        {
            (this as IMoveCamera).SetupOpenDoorCamera(g, References);
        }

        /// <summary>
        /// CollapseWallLR tiles get an extra 90° yaw on top of RotateOffset, and every other gid
        /// uses RotateOffset alone.
        /// </summary>
        public override Quaternion UnityRotate() => Gid == (int)TileTypes.CollapseWallLR ? 
            Quaternion.Euler(0, 90 + RotateOffset, 0) : Quaternion.Euler(0, RotateOffset, 0);

        void ILinkable.Link(IEnumerable<IObject> objects)
        {
            (this as ILinkable).Link(objects, MoveCameraToPointFront);
            (this as ILinkable).Link(objects, MoveCameraToPointBack);
        }
    }
}

/*
 * Breakable wall structure. It picks a prefab by Id, labels the spawned object and sets it up for
 * the door-opening camera, and Mapping marks each cell it spans as tile 401 while recording that
 * cell in MappedTile. Link runs the two-argument link for the front and back camera point ids, and
 * Setup passes References to SetupOpenDoorCamera.
 */
using ch.sycoforge.Decal;
using Quabetro.Dungeon.Theme.ObjectData;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class BreakableWall : Structure, IMappable, ILinkable, IMoveCamera, ILockableByItem, IVariant
	{
		int IVariant.Id { get; set; }
		public float	MoveCameraDistance { get; set; }
		public int		MoveCameraToPointFront { get; set; }
		public int		MoveCameraToPointBack { get; set; }
		public HashSet<IObject>	References { get; } = new HashSet<IObject>();
		public int KeyId { get; set; }
		int IMappable.Height { get; }

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			// Ids equal to or above the count throw. Negative Ids clamp to index 0, so Id -1 loads
			// the first wall.
			if ((this as IVariant).Id >= palette.BreakableWall.Count) throw new System.Exception(Game.Marker.D("Id:{0}の破壊できる壁はありません.\n{1}".F((this as IVariant).Id, this)).Text);
			var index = System.Math.Max(0, (this as IVariant).Id);
			return (palette.BreakableWall[index], string.Empty);
		}

		public override void Setup(GameObject g)
		{
			g.name += $"（{Name},{Axis}）";
			(this as IMoveCamera).SetupOpenDoorCamera(g, References);
		}

		public override Quaternion UnityRotate()
		{
			// BreakableWallLR tiles turn an extra 90 degrees on top of RotateOffset.
			return (this.Gid == (int)TileTypes.BreakableWallLR) ? Quaternion.Euler(0, 90 + RotateOffset, 0) :  Quaternion.Euler(0, RotateOffset, 0);
		}

		public void Mapping(Layer layer)
		{
			switch(Axis)
			{
			case AxisTypes.Horizontal:          // only structure
				// End is exclusive: Start.x 2 to End.x 5 marks cells 2, 3 and 4 on row Position.z.
				for (var t = Start.x; t < End.x; ++t)
				{
					var p = new Vector2Int(t, (int)Position.z);
					layer.Set(p.x, p.y, 401);
					MappedTile.Add(new KeyValuePair<Layer, Vector2Int>(layer, p));
				}
				break;
			case AxisTypes.Vertical:  // only structure
				for (var t = Start.z; t < End.z; ++t)
				{
					var p = new Vector2Int((int)Position.x, t);
					layer.Set(p.x, p.y, 401);
					MappedTile.Add(new KeyValuePair<Layer, Vector2Int>(layer, p));
				}
				break;
			}
		}

		void ILinkable.Link(IEnumerable<IObject> objects)
		{
			(this as ILinkable).Link(objects, MoveCameraToPointFront);
			(this as ILinkable).Link(objects, MoveCameraToPointBack);
		}
		public HashSet<KeyValuePair<Layer, Vector2Int>> MappedTile { get; private set; } = new HashSet<KeyValuePair<Layer, Vector2Int>>();
	}
}

/*
 * Map object for a camera view spot. Setup gives the spawned IMoveCameraToPoint a visible floor
 * range, a camera setting and a target point, and connects a child ObserveGimmick to it. Link
 * resolves CameraViewPoint into References, and Setup takes the target position from there.
 */
using ch.sycoforge.Decal;
using Quabetro.Dungeon.Theme.ObjectData;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class CameraViewSpot : Object, ILinkable, IScalable, IVariant
	{
		int IVariant.Id { get; set; }

		public bool ActivateByTrigger { get; set; } = false;
		public string CameraSetting { get; set; } = "";
		public int CameraViewPoint { get; set; } = 0;
		public HashSet<IObject> References { get; } = new HashSet<IObject>();
		public int VisableRangeDown { get;set; } = -1;
		public int VisableRangeUp { get;set; } = -1;

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
		{
			// Same rule as breakable walls: Ids at or above the count throw, and negative Ids use
			// index 0.
			if ((this as IVariant).Id >= palette.CameraViewSpot.Count) throw new System.Exception(Game.Marker.D($"Id:{(this as IVariant).Id}のオブジェクトはありません.\n{this}").Text);
			var index = System.Math.Max(0, (this as IVariant).Id);
			return (palette.CameraViewSpot[index], string.Empty);
		}

		public override void Setup(GameObject g)
		{
			if (g == null) return;

			var cameraViewSpot_ = g.GetComponent<IMoveCameraToPoint>();

			if (cameraViewSpot_ == null) return;

			// -1 on both ends means no override and yields the sentinel (-1,-1). Otherwise the
			// floor layer's VisibleFloor is the base. Example: Down 2, Up -1 and VisibleFloor
			// (0,5) give (2,5).
			var visibleRange = VisableRangeDown == -1 && VisableRangeUp == -1 ? new Vector2(-1,-1) : GameManager.FloorLayerManager.FloorLayer.VisibleFloor;
			if (VisableRangeDown != -1) visibleRange.x = VisableRangeDown;
			if (VisableRangeUp != -1) visibleRange.y = VisableRangeUp;
			if (visibleRange != new Vector2(-1,-1)) 
			{
				cameraViewSpot_.ViewRange = visibleRange;
				var floorLayerScript = g.GetComponent<FloorLayer.FloorLayerViewSetterWithBoxCollider>();
				if (floorLayerScript != null)
				{
					floorLayerScript.VisibleRange = visibleRange;
				}
			}
			if (CameraSetting.IsNullOrEmpty() == false)
			{
				cameraViewSpot_.CameraSetting = CameraSetting;
			}
			
			var observeGimmickFootRoot_ = g.GetComponentInChildren<ObserveGimmick>();

			if(observeGimmickFootRoot_ != null)
			{
				if(observeGimmickFootRoot_.ObjectParamSetting.UseParentAsLocalRootParent)
				{
					observeGimmickFootRoot_.OnObserveParamSetting.LocalRootParent = g.transform.parent;
				}

				observeGimmickFootRoot_.OnObserveParamSetting.MoveCameraToPoint = cameraViewSpot_;
				observeGimmickFootRoot_.ObjectParamSetting.ActivateByTrigger = this.ActivateByTrigger;
			}

			var areaEvent = g.GetComponent<IFigureAreaEventHandler>();
			if (areaEvent != null)
			{
				// The spot's own position is only a fallback, and a matching point below
				// overwrites it.
				cameraViewSpot_.MoveCameraToTargetPointFront = UnityPosition();
			}

			if (References.Count > 0)
			{
				// Every reference is cast to Point, so References must hold only points. The last
				// point whose Id equals CameraViewPoint wins.
				foreach (Point p in References) 
				{
					if(p.Id == CameraViewPoint)
					{
						cameraViewSpot_.MoveCameraToTargetPointFront = p.UnityPosition();
					}
				}    
			}
		}

		void ILinkable.Link(IEnumerable<IObject> objects)
		{
			(this as ILinkable).Link(objects, CameraViewPoint);
		}
	}
}

/*
 * Hit-tests a point against rectangles given as groups of four Points relative to Position. The
 * polygon is not solid and rejects rotation.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Quabetro.Dungeon.Tiled
{
	public class Polygon : Object
	{
		public List<Vector2> Points { get; set; }

		override public bool CanFloating { get; set; } = true;
		override public bool CanRotate { get; set; } = false;
		override public bool IsSubstance { get; protected set; } = false;

		override public bool Contains(Vector3 target)
		{
			// 2Dなので、y軸は 相対するのは z座標
			var v = target - Position ;

			// 4地点で1つの矩形 (時計回り)
			for (var i = 0; i < Points.Count; i += 4)
			{
				// 矩形範囲外で候補を絞る
				var g = Points.Skip(i).Take(4);
				// Point x bounds give the x range, and the negated point y bounds give the z
				// range; (0,0),(2,0),(2,-3),(0,-3) accepts x from 0 to 2 and z from 0 to 3.
				var x1 = -g.Min(p => p.y);
				var x2 = -g.Max(p => p.y);
				var y1 = g.Max(p => p.x);
				var y2 = g.Min(p => p.x);

				if (v.x.IsRange(y2, y1) && v.z.IsRange(x2, x1))
				{
					return true;
				}
			}

			return false;
		}
	}

}

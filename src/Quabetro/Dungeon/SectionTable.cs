/*
 * Records room sections as rectangles and tells whether two points fall in the same section. Add
 * grows each section by one unit on every side, so Rect(2,3,4,5) is stored as (1,2,6,7). A point
 * outside every section compares as an empty Rect, so two such points count as being in the same
 * section.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon
{
	/// <summary>
	/// 部屋区画の対応表<br/>
	/// 2つの部屋が同じ部屋か判断する
	/// </summary>
	public class SectionTable
	{
		public void Add(Rect section)
		{
			section.x--;
			section.y--;
			section.width += 2;
			section.height += 2;
			sections_.Add(section);
		}

		public bool IsSame(Vector2 a, Vector2 b)
		{
			var sectionA = new Rect();
			for (int i = 0; i < sections_.Count; i++)
			{
				if (sections_[i].Contains(a))
				{
					sectionA = sections_[i];
					break;
				}
			}

			var sectionB = new Rect();
			for (int i = 0; i < sections_.Count; i++)
			{
				if (sections_[i].Contains(b))
				{
					sectionB = sections_[i];

					if (sectionB.Equals(sectionA))
					{
						return true;
					}
				}
			}
			return sectionA.Equals(sectionB);
		}


		private readonly List<Rect> sections_ = new();
	}
}

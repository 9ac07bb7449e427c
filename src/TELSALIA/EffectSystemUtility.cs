/*
 * Helpers for the effect system: a comparer that orders ray hits nearest first, checks that match
 * an animation parameter against the blend tree table in EffectSystem, a function that finds the
 * center of an object's combined bounds, and case-insensitive lookups in comma-separated name
 * lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static TELSALIA.EffectSystem;
using UnityEngine;
using Game;


namespace TELSALIA
{
	public static class EffectSystemUtility
	{
		/// <summary>
		/// Orders hits by ascending distance, so after sorting index 0 is the nearest; equal
		/// distances compare as 0.
		/// </summary>
		public class RayDistanceCompare : IComparer<RaycastHit>
		{
			/// <summary>
			/// RayHitの距離の比較.
			/// </summary>
			public int Compare(RaycastHit x, RaycastHit y)
			{
				if(x.distance < y.distance)
				{
					return -1;
				}
				else if(x.distance > y.distance)
				{
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// 足音のSEリストになっているかの確認
		/// </summary>
		public static bool IsFootSteps(string stringParam)
		{
			// True when the trimmed parameter equals the BlendTreeString of any entry in the blend
			// tree table.
			return Game.G.AnimationBlendTreeParams.AnyFast(d => d.BlendTreeString == stringParam.Trim());
		}

		/// <summary>
		/// 歩行系パラメーターが使用可能なものかの判定
		/// </summary>
		public static bool IsUsableWalkParam(float posX, float posY, string stringParam)
		{
			// A zero position is tested only against entry 0; all other positions pick the nearest
			// of entries 1 onward.
			if(posX == 0.0f && posY == 0.0f)
			{
				return EffectSystem.Instance.blendTreeParams_[0].IsSameBlendTreeString(stringParam);
			}

			Vector2 pos = new Vector2(posX, posY);

			int index = 1;
			float n = EffectSystem.Instance.blendTreeParams_[1].SqrMagnitude(pos);
			// Keeps the entry with the smallest SqrMagnitude result, earlier entries winning ties:
			// if entry 1 gives 0.5 and entry 2 gives 0.2, index becomes 2.
			for(int j = 2; j < Game.G.AnimationBlendTreeParams.Count; ++j)
			{
				float m = EffectSystem.Instance.blendTreeParams_[j].SqrMagnitude(pos);
				if(n > m)
				{
					index = j;
					n = m;
				}
			}
			return EffectSystem.Instance.blendTreeParams_[index].IsSameBlendTreeString(stringParam);
		}

		/// <summary>
		/// ゲームオブジェクトの重心位置取得
		/// </summary>
		public static Vector3 GetCenterPosition(Transform target)
		{
			// Inactive children are included, so hidden parts still count toward the bounds.
			var _colliders = target.GetComponentsInChildren<Collider>(true);
			var _renderers = target.GetComponentsInChildren<Renderer>(true);
			if(_colliders.Length == 0 && _renderers.Length == 0)
			{
				return target.position;
			}
			// False until the first bounds seed min and max; every later bounds only widens them.
			bool isFirst = false;
			Vector3 minPosition = Vector3.zero;
			Vector3 maxPosition = Vector3.zero;
			foreach(var collider in _colliders)
			{
				Bounds bounds = collider.bounds;
				Vector3 center = bounds.center;
				Vector3 size = bounds.size / 2.0f;
				if(!isFirst)
				{
					minPosition.x = center.x - size.x;
					minPosition.y = center.y - size.y;
					minPosition.z = center.z - size.z;

					maxPosition.x = center.x + size.x;
					maxPosition.y = center.y + size.y;
					maxPosition.z = center.z + size.z;
					isFirst = true;
				}
				else
				{
					if(minPosition.x > (center.x - size.x)) minPosition.x = center.x - size.x;
					if(minPosition.y > (center.y - size.y)) minPosition.y = center.y - size.y;
					if(minPosition.z > (center.z - size.z)) minPosition.z = center.z - size.z;

					if(maxPosition.x < (center.x + size.x)) maxPosition.x = center.x + size.x;
					if(maxPosition.y < (center.y + size.y)) maxPosition.y = center.y + size.y;
					if(maxPosition.z < (center.z + size.z)) maxPosition.z = center.z + size.z;
				}
			}

			foreach(var render in _renderers)
			{
				Bounds bounds = render.bounds;
				Vector3 center = bounds.center;
				Vector3 size = bounds.size / 2.0f;
				if(!isFirst)
				{
					minPosition.x = center.x - size.x;
					minPosition.y = center.y - size.y;
					minPosition.z = center.z - size.z;

					maxPosition.x = center.x + size.x;
					maxPosition.y = center.y + size.y;
					maxPosition.z = center.z + size.z;
					isFirst = true;
				}
				else
				{
					if(minPosition.x > (center.x - size.x)) minPosition.x = center.x - size.x;
					if(minPosition.y > (center.y - size.y)) minPosition.y = center.y - size.y;
					if(minPosition.z > (center.z - size.z)) minPosition.z = center.z - size.z;

					if(maxPosition.x < (center.x + size.x)) maxPosition.x = center.x + size.x;
					if(maxPosition.y < (center.y + size.y)) maxPosition.y = center.y + size.y;
					if(maxPosition.z < (center.z + size.z)) maxPosition.z = center.z + size.z;
				}
			}

			// Center of the box enclosing all bounds: a collider centered at (0,1,0) and a
			// renderer at (0,3,0), each of size 2, give min y 0 and max y 4, so the center is
			// (0,2,0).
			return (minPosition + maxPosition) / 2;
		}

		/// <summary>
		/// 文字列情報内に検索対象と一致するものがあるかを判定する.
		/// </summary>
		/// <param name="targetString">検索対象.</param>
		/// <param name="searchString">検索する情報.</param>
		public static bool Find(string targetString, string searchString, bool containSpace = false)
		{
			// With containSpace, a blank list matches anything.
			if(containSpace && targetString.Trim() == "")
			{
				return true;
			}
			string search = searchString.ToLower();
			// Items are split on commas, trimmed and lower-cased, so Find("Grass, Stone", "stone")
			// is true; searchString itself is lower-cased but not trimmed.
			var targets = Array.ConvertAll(targetString.Split(','), (p => p.Trim().ToLower()));
			foreach(var target in targets)
			{
				if(target == search)
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// 複数の文字列情報内に検索対象と一致するものがあるかを判定する.
		/// </summary>
		/// <param name="targetString">検索対象.</param>
		/// <param name="searchStrings">検索する情報.</param>
		public static bool Find(string targetString, string[] searchStrings, bool containSpace = false)
		{
			if(containSpace && targetString.Trim() == "")
			{
				return true;
			}
			var targets = Array.ConvertAll(targetString.Split(','), (p => p.Trim().ToLower()));
			// Returns true on the first search string found in the list; unlike the single
			// overload, each search string is also trimmed.
			foreach(var sea in searchStrings)
			{
				string search = sea.Trim().ToLower();
				foreach(var target in targets)
				{
					if(target == search)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}

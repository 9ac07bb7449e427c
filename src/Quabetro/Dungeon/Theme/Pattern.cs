/*
 * Holds weighted candidate props and caches one random pick from them. Pattern and MiniMapPattern
 * add a tile width and height to this, for GameObject props and string props respectively. When
 * ThemeManager's debug mode is on, each picked GameObject is also reported to ThemeManager's
 * counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.Theme
{
	[Serializable]
	public class Pattern : PropData<GameObject>
	{
		/// <summary>
		/// パターンの横の長さ
		/// </summary>
		public int width;


		/// <summary>
		/// パターンの縦の長さ
		/// </summary>
		public int height;
	}

	[Serializable]
	public class MiniMapPattern : PropData<string>
	{
		/// <summary>
		/// パターンの横の長さ
		/// </summary>
		public int width;


		/// <summary>
		/// パターンの縦の長さ
		/// </summary>
		public int height;
	}

	[Serializable]
	public class PropData<T>
	{
		[HideInInspector] public T prop_;

		public T Prop
		{
			get
			{
				// A non-null pick is returned on every later access until PickProp runs again. A
				// null pick, such as from an empty list, makes the next access pick again.
				if (prop_ != null)
				{
					return prop_;
				}
				else
				{
					PickProp();
					return prop_;
				}
			}
		}

		public List<PropInfo<T>> Props;

		public int LastPickIndex { get; protected set; }

		public void PickProp()
		{
			if (Props == null || Props.Count < 1)
			{
				// A null or empty list leaves prop_ at default (null for reference types) and
				// LastPickIndex at 0.
				prop_ = default;
				LastPickIndex = 0;
			}
			else if (Props.Count == 1)
			{
				prop_ = Props[0].Prop;
				LastPickIndex = 0;
				if (!ThemeManager.UseDebugMode) return;
				// For UnityEngine.Object values, Unity's Equals override also treats destroyed
				// objects as equal to null.
				if (prop_ == null || prop_.Equals(null) && prop_.Equals(null)) return;
				if (prop_ is GameObject)
				{
					ThemeManager.AddObjectToCounter((prop_ as GameObject).name, ThemeManager.ObjectCounter);
					ThemeManager.AddObjectVertexCounter(prop_ as GameObject);
				}
			}
			else
			{
				var probabilities = Props.Select(v => v.Probability);
				// The Probability values act as weights, and the returned index both selects the
				// entry and is kept in LastPickIndex.
				var index = Randomizer.RandomChoice(probabilities);
				LastPickIndex = index;
				prop_ = Props[index].Prop;

				if (!ThemeManager.UseDebugMode) return;
				if (prop_ == null || prop_.Equals(null) && prop_.Equals(null)) return;
				if (prop_ is GameObject)
				{
					ThemeManager.AddObjectToCounter((prop_ as GameObject).name, ThemeManager.ObjectCounter);
					ThemeManager.AddObjectVertexCounter(prop_ as GameObject);
				}
			}
		}
	}


	[Serializable]
	public class PropInfo<T>
	{
		/// <summary>
		/// 配置予定のGameObject
		/// </summary>
		[Required] public T Prop;

		/// <summary>
		/// 確率を重み付ける
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public IEnumerable<int> GetProbability(int id)
		{
			// Returns id repeated Probability times: id 3 with Probability 2 gives {3, 3}, and
			// Probability 0 gives an empty sequence.
			return Enumerable.Repeat(id, Probability).ToArray();
		}

		/// <summary>
		/// GameObjectが配置される確率
		/// </summary>
		[Range(0, 10)] public int Probability = 10;
	}
}

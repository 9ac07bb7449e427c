/*
 * Serialized asset that stores map sizes by path in a list and finds them by linear search.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class MapSizeTable : ScriptableObject
	{
		[System.Serializable]
		public struct Element
		{
			public string	Path;
			public Vector2Int	MapSize;
		}

		public void Add(string path, Vector2Int size)
		{
			table_.Add(new Element(){ Path = path, MapSize = size });
		}

		public Vector2Int GetMapSize(string path)
		{
			// Unknown paths return (0,0) from the default element, and when a path appears twice
			// the first one added wins.
			return table_.FirstOrDefault(p => p.Path == path).MapSize;
		}

		[SerializeField]
		private List<Element> table_ = new List<Element>();
	}
}

/*
 * Stacks copies of a prop on the layers above its start layer. For each step from 1 to StackCount,
 * it checks the cell at the start position in the next layer up. When that cell is 0 or 1, or the
 * layer index runs past the layer list, it adds a copy raised 4 units per step to ResultObjects.
 */
using System;
using System.Collections.Generic;
using Quabetro.Dungeon.Tiled;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
	[Serializable, CreateAssetMenu(fileName = "AutoStackProcess", menuName = "Theme/AddOnProcess/Auto Stack Process")]
	public class AutoStackProcess : ThemeAddOnProcessBase<AutoStackData>
	{
		[Label("重ねる回数")] public int StackCount = 1;

		public override void AddOnProcess(AutoStackData data)
		{
			// Example: with StartLayerIndex 2, StackCount 3 and four layers, step 1 checks layer
			// 3, while steps 2 and 3 fall past the list and always add a copy.
			for (var i = 1; i < StackCount + 1; i++)
			{
				var layerIndex = data.StartLayerIndex + i;
				if (layerIndex < data.Layers.Count)
				{
					var chip = data.Layers[layerIndex].Get(data.StartPosition.x, data.StartPosition.y);
					if (chip is 0 or 1)
					{
						data.ResultObjects.Add(pickGameObject(data, i));
					}
				}
				else
				{
					data.ResultObjects.Add(pickGameObject(data, i));
				}
			}
		}

		/// <summary>
		/// With PopData, a fresh prop is picked for each copy; without it, the prop itself is
		/// cloned. Copies share the prop's parent, rotation and local scale.
		/// </summary>
		private GameObject pickGameObject(AutoStackData data, int index)
		{
			GameObject result = null;

			if (data.PopData != null)
			{
				data.PopData.PickProp();
				result = Instantiate(data.PopData.Prop, data.Prop.transform.parent);
			}
			else
			{
				result = Instantiate(data.Prop, data.Prop.transform.parent);
			}


			// Step 2 places the copy 8 units above the prop.
			result.transform.position = data.Prop.transform.position + new Vector3(0, 4f,0) * index;
			result.transform.rotation = data.Prop.transform.rotation;
			result.transform.localScale = data.Prop.transform.localScale;

			return result;
		}
	}

	public class AutoStackData
	{
		public List<GameObject> ResultObjects = new List<GameObject>();
		public TileTypes TileType;
		public PropData<GameObject> PopData;
		public GameObject Prop;
		public int StartLayerIndex;
		public Vector2Int StartPosition;
		public List<Layer> Layers;
	}
}

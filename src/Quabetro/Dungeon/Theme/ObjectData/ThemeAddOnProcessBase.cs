/*
 * Common base for theme add-on processes stored as ScriptableObject assets. It provides
 * ProcessOrder, the debug flags and Hierarchy, a no-op AddOnProcess for subclasses to override,
 * and an optional dump of the generator's map to "<asset name>.tmx".
 */
using System;
using Quabetro.Dungeon.Tiled;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
	public abstract class AddOnProcessData : ScriptableObject
	{
	}
	
	[Serializable]
	public abstract class ThemeAddOnProcessBase<T> : AddOnProcessData, IAddOnProcess<T>, IHierarchy
	{
		[field: SerializeField, Header("処理順")] public int ProcessOrder { get; set; } = 0;
		[SerializeField, Header("TMXのデバッグマップを作成する")] public bool DumpDebugMap = false;
		[SerializeField, Header("処理時間を表示する")] public bool ShowTimer = false;
		public int Hierarchy { get; set; }

		public virtual void AddOnProcess(T data)
		{
			
		}

		public void DumpDebugTmxMap(IDungeonGenerator data)
		{
			if (data == null)
			{
				return;
			}

			if (!DumpDebugMap)
			{
				return;
			}
			
			// Skipped when data is null or DumpDebugMap is off; the call passes an empty RectInt.
			data.Map.DumpToFile(name + ".tmx", new RectInt());
		}
	}
}

/*
 * Defines add-on lists for three stages of a theme process and the dispatch that runs them. Each
 * stage list holds Unity objects, and process hands the data to each entry that implements
 * IAddOnProcess for the exact data type, skipping the rest.
 */
using UnityEngine;
using System.Collections.Generic;
using NaughtyAttributes;


namespace Quabetro.Dungeon.Theme.ObjectData
{
	public interface IAddOn
	{
		public List<global::UnityEngine.Object> BeforeMainProcess { get; set; }
		public List<global::UnityEngine.Object> MainProcess { get; set; }
		public List<global::UnityEngine.Object> EndProcess { get; set; }
		public void Sort()
		{
			// Every entry must implement IAddOnProcessOrder and every list must be non-null;
			// otherwise the cast yields null and the comparison throws. Lower ProcessOrder values
			// come first.
			BeforeMainProcess.Sort((a, b) => (a as IAddOnProcessOrder).ProcessOrder.CompareTo((b as IAddOnProcessOrder).ProcessOrder));
            MainProcess.Sort((a, b) => (a as IAddOnProcessOrder).ProcessOrder.CompareTo((b as IAddOnProcessOrder).ProcessOrder));
            EndProcess.Sort((a, b) => (a as IAddOnProcessOrder).ProcessOrder.CompareTo((b as IAddOnProcessOrder).ProcessOrder));
        }
            
	}
	
	[System.Serializable]
	public struct AddOn:IAddOn
	{
		/// <summary>
		/// field: puts SerializeField on the backing fields so Unity serializes these
		/// auto-properties; ShowIf hides them in the inspector unless ShowAdvanceData is true.
		/// </summary>
		[field: SerializeField,Header("処理が始まる前の事前処理"),ReorderableList,ShowIf("ShowAdvanceData")] public List<Object>BeforeMainProcess { get; set; }
		[field: SerializeField, Header("メイン処理"), ReorderableList, ShowIf("ShowAdvanceData")] public List<Object> MainProcess { get; set; }

		[field: SerializeField, Header("処理が終わった後の追加処理"), ReorderableList, ShowIf("ShowAdvanceData")] public List<Object> EndProcess { get; set; }

	}

	public interface IThemeAddOnProcessData
	{
		public AddOn AddOnProcess { get; set; }
		public void AddOnBeforeProcess<T>(T data)		    => process(data,AddOnProcess.BeforeMainProcess);
		public void AddOnMainProcess<T>(T data)			    => process(data,AddOnProcess.MainProcess);
		public void AddOnEndProcess<T>(T data)				=> process(data,AddOnProcess.EndProcess);
		public void process<T>(T data, List<Object> processDatas)
		{
			// A stage with no list assigned does nothing.
			if (processDatas == null)
				return;
			foreach (Object o in processDatas)
			{
				// An entry built for another type argument is skipped, so a GameObject argument
				// only reaches IAddOnProcess<GameObject> handlers.
				var spawner = o as IAddOnProcess<T>;
				if (spawner == null)
					continue;
				
				spawner.AddOnProcess(data);
				
				// Receives null unless the data itself is an IDungeonGenerator.
				spawner.DumpDebugTmxMap(data as IDungeonGenerator);
			}
		}
	}
}

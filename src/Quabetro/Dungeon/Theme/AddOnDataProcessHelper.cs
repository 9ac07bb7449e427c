/*
 * Runs the objects assigned in the inspector against a piece of generation data. Each entry in
 * AddOnProcess is checked at runtime for implementing IAddOnProcess<T> for the data's type. A
 * matching entry gets AddOnProcess and then DumpDebugTmxMap called on it. The name-filtered
 * variant can remember the matched object for each name, so later calls skip the list scan.
 */
using System;
using System.Collections.Generic;
using Quabetro.Dungeon.Theme.ObjectData;
using UnityEngine;


namespace Quabetro.Dungeon.Theme
{
	/// <summary>
	/// 追加処理を実行する
	/// </summary>
	public class AddOnDataProcessHelper : MonoBehaviour
	{
		[SerializeField, NaughtyAttributes.Label("拡張処理")]
		public List<UnityEngine.Object> AddOnProcess = new List<UnityEngine.Object>();

		/// <summary>
		/// Keyed by process name, with a null name stored as the empty string. It is filled only by
		/// TryDoAddOnProcessWithNameFilter when useCache is true.
		/// </summary>
		private Dictionary<string, UnityEngine.Object> addOnProcessCache_ = new Dictionary<string, UnityEngine.Object>();

		/// <summary>
		/// 追加処理を実行する
		/// </summary>
		/// <param name="data">追加処理に食わせるパラメーター</param>
		/// <typeparam name="T">対応パラメーター</typeparam>
		public void TryDoAddOnProcess<T>(T data)
		{
			if(AddOnProcess == null) return;
			
			// Entries that don't implement IAddOnProcess<T> for this T are skipped without error.
			foreach (var process in AddOnProcess)
			{
				tryConvertObjectToAddOnProcess(data, process);
			}
		}
		
		/// <summary>
		/// 追加処理を実行する
		/// </summary>
		/// <param name="data">追加処理に食わせるパラメーター</param>
		/// <param name="processName">処理名</param>
		/// <param name="useCache">キャッシュを使うのか</param>
		/// <typeparam name="T">対応パラメーター</typeparam>
		public void TryDoAddOnProcessWithNameFilter<T>(T data, string processName, bool useCache = false)
		{
			if(AddOnProcess == null) return;
			UnityEngine.Object value;
			// A cache hit runs only the one cached object; a miss scans the whole list.
			if (useCache && addOnProcessCache_.TryGetValue(processName ?? string.Empty, out value))
			{
				tryConvertObjectToAddOnProcess(data, value);
			}
			else
			{
				foreach (var process in AddOnProcess)
				{
					// A null or empty processName turns the name filter off, so every entry of a
					// matching type runs.
					if(!string.IsNullOrEmpty(processName)
					   && process.name != processName) continue;
					
					if(!tryConvertObjectToAddOnProcess(data, process)) continue;

					// TryAdd keeps only the first match for a name. With two matching entries
					// named "X", the first call runs both, but later cached calls run only the
					// first.
					if(useCache) addOnProcessCache_.TryAdd(processName ?? string.Empty, process);
				}
			}
		}

		private bool tryConvertObjectToAddOnProcess<T>(T data, UnityEngine.Object process)
		{
			if (process is IAddOnProcess<T> addOnProcess)
			{
				addOnProcess.AddOnProcess(data);
				// The `as` cast gives null when T is not an IDungeonGenerator.
				addOnProcess.DumpDebugTmxMap(data as IDungeonGenerator);
				return true;
			}

			return false;
		}
	}
}

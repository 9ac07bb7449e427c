/*
 * Destroys game objects whose names match the configured entries and whose instance IDs were
 * recorded earlier, then switches itself off. An entry matches active objects only if it allows
 * them. Execute reactivates this object. With a wait count, LateUpdate re-records matching IDs on
 * each waiting frame and destroys one frame after the wait; with zero, it destroys at once against
 * the IDs left over from the previous run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectlDestroyer : MonoSingleton<ObjectlDestroyer>
{
	public static bool LogEnabled = false;

	[Serializable]
	private struct SamplingData
	{
		public bool isIncludingActive;
		public string name;
	}

	List<int> samplingData_ = new List<int>();

	[SerializeField] SamplingData[] SamplingNames;

	private bool isSave = false;

	int monitoringFrameCount_ = 0;

	void LateUpdate()
	{
		if (isSave && 0 < monitoringFrameCount_)
		{
			samplingData_ = new List<int>();
			// Rebuilt on every waiting frame, so the record reflects the last frame before the
			// count reaches zero.
			foreach (GameObject sceneObject in UnityEngine.Object.FindObjectsOfType<GameObject>(true))
			{
				foreach (SamplingData sampling in SamplingNames)
				{
					if (!sampling.isIncludingActive && sceneObject.activeSelf)
					{
						continue;
					}

					if (sceneObject.name == sampling.name)
					{
						samplingData_.Add(sceneObject.GetInstanceID());
						break;
					}
				}
			}

			samplingData_.Sort();
		}

		if (0 < monitoringFrameCount_)
		{
			monitoringFrameCount_--;
			return;
		}

		//動的に生成されたオブジェクトを取得
		SortedDictionary<int, GameObject> gameObjs = new SortedDictionary<int, GameObject>();
		foreach (GameObject sceneObject in UnityEngine.Object.FindObjectsOfType<GameObject>(true))
		{
			foreach (SamplingData sampling in SamplingNames)
			{
				if (!sampling.isIncludingActive && sceneObject.activeSelf)
				{
					continue;
				}
				if (sceneObject.name == sampling.name)
				{
					gameObjs.Add(sceneObject.GetInstanceID(), sceneObject);
					break;
				}
			}
		}

		//ゴミを削除
		List<int> nextData = new List<int>();
		// Merges two ascending ID lists, since gameObjs is sorted by key and samplingData_ was
		// sorted. Example: recorded [3, 7] and found {3, 5, 7} destroys 3 and 7 and keeps [5] as
		// the next record.
		int currentIndex = 0;
		foreach (KeyValuePair<int, GameObject> item in gameObjs)
		{
			while (true)
			{
				if (samplingData_.Count <= currentIndex)
				{
					nextData.Add(item.Key);
					break;
				}
				else if (samplingData_[currentIndex] < item.Key)
				{
					currentIndex++;
				}
				else if (samplingData_[currentIndex] > item.Key)
				{
					nextData.Add(item.Key);
					break;
				}
				else//サンプリングデータと一致したら
				{
					Destroy(item.Value);
					currentIndex++;
					break;
				}
			}
		}

		if (LogEnabled)
			Debug.Log($"Sampling Count:{samplingData_.Count} -> {nextData.Count}");

		// Surviving IDs are added in ascending order, so this stays sorted for a later run started
		// with zero wait.
		samplingData_ = nextData;

		gameObject.SetActive(false);
	}

	public void Execute(int waitFrameCount = 0)
	{
		isSave = (waitFrameCount <= 0) ? false : true;
		monitoringFrameCount_ = waitFrameCount;

		gameObject.SetActive(true);
	}
}

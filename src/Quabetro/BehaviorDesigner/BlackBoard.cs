/*
 * Holds per-figure state that behavior tasks read and write. It covers tactics commands, patrol
 * data, movement flags, spawn pose, per-tag event timers with their start frames, and dropped part
 * transforms looked up by key. TargetConvertor turns an inspector string into FigureAi.TargetType
 * once and then reuses the result.
 */
using System.Collections.Generic;
using Quabetro.Ai;
using Game;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
	public class BlackBoard
	{
		public Tactics Tactics { get; } = new();
		public string BehaviorType { get; set; } = "";
		public Nerve.MutexTypes Mutex { get; set; }
		public PatrolWay PatrolPoints { get; set; }
		public string PatrolWayName { get; set; } = "";

		/// <summary>
		/// Starts at -1, below any valid index.
		/// </summary>
		public int LeastFoundWayPointIndex { get; set; } = -1;

		public Vector3 LeastFollowPosition { get; set; } = Vector3.zero;

		public int FixedPathIndex { get; set; } = 0;

		public Dictionary<string, int> ProcessCountDic = new();

		public Timer<string> Timer = new();
		public Dictionary<string, int> StartFrame = new();

		/// <summary>
		/// Keyed by the Key string that ApproachAction uses to find a dropped part.
		/// </summary>
		public Dictionary<string, Transform> DropParts = new();

		/// <summary>
		/// Sets the tag's timer and records the current frame as its start. A repeated tag
		/// overwrites the earlier start frame.
		/// </summary>
		public void SetFrameForReceivedEvent(string tag, int count)
		{
			Timer.SetFrame(tag, count);
			if (!StartFrame.ContainsKey(tag))
			{
				StartFrame.Add(tag, Time.frameCount);
			}
			else
			{
				StartFrame[tag] = Time.frameCount;
			}
		}

		public Vector3 SpawnPosition { get; set; }
		public string DefaultIdleAnimation { get; set; }
		public Quaternion SpawnRotation { get; set; }
		public bool IsExecutingSkill { get; set; }
		public bool IsAbortDefenderActive { get; set; }
		public bool IsTargetInChangeableMoving { get; set; }
		public bool IsCounterTriggerable { get; set; }
		public Directions BeHitDirection { get; set; }
		public bool IsMoving { get; set; }

		/// <summary>
		/// 対象型を文字列から変換する
		/// </summary>
		public struct TargetConvertor
		{
			/// <summary>
			/// After the first parse, later calls return the cached value and ignore their
			/// argument, so one instance must serve a single setting. Because this is a struct,
			/// each copy keeps its own cache.
			/// </summary>
			private bool isConverted_;
			private FigureAi.TargetType convertedTargetType;

			public FigureAi.TargetType GetTargetType(string inspectorSetting)
			{
				if (!isConverted_)
				{
					var enumType = typeof(FigureAi.TargetType);
					// Enum.Parse throws when the string names no TargetType member.
					convertedTargetType = (FigureAi.TargetType) System.Enum.Parse(enumType, inspectorSetting);
					isConverted_ = true;
				}

				return convertedTargetType;
			}
		}
	}
}

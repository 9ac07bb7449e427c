/*
 * A state machine that turns child figure markers into map objects one per update once
 * GenerateObjects is called. The start state gathers markers, inactive ones included, in an order
 * shuffled by the map seed. The generate state dequeues one marker per update and either generates
 * it or clears its dummy, until the queue empties and the state becomes End.
 */
using static Quabetro.Middleware.GameMaster;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Profiling;

public class MapObjectGenerator : StateMachine<MapObjectGenerator.Status>, IMapObjectGenerator
{
	public static bool EnabledEditMode = false;

	readonly Queue<IReadOnlyFigureMarker> markers_ = new Queue<IReadOnlyFigureMarker>();

	public enum Status
	{
		Idle,
		GenerateStart,
		Generate,
		End,
	}

	protected override void onUpdate(Status status)
	{
		Profiler.BeginSample("name");
		// While edit mode is on every state is frozen, and the profiler sample is still closed
		// before returning.
		if (EnabledEditMode)
		{
			Profiler.EndSample();
			return;
		}

		switch (status)
		{
			case Status.GenerateStart:
				var markers = GetComponentsInChildren<IReadOnlyFigureMarker>(true).Shuffle(ReadField.Map.Seed);
				// The player marker is queued first, when one exists.
				var player = markers.FirstOrDefault(v => v.IsPlayer);
				if (player != null)
				{
					markers_.Enqueue(player);
				}
				// Only the first player and first boss marker in the shuffled order are queued,
				// since the loop below skips every flagged marker.
				var boss = markers.FirstOrDefault(v => v.IsBoss);
				if (boss != null)
				{
					markers_.Enqueue(boss);
				}
				foreach (var marker in markers.Where(v => !v.IsPlayer && !v.IsBoss))
				{
					markers_.Enqueue(marker);
				}
				setMode(Status.Generate);
				break;
			case Status.Generate:
				if (markers_.TryDequeue(out var next))
				{
					if (next.GenerateOnCreatedMap)
					{
						next.Generate();
					}
					else
					{
						next.ClearDummy();
					}
				}
				else
				{
					setMode(Status.End);
				}
				break;
		}
		Profiler.EndSample();
	}

	public void GenerateObjects()
	{
		setMode(Status.GenerateStart);
	}
}

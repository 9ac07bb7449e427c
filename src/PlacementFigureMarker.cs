/*
 * Marks where a figure is placed on the map and is queued by the generator as a non-boss marker.
 * Its Generate call sends a create-figure command carrying the player flag, party index, behavior
 * type, world position and local rotation to the game board, then destroys the marker.
 */
using Command;
using static Quabetro.Middleware.GameMaster;
using UnityEngine;

public class PlacementFigureMarker : MonoBehaviourEx, IReadOnlyFigureMarker
{
	public bool IsPlayer;
	public int PartyIndex;
	public string BehaviorType;
	bool IReadOnlyFigureMarker.IsPlayer => IsPlayer;
	bool IReadOnlyFigureMarker.IsBoss => false;
	public bool GenerateOnCreatedMap = true;
	bool IReadOnlyFigureMarker.GenerateOnCreatedMap => GenerateOnCreatedMap;

	public void Generate()
	{
		var command = new CreateFigureCommand()
		{
			IsPlayer = IsPlayer,
			PartyIndex = PartyIndex,
			BehaviorType = BehaviorType,
		};
		QuabetroUtil.Convert(command.Position, transform.position);
		QuabetroUtil.Convert(command.Rotation, transform.localEulerAngles);
		GameBoard.CreateFigure(command);
		gameObject.Destroy(0f);
	}

	public void ClearDummy()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
	}
}

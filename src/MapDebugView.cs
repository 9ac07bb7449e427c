using Quabetro.Middleware;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;

public class MapDebugView : StateMachine<MapDebugView.Status>
{
	public enum Status
	{
		None,
		Initialize,
		Main,
		Reload,
	}

	[SerializeField]
	TMP_Dropdown dropdown_;

	int mapId_;

	protected void Awake()
	{
		// The dropdown of maps is set up each time the board creates the map.
		GameMaster.GameBoard.OnCreateMap.Subscribe(Activate).AddTo(this);
	}

	// The dropdown lists the map templates in order, so its index picks the template (map ids are not indices).
	int selectedMapId => Game.G.MapTemplates[dropdown_.value].Id;

	public void Activate(Command.CreateMapResponse res)
	{
		setMode(Status.Initialize);
	}

	protected override void onUpdate(Status status)
	{
		switch (status)
		{
			case Status.None: processNone(); break;
			// Initialize runs once and moves straight to Main in the same update.
			case Status.Initialize: processInitialize(); setMode(Status.Main); break;
			case Status.Main: processMain(); break;
			case Status.Reload: processReload(); break;
		}
	}

	void processNone()
	{
		dropdown_.gameObject.SetActiveEx(false);
	}

	void processInitialize()
	{
		dropdown_.ClearOptions();
		dropdown_.AddOptions(Game.G.MapTemplates.Select(v => new TMP_Dropdown.OptionData() { text = v.Name }).ToList());
		var template = Game.G.MapTemplates.FirstOrDefault(v => v.Id == GameMaster.ReadField.Map.TemplateId);

		// If no template matches the current prefab, IndexOf returns -1.
		dropdown_.value = Game.G.MapTemplates.IndexOf(template);
		mapId_ = selectedMapId;

		dropdown_.gameObject.SetActiveEx(true);
	}

	void processMain()
	{
		// A change of selection in the dropdown triggers one reload, after which the view goes
		// back to None and hides.
		if (mapId_ != selectedMapId)
		{
			mapId_ = selectedMapId;
			setMode(Status.Reload);
		}
	}

	void processReload()
	{
        GameManager.LoadMap(mapId_);
		setMode(Status.None);
	}
}

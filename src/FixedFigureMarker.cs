/*
 * A scene marker that creates one figure from fixed Inspector values and then removes itself.
 * Generate builds a fresh CreateFigureCommand on each call and sends it through
 * GameMaster.GameBoard.Execute. It then destroys its own GameObject, so only an active marker
 * produces a figure, and only once.
 */
using Command;
using Game;
using Quabetro.Middleware;
using UnityEngine;

public class FixedFigureMarker : MonoBehaviour, IReadOnlyFigureMarker
{
    public int FloorSectionId;
    public int FigureTemplateId;
    public bool IsBoss;
    public int PartyId;
    public string PatrolWayName;

    public FigureRegionType RegionType = FigureRegionType.NoneFigureRegionType;
    public bool GenerateOnCreatedMap = true;

    bool IReadOnlyFigureMarker.IsPlayer => false;

    bool IReadOnlyFigureMarker.IsBoss => IsBoss;

    bool IReadOnlyFigureMarker.GenerateOnCreatedMap => GenerateOnCreatedMap;

    public void Generate()
    {
        // activeSelf checks only this object's own flag, not its parents'.
        if (!gameObject.activeSelf)
        {
            return;
        }

        var cmd = new CreateFigureCommand()
        {
            FigureTemplateId = FigureTemplateId,
            GroupId = PartyId,
            RegionType = RegionType,
            AdditionalFigureType = IsBoss ? FigureType.Boss : FigureType.NoneFigureType,
            PatrolWayName = PatrolWayName,
        };
        
        QuabetroUtil.Convert(cmd.Position, transform.position);
        QuabetroUtil.Convert(cmd.Rotation, transform.localEulerAngles);

        // A positive PlayerFigureTemplateId replaces the marker's template. For example, 5 sends
        // 5, while 0 keeps FigureTemplateId.
        if (GameManager.PlayerFigureTemplateId > 0)
        {
            cmd.FigureTemplateId = GameManager.PlayerFigureTemplateId;
        }
        
        GameMaster.GameBoard.Execute(cmd);
        // Destroying the marker afterwards keeps a second Generate from creating another figure.
        Destroy(gameObject);
    }

    public void ClearDummy()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }
}

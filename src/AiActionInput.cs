/// <summary>
/// Forwards cut-in requests to the game master and skill use to the figure's view model.
/// </summary>
public class AiActionInput : FigureCommandResponseHandler
{
    public void SendCutinEvent(string cutinId, bool isFigureCutin = true)
    {
        // Passing false for isFigureCutin sends figure id 0 instead of this figure's id.
        Quabetro.Middleware.GameMaster.Instance.ShowCutin(cutinId, isFigureCutin ? figureData_.Id : 0);
    }

    public void UseActionSkill(string actionSkillId, Game.Directions direction = Game.Directions.Center, bool forceAction = false)
    {
        figureViewModel_.Action(actionSkillId, forceAction);
    }

    /// <summary>
    /// Same as UseActionSkill with forceAction set to true.
    /// </summary>
    public void UseActionSkillByForce(string actionSkillId, Game.Directions direction = Game.Directions.Center)
    {
        UseActionSkill(actionSkillId, direction, true);
    }
}

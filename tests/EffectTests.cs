using System.Linq;
using Quabetro.Middleware;
using UnityEngine;
using Xunit;

// The effects job (jobs.md M1), driven from the home map the way the program reaches it.
[Collection("Engine")]
public class EffectTests
{
    static GameObject trail() => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name.StartsWith("SlashTrail"));

    // M1: the player's slash (an Effect skill event) has the figure's effect creator load its preset's effect prefab
    // ("EffectPrefab/SlashTrail") and show it where the player stands, and its painter add the material "EffectGlow" to the
    // figure's meshes; the RemoveEffect and RemoveMat events take both away.
    [Fact]
    public void SlashShowsItsTrailEffect()
    {
        Play.Home();
        var player = GameMaster.ReadField.Player;
        var figure = Object.FindObjectOfType<GameBoard>().GetFigure(player.Id).Transform;
        var body = figure.Find("Body").GetComponent<MeshRenderer>();
        bool glows() => body.sharedMaterials.Any(m => m && m.name.StartsWith("EffectGlow"));
        GameMaster.GameDebug.FigureViewModels[player.Id].Action("EffectSlash");
        Assert.True(Play.Until(() => trail() != null && glows(), 10));
        var effect = trail();
        Assert.True(effect.activeSelf);
        Assert.Equal(figure.position, effect.transform.position);
        Assert.True(Play.Until(() => !effect, 30));
        Assert.True(Play.Until(() => !glows(), 5));
    }
}

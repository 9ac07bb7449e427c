using System;
using Cysharp.Threading.Tasks;
using Game;
using Quabetro.Middleware;
using Quabetro.ShaderBase;
using UnityEngine;
using Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem;

public static partial class AppUtil
{
    /// <summary>
    /// The figure of an object tagged "Figure" (the component on it or on a parent).
    /// </summary>
    public static bool TryGetFigureByFigureTag(this GameObject g, out IReadOnlyFigure figure)
    {
        figure = g != null && g.CompareTag(LayerTagPack.FIGURE_TAG) ? g.GetComponentInParent<IReadOnlyFigure>() : null;
        return figure != null;
    }

    /// <summary>
    /// Whether the object belongs to a figure (the component on it or on a parent), as its body's hurt boxes do.
    /// </summary>
    public static bool IsFigure(this GameObject g) => g != null && g.GetComponentInParent<IReadOnlyFigure>() != null;

    /// <summary>
    /// Id of the figure the object belongs to, UniqueId.DEFAULT_VALUE when it belongs to none.
    /// </summary>
    public static int GetFigureId(this GameObject g)
    {
        var figure = g != null ? g.GetComponentInParent<IReadOnlyFigure>() : null;
        return figure?.FigureId ?? UniqueId.DEFAULT_VALUE;
    }

    public static int GetId(this GameObject g) => g.GetFigureId();

    public static int GetId(this Component c) => c != null ? c.gameObject.GetFigureId() : UniqueId.DEFAULT_VALUE;

    public static bool HasHurtBox(this Component c) => FigureHurtBox.HasHurtBox(c);

    /// <summary>
    /// The point others look at on this object: its BeenLookedPoint if it has one, else itself.
    /// </summary>
    public static Transform GetBeenSeenTransform(Transform t)
        => t != null && t.TryGetComponent<BeenLookedPoint>(out var p) ? p.GetBeenLookedTransform() : t;

    /// <summary>
    /// Until the object is destroyed, every intervalMs: active while the player is within
    /// PlayerConfig.FigureObjectActiveDistanceFromPlayer, inactive further away when canDeactivate
    /// (null: always) allows it. Objects inside fog of war are left to the fog unless
    /// skipCheckFogOfWar.
    /// </summary>
    public static async UniTask UpdateActiveByPlayerBased(GameObject g, Func<bool> canDeactivate, int intervalMs, bool skipCheckFogOfWar)
    {
        var distance = G.PlayerConfig.FigureObjectActiveDistanceFromPlayer;
        if (g == null || distance <= 0f) return;
        var token = g.GetCancellationTokenOnDestroy();
        while (g != null && !token.IsCancellationRequested)
        {
            var player = GameMaster.ReadField?.Player;
            var inFog = !skipCheckFogOfWar && g.TryGetComponent<IFogOfWarInfo>(out var fog) && fog.IsInFogOfWar;
            if (player != null && !inFog)
            {
                var near = Vector3.Distance(g.transform.position, player.Position.ToUnity()) < distance;
                if (near) g.SetActiveEx(true);
                else if (canDeactivate?.Invoke() ?? true) g.SetActiveEx(false);
            }
            if (await UniTask.Delay(intervalMs, false, PlayerLoopTiming.Update, token).SuppressCancellationThrow()) return;
        }
    }
}

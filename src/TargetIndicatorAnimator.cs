/*
 * Animates one target indicator. Initialize subscribes to death and revive responses for a single
 * figure id and plays the Dead or Revive clip. SetSprite swaps the status icon from a sprite
 * atlas.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UniRx;
using Quabetro.Middleware;
using Cysharp.Threading.Tasks;
using Command;

public class TargetIndicatorAnimator : MonoBehaviourEx
{
    [SerializeField]
    private UIPlayableEx animator_;

    [SerializeField]
    private UnityEngine.UI.Image statusIcon;

    [SerializeField]
    private SpriteAtlas spriteAtlas_;

    private async UniTaskVoid doOnDead()
    {
        await animator_.PlayAsync("Dead", true);
    }

    public void SetSprite(string spriteName)
    {
        // A null or empty name clears the icon instead of looking it up.
        if (spriteName.IsNullOrEmpty())
        {
            statusIcon.sprite = null;
            return;
        }

        var sprite = spriteAtlas_.GetSpriteByCache(spriteName);
        statusIcon.sprite = sprite;
    }

    private async UniTaskVoid doOnRevive()
    {
        await animator_.PlayAsync("Revive", true);
    }
    
    public void Initialize(int figureId)
    {
        // The Stack command type is set before any clip can be requested.
        animator_.CommandType = UIPlayableEx.CommandTypes.Stack;
        
        // Responses are filtered to this figure, and AddTo(gameObject) ends the subscriptions with
        // the indicator's object. Each call to Initialize adds another pair of subscriptions.
        GameMaster.FigureAll.OnRevive
            .Where(v => v.FigureId.Equals(figureId))
            .Subscribe(onRevive)
            .AddTo(gameObject);
        
        GameMaster.FigureAll.OnDeath
            .Where(v => v.FigureId.Equals(figureId))
            .Subscribe(onDead)
            .AddTo(gameObject);
    }

    private void onDead(DeathResponse res)
    {
        // Forget runs the clip without waiting, so the response handler returns at once.
        doOnDead().Forget();
    }

    private void onRevive(ReviveResponse res)
    {
        doOnRevive().Forget();
    }
}

/*
 * Subscribes in Awake to GameMaster's ambient event notices for this object's lifetime and routes
 * each one to a virtual handler. The base class takes no action for any event type, so subclasses
 * override the handler to react.
 */
using UniRx;
using UnityEngine;

using Quabetro.Middleware;

/// <summary>
/// 環境演出の基底クラス
/// </summary>
public class BaseAmbientEvent : MonoBehaviour
{
    public void Awake()
    {
        GameMaster.Instance.OnAmbientEventNotice
            .Subscribe(onAmbientEventNotice)
            .AddTo(gameObject);
    }

    /// <summary>
    /// Each listed case only breaks, so an override does not need to call this.
    /// </summary>
    public virtual void onAmbientEventNotice(AmbientEventType eventType)
	{
        switch (eventType)
        {
            // --- ボスとの戦闘開始時
            case AmbientEventType.OnStartInfightBoss:   break;

            // --- ボスを倒したとき
            case AmbientEventType.OnDeathBoss:          break;

            // --- ボスとの戦闘終了時
            case AmbientEventType.OnEndInfightBoss:     break;
            
            // --- エリート種との戦闘開始時
            case AmbientEventType.OnStartInfightElite:  break;

            // --- エリート種を倒したとき
            case AmbientEventType.OnDeathElite:         break;

            default: break;
        }
    }
}

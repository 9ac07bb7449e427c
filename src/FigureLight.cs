/*
 * Switches which of two character light objects is active in response to ambient events from the
 * game master: the boss-room light while a boss fight runs, the dungeon light after it.
 */
using Quabetro.Middleware;
using UniRx;
using UnityEngine;

/// <summary>
/// キャラライトの挙動
/// </summary>
public class FigureLight : FigureCommandResponseHandler
{
    /// <summary>
    /// ダンジョンキャラライト
    /// </summary>
    public GameObject DungeonCharaLight_;

    /// <summary>
    /// ボスでのキャラライト
    /// </summary>
    public GameObject BossRoomCharaLight_;

    protected override void afterInit() {}

    public override void SetupSubscribe()
    {
        // The subscription is disposed together with this game object.
        GameMaster.Instance.OnAmbientEventNotice
            .Subscribe(onAmbientEventNotice).AddTo(gameObject);
    }

    /// <summary>
    /// 雰囲気イベントが来た時
    /// </summary>
    /// <param name="type"></param>
    private void onAmbientEventNotice(AmbientEventType type)
    {
        switch(type)
        {
            case AmbientEventType.OnStartInfightBoss:
                DungeonCharaLight_.SetActive(false);
                BossRoomCharaLight_.SetActive(true);
                break;

            // Both the end of the boss fight and the boss's death bring back the dungeon light;
            // other event types change nothing.
            case AmbientEventType.OnEndInfightBoss:
            case AmbientEventType.OnDeathBoss:
                DungeonCharaLight_.SetActive(true);
                BossRoomCharaLight_.SetActive(false);
                break;
        }
    }
}

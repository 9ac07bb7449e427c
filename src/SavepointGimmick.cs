/*
 * An interaction gimmick that, unless its gimmick data is already marked used, sets the respawn
 * point to the acting figure's position as a Faucet point and shows a discovery message.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using UnityEngine;

public class SavepointGimmick : BaseGimmick
{
    protected override void initByAwake()
    {
    }

    protected override UniTask onAct(IReadOnlyFigure figure)
    {
        if (gimmickData_.Used)
        {
            return UniTask.CompletedTask;
        }

        GameMaster.Instance.UpdateRespawnPoint(figure.Transform.position.ToQuabetro(), Game.RespawnPointInfo.Types.PointType.Faucet);
        GameManager.Ui.CommonMessage("新しい拠点を発見しました", 3);
        
        return UniTask.CompletedTask;
    }
}

/*
 * When a figure acts on the stairs, this plays a sound and sends the player to the next stage, or
 * opens an end screen when NextStageId is zero. The fade-in is not awaited; a 15-frame delay lets
 * it draw before the floor changes.
 */
using UnityEngine;

using Quabetro.Middleware;
using Master;

using Game;

using ch.sycoforge.Decal;
using Cysharp.Threading.Tasks;
using Quabetro.Scenario;


public class StairGimmick : BaseGimmick
{
    /// <summary>
    /// 階段を降りるメッセージ描画時間.
    /// </summary>
    private float messageDisplaySecond_ = 2.0f;

    /// <summary>
    /// Start前に呼ばれる初期化処理.
    /// </summary>
    protected override void initByAwake()
	{
	}

	/// <summary>
	/// アクション処理.
	/// </summary>
	/// <param name="figure">起動したフィギュア.</param>
	protected override async UniTask onAct(IReadOnlyFigure figure)
	{
		MonoSingleton<AudioSystem>.Instance.PlayGameUI("196_Stair");

		//次の指定ステージがあるなら降りる.
		if ( GameMaster.ReadField.Map.CurrentStage.NextStageId != 0 )
		{
			GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeIn, Color.black, 0.16f).Forget();
			//フェードの描画を優先する.
			await UniTask.DelayFrame(15);

			GameManager.GoToNextFloor(1);
		}
		else
		{
			// 終了ウィンドウを開く
			GameManager.Ui.OpenScreenOverlay("ToBeContinue");
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

using Quabetro.Middleware;
using Quabetro.Protocol;

using Game;

using Cysharp.Threading.Tasks;
using DG.Tweening;

using Quabetro.Scenario;
using NaughtyAttributes;

/// <summary>
/// 話しかけギミック.
/// </summary>
public class TalkGimmick : BaseGimmick, IActor
{
	#region Actor関連

	Master.ActorInfo IActor.Info => actorInfo_;

	void IActor.EnableTalk() => interactionEntity_.EnableInteraction();

	void IActor.DisableTalk() => interactionEntity_.DisableInteraction();

	Transform IActor.Transform => transform;

	LookAtSystemMediator IActor.LookAtSystemMediator => GetComponentInChildren<LookAtSystemMediator>();

	#endregion Actor関連


	private Master.ActorInfo actorInfo_ = null;

	/// <summary>
	/// Start前に呼ばれる初期化処理.
	/// </summary>
	protected override void initByAwake()
	{
	}

	/// <summary>
	/// 役者情報.
	/// </summary>
	/// <value>The actor information.</value>
	public void SetActorInfo(string actorKey)
    {
        // Skips outside play mode so that setting it in the editor registers nothing globally.
        if (!Application.isPlaying)
        {
            return;
        }

        var actorInfo = Game.G.FindActorInfoByActorKey(actorKey);
        actorInfo_ = actorInfo;

		//NPC でも LookAt を機能させる
		GameMaster.ActorAll.Register(this);

		Debug.Log($"[{GetType()}] 役者情報設定 {gameObject.name} → \"{actorInfo.LogHeader}\"");
	}

	/// <summary>
	/// アクション処理.
	/// </summary>
	/// <param name="figure">起動したフィギュア.</param>
	protected override async UniTask onAct(IReadOnlyFigure figure)
	{
		// This actor becomes the talk partner the party looks at.
		GameManager.Ui.ScenarioPlayer.SetupLookAt(transform, ((IActor)this).LookAtSystemMediator);
		GameManager.Ui.ScenarioPlayer.BodyLookAt(ScenarioCommandManager.ActorTypes.PartyAll, ScenarioCommandManager.ActorTypes.Partner);
		GameManager.Ui.ScenarioPlayer.FaceLookAt(ScenarioCommandManager.ActorTypes.PartyAll, ScenarioCommandManager.ActorTypes.Partner);

		// The actor's scenario plays; ScenarioPlayer clears the face targets when it ends.
		await GameManager.Ui.ScenarioPlayer.Play(actorInfo_.OverwriteScenario, cmd => Home.Narrative.Execute(cmd));

		// 調べた段階の説明書は透明のオブジェクトになってたのを戻す
		if(actorInfo_.ActorKey == "HY")
		{
			GameObject.Find("e19_fld_Chr_HY").transform.Find("e22_mdl_NpcHyPaper").gameObject.SetActive(true);;
		}
	}
}

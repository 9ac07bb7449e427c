using System.Collections.Generic;
using UnityEngine;

using Quabetro.Middleware;
using Quabetro.Protocol;

using Game;

using Cysharp.Threading.Tasks;
using DG.Tweening;

using Quabetro.Scenario;
using Menu.Scenario;
using NaughtyAttributes;
using PlayableCharacter;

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
		//注視制御を登録.
		var lookAtList = new List<IReadOnlyFigure>()
		{
			figure,
		};

		GameMaster.Character.Partner.LookAt.AddTargetFigure(lookAtList);

		GameMaster.Character.Npc.Forward.LookAt(actorInfo_.ActorKey, figure.Transform.position.ToMath().ToQuabetro());

		//NEW: フィールドNPCの向きは顔のLookAtに注視させる.
		LookAtSystemMediator lookAtSystemMediator = null;

		// Finds the field NPC with the same actor key to get its head LookAt target; if several
		// match, the last one wins.
		foreach ( Figure v in GameMaster.ReadField.Character.Npc.AllFigure )
		{
			Master.ActorInfo npcActorInfo = G.FindActorInfoByFigureId( v.Id );

			// A figure with no actor info cannot match and is skipped.
			if ( npcActorInfo == null )
			{
				continue;
			}

			if ( actorInfo_.ActorKey == npcActorInfo.ActorKey )
			{
				lookAtSystemMediator = v.GameObj.Keeper.Get<GimmickRoot>().GetComponentInLumpedPrefab<LookAtSystemMediator>();
			}
		}
		
		
		
		if ( lookAtSystemMediator == null )
		{
			// This only logs; the null mediator is still used on the next line.
			Debug.LogError( "NPC" );
		}
		
		GameMaster.Character.Partner.LookAt.AddTargetGameObj( lookAtSystemMediator.gameObject );

		//フィギュアの通信を止める.
		GameMaster.ReadField.Character.Player.Figure.Motion.SetMotion(Command.SetMotionRequest.Types.ChangeType.Stop);
		GameMaster.ReadField.Character.Partner.Figure.Motion.SetMotion(Command.SetMotionRequest.Types.ChangeType.Stop);

		// The sit-down value is upper-cased here because it is used both as the scenario key and
		// as an enum name below.
		var accessKey = G.TB.Script.ActorScenario.GetSystemVariableValue( actorInfo_.ActorKey,  kFORK_ACTOR_KEY_SIT_DOWN ).ToUpper();

		//プレイヤーDMPフォーク用に指定アクターキーを保持しておく.
		PlayerFigure.FigureUtil.ForkActorKey = actorInfo_.ActorKey;
		GlobalFlag.IS_DIRECTION = false;

		//シナリオを挿入する.
        ScenarioPlayer.CreateTalkOnly(actorInfo_.ActorKey, accessKey);

		// 話しかけシナリオ前にやりたいエモーションアクションがある場合の処理
		string animeForAnytime = G.TB.Script.ActorScenario.GetSystemVariableValue( actorInfo_.ActorKey,  kBEHAVIOR_EMOTION_TYPE_11 ).ToUpper();

		// A value other than NONE that is not blank is an emotion to play before talking, with the
		// party facing the partner first.
		if( animeForAnytime != "NONE" && animeForAnytime.SafeTrim() != "" )
		{
			GameManager.Ui.ScenarioPlayer.BodyLookAt(ScenarioCommandManager.ActorTypes.PartyAll, ScenarioCommandManager.ActorTypes.Partner);
			GameManager.Ui.ScenarioPlayer.FaceLookAt(ScenarioCommandManager.ActorTypes.PartyAll, ScenarioCommandManager.ActorTypes.Partner);

			GameMaster.ReadField.Character.Player.Figure.Animation.PlayEmotionNoPartnerFacing( animeForAnytime, 0.25f);
		}
		else if(animeForAnytime == "NONE")
		{
			NarrativeCmdCode cmd = NarrativeCmdCode.NONE;

			// Enum.Parse throws when the key matches no SIT_DOWN_ACTION_TYPE name; a name with no
			// case here leaves cmd at NONE.
			switch ((ActorScenarioExpression.SIT_DOWN_ACTION_TYPE)System.Enum.Parse(typeof(ActorScenarioExpression.SIT_DOWN_ACTION_TYPE), accessKey))
			{
				case ActorScenarioExpression.SIT_DOWN_ACTION_TYPE.SIT_DOWN_ACTION_TYPE_NEAR:
				cmd = NarrativeCmdCode.ACTION_AFRJ007_2;
				break;

				case ActorScenarioExpression.SIT_DOWN_ACTION_TYPE.SIT_DOWN_ACTION_TYPE_STAND:
				cmd = NarrativeCmdCode.ACTION_AFRJ007;
				break;

				case ActorScenarioExpression.SIT_DOWN_ACTION_TYPE.SIT_DOWN_ACTION_TYPE_SIT:
				cmd = NarrativeCmdCode.ACTION_AFRJ007_1;
				break;

				default:
				break;
			}

			//直立歩行に戻す.
			Home.Narrative.Execute(cmd);
		}
		else
		{
			//プレイヤーを動かす
			Home.Narrative.Execute(NarrativeCmdCode.ACTION_AFRJ011);
		}

		//注視制御を解除.
		GameMaster.Character.Partner.LookAt.RemoveTargetFigure(lookAtList);
		// The removal goes through ReadField while the add went through GameMaster.Character; both
		// are meant to reach the same partner LookAt.
		GameMaster.ReadField.Character.Partner.LookAt.RemoveTargetGameObj( lookAtSystemMediator.gameObject );

		//フィギュアの通信を戻す.
		GameMaster.ReadField.Character.Player.Figure.Motion.SetMotion(Command.SetMotionRequest.Types.ChangeType.Rely);
		GameMaster.ReadField.Character.Partner.Figure.Motion.SetMotion(Command.SetMotionRequest.Types.ChangeType.Rely);

		GraduallyFigures();

		// 調べた段階の説明書は透明のオブジェクトになってたのを戻す
		if(actorInfo_.ActorKey == "HY")
		{
			GameObject.Find("e19_fld_Chr_HY").transform.Find("e22_mdl_NpcHyPaper").gameObject.SetActive(true);;
		}
	}
}

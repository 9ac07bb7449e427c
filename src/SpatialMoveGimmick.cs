/*
 * Moves a figure from a stand point to a destination transform by ladder up, ladder down or
 * jump-off, combining per-frame translation, animations and a black screen fade. onAct freezes the
 * figure's rigidbody, places and orients it, starts figureMove without awaiting it, and polls
 * until that loop sets canFadeIn_. It then clears isMove_ to stop the loop, teleports the figure
 * to warpPosition_ behind the fade, moves the camera and runs fadeOutAction. The two methods share
 * the canFadeIn_, isMove_ and isFall_ flags, which onAct resets at its end so the gimmick can be
 * used again, and initByStart must run first to resolve warpPosition_.
 */
using UnityEngine;
using Quabetro.Middleware;
using Quabetro.Protocol;
using Quabetro.Scenario;

using CharacterSystem;
using NaughtyAttributes;
using Cysharp.Threading.Tasks;

/// <summary>
/// ワープギミック.
/// </summary>
public class SpatialMoveGimmick : BaseGimmick, ITargetTransForm
{
	/// <summary>
	/// 移動の種類.
	/// </summary>
	public enum MoveType
	{
		/// <summary>
		/// はしご（上への移動）
		/// </summary>
		LadderUp,
		/// <summary>
		/// はしご（下への移動）
		/// </summary>
		LadderDown,
		/// <summary>
		/// 飛び降り
		/// </summary>
		JumpOff,
	}
	
	/// <summary>
	/// 立ち位置.
	/// </summary>
	[Label("立ち位置")]
	public Transform StandPosition;
	/// <summary>
	/// ワープを始める位置.
	/// </summary>
	[Label("ワープを始める位置")]
	public Transform WarpStartingPosition;
	/// <summary>
	/// 落下する位置.
	/// </summary>
	[ShowIf("IsJumpOff")]
	[Label("落下する位置")]
	public Transform FallPosition;
	
	/// <summary>
	/// 移動先.
	/// </summary>
	[Label("移動先")]
	[SerializeField]
	private Transform target_;
	/// <summary>
	/// 移動先.
	/// </summary>
	public Transform Target
	{
		get => target_;
		set => target_ = value;
	}

	/// <summary>
	/// The explicit interface property reads and writes the same target_ field as Target.
	/// </summary>
	Transform ITargetTransForm.Target
	{
		get => target_;
		set => target_ = value;
	}

	/// <summary>
	/// 移動速度.
	/// </summary>
	[Label("移動速度")]
	public float MoveSpeed = 1.5f;
	/// <summary>
	/// 落下速度.
	/// </summary>
	[ShowIf("IsJumpOff")]
	[Label("落下速度")]
	public float FallSpeed = 9.81f;
	/// <summary>
	/// 移動手段.
	/// </summary>
	[Label("移動手段")]
	public MoveType MoveMeans;

	/// <summary>
	/// 開始のアニメーション名.
	/// </summary>
	[Label("開始のアニメーション名")]
	public string StartAnimationName;
	/// <summary>
	/// 移動のアニメーション名.
	/// </summary>
	[Label("移動のアニメーション名")]
	public string MoveAnimationName;
	/// <summary>
	/// 膝立ちアニメーション名.
	/// </summary>
	[ShowIf("IsJumpOff")]
	[Label("膝立ちアニメーション名")]
	public string KneelingAnimationName;
	/// <summary>
	/// 終了のアニメーション名.
	/// </summary>
	[Label("終了のアニメーション名")]
	public string EndAnimationName;
	/// <summary>
	/// フェードインを開始する正規化された距離.
	/// </summary>
	[Label("フェードインを開始する正規化された距離")]
	public float FadeInStartDictance = 1.0f;
	/// <summary>
	/// フェードインまでの時間.
	/// </summary>
	[Label("フェードインまでの時間")]
	public float FadeInTime = 0.16f;

	/// <summary>
	/// 飛び降りかどうか.
	/// </summary>
	public bool IsJumpOff => MoveMeans == MoveType.JumpOff;
	
	/// <summary>
	/// Set by figureMove once the figure has travelled far enough; onAct waits on it each frame and
	/// resets it to false after the fade-in.
	/// </summary>
	private bool canFadeIn_ = false;
	/// <summary>
	/// Keeps figureMove's first loop running; onAct clears it after the fade-in, and for jump-off
	/// the loop clears it itself.
	/// </summary>
	private bool isMove_ = true;
	/// <summary>
	/// Drives only the jump-off fall loop, which clears it when the fall ends; onAct restores it to
	/// true.
	/// </summary>
	private bool isFall_ = true;

	/// <summary>
	/// When a child with this name exists under the target, the figure stops at that point, plays
	/// the end emotion and faces the target; otherwise it lands on the target itself.
	/// </summary>
	private const string warpPointName_ = "WarpPoint";
	private const float walkDistance = 0.5f;

	private GameObject colliderGameObject_ = null;
	private GameObject targetColliderGameObject_ = null;
	private Transform warpPosition_ = null;

	/// <summary>
	/// Start前に呼ばれる初期化処理.
	/// </summary>
	protected override void initByAwake()
	{
		// setActiveCollider toggles the whole GameObject holding the first collider found under
		// this gimmick.
		colliderGameObject_ = GetComponentInChildren<Collider>().gameObject;
	}

	/// <summary>
	/// Start時初期化処理.
	/// </summary>
	protected override void initByStart()
	{
		// Cached once, so changing Target after Start does not move the landing point.
		warpPosition_ = getWarpPosition(((ITargetTransForm)this).Target);

		//移動先がはしごの場合
		if (target_.name.Contains("Ladder"))
		{
			// Only a ladder target has its collider object cached; onAct hides it during the
			// teleport, and when it is null the ?. calls skip.
			targetColliderGameObject_ = target_.GetComponentInChildren<Collider>().gameObject;
		}
	}

	/// <summary>
	/// アクション処理.
	/// </summary>
	/// <param name="figure">起動したフィギュア.</param>
	protected override async UniTask onAct(IReadOnlyFigure figure)
	{
		//フィギュアとのコリジョンを一時的にオフ.
		setActiveCollider(false);

		//フィギュアのプレイヤー挙動を無効化する.
		var constraints = figure.Rigidbody.constraints;

		// The original constraints are saved above and restored at the end; FreezeAll keeps
		// physics from moving the figure while this code drives its transform.
		figure.Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		//ワープを行うためはしごの方向へ向きを合わせる.
		figure.Transform.position = StandPosition.position;
		// For LadderDown the direction is reversed, e.g. stand at (0,0,1) and gimmick at the
		// origin gives forward (0,0,-1) normally and (0,0,1) for descent.
		figure.Transform.forward = MoveMeans == MoveType.LadderDown ? -(transform_.position - StandPosition.position) : transform_.position - StandPosition.position;

		{
			//ワープ前アニメーション再生.
			await playAnimationOneShot(figure, StartAnimationName, 1.0f);

			//ワープ時のアニメーションを再生.
			figure.CharaAnime.Ex.PlayEmotion(MoveAnimationName);

			//移動開始.
			figureMove(figure).ForgetWithErrorHandling();

			//移動終了を待機.
			await UniTask.WaitUntil(() => canFadeIn_);

			//フェードアウト開始.
			await GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeIn, Color.black, FadeInTime);
		}

		//フェードアウトと同時にワープ終点へ移動.
		canFadeIn_ = false;
		// figureMove's first loop sees this after its next yield and exits.
		isMove_ = false;

		//飛び降りの場合
		if(MoveMeans == MoveType.JumpOff)
		{
			// figureMove pauses the animation before the fall; this waits until IsFreeze reports
			// true before resuming.
			await UniTask.WaitUntil(() => figure.CharaAnime.Ex.IsFreeze);
		}

		//アニメーション再開.
		figure.CharaAnime.Ex.AnimeResume();

		//移動先のコライダー非アクティブ化.
		targetColliderGameObject_?.SetActive(false);

		//止められる場所かどうか.
		if(warpPosition_.name.Equals(warpPointName_))
		{
			//エモーションアニメーション.
			figure.CharaAnime.Ex.PlayEmotion(EndAnimationName);

			// Ten frames let the end emotion start before it is paused, so the figure holds that
			// pose through the teleport.
			await UniTask.DelayFrame(10);

			//はしごを上る/降りるアニメ.
			figure.CharaAnime.Ex.AnimePause();
		}

		figure.Transform.position = warpPosition_.position;

		if(warpPosition_.name.Equals(warpPointName_))
		{
			//フィギュア向き合わせ.
			var forward = Target.position - figure.Transform.position;
			// Zeroing y keeps the figure upright when the warp point sits above or below the
			// target.
			forward.y = 0;
			figure.Transform.forward = forward;
		}

		//ワープ先にカメラを移動.
		GameMaster.Camera.SetPosition(Target.position.ToQuabetro());

		// Without a warp point the figure lands directly on the target, so animation resumes and
		// it kneels for jump-off or idles otherwise.
		if(!warpPosition_.name.Equals(warpPointName_))
		{
			//アニメーション再開.
			figure.CharaAnime.Ex.AnimeResume();

			await UniTask.DelayFrame(10);
			//飛び降りの場合は膝立ち
			if (IsJumpOff)
			{
				figure.CharaAnime.Ex.PlayEmotion(KneelingAnimationName);
			}
			else
			{
				//止まる場所なら通常のアイドル.
				figure.CharaAnime.PlayWithIdle(0);
			}
		}

		//20フレーム後にワープ終了演出を行う.
		await UniTask.DelayFrame(20);

		// Colliders and constraints below are restored only after the fade-out action completes.
		await fadeOutAction(figure);

		//フィギュアとのコリジョンを一時的にオン.
		setActiveCollider(true);
		//移動先のコリジョン化.
		targetColliderGameObject_?.SetActive(true);
		//プレイヤー挙動を戻す.
		figure.Rigidbody.constraints = constraints;
		isMove_ = true;
		isFall_ = true;
	}

	/// <summary>
	/// 移動処理.
	/// </summary>
	/// <param name="figure"></param>
	private async UniTask figureMove(IReadOnlyFigure figure)
	{
		//移動の種類毎に進む方向を決める.
		var moveingDirection = Vector3.zero;
		// Translate works in local space by default, so forward follows the facing set in onAct.
		switch(MoveMeans)
		{       
			case MoveType.LadderUp:
				moveingDirection = Vector3.up;
				break;
			case MoveType.LadderDown:
				moveingDirection = -Vector3.up;
				break;
			default:
				moveingDirection = Vector3.forward;
				break;
		}
	
		//移動するスピードを算出.
		var moveSpeed = moveingDirection * MoveSpeed;
		//移動起点.
		var startPos = figure.Transform.position;
		//移動用距離.
		var distance = Vector3.Distance(figure.Transform.position, WarpStartingPosition.position);

		// progress is travelled distance over the distance to WarpStartingPosition, e.g. 2 units
		// at MoveSpeed 1.5 reaches 1.0 after about 1.33 s. The isMove_ check after the yield stops
		// a ladder loop from setting canFadeIn_ again once onAct has reset it.
		while (isMove_)
		{
			figure.Transform.Translate(moveSpeed * Time.deltaTime);

			//移動距離から進捗を算出.
			var progress = Vector3.Distance(startPos, figure.Transform.position) / distance;

			// The destroy token cancels the loop if the gimmick is destroyed mid-move.
			await UniTask.Yield(this.GetCancellationTokenOnDestroy());

			//例外処理
			//飛び降りの場合
			if (IsJumpOff)
			{
				//飛び降り用のfadeInにより関数を終了.
				isMove_ = progress <= FadeInStartDictance;
			}
			else
			{
				//該当の値まで進んだ場合にフェードを開始できるようにする.
				canFadeIn_ = isMove_ && progress >= FadeInStartDictance;
			}
		}

		// Jump-off falls straight down at constant FallSpeed until it covers the distance to
		// FallPosition, e.g. 3 units at 9.81 takes about 0.31 s, then sets canFadeIn_ to release
		// onAct.
		if (MoveMeans == MoveType.JumpOff)
		{
			//アニメーションを当たり判定に合わせるために一時停止.
			figure.CharaAnime.Ex.AnimePause();
			//移動するスピードを算出.
			moveSpeed = -Vector3.up * FallSpeed;
			//移動起点.
			startPos = figure.Transform.position;
			//移動用距離.
			distance = Vector3.Distance(figure.Transform.position, FallPosition.position);

			while (isFall_)
			{
				figure.Transform.Translate(moveSpeed * Time.deltaTime);

				//移動距離から進捗を算出.
				var progress = Vector3.Distance(startPos, figure.Transform.position) / distance;

				await UniTask.Yield(this.GetCancellationTokenOnDestroy());

				//該当の値まで進んだ場合にフェードを開始できるようにする.
				canFadeIn_ = progress >= 1.0f;
				// The fall loop ends on the same frame that canFadeIn_ becomes true.
				isFall_	= !canFadeIn_;
			}
		}
	}

	/// <summary>
	/// フィギュア移動.
	/// </summary>
	/// <param name="figure"></param>
	/// <param name="distance"></param>
	/// <returns></returns>
	private async UniTask figureMoveFoward(IReadOnlyFigure figure, float distance)
	{
		//歩きアニメーションを再生.
		figure.CharaAnime.Param.SetWalk(CharacterAnimator.Parameter.WalkValueType.Walk);
		figure.CharaAnime.PlayWithIdle(0);

		//フィギュアの前方への移動に使用するベクトル.
		var moveSpeed = Vector3.forward * MoveSpeed;
		var startPos = figure.Transform.position;
		var progress = 0.0f;

		// Runs until progress exceeds 1, so it may overshoot by one frame's step; 0.5 units at
		// MoveSpeed 1.5 takes about 0.33 s.
		while (progress <= 1.0f)
		{
			figure.Transform.Translate(moveSpeed * Time.deltaTime);

			progress = Vector3.Distance(startPos, figure.Transform.position) / distance;
			await UniTask.Yield(this.GetCancellationTokenOnDestroy());
		}
	}

	/// <summary>
	/// コライダーのオンオフ.
	/// </summary>
	/// <param name="isActive"></param>
	private void setActiveCollider(bool isActive)
	{
		colliderGameObject_?.SetActive(isActive);
	}

	/// <summary>
	/// ワープ先取得.
	/// </summary>
	/// <param name="target"></param>
	/// <returns></returns>
	private Transform getWarpPosition(Transform target)
	{
		// Transform.Find searches direct children by name, and the target itself is the fallback.
		var warpPosition = target.Find(warpPointName_);
		return warpPosition != null ? warpPosition : target;
	}

	/// <summary>
	/// ワンショットされるアニメーション.
	/// </summary>
	private async UniTask playAnimationOneShot(IReadOnlyFigure figure, string animationName, float speed = 1.0f)
	{
		//アニメーションが設定されていない場合
		if(string.IsNullOrEmpty(animationName))
		{
			// An empty name skips both the speed change and the resume.
			return;
		}

		//アニメーションスピードを設定.
		figure.CharaAnime.Ex.SetAnimeSpeed(speed);
		//エモーションアニメーション.
		await figure.CharaAnime.Ex.PlayEmotionAsync(animationName);

		//アニメーションスピードを1（通常再生）に戻す.
		figure.CharaAnime.Ex.AnimeResume();
	}

	/// <summary>
	/// フェードアクション.
	/// </summary>
	private async UniTask fadeOutAction(IReadOnlyFigure figure)
	{
		//飛び降り以外の場合は歩く演出.
		if(warpPosition_.name.Equals(warpPointName_))
		{
			// Not awaited, so the end animation plays while the screen clears.
			GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeOut, Color.black, 0.16f).ForgetWithErrorHandling();

			//エモーションアニメーション.
			await playAnimationOneShot(figure, EndAnimationName);

			//はしごを上る場合のみ歩く.
			if (MoveMeans != MoveType.LadderUp)
			{
				// Only LadderUp walks forward off the warp point.
				return;
			}

			//相手の移動先方向に移動.
			await figureMoveFoward(figure, walkDistance);

			//アイドル状態に遷移.
			figure.CharaAnime.Param.SetWalk(CharacterAnimator.Parameter.WalkValueType.Idle);
			figure.CharaAnime.PlayWithIdle(0);
		}
		else
		{
			// Without a warp point the fade finishes first, then jump-off plays the end animation
			// at 0.8 speed.
			await GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeOut, Color.black, 0.16f);

			//飛び降りの場合はホールドアニメを再生。
			if(IsJumpOff)
			{
				await playAnimationOneShot(figure, EndAnimationName, 0.8f);
			}
		}
	}
}

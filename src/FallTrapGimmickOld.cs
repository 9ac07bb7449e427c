/*
 * A fall-into-a-hole sequence for a figure that interacts with this gimmick. It freezes the
 * figure's rigidbody, moves it forward and then down, fades the overlay to black, teleports the
 * figure to the warp transform, recentres the camera, plays landing animations and fades back.
 * With no BreakableObject the figure jumps along JumpYCurve (figureJumpMove). Otherwise the camera
 * shakes, the object breaks, the figure walks and falls (figureMove), and afterwards the
 * interaction point is recreated. onAct and the fire-and-forget movement task coordinate only
 * through canFadeIn_, isMove_ and isFall_.
 */
using System;
using CharacterSystem;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Quabetro.Protocol;
using NaughtyAttributes;
using UnityEngine;

[Obsolete("このクラスの使用は非推奨です")]
public class FallTrapGimmickOld : BaseGimmick, ITargetTransForm
{
    /// <summary>
    /// Chooses the branch in onAct: null means jump positions are computed from the figure,
    /// non-null means it is broken and the figure drops from where it stands.
    /// </summary>
    public BreakableObject BreakableObject;

    /// <summary>
    /// Must be assigned before Start, because initByStart calls Find on it to resolve the warp
    /// destination.
    /// </summary>
    Transform ITargetTransForm.Target { get; set; }

    protected override void initByAwake()
    {
    }

    protected override void initByStart()
    {
        // Resolved once. Later changes to Target's children are not picked up, though Target
        // itself is reread for facing and camera.
        warpPosition_ = getWarpPosition(((ITargetTransForm)this).Target);
    }

    protected override async UniTask onAct(IReadOnlyFigure figure)
    {
        if(onActing_)
        {
            return;
        }

        onActing_ = true;
        //新規データでは破壊オブジェクトの対象がないので、キャラ位置から相対的に計算するように変更
        if(BreakableObject == null)
        {
            //落ちる座標を設定
            fallStartPosition_ = figure.Transform.position + (figure.Transform.forward * JumpDistance);
            fallPosition_ = fallStartPosition_ + (Vector3.down * FallDistance);

            setActiveCollider(false);

            // Saved so the original constraints come back at the end; FreezeAll keeps physics from
            // moving the figure while Translate drives it.
            var tempConstraints = figure.Rigidbody.constraints;
            figure.Rigidbody.constraints = RigidbodyConstraints.FreezeAll;

            figure.Transform.forward = transform_.position - figure.Transform.position;
            await playAnimationOneShot(figure, StartAnimationName);
            figure.CharaAnime.Ex.PlayEmotion(MoveAnimationName);
            // Runs concurrently with the rest of onAct and reports back only through the shared
            // flags.
            figureJumpMove(figure).ForgetWithErrorHandling();

            //落ちる寸前までの時間を設定
            await UniTask.WaitUntil(() => canFadeIn_);

            //非同期は立てておく
            await GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeIn, Color.black, FadeInTime);

            // isMove_ and isFall_ stay false until the end of the sequence, when both are set true
            // so the next activation's loops run.
            canFadeIn_ = false;
            isMove_ = false;

            // The animation is paused before the fall, so it is resumed here before the landing
            // animations.
            await UniTask.WaitUntil(() => figure.CharaAnime.Ex.IsFreeze);
            figure.CharaAnime.Ex.AnimeResume();

            targetColliderGameObject_?.SetActive(false);
            // A found WarpPoint child plays the end animation for 10 frames, pauses it and faces
            // the figure toward Target. Falling back to Target itself resumes the animation and
            // plays kneeling instead.
            if (warpPosition_.name.Equals("WarpPoint"))
            {

                figure.CharaAnime.Ex.PlayEmotion(EndAnimationName);
                await UniTask.DelayFrame(10);
                figure.CharaAnime.Ex.AnimePause();
            }
            figure.Transform.position = warpPosition_.position;
            if (warpPosition_.name.Equals("WarpPoint")){ 
                var forward = ((ITargetTransForm)this).Target.position - figure.Transform.position;
                // Zeroing y keeps the figure upright when Target is above or below it.
                forward.y = 0.0f;
                figure.Transform.forward = forward;
            }
            // The camera is centred on Target, not on the warp point.
            GameMaster.Camera.SetPosition(((ITargetTransForm)this).Target.position.ToQuabetro());
            if(!warpPosition_.name.Equals("WarpPoint"))
            {
                figure.CharaAnime.Ex.AnimeResume();
                await UniTask.DelayFrame(10);
                figure.CharaAnime.Ex.PlayEmotion(KneelingAnimationName);
            }
            await UniTask.DelayFrame(20);
            await fadeOutAction(figure);

            setActiveCollider(true);
            targetColliderGameObject_?.SetActive(true);
            figure.Rigidbody.constraints = tempConstraints;
            isMove_ = true;
            isFall_ = true;
        }
        else
        {
            // Player input is disabled for this branch and restored to Battle at the end.
            GameMaster.Player.ChangeOperationMode(Player.OperationMode.None);

            var tempConstraints = figure.Rigidbody.constraints;
            setActiveCollider(false);
            figure.Rigidbody.constraints = RigidbodyConstraints.FreezeAll;

            // fallStartPosition_ is the current position, so figureMove's forward distance is 0.
            // After one Translate, progress is a positive number over zero (infinity), and the
            // forward loop ends after one frame.
            fallStartPosition_ = figure.Transform.position;
            fallPosition_ = fallStartPosition_ + (Vector3.down * FallDistance);

            //カメラ振動を演出
            GameMaster.Camera.Shake(CameraShakeActiveFrame, CameraShakePower);
            // Cancelled if this gimmick is destroyed.
            await UniTask.DelayFrame(WaitCameraShakeDuration, cancellationToken: this.GetCancellationTokenOnDestroy());
            
            BreakableObject?.ObjectBreak();
            await UniTask.DelayFrame(3);

            figure.CharaAnime.Ex.PlayEmotion(FallStartAnimationName);
            // The figure starts moving only once the fall-start animation is 20% through.
            await UniTask.WaitUntil(() => figure.CharaAnime.Ex.GetNormalizedTime() > 0.2f);
            figureMove(figure).ForgetWithErrorHandling();

            await UniTask.WaitUntil(() => canFadeIn_);
            await GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeIn, Color.black, FadeInTime);

            canFadeIn_ = false;
            isMove_ = false;

            figure.CharaAnime.Ex.AnimeResume();

            targetColliderGameObject_?.SetActive(false);
            if (warpPosition_.name.Equals("WarpPoint"))
            {
                figure.CharaAnime.Ex.PlayEmotion(FallWarpAnimationName);
                await UniTask.DelayFrame(10);
                figure.CharaAnime.Ex.AnimePause();
            }

            figure.Transform.position = warpPosition_.position;
            if (warpPosition_.name.Equals("WarpPoint")){
                var forward = ((ITargetTransForm)this).Target.position - figure.Transform.position;
                forward.y = 0.0f;
                figure.Transform.forward = forward;
            }
            GameMaster.Camera.SetPosition(((ITargetTransForm)this).Target.position.ToQuabetro());
            if(!warpPosition_.name.Equals("WarpPoint"))
            {
                figure.CharaAnime.Ex.AnimeResume();
                await UniTask.DelayFrame(10);
                figure.CharaAnime.Ex.PlayEmotion(FallEndAnimationName);
            }
            await UniTask.DelayFrame(20);
            await fadeOutAction(figure);


            setActiveCollider(true);
            targetColliderGameObject_?.SetActive(true);
            figure.Rigidbody.constraints = tempConstraints;
            isMove_ = true;
            isFall_ = true;

            GameMaster.Player.ChangeOperationMode(Player.OperationMode.Battle);

            //ギミック完了後は、インタラクションアイコンが邪魔になるので削除する
            //インタラクションアイコンを削除すると石階段ギミック復帰ギミックが発動できないため、再度ジャンプ開始ギミックを1回だけ発動させる
            InteractionType = InteractionEntity.Type.SpatialMove;
            interactionEntity_.Destroy();
            interactionEntity_ = InteractionEntity.CreateInteractionPoint(InteractionType, transform);
            GimmickKey = interactionEntity_.EntityInfo.InteractionKey;
            interactionEntity_.ChangeInteractionText(AfterFallInteractionText);
        }

        onActing_ = false;
    }

    /// <summary>穴に飛び降りる距離</summary>
    [Label("飛び降りる距離")]
    public float JumpDistance = 1.5f;

    /// <summary>穴の深さ</summary>
    [Label("穴の深さ")]
    public float FallDistance = 3f;
    /// <summary>
    /// Animatorでジャンプの移動量はないので、コードから設定
    /// </summary>
    [Label("移動速度")]
    public float MoveSpeed = 1.5f;
    /// <summary>
    /// キャラがフリーズしたときのSE
    /// </summary>
    [Label("落下するときキャラの悲鳴SE")]
    public string FallCharacterSe = "WelhelmScream";

    /// <summary>
    /// 穴に落ちる速度
    /// </summary>
    [Label("落下速度")]
    public float FallSpeed = 9.81f;

    /// <summary>
    /// Sampled at progress / FadeInStartDictance, and its value is added as upward speed in units
    /// per second, not as a height.
    /// </summary>
    [Label("ジャンプの軌跡")]
    public AnimationCurve JumpYCurve;

    /// <summary>フェードインを開始する距離</summary>
    [Label("フェードインを開始する正規化された距離")]
    public float FadeInStartDictance = 1f;

    /// <summary>フェードインにかける時間</summary>
    [Label("フェードインまでの時間")]
    public float FadeInTime = 0.16f;
    
    /// <summary>カメラ振動の演出をかけるフレーム</summary>
    [Label("カメラ振動の有効フレーム")]
    public int CameraShakeActiveFrame = 5;

    /// <summary>カメラ振動の強さ</summary>
    [Label("カメラ振動の強さ")]
    public float CameraShakePower = 1f;
    
    /// <summary>カメラ振動を演出するとき少し待つ時間</summary>
    [Label("カメラ振動を演出するとき少し待つ時間（フレーム）")]
    public int WaitCameraShakeDuration = 5;

    /// <summary>開始時のアニメーション名</summary>
    [Label("開始のアニメーション名")]
    public string StartAnimationName;
    /// <summary>移動中のアニメーション名</summary>
    [Label("移動のアニメーション名")]
    public string MoveAnimationName;
    /// <summary>膝立ちのアニメーション名</summary>
    [Label("膝立ちアニメーション名")]
    public string KneelingAnimationName;
    /// <summary>終了時のアニメーション名</summary>
    [Label("終了のアニメーション名")]
    public string EndAnimationName;

    /// <summary>落下開始時のアニメーション名</summary>
    [Label("落下開始のアニメーション名")]
    public string FallStartAnimationName;
    /// <summary>落下後のアニメーション名</summary>
    [Label("落下転移した後のアニメーション名")]
    public string FallWarpAnimationName;
    /// <summary>落下終了時のアニメーション名</summary>
    [Label("落下終了のアニメーション名")]
    public string FallEndAnimationName;

    /// <summary>インタラクションした後表示するテキスト</summary>
    //このクラスを使っているギミックは、キャラがフリーズした後、表示したいテキストが異なるため、独自フィールドを用意
    [Label("インタラクションした後表示するテキスト")]
    public string AfterFallInteractionText;

    /// <summary>
    /// canFadeIn_ is set by the movement task when the fall is done. isMove_ and isFall_ are its
    /// loop conditions and are true while idle.
    /// </summary>
    bool canFadeIn_ = false;
    bool isMove_ = true;
    bool isFall_ = true;

    /// <summary>
    /// 移動後に待ち状態になったら呼び出す
    /// </summary>
    private async UniTask figureMoveFoward(IReadOnlyFigure figure,float distance)
    {
        //歩かせる
        figure.CharaAnime.Param.SetWalk(CharacterAnimator.Parameter.WalkValueType.Walk);

        // Translate works in local space by default, so Vector3.forward is the figure's facing
        // direction.
        Vector3 moveSpeed = Vector3.forward * MoveSpeed;
        //動いた場所を計算
        Vector3 startPos = figure.Transform.position;
        float progress = 0;

        // The check comes after each step, so the figure can overshoot slightly. Example: distance
        // 0.25 at MoveSpeed 1.5 takes about 0.17 s.
        while (progress <= 1)
        {
            figure.Transform.Translate(moveSpeed * Time.deltaTime);

            //進んだ距離を正規化
            progress = Vector3.Distance(startPos, figure.Transform.position) / distance;
            await UniTask.Yield(this.GetCancellationTokenOnDestroy());
        }
    }

    private async UniTask figureJumpMove(IReadOnlyFigure figure)
    {
        Vector3 moveingDirection = Vector3.forward;
        Vector3 moveSpeed = moveingDirection * MoveSpeed;
        //動いた場所を計算
        Vector3 startPos = figure.Transform.position;
        //もう一度計算しなくて良さそうだったので、初期化時に計算した結果を使用
        float distance = Vector3.Distance(figure.Transform.position,fallStartPosition_);

        Vector3 jumpMoveInCurve = Vector3.zero;

        while (isMove_)
        {
            // The curve term adds local upward motion on top of forward speed, giving the arc.
            figure.Transform.Translate((moveSpeed + jumpMoveInCurve) * Time.deltaTime);

            //進んだ距離を正規化
            float progress = Vector3.Distance(startPos, figure.Transform.position) / distance;
            jumpMoveInCurve = Vector3.up * JumpYCurve.Evaluate(progress / FadeInStartDictance);

            await UniTask.Yield(this.GetCancellationTokenOnDestroy());
            // Evaluated after the yield. The forward leg ends once progress exceeds
            // FadeInStartDictance; with the default 1 that is just past fallStartPosition_.
            isMove_ = progress <= FadeInStartDictance;
        }

        figure.CharaAnime.Ex.AnimePause();
        // Local down, since Translate is relative to the figure, which stays upright here.
        moveSpeed = -Vector3.up * FallSpeed;
        startPos = figure.Transform.position;
        distance = Vector3.Distance(figure.Transform.position,fallPosition_);

        playSe(FallCharacterSe);
        while (isFall_)
        {
            figure.Transform.Translate(moveSpeed * Time.deltaTime);

            //進んだ距離を正規化
            float progress = Vector2.Distance(startPos, figure.Transform.position) / distance;

            await UniTask.Yield(this.GetCancellationTokenOnDestroy());
            // onAct waits on canFadeIn_ to start the fade, and the loop stops on the same step.
            canFadeIn_ = progress >= 1f;
            isFall_ = !canFadeIn_;
        }
    }
    
    /// <summary>
    /// Same two legs as figureJumpMove but with no vertical curve on the forward leg.
    /// </summary>
    private async UniTask figureMove(IReadOnlyFigure figure)
    {
        Vector3 moveingDirection = Vector3.forward;
        Vector3 moveSpeed = moveingDirection * MoveSpeed;
        //動いた場所を計算
        Vector3 startPos = figure.Transform.position;
        //もう一度計算しなくて良さそうだったので、初期化時に計算した結果を使用
        float distance = Vector3.Distance(figure.Transform.position,fallStartPosition_);



        while (isMove_)
        {
            figure.Transform.Translate(moveSpeed * Time.deltaTime);

            //進んだ距離を正規化
            float progress = Vector3.Distance(startPos, figure.Transform.position) / distance;

            await UniTask.Yield(this.GetCancellationTokenOnDestroy());
            isMove_ = progress <= FadeInStartDictance;
        }

        figure.CharaAnime.Ex.AnimePause();
        moveSpeed = -Vector3.up * FallSpeed;
        startPos = figure.Transform.position;
        distance = Vector3.Distance(figure.Transform.position,fallPosition_);

        playSe(FallCharacterSe);
        while (isFall_)
        {
            figure.Transform.Translate(moveSpeed * Time.deltaTime);

            //進んだ距離を正規化
            float progress = Vector2.Distance(startPos, figure.Transform.position) / distance;

            await UniTask.Yield(this.GetCancellationTokenOnDestroy());
            canFadeIn_ = progress >= 1f;
            isFall_ = !canFadeIn_;
        }
    }
    /// <summary>
    /// Does nothing for an empty or null name. The speed is set before playing, and the animation
    /// is resumed after the async play returns.
    /// </summary>
    async UniTask playAnimationOneShot(IReadOnlyFigure figure, string animationName, float speed = 1f)
    {
        if(string.IsNullOrEmpty(animationName))
        {
            return;
        }

        figure.CharaAnime.Ex.SetAnimeSpeed(speed);
        await figure.CharaAnime.Ex.PlayEmotionAsync(animationName, 0.25f);
        figure.CharaAnime.Ex.AnimeResume();
    }

    /// <summary>
    /// With a WarpPoint the fade-out is not awaited, so the end animation and a 0.25 walk play
    /// while the screen clears, then the idle resumes. Otherwise the fade finishes first and the
    /// end animation plays at 0.8 speed.
    /// </summary>
    async UniTask fadeOutAction(IReadOnlyFigure figure)
    {
        // 最後のワープの時は歩いているモーションにしない
        if(warpPosition_.name.Equals("WarpPoint"))
        {
            GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeOut, Color.black, 0.16f).ForgetWithErrorHandling();
            await playAnimationOneShot(figure, EndAnimationName, speed:1.0f);
            await figureMoveFoward(figure, 0.25f);
            figure.CharaAnime.PlayWithIdle();
            return;
        }

        await GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeOut, Color.black, 0.16f);
        await playAnimationOneShot(figure, EndAnimationName, speed:0.8f);
    }

    bool onActing_ = false;

    Vector3 fallStartPosition_, fallPosition_;

    GameObject colliderGameObject_ = null;

    GameObject targetColliderGameObject_ = null;

    const string warpPointName_ = "WarpPoint";
    Transform warpPosition_ = null;

    /// <summary>
    /// The null guard makes this a no-op when no collider object is set.
    /// </summary>
    void setActiveCollider(bool isActive)
    {
        if (colliderGameObject_ == null)
        {
            return;
        }

        colliderGameObject_.SetActive(isActive);
    }

    /// <summary>
    /// Transform.Find with a plain name searches direct children, and returns target itself when no
    /// child named WarpPoint exists.
    /// </summary>
    Transform getWarpPosition(Transform target)
    {
        var foundWarpTarget = target.Find(warpPointName_);
        if (foundWarpTarget != null)
        {
            return foundWarpTarget;
        }
        return target;
    }
}

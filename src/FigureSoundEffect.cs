/*
 * Plays sound effects and voices for a figure from sound responses, animation frame events, death
 * moments and chance starts. Sound responses first wait the given number of fixed-update frames,
 * while the others play at once. Footstep events go to the figure's effect animation with walk and
 * direction values and the foot transforms from FootStepKeyHandler. When the figure has no effect
 * animation, a fixed bare-foot sound plays instead.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using Master;
using UnityEngine;
using UniRx;
using Views;

/// <summary>
/// フィギュアのSE・ボイスの制御
/// </summary>
public class FigureSoundEffect : FigureCommandResponseHandler
{
    /// <summary>
    /// The last foot that sounded, used to skip a repeat of the same foot; onIdled resets it to
    /// Idle.
    /// </summary>
    private FootState footState_;

    /// <summary>
    /// 足音制御用ハンドラ
    /// </summary>
    private Views.FigureResponseHandler.FootStepKeyHandler footStepKeyHandler_;

    /// <summary>
    /// The footstep handler must exist before footstep events arrive, because they read its foot
    /// transforms.
    /// </summary>
    protected override void afterInit()
    {
        footStepKeyHandler_ = gameObject.AddComponentSingle<Views.FigureResponseHandler.FootStepKeyHandler>();
    }

    /// <summary>The skill events' sounds, the animation's sound keys, a death blow and a chance play the figure's sounds.</summary>
    public override void SetupSubscribe()
    {
        figureViewModel_.OnPlaySound.Subscribe(res => onPlaySound(res).Forget()).AddTo(gameObject);
        figure_.OnAnimationFrameEvent.Subscribe(onAnimationFrameEvent).AddTo(gameObject);
        figureViewModel_.OnReceiveDamage.Subscribe(onReceiveDamage).AddTo(gameObject);
        figureViewModel_.OnChanceStart.Subscribe(onChanceStartResponse).AddTo(gameObject);
    }

    /// <summary>
    /// The delay counts FixedUpdate frames and is cancelled when this object is destroyed; BGM
    /// requests are ignored here.
    /// </summary>
    private async UniTask onPlaySound(Command.PlaySoundResponse cmd)
    {
        switch (cmd.PlayType)
        {
            case Command.PlaySoundResponse.Types.PlayType.Se:
                await UniTask.DelayFrame(cmd.DelayFrame, PlayerLoopTiming.FixedUpdate,
                    this.GetCancellationTokenOnDestroy());
                MonoSingleton<AudioSystem>.Instance
                    .PlaySe(figure_.Template.Avatar.AvatarKey, cmd.SoundName, gameObject);
                break;

            case Command.PlaySoundResponse.Types.PlayType.Voice:
                await UniTask.DelayFrame(cmd.DelayFrame, PlayerLoopTiming.FixedUpdate,
                    this.GetCancellationTokenOnDestroy());
                MonoSingleton<AudioSystem>.Instance
                    .PlayVoice(figure_.Template.Avatar.AvatarKey, cmd.SoundName, gameObject);
                break;

            case Command.PlaySoundResponse.Types.PlayType.Bgm:
                break;
        }
    }

    /// <summary>
    /// Other event types are ignored.
    /// </summary>
    private void onAnimationFrameEvent(AnimationFrameEvent ev)
    {
        switch (ev.Event)
        {
            case AnimationFrameEvent.EventType.PlaySe:
                playSe(ev.Key);
                break;
            
            case AnimationFrameEvent.EventType.PlayVoice:
                playVoice(ev.Key);
                break;

            case AnimationFrameEvent.EventType.PlayLeftFootSe:
                playLeftFootstep(ev.Key);
                break;

            case AnimationFrameEvent.EventType.PlayRightFootSe:
                playRightFootstep(ev.Key);
                break;
        }
    }
    
    /// <summary>
    /// Only the death moment plays a sound: the avatar's own SE, else the configured default,
    /// unless the result is "None".
    /// </summary>
    private void onReceiveDamage(Command.DamageResponse res)
    {
        if (res.IsDeathMoment)
        {
            string deathSePath = figureData_.Template.Avatar.DeathSe;
            if (deathSePath.IsNullOrEmpty())
            {
                // 固有のSEが設定されていない場合は、デフォルトを参照する
                deathSePath = G.FigureConfig.DefaultDeathSe;
            }// 無音指定だったら何もしない
            if (deathSePath == "None")
            {
                return;
            }
            playSe(deathSePath);
        }
    }

    private void onChanceStart()
    {
        playSe("002_Chance");
    }

    private void playSe(string name)
    {
        MonoSingleton<AudioSystem>.Instance
            .PlaySe(figure_.Template.Avatar.AvatarKey, name, gameObject);
    }

    private void playLeftFootSe(string name)
    {
        // 直前に同じ足の音が鳴っていたら音を出さない
        if (footState_ == FootState.Left)
        {
            return;
        }
        footState_ = FootState.Left;
        playSe(name);
    }

    private void playRightFootSe(string name)
    {
        // 直前に同じ足の音が鳴っていたら音を出さない
        if (footState_ == FootState.Right)
        {
            return;
        }
        
        footState_ = FootState.Right;
        playSe(name);
    }

    /// <summary>
    /// With an effect animation, stringParam and the current walk and direction values go to it;
    /// otherwise stringParam is not used and a fixed bare-foot sound plays.
    /// </summary>
    private void playLeftFootstep(string stringParam)
    {
        if (figure_.EffectCharacterAnimation != null)
        {
            figure_.EffectCharacterAnimation.PlayLeft(stringParam,
                figure_.CharaAnime.Param.WalkValue,
                figure_.CharaAnime.Param.DirValue,
                footStepKeyHandler_.LeftFoot);
        } else MonoSingleton<AudioSystem>.Instance
                .PlayFootsteps("Bare",
                    figure_.Template.Avatar.AvatarKey,"067_Laiosaruki",
                    gameObject);
    }

    /// <summary>
    /// Works like the left footstep, but uses the right foot transform.
    /// </summary>
    private void playRightFootstep(string stringParam)
    {
        if (figure_.EffectCharacterAnimation != null)
        {
            figure_.EffectCharacterAnimation.PlayRight(stringParam,
                figure_.CharaAnime.Param.WalkValue,
                figure_.CharaAnime.Param.DirValue,
                footStepKeyHandler_.RightFoot);
        } else MonoSingleton<AudioSystem>.Instance
                .PlayFootsteps("Bare",
                    figure_.Template.Avatar.AvatarKey,"067_Laiosaruki",
                    gameObject);
    }

    /// <summary>
    /// Unlike playSe, voices are skipped when the avatar key is empty.
    /// </summary>
    private void playVoice(string name)
    {
        if (string.IsNullOrEmpty(figure_.Template.Avatar.AvatarKey))
        {
            return;
        }
        MonoSingleton<AudioSystem>.Instance
            .PlayVoice(figure_.Template.Avatar.AvatarKey, name, gameObject);
    }

    private void playEffect(string name)
    {
        if (figure_.EffectCharacterAnimation != null)
        {
            figure_.EffectCharacterAnimation.PlayEffect(name);
        }
    }

    private void onChanceStartResponse(Command.ChanceStartResponse res)
    {
        onChanceStart();
    }

    // ReSharper disable once UnusedParameter.Local
    private void onIdled(bool idled)
    {
        footState_ = FootState.Idle;
    }
    
    private enum FootState
    {
        Idle,
        
        /// <summary>
        /// 左足
        /// </summary>
        Left,
        
        /// <summary>
        /// 右足
        /// </summary>
        Right
    }
}

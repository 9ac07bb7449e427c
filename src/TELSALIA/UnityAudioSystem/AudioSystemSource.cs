/*
 * Drives one AudioSource per component, added in Awake, through a play, fade and release cycle.
 * Play, PlayBgm and the two RePlay overloads configure the source: the clip, a mixer group fetched
 * by reflection, a 2D or 3D mode and per-clip settings from AudioSystem. They then either play at
 * once or, for the SE group, set standby and register on AudioSystem's wait list so that a later
 * StartPlay starts the sound. Each Update swaps a finished BGM intro for its loop clip, advances
 * FadeData ramps, and resets a source that has stopped so IsFree turns true and it can be reused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;


using System.Reflection;

namespace TELSALIA.UnityAudioSystem
{
    /// <summary>
    /// 同一クリップ鳴らした場合の動作は保証しない
    /// </summary>
    public class AudioSystemSource : AudioSystemSourceBase
    {
        /// <summary>
        /// プロジェクトごとにマキシミゾで返る型が変わるため
        /// リフレクションを使って呼び出している
        /// </summary>
        MethodInfo methodGetAudioMixerGroup;

        /// <summary>
        /// Set after the first lookup, so the reflection search runs at most once per instance,
        /// even when it finds nothing.
        /// </summary>
        bool checkedGetAudioMixerGroup = false;

        /// <summary>
        /// Added in Awake; most members dereference it without a null check, so they assume Awake
        /// has run.
        /// </summary>
        AudioSource audioSource_;
        /// <summary>
        /// Current request's mixer type; OnChangeListenerType, IsBgm and IsNotUI read it.
        /// </summary>
        AudioSystemLib.MixerType mixerType_;
        /// <summary>
        /// Current group type; only SE makes playback wait for StartPlay instead of starting in the
        /// same call.
        /// </summary>
        AudioSystem.MixerGroupType mixerGroupType_;
        /// <summary>
        /// Name passed in by the caller, not read from the clip; ClearClip writes the empty string,
        /// which IsSetClip treats as no clip.
        /// </summary>
        string clipPath_;
        /// <summary>
        /// Loop part of a BGM whose intro is still playing; Update swaps it in once the intro
        /// stops.
        /// </summary>
        AudioClip bgmLoopClip_ = null;

        /// <summary>
        /// One fade at a time; Update advances it only while the source is playing.
        /// </summary>
        FadeData fadeData_ = new FadeData();


        /// <summary>
        /// 以下より有効なオーディオソースを引く場合にのみ使用すること
        /// パフォーマンスを見られた場合めんどくさい事になる
        /// </summary>
        UnityEngine.Audio.AudioMixerGroup GetAudioMixerGroup(AudioSystemLib.MixerType mixerType, AudioSystem.MixerGroupType mixerGroupType)
        {
            // The lookup is lazy and its result, found or null, is cached.
            if (!checkedGetAudioMixerGroup)
            {
                methodGetAudioMixerGroup = AudioSystem.Instance.GetMethod("GetAudioMixerGroup");
                checkedGetAudioMixerGroup = true;
            }

            if (methodGetAudioMixerGroup != null)
            {
                // The enums are boxed into the argument array, and the result is cast, so a
                // non-AudioMixerGroup return throws InvalidCastException while null passes
                // through.
                return (UnityEngine.Audio.AudioMixerGroup)methodGetAudioMixerGroup.Invoke(AudioSystem.Instance.AudioSystemForUnity, new object[] { mixerType, mixerGroupType });
            }

            // 見つからなかった場合は null を返す
            return null;
        }

        public string MixerTypeString
        {
            get
            {
                return this.mixerType_.ToString();
            }
        }

        public string MixerGroupTypeString
        {
            get
            {
                return this.mixerGroupType_.ToString();
            }
        }

        public bool Is3D
        {
            get
            {
                // OnChangeListenerType only ever writes 0 or 1, so this is true exactly for the
                // fully 3D mode.
                return (audioSource_ != null && audioSource_.spatialBlend == 1f) ? true : false;
            }
        }

        void Awake()
        {
            audioSource_ = this.gameObject.AddComponent<AudioSource>();
        }

        void Start()
        {
            // Applies the current listener type at once as well, so a source created after the
            // last change still matches it.
            AudioSystem.Instance.EventChangeListenerType += OnChangeListenerType;
            OnChangeListenerType(AudioSystem.Instance.NowListenerType);
        }

        void Update()
        {
            // A standby SE is not playing yet; without this check it would look finished and be
            // reset before StartPlay runs.
            if (null == audioSource_.clip || this.isPlayStandby_)
            {// 終わり
            }
            else if (!this.IsPlaying)
            {
                // 停止しているのにフラグが立っていなければ停止として見なす
                // AudioSourceを消して使い回す
                if (bgmLoopClip_ != null)
                {
                    // Intro ended: switch to the stored loop clip with looping on and restart;
                    // clearing the field makes the swap happen once.
                    audioSource_.clip = bgmLoopClip_;
                    audioSource_.loop = true;
                    bgmLoopClip_ = null;
                    audioSource_.Play();
                }
                else
                {
                    bgmLoopClip_ = null;
                    // Clip ended: clear the clip and name so IsFree is true again, keeping the
                    // channel name because resetchannel is false.
                    Reset(false);
                }
            }
            else
            {
                UpdateTransform();

                if (fadeData_.IsFade)
                {
                    // フェード処理
                    fadeData_.AddTimer(Time.deltaTime);

                    // Still inside the duration, so the interpolated volume is applied this frame.
                    if (fadeData_.ActiveTimer)
                    {
                        audioSource_.volume = fadeData_.Volume;
                    }
                    else
                    {
                        // Duration passed: apply the exact end volume and return the fade to
                        // Default.
                        audioSource_.volume = fadeData_.endVolume;

                        fadeData_.EndTimer();

                        // Only a fade to silence stops the source. Without IsAudoClose the clip
                        // stays set this frame, but the next Update sees a stopped source with no
                        // loop clip and resets it anyway.
                        if (fadeData_.endVolume == 0f)
                        {
                            // 音量が0ならストップ対象
                            audioSource_.Stop();
                            // Cleared so Update does not start a pending BGM loop after this stop.
                            bgmLoopClip_ = null;

                            if (fadeData_.IsAudoClose)
                            {
                                //  フェードして終了ならストップ
                                Reset(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the source to the free state: stopped, clip and name cleared, standby off; the
        /// channel name is kept only when resetchannel is false.
        /// </summary>
        void Reset(bool resetchannel = true)
        {
            audioSource_.Stop();
            ClearClip();
            audioSource_.clip = null;
            isPlayStandby_ = false;
            if (resetchannel)
            {
                ClearChannelName();
            }
        }

        public override void SetVolume(float volume)
        {
            audioSource_.volume = volume;
        }

        public override float GetVolume()
        {
            // Returns 0 when the AudioSource has not been added yet.
            return (audioSource_ != null ? audioSource_.volume : 0f);
        }

        /// <summary>
        ///  再生速度調整
        /// </summary>
        public override void SetPitch(float pitch)
        {
            audioSource_.pitch = pitch;
        }

        /// <summary>
        /// 再生距離
        /// </summary>
        public override float MinDistance
        {
            get
            {
                return (audioSource_ != null ? audioSource_.minDistance : 0f);
            }
        }

        /// <summary>
        /// 再生限界距離
        /// </summary>
        public override float MaxDistance
        {
            get
            {
                return (audioSource_ != null ? audioSource_.maxDistance : 0f);
            }
        }

        public override string ClipName
        {
            get { return clipPath_; }
        }

        protected override bool IsSetClip
        {
            get { return clipPath_ != ""; }
        }

        protected override void ClearClip()
        {
            clipPath_ = "";
        }

        protected void SetClip(AudioClip clip, string clipName)
        {
            audioSource_.clip = clip;
            clipPath_ = clipName;
        }

        public bool IsSameClip(AudioClip clip)
        {
            // Unity object equality, so two null clips also count as the same.
            return (audioSource_.clip == clip);
        }

        /// <summary>
        /// 何も設定されてなかったら再利用可能
        /// </summary>
        public bool IsFree
        {
            // Reset and Stop clear the clip, which is what makes a source free.
            get { return (audioSource_.clip == null); }
        }

        /// <summary>
        /// BGMかどうか
        /// </summary>
        public bool IsBgm
        {
            get { return (mixerType_ == AudioSystemLib.MixerType.BGM); }
        }

        /// <summary>
        /// UI以外かどうか
        /// </summary>
        public bool IsNotUI
        {
            get { return (mixerType_ != AudioSystemLib.MixerType.UI); }
        }

        /// <summary>
        /// ループ再生かどうか
        /// </summary>
        public bool IsLoop
        {
            get { return (audioSource_.loop); }
        }

        /// <summary>
        /// フェードON？
        /// </summary>
        public bool IsProcessing
        {
            // True for any mode other than Default, including PlayWait.
            get { return (fadeData_.processMode != FadeData.ProcessMode.Default); }
        }

        public bool IsFadeOut
        {
            get { return (fadeData_.processMode == FadeData.ProcessMode.FadeOut); }
        }

        public bool IsFadeIn
        {
            get { return (fadeData_.processMode == FadeData.ProcessMode.FadeIn); }
        }

        /// <summary>
        /// 再生中
        /// </summary>
        public override bool IsPlaying
        {
            // The clip is tested with Unity's implicit bool, so a missing or destroyed clip counts
            // as not playing.
            get { return (audioSource_.clip ? audioSource_.isPlaying : false); }
        }

        /// <summary>
        /// ○リスナ更新時の通知
        /// </summary>
        public void OnChangeListenerType(AudioSystem.ListenerType listenerType)
        {
            // Guards calls that arrive before Awake has added the AudioSource or after it is
            // destroyed.
            if (!audioSource_)
            {
                return;
            }

            // A Stereo listener forces 2D for every mixer type; otherwise BGM, Field, UI and
            // GameUI stay 2D, and all other types become fully 3D with a 360-degree spread.
            if (listenerType == AudioSystem.ListenerType.Stereo)
            {  //2次元スタイル
                audioSource_.spatialBlend = 0;
                audioSource_.spread = 0;
            }
            else if ((mixerType_ == AudioSystemLib.MixerType.BGM)
                || (mixerType_ == AudioSystemLib.MixerType.Field)
                || (mixerType_ == AudioSystemLib.MixerType.UI)
                || (mixerType_ == AudioSystemLib.MixerType.GameUI))
            {
                // 対等
                audioSource_.spatialBlend = 0;
                audioSource_.spread = 0;
            }
            else
            {
                //デフォルト(3次元スタイル)
                audioSource_.spatialBlend = 1;
                audioSource_.spread = 360f;
            }
        }

        /// <summary>
        /// 即時再生するかどうか(SEは待機してから再生)
        /// </summary>
        bool IsImmediatePlay()
        {
            // Only the SE group waits; every other group plays in the same call.
            return (mixerGroupType_ != AudioSystem.MixerGroupType.SE);
        }

        void StartWaitPlay()
        {
            // Standby makes Update skip this source until StartPlay runs.
            isPlayStandby_ = true;
            // Registers by id and clip name; the sound starts only when StartPlay is called later.
            AudioSystem.Instance.AddWaitSource(id_, ClipName);
        }

        public void StartPlay(bool force = false)
        {
            // Without force, only a source still in standby starts, so a call for a source that
            // Reset or Stop has since cleared does nothing.
            if (!force && !isPlayStandby_)
            {
                return;
            }

            isPlayStandby_ = false;

            audioSource_.Play();
        }

        public void PlayBgm(string path, AudioClip introClip, AudioClip loopClip)
        {
            // timeCount at MaxValue together with Default mode below cancels any fade in progress.
            fadeData_.timeCount = float.MaxValue;

            // With an intro, play it once and keep the loop clip for Update; without one, loop the
            // loop clip directly.
            if (introClip != null)
            {
                audioSource_.clip = introClip;
                audioSource_.loop = false;
                bgmLoopClip_ = loopClip;
            }
            else
            {
                audioSource_.clip = loopClip;
                audioSource_.loop = true;
                bgmLoopClip_ = null;
            }

            // BGM always routes to the BGM mixer group, whatever the source used before.
            audioSource_.outputAudioMixerGroup = GetAudioMixerGroup(AudioSystemLib.MixerType.BGM, AudioSystem.MixerGroupType.BGM);
            targetObject_.Empty();
            clipPath_ = path;

            this.transform.position = Vector3.zero;
            this.transform.rotation = Quaternion.identity;
            audioSource_.playOnAwake = false;

            audioSource_.volume = 1f;
            audioSource_.pitch = 1f;

            mixerType_ = AudioSystemLib.MixerType.BGM;
            mixerGroupType_ = AudioSystem.MixerGroupType.BGM;
            fadeData_.IsAudoClose = false;
            fadeData_.processMode = FadeData.ProcessMode.Default;

            this.ClearChannelName();

            // Stereo is passed explicitly, so BGM stays 2D whatever the current listener type is.
            OnChangeListenerType(AudioSystem.ListenerType.Stereo);
            // Per-clip settings may overwrite the volume 1 and pitch 1 set above, including with
            // random values.
            SettingAudioSource();

            // Runs after SettingAudioSource so it receives the final volume.
            this.ResetReduction(audioSource_.volume);

            // mixerGroupType_ was just set to BGM, so this call always plays immediately.
            if (!IsImmediatePlay())
            {
                StartWaitPlay();
            }
            else
            {
                StartPlay(true);
            }
        }

        /// <summary>
        /// 再生地に使用されクリップの情報をセットするように
        /// </summary>
        public void Play(string path, AudioClip clip, AudioSystemLib.MixerType mixerType, AudioSystem.MixerGroupType mixerGroupType, GameObject targetGameObject = null, AudioSystem.ListenerType listenerType = AudioSystem.ListenerType.Stereo, bool loopFlag = false, string channelName = "", float startVolume = 1f, float startPitch = 1f, float pan = 0f)
        {
            fadeData_.timeCount = float.MaxValue;

            // Cleared so a previous BGM's pending loop clip cannot replace this clip when it ends.
            bgmLoopClip_ = null;

            audioSource_.clip = clip;
            audioSource_.outputAudioMixerGroup = GetAudioMixerGroup(mixerType, mixerGroupType);
            targetObject_.Object = targetGameObject;
            clipPath_ = path;

            // Starts at the target's position or at the origin; rotation is reset in both cases.
            if (targetGameObject == null)
            {
                this.transform.position = Vector3.zero;
                this.transform.rotation = Quaternion.identity;
            }
            else
            {
                this.transform.position = targetGameObject.transform.position;
                this.transform.rotation = Quaternion.identity;
            }

            audioSource_.playOnAwake = false;
            audioSource_.loop = loopFlag;
            audioSource_.volume = startVolume;
            audioSource_.pitch = startPitch;
            audioSource_.panStereo = pan;

            mixerType_ = mixerType;
            mixerGroupType_ = mixerGroupType;
            fadeData_.IsAudoClose = false;
            fadeData_.processMode = FadeData.ProcessMode.Default;

            this.SetChannelName(channelName);

            // Uses mixerType_, so the type must be stored above before this call.
            OnChangeListenerType(listenerType);

            // Runs after startVolume and startPitch are applied, so clip settings can override
            // them.
            this.SettingAudioSource();

            this.ResetReduction(audioSource_.volume);

            if (!IsImmediatePlay())
            {
                StartWaitPlay();
            }
            else
            {
                StartPlay(true);
            }
        }

        /// <summary>
        /// 再生位置、その他Inspector設定によって鳴らす場所を変えた場合
        /// ゲームオブジェクトを削除せずに動かす際に使用するように
        /// 設定はすでにされてる設定を使用して再生
        /// </summary>
        public void RePlay()
        {
            // Keeps the clip, mixer group, volume and pitch as they are; only the fade is
            // cancelled.
            fadeData_.timeCount = float.MaxValue;
            fadeData_.processMode = FadeData.ProcessMode.Default;

            this.ResetReduction();

            if (!IsImmediatePlay())
            {
                StartWaitPlay();
            }
            else
            {
                StartPlay(true);
            }
        }

        /// <summary>
        /// 新規ゲームオブジェクトを用意せず
        /// SEからBGM、BGMからSEみたいな設定を変える場合に使用するように
        /// </summary>
        public void RePlay(string path, AudioClip clip, bool loopFlag)
        {
            // Mixer types, target and channel are kept, so an SE source still waits for StartPlay.
            audioSource_.clip = clip;
            audioSource_.playOnAwake = false;
            audioSource_.loop = loopFlag;
            audioSource_.pitch = 1.0f;
            clipPath_ = path;
            fadeData_.timeCount = float.MaxValue;
            fadeData_.processMode = FadeData.ProcessMode.Default;

            this.ResetReduction();

            // Reloads the per-clip settings for the new name; volume is otherwise left as it was.
            SettingAudioSource();
            
            if (!IsImmediatePlay())
            {
                StartWaitPlay();
            }
            else
            {
                StartPlay(true);
            }
        }

        public void FadeOut(float fadeDurationTime = 1f, bool fadeOutClose = false)
        {
            // Ignored with no clip or while another fade runs; the ramp always starts at 1, not at
            // the current volume.
            if (audioSource_.clip != null && (fadeData_.processMode == FadeData.ProcessMode.Default))
            {
                fadeData_.StartFade(1f, 0f, fadeDurationTime, fadeOutClose);
            }
        }

        public void FadeIn(float fadeDurationTime = 0.5f)
        {
            if (audioSource_.clip != null && (fadeData_.processMode == FadeData.ProcessMode.Default))
            {
                // Ramps from 0 to 1 and never sets auto-close, so the source keeps playing
                // afterwards.
                fadeData_.StartFade(0f, 1f, fadeDurationTime, false);
            }
        }

        /// <summary>
        /// timeCount is left as it is, but the Default mode means Update no longer reads the fade.
        /// </summary>
        public void Stop()
        {
            audioSource_.Stop();
            bgmLoopClip_ = null;
            Reset();
            fadeData_.processMode = FadeData.ProcessMode.Default;
        }

        public void SettingAudioSource()
        {
            // Only a null name skips the lookup; a cleared source holds the empty string.
            if (null == ClipName) return;

            AudioSystemClipVolume data;

            // Each section below applies only when its flag is set; when the volume or pitch
            // bounds differ, Random.Range picks a new value within them on every play, for example
            // 0.8 to 1.0.
            AudioSystem.Instance.GetDataSetting(ClipName, out data);
            // クアブとロールオフモード選択
            if (data.isEnableAnimationCurve == true)
            {
                // Custom
                audioSource_.rolloffMode = AudioRolloffMode.Custom;
                // 送信レベルカーブを設定する
                audioSource_.SetCustomCurve(AudioSourceCurveType.CustomRolloff, data.animationCurve);
            }
            else
            {
                // Logarithmic
                audioSource_.rolloffMode = AudioRolloffMode.Logarithmic;// 自然に減衰する
            }

            // Without this flag, the distances from the previous clip stay on the source.
            if (data.isEnableDistance == true)
            {
                audioSource_.minDistance = data.minDistance;
                audioSource_.maxDistance = data.maxDistance;
            }
            // 音量
            if (data.isEnableVolume == true)
            {
                //オーディオボリューム
                audioSource_.volume = data.minVolume == data.maxVolume ? data.maxVolume : UnityEngine.Random.Range(data.minVolume, data.maxVolume);
            }
            // ピッチ
            if (data.isEnablePitch == true)
            {
                //オーディオ再生速度
                audioSource_.pitch = data.lowPitch == data.highPitch ? data.highPitch :  Random.Range(data.lowPitch, data.highPitch);
            }

        }
    }
}

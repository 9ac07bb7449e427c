/*
 * Drives a character's Animator through named states on a base layer and an upper-body layer,
 * building state paths with GetStateName. Play cross-fades to a state and records it per layer,
 * while PlayWithIdle sends both layers back to an idle chosen in the order pose, override idle,
 * current idle; IdleFlag records which of the two was done last. The finish checks compare each
 * layer's current and next Animator state with the recorded state and the idle states. The nested
 * Parameter sets movement floats through a change-only cache, and Extra adds emote playback,
 * target matching, speed control and root-motion values.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Threading;
using UniRx;
using UnityEngine;

namespace CharacterSystem
{
    public class CharacterAnimator
    {
        /// <summary>
        /// Each value selects a path prefix in GetStateName; an unlisted value makes it throw.
        /// </summary>
        public enum SubStateType
        {
            Idle,
            Action,
            System,
            Hitback,
            Reaction,
            Pose,
            Emote,
        }


        public const string NONE_STATE_NAME          = "None";
        public const string NORMAL_IDLE_STATE_NAME   = "Normal";
        public const string INFIGHT_IDLE_STATE_NAME  = "Infight";

        public const string BASE_LAYER       = "Base Layer";
        public const string UPPER_BODY_LAYER = "UpperBodyLayer";

        /// <summary>
        /// FullStateName joins layer and state with a dot, and its hash is computed once here. For
        /// example, ("Idle.Normal", "Base Layer") gives "Base Layer.Idle.Normal". A default
        /// instance has a null StateName and serves as "not set" throughout.
        /// </summary>
        public struct StateData
        {
            public bool IsValid => !string.IsNullOrEmpty(StateName);
            public string StateName { get; private set; }
            public string LayerName { get; private set; }
            public string FullStateName { get; private set; }
            public int FullPathHash { get; private set; }

            public StateData(string stateName, string layerName)
            {
                StateName     = stateName;
                LayerName     = layerName;
                FullStateName = LayerName + "." + StateName;
                FullPathHash  = Animator.StringToHash(FullStateName);
            }
        }

        public class Extra
        {
            private readonly Animator      animator_;
            /// <summary>
            /// Filled lazily by baseLayerTransitionData; null means no matching behaviour has been
            /// found yet.
            /// </summary>
            private          AnimatorTransitionsData baseLayerTransitionData_;

            public Vector3    RootPosition  => animator_.rootPosition;
            public Quaternion RootRotation  => animator_.rootRotation;
            public Vector3    DeltaPosition => animator_.deltaPosition;
            public Quaternion DeltaRotation => animator_.deltaRotation;
            /// <summary>
            /// Speed 0 is also what AnimePause and FreezeSyncForFrame set.
            /// </summary>
            public bool       IsFreeze      => animator_.speed == 0f;

            public bool IsPlayingEmote { get; private set; }
            public StateData LastPlayEmoteStateData { get; private set; }

            /// <summary>
            /// Searches the Animator's AnimatorTransitionsData behaviours for one on BASE_LAYER. If
            /// several match, each gets Init and the last is kept. If none matches, the field stays
            /// null and the search repeats on every read.
            /// </summary>
            private AnimatorTransitionsData baseLayerTransitionData
            {
                get
                {
                    if (baseLayerTransitionData_ == null)
                    {
                        var transitions = animator_.GetBehaviours<AnimatorTransitionsData>();
                        foreach (var transition in transitions)
                        {
                            if (transition.LayerName == CharacterAnimator.BASE_LAYER)
                            {
                                baseLayerTransitionData_ = transition;
                                baseLayerTransitionData_.Init(animator_);
                            }
                        }
                    }

                    return baseLayerTransitionData_;
                }
            }

            private MatchTargetWeightMask weightMask_ = new MatchTargetWeightMask(Vector3.one, 1f);

            private CancellationTokenSource emotionCts_ = new CancellationTokenSource();
            private CancellationTokenSource animationStopCts_ = new CancellationTokenSource();

            public Extra(Animator animator)
            {
                animator_ = animator;
            }

            // Animator の値
            public float GetNormalizedTime(int layerIndex = 0) => animator_.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime;
            public AnimatorStateInfo GetStateInfo(int layerIndex = 0) => animator_.GetCurrentAnimatorStateInfo(layerIndex);



            /// <summary>
            /// IsPlayingEmote is cleared only here, so this must be called regularly or the flag
            /// stays true after the emote ends.
            /// </summary>
            public void Update()
            {
                if (IsPlayingEmote && LastPlayEmoteStateData.IsValid)
                {
                    if (baseLayerTransitionData is null)
                    {
                        // With no transition behaviour, the emote counts as over only while layer
                        // 0 is in that exact state and the IsFinished extension reports true.
                        var info = animator_.GetCurrentAnimatorStateInfo(0);
                        if (info.fullPathHash == LastPlayEmoteStateData.FullPathHash && info.IsFinished())
                        {
                            IsPlayingEmote = false;
                        }
                    }
                    else
                    {
                        if (baseLayerTransitionData.IsFinish(LastPlayEmoteStateData.StateName))
                        {
                            IsPlayingEmote = false;
                        }
                    }
                }
            }

            // 再生 --------------------    

            // エモートの再生
            public async UniTask PlayEmotionAsync(
                string stateName,
                float transitionDuration = 0.25f
            )
            {
                // Cancelling the previous source stops an earlier async emote's wait, so only the
                // latest call awaits completion; PlayEmotion does not touch this token.
                emotionCts_.Cancel();
                emotionCts_ = new CancellationTokenSource();

                IsPlayingEmote = true;
                // For example, "Smile" becomes "Emote.Smile" on the base layer, and the full name
                // "Base Layer.Emote.Smile" is what gets played.
                LastPlayEmoteStateData = new StateData(GetStateName(SubStateType.Emote, stateName), CharacterAnimator.BASE_LAYER);
                await animator_.PlayAsync(LastPlayEmoteStateData.FullStateName, emotionCts_.Token, transitionDuration);
            }

            // エモートの再生
            public void PlayEmotion(
                string stateName,
                float transitionDuration = 0.25f
            )
            {
                IsPlayingEmote = true;
                LastPlayEmoteStateData = new StateData(GetStateName(SubStateType.Emote, stateName), CharacterAnimator.BASE_LAYER);
                animator_.CrossFadeInFixedTime(LastPlayEmoteStateData.FullStateName, transitionDuration);
            }

            // MatchTarget
            // アニメーションが終わるまでの間、移動，回転の速度を任意の数値に近づける
            public async UniTask TargetMoving(
                Transform transform,
                Vector3 destination,
                float startPercent = 0.0f,
                float endPercent = 1.0f,
                string layerName = CharacterAnimator.BASE_LAYER
            )
            {
                var layerIndex = animator_.GetLayerIndex(layerName);
                var clips = animator_.GetCurrentAnimatorClipInfo(layerIndex);
                // Returns at once if the layer has no clip playing.
                if (clips.Length == 0) { return; }

                await UniTask.Yield();

                // Runs until the state's normalizedTime reaches 1, which for a looping state is
                // the end of its first cycle. Each frame it matches the root to destination with
                // the transform's current rotation and full weights. Destroying the transform
                // cancels the wait with an exception.
                while (animator_.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime < 1.0f)
                {
                    await UniTask.Yield(PlayerLoopTiming.Update, transform.GetCancellationTokenOnDestroy());
                    animator_.MatchTarget(destination, transform.rotation, AvatarTarget.Root, weightMask_, startPercent, endPercent);
                }
            }

            // アニメーションの速度再開
            public void AnimeResume() => animator_.speed = 1f;

            // アニメーションの速度停止
            public void AnimePause() => animator_.speed = 0f;

            // アニメーションの速度の変更
            public void SetAnimeSpeed(float speed) => animator_.speed = speed;

            // 指定時間アニメーションを止める，中止
            public async UniTask FreezeSyncForFrame(int frameCount = 0, bool infinite = false)
            {
                SetAnimeSpeed(0f);

                // CancelFreeze cancels the source created by the most recent call.
                animationStopCts_ = new CancellationTokenSource();

                var i = 0;
                // The counter makes the predicate true while i is below frameCount, so frameCount
                // 3 waits about three FixedUpdate steps, and 0 resumes on the first check. With
                // infinite set, only CancelFreeze ends the wait. Cancellation is suppressed, so
                // AnimeResume still runs.
                await UniTask.WaitWhile(() => i++ < frameCount || infinite, PlayerLoopTiming.FixedUpdate, animationStopCts_.Token).SuppressCancellationThrow();
                
                // Speed returns to 1, not to the value it had before the freeze.
                AnimeResume();
            }

            // アニメーション停止のキャンセル
            public void CancelFreeze()
            {
                animationStopCts_.Cancel();
            }

            // --------------------
        }

        public class Parameter
        {
            public enum WalkValueType
            {
                Idle = 0,
                Walk = 1,
                Run = 2,
                Dash = 3,
            }

            /// <summary>
            /// Maps the enum to the Walk blend value, e.g. Run gives 1 and Dash gives 2; any other
            /// value throws.
            /// </summary>
            public static float GetWalkValue(WalkValueType walkType)
            {
                switch (walkType)
                {
                    case WalkValueType.Idle:
                        return 0f;
                    case WalkValueType.Walk:
                        return 0.5f;
                    case WalkValueType.Run:
                        return 1f;
                    case WalkValueType.Dash:
                        return 2f;
                    default:
                        throw new Exception();
                }
            }
            
            const string WALK_PARAMETER_NAME = "Walk";
            const string DIR_PARAMETER_NAME = "Direction";

            private AnimatorParameter parameter_;
            public Parameter(Animator animator)
            {
                parameter_ = new AnimatorParameter(animator);
            }

            /// <summary>
            /// Reflects the last value set through this Parameter, or 0 if none was set, not the
            /// Animator's live value.
            /// </summary>
            public float WalkValue => parameter_.GetFloat(WALK_PARAMETER_NAME, 0f);
            public float DirValue => parameter_.GetFloat(DIR_PARAMETER_NAME, 0f);

            /// <summary>
            /// Returns false when the value is unchanged or the controller has no Float parameter
            /// named "Walk".
            /// </summary>
            public bool SetWalk(WalkValueType type)
            {
                return parameter_.Set(WALK_PARAMETER_NAME, GetWalkValue(type));
            }

            public bool SetWalk(float value)
            {
                return parameter_.Set(WALK_PARAMETER_NAME, value);
            }

            public bool SetDir(float value)
            {
                return parameter_.Set(DIR_PARAMETER_NAME, value);
            }
        }

        /// <summary>
        /// Hash of the bare short name "None", not of a full path.
        /// </summary>
        public static int NoneShortNameHash { get; private set; } = Animator.StringToHash(NONE_STATE_NAME);

        public Parameter Param { get; private set; }
        public Extra Ex { get; private set; }

        /// <summary>
        /// False for the default "Idle.None" and for any upper-body state whose name ends with
        /// "None".
        /// </summary>
        public bool IsUpperBodyStateSet => UpperBodyStateData.IsValid && !UpperBodyStateData.StateName.EndsWithFast(NONE_STATE_NAME);
        public StateData IdleStateData { get; private set; } = new StateData(GetStateName(SubStateType.Idle, NORMAL_IDLE_STATE_NAME), BASE_LAYER);
        public StateData UpperBodyStateData { get; private set; } = new StateData(GetStateName(SubStateType.Idle, NONE_STATE_NAME), UPPER_BODY_LAYER);

        public StateData OverrideIdleStateData { get; private set; }
        public StateData PoseStateData { get; private set; }
        public StateData LastPlayStateData { get; private set; }

        /// <summary>
        /// Set to true by PlayWithIdle and to false by a successful Play.
        /// </summary>
        public ReactiveProperty<bool> IdleFlag           { get; private set; } = new ReactiveProperty<bool>(false);

        private static AnimatorUpdateMode defaultAnimatorUpdateMode_ = AnimatorUpdateMode.AnimatePhysics;

        /// <summary>
        /// Idle counts as finished, and so does a base layer with no state recorded. The
        /// before-idle slot gets default, which never matches.
        /// </summary>
        public bool CurrentStateFinished
        {
            get
            {
                if (IsIdleFlag) return true;

                if (lastPlayStateDataByLayer_.TryGetValue(BASE_LAYER, out var stateData))
                {
                    return hasStateFinished(stateData, getIdleStateData(), default(StateData));
                }

                return true;
            }
        }

        /// <summary>
        /// Also passes the previous upper-body idle, so a blend out of the old idle still counts as
        /// finished.
        /// </summary>
        public bool UpperBodyStateFinished
        {
            get
            {
                if (lastPlayStateDataByLayer_.TryGetValue(UPPER_BODY_LAYER, out var stateData))
                {
                    return hasStateFinished(stateData, UpperBodyStateData, beforeUpperBodyStateData_);
                }

                return true;
            }
        }

        public bool IsPlayingState => !CurrentStateFinished || !UpperBodyStateFinished;
        public bool IsIdleFlag => IdleFlag.Value;
        /// <summary>
        /// Keeps only the fractional part of layer 0's time, e.g. 2.3 becomes about 0.3, which is
        /// the phase within the current loop.
        /// </summary>
        public float IdleNormalizedTime => animator_.GetCurrentAnimatorStateInfo(MAIN_LAYER_INDEX).normalizedTime % 1f;
        /// <summary>
        /// Polls every frame and emits each time the value turns true.
        /// </summary>
        public IObservable<Unit> OnUpperBodyStateFinished => this.ObserveEveryValueChanged(c => c.UpperBodyStateFinished).TrueOnly().AsUnitObservable();
        public IObservable<Unit> OnRebind => onRebindSubject_;

        /// <summary>
        /// Written only by Play, so returning to idle leaves the last recorded state in place.
        /// </summary>
        private Dictionary<string, StateData> lastPlayStateDataByLayer_ = new Dictionary<string, StateData>();
        private Subject<Unit> onRebindSubject_ = new Subject<Unit>();

        // ----------------------------------------------

        public void SetPose(string stateName)
        {
            // Pose outranks the override and the current idle in getIdleStateData, and takes
            // effect on the next PlayWithIdle, not at once.
            PoseStateData = new StateData(GetStateName(SubStateType.Pose, stateName), BASE_LAYER);
        }

        public void ClearPose()
        {
            PoseStateData = default;
        }

        public void SetOverwriteIdleState(string stateName)
        {
            OverrideIdleStateData = new StateData(GetStateName(SubStateType.Idle, stateName), BASE_LAYER);
        }

        public void ClearOverwriteIdleState()
        {
            OverrideIdleStateData = default;
        }

        /// <summary>
        /// The early return compares full names such as "Idle.Normal", so an unchanged idle keeps
        /// the upper-body flag as it was. Any idle other than "Normal" that does not contain
        /// "Infight" sets ignoreUpperBodyStateByIdle_, which makes PlayWithIdle force the upper
        /// body to Idle.None.
        /// </summary>
        public void ChangeIdleState(string state)
        {
            var stateName = GetStateName(SubStateType.Idle, state);

            if (stateName == IdleStateData.StateName)
            {
                return;
            }

            IdleStateData = new StateData(stateName, BASE_LAYER);
            ignoreUpperBodyStateByIdle_ = state != NORMAL_IDLE_STATE_NAME && !state.Contains(INFIGHT_IDLE_STATE_NAME);
        }

        public void ChangeUpperBodyState(string state)
        {
            // The old value is kept so UpperBodyStateFinished also treats the idle being left as
            // finished.
            beforeUpperBodyStateData_ = UpperBodyStateData;
            UpperBodyStateData = new StateData(GetStateName(SubStateType.Idle, state), UPPER_BODY_LAYER);
        }

        public void SetForceUpperBodyStateToIdle(bool flag)
        {
            forceUpperBodyStateToIdle_ = flag;
        }

        // レイヤー反映 ---------------------------------------       

        public void Rebind()
        {
            // Runs at most once until playAfterRebind clears the flag; while timeScale is 0 this
            // guard is skipped and every call rebinds.
            if (rebinded_ && Time.timeScale > 0)
            {
                // 一フレームで一回でいい
                return;
            }

            rebinded_ = true;

            // Captured before Rebind resets the Animator, then replayed on layer 0 at the same
            // normalized time. Other layers are not restored.
            var before = animator_.GetCurrentAnimatorStateInfo(0);
            animator_.Rebind();

            onRebindSubject_.OnNext(Unit.Default);

            playAfterRebind(before).Forget();
        }

        private async UniTask playAfterRebind(AnimatorStateInfo stateInfo)
        {
            // Waits for LastFixedUpdate before replaying; destroying the Animator cancels the
            // wait.
            await UniTask.Yield(PlayerLoopTiming.LastFixedUpdate, animator_.GetCancellationTokenOnDestroy());
            animator_.Play(stateInfo.fullPathHash, 0, stateInfo.normalizedTime);
            rebinded_ = false;
        }

        // State再生 ---------------------------------------

        public void PlayWithIdleIfNeeded()
        {
            if (IsIdleFlag)
            {
                PlayWithIdle();
            }
        }

        /// <summary>
        /// Priority is pose, then override idle, then IdleStateData.
        /// </summary>
        private StateData getIdleStateData()
        {
            if (PoseStateData.IsValid)
            {
                return PoseStateData;
            }
            if (OverrideIdleStateData.IsValid)
            {
                return OverrideIdleStateData;
            }
            return IdleStateData;
        }

        public void PlayWithIdle(float idleNormalizedTime = 0f)
        {
            var idleData = getIdleStateData();
            var upperData = UpperBodyStateData;

            // The upper body is sent to Idle.None when forced, when a special idle is active, or
            // when a pose or override replaces the current idle.
            if (forceUpperBodyStateToIdle_ || 
                ignoreUpperBodyStateByIdle_ || 
                idleData.FullPathHash != IdleStateData.FullPathHash)
            {
                // Current以外のアイドル -> Anyなら待機モーションが繋がる
                upperData = new StateData(GetStateName(SubStateType.Idle, NONE_STATE_NAME), UPPER_BODY_LAYER);
            }

            // An argument of 0 or less falls back to the current loop phase, so the idle continues
            // where the cycle stands.
            var normalizedTime = idleNormalizedTime > 0 ? idleNormalizedTime : IdleNormalizedTime;
            // After a base-layer action the idle cross-fades over 0.25 s. Otherwise, including
            // when nothing has been played yet and LayerName is null, it snaps with Play at
            // normalizedTime.
            if (LastPlayStateData.LayerName == BASE_LAYER)
            {
                playCrossFadeInFixedTime(idleData.StateName, idleData.LayerName, 0.25f);
            }
            else
            {
                play(idleData.FullPathHash, 0, normalizedTime);
            }

            // An upper-body action still running is left alone unless forced, so it keeps playing
            // over the new idle.
            if (UpperBodyStateFinished || forceUpperBodyStateToIdle_)
            {
                if (LastPlayStateData.LayerName == UPPER_BODY_LAYER)
                {
                    playCrossFadeInFixedTime(upperData.StateName, upperData.LayerName, 0.25f);
                }
                else
                {
                    play(upperData.FullPathHash, animator_.GetLayerIndex(upperData.LayerName), normalizedTime);
                }
            }

            IdleFlag.Value = true;
        }

        public void PlayWithUpperBodyIdle()
        {
            // After an upper-body action, idle is replayed unconditionally; otherwise only if
            // already idling.
            if (LastPlayStateData.LayerName == UPPER_BODY_LAYER)
            {
                PlayWithIdle();
            }
            else
            {
                PlayWithIdleIfNeeded();
            }
        }

        // --------------------

        public void PlayedAnimeWithLastPlayAnime()
        {
            if (IsIdleFlag)
            {
                PlayWithIdle();
            }
            else if (lastPlayStateDataByLayer_.TryGetValue(BASE_LAYER, out var stateInfo) && stateInfo.IsValid)
            {
                // Jumps to normalized time 1, the end of the last recorded base-layer state.
                play(stateInfo.FullPathHash, 0, 1f);
            }
        }

        void play(int stateNameHash, int layer, float normalizedTime)
        {
            // Skipped while the Animator is null or its GameObject is inactive in the hierarchy.
            if (animator_ == null || !animator_.gameObject.activeInHierarchy) { return; }
            animator_.Play(stateNameHash, layer, normalizedTime);
        }

        (StateData, bool) playCrossFadeInFixedTime(
            string stateName,
            string argLayerName = "",
            float transitionDuration = 0.25f
        )
        {
            // Returns (default, false) for an inactive Animator, an empty name or a missing state,
            // and true with the built StateData on success.
            if (animator_ == null || !animator_.gameObject.activeInHierarchy) { return (default, false); }

            if (string.IsNullOrEmpty(stateName))
            {
                this.log($"PlayAnimation Failed. StateName is empty");
                return (default, false);
            }

            // An empty layer name means the base layer.
            if (string.IsNullOrEmpty(argLayerName))
            {
                argLayerName = BASE_LAYER;
            }

            if (existAnimatorState(stateName, argLayerName))
            {
                this.log($"PlayAnime Success. StateName: {stateName}, Layer: {argLayerName}");

                var stateData = new StateData(stateName, argLayerName);

                // Blend duration is in seconds, with the target starting at time offset 0.
                animator_.CrossFadeInFixedTime(stateData.FullStateName, transitionDuration, animator_.GetLayerIndex(argLayerName), 0f);
                return (stateData, true);
            }
            else
            {
                this.log($"PlayAnime Failure. StateName: {stateName}, Layer: {argLayerName}");
                return (default, false);
            }
        }

        /// <summary>
        /// On success records the state per layer and as LastPlayStateData, and clears IdleFlag; on
        /// failure nothing changes.
        /// </summary>
        public bool Play(string stateName, string argLayerName = "", float transitionDuration = 0.25f)
        {
            var (stateData, success) = playCrossFadeInFixedTime(stateName, argLayerName, transitionDuration);
            if (success)
            {
                lastPlayStateDataByLayer_[stateData.LayerName] = stateData;
                LastPlayStateData = stateData;

                IdleFlag.Value = false;

                // ベースレイヤーのみの時は上半身をAnyにしておく
                if (stateData.LayerName == BASE_LAYER)
                {
                    // Snaps the upper body to Idle.None with zero blend. This call goes straight
                    // to the helper, so it is not recorded as the upper layer's last state.
                    playCrossFadeInFixedTime(GetStateName(SubStateType.Idle, NONE_STATE_NAME), UPPER_BODY_LAYER, 0f);
                }
            }

            return success;
        }

        public bool PlayForUpperBody(string stateName, float transitionDuration = 0.25f) => Play(stateName, UPPER_BODY_LAYER, transitionDuration);

        // --------------------

        bool hasStateFinished(StateData stateData, StateData currentIdleStateData, StateData beforeIdleStateData)
        {
            if (!stateData.IsValid) { return true; }

            var layerIndex = animator_.GetLayerIndex(stateData.LayerName);
            var currentState = animator_.GetCurrentAnimatorStateInfo(layerIndex);
            var nextState = animator_.GetNextAnimatorStateInfo(layerIndex);
            var isInTransition = animator_.IsInTransition(layerIndex);

            if (compareFullPathHash(currentState, currentIdleStateData)
                || compareFullPathHash(currentState, beforeIdleStateData)
                || compareFullPathHash(nextState, currentIdleStateData)
                || compareFullPathHash(nextState, beforeIdleStateData))
            {
                // 遷移ステート or Idle_Anyフェーズ
                return true;
            }

            if (nextState.fullPathHash == stateData.FullPathHash)
            {
                // 再生予約されている
                return false;
            }

            if (isInTransition)
            {
                // ブレンド遷移中である
                return false;
            }

            // A looping state is never reported finished here.
            return !currentState.loop && currentState.IsFinished();
        }

        /// <summary>
        /// An unset StateData never matches, so a default hash of 0 cannot equal the zeroed
        /// next-state info the Animator reports when not in transition.
        /// </summary>
        bool compareFullPathHash(AnimatorStateInfo stateInfo, StateData stateData)
        {
            if (stateData.IsValid)
            {
                return stateInfo.fullPathHash == stateData.FullPathHash;
            }

            return false;
        }

        // --------------------

        bool existAnimatorState(string stateName, string layerName)
        {
            return true;
        }

        /// <summary>
        /// Unity returns -1 for an unknown layer name, which maps to false.
        /// </summary>
        bool tryGetLayerIndex(string layer, out int layerIndex)
        {
            layerIndex = animator_.GetLayerIndex(layer);
            if (layerIndex == -1)
            {
                return false;
            }

            return true;
        }

        void log(string logText)
        {
            // LogHeader prefixes every message; a null header adds nothing to the concatenation.
            Logger.Log(LogHeader + logText, "AnimatorInfo");
        }

        /// <summary>
        /// Builds the path inside a layer, e.g. (Idle, "Normal") gives "Idle.Normal" and (System,
        /// "X") gives "Action.System.X".
        /// </summary>
        public static string GetStateName(SubStateType type, string value)
        {
            switch (type)
            {
                case SubStateType.Idle:
                    return "Idle" + "." + value;
                case SubStateType.Action:
                    return "Action" + "." + value;
                case SubStateType.System:
                    return "Action.System" + "." + value;
                case SubStateType.Hitback:
                    return "Action.Hitback" + "." + value;
                case SubStateType.Reaction:
                    return "Action.Reaction" + "." + value;
                case SubStateType.Pose:
                    return "Emote.Pose" + "." + value;
                case SubStateType.Emote:
                    return "Emote" + "." + value;
                default:
                    throw new System.Exception($"対応していない StateType です。 StateType: {type}");
            }
        }       

        /// <summary>
        /// Layer used for IdleNormalizedTime.
        /// </summary>
        const int MAIN_LAYER_INDEX = 0;

        Animator animator_;
        /// <summary>
        /// The upper-body idle active before the latest ChangeUpperBodyState call.
        /// </summary>
        StateData beforeUpperBodyStateData_;
        bool forceUpperBodyStateToIdle_;
        bool ignoreUpperBodyStateByIdle_;
        bool rebinded_;

        public string LogHeader;

        /// <summary>
        /// Returns the base controller underneath an AnimatorOverrideController, or the assigned
        /// controller as is.
        /// </summary>
        RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                var controller = animator_.runtimeAnimatorController;
                var overrideController = controller as AnimatorOverrideController;
                if (overrideController != null)
                {
                    controller = overrideController.runtimeAnimatorController;
                }

                return controller;
            }
        }

        // ----------------------------------------------
        // ctor

        public CharacterAnimator(Animator animator) => init(animator);

        // ----------------------------------------------
        // other

        void init(Animator animator)
        {
            // Param and Ex share this Animator, and the update mode is set to AnimatePhysics when
            // each instance is built.
            animator_ = animator;
            Param = new Parameter(animator_);
            Ex = new Extra(animator_);
            animator_.updateMode = defaultAnimatorUpdateMode_;
        }
    }
}

// Named UI animation states: Play starts one, and when its length has run out the state's onAnimationEnd and the caller's callback fire.
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using UIPlayables;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

/// <summary>
/// One state plays at a time; a new Play, or the playable's end, cuts the running one short (its callback still fires, its
/// onAnimationEnd does not). An unknown state logs a warning and completes at once. Time runs in Update, following
/// directorUpdateMode (game or unscaled time).
/// </summary>
public class UIPlayable : MonoBehaviour
{
    public List<UIPlayableState> states = new List<UIPlayableState>();

    public DirectorUpdateMode directorUpdateMode = DirectorUpdateMode.GameTime;

    [System.NonSerialized]
    public UIPlayableState currentState;

    bool playing_;
    float remaining_;
    UnityAction onEnd_;

    public void Play(string state, UnityAction onEnd = null)
    {
        // A destroyed playable plays nothing: the caller goes on at once.
        if (this == null)
        {
            onEnd?.Invoke();
            return;
        }
        var next = states.Find(s => s.name == state);
        if (next == null)
        {
            Logger.LogWarning($"{name}: no state {state}", nameof(UIPlayable));
            onEnd?.Invoke();
            return;
        }

        var interrupted = onEnd_;
        currentState = next;
        remaining_ = next.length;
        playing_ = true;
        onEnd_ = onEnd;
        interrupted?.Invoke();
    }

    public UniTask PlayAsync(string state)
    {
        var end = new UniTaskCompletionSource<bool>();
        Play(state, () => end.TrySetResult(true));
        return end.Task;
    }

    /// <summary>
    /// Plays the state over and over until the token is cancelled.
    /// </summary>
    public async UniTask PlayLoop(string state, CancellationToken token)
    {
        if (states.Find(s => s.name == state) == null)
        {
            Logger.LogWarning($"{name}: no state {state}", nameof(UIPlayable));
            return;
        }

        while (!token.IsCancellationRequested) await PlayAsync(state);
    }

    /// <summary>Destroyed, it cuts the running state short: its callback still fires, so a caller awaiting it goes on.</summary>
    void OnDestroy()
    {
        var onEnd = onEnd_;
        onEnd_ = null;
        playing_ = false;
        onEnd?.Invoke();
    }

    void Update()
    {
        if (!playing_) return;
        remaining_ -= directorUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (remaining_ > 0f) return;

        playing_ = false;
        var onEnd = onEnd_;
        onEnd_ = null;
        currentState.onAnimationEnd?.Invoke();
        onEnd?.Invoke();
    }
}

namespace UIPlayables
{
    [System.Serializable]
    public class UIPlayableState
    {
        public string name;

        /// <summary>
        /// Seconds the state runs.
        /// </summary>
        public float length;

        public UnityEvent onAnimationEnd = new UnityEvent();
    }
}

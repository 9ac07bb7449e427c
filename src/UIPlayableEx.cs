/*
 * Queues named UIPlayable animations and plays them one at a time. Idle moves to Start when a name
 * is queued, Start launches the front name and moves to Playing, and Playing returns to Idle once
 * the run ends. Overwrite clears the queue on each request; Stack appends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;

[RequireComponent(typeof(UIPlayable))]
public class UIPlayableEx : StateMachine<UIPlayableEx.Status>
{
	public enum Status {
		None,
		Idle,
		Start,
		Playing,
	}

	/// <summary>
	/// Overwrite has value 0, so it is the default for CommandType.
	/// </summary>
	public enum CommandTypes
	{
		Overwrite,
		Stack,
	}

	UIPlayable uiPlayable_;
	readonly Queue<string> queue_ = new Queue<string> ();

	[Header("現在の state")]
	[ReadOnly]
	public string CurrentState;

	public CommandTypes CommandType {get;set;}

	bool hasCompleted_ {get;set;}
	bool isRunning_ {get;set;}

	protected void Awake ()
	{
		uiPlayable_ = GetComponent<UIPlayable>();

		foreach ( var st in uiPlayable_.states )
		{
			// Every state's end event sets the same flag, so the end of any animation counts as
			// completion.
			st.onAnimationEnd.AddListener(()=>
			{
				hasCompleted_ = true;
			});
		}

		setMode (Status.Idle);
	}
   
	protected override void onUpdate (Status status)
	{
        switch (status)
        {
            case Status.Idle:
                if (!isRunning_
                    && queue_.Count > 0)
                {
                    setMode(Status.Start);
                }
                break;

            case Status.Start:
                // Uses Peek, not Dequeue: the name stays queued while it plays, which keeps
                // PlayAsync waiting.
                playAnimationAsync(queue_.Peek()).Forget ();
				setMode(Status.Playing);
                break;

            case Status.Playing:
                if (!isRunning_)
                {
					setMode (Status.Idle);
				}
                break;
        }
    }

	void registerState (string state)
	{
		if ( CommandType == CommandTypes.Overwrite )
		{
			queue_.Clear ();
			// Clearing isRunning_ ends the running playAnimationAsync wait and skips its Dequeue,
			// since the queue is already empty.
			isRunning_ = false;
		}
		queue_.Enqueue ( state );
	}

	public void Play(string state, bool again = true)
	{
        if (!again && (state == CurrentState))
        {
            return;
        }

        registerState(state);
    }

	public async UniTask<bool> PlayAsync(string state, bool again = true)
	{
		if ( !again && state == CurrentState )
		{
			log ( state + " is already playing." );
			return false;
		}

		await UniTask.WaitForEndOfFrame ();
		registerState(state);
		// Waits until no copy of the name is queued, then returns hasCompleted_, which stays false
		// when an Overwrite cut this animation short.
		await UniTask.WaitUntil(()=> !queue_.Contains(state) );

		return hasCompleted_;
	}

	async UniTask playAnimationAsync(string state)
	{
		if (uiPlayable_.states.Exists(v => v.name.Equals(state)))
		{
			log ( $"<color=\"red\">play animation:</color> {state}, {GetInstanceID()}" );

			CurrentState = state;
			isRunning_ = true;
			hasCompleted_ = false;
			uiPlayable_.Play(state);
		}
		else
		{
			// Unknown names are dropped at once. isRunning_ stays false, so Playing returns to
			// Idle on the next update.
			Logger.LogWarning($"[{hierarchyPath_}]: could not found state: {state}.");
			queue_.Dequeue();
			return;
		}

		await UniTask.WaitUntil(()=> hasCompleted_ || ( ! isRunning_ ));
		if (isRunning_)
		{
			queue_.Dequeue();
		}
		isRunning_ = false;
    }
}

/*
 * Shows elapsed play time as minutes and seconds, running a stopwatch only while the game master
 * reports the game as started. Each frame it compares the wanted state with the previous frame's
 * state, and it starts or stops the stopwatch only when that state changes.
 */
using System.Diagnostics;
using UnityEngine;
using TMPro;

public class PlayTimeIndicatorView : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI playTime_;

    private Stopwatch stopWatch;

    private timerState currentTimerState = timerState.noCount;
    private timerState beforeTimerState = timerState.count;

    enum timerState
    {
        noCount,
        count,
    }

    private bool visible = true;

    private void Start()
    {
        // Unity runs Start before the first Update, so Update can rely on the stopwatch existing.
        stopWatch = new Stopwatch();
    }

    private void Update()
    {
        inputInvisible();

        playTime_.enabled = visible;
        
        // ポーズ中計測しない
        if (Quabetro.Middleware.GameMaster.Instance.GameStarted)
        {
            currentTimerState = timerState.count;
        }
        else
        {
            currentTimerState = timerState.noCount;
        }

        
        if (beforeTimerState != currentTimerState)
        {
            switch (currentTimerState)
            {
                case timerState.noCount:
                    stopWatch.Stop();
                    Logger.Log("Stop", "Timer");
                    break;
                case timerState.count:
                    stopWatch.Start();
                    Logger.Log("Start", "Timer");
                    break;
            }
        }

        beforeTimerState = currentTimerState;

        var elapsed = stopWatch.Elapsed;
        // For example, 2 minutes 7 seconds of elapsed time shows as 02:07.
        playTime_.SetText("{0:00}:{1:00}", elapsed.Minutes, elapsed.Seconds);
    }

    private void inputInvisible()
    {
        // Pressing the 1 key flips visibility; Update applies the flag to the text every frame.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            if (visible)
            {
                visible = false;
            }
            else
            {
                visible = true;
            }
        }
    }
}

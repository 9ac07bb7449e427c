/*
 * Shows a bonus as a number that counts toward its target a small step each frame, so the label
 * runs up or down instead of jumping. The target comes from the summed display bonus of the
 * player's bonus tasks, and the start of a party plan resets it to zero at once. Update advances
 * current_ toward to_ and then redraws the label. When IsSclaing is set, the parent grows and the
 * board is shown while the value moves, and both shrink back after it settles.
 */
using System;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;

public class BonusPercentage : MonoBehaviourEx
{
    [SerializeField]
    TextMeshProUGUI label_;
    public GameObject baseBoard;

    /// <summary>
    /// 再描画有効か
    /// </summary>
    public bool RedrawEnabled
    { 
        get;set;
    } = true;
    /// <summary>
    /// When true, redraw also scales the parent and toggles baseBoard, so baseBoard must be
    /// assigned.
    /// </summary>
    public bool IsSclaing = false;

    float current_;
    float to_;
    float dispStartTime = 0f;
    float dispDurationTime = 1.25f;
    float dispScaleStartTime = 0f;
    float dispScaleDurationTime = 0.1f;
    bool nowDispBig = false;
    /// <summary>
    /// While the stream reports true, the component is disabled, so Update stops advancing and
    /// drawing.
    /// </summary>
    public void SetParentStatus(IObservable<bool> isParentRunning)
    {
        isParentRunning
            .Subscribe(v => enabled = !v)
            ;
    }

    protected void Awake()
    {
        Quabetro.Middleware.GameMaster.FigureAll.OnStartPartyPlan
            .Subscribe(_ => immediateRedraw(0))
            .AddTo(gameObject);

		var reactiveReceiver = Quabetro.Middleware.GameMaster.Player;

        // Only the target changes here; Update moves current_ toward it over the following frames.
        reactiveReceiver.OnUpdateBonusPlanTask.Subscribe(v =>
            to_ = v.Sum(task => task.BonusForDisplay)
        );

        if(baseBoard != null){
            baseBoard.SetActive(false);
        }
    }

    void Update()
    {
        // When off, current_ freezes where it is, because stepping and drawing both live in
        // Update.
        if (!RedrawEnabled)
        {
            return;
        }

        calcCurrent();
        redraw();
    }

    void immediateRedraw(float value)
    {
        // Setting both values to the same number skips the count animation and takes the
        // not-moving branch of redraw.
        current_ = value;
        to_ = value;
        redraw();
    }

    void calcCurrent()
    {
        if (Mathf.Approximately(current_, to_)) 
            current_ = to_;
        else
        {
            var value = 0f;

            // Whole numbers step by 1 and fractions by 0.1, stopping at the next whole. For
            // example, 2.95 steps 0.05 to 3.0, and 3.0 then steps 1 to 4.0.
            if (current_ < to_)
            {
                var fraction = current_ % 1;
                if (fraction == 0)
                    value = 1;
                else
                    value = fraction + 0.1f > 1 ? 1 - fraction : 0.1f;
            }
            else if (current_ > to_)
            {
                var fraction = current_ % 1;
                if (fraction == 0)
                    value = -1;
                else
                    value = fraction - 0.1f < 0 ? -fraction : -0.1f;
            }

            current_ += value;
        }
    }

    void redraw()
    {
        // The label adds 100 to the bonus, so a bonus of 0 shows as 100.
        label_.SetText((current_ + 100f).ToString());
        if (IsSclaing)
        {
            if (current_ != to_)
            {
                if (!nowDispBig)
                {
                    dispScaleStartTime = Time.time;
                }
                baseBoard.SetActive(true);
                nowDispBig = true;
                // This is refreshed on every frame the value moves, so the 1.25 s hold counts from
                // the last change.
                dispStartTime = Time.time;
                float s = 1.0f;
                // The scale grows from 1 to 2.5 over 0.1 s. For example, 0.05 s in gives 1 + 1.5 ×
                // 0.5 = 1.75.
                if (dispScaleStartTime + dispScaleDurationTime < Time.time)
                {
                    s = 2.5f;
                }
                else s = 1.0f + 1.5f*(Time.time - dispScaleStartTime)/dispScaleDurationTime;
                gameObject.transform.parent.localScale = new Vector3(s, s, s);
            }
            else
            {
                if (nowDispBig)
                {
                    if (dispStartTime + dispDurationTime + dispScaleDurationTime < Time.time)
                    {
                        nowDispBig = false;
                        gameObject.transform.parent.localScale = Vector3.one;
                    }
                    else if (dispStartTime + dispDurationTime < Time.time)
                    {
                        baseBoard.SetActive(false);
                        // After the hold, the scale shrinks from 2.5 back to 1 over 0.1 s. The
                        // branch above then snaps it to one and clears nowDispBig.
                        float s = 1.0f + 1.5f * (dispScaleDurationTime - (Time.time - (dispStartTime + dispDurationTime))) / dispScaleDurationTime;
                        gameObject.transform.parent.localScale = new Vector3(s, s, s);
                    }

                }
            }

        }
    }




}

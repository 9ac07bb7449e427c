/*
 * One pooled log line that shows a text, fades it out over a given time and then reports through
 * CanWork that it is free again.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CanvasLogText : MonoBehaviour
{
    enum State
    {
        Working,
        Finished,
    }

    State state_;
    TextMeshProUGUI uGUI_;

    public float FontSize => uGUI_.fontSize;
    public RectTransform RectTransform { get; private set; }
    void Awake()
    {
        uGUI_ = GetComponent<TextMeshProUGUI>();
        RectTransform = GetComponent<RectTransform>();
        // Starting as Finished lets a new instance count as available at once.
        state_ = State.Finished;
    }

    public async UniTask Log(string text, float visibleTime)
    {
        // A call made while a fade is running is ignored.
        if (state_ == State.Working)
        {
            return;
        }
        state_ = State.Working;
        this.enabled = true;
        uGUI_.text = text ?? "";
        float counter_ = 0;
        while (counter_ < visibleTime)
        {
            counter_ += Time.deltaTime;
            Color color_ = uGUI_.color;
            // The alpha is capped at 0.5; with visibleTime 3 it stays at 0.5 until 1.5 seconds,
            // then falls, for example to 0.2 at 2.4 seconds.
            color_.a = Mathf.Clamp(1 - (counter_ / visibleTime), 0f, 0.5f);
            uGUI_.color = color_;
            await UniTask.Yield();
        }
        this.enabled = false;
        state_ = State.Finished;
    }

    public bool CanWork => state_ == State.Finished;
}

/*
 * Shows stacked on-screen log lines by reusing a pool of text objects. Log takes an idle
 * CanvasLogText from the waiting queue, or instantiates a copy of original_ when the queue is
 * empty, places it above the lines already shown and starts its three-second fade. Update returns
 * finished lines to the queue and restacks the rest from zero upward.
 */
using Cysharp.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CanvasLog : MonoBehaviour
{
    [SerializeField]
    GameObject original_;

    List<CanvasLogText> workingTexts_ = new List<CanvasLogText>();
    Queue<CanvasLogText> waitingTexts_ = new Queue<CanvasLogText>();

    public void Log(string text)
    {
        if (waitingTexts_.Count == 0)
        {
            var logObject = GameObject.Instantiate(original_, this.transform);
            var logComponent = logObject.GetComponent<CanvasLogText>();
            waitingTexts_.Enqueue(logComponent);
        }

        var result = waitingTexts_.Dequeue();

        if (workingTexts_.Count > 0)
        {
            // The new line sits above every shown line; for example, two shown lines at font size
            // 24 put it at y = 48.
            result.RectTransform.anchoredPosition = Vector2.up * workingTexts_.Sum(v => v.FontSize);
        }
        else
        {
            result.RectTransform.anchoredPosition = Vector2.zero;
        }
        result.Log(text, 3.0f);
        workingTexts_.Add(result);

    }

    void Update()
    {
        bool change_ = false;

        if (workingTexts_.Any(v => v.CanWork))
        {
            change_ = true;
            // The index advances only when nothing was removed, because RemoveAt shifts later
            // items down into slot i.
            for (int i = 0; i < workingTexts_.Count();)
            {
                if (workingTexts_[i].CanWork)
                {
                    waitingTexts_.Enqueue(workingTexts_[i]);
                    workingTexts_.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }
        }

        if (change_)
        {
            // Restacking closes the gaps left by removed lines, keeping their order.
            Vector2 position_ = Vector2.zero;
            foreach (var (v, _) in workingTexts_.Indexed())
            {
                v.RectTransform.anchoredPosition = position_;
                position_.y += v.FontSize;
            }
        }
    }
}

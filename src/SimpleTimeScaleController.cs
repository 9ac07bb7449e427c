/*
 * Sets Time.timeScale to a value rounded to one decimal, so 0.46 becomes 0.5. The result is shown
 * in an optional label at Start and after every change.
 */
using TMPro;
using UnityEngine;
public class SimpleTimeScaleController : MonoBehaviour
{
    public TextMeshProUGUI ShowTimeScaleValueText;

    public void Start()
    {
        if (ShowTimeScaleValueText != null)
        {
            ShowTimeScaleValueText.text = string.Format("TimeScale:{0}", Time.timeScale);
        }
    }
    public void SetTimeScale(float newValue)
    {
        Time.timeScale = (float)System.Math.Round(newValue, 1);
        if (ShowTimeScaleValueText != null)
        {
            ShowTimeScaleValueText.text = string.Format("TimeScale:{0}", Time.timeScale);
        }
    }
}

using UnityEngine;

/// <summary>
/// Animates one float property of its renderers' materials along a curve. It does its work while
/// enabled: enabling it (re)starts the curve from time 0, and it disables itself after the last key.
/// </summary>
public class ShaderFloatCurveSetter : MonoBehaviour
{
    [SerializeField] private string propertyName_;
    [SerializeField] private AnimationCurve curve_ = new AnimationCurve();
    [SerializeField] private Renderer[] renderers_;

    private float time_;

    private void OnEnable()
    {
        time_ = 0f;
        if (renderers_ == null || renderers_.Length == 0)
        {
            renderers_ = GetComponentsInChildren<Renderer>(true);
        }
        apply();
    }

    private void Update()
    {
        time_ += Time.deltaTime;
        apply();
        float end = curve_.length > 0 ? curve_[curve_.length - 1].time : 0f;
        if (time_ >= end)
        {
            enabled = false;
        }
    }

    private void apply()
    {
        float value = curve_.Evaluate(time_);
        foreach (var r in renderers_)
        {
            if (r == null) continue;
            foreach (var m in r.materials)
            {
                m.SetFloat(propertyName_, value);
            }
        }
    }
}

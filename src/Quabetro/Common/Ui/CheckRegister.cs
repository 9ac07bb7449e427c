using UnityEngine;

namespace Quabetro.Common.Ui
{
  public class CheckRegister : MonoBehaviour
  {
    private bool _started;

    public void Start()
  {
      DissolveMaskChecker.Instance?.BindNewFollowTarget(transform);
      _started = true;
    }

    private void OnEnable()
    {
      if (_started)
        DissolveMaskChecker.Instance?.BindNewFollowTarget(transform);
    }

    /// <summary>
    /// Binding happens in Start and again in OnEnable after Start has run, so an object that is
    /// disabled and then re-enabled is bound again.
    /// </summary>
    private void OnDisable()
    {
      DissolveMaskChecker.Instance?.RemoveFollowTarget(transform);
    }
    
    private void OnDestroy()
    {
      DissolveMaskChecker.Instance?.RemoveFollowTarget(transform);
    }
  }
}

using UnityEngine;

namespace Quabetro.Common.Ui
{
  public class CheckRegister : MonoBehaviour
  {
    public void Start()
  {
      DissolveMaskChecker.Instance?.BindNewFollowTarget(transform);
    }

    /// <summary>
    /// Binding happens only in Start, so an object that is disabled and then re-enabled stays
    /// unbound.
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

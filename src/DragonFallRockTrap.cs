/*
 * Fires a falling-rock range skill when an event arrives and hides a placeholder object. A used
 * flag makes events alternate between firing and resetting. Enable and Disable do nothing.
 */
using CharacterSystem;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon;
using Quabetro.Middleware;
using UnityEngine;
using UnityEngine.Playables;

public class DragonFallRockTrap : MonoBehaviour, IWorker, IEventInvokable
{
    [SerializeField]
    private RangeSkillCreator fallRockTrap_;

    [SerializeField]
    [Header("発動時隠したいオブジェクト")]
    private GameObject dummyObj_;
    
    public IEventInvokable.SerialInfo Serial { get; set; }

    private bool used_ = false;

    public void Disable()
    {
    }

    public void Enable()
    {
    }
    
    public async void InvokeEvent(string eventName, IReadOnlyFigure figure, object by = null)
    {
        // The first call fires at the creator's own position, the second only clears used_, and
        // the third fires again.
        if (used_)
        {
            used_ = false;
        }
        else
        {
            await ((IObjectCreator)fallRockTrap_).Invoke(fallRockTrap_.transform.position);
            dummyObj_.SetActive(false);
            used_ = true;
        }
    }
}

/*
 * Base class for traps. Awake tags the object "Trap" and then calls the subclass's init. Start
 * later calls the optional initByStart hook, so setup done in init is finished before any Start
 * logic runs.
 */
using UnityEngine;
using Quabetro.Protocol;
using Game;
using Cysharp.Threading.Tasks;
using Zenject;
using Quabetro.Middleware;
using Quabetro.MiniMap;

public abstract class BaseTrap : MonoBehaviourEx
{
    /// <summary>トラップがアクティブな時のミニマップ表示</summary>
    protected virtual void activeMiniMap()
    {
        var mapIcon = GetComponentInChildren<UiMapIcon>();
        if (mapIcon != null)
        {
            mapIcon.SetToDefault();
        }
    }

    protected abstract void init();

    void Awake()
    {
        tag = "Trap";
        init();
    }

    void Start()
    {
        initByStart();
    }

    protected virtual void initByStart()
    {
    }
}

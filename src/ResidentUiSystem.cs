/*
 * Builds the resident UI layer. It gives the browser its camera, then loads each listed UI prefab
 * under this transform one after another while the canvas is hidden, injects dependencies into
 * each and registers mediator members. Once all prefabs are in place, it shows the canvas, hands
 * GameManager a setter for the canvas sorting order and reports that UI creation has finished.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;
using BrowserUi;
using Ui;
using Zenject;

#nullable enable
public class ResidentUiSystem : MonoBehaviour
{
    [Label("Self Camera")]
    [SerializeField]
    private Camera selfCamera_ = null!;

    [Label("CanvasGroup")]
    [SerializeField]
    private CanvasGroup canvasGroup_ = null!;

    [Label("Canvas")]
    [SerializeField]
    private Canvas canvas_ = null!;
    
    [Inject]
    private DiContainer container_ = null!;

    private CanvasGroup CanvasGroup => canvasGroup_;

    /// <summary>
    /// List order is both load order and sibling order, so later entries draw over earlier ones
    /// within this canvas.
    /// </summary>
    private readonly List<string> prefabs_ = new List<string>()
    {
        "FigureHudView",
        "PartyPlanView",
        "MapDebugView",
        "BossInfoView",
        "PartyStatusView",
        "PlayerHudView",
        "GameNotificationView",
        "CutinEventView",
        "ShowMessageView",
        "FullScreenOverlayView",
        "FigureDebugMenuView",
        "SummonDebugMenuView",
        "PlayTimeIndicatorView"
    };

    public void Awake()
    {
        Browser.Instance.SetCamera(selfCamera_);
        createPrefabs();
    }

    private async UniTask createPrefabs()
    {
        // The canvas stays transparent until every prefab exists, so a partly built UI is never
        // visible.
        CanvasGroup.alpha = 0f;

        var index = 0;

        foreach (var prefabName in prefabs_)
        {
            var i = index;
            index++;
            await doCreatePrefab(prefabName, i);
        }

        CanvasGroup.alpha = 1f;

        GameManager.Instance.SetResidentUiOrder = setOrder;

        GameManager.Instance.OnUiCreateFinished();
    }

    private void setOrder(int value)
    {
        canvas_.sortingOrder = value;
    }

    private async UniTask doCreatePrefab(string prefabName, int index)
    {
        var uiObject = await Toybox.Instance.CreateUi(prefabName, this.GetCancellationTokenOnDestroy(), this.transform);

        // Injection runs before the object is registered with the UI mediator.
        container_.InjectGameObject(uiObject);

        uiObject.transform.SetSiblingIndex(index);

        if (uiObject.TryGetComponent(out Ui.UiMediator.UiSetting.IMediatorSettingMember member))
        {
            GameManager.Ui.AddControlUi(member);
        }
    }
}

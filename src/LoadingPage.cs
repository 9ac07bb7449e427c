/*
 * A loading screen page. Activation switches the shared Browser canvas to overlay mode, records a
 * start time and starts a loop that redraws the "Now Loading" text every 500 ms. Deactivation
 * cancels that loop and puts the canvas back in camera mode. While the page is active, Update
 * shows the elapsed real time, and a map-created subscription stores the new map's template id so
 * the loop can add it to the text.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Ui;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Object = UnityEngine.Object;

public class LoadingPage : Page
{
    public TMPro.TextMeshProUGUI TimeText;
    public TMPro.TextMeshProUGUI LoadingText;

    /// <summary>
    /// A new source is created on each activation and cancelled on deactivation, so
    /// OnDeactivatePage relies on OnActivatePage having run.
    /// </summary>
    private CancellationTokenSource loadingUpdateCts_;

    private float stertTime_;

    private int mapTemplateId_;
    async UniTaskVoid loadingUpdate(CancellationToken cancellationToken)
    {
        // count cycles 1, 2, 3, 1, …, and the text is rebuilt from scratch on each tick. For
        // example, the third tick shows "Now Loading...".
        var count = 1;
        while (true)
        {
            await UniTask.Delay(500, cancellationToken: cancellationToken);
            LoadingText.text = "Now Loading";
            for (int i = 0; i < count; i++)
            {
                LoadingText.text += ".";
            }
            // The id stays 0 until a map is created, so before that the id line is left off.
            if (mapTemplateId_ > 0)
            {
                LoadingText.text += $"\n(MapId: {mapTemplateId_})";
            }

            count = count < 3 ? count + 1 : 1;
        }
    }
    public override void OnActivatePage(PageOption opt)
    {
        //CrossRay対策でここでCanvasRenderModeを変更する
        MonoSingleton<Browser>.Instance.Canvas.renderMode = RenderMode.ScreenSpaceOverlay;

        // The subscription is tied to the GameObject's lifetime, not to deactivation, so one more
        // is added on each activation. All of them write the same field.
        GameMaster.GameBoard.OnCreateMap.Subscribe(res =>
        {
            mapTemplateId_ = GameMaster.ReadField.Map.TemplateId;
        }).AddTo(this.gameObject);

        if (GameSetting.IsRelease)
        {
            TimeText.gameObject.SetActiveEx(false);
        }
        // realtimeSinceStartup ignores timeScale, so the timer keeps counting while the game is
        // paused.
        stertTime_ = Time.realtimeSinceStartup;
        loadingUpdateCts_ = new CancellationTokenSource();
        loadingUpdate(loadingUpdateCts_.Token).Forget();
    }
    public override UniTask OnDeactivatePage()
    {
        loadingUpdateCts_.Cancel();
        //CrossRay対策でここでCanvasRenderModeを変更する
        MonoSingleton<Browser>.Instance.Canvas.renderMode = RenderMode.ScreenSpaceCamera;

        return UniTask.CompletedTask;
    }

    private void Update()
    {
        var time = Time.realtimeSinceStartup - stertTime_;
        var elapsed = System.TimeSpan.FromSeconds(time);
        // Hours over 24 roll into Days, which are not shown. For example, 75.4 s gives 00:01:15.
        TimeText.text = $"{elapsed.Hours:00}:{elapsed.Minutes:00}:{elapsed.Seconds:00}";
    }
}

// The page/modal browser on the "Browser" canvas: one current page, a stack of modals above it.
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// A page or modal path is its type's name, full (typeof(T).ToString()) or short (nameof); its prefab is "Ui/" + the
/// short name, loaded through Toybox, and the instance gets the type's component if the prefab lacks it. GoTo makes
/// the new page current before its first await, then runs the old page's exit hooks and the new page's entry hooks,
/// with the IPageListener on the Browser (if any) around them. Pages are rebuilt on every visit; Back goes to the
/// previous page in the history.
/// </summary>
public class Browser : MonoSingleton<Browser>
{
    const float FadeSeconds = 0.2f;

    static readonly Dictionary<string, Type> types_ = new Dictionary<string, Type>();

    readonly List<(string Path, PageOption Option)> history_ = new List<(string, PageOption)>();
    readonly List<Modal> modals_ = new List<Modal>();
    readonly HashSet<Modal> denyingModals_ = new HashSet<Modal>();
    Page current_;
    PageOption currentOption_;
    UniTaskCompletionSource<object> currentLeft_;
    int denyGoTo_;
    Canvas canvas_;
    IUiInputAction openedOver_;
    int openedFrame_ = -1;

    public Canvas Canvas => canvas_ != null ? canvas_ : canvas_ = GetComponent<Canvas>();

    /// <summary>
    /// The page on screen (null before the first GoTo).
    /// </summary>
    public Page CurrentPage => current_;

    /// <summary>
    /// Open modals, bottom first.
    /// </summary>
    public IReadOnlyList<Modal> Modals => modals_;

    public Page GetCurrentPage() => current_;

    public Modal GetTopModal() => modals_.Count > 0 ? modals_[modals_.Count - 1] : null;

    /// <summary>
    /// Input goes to the top modal, else to the current page; in the frame a page or modal opens, to what had it before
    /// (the press that opens a page presses nothing in it).
    /// </summary>
    public IUiInputAction GetCurrentUiAction() =>
        openedFrame_ == Time.frameCount && openedOver_ is UnityEngine.Object over && over ? openedOver_ : modals_.Count > 0 ? GetTopModal() : current_;

    void opening()
    {
        if (openedFrame_ == Time.frameCount) return;
        openedOver_ = modals_.Count > 0 ? GetTopModal() : current_;
        openedFrame_ = Time.frameCount;
    }

    /// <summary>
    /// The camera the canvas is drawn through in ScreenSpaceCamera mode (ResidentUiSystem's UI camera).
    /// </summary>
    public Camera UiCamera { get; private set; }

    public void SetCamera(Camera camera) => UiCamera = camera;

    public static UniTask GoTo(string pagePath, PageOption opt = null) => Instance.goTo(pagePath, opt, true);

    /// <summary>
    /// Opens the page and completes once that page has been left again.
    /// </summary>
    public static async UniTask AsyncGoTo(string pagePath, PageOption opt = null)
    {
        var browser = Instance;
        var before = browser.currentLeft_;
        var transition = browser.goTo(pagePath, opt, true);
        var left = browser.currentLeft_;
        await transition;
        if (left != before) await left.Task;
    }

    /// <summary>
    /// Goes to the previous page, unless the current page refuses (OnBackKeyPushed) or there is none.
    /// </summary>
    public static void Back()
    {
        var browser = Instance;
        if (browser.current_ != null && !browser.current_.OnBackKeyPushed(browser.currentOption_)) return;
        if (browser.history_.Count < 2) return;
        browser.history_.RemoveAt(browser.history_.Count - 1);
        var (path, opt) = browser.history_[browser.history_.Count - 1];
        browser.goTo(path, opt, false).Forget();
    }

    /// <summary>
    /// GoTo is ignored from one DenyGoTo until the matching AllowGoTo (calls nest).
    /// </summary>
    public static void DenyGoTo() => Instance.denyGoTo_++;

    public static void AllowGoTo() => Instance.denyGoTo_ = Math.Max(0, Instance.denyGoTo_ - 1);

    /// <summary>
    /// Opens a modal on top and completes with its ModalResult when it closes (default when that is not an R). The
    /// modal is the top modal by the time this returns its task.
    /// </summary>
    public static UniTask<R> ShowModal<R>(string modalPath, ModalOption opt = null) => Instance.showModal<R>(modalPath, opt);

    /// <summary>
    /// Closes the highest open modal of that type.
    /// </summary>
    public static void CloseModal(string modalTypeName, ModalOption opt = null)
    {
        var browser = Instance;
        var modal = browser.modals_.LastOrDefault(m => m.GetType().Name == modalTypeName);
        if (modal != null) browser.close(modal, opt);
    }

    /// <summary>
    /// Closes the highest open modal of that type together with every modal opened above it.
    /// </summary>
    public static void CloseHighestModal(string modalTypeName, ModalOption opt = null)
    {
        var browser = Instance;
        var index = browser.modals_.FindLastIndex(m => m.GetType().Name == modalTypeName);
        if (index < 0) return;
        while (browser.modals_.Count > index) browser.close(browser.modals_[browser.modals_.Count - 1], opt);
    }

    public static void CloseAllModal()
    {
        var browser = Instance;
        while (browser.modals_.Count > 0) browser.close(browser.modals_[browser.modals_.Count - 1], null);
    }

    public static UniTask FadeOut() => Instance.fade(0f);

    public static UniTask FadeIn() => Instance.fade(1f);

    UniTask goTo(string path, PageOption opt, bool addToHistory)
    {
        if (denyGoTo_ > 0)
        {
            Logger.LogWarning($"GoTo {path} denied", nameof(Browser));
            return UniTask.CompletedTask;
        }

        var type = resolve(path, typeof(Page));
        if (type == null) return UniTask.CompletedTask;
        opt ??= new PageOption();
        if (addToHistory)
        {
            var i = history_.FindLastIndex(h => h.Path == path);
            if (i >= 0) history_.RemoveRange(i, history_.Count - i);
            history_.Add((path, opt));
        }

        // The same page again only changes its state.
        if (current_ != null && current_.GetType() == type)
        {
            currentOption_ = opt;
            current_.OnChangeState(opt);
            return UniTask.CompletedTask;
        }

        var listener = GetComponent<IPageListener>();
        listener?.BeforeChange(opt);
        var old = current_;
        var oldLeft = currentLeft_;
        old?.OnSaveState(currentOption_);

        opening();
        var page = (Page)create(type);
        page.transform.SetSiblingIndex(0);
        current_ = page;
        currentOption_ = opt;
        currentLeft_ = new UniTaskCompletionSource<object>();
        return change(old, oldLeft, page, opt, listener);
    }

    async UniTask change(Page old, UniTaskCompletionSource<object> oldLeft, Page page, PageOption opt, IPageListener listener)
    {
        if (old != null)
        {
            // A page that fails to close is still removed, so that the next one opens.
            try
            {
                if (listener != null) await listener.Fadeout(opt);
                await old.OnDeactivatePage();
                old.OnFinishPage();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            Destroy(old.gameObject);
            oldLeft?.TrySetResult(null);
        }

        page.OnStartPage(opt);
        if (listener != null) await listener.BeforeLoadPage(opt);
        await page.OnLoadPage(opt);
        if (listener != null) await listener.AfterLoadPage(opt);
        page.OnActivatePage(opt);
        delayInput(page, opt).Forget();
        if (listener != null) await listener.FadeIn(opt);
        await page.AfterActivate(opt);
        if (listener != null) await listener.AfterActivate(opt);
        await page.OnFinishGoTo(opt);
    }

    async UniTask<R> showModal<R>(string path, ModalOption opt)
    {
        var type = resolve(path, typeof(Modal));
        if (type == null) return default;
        opt ??= new ModalOption();
        if (opt.CloseWhenShow) CloseAllModal();

        opening();
        var modal = (Modal)create(type);
        modal.transform.SetAsLastSibling();
        modal.OnClose = new UniTaskCompletionSource<object>();
        modals_.Add(modal);
        if (opt.DenyGoTo && denyingModals_.Add(modal)) denyGoTo_++;

        modal.OnStartWidget(opt);
        modal.OnActivateWidget(opt);
        delayInput(modal, opt).Forget();

        var result = await modal.OnClose.Task;
        return result is R r ? r : default;
    }

    void close(Modal modal, ModalOption opt)
    {
        modals_.Remove(modal);
        if (denyingModals_.Remove(modal)) denyGoTo_ = Math.Max(0, denyGoTo_ - 1);
        modal.IsClose = true;
        try
        {
            modal.OnFinishWidget(opt ?? new ModalOption());
        }
        finally
        {
            Destroy(modal.gameObject);
            modal.ReturnResult();
        }
    }

    /// <summary>
    /// Instantiates "Ui/" + the type's name under the canvas and returns its component of that type.
    /// </summary>
    Component create(Type type)
    {
        var prefab = Toybox.Instance.LoadAsset<GameObject>("Ui/" + type.Name);
        GameObject go;
        if (prefab != null)
        {
            go = Instantiate(prefab, transform, false);
        }
        else
        {
            go = new GameObject(type.Name, typeof(RectTransform));
            go.transform.SetParent(transform, false);
        }

        go.name = type.Name;
        var component = go.GetComponent(type);
        if (component == null) component = go.AddComponent(type);
        if (!go.activeSelf) go.SetActive(true);

        if (component is Page page && page.CanvasGroup == null) page.CanvasGroup = canvasGroupOf(go);
        if (component is Modal modal && modal.CanvasGroup == null) modal.CanvasGroup = canvasGroupOf(go);
        return component;
    }

    static CanvasGroup canvasGroupOf(GameObject go)
    {
        var group = go.GetComponent<CanvasGroup>();
        return group != null ? group : go.AddComponent<CanvasGroup>();
    }

    static Type resolve(string path, Type baseType)
    {
        if (!types_.TryGetValue(path ?? "", out var type))
        {
            var assembly = typeof(Browser).Assembly;
            type = assembly.GetType(path ?? "") ?? assembly.GetTypes().FirstOrDefault(t => t.Name == path && !t.IsAbstract && baseType.IsAssignableFrom(t));
            types_[path ?? ""] = type;
        }

        if (type != null && !type.IsAbstract && baseType.IsAssignableFrom(type)) return type;
        Logger.LogError($"no {baseType.Name} named {path}", nameof(Browser));
        return null;
    }

    static async UniTaskVoid delayInput(IUiInputAction target, PageOption opt)
    {
        if (opt.DelayAcceptInputSecond <= 0) return;
        target.CanDoAction = false;
        await UniTask.Delay((int)(opt.DelayAcceptInputSecond * 1000), true);
        target.CanDoAction = true;
    }

    async UniTask fade(float to)
    {
        var group = canvasGroupOf(gameObject);
        var from = group.alpha;
        for (var t = 0f; t < FadeSeconds; t += Time.unscaledDeltaTime)
        {
            group.alpha = Mathf.Lerp(from, to, t / FadeSeconds);
            await UniTask.Yield();
        }

        group.alpha = to;
    }
}

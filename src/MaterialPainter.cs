using CharacterSystem;
using System;
using Command;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using Common.MultiAttributeValue;
using Cysharp.Threading.Tasks;
using Unity.Mathematics;
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// テクスチャ塗るやつだぜ
/// </summary>
public class MaterialPainter : MonoBehaviour, IMaterialOperator, ICharacterEffectOperator
{
#if UNITY_STANDALONE
    public static bool CanUseDebugColor = true;
#else
    public static bool CanUseDebugColor = false;
#endif
    #region fields
    private Material fullBodyMaterialCache_;

    private const string MATERIAL_NAME = "BodyEffect";

    private Dictionary<string, CancellationTokenSource> materialProcessCts_ = new Dictionary<string, CancellationTokenSource>();
    private Dictionary<string, UniTask> materialProcessTasks_ = new Dictionary<string, UniTask>();

    // 描画対象のRenderer
    public List<Renderer> RendererCache;
    #endregion

    #region define
    private Dictionary<string, Color> effectColorDic_ = new Dictionary<string, Color>()
    {
        {"CriticalDamage", new Color32(255, 208, 0, 255)},
        {"Damage", new Color32(255, 0, 0, 255)},
        {"Heal", new Color32(0, 255, 30, 255)},
        {"Parry",new Color32(255, 255, 255, 255)},
        {"Red", new Color32(255, 0, 0, 255)},
        {"Green", new Color32(0, 255, 30, 255)},
        {"Yellow", new Color32(255, 255, 0, 255)},
    };
    #endregion

    // Shader Key
    private int shaderRimFade_;
    private int shaderMainMapLerp_;
    private int shaderRimColor_;

    /// <summary>
    /// しょきか～
    /// </summary>
    public void Init()
    {
        // シェーダーのプロパティIDを取得しておく
        shaderPropertyInit();

        //キャッシュするマテリアルの生成を行う
        setupMaterialCache().Forget();
    } 
    
    public async UniTaskVoid SettingRendererCache(GameObject targetModelObject, IReadOnlyFigure figure)
    {
        RendererCache = new List<Renderer>(targetModelObject.GetComponentsInChildren<Renderer>(true)
            .Where(i => !i.TryGetComponent<SpriteRenderer>(out _)));
        RendererCache.ForEach(a => a.sharedMaterials = (Material[])a.materials.Clone());
    }

    /// <summary>
    /// 輪郭ペイントマテリアルを
    /// </summary>
    private async UniTaskVoid setupOutline()
    {
        var ignoreList = new List<Transform>();

        // シェーダーコンテンツを作ってもらう
        var outline = await Singleton<Toybox>.Instance.CreateMaterial($"CommonBodyOutline", this.GetCancellationTokenOnDestroy());

        // シェーダーコンテンツが作られてるならみんなに貼る
        if (outline != null)
        {
            RendererCache.ForEach(a =>
            {
                if (ignoreList.Contains(a.transform)) return;

                // 同じシェーダのマテリアルが貼られていなかったら貼り付ける
                if (a.materials.AnyFast(i => i.shader.name.Length == outline.shader.name.Length && i.shader.name == outline.shader.name) == false)
                {
                    a.materials = a.materials.Append(outline).ToArray();
                }
            });
        }
    }

    /// <summary>
    /// 表情ペイントマテリアルをつくるよ
    /// </summary>
    private async UniTaskVoid setupMaterialCache()
    {
        // まず各キャラのシェーダをもつマテリアルを取得する
        var originMaterial = await Singleton<Toybox>.Instance.CreateMaterial(MATERIAL_NAME, this.GetCancellationTokenOnDestroy());
        var material = new Material(originMaterial);

        material.SetFloat(shaderRimFade_, 0f);

        this.fullBodyMaterialCache_ = material;
    }

    /// <summary>
    /// このクラスで使用するシェーダーのプロパティを取得しておく
    /// </summary>
    private void shaderPropertyInit()
    {
        shaderRimFade_ = Shader.PropertyToID("_RimFade");
        shaderMainMapLerp_ = Shader.PropertyToID("_MainMapLerp");
        shaderRimColor_ = Shader.PropertyToID("_RimColor");
    }

    /// <summary>
    /// _RimFadeを0にして，輪郭線の陰影を削除する
    /// </summary>
    public void SetMaterialCacheRimFadeZero()
    {
        fullBodyMaterialCache_.SetFloat(shaderRimFade_, 0f);
    }

    #region ShaderProcess

    /// <summary>
    /// シェーダの処理を行う
    /// (エフェクトマスターから流れてくるイベントで呼ばれる)
    /// </summary>
    public async UniTask DoMaterialProcess(string materialName, MaterialSettingEventResponse.Types.Type resType, GameObject targetObject, string avatarKey, int activeFrame = 0)
    {
        // テクスチャを適用対象の番号にあわせてロードしてくる
        Material originMaterial = null;
        if (resType != MaterialSettingEventResponse.Types.Type.Change)
        {
            originMaterial = await Singleton<Toybox>.Instance.CreateMaterial(materialName, this.GetCancellationTokenOnDestroy());

            if (originMaterial == null && resType != MaterialSettingEventResponse.Types.Type.Change)
                Logger.LogError("Not found target material " + materialName, "FigureDamageEffect: onMaterialSettingEvent");
        }

        var processNeedData = new ShaderProcessData()
        {
            materialName = materialName,
            Painter = this,
            ActiveFrame = activeFrame
        };

        // シェーダの処理
        switch (resType)
        {
            case MaterialSettingEventResponse.Types.Type.Add:
                //シェーダの追加処理
                doAdd(originMaterial, processNeedData);
                break;

            case MaterialSettingEventResponse.Types.Type.Remove:
                //シェーダの削除処理
                doRemove(originMaterial, processNeedData);
                break;

            case MaterialSettingEventResponse.Types.Type.Change:
                doChange(originMaterial, processNeedData, targetObject, avatarKey);
                break;
        }
    }

    private void doAdd(Material originMaterial, ShaderProcessData data)
    {
        // 一応クローンする
        var newMaterial = Instantiate(originMaterial);

        bool useSpecialProcess = tryGetSpecialShaderProcess(originMaterial, out var paintShaderProcess);
        if (useSpecialProcess)
        {
            // 事前処理を行う
            paintShaderProcess.BeforeAdd(newMaterial, data).Forget();
        }

        foreach (var target in RendererCache)
        {
            if (useSpecialProcess)
            {
                paintShaderProcess.Add(newMaterial, target, data).Forget();

                if (paintShaderProcess.UseGeneralProcess == false) continue;
            }
            

            var targetMaterialList = target.sharedMaterials.ToList();
            var notYetAdded = targetMaterialList.AnyFast(mat => mat && mat.name.Contains(newMaterial.name)) == false;
            if (notYetAdded)
            {
                targetMaterialList.Add(newMaterial);
                target.materials = targetMaterialList.ToArray();
            }
        }
    }

    private bool tryGetSpecialShaderProcess(Material originMaterial, out BaseMaterialPaintShaderProcess process)
    {
        process = null;

        //限定の処理
        var isBuffShader = originMaterial.name.Contains("BuffOutline");
        if (originMaterial.shader.name.Contains("SimpleOutline") && !isBuffShader)
        {
            // 一部のシェーダだけスキップ
            var isSkip = SimpleOutlineShaderProcess.SkipList(originMaterial.name);
            if (!isSkip)
            {
                process = new SimpleOutlineShaderProcess();
            }
        }
        else if (originMaterial.shader.name.Contains("FlowShader"))
        {
            process = new FlowShaderProcess();
        }
        else if (originMaterial.name.Contains("Icicle"))
        {
            process = new IcicleProcess();
        }
        else if (originMaterial.name.Contains("Electricity"))
        {
            process = new ElectricityProcess();
        }
        else if (isBuffShader)
        {
            if (originMaterial.name.Contains("BuffOutlineWhite"))
            {
                process = new RecoverBuffOutlineMaterialProcess();
                return true;
            }
            process = new BuffProcess();
        }

        return process != null;
    }

    private void doRemove(Material originMaterial, ShaderProcessData data)
    {
        // 事前処理を行うか
        var useSpecialProcess = tryGetSpecialShaderProcess(originMaterial, out var paintShaderProcess);
        if (useSpecialProcess)
        {
            paintShaderProcess.BeforeRemove(data).Forget();
        }


        var removeList = new HashSet<Material>();
        foreach (var target in RendererCache)
        {

            // SpecialShaderProcess
            if (useSpecialProcess)
            {

                paintShaderProcess.Remove(target, data).Forget();

                // 一般処理 
                if (!paintShaderProcess.UseGeneralProcess) continue;
            }

            //対象レンダラのマテリアルリストの取得
            var targetMaterialList = target.sharedMaterials.ToList();

            //対象レンダラから指定したマテリアルを捜索＆リストに格納
            foreach (var material in targetMaterialList)
            {
                if ((bool)material && material.name.Contains(data.materialName)) 
                    removeList.Add(material);
            }

            //対象レンダラから指定したマテリアルを削除して設定
            targetMaterialList.RemoveAll(mat =>
                mat && mat.name.Contains(data.materialName));

            target.materials = targetMaterialList.ToArray();
        }

        foreach (var removeMaterial in removeList)
        {
            Destroy(removeMaterial);
        }
    }

    private void doChange(Material originMaterial, ShaderProcessData data, GameObject targetModelObject, string avatarKey)
    {
        if (tryGetMaterialChangeProcess(avatarKey, data, out BaseMaterialProcess process) == false) return;

        if (materialProcessTasks_.TryGetValue(process.ProcessName, out UniTask processTask) && processTask.GetAwaiter().IsCompleted == false)
        {
            Logger.Log($"MaterialProcess Processing. Name: {data.materialName}, PorcessName: {process.ProcessName}", "MaterialPaint");
            return;
        }

        //すべてのプロセスを停止する
        foreach (var checkProc in materialProcessCts_)
        {
            var cts = checkProc.Value;
            var name = checkProc.Key;
            cts.Cancel();
        }

        //MaterialProcessのCancelProcessNameに含まれるプロセスを停止する
        foreach (var cancelProcessName in process.CancelProcessName)
        {
            if (!materialProcessCts_.TryGetValue(cancelProcessName, out CancellationTokenSource cts)) continue;
            Logger.Log($"MaterialProcess Other Process Cancel. Name: {data.materialName}, PorcessName: {process.ProcessName}, CancelPorcessName: {process.CancelProcessName}", "MaterialPaint");
            cts.Cancel();
        }

        //変更対象のプロセス
        Logger.Log($"MaterialProcess Run Process. Name: {data.materialName}", "MaterialPaint");
        var processCts = new CancellationTokenSource();
        materialProcessCts_[data.materialName] = processCts;
        materialProcessTasks_[process.ProcessName] = process.DoProcess(RendererCache, targetModelObject, processCts.Token);
    }

    private bool tryGetMaterialChangeProcess(string avatarKey, ShaderProcessData processData, out BaseMaterialProcess process)
    {
        process = null;

        switch (processData.materialName)
        {
            case "AngryEffectOn":
                if (avatarKey == "Minotaur")
                {
                    var angryEffectOnInfo = new CharacterTextureBlend.BlendData()
                    {
                        BlendStartIndex = 0,
                        BlendEndIndex = 1,
                        BlendStep = new[] { 0f, 1f },
                        DelayPerChange = 1,
                    };
                    process = new CharacterTextureBlend(angryEffectOnInfo, "BodyEffect", new[] { "AngryEffectOff" });
                }
                break;
            case "AngryEffectOff":
                if (avatarKey == "Minotaur")
                {
                    var angryEffectOffInfo = new CharacterTextureBlend.BlendData()
                    {
                        BlendStartIndex = 0,
                        BlendEndIndex = 1,
                        BlendStep = new[] { 1f, 0f },
                        DelayPerChange = 5,
                    };
                    process = new CharacterTextureBlend(angryEffectOffInfo, "BodyEffect", new[] { "AngryEffectOn" });
                }
                break;
            case "FadeOut":
                setQuickOutlineToOnDeath();
                process = new CharacterFade("CharacterDeathFadeOutProcess", processData.ActiveFrame * Time.fixedDeltaTime, 1, 0, new[] { "CharacterDeathFadeInProcess", "OnVisibleFadeInProcess", "OnVisibleFadeOutProcess" });
                break;

            case "FadeIn":
                setQuickOutlineToDefault();
                process = new CharacterFade("CharacterDeathFadeInProcess", processData.ActiveFrame * Time.fixedDeltaTime, 0, 1, new[] { "CharacterDeathFadeOutProcess", "OnVisibleFadeInProcess", "OnVisibleFadeOutProcess" });
                break;

            case "OnVisibleFadeOut":
                setQuickOutlineToOnDeath();
                process = new CharacterFade("OnVisibleFadeOutProcess", 0.04f, 1, 0, new[] { "OnVisibleFadeInProcess" });
                break;

            case "OnVisibleFadeIn":
                setQuickOutlineToDefault();
                process = new CharacterFade("OnVisibleFadeInProcess", 0.08f, 0, 1, new[] { "OnVisibleFadeOutProcess" });
                break;

            case "BurnDead":
                process = new ColorBlend("BurnDead", 0.04f, Color.black);
                break;

            case "Reset":
                process = new ColorBlend("Reset", 0.04f, Color.white);
                break;
            case "RemoveBodyEffect":
                process = new RemoveBodyEffect("RemoveBodyEffect");
                break;
            case "HideBodyEffect":
                process = new ControlBodyEffect(false, "HideBodyEffect", new []{ "ShowBodyEffect" });
                break;
            case "ShowBodyEffect":
                process = new ControlBodyEffect(true, "ShowBodyEffect", new []{ "HideBodyEffect" });
                break;
        }

        return process != null;
    }

    private void setQuickOutlineToDefault()
    {
        var outlines = GetComponentsInChildren<QuickOutline>();
        foreach (var outline in outlines)
        {
            outline.OutlineColor = outline.Default.OutlineColor;
            outline.OutlineWidth = outline.Default.OutlineWidth;
            outline.UpdateMaterialProperties();
        }
    }

    private void setQuickOutlineToOnDeath()
    {
        var outlines = GetComponentsInChildren<QuickOutline>();
        foreach (var outline in outlines)
        {
            outline.OutlineColor = outline.OnDeath.OutlineColor;
            outline.OutlineWidth = outline.OnDeath.OutlineWidth;
            outline.UpdateMaterialProperties();
        }
    }

    public async UniTask DoOnDeathProcess(GameObject targetObject, string avatarKey, int endStepIndex, CancellationToken cts)
    {
        RemoveAllColor();
        if (tryGetMaterialProcessOnDeath(avatarKey, endStepIndex, out BaseMaterialProcess process))
        {
            await process.DoProcess(RendererCache, targetObject, cts);
        }
    }

    private bool tryGetMaterialProcessOnDeath(string avatarKey, int endStepIndex, out BaseMaterialProcess process)
    {
        process = null;
        switch (avatarKey)
        {
            case "Laios":
            case "Marcille":
            case "Senshi":
            case "Chilchuck":
            case "DamagedTexture":
                var allOutlines = GetComponentsInChildren<QuickOutline>();
                for (int i = 0; i < allOutlines.Length; i++)
                {
                    allOutlines[i].OutlineColor = Color.black;
                    allOutlines[i].OutlineWidth = 0.1f;
                    allOutlines[i].UpdateMaterialProperties();
                }

                var dieInfo = new CharacterTextureBlend.BlendData()
                {
                    BlendEndIndex = endStepIndex,
                    BlendStep = new[] { 0f, 0.75f, 1f },
                    DelayPerChange = 50,
                };
                process = new CharacterTextureBlend(dieInfo, "CharacterDeathProcess", new[] { "CharacterDeathProcess" });
                break;
        }

        return process != null;
    }

    #endregion

    #region BodyEffect
    /// <summary>
    /// エフェクトカラーで全身に着色する
    /// 点滅する
    /// </summary>
    /// <param name="name">色の指定</param>
    public async UniTask PlayWholeBodyColorEffect(string name, CancellationToken cancellationToken)
    {
        SetAllColor(name, 0f);
        var fadeCounter = 1f;
        while (fadeCounter > 0)
        {
            if (cancellationToken.IsCancellationRequested) break;

            fadeCounter -= 0.25f;
            fullBodyMaterialCache_.SetFloat(shaderRimFade_, fadeCounter);

            if (await UniTask.Delay(50, cancellationToken: cancellationToken).SuppressCancellationThrow()) break;
        }
        fullBodyMaterialCache_.SetFloat(shaderRimFade_, 0f);

        RemoveAllColor();
    }

    /// <summary>
    /// 全身を着色する
    /// </summary>
    /// <param name="name">色の指定</param>
    public void SetAllColor(string name, float defaultRimValue = 0f)
    {
        if (effectColorDic_.TryGetValue(name, out var color))
        {
            SetAllColor(color, defaultRimValue);
        }
    }

    public void SetAllColor(Color color, float defaultRimValue = 0f)
    {
        setRenderListColor(color);
        if (defaultRimValue != 0f)
        {
            fullBodyMaterialCache_.SetFloat(shaderRimFade_, defaultRimValue);
        }
    }

    /// <summary>
    /// 画像全部剥がす
    /// </summary>
    public void RemoveAllColor()
    {
        removeRendererAllMaterials(RendererCache);
    }

    /// <summary>
    /// 描画対象の色を変える
    /// </summary>
    private void setRenderListColor(Color color)
    {
        fullBodyMaterialCache_.SetColor(shaderRimColor_, color);
        foreach (var target in RendererCache)
        {
            //レンダラがもつマテリアルに対して色を変えたマテリアルを足す
            var materials = target.sharedMaterials.ToList();
            materials.Add(fullBodyMaterialCache_);

            target.materials = materials.ToArray();
        }
    }

    /// <summary>
    /// 描画対象全てのマテリアルから指定のマテリアルを削除する
    /// </summary>
    private void removeRendererAllMaterials(List<Renderer> rendererList)
    {
        foreach (var target in rendererList)
        {
            var materials = target.sharedMaterials.ToList();
            materials.RemoveAll(mat =>
                mat && mat == fullBodyMaterialCache_);

            target.materials = materials.ToArray();
        }
    }
    #endregion

    #region TransParent
    
    /// <summary>
    /// アルファ値が特定値か判定する
    /// </summary>
    /// <param name="value">特定値</param>
    public bool IsAlphaFadeEqual(float value) 
    {
        var alphaFadeId = Shader.PropertyToID("_AlphaFade");

        foreach (var renderer in RendererCache)
        {
            foreach (var material in renderer.materials)
            {
                if (!material.HasProperty(alphaFadeId)) continue;
                    if (material.GetFloat(alphaFadeId) == value) return true;
            }
        }

        return false; 
    }

    /// <summary>
    /// 指定秒数で透明になる
    /// </summary>
    public async UniTask FadeIn(float second = 1f)
    {
        await fadeProcess(0, 1, second);
    }

    /// <summary>
    /// 指定秒数で不透明になる
    /// </summary>
    public async UniTask FadeOut(float second = 1f)
    {
        await fadeProcess(1, 0, second);
    }

    public async UniTask Fade(float second, float goalAlpha)
    {
        await fadeProcess(getCurrentAlpha(), goalAlpha, second);
    }

    private float getCurrentAlpha()
    {
        var alphaFadeId = Shader.PropertyToID("_AlphaFade");
        foreach (var renderer in RendererCache)
        {
            foreach (var material in renderer.materials)
            {
                if (!material.HasProperty(alphaFadeId)) continue;
                return material.GetFloat(alphaFadeId);
            }
        }

        return 0f;
    }

    /// <summary>
    /// 指定した時間でアルファ値をフェードする
    /// </summary>
    private async UniTask fadeProcess(float startValue, float endValue, float fadeTime)
    {
        var rendererList = RendererCache;
        var shaderKey = Shader.PropertyToID("_AlphaFade");
        var startTime = Time.time;
        var goalTime = Time.time + fadeTime;

        while (Time.time < goalTime)
        {
            var rate = (Time.time - startTime) / fadeTime;

            var currentValue = Mathf.Lerp(startValue, endValue, rate);
            currentValue = Mathf.Clamp(currentValue, 0.0f, 1.0f);

            foreach (var render in rendererList)
            {
                if (render == null) continue;

                foreach (var mat in render.materials)
                {
                    if (mat == null) continue;
                    mat.SetFloat(shaderKey, currentValue);
                }
            }

            await UniTask.WaitForEndOfFrame(this.gameObject.GetCancellationTokenOnDestroy());
        }

        foreach (var render in rendererList)
        {
            if (render == null) continue;

            foreach (var mat in render.materials)
            {
                if (mat == null) continue;
                mat.SetFloat(shaderKey, endValue);
            }
        }
    }

    #endregion

    /// <summary>
    /// キャッシュしたマテリアルを消す
    /// </summary>
    private void cacheClear()
    {
        fullBodyMaterialCache_ = null;
    }

    /// <summary>
    /// シェーダのプロパティの変更からさらにスペシャルな処理を持つシェーダもあるのでその辺の動的割り当て
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public async UniTask FadeProperty<T>(MaterialOperation<T> operation, ICommonTime time, CancellationToken cancellationToken)
    {
        var allTask = new List<UniTask>();
        var validMaterials = getValidMaterials(operation.MaterialName, operation.PropertyName, operation.Mesh);
        foreach (var material in validMaterials)
        {
            var startValue = operation.PropertyOperator.GetProperty(material, operation.PropertyName);
            var cancel = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, this.GetCancellationTokenOnDestroy());
            allTask.Add(time.Fade(cancel.Token, startValue, operation.GoalValue, newValue => operation.PropertyOperator.SetProperty(material, operation.PropertyName, newValue), (s, e, r) => operation.PropertyOperator.LerpProperty(s, e, r)));
        }

        await UniTask.WhenAll(allTask);
    }

    private List<Material> getValidMaterials(string materialName, string propertyName, Renderer mesh)
    {
        var result = new List<Material>();

        foreach (var renderer in RendererCache)
        {
            if (mesh != null && renderer != mesh) continue;
            foreach (var material in renderer.materials)
            {
                var originName = material.name.Split('(')[0].TrimEnd();
                if (!materialName.IsNullOrEmpty() && originName != materialName) continue;
                // そのシェーダにプロパティがあるか
                if (material.HasProperty(propertyName) == false) continue;
                result.Add(material);
            }
        }

        return result;
    }

    /// <summary>
    /// シェーダのプロパティを変更する
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public void SetProperty<T>(MaterialOperation<T> operation)
    {
        var validMaterials = getValidMaterials(operation.MaterialName, operation.PropertyName, operation.Mesh);
        foreach (var material in validMaterials)
        {
            operation.PropertyOperator.SetProperty(material, operation.PropertyName, operation.GoalValue);
        }
    }

    // Debug用
    #region Debug
    /// <summary>
    /// テスト用カラーを表示させるかどうか
    /// デバッグメニューから変更OK
    /// </summary>
    private bool showTestButton_ = false;
    /// <summary>
    /// デバッグメニューのオンオフを確認する
    /// </summary>
    private bool canUseTest_ => showTestButton_ && CanUseDebugColor;
    [ContextMenu("テスト用UIを表示する")]
    private void showTestButton()
    {
        showTestButton_ = true;
    }
    [SerializeField, ShowIf("canUseTest_"), Label("エフェクト")]
    private string testEffect_;
    [SerializeField, ShowIf("canUseTest_"), Label("色")] 
    private Color testColor_;

    [Button("エフェクトで着色"), ShowIf("canUseTest_")]
    private void testSetEffectColor() => SetAllColor(testEffect_, 0.2f);
    [Button("色で着色"), ShowIf("canUseTest_")]
    private void testSetColor() => SetAllColor(testColor_, 0.2f);

    [Button("着色を削除"), ShowIf("canUseTest_")]
    private void testRemoveColor() => RemoveAllColor();

    #endregion
}

/*
 * Collects the renderers under this object, except those carrying a SpriteRenderer, and adds them
 * to or removes them from the RendererCache of a bound MaterialPainter. BindMaterialPainter must
 * run before AttachToMaterialPainter or DepartFromeMaterialPainter, which otherwise return without
 * doing anything. Attaching skips renderers that are already cached, and both calls prune
 * destroyed entries from the painter's cache and from the local list. Destroying the component
 * detaches it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// MaterialPainter側から、このパーツにて取得しているSkinnedMeshRendererを処理してもらうマテリアルパーツ
/// </summary>
public class MaterialBodyPart : MonoBehaviour
{
    public bool IsOnAttached = false;
    private List<Renderer> selfRenderers = new List<Renderer>();
    /// <summary>生成時実行</summary>
    public void Awake()
    {
        // SpriteRendererはスキップするので、一回自身のレンダラーを取得する
        var rendererList = GetComponentsInChildren<Renderer>();
        foreach (var renderer in
            rendererList.Where(i =>
            {
                var addSpriteRenderer = i.TryGetComponent<SpriteRenderer>(out _);
                return !addSpriteRenderer;
            })) //<< SpriteRendererを除外
        {
            if (!selfRenderers.Contains(renderer))
            {
                selfRenderers.Add(renderer);
            }
        }
    }
    
    /// <summary> 登録先のMaterialPainter </summary>
    private MaterialPainter materialPainter_;
    
    /// <summary>登録先のMaterialPainterを紐付け</summary>
    public void BindMaterialPainter(MaterialPainter materialPainter)
    {
        materialPainter_ = materialPainter;
    }

    /// <summary>MaterialPainter側へ登録</summary>
    public void AttachToMaterialPainter()
    {
        if(materialPainter_ == null) { return; }
        selfRenderers.RemoveAll(i => i == null);
        foreach (var renderer in selfRenderers)
        {
            if (!materialPainter_.RendererCache.Contains(renderer))
            {
                materialPainter_.RendererCache.Add(renderer);
            }
        }
        materialPainter_.RendererCache.RemoveAll(i => i == null);
        // IsOnAttached only records the last call, and it is set even when selfRenderers is empty.
        IsOnAttached = true;
    }
    /// <summary>MaterialPainter側へ登録削除</summary>
    public void DepartFromeMaterialPainter()
    {
        if (materialPainter_ == null) { return; }
        selfRenderers.RemoveAll(i => i == null);
        foreach (var renderer in selfRenderers)
        {
            materialPainter_.RendererCache.Remove(renderer);
        }
        materialPainter_.RendererCache.RemoveAll(i => i == null);
        IsOnAttached = false;
    }
    private void OnDestroy()
    {
        DepartFromeMaterialPainter();
    }
}

/*
 * Base for shader-specific paint steps, with four async hooks around removing and adding a
 * material. Each hook completes immediately unless overridden, and UseGeneralProcess defaults to
 * true.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public abstract class BaseMaterialPaintShaderProcess
{
    public virtual bool UseGeneralProcess => true;
    public virtual async UniTask BeforeRemove(ShaderProcessData data)
    {
        await UniTask.CompletedTask;
    }

    public virtual async UniTask Remove(Renderer renderer, ShaderProcessData data)
    {
        await UniTask.CompletedTask;
    }

    public virtual async UniTask BeforeAdd(Material material, ShaderProcessData data)
    {
        await UniTask.CompletedTask;
    }

    public virtual async UniTask Add(Material material, Renderer renderer, ShaderProcessData data)
    {
        await UniTask.CompletedTask;
    }
}

/*
 * Abstract singleton base for graphics loaders of asset type T. Every virtual member is a no-op,
 * and the loaders return default, until a subclass overrides it. Overrides of Awake are expected
 * to call base.Awake so that MonoSingleton's Awake still runs.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;

namespace Quabetro.ShaderBase.Graphics
{
    /// <summary>
    /// グラフィックセッター抽象
    /// </summary>
    public abstract class GraphicsSetter<T> : MonoSingleton<GraphicsSetter<T>>
    {
        public T defaultData;
        public virtual void Awake() => base.Awake();
        public virtual async UniTask TryLoadGlobal(string fileName, CancellationToken cancellationToken)
        {
            await UniTask.CompletedTask;
        }
        public virtual async UniTask<T> TryLoadLocal(string fileName, CancellationToken cancellationToken)
        {
            await UniTask.CompletedTask;
            return default;
        }
        protected virtual async UniTask<T> load(string fileName, bool isGlobal, CancellationToken cancellationToken)
        {
            await UniTask.CompletedTask;
            return default;
        }
    }
}

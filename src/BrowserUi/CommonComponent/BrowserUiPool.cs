/*
 * Lets a UI element clone itself through the PoolBehaviour that RequireComponent puts on the same
 * GameObject. The PoolBehaviour is fetched lazily and cached. Cloning, releasing one instance and
 * releasing all of them are passed straight to it.
 */
using UnityEngine;

namespace BrowserUi.CommonComponent
{
    /// <summary>
    /// Tの自分自身をCloneできるヤツ
    /// 注意 自分自身に付けないといけない
    /// </summary>
    /// <typeparam name="T">自分自身</typeparam>
    [RequireComponent(typeof(PoolBehaviour))]
    public class BrowserUiPool<T> : MonoBehaviour
    {
        /// <summary>
        /// Poolのキャッシュ.毎回GetComponent遅い
        /// </summary>
        private PoolBehaviour poolCache_;

        /// <summary>
        /// プール
        /// </summary>
        private PoolBehaviour pool_
        {
            get
            {
                // Unity's overloaded null check also triggers a fresh GetComponent once the cached
                // component has been destroyed.
                if (poolCache_ == null)
                {
                    poolCache_ = GetComponent<PoolBehaviour>();
                }
                return poolCache_;
            }
            set { poolCache_ = value; }
        }
        
        /// <summary>
        /// 自分自身をCloneする
        /// </summary>
        /// <returns>Cloneしたもの</returns>
        public virtual T CloneSelf()
        {
            var instance = pool_.CreateOrReuse();
            // T is read from the new or reused instance, so subclasses such as DescValuePair pass
            // themselves as T and get their own type back.
            return instance.GetComponent<T>();
        }

        /// <summary>
        /// Pool内のすべてを削除する
        /// </summary>
        public virtual void ReleaseAll()
        {
            // Releases whatever the pool has handed out through CloneSelf.
            pool_.ReleaseAll();
        }

        /// <summary>
        /// Pool内の個体を削除する
        /// </summary>
        /// <param name="target"></param>
        public virtual void Release(GameObject target)
        {
            pool_.Release(target);
        }
    }
}

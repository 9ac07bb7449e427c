/*
 * A selectable UI element that clones itself through the PoolBehaviour on its GameObject. Each
 * clone can run a reset hook, and subclasses override customizedReset to clear their own state.
 * The pool component is fetched lazily and cached.
 */
using UnityEngine;

namespace BrowserUi.CommonComponent
{
    /// <summary>
    /// プール内にCustomizedSelectableを持つオブジェクト
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [RequireComponent(typeof(PoolBehaviour))]
    public class CustomizedSelectablePool<T> : CustomizedSelectable
    {
        /// <summary>
        /// Poolのキャッシュ
        /// </summary>
        private PoolBehaviour poolCache_;
        
        /// <summary>
        /// プール
        /// </summary>
        private PoolBehaviour pool_
        {
            get
            {
                // Unity's null check triggers a fresh lookup if the cached component was
                // destroyed.
                if (poolCache_ == null)
                {
                    poolCache_ = GetComponent<PoolBehaviour>();
                }
                return poolCache_;
            }
        }
        
        /// <summary>
        /// 自分自身をCloneする
        /// </summary>
        /// <param name="autoReset">自動リセット</param>
        /// <returns></returns>
        public T CloneSelf(bool autoReset = true)
        {
            var instance = pool_.CreateOrReuse();
            if (autoReset)
            {
                // Reset runs on the clone, not on this template, so by default a reused instance
                // is cleared before it is returned. Passing false keeps what it last held.
                instance.GetComponent<CustomizedSelectablePool<T>>().Reset();    
            }
            return instance.GetComponent<T>();
        }

        /// <summary>
        /// Pool内を空にする
        /// </summary>
        public void ReleaseAll()
        {
            pool_.ReleaseAll();
        }
        
        /// <summary>
        /// リセットする。
        /// </summary>
        public void Reset()
        {
            customizedReset();
        }

        /// <summary>
        /// Empty by default; CloneSelf reaches overrides of this method through Reset.
        /// </summary>
        protected virtual void customizedReset()
        {
        }
    }
}

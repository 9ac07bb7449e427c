/*
 * Loads VolumeProfile assets by name through Toybox and applies them to the Volume on this object.
 * load remembers the last name it loaded successfully and returns the same profile without
 * reloading. Since isGlobal is not part of that key, a name first loaded as local comes back
 * unchanged when asked for as global. A separate cache slot holds a profile for a temporary swap
 * and its restore.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;
using UnityEngine.Rendering;

namespace Quabetro.ShaderBase.Graphics
{
    /// <summary>
    /// Volumeをセットします
    /// </summary>
    public class GlobalVolumeSetter : GraphicsSetter<VolumeProfile>
    {
        /// <summary>
        /// シーン遷移ときの設置
        /// </summary>
        private string currentVolumeProfileName_ = "";
        /// <summary>
        /// カメラVolumeに使われるパラメータ群
        /// </summary>
        private VolumeProfile defaultVolumeProfile_;
        /// <summary>
        /// Paired with currentVolumeProfile_; they are updated together only when a load succeeds.
        /// </summary>
        private VolumeProfile currentVolumeProfile_;
        /// <summary>
        /// カメラ変更ときなら、元のボリュームのキャッシュパラメータ
        /// </summary>
        private VolumeProfile cacheVolumeProfile_;

        /// <summary>
        /// Volumeコンポーネント
        /// </summary>
        public Volume Volume { get; private set; }

        public override void Awake()
        {
            base.Awake();
            Volume = GetComponent<Volume>();
        }

        /// <summary>
        /// A null profile leaves any earlier cache in place.
        /// </summary>
        public void SaveCurrentVolumeAsCache()
        {
            if (Volume.profile != null)
            {
                cacheVolumeProfile_ = Volume.profile;
            }
        }

        /// <summary>
        /// カメラ変更ときなら、元のボリュームのキャッシュパラメータを戻る
        /// </summary>
        public void LoadLastCache()
        {
            // Restores only once, because the cache is cleared afterwards and a second call does
            // nothing.
            if (cacheVolumeProfile_ != null)
            {
                Volume.profile = cacheVolumeProfile_;
                cacheVolumeProfile_ = null;
            }
        }

        /// <summary>
        /// カメラVolume情報を読み込みます（更新カメラ）
        /// </summary>
        /// <param name="fileName">カメラVolume情報ファイル名</param>
        public override async UniTask TryLoadGlobal(string fileName, CancellationToken cancellationToken)
        {
            // An empty name leaves the current profile unchanged.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            var globalVolume = await load(fileName, true, cancellationToken);
            // A null result, for example a failed load with no default, also leaves the profile
            // unchanged.
            if (globalVolume != null)
            {
                Volume.profile = globalVolume;
            }
            await UniTask.CompletedTask;
        }

        /// <summary>
        /// カメラVolume情報を読み込みます（更新カメラ）
        /// </summary>
        /// <param name="fileName">カメラVolume情報ファイル名</param>
        /// <returns></returns>
        public override async UniTask<VolumeProfile> TryLoadLocal(string fileName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            return await load(fileName, false, cancellationToken);
        }

        protected override async UniTask<VolumeProfile> load(string fileName, bool isGlobal, CancellationToken cancellationToken)
        {
            // For example, loading "A" twice reaches Toybox only the first time.
            if (currentVolumeProfileName_.Equals(fileName))
            {
                return currentVolumeProfile_;
            }

            var volume = await Toybox.Instance.LoadCameraVolume(fileName, isGlobal, cancellationToken);

            // A failed load does not record the name, so the next call with it tries again.
            if (volume != null)
            {
                currentVolumeProfileName_ = fileName;
                currentVolumeProfile_ = volume;
                return volume;
            }
            //setterに戻り
            Debug.LogError($"{fileName}の設定ファイルが見つかりませんでした！\nデフォルトのVolume：{defaultVolumeProfile_?.name}を代わって使います");
            return defaultVolumeProfile_;
        }

        /// <summary>
        /// Static, so it bypasses the name cache and never falls back to the default profile.
        /// </summary>
        public static async UniTask<VolumeProfile> LoadLocal(string fileName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            var volume = await Toybox.Instance.LoadCameraVolume(fileName, false, cancellationToken);
            return volume;
        }
    }
}

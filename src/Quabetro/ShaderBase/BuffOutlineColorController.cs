/*
 * Groups outline stagings on one object and drives them as a set. The controller keeps a set of
 * stagings, hands each tag its shared material, routes new outline data by tag, and forwards
 * process, pause, restart and cancel calls. Removing a buff by name prunes emptied stagings,
 * destroys a material once no staging of its tag remains, and destroys the controller when the set
 * is empty. Binding reaches only stagings already in the set, so stagings added later need another
 * bind call.
 */
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Threading;
using NaughtyAttributes;
using UnityEngine.UIElements;
using System.Linq;

namespace Quabetro.ShaderBase
{
    /// <summary>
    /// Buff関数管理クラス
    /// 重ねがけ可能な能力値上昇系の、アウトラインの状態の管理責任を一任する
    /// 能力値上昇系であり、色の優先順位を見て表示する設計になっている為に設計が必要（能力値上昇中にデバフとバフを同時に喰らったらどうするか、とか）
    /// 杖とスキルでもバフの性質が違う可能性が出てくる（杖は使い回しから常時、スキルはクールタイムがあるから時限式になる…とか）
    /// </summary>
    public abstract class BuffOutlineColorStaging : MonoBehaviour
    {
        /// <summary>処理中、アウトラインを書く先のマテリアル</summary>
        public Material OutlineMaterial;
        [Header("現在切り替え可能の色情報リスト")]
        public List<BuffOutlineData> UseableOutlineData = new List<BuffOutlineData>();
        /// <summary>
        /// Set by BindMaterialOnce together with the material.
        /// </summary>
        protected BuffOutlineColorController BuffOutlineColorController;

        /// <summary>
        /// State flags for subclasses; this class itself only sets the pause and cancel flags.
        /// </summary>
        protected bool IsOnPlaying = false;
        protected bool IsOnPause = false;
        protected bool IsOnCancel = false;
        protected bool IsUnuseable = false;
        protected CancellationToken CancellationToken;
        /// <summary>
        /// Shader property ids resolved once per instance for the outline width, colour and alpha
        /// fade.
        /// </summary>
        public readonly int OutlineWidthKey = Shader.PropertyToID("_OutlineWidth");
        public readonly int OutlineColorKey = Shader.PropertyToID("_OutlineColor");
        public readonly int OutlineAlphaKey = Shader.PropertyToID("_OutlineAlphaFade");

        /// <summary>
        /// The controller matches on this tag; the base value None is never targeted by the two
        /// material binders.
        /// </summary>
        public virtual BuffOutlineStagings ProcessTag { get; } = BuffOutlineStagings.None;


        public bool IsOnUnuseable => IsUnuseable;

        public virtual void BindMaterialOnce(Material material, BuffOutlineColorController buffOutlineColorController)
        {
            // Only the first material sticks; later calls leave both the material and the
            // controller untouched.
            if (OutlineMaterial == null)
            {
                OutlineMaterial = material;
                BuffOutlineColorController = buffOutlineColorController;
            }
        }
        /// <summary>
        /// 外部から新アウトラインデータを、一次的、または必ず追加を許可する
        /// </summary>
        public virtual void AddNewOutlineData(BuffOutlineData newData)
        {
            // Entries are unique by BuffName: a second add with the same name is ignored, even if
            // its other fields differ.
            if (UseableOutlineData.Count > 0 && UseableOutlineData.AnyFast(i => i.BuffName == newData.BuffName)) { return; }
            UseableOutlineData.Add(newData);
        }

        /// <summary>
        /// 外部から削除できるように
        /// </summary>
        public virtual int RemoveOutlineData(string buffName)
        {
            UseableOutlineData.RemoveAll(i => i.BuffName == buffName);
            if (UseableOutlineData.Count == 0)
            {
                // Destroys only this component, at the end of the frame, and leaves IsUnuseable
                // false.
                Destroy(this);
            }
            return UseableOutlineData.Count;
        }

        public virtual async UniTask DoProcess()
        {
            // Completes immediately unless a subclass overrides it.
            await UniTask.CompletedTask;
        }

        /// <summary>
        /// 即時中断
        /// </summary>
        public virtual void DoPause() => IsOnPause = true;
        public virtual void DoRestart() => IsOnPause = false;
        public virtual void DoCancel() => IsOnCancel = true;
        protected void updateAlpha(int updateKeyName, float nextAmount)
        {
            // Does nothing while no material is bound.
            OutlineMaterial?.SetFloat(updateKeyName, nextAmount);
        }

        protected void updateColor(int updateKeyName, Color nextColor)
        {
            OutlineMaterial?.SetColor(updateKeyName, nextColor);
        }
        /// <summary>
        /// 不要になり次第消去
        /// </summary>
        public virtual void DoDestroy() => Destroy(this);

    }

    public class BuffOutlineColorController : MonoBehaviour
    {
        public Material SwapingMaterial;
        public Material AnimationMaterial;

        public HashSet<BuffOutlineColorStaging> BuffOutlineColorStagings = new HashSet<BuffOutlineColorStaging>();

        public void AddNewStaging(BuffOutlineColorStaging newStaging)
        {
            // Adding the same staging twice has no effect because the set is a HashSet.
            BuffOutlineColorStagings.Add(newStaging);
        }

        public void BindSwapingMaterialOnce(Material material)
        {
            // The first material is kept, but it is pushed again to every matching staging on each
            // call, so stagings added later still receive it.
            if (SwapingMaterial == null) { SwapingMaterial = material; }
            bindMaterialToTagProcess(SwapingMaterial, BuffOutlineStagings.Swaping);
        }
        public void BindAnimationMaterialOnce(Material material)
        {
            if (AnimationMaterial == null) { AnimationMaterial = material; }
            bindMaterialToTagProcess(AnimationMaterial, BuffOutlineStagings.Animation);
        }

        private void bindMaterialToTagProcess(Material material, BuffOutlineStagings tagProcess)
        {
            foreach (var stagingProcess in BuffOutlineColorStagings)
            {
                // Matching is exact, so a staging receives only the material for its own tag.
                if (stagingProcess.ProcessTag.Equals(tagProcess))
                {
                    stagingProcess.BindMaterialOnce(material, this);
                }
            }
        }

        public void AddOutlineData(BuffOutlineData data, BuffOutlineStagings addToTagProcess)
        {
            foreach (var staging in BuffOutlineColorStagings)
            {
                if (staging.ProcessTag.Equals(addToTagProcess))
                {
                    staging.AddNewOutlineData(data);
                }
            }
        }

        public void RemoveOutline(string name)
        {
            foreach (var staging in BuffOutlineColorStagings)
            {
                staging.RemoveOutlineData(name);
                // Emptied stagings are destroyed inside the loop but removed from the set
                // afterwards, since a HashSet cannot change while it is enumerated.
                if (staging.IsOnUnuseable) { staging.DoDestroy(); }
            }
            BuffOutlineColorStagings.RemoveWhere(i => i.IsOnUnuseable);
            // Unity's bool conversion of a Material is false once it has been destroyed, so a
            // material already gone is skipped.
            if (SwapingMaterial && BuffOutlineColorStagings.Count(i => i.ProcessTag == BuffOutlineStagings.Swaping) == 0)
            {
                Destroy(SwapingMaterial);
                SwapingMaterial = null;
            }
            if (AnimationMaterial && BuffOutlineColorStagings.Count(i => i.ProcessTag == BuffOutlineStagings.Animation) == 0)
            {
                Destroy(AnimationMaterial);
                AnimationMaterial = null;
            }
            if (BuffOutlineColorStagings.Count == 0)
            {
                // Emptying the set removes this controller component too.
                Destroy(this);
            }
        }

        public void DoProcess()
        {
            foreach (var stagingProcess in BuffOutlineColorStagings)
            {
                // Each process is started without awaiting, so they all run side by side.
                stagingProcess.DoProcess().Forget();
            }
        }
        public void DoPauseAll()
        {
            foreach (var stagingProcess in BuffOutlineColorStagings)
            {
                stagingProcess.DoPause();
            }
        }

        public void DoRestartAll()
        {
            foreach (var stagingProcess in BuffOutlineColorStagings)
            {
                stagingProcess.DoRestart();
            }
        }
        public void DoCancelAll()
        {
            foreach (var stagingProcess in BuffOutlineColorStagings)
            {
                stagingProcess.DoCancel();
            }
        }

        void OnDestroy()
        {

        }
    }

}

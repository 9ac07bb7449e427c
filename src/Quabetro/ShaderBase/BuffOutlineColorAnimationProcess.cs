/*
 * Staging tagged Animation that writes its inspector width, alpha and colour into the shared
 * outline material every frame while it holds data, and removes its whole GameObject once emptied.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using System;
using UnityEngine;

namespace Quabetro.ShaderBase
{
    /// <summary>
    /// Buff関数管理クラス
    /// アウトラインカラーのアニメーション設定
    /// </summary>
    public class BuffOutlineColorAnimationProcess : BuffOutlineColorStaging
    {
        public override BuffOutlineStagings ProcessTag { get; } = BuffOutlineStagings.Animation;

        [OnValueChanged(nameof(updateOutlineWidth)), Range(0, 1)]
        public float OutlineWidth = 1;
        [OnValueChanged(nameof(updateOutlineAlpha))]
        public float OutlineAlpha = 1;
        [OnValueChanged(nameof(updateOutlineColor)), ColorUsage(true, true)]
        public Color OutlineColor = Color.white;


        void Update()
        {
            // Nothing is written before the first data arrives or after the data runs out.
            if (!IsOnPlaying || IsUnuseable) { return; }
            updateAlpha(OutlineWidthKey, OutlineWidth);
            updateAlpha(OutlineAlphaKey, OutlineAlpha);
            updateColor(OutlineColorKey, OutlineColor);

        }

        public override void AddNewOutlineData(BuffOutlineData newData)
        {
            base.AddNewOutlineData(newData);
            if (!IsOnPlaying)
            {
                IsOnPlaying = true;
            }
        }

        public override int RemoveOutlineData(string buffName)
        {
            UseableOutlineData.RemoveAll(i => i.BuffName == buffName);
            // Unlike the base class, emptying does not destroy the component; it only raises
            // IsUnuseable, so the controller's RemoveOutline calls DoDestroy and drops it from its
            // set.
            if (!IsUnuseable && UseableOutlineData.Count == 0) 
            { 
                IsUnuseable = true;
            }
            return UseableOutlineData.Count;
        }
        /// <summary>
        /// Inspector edits reach the material at once instead of waiting for Update.
        /// </summary>
        void updateOutlineWidth()
        {
            updateAlpha(OutlineWidthKey, OutlineWidth);
        }
        void updateOutlineAlpha()
        {
            updateAlpha(OutlineAlphaKey, OutlineAlpha);
        }

        void updateOutlineColor()
        {
            updateColor(OutlineColorKey, OutlineColor);
        }

        /// <summary>
        /// 即時中断
        /// </summary>
        public override void DoCancel()
        {
            base.DoCancel();

            // Destroys the whole GameObject, not only this component as the base DoDestroy does.
            Destroy(gameObject);
        }

        public override void DoDestroy()
        {
            Destroy(gameObject);
        }
    }

}

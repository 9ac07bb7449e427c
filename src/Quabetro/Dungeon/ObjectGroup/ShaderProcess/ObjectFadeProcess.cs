/*
 * Drives a shader-property fade over a group of mesh renderers with DOTween, using settings and
 * progress held in a ShaderFadeProcessData. DataInitialize must run first: it prepares that data
 * and sets per-material flags by the player's floor. PlayForward and PlayBackward each tween the
 * shared CurrentFadeProcess toward an end value and, on every update, push it into the materials
 * through changeMaterialsProcess. Shadow casting is switched at the end of a forward fade and at
 * the start of a backward one. The floor-layer methods turn a shader keyword and its float on or
 * off together.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace Quabetro.Dungeon.ObjectGroup.ShaderProcess
{
    [Serializable]
    public class ObjectFadeProcess : IDataInitialize
    {
        #region シェーダーパラメータ
        public static int UseTopDownKey = Shader.PropertyToID("_UseTopDown");
        public static int ObjectFloorLayer  = Shader.PropertyToID("_ObjectFloorLayer");
        public static int UseFloorL = Shader.PropertyToID("_ObjectFloorLayer");
        #endregion

        public static readonly string FLOOR_LAYER = "_USEFLOORLAYER_ON";
        public static readonly int USE_FLOOR_LAYER = Shader.PropertyToID("_UseFloorLayer");
        [SerializeField]
        public ShaderFadeProcessData Data = null;

        //一時的なキャッシュ　UpdateやPlayする際に処理対象を変えるために使うもの
        private List<MeshRenderer> processForward = new List<MeshRenderer>();
        /// <summary>
        /// Each direction owns its list because tween callbacks read the list while they run.
        /// Calling PlayForward again clears the list that a running forward tween uses.
        /// </summary>
        private List<MeshRenderer> processBack = new List<MeshRenderer>();
        /// <summary>
        /// Data must be non-null here; IsValid reports whether this step succeeded.
        /// </summary>
        public void DataInitialize(GameObject host)
        {
            Data.DataInitialize(host);

            RefreshProcessFlag();
        }
        //フロアごとにRendererのKeywordを初期化
        public void RefreshProcessFlag()
        {
            // Only the two listed key strings act: a top-down fade sets the _UseTopDown float to
            // 1, and an alpha fade sets it to 0. Because the new value equals the end value, a
            // material already at the target is skipped. With OnlyAboveObject set, materials at or
            // below the player's floor are left alone.
            int playerFloor = GameManager.FloorLayerManager.FloorLayer.PlayerFloor;
            switch (Data.ProcessData.CallingOffKeyString)
            {
                case "_TopDownFadeMaskYOffset":
                    changeMaterialsProcess(Data.ProcessList, UseTopDownKey, 1, 1, playerFloor);
                    break;
                case "_AlphaFade":
                    changeMaterialsProcess(Data.ProcessList, UseTopDownKey, 0, 0, playerFloor);
                    break;
            }
        }


        #region FloorLayerシェーダによる装飾の表示切り替え
        public void DisableFloorLayer()
        {
            foreach (MeshRenderer mr in Data.ProcessList)
            {
                if (mr.IsNull())
                    continue;

                foreach (Material m in mr.materials)
                {
                    if (m.IsNull())
                        continue;

                    // Only materials that expose the _UseFloorLayer float are touched, and the
                    // keyword and the float are switched together so they agree.
                    if (m.HasFloat(USE_FLOOR_LAYER))
                    {
                        m.DisableKeyword(FLOOR_LAYER);
                        m.SetFloat(USE_FLOOR_LAYER, 0);
                    }
                }
            }
        }
        public void EnableFloorLayer()
        {
            foreach (MeshRenderer mr in Data.ProcessList)
            {
                if (mr.IsNull())
                    continue;
                foreach (Material m in mr.materials)
                {
                    if (m.IsNull())
                        continue;

                    if (m.HasFloat(USE_FLOOR_LAYER))
                    {
                        m.EnableKeyword(FLOOR_LAYER);
                        m.SetFloat(USE_FLOOR_LAYER, 1);
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// True only when Data is present and its DataInitialize has succeeded.
        /// </summary>
        public bool IsValid()
        {
            bool isValid = Data != null;
            isValid = isValid && Data.IsInitialize;

            return isValid;
        }
        #region フェード演出
        public Tweener PlayForward()
        {
            int playerFloor = GameManager.FloorLayerManager.FloorLayer.PlayerFloor;

            // A negative FadeAmount fades toward MinValue, otherwise toward MaxValue; PlayBackward
            // uses the opposite end.
            float endValue = Data.ProcessData.FadeAmount < 0 ? Data.ProcessData.MinValue : Data.ProcessData.MaxValue;
            float duration = Data.ProcessData.OutDuration;
            processForward.Clear();
            processForward.AddRange(Data.ProcessList);
            // Unless the same-floor check is skipped, some renderers are appended to the list:
            // those with a material that carries both the floor-layer and fade floats at a value
            // other than the end value.
            if (!Data.IgnoreSameFloorCheck)
            {
                processForward.AddRange(Data.ProcessList.Where(x =>
                {
                    if (x.IsNull())
                        return false;

                    if (x.materials.AnyFast(i =>
                    {
                        if (!i.HasFloat(ObjectFloorLayer))
                            return false;
                        if (!i.HasFloat(Data.ProcessShaderKey))
                            return false;
                        if (i.GetFloat(Data.ProcessShaderKey) == endValue)
                            return false;

                        return true;
                    }))
                    {
                        return true;
                    }
                    return false;
                }));
            }
            // The player's floor is read once per call and captured by the update callback. A
            // floor change during the tween therefore does not change which materials the
            // OnlyAboveObject filter skips.
            return DOTween.To(
                () => Data.CurrentFadeProcess,
                x => Data.CurrentFadeProcess = x, endValue, duration)
                .SetEase(Data.ProcessData.OutEase)
                .OnUpdate(() => changeMaterialsProcess(processForward, Data.ProcessShaderKey, Data.CurrentFadeProcess, endValue, playerFloor))
                .OnComplete(() =>
                {
                    if (Data.ProcessData.FadeAmount < 0f)
                        changeShadowCastMode(processForward, Data.ProcessData.ShadowModeWhenReachEnd);
                    else
                        changeShadowCastMode(processForward, Data.ProcessData.ShadowModeWhenDefault);
                    
                });
        }
        public Tweener PlayBackward()
        {
            int playerFloor = GameManager.FloorLayerManager.FloorLayer.PlayerFloor;
            float endValue = Data.ProcessData.FadeAmount < 0 ? Data.ProcessData.MaxValue : Data.ProcessData.MinValue;
            float duration = Data.ProcessData.InDuration;
            processBack.Clear();
            processBack.AddRange(Data.ProcessList);


            // The shadow mode switches before the values move back. changeMaterialsProcess runs
            // with isFadeIn set, so OnlyAboveObject does not exclude lower-floor materials on the
            // way back.
            return DOTween.To(
                () => Data.CurrentFadeProcess,
                x => Data.CurrentFadeProcess = x, endValue, duration)
                .SetEase(Data.ProcessData.InEase)
                .OnStart(() =>
                {
                    if (Data.ProcessData.FadeAmount < 0f)
                        changeShadowCastMode(processBack, Data.ProcessData.ShadowModeWhenDefault);
                    else
                        changeShadowCastMode(processBack, Data.ProcessData.ShadowModeWhenReachEnd);

                })
                .OnUpdate(() => changeMaterialsProcess(processBack, Data.ProcessShaderKey, Data.CurrentFadeProcess, endValue, playerFloor, true));
        }

        //全てのRendererのプロパティに変更をかけて特定の条件を満たしている場合はプロパティを変更しない
        private void changeMaterialsProcess(IEnumerable<MeshRenderer> datas, int shaderKey, float newValue, float endValue, float playerFloor, bool isFadeIn = false)
        {
            foreach (MeshRenderer mr in datas)
            {
                if (mr.IsNull())
                    continue;
                for (int index = 0; index < mr.materials.Length; ++index)
                {
                    if (mr.materials[index].IsNull())
                        continue;

                    if (!mr.materials[index].HasFloat(ObjectFloorLayer))
                    {
                        continue;
                    }
                    if (!mr.materials[index].HasFloat(shaderKey))
                    {
                        continue;
                    }
                    // During a fade-out with OnlyAboveObject set, materials on the player's floor
                    // or below are left untouched.
                    if (!isFadeIn && Data.ProcessData.OnlyAboveObject && mr.materials[index].GetFloat(ObjectFloorLayer) <= playerFloor)
                        continue;
                    // A material already closer to endValue than the tween value is not pulled
                    // back. With endValue 0 and a material at 0.3, a tween value of 0.5 is
                    // skipped, while 0.2 is written.
                    float currentMaterialProgress = mr.materials[index].GetFloat(shaderKey);
                    //最大値に近づいていたら無視する
                    if (Mathf.Abs(endValue - newValue) >= Mathf.Abs(endValue - currentMaterialProgress))
                        continue;
                    mr.materials[index].SetFloat(shaderKey, newValue);
                }
            }
        }

        //プレイヤーのフロアより上にあるオブジェクトを特定する
        private void fadeOutMaterialsProcessByCheckFloor(IEnumerable<MeshRenderer> datas, int shaderKey, float newValue)
        {
            // Unlike changeMaterialsProcess, this writes newValue with no progress comparison. It
            // skips only materials on floors below the player's, so the player's own floor is
            // included.
            int playerFloor = GameManager.FloorLayerManager.FloorLayer.PlayerFloor;
            float defaultFadeValue = Data.ProcessData.DefaultValue;

            for (int i = 0; i < datas.Count(); ++i)
            {
                MeshRenderer mr = datas.ElementAtOrDefault(i);
                if (mr.IsNull())
                    continue;
                
                for (int index = 0; index < mr.materials.Length; ++index)
                {
                    if (mr.materials[index].IsNull())
                        continue;

                    if (!mr.materials[index].HasFloat(ObjectFloorLayer))
                    {
                        continue;
                    }
                    if (!mr.materials[index].HasFloat(shaderKey))
                    {
                        continue;
                    }

                    if (mr.materials[index].GetFloat(ObjectFloorLayer) < playerFloor)
                        continue;
                    mr.materials[index].SetFloat(shaderKey, newValue);
                }
            }
        }
        /// <summary>
        /// Applies one shadow casting mode to every non-null renderer in the list.
        /// </summary>
        private void changeShadowCastMode(IEnumerable<MeshRenderer> datas, ShadowCastingMode shadowCastingMode)
        {
            for (int i = 0; i < datas.Count(); ++i)
            {
                if (datas.ElementAt(i).IsNull())
                    continue;
                datas.ElementAt(i).shadowCastingMode = shadowCastingMode;
            }
        }
        #endregion
    }
}

/*
 * Drives the shader values that show, hide, dim and brighten a room's renderers.
 * ProcessUnsetRoomObject stamps a room's pending renderers with the room id and starts them at
 * room alpha 0, keeping only the renderers whose materials expose that property. The other methods
 * each tween one shared value over 0.15 seconds and write it to every renderer's shared materials
 * on each update. Only one sequence runs at a time, since each tween call kills the previous one.
 * All of them read and write the same shaderAlphaProcessValue_, so a new tween continues from
 * wherever the last one stopped.
 */
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Quabetro.Dungeon.RoomGroup.Data;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.RoomGroup.ShaderProcess
{
    [SerializeField]
    public class RoomGroupShaderProcessHelper
    {
        public readonly int RoomGroupId = Shader.PropertyToID("_RoomGroupId");
        public readonly int RoomGroupAlpha = Shader.PropertyToID("_RoomGroupAlpha");
        public readonly int AlphaFade = Shader.PropertyToID("_AlphaFade");
        private Sequence sequence_;
        /// <summary>
        /// This value is shared by all rooms and all four tweens. DoRoomShowup and DoRoomHide can
        /// reset it through lastValue, but ActivateRoomObjects and DeactivateRoomObjects always
        /// start from the current value, for example from 0.35 after a deactivation has finished.
        /// </summary>
        private float shaderAlphaProcessValue_ = 1.0f;

        public void ProcessUnsetRoomObject(RoomGroupData roomInfo)
        {
            if (roomInfo.UnSetRoomObjects.IsEmpty())
            {
                return;
            }

            for (int i = 0; i < roomInfo.UnSetRoomObjects.Count(); ++i)
            {
                var room = roomInfo.UnSetRoomObjects.ElementAtOrDefault(i);
                var found = false;

                if (room.IsNull())
                {
                    continue;
                }

                // Reading materials gives this renderer its own material instances, so the id set
                // here is not shared with other renderers that use the same material.
                for (int j = 0; j < room.materials.Length; ++j)
                {
                    var material = room.materials[j];
                    if (material.IsNull())
                    {
                        continue;
                    }

                    if (material.HasFloat(RoomGroupId))
                    {
                        material.SetFloat(RoomGroupId, roomInfo.RoomInfo.RoomGroupId);
                        material.SetFloat(RoomGroupAlpha, 0);
                        found = true;
                    }
                }

                // Renderers with no material carrying the room id property are not kept, but the
                // Clear below still removes them from the pending set.
                if (found)
                {
                    roomInfo.RoomObjects.Add(room);
                }
            }

            roomInfo.UnSetRoomObjects.Clear();
        }

        public void CancelShaderProcessing()
        {
            if (sequence_ != null)
                sequence_.Kill();
        }

        public void DoRoomShowup(RoomGroupData roomData, float lastValue = -1.0f)
        {
            CancelShaderProcessing();
            sequence_ = DOTween.Sequence();

            // A negative lastValue keeps the current value as the starting point. enterRoom passes
            // 0, so a first reveal always fades in from fully hidden.
            if (lastValue >= 0)
            {
                shaderAlphaProcessValue_ = lastValue;
            }

            sequence_.Join(DOTween.To(() => shaderAlphaProcessValue_, x => shaderAlphaProcessValue_ = x, 1.0f, 0.15f)
                .OnUpdate(() =>
                    changeShaderMaterial(roomData.RoomObjects, RoomGroupAlpha, shaderAlphaProcessValue_, 1.0f)).OnComplete(() =>
                {
                    // Once the fade has finished, any null entry left in the set is dropped.
                    if (roomData.RoomObjects.Contains(null))
                    {
                        roomData.RoomObjects.Remove(null);
                    }
                }));

            sequence_.Play();
        }

        public void DoRoomHide(RoomGroupData roomData, float lastValue = -1.0f)
        {
            CancelShaderProcessing();
            sequence_ = DOTween.Sequence();

            if (lastValue >= 0)
            {
                shaderAlphaProcessValue_ = lastValue;
            }

            sequence_.Join(DOTween.To(() => shaderAlphaProcessValue_, x => shaderAlphaProcessValue_ = x, 0.0f, 0.15f)
                .OnUpdate(() =>
                    changeShaderMaterial(roomData.RoomObjects, RoomGroupAlpha, shaderAlphaProcessValue_, 0.0f)).OnComplete(() =>
                {
                    if (roomData.RoomObjects.Contains(null))
                    {
                        roomData.RoomObjects.Remove(null);
                    }
                }));

            sequence_.Play();
        }

        /// <summary>
        /// A value is written only when it is closer to endValue than the material's current value,
        /// so a material never moves away from the target. For example, with endValue 1 and a
        /// current value of 0.8, a value of 0.6 gives a distance of 0.4 against 0.2, so nothing is
        /// written, while a value of 0.9 would be written.
        /// </summary>
        private void changeShaderMaterial(IEnumerable<MeshRenderer> datas, int key, float value, float endValue)
        {
            for (int i = 0; i < datas.Count(); ++i)
            {
                var element = datas.ElementAtOrDefault(i);
                if (element.IsNull())
                {
                    continue;
                }

                // The sharedMaterials are changed in place, so every renderer sharing one of these
                // materials sees the change.
                for (int jj = 0; jj < element.sharedMaterials.Length; ++jj)
                {
                    if (element.sharedMaterials[jj].IsNull())
                    {
                        continue;
                    }

                    if (element.sharedMaterials[jj].HasFloat(key))
                    {
                        var currentAlphaValue = element.sharedMaterials[jj].GetFloat(key);
                        if (Mathf.Abs(endValue - value) < Mathf.Abs(endValue - currentAlphaValue))
                        {
                            element.sharedMaterials[jj].SetFloat(key, value);
                        }
                    }
                }
            }
        }

        public void ActivateRoomObjects(RoomGroupData roomData)
        {
            CancelShaderProcessing();
            sequence_ = DOTween.Sequence();

            // This tweens the separate _AlphaFade property, not the room alpha used by the
            // first-visit reveal.
            sequence_.Join(DOTween.To(() => shaderAlphaProcessValue_, x => shaderAlphaProcessValue_ = x, 1.0f, 0.15f)
                .OnUpdate(() =>
                    changeShaderMaterial(roomData.RoomObjects, AlphaFade, shaderAlphaProcessValue_, 1f)).OnComplete(() =>
                {
                    if (roomData.RoomObjects.Contains(null))
                    {
                        roomData.RoomObjects.Remove(null);
                    }
                }));
            sequence_.Play();
        }

        public void DeactivateRoomObjects(RoomGroupData roomData)
        {
            CancelShaderProcessing();
            sequence_ = DOTween.Sequence();

            // This fades _AlphaFade down to 0.35 instead of 0, and ActivateRoomObjects raises it
            // back to 1.
            sequence_.Join(
                DOTween.To(() => shaderAlphaProcessValue_, x => shaderAlphaProcessValue_ = x, 0.35f, 0.15f)
                    .OnUpdate(() => changeShaderMaterial(roomData.RoomObjects,
                        AlphaFade, shaderAlphaProcessValue_, 0.35f)).OnComplete(() =>
                    {
                        if (roomData.RoomObjects.Contains(null))
                        {
                            roomData.RoomObjects.Remove(null);
                        }
                    }));

            sequence_.Play();
        }
    }
}

/*
 * Turns a placed dungeon object into one or more GroupPoint components, and fills each with fade
 * shader processes and with sub-controls for its lights and particles. AddOnProcess filters the
 * object by name. It then lets the first matching ObjectCheckProcess entry decide which transforms
 * to set up, handing each of them to setupGroupPoint. setupGroupPoint picks a point type from
 * GroupTypeSelectorProcess, then sorts every child renderer into one category list using
 * SelectProcess. The category lists are static, so all instances share them; shaderProcess empties
 * them when it starts and reads them before it returns.
 */
using Quabetro.Dungeon.ObjectGroup;
using Quabetro.Dungeon.ObjectGroup.ShaderProcess;
using NaughtyAttributes;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    [System.Serializable, CreateAssetMenu(fileName = "AutoSetupGroupPointProcess", menuName = "Theme/AddOnProcess/Auto attach GroupPoint")]
    public class AutoSetupGroupPointProcess : ThemeAddOnProcessBase<GameObject>
    {
        static List<MeshRenderer> halfAlphaFade_ = new List<MeshRenderer>();
        static List<MeshRenderer> alphaFade_ = new List<MeshRenderer>();
        static List<MeshRenderer> wallBaseTopDown_ = new List<MeshRenderer>();
        static List<MeshRenderer> archTopDown_ = new List<MeshRenderer>();
        static List<ParticleSystem> particles_ = new List<ParticleSystem>();
        static List<VolumetricLights.VolumetricLight> volumetricLights_ = new List<VolumetricLights.VolumetricLight>();
        /// <summary>
        /// Lets objects whose names fail CommonProcessableObjects still go through the per-object
        /// checks below.
        /// </summary>
        [Label("強制的に実行するか？(ProcessableObjectの判定リストを飛ばす)")]
        public bool ForceProcess = false;
        /// <summary>
        /// Each asset becomes the data of one ObjectFadeProcess; setScriptAssetData merges entries
        /// whose process data has the same name as this asset.
        /// </summary>
        public CustomCallingInfoData HalfAlphaFadeAssetPath;
        public CustomCallingInfoData AlphaFadeAssetPath;
        public CustomCallingInfoData TopDownAssetPath;
        public CustomCallingInfoData WallBaseTopDownAssetPath;

        public override void AddOnProcess(GameObject data)
        {
            if (data == null)
                return;

            // Example: an object named "Ruin_Floor_01" passes here through "_Floor_";
            // IsFloorObject then matches first, and its default MatchProcess calls setupGroupPoint
            // on the object itself.
            var process = new CommonProcessableObjects();
            if (!process.IsMatch(data.transform) && !ForceProcess)
                return;

            // Only the first matching check runs, so list order decides the outcome.
            // IsDefaultObject ends the list as initialised and matches anything, so the call after
            // the loop is reached only if the list no longer holds such an entry.
            foreach (var checkProcess in ObjectDataCore.ObjectCheckProcess)
            {
                if (checkProcess.IsMatch(data.transform))
                {
                    checkProcess.MatchProcess(data.transform, setupGroupPoint);
                    return;
                }
            }
            setupGroupPoint(data.transform);
        }

        bool isTargetObject(Transform target, Regex check)
        {
            if (target.IsNull())
                return false;

            return check.IsMatch(target.name);
        }

        void setupGroupPoint(Transform target)
        {
            // A GroupPoint flagged with SkipShaderProcessesAutoSetup keeps what it already has: no
            // point type is chosen and no shader processes are rebuilt.
            var groupPoint = target.gameObject.AddComponentSingle<GroupPoint>();
            if (groupPoint.SkipShaderProcessesAutoSetup)
                return;

            // The point type is set before renderers are sorted, because the Floor type changes
            // how ground grass is handled in shaderProcess.
            groupTypeSelectProcess(groupPoint);
            shaderProcess(groupPoint);
        }
        void shaderProcess(GroupPoint groupPoint)
        {
            // Clearing first means each run rebuilds the processes from scratch instead of
            // appending to those left by an earlier run.
            groupPoint.ShaderProcesses.Clear();
            halfAlphaFade_.Clear();
            alphaFade_.Clear();
            wallBaseTopDown_.Clear();
            archTopDown_.Clear();
            particles_.Clear();
            volumetricLights_.Clear();

            var skipList = groupPoint.GetComponent<GroupPointProcessSkipList>();
            // Passing true includes components on inactive children, and the results also contain
            // those on the GroupPoint's own object; anything listed in GroupPointProcessSkipList
            // is left out.
            foreach (var particle in groupPoint.GetComponentsInChildren<ParticleSystem>(true))
            {
                if (skipList != null && skipList.IsContains(particle.transform))
                    continue;

                particles_.Add(particle);
            }

            foreach (var meshRenderer in groupPoint.GetComponentsInChildren<MeshRenderer>(true))
            {
                if (skipList != null && skipList.IsContains(meshRenderer.transform))
                    continue;

                // Selectors are tried in SelectProcess order, and the first one that claims the
                // renderer wins by jumping to end; a plain break only leaves the switch and moves
                // on to the next selector.
                foreach (var selector in ObjectDataCore.SelectProcess)
                {
                    var check = selector as IIsMatch;
                    if (check == null)
                        continue;

                    var match = check.IsMatch(meshRenderer.transform);
                    // On Floor points ground grass is not skipped, so it falls through to the fade
                    // selectors.
                    if (groupPoint.PointType == PointTypes.Floor && selector is SkipGroundGrassSelector)
                        continue;

                    // VolumetricLightSelector matches every renderer, but it claims only one that
                    // carries a VolumetricLight; that light is collected and the renderer gets no
                    // fade process. Without the component the renderer falls through, because this
                    // selector is not a MeshRenderer selector.
                    var volume = selector as MeshRendererSelectorBase<VolumetricLights.VolumetricLight>;
                    if (volume != null && match)
                    {
                        if ((meshRenderer.gameObject.TryGetComponent(out VolumetricLights.VolumetricLight light)))
                        {
                            volume.MatchProcess(light, ref volumetricLights_);
                            break;
                        }
                    }

                    var line = selector as MeshRendererSelectorBase<MeshRenderer>;
                    if (line != null)
                    {
                        switch (selector)
                        {
                            // Skip selectors claim a renderer without adding it to any list. For
                            // example, "Base_Top" is dropped here, while "Base_Mid" goes on to the
                            // later selectors.
                            case SkipBaseSelector:
                            case SkipGroundGrassSelector:
                            {
                                if (match)
                                    goto end;
                                break;
                            }

                            case TopDownShadowShaderSelector:
                            {
                                if (match)
                                {
                                    line.MatchProcess(meshRenderer, ref wallBaseTopDown_);
                                    goto end;
                                }

                                break;
                            }

                            case TopDownShaderSelector:
                            {
                                if (match)
                                {
                                    line.MatchProcess(meshRenderer, ref archTopDown_);
                                    goto end;
                                }
                                break;
                            }

                            case HalfAlphaFadeShaderSelector:
                            {
                                if (match)
                                {
                                    line.MatchProcess(meshRenderer, ref halfAlphaFade_);
                                    goto end;
                                }

                                break;
                            }


                            // AlphaFadeは全てのもの
                            case AlphaFadeShaderSelector:
                            // AlphaFadeShaderSelector matches every renderer, so as the last entry
                            // it catches whatever no earlier selector claimed.
                            default:
                            {
                                if (match)
                                {
                                    line.MatchProcess(meshRenderer, ref alphaFade_);
                                    goto end;
                                }
                                break;
                            }
                        }
                    }
                }
            end:
                continue;
            }

            // An empty list adds no process. When one asset is passed twice, as
            // HalfAlphaFadeAssetPath is, the second list's renderers merge into the entry made by
            // the first call. If the first list was empty, the second call makes a new entry
            // instead.
            setScriptAssetData(HalfAlphaFadeAssetPath, halfAlphaFade_, groupPoint);
            setScriptAssetData(AlphaFadeAssetPath, alphaFade_, groupPoint);
            setScriptAssetData(TopDownAssetPath, archTopDown_, groupPoint);
            setScriptAssetData(WallBaseTopDownAssetPath, wallBaseTopDown_, groupPoint);
            setScriptAssetData(HalfAlphaFadeAssetPath, wallBaseTopDown_, groupPoint);

            checkDataAndSetupSubControl<SubControlVolumetricLight, VolumetricLights.VolumetricLight>(groupPoint, volumetricLights_);
            checkDataAndSetupSubControl<SubControlParticle, ParticleSystem>(groupPoint, particles_);
        }

        /// <summary>
        /// Only the first selector whose pattern matches the GroupPoint's own name sets the type;
        /// IsDefaultSelector, placed last, gives BreakPoint to anything else.
        /// </summary>
        void groupTypeSelectProcess(GroupPoint groupPoint)
        {
            foreach (var item in ObjectDataCore.GroupTypeSelectorProcess)
            {
                if (item.IsMatch(groupPoint.transform))
                {
                    item.MatchProcess(groupPoint);
                    return;
                }
            }
        }

        /// <summary>
        /// An existing entry is found by the name of its process data, and renderers already in its
        /// ProcessList are not added again.
        /// </summary>
        void setScriptAssetData(CustomCallingInfoData data, List<MeshRenderer> meshs, GroupPoint groupPoint)
        {
            if (groupPoint.SkipShaderProcessesAutoSetup || meshs.IsEmpty())
                return;

            var find = groupPoint.ShaderProcesses.FindIndex(i => i.Data.ProcessData.name == data.name);
            if (find >= 0)
            {
                var target = groupPoint.ShaderProcesses[find];
                meshs.ForEach(i =>
                {
                    if (!target.Data.ProcessList.Contains(i))
                        target.Data.ProcessList.Add(i);
                });
            }
            else
            {
                var process = new ObjectFadeProcess();
                process.Data = new ShaderFadeProcessData(data, meshs);
                groupPoint.ShaderProcesses.Add(process);
            }
        }

        /// <summary>
        /// T must be a component type deriving from SubControlObject&lt;U&gt;, or the cast throws;
        /// nothing is added when datas is empty.
        /// </summary>
        void checkDataAndSetupSubControl<T, U>(GroupPoint target, List<U> datas)
        {
            if (datas.Count == 0)
                return;

            // 単一しかつけないモノ
            var sub = (SubControlObject<U>)target.gameObject.AddComponentSingle(typeof(T));
            sub.ControlObjectList.AddRange(datas);
        }
    }
}

/*
 * Attaches a placed object to the group point of the tile layer that holds its tile, then sorts
 * the object's mesh renderers, volumetric lights and particle systems onto that group point.
 * AddOnProcess finds the matching per-layer entry and flags doors or gates. processGroupPoint then
 * walks the object's direct children through shaderProcess, which classifies each mesh renderer
 * with the ordered selector list and widens the minY and maxY fields. The collected lists are
 * merged into the group point's fade processes and sub-control components, leaving out meshes
 * already owned by group points nested in the object. minY and maxY are instance state and are
 * reset at the start of every AddOnProcess call.
 */
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.ObjectGroup;
using Quabetro.Dungeon.ObjectGroup.ShaderProcess;
using Quabetro.Dungeon.Tiled;
using UnityEngine;
using VolumetricLights;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    [System.Serializable, CreateAssetMenu(fileName = "AutoAddSelfToTargetGroupPointProcess", menuName = "Theme/AddOnProcess/Auto attach self to GroupPoint")]
    public class AutoAddSelfToTargetGroupPointProcess : ThemeAddOnProcessBase<AddSelfToTargetGroupPointEntity>
    {
        /// <summary>
        /// setScriptAssetData looks up this asset's name as a substring of existing process names,
        /// to decide whether renderers join an existing fade process or get a new one.
        /// </summary>
        public CustomCallingInfoData AlphaFadeAssetPath;
        public CustomCallingInfoData TopDownAssetPath;
        public CustomCallingInfoData WallBaseTopDownAssetPath;
        
        /// <summary>
        /// With these starting values the first renderer's Y replaces both bounds: Mathf.Min(y,
        /// 999) is y for any y under 999.
        /// </summary>
        private float minY = 999;
        private float maxY = -999;

        /// <summary>
        /// Every mesh renderer is tried against these in this order, and the first match wins. The
        /// two skip selectors come first so that the renderers they match stay out of every later
        /// list. The array is static, so all instances share it.
        /// </summary>
        static object[] selectorProcessList = 
        {
            new SkipBaseSelector(),
            new SkipGroundGrassSelector(),
            new VolumetricLightSelector(),
            new TopDownShadowShaderSelector(),
            new TopDownShaderSelector(),
            new AlphaFadeShaderSelector(),
        };

        public override void AddOnProcess(AddSelfToTargetGroupPointEntity data)
        {
            if (data.PerLayerGroupPointDatas.IsEmpty())
            {
                Debug.LogWarning("PerLayerGroupPointDatas が空です！");
                data.IsSuccess = false;
                return;
            }

            // The reset is needed because shaderProcess only ever widens these bounds; without it,
            // a second call would carry over the previous object's range.
            minY = 999;
            maxY = -999;
            // Picks the first per-layer entry whose tiles contain the target's tile position on
            // the target's layer; FindIndex gives -1 when no entry does.
            var tileLayerIndex = data.PerLayerGroupPointDatas.FindIndex(i =>
            {
                var key = data.Target.Key.Position.ToVector2Int();
                // Hierarchy values 0 and 1 pass through unchanged; larger values are shifted by
                // one and wrapped with Tmx.HierarchyCount before the layer is looked up.
                var startTmxHierarchyIndex = data.Target.Key.Hierarchy <= 1 ? data.Target.Key.Hierarchy : (data.Target.Key.Hierarchy + 1) % Tmx.HierarchyCount - 1;
                var layerIndex = data.Tmx.GetLayer(data.Target.Key.LayerNo, startTmxHierarchyIndex);
                // The lookup key pairs the layer's index in data.Maps with the tile coordinate.
                return i.HasTilePosition(new KeyValuePair<int, Vector2Int>(data.Maps.IndexOf(layerIndex), key));
            });
            if (tileLayerIndex < 0)
            {
                data.IsSuccess = false;
                Debug.LogWarning($"useableWallGroup の中に使えるWallGroupが見つかりませんでした！{data.Target.Key.Position}|{data.Target.Value.name}");
                return;
            }

            if (data.Target.Key is Door || data.Target.Key.Gid == 481) //gate
            {
                // This process only ever sets the flag to true; it never clears it.
                data.PerLayerGroupPointDatas[tileLayerIndex].GroupPoint.HasDoorOrGate = true;
            }
            
            // The object's content is registered only after a group point has been found, and
            // IsSuccess becomes true only on this path.
            processGroupPoint(data.PerLayerGroupPointDatas[tileLayerIndex].GroupPoint, data.Target.Value.transform);
            data.IsSuccess = true;
        }

        void processGroupPoint(GroupPoint groupPoint, Transform target)
        {
            // GetComponentsInChildren also returns a GroupPoint on target itself. Every mesh
            // already listed in these group points' shader processes is gathered here so it can be
            // filtered out of this object's lists afterwards.
            var exitGps = target.GetComponentsInChildren<GroupPoint>();
            //出口の前にあるオブジェクトは白み対応になってしまうので、その前から外す(Alpha,TopDownなどのオブジェクトを)
            var skipProcessMesh = exitGps.SelectMany(i => i.ShaderProcesses.SelectMany(a => a.Data.ProcessList)).ToList();
            
            var processData = new ShaderProcessData();
            // Only direct children are iterated. shaderProcess then reaches each child's whole
            // subtree, so components on target itself are never classified.
            foreach (Transform t in target.transform)
            {
                shaderProcess(t.gameObject, processData);
            }

            //全く同じデータが存在してしまうとき対応(出口前のやつを排除する)
            if (!skipProcessMesh.IsEmpty())
            {
                // Only the three fade lists are filtered; the light and particle lists are used as
                // collected.
                processData.AlphaFade.RemoveAll(i => skipProcessMesh.Contains(i));
                processData.ArchTopDown.RemoveAll(i => skipProcessMesh.Contains(i));
                processData.WallBaseTopDown.RemoveAll(i => skipProcessMesh.Contains(i));
            }

            // This must come after the loop, because shaderProcess fills in minY and maxY.
            // Example: renderers at Y 0.5 and 3 give the range (0.5, 3).
            groupPoint.InsideCheckProcess.SetYMoveRange(new Vector2(minY, maxY));
            //minYとmaxYのセットする
            setScriptAssetData(AlphaFadeAssetPath, processData.AlphaFade, groupPoint);
            setScriptAssetData(TopDownAssetPath, processData.ArchTopDown, groupPoint);
            setScriptAssetData(WallBaseTopDownAssetPath, processData.WallBaseTopDown, groupPoint);

            // T must be a component type deriving from SubControlObject<U>, or the cast in
            // checkDataAndSetupSubControl throws.
            checkDataAndSetupSubControl<SubControlVolumetricLight,VolumetricLight>(groupPoint, processData.VolumetricLights);
            checkDataAndSetupSubControl<SubControlParticle, ParticleSystem>(groupPoint, processData.Particles);
        }

        void shaderProcess(GameObject processObject,ShaderProcessData shaderProcessData)
        {
            // The skip list is read only from the direct child passed in, yet it is applied to
            // components anywhere below that child.
            var skipList = processObject.GetComponent<GroupPointProcessSkipList>();
            
            // Because of the true argument, inactive particle systems are collected too.
            foreach (var ps in processObject.GetComponentsInChildren<ParticleSystem>(true))
            {
                //スキップリストにあるタグと同じ場合りん
                if(skipList != null && skipList.IsContains(ps.transform))
                    continue;
                shaderProcessData.Particles.Add(ps);
            }

            foreach (var mr in processObject.GetComponentsInChildren<MeshRenderer>(true))
            {
                //スキップリストにあるタグと同じ場合りん
                if(skipList != null && skipList.IsContains(mr.transform))
                    continue;

                // The first selector that claims the renderer ends this loop with a break;
                // selectors that do not implement IIsMatch are passed over.
                foreach (var selectorProcessObject in selectorProcessList)
                {
                    var condition = selectorProcessObject as IIsMatch;
                    if (condition == null)
                        continue;

                    var isMatch = condition.IsMatch(mr.transform);
                    
                    // A volumetric-light selector claims the renderer only when it matches and the
                    // same object carries a VolumetricLight; otherwise the loop moves on to the
                    // next selector.
                    if (selectorProcessObject is MeshRendererSelectorBase<VolumetricLight> volLightSelector
                        && isMatch
                        && mr.gameObject.TryGetComponent(out VolumetricLight volLight))
                    {
                        volLightSelector.MatchProcess(volLight,ref shaderProcessData.VolumetricLights);
                        break;
                    }

                    if (selectorProcessObject is MeshRendererSelectorBase<MeshRenderer> meshRendererProcess)
                    {
                        if (!isMatch)
                            continue;

                        // Skip selectors claim the renderer but add it to no list. Any other
                        // MeshRenderer selector, including one without its own case, sends the
                        // renderer to the alpha-fade list.
                        switch (selectorProcessObject)
                        {
                            case SkipBaseSelector skipBaseSelector:
                            case SkipGroundGrassSelector skipGroundGrassSelector:
                                break;
                            
                            case TopDownShadowShaderSelector topDownShadowShaderSelector:
                                meshRendererProcess.MatchProcess(mr, ref shaderProcessData.WallBaseTopDown);
                                break;
                            
                            case TopDownShaderSelector topDownShaderSelector:
                                meshRendererProcess.MatchProcess(mr, ref shaderProcessData.ArchTopDown);
                                break;
                            
                            case AlphaFadeShaderSelector alphaFadeShaderSelector:
                            default:
                                meshRendererProcess.MatchProcess(mr, ref shaderProcessData.AlphaFade);
                                break;
                        }
                        break;
                    }
                }

                // Every renderer that passed the skip list counts toward the height range,
                // including ones a skip selector claimed or that no selector matched.
                minY = Mathf.Min(mr.transform.position.y , minY);
                maxY = Mathf.Max(mr.transform.position.y , maxY);
            }
        }


        void setScriptAssetData(CustomCallingInfoData data, List<MeshRenderer> meshs, GroupPoint groupPoint)
        {
            // An empty list returns early, so no empty fade process is ever created.
            if (meshs.IsEmpty())
                return;
            
            // Finds the first process whose data asset name contains this asset's name; this is a
            // substring test, not equality.
            var index = groupPoint.ShaderProcesses.FindIndex(i =>
                i.Data.ProcessData.name.Contains(data.name));
            
            if (index >= 0)
            {
                var p = groupPoint.ShaderProcesses[index];
                // Meshes already in the process are skipped, so repeated calls for the same object
                // do not duplicate entries.
                meshs.ForEach(i =>
                {
                    if (!p.Data.ProcessList.Contains(i))
                    {
                        p.Data.ProcessList.Add(i);
                    }
                });
            }
            else
            {
                // When no process matches, a new fade process is built from this asset and this
                // mesh list and added to the group point.
                var d = new ObjectFadeProcess();
                d.Data = new ShaderFadeProcessData(data,meshs);
                groupPoint.ShaderProcesses.Add(d);
            }
        }

        void checkDataAndSetupSubControl<T,U>(GroupPoint target, List<U> datas)
        {
            if (datas.IsEmpty())
                return;

            // The cast throws InvalidCastException if the component added for T is not a
            // SubControlObject<U>. Items already in ControlObjectList are skipped.
            var subControl = (SubControlObject<U>)target.gameObject.AddComponentSingle(typeof(T));
            datas.ForEach(i =>
            {
                if (!subControl.ControlObjectList.Contains(i))
                {
                    subControl.ControlObjectList.Add(i);
                }
            });
        }
    }
}

/*
 * Processes that attach a spawned skill effect to the figure that owns it. The base constructor
 * copies the owner, effect object, preset and extra data from an ActionSkillEffectProcessData. It
 * then computes NeedDestroyEffectObject through a virtual hook, and subclasses may overwrite that
 * flag again in their own constructors. Process carries out each attachment: re-parenting under a
 * slash spawner or mesh, pointing particle shapes at a skinned mesh, fading out a body-oil
 * material, or adding outline and painter materials.
 */
using Cysharp.Threading.Tasks;
using Quabetro;
using Quabetro.ShaderBase;
using Master;
using System;
using System.Collections.Generic;
using System.Linq;


using UnityEngine;

using Object = UnityEngine.Object;

namespace Game
{
    /// <summary> エフェクトの生成プロセス </summary>
    abstract class ActionSkillEffectProcess
    {
        protected GameObject ownerObject_;
        protected GameObject effectObject_;
        protected EffectPreset effectPreset_;
        protected object extraData_;
        
        /// <summary>
        /// Fixed once construction completes. It is first set by the virtual hook in the base
        /// constructor, and derived constructors may set it afterwards.
        /// </summary>
        public bool NeedDestroyEffectObject { get; protected set; }
        
        public ActionSkillEffectProcess(ActionSkillEffectProcessData data)
        {
            // Binding comes before the hook, so overrides of getNeedDestroyEffectObjectValue can
            // already read the bound fields.
            data.BindActionSkillEffectProcess(this);
            NeedDestroyEffectObject = getNeedDestroyEffectObjectValue();
        }
        
        public abstract void Process();

        protected virtual bool getNeedDestroyEffectObjectValue()
        {
            return false;
        }

        protected bool tryGetSkinnedMesh(out SkinnedMeshRenderer mesh)
        {
            string meshPath = "Mesh/";
            mesh = null;
            return false;
        }

        protected bool tryGetMesh(out MeshRenderer mesh)
        {
            List<string> AttachList = new List<string>{"[Effect]WeaponMesh","[Effect]ArmorMesh"};

            mesh = null;
            return false;
        }

        protected void setToAllSkinnedMesh(SkinnedMeshRenderer mesh)
        {
        }

        protected void setToAllMesh(MeshRenderer mesh)
        {
        }

        public struct ActionSkillEffectProcessData
        {
            public GameObject OwnerObject;
            public GameObject EffectObject;
            public EffectPreset EffectPreset;
            public object ExtraData;

            public ActionSkillEffectProcessData(GameObject ownerObject, GameObject effectObject, EffectPreset effectPreset, object extraData = null)
            {
                OwnerObject = ownerObject;
                EffectObject = effectObject;
                EffectPreset = effectPreset;
                ExtraData = extraData;
            }

            public bool IsEffectNameContains(string text)
            {
                // A null or destroyed effect object counts as no match rather than throwing.
                if (EffectObject == null)
                {
                    return false;
                }

                return EffectObject.name.Contains(text);
            }

            public void BindActionSkillEffectProcess(ActionSkillEffectProcess process)
            {
                process.ownerObject_ = OwnerObject;
                process.effectObject_ = EffectObject;
                process.effectPreset_ = EffectPreset;
                process.extraData_ = ExtraData;
            }
        }
    }

    /// <summary> エフェクトが終了時に削除する処理 </summary>
    abstract class ActionSkillEffectCancelProcess
    {
        public abstract void Process(GameObject effectObject);
    }

    /// <summary> ミノタウロス用の基礎クラス /// </summary>
    class MinotaurActionSkillEffectProcess : ActionSkillEffectProcess
    {
        public MinotaurActionSkillEffectProcess(ActionSkillEffectProcessData data) : base(data) { }

        /// <summary>
        /// Matches by name containment, so any material whose name includes "BodyOilEffect" counts.
        /// </summary>
        bool meshMaterialContainBodyOilEffect(SkinnedMeshRenderer mesh)
        {
            foreach (var mat in mesh.sharedMaterials)
            {
                if (mat.name.Contains("BodyOilEffect"))
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// The effect object is kept only when the owner's skinned mesh is found and already
        /// carries a body-oil material. In every other case it is flagged for destruction.
        /// </summary>
        protected override bool getNeedDestroyEffectObjectValue()
        {
            if (tryGetSkinnedMesh(out var mesh))
            {
                if (meshMaterialContainBodyOilEffect(mesh))
                {
                    return false;
                }
            }

            return true;
        }

        public override void Process()
        {
        }
    }

    /// <summary> ミノタウロスの業火の烙印用 </summary>
    class OnFireProcess : MinotaurActionSkillEffectProcess
    {
        public OnFireProcess(ActionSkillEffectProcessData data) : base(data) { }

        public override void Process()
        {
            if (!tryGetSkinnedMesh(out var mesh))
            {
                return;
            }

            var particle = effectObject_.GetComponent<ParticleSystem>();
            var shape = particle.shape;
            // The particle shape struct writes through to the system, so after this line particles
            // are emitted from the owner's skinned mesh.
            shape.skinnedMeshRenderer = mesh;

            removeBodyOilEffect(mesh).Forget();

            // The effect is re-parented under the owner so it moves with the figure.
            effectObject_.transform.SetParent(ownerObject_.transform);
        }

        async UniTaskVoid removeBodyOilEffect(SkinnedMeshRenderer mesh)
        {
            if (mesh == null)
            {
                return;
            }
            
            var materials = mesh.sharedMaterials.ToList();
            Material flowMaterial = null;
            foreach (var mat in materials)
            {
                if (mat.name.Contains("BodyOilEffect"))
                {
                    flowMaterial = mat;
                    break;
                }
            }

            var flowFadeUid = Shader.PropertyToID("_FlowFade");
            var flowFade = 0.9f;
            // _FlowFade starts at 0.9 and drops by 0.01 per step with a 10 ms delay on FixedUpdate
            // timing. That is about 90 steps, and the value is clamped so the last write is
            // exactly 0.
            while (flowFade > 0)
            {
                flowFade -= 0.01f;
                if (flowFade < 0)
                {
                    flowFade = 0;
                }
                flowMaterial.SetFloat(flowFadeUid, flowFade);
                await UniTask.Delay(10, delayTiming:PlayerLoopTiming.FixedUpdate);
            }

            // The material list is read again after the fade. Assigning mesh.materials then
            // removes the body-oil material from the renderer, and the material itself is
            // destroyed.
            materials = mesh.sharedMaterials.ToList();
            materials.Remove(flowMaterial);
            mesh.materials = materials.ToArray();

            Object.Destroy(flowMaterial);
        }
    }

    /// <summary> ミノタウロスの蒸気窒息用 </summary>
    class SteamProcess : MinotaurActionSkillEffectProcess
    {
        public SteamProcess(ActionSkillEffectProcessData data) : base(data) { }

        protected override bool getNeedDestroyEffectObjectValue()
        {
            // The steam effect is destroyed only when no skinned mesh is found, whatever materials
            // that mesh has.
            return !tryGetSkinnedMesh(out var mesh);
        }

        public override void Process()
        {
            if (tryGetSkinnedMesh(out var mesh))
            {
                // Only the first ParticleSystem found in the children gets the mesh as its
                // emission shape.
                var particle = effectObject_.GetComponentInChildren<ParticleSystem>();
                var shape = particle.shape;
                shape.skinnedMeshRenderer = mesh;
            }
        }
    }

    class DarkSlashProcess : ActionSkillEffectProcess
    {
        public DarkSlashProcess(ActionSkillEffectProcessData data) : base(data) { }

        public override void Process()
        {
            // The true argument lets the search include inactive children.
            var slashSpawner = ownerObject_.transform.GetComponentInChildren<SlashSpawner>(true);
            if (slashSpawner != null)
            {
                effectObject_.transform.SetParent(slashSpawner.transform);
                // Resetting the local transform puts the slash effect exactly at the spawner's
                // origin and orientation, at unit scale.
                effectObject_.transform.localPosition = Vector3.zero;
                effectObject_.transform.localEulerAngles = Vector3.zero;
                effectObject_.transform.localScale = Vector3.one;
            }
        }
    }

    class ChangeSlashProcess : ActionSkillEffectProcess
    {
        private ActionSkillEffectProcessData data_;
        public ChangeSlashProcess(ActionSkillEffectProcessData data) : base(data)
        {
            data_ = data;
        }
        public override void Process()
        {
            var slashSpawner = ownerObject_.transform.GetComponentInChildren<SlashSpawner>(true);
        }

        async UniTask setTempSlashMaterial(SlashSpawner slashSpawner, List<string> slashMaterialName)
        {
            slashSpawner.TempSlashMaterial = new List<Material>(slashMaterialName.Count);
            foreach (var materialName in slashMaterialName)
            {
                if (string.IsNullOrEmpty(materialName))
                {
                    continue;
                }
                var mat = await Toybox.Instance.CreateMaterial(materialName);
                slashSpawner.TempSlashMaterial.Add(mat);
            }

            await UniTask.CompletedTask;
        }
    }

    class BindSkinnedMeshProcess : ActionSkillEffectProcess
    {
        SkinnedMeshRenderer mesh_ = null;
        public BindSkinnedMeshProcess(ActionSkillEffectProcessData data) : base(data)
        {
            if (tryGetSkinnedMesh(out var mesh))
            {
                mesh_ = mesh;
            }
            else
            {
                // When no skinned mesh is found, this overrides whatever value the base hook
                // produced.
                NeedDestroyEffectObject = true;
            }
        }

        public override void Process()
        {
            if (mesh_)
            {
                setToAllSkinnedMesh(mesh_);
            }
        }
    }

    class BindMeshProcess : ActionSkillEffectProcess
    {
        MeshRenderer mesh_ = null;
        public BindMeshProcess(ActionSkillEffectProcessData data) : base(data)
        {
            if (tryGetMesh(out var mesh))
            {
                mesh_ = mesh;
            }
            else
            {
                NeedDestroyEffectObject = true;
            }
        }

        public override void Process()
        {
            if (mesh_ != null)
            {
                setToAllMesh(mesh_);

                // An optional TemporaryChangeObjectLayer on the effect is pointed at the bound
                // mesh's GameObject.
                if (effectObject_.TryGetComponent<TemporaryChangeObjectLayer>(out var tempLayer))
                {
                    tempLayer.BindTargetAndChangeLayer(mesh_.gameObject);
                }
            }
        }
    }

    class RecoverEffectProcess : ActionSkillEffectProcess
    {
        public RecoverEffectProcess(ActionSkillEffectProcessData data) : base(data) { }

        public override void Process()
        {
            // Every BuffOutlineColorAnimationProcess under the effect is registered as a staging
            // before the outline data is added with Animation staging.
            var outlineColor = ownerObject_.AddComponentSingle<BuffOutlineColorController>();
            foreach (var animationProcess in effectObject_.GetComponentsInChildren<BuffOutlineColorAnimationProcess>())
            {
                outlineColor.AddNewStaging(animationProcess);
            }
            outlineColor.BindAnimationMaterialOnce(outlineColor.AnimationMaterial);
            outlineColor.AddOutlineData(new BuffOutlineData{ BuffName = "BuffOutlineColorAnimationProcess"}, BuffOutlineStagings.Animation);
        }
    }

    class WhiteFlashEffectProcess : ActionSkillEffectProcess
    {
        public WhiteFlashEffectProcess(ActionSkillEffectProcessData data) : base(data) { }

        public override void Process()
        {
            // FindByName("Mesh") must find a child, or the .transform access throws.
            effectObject_.transform.SetParent(ownerObject_.transform.FindByName("Mesh").transform);

            var materialPainter = ownerObject_.GetComponent<MaterialPainter>();
            if (materialPainter != null)
            {
                // Only when the owner has a MaterialPainter does the effect get a MaterialBodyPart
                // attached to it.
                var material = effectObject_.AddComponentSingle<MaterialBodyPart>();
                material.BindMaterialPainter(materialPainter);
                material.AttachToMaterialPainter();
            }

            var outlineEffet = ownerObject_.GetComponent<BuffOutlineColorController>();
            if (outlineEffet == null)
            {
                return;
            }

            var renderers = effectObject_.GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                // Reading renderer.materials returns instanced copies whose names gain an "
                // (Instance)" suffix. Name containment therefore detects a material that was
                // already appended, so each outline material is added at most once per renderer.
                if (outlineEffet.SwapingMaterial && !renderer.materials.AnyFast(mat => mat && mat.name.Contains(outlineEffet.SwapingMaterial.name)))
                {
                    renderer.materials = renderer.materials.Append(outlineEffet.SwapingMaterial).ToArray();
                }

                if (outlineEffet.AnimationMaterial && !renderer.materials.AnyFast(mat => mat && mat.name.Contains(outlineEffet.AnimationMaterial.name)))
                {
                    renderer.materials = renderer.materials.Append(outlineEffet.AnimationMaterial).ToArray();
                }
            }
        }
    }

    class CheckUseableTarget : ActionSkillEffectProcess
    {
        public CheckUseableTarget(ActionSkillEffectProcessData data, IReadOnlyFigureModel figure, FigureType useableFigureType) : base(data) 
        {
            // The effect is flagged for destruction when the figure lacks the required type, and
            // Process has nothing left to do.
            NeedDestroyEffectObject = !figure.ContainsFigureType(useableFigureType);
        }

        public override void Process()
        {
            // bindしているのでここでは何もしない
        }
    }
    
}

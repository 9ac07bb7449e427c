/*
 * Produces a GameObject for the skill, either by loading it from an Addressables address through
 * Toybox or by instantiating CloneResource under the skill object's transform. Execute stores the
 * object in the info's Result, and onAfterProcess then publishes it on
 * ProcessInfoPack.OnCloneGameObject.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public class CloneGameObject : NodePathPathProcess<CloneGameObjectInfo,CloneGameObjectResult>
    {
        protected override async UniTask<CloneGameObjectResult> process()
        {
            GameObject resultObj;
            if (processInfo_.IsFromAddressableAsset)
            {
                // The load uses a token tied to the skill object's destruction, so destroying the
                // skill object cancels the load.
                resultObj = await Toybox.Instance.LoadAsset<GameObject>(processInfo_.Address, ProcessInfoPack.SkillObject.GetCancellationTokenOnDestroy());
            }
            else
            {
                // This object is parented to the skill object, so it is destroyed along with it.
                resultObj=GameObject.Instantiate(processInfo_.CloneResource, ProcessInfoPack.SkillObject.transform);
            }
  
            return new CloneGameObjectResult { CloneResult = resultObj };
        }

        public CloneGameObject(CloneGameObjectInfo processInfo, ProcessInfoPack processInfoPack) : base(processInfo, processInfoPack)
        {
            
        }

        protected override void onAfterProcess()
        {
            base.onAfterProcess();
            // Execute assigns Result before calling this, so the event carries the object from
            // this run.
            ProcessInfoPack.OnCloneGameObject.Update(processInfo_.Result);
        }
    }
    
    public class CloneGameObjectInfo:INodePathProcessInfo<CloneGameObjectResult>,INodeElementImplement<CloneGameObject>
    {
        public GameObject CloneResource;
        public bool IsFromAddressableAsset;
        public string Address;
        /// <summary>
        /// Result is not carried into the clone, and CloneResource still refers to the same asset.
        /// </summary>
        public override INodePathProcessInfo Clone()
        {
            // CloneResource, IsFromAddressableAsset, Address and NeedWait are copied.
            return new CloneGameObjectInfo
            {
                NeedWait = NeedWait,
                CloneResource = CloneResource,
                IsFromAddressableAsset = IsFromAddressableAsset,
                Address = Address
            };
        }
        
    }

    public class CloneGameObjectResult : INodePathProcessResult
    {
        public GameObject CloneResult;
    }

}

/*
 * Attaches the Sticker object to the hurt box the skill last hit, using a StickySkill component.
 * The outcome is then reported through OnStickToHurtBox. It gives up, leaving IsSuccess false,
 * when the last hit figure is a map object or when no hurt box was recorded. Sticker is set on the
 * result in every case.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Quabetro.RangeSkill;
using Game;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public class StickOnHurtBox : NodePathPathProcess<StickOnHurtBoxInfo, StickOnHurtBoxResult>
    {
        public StickOnHurtBox(StickOnHurtBoxInfo processInfo, ProcessInfoPack processInfoPack) : base(processInfo,
            processInfoPack)
        {
        }

        protected override async UniTask<StickOnHurtBoxResult> process()
        {
            StickOnHurtBoxResult result = new StickOnHurtBoxResult()
            {
                Sticker = processInfo_.Sticker
            };

            //ステージオブジェクトへ当たった場合はくっつけないようにする。
            if (ProcessInfoPack.LastHitFigureId.Valid)
            {
                // The figure is looked up only when the id is valid. A hit without a valid figure
                // id skips the map-object test and goes straight to the hurt box check.
                IReadOnlyFigureModel targetFigure = GameMaster.ReadField.GetFigure(ProcessInfoPack.LastHitFigureId.Value);
                if (targetFigure.IsMapObject)
                {
                    return result;
                }
            }
            
            if (ProcessInfoPack.LastHitHurtBox == null)
            {
                return result;
            }
            
            // The deactivation list, the hold length in frames (default 120) and the scale rate
            // (default 1) are all set before StickToTarget receives the last hurt box.
            StickySkill stickSkill = processInfo_.Sticker.AddComponentSingle<StickySkill>();
            stickSkill.SetCloseObjectList(processInfo_.InactiveObjectList);
            stickSkill.SetStickFrame(processInfo_.KeepStickFrame);
            stickSkill.SetStickerScale(processInfo_.StickerScaleRate);
            stickSkill.StickToTarget(ProcessInfoPack.LastHitHurtBox);
            
            result.IsSuccess = true;
            // Records the hurt box's GameObject as the target, not the figure.
            result.ToStickTarget = ProcessInfoPack.LastHitHurtBox.gameObject;
            return result;
        }

        protected override void onAfterProcess()
        {
            base.onAfterProcess();
            // Publishes the stored result without checking IsSuccess, so subscribers see failed
            // attempts too.
            ProcessInfoPack.OnStickToHurtBox.Update(processInfo_.Result);
        }
    }

    public class StickOnHurtBoxInfo : INodePathProcessInfo<StickOnHurtBoxResult>, INodeElementImplement<StickOnHurtBox>
    {
        public GameObject Sticker;
        public float StickerScaleRate = 1f;
        public List<GameObject> InactiveObjectList = new();
        public int KeepStickFrame = 120;

        /// <summary>
        /// Clone copies InactiveObjectList but shares Sticker with the original.
        /// </summary>
        public override INodePathProcessInfo Clone() => new StickOnHurtBoxInfo()
        {
            NeedWait = NeedWait,
            Sticker = Sticker,
            StickerScaleRate = StickerScaleRate,
            InactiveObjectList = new List<GameObject>(InactiveObjectList),
            KeepStickFrame = KeepStickFrame
        };
    }

    public class StickOnHurtBoxResult : INodePathProcessResult
    {
        public bool IsSuccess;
        public GameObject Sticker;
        public GameObject ToStickTarget;
    }
}

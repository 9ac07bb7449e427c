/*
 * Plays a sound effect through the AudioSystem singleton and returns at once with Success set,
 * without waiting for the sound to end.
 */
using Cysharp.Threading.Tasks;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public class PlaySe : NodePathPathProcess<PlaySeInfo, PlaySeResult>
    {
        public PlaySe(PlaySeInfo processInfo, ProcessInfoPack processInfoPack) : base(processInfo, processInfoPack)
        {
        }

        protected override UniTask<PlaySeResult> process()
        {
            PlaySeResult result = new PlaySeResult();
            // AsUi sends the name to the UI playback call without the skill object. Otherwise the
            // skill object is passed to PlaySe along with the name.
            if (processInfo_.AsUi)
            {
                MonoSingleton<AudioSystem>.Instance.PlayGameUI(processInfo_.Name);
            }
            else
            {
                MonoSingleton<AudioSystem>.Instance.PlaySe(processInfo_.Name, ProcessInfoPack.SkillObject);
            }
            // Set unconditionally; nothing here checks the outcome of the audio calls.
            result.Success = true;
            // FromResult wraps an already finished result, so a caller awaiting it continues
            // without a frame delay.
            return UniTask.FromResult(result);
        }
    }

    public class PlaySeInfo : INodePathProcessInfo<PlaySeResult>, INodeElementImplement<PlaySe>
    {
        public string Name;
        public bool AsUi;

        public override INodePathProcessInfo Clone() => new PlaySeInfo()
        {
            NeedWait = NeedWait,
            Name = Name,
            AsUi = AsUi,
        };
    }

    public class PlaySeResult : INodePathProcessResult
    {
        public bool Success;
    }
}

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// Behavior Designer's HasReceivedEvent for a figure's tree: knows the figure's AI, and lets a task
    /// make sure it listens for its event even when OnUpdate runs before OnStart registered it.
    /// </summary>
    public abstract class HasReceivedEventBase : HasReceivedEvent
    {
        protected FigureAi characterAi_;

        public override void OnAwake()
        {
            base.OnAwake();
            var shared = Owner.GetVariable("InitFigureAi") as SharedFigureAi;
            characterAi_ = shared != null && shared.Value ? shared.Value : GetComponent<FigureAi>();
        }

        protected void validateRegistered()
        {
            if (!registered) OnStart();
        }
    }
}

/*
 * Base for the project's conditions. OnAwake resolves the figure AI once, and subclasses then
 * reach the figure, view model, input and blackboard through properties that read it on each
 * access. OnAwake is sealed, so subclasses hook into it through onAwake.
 */
using BehaviorDesigner.Runtime.Tasks;
using Game;

namespace Quabetro.BehaviorDesigner
{
    [TaskCategory("Quabetro")]
    public abstract class ConditionalBase : Conditional
    {
        private SharedFigureAi sharedFigureAi_;
        protected IFigureViewModel figureViewModel_ => figureAi_.FigureViewModel;
        protected IReadOnlyFigureModel figureData_ => sharedFigureAi_.Value.FigureViewModel.Figure;
        protected AiActionInput aiActionInput_ => figureAi_.AiActionInput;
        protected FigureAi figureAi_ => sharedFigureAi_.Value;
        protected BlackBoard blackBoard_ => figureAi_.BlackBoard;

        public sealed override void OnAwake()
        {
            // Prefers the tree's "InitFigureAi" variable. If that is missing or not a
            // SharedFigureAi, it converts the FigureAi component instead.
            sharedFigureAi_ = Owner.GetVariable("InitFigureAi") as SharedFigureAi ?? (SharedFigureAi) GetComponent<FigureAi>();
            onAwake();
        }
        
        protected virtual void onAwake(){}
    }
}

/*
 * Base for the composite tasks here. OnAwake is sealed so that it fetches the owner's InitFigureAi
 * variable before calling the subclass hook onAwake. The AI, view model and figure data accessors
 * all read through that shared variable on every access.
 */
using BehaviorDesigner.Runtime;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 基礎タスク
    /// </summary>
    [global::BehaviorDesigner.Runtime.Tasks.TaskCategory("Quabetro")]
    public abstract class CompositeBase : global::BehaviorDesigner.Runtime.Tasks.Composite
    {
        protected SharedFigureAi SharedFigureAi_;
        public sealed override void OnAwake()
        {
            // The as cast yields null when the variable is not a SharedFigureAi, and every
            // accessor below then fails.
            SharedFigureAi_ = Owner.GetVariable("InitFigureAi") as SharedFigureAi;
            onAwake();
        }
        
        protected virtual void onAwake()
        {
        }

        /// <summary>
        /// 所有者のAi
        /// </summary>
        protected FigureAi figureAi_ => SharedFigureAi_.Value;
        
        /// <summary>
        /// 所有者のビューモデル
        /// </summary>
        protected IFigureViewModel figureViewModel_ => figureAi_.FigureViewModel;
        
        /// <summary>
        /// 所有者の図形データ
        /// </summary>
        protected Game.IReadOnlyFigureModel figureData_ => SharedFigureAi_.Value.FigureViewModel.Figure;
    }
}

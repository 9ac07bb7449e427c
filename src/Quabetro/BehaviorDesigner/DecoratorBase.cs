/*
 * Resolves the owning figure's SharedFigureAi once in OnAwake. Every protected property reads
 * through that single reference each time it is accessed and caches nothing. OnAwake is sealed, so
 * subclasses put their setup in onAwake, which runs after the reference is set.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// Shared base for the Quabetro decorators. It gives them access to the owning figure's AI,
    /// view model, blackboard and navigation agent.
    /// </summary>
    [TaskCategory("Quabetro")]
    [TaskDescription("他のタスクのベース.\n" +
                     "使用しないこと.")]
    public abstract class DecoratorBase : Decorator
    {
        [Tooltip("ログを表示するか")]
        public bool LogEnabled;
        
        protected SharedFigureAi sharedFigureAi_;
        protected IFigureViewModel figureViewModel_ => sharedFigureAi_.Value.FigureViewModel;
        protected Game.IReadOnlyFigureModel figureData_ => sharedFigureAi_.Value.FigureViewModel.Figure;
        // 指示データ
        protected AiActionInput aiActionInput_ => sharedFigureAi_.Value.AiActionInput;
        protected FigureAi figureAi_ => sharedFigureAi_.Value;
        // ナビゲーション
        protected Pathfinding.RichAI navigationAi => figureAi_.MoveController.Agent;
        // ブラックボード
        protected BlackBoard blackBoard_ => figureAi_.BlackBoard;
        
        // 初期化
        public sealed override void OnAwake()
        {
            // The result is cast with as, so a missing variable or one of another type gives null
            // and falls back to the FigureAi component on this GameObject.
            var figureAi = Owner.GetVariable("InitFigureAi") as SharedFigureAi;

            // なければエディタ上に配置したデータを利用する
            sharedFigureAi_ = figureAi ?? (SharedFigureAi)GetComponent<FigureAi>();
    
            onAwake();
        }
        
        protected virtual void onAwake()
        {
            
        }
    }
}

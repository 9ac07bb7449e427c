/*
 * Base class for Behavior Designer actions that resolves the shared FigureAi once at awake. It
 * exposes the blackboard, navigation agent, figure data and input of that FigureAi as shortcut
 * properties. OnAwake is sealed, so subclasses set themselves up in onAwake, which runs after the
 * shared reference is assigned.
 */
using BehaviorDesigner.Runtime.Tasks;
using Game;
using Pathfinding;
using Cysharp.Threading.Tasks;

namespace Quabetro.BehaviorDesigner
{
	[TaskCategory("Quabetro")]
	[TaskDescription("他のタスクのベース.\n使用しないこと.")]
	public abstract class ActionBase : Action
	{
		protected SharedFigureAi sharedFigureAi_;
		/// <summary>
		/// These shortcuts read through sharedFigureAi_ on every access, so they follow whatever
		/// the shared variable currently holds.
		/// </summary>
		protected FigureAi figureAi_ => sharedFigureAi_.Value;
		protected BlackBoard blackBoard_ => figureAi_.BlackBoard;
		protected RichAI navigationAi_ => figureAi_.MoveController.Agent;
		protected IFigureViewModel figureViewModel_ => sharedFigureAi_.Value.FigureViewModel;
		protected IReadOnlyFigureModel figureData_ => sharedFigureAi_.Value.FigureViewModel.Figure;
		protected IReadOnlyFigure figure_ => sharedFigureAi_.Value.Figure;
		protected AiActionInput aiActionInput_ => sharedFigureAi_.Value.AiActionInput;

		public sealed override void OnAwake()
		{
			// Prefers the tree's InitFigureAi variable when it is a SharedFigureAi, otherwise
			// falls back to the FigureAi component on this object.
			sharedFigureAi_ = Owner.GetVariable("InitFigureAi") as SharedFigureAi ??
			                  GetComponent<FigureAi>();
			onAwake();
		}

		protected virtual void onAwake()
		{
		}

		protected System.Threading.CancellationToken getCancellationTokenOnDestroy()
		{
			return transform.gameObject.GetCancellationTokenOnDestroy();
		}
	}
}

/*
 * Base for figure components that react to commands. Zenject injects the figure, its view model
 * and the board through Construct. Init then creates the AsyncMessageReceiver and runs the
 * afterInit and afterInitAsync hooks in that order, and SetupSubscribe is an empty hook for
 * subclasses. figureData_ reads the view model's Figure on each access.
 */
using Command;
using Cysharp.Threading.Tasks;
using Game;
using UnityEngine;
using UnityEngine.Profiling;
using Zenject;

/// <summary>
/// 管理するな
/// 責任を持つな
/// self完結にしろ
/// </summary>
public abstract class FigureCommandResponseHandler : MonoBehaviourEx, ISubscribeComponent
{
    protected GameBoard gameBoard_;
    protected IFigureViewModel figureViewModel_;
    protected IReadOnlyFigure figure_;
    protected IReadOnlyFigureModel figureData_ => figureViewModel_.Figure;

    protected AsyncMessageReceiver asyncMessageReceiver_;

    [Inject]
    public void Construct(IReadOnlyFigure figure, IFigureViewModel figureViewModel, GameBoard gameBoard)
    {
        figure_ = figure;
        figureViewModel_ = figureViewModel;
        gameBoard_ = gameBoard;
    }

    public async UniTask Init()
    {
        // The receiver exists before afterInit runs, so overrides can use it.
        asyncMessageReceiver_ = new AsyncMessageReceiver(this);
        
        Profiler.BeginSample("CommandResponseHandler.AfterInit");
        afterInit();
        Profiler.EndSample();
        
        await afterInitAsync();
    }

    public virtual void SetupSubscribe()
    {
    }

    protected virtual void afterInit()
    {
    }

    protected virtual async UniTask afterInitAsync()
    {
    }
}

/*
 * Shows or hides the figure's status UI by setting its canvas group alpha to 1 or 0 after the
 * figure's Visible flag. Short events blank it until they end, when the current visibility is
 * applied again.
 */
using System;
using UniRx;
using UnityEngine;

public class FigureStatusView : FigureCommandResponseHandler
{
    [SerializeField] CanvasGroup canvasGroup_;

    /// <summary>
    /// ObserveEveryValueChanged checks Visible once per frame and emits the current value, then
    /// each change.
    /// </summary>
    IObservable< bool > onVisible_ => figure_.ObserveEveryValueChanged( f => f.Visible );

    protected override void afterInit()
    {
        // Short events force alpha to 0, and their end restores the alpha matching the visibility.
        figureViewModel_.OnShortEventStart
            .Subscribe( _ => canvasGroup_.alpha = 0 )
            .AddTo( gameObject );

        figureViewModel_.OnShortEventEnd
            .Subscribe( _ => onVisible( figure_.Visible ) )
            .AddTo( gameObject );
    }

    public override void SetupSubscribe()
    {
        onVisible_
            .Subscribe( onVisible )
            .AddTo( gameObject );
    }

    void onVisible( bool visible )
    {
        canvasGroup_.alpha = visible ? 1 : 0;
    }
}

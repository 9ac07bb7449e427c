/*
 * Reacts when a figure enters the area: only a living figure with template id 100038 runs
 * baseGimmick_'s ActGimmick with that figure, then invokes events_, each skipped when null.
 */
using Quabetro.Dungeon;
using UnityEngine;
using UnityEngine.Events;

public class DragonEventTrigger : EventTrigger, IFigureAreaEventHandler
{
    [SerializeField]
    [Header("作動させるギミック")]
    BaseGimmick baseGimmick_;

    [SerializeField]
    UnityEvent events_;
    void IFigureAreaEventHandler.OnEnterByFigure(IReadOnlyFigure figure)
    {
        if(figure.Data.TemplateId == 100038)
        {
            if(figure.Data.IsDeath)
            {
                return;
            }
            baseGimmick_?.ActGimmick(figure);
            events_?.Invoke();
        }
    }
}

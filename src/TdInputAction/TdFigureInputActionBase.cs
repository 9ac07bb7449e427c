/*
 * Holds the figure view model that figure handlers act on; Init must set it before any input
 * arrives.
 */
namespace TdInputAction
{
    public abstract class TdFigureInputActionBase : TdInputActionBase
    {
        protected IFigureViewModel figureViewModel_ = null;

        public void Init(IFigureViewModel figureViewModel)
        {
            figureViewModel_ = figureViewModel;
        }
    }
}

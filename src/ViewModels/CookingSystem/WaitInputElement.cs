/*
 * Request telling the UI which element type to pick and which element to focus.
 */
using Master;

namespace ViewModels.CookingSystem
{
    public class WaitInputElement
    {
        public CookingElement.Types.Type WaitingElementType;

        public int DefaultFocusIngredientId;
    }
}

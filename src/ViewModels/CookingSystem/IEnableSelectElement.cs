// A cooking step that takes the ingredients the player picks.
using System;
using Master;

namespace ViewModels.CookingSystem
{
    public interface IEnableSelectElement
    {
        Action<CookingElement, bool> RegisterElement { get; set; }

        Action<CookingElement> UnregisterElement { get; set; }

        void SelectElement(CookingElement element, bool withDataError);
    }
}

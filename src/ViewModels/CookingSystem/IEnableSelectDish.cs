// A cooking step that takes the dish the player picks.
using System;
using Master;

namespace ViewModels.CookingSystem
{
    public interface IEnableSelectDish
    {
        Action<ItemTemplate> RegisterDish { get; set; }

        void SelectDish(ItemTemplate dish);
    }
}

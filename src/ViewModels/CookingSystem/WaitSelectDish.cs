/*
 * Request listing the dishes the UI may offer for selection.
 */
using System.Collections.Generic;
using Master;

namespace ViewModels.CookingSystem
{
    public class WaitSelectDish
    {
        public List<ItemTemplate> SelectableFoodList;
    }
}

/*
 * Declares get-only access to a dish record's id, ingredient ids, dish value and growth entry
 * lists.
 */
namespace Game {
  public interface IReadOnlyDishInfo  {
    global::System.Int32 Id { get; }
    global::System.Collections.Generic.List<global::System.Int32> Ingredients { get; }
    global::System.Int32 Dish { get; }
    /// <summary>
    /// Entries use read-only interfaces nested in DishInfo.Types.
    /// </summary>
    global::System.Collections.Generic.List<global::Game.DishInfo.Types.IReadOnlyGrowingNutrition> GrowingNutrition { get; }
    global::System.Collections.Generic.List<global::Game.DishInfo.Types.IReadOnlyGrowingParameter> PartyGrowingParameter { get; }
  }
}
#pragma warning restore 1591, 0612, 3021

/*
 * Get-only access to five integer nutrient values; holders of this interface cannot assign them.
 */
namespace Game {
  public interface IReadOnlyNutritionData  {
    global::System.Int32 Carbohydrates { get; }
    global::System.Int32 Vitamin { get; }
    global::System.Int32 Fat { get; }
    global::System.Int32 Protein { get; }
    global::System.Int32 Mineral { get; }
  }
}
#pragma warning restore 1591, 0612, 3021

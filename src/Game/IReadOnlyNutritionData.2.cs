/*
 * Read-only integer amounts for five nutrients: carbohydrates, vitamin, fat, protein and mineral.
 */
namespace Game
{
    public interface IReadOnlyNutritionData
    {
        int Carbohydrates { get; }
        int Vitamin { get; }
        int Fat { get; }
        int Protein { get; }
        int Mineral { get; }
    }
}

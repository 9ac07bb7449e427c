/*
 * Two enums, each with a None member at 0 followed by five more members.
 */
namespace Game
{
    public enum RarityColor
    {
        NoneRarityColor, // ItemBox作成時に設定を省略したケース等
        White,
        Green,
        Blue,
        Purple,
        Orange,
    }
    
    public enum RarityRank
    {
        NoneRarityRank,
        Common,
        Uncommon,
        Rare, 
        Epic, 
        Legendary, 
    }
}

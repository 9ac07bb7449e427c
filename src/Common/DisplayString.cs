/*
 * Fixed Japanese UI labels for stat names: combat stats first, then character attributes, then
 * nutrient categories. Because they are const, each value is compiled into the calling code, so
 * changing one means rebuilding its callers.
 */
namespace Common
{
    public static class DisplayString
    {
        // パラメータ
        public const string ATTACK = "攻撃力";
        public const string DEFENCE = "防御力";
        public const string VIGOUR = "体力";
        public const string ENDURANCE = "持久力";
        public const string STRENGTH = "筋力";
        public const string DEXTERITY = "器用さ";
        public const string AGILITY = "敏捷性";
        public const string INTELLIGENCE = "魔力";
        public const string WISDOM = "機転";
        public const string CARBOHYDARTES = "炭水化物";
        public const string VITAMIN = "ビタミン";
        public const string FAT = "脂質";
        public const string PROTEIN = "たんぱく質";
        public const string MINERAL = "ミネラル";
    }
}

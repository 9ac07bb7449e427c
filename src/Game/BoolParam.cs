/*
 * Three-state boolean in which zero means unset, kept distinct from True and False.
 */
namespace Game
{
    public enum BoolParam
    {
        NoneBoolParam = 0,
        True = 1,
        False = 2,
    }
}

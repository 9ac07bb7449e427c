/*
 * Enumerates input phases for an action: push, hold and release, with zero reserved for no input.
 */
namespace Game
{
    public enum ActionInputType
    {
        NoneActionInputType = 0,
        Push = 1,
        Hold = 2,
        Release = 3,
    }
}

/*
 * Names the easing curves by family: quad, cubic, quart, quint, sine, expo, circ, bounce, back and
 * elastic, each in In, Out and InOut forms, plus Linear and Spring. Zero means none. The families
 * fill consecutive triples starting at 1, and Linear and Spring sit at 22 and 23, splitting the
 * list.
 */
namespace Game
{
    public enum Ease
    {
        NoneEase       = 0,
        EaseInQuad     = 1,
        EaseOutQuad    = 2,
        EaseInOutQuad  = 3,
        EaseInCubic    = 4,
        EaseOutCubic   = 5,
        EaseInOutCubic = 6,
        EaseInQuart    = 7,
        EaseOutQuart   = 8,
        EaseInOutQuart = 9,
        EaseInQuint    = 10,
        EaseOutQuint   = 11,
        EaseInOutQuint = 12,
        EaseInSine     = 13,
        EaseOutSine    = 14,
        EaseInOutSine  = 15,
        EaseInExpo     = 16,
        EaseOutExpo    = 17,
        EaseInOutExpo  = 18,
        EaseInCirc     = 19,
        EaseOutCirc    = 20,
        EaseInOutCirc  = 21,
        Linear         = 22,
        Spring         = 23,
        EaseInBounce   = 24,
        EaseOutBounce  = 25,
        EaseInOutBounce= 26,
        EaseInBack     = 27,
        EaseOutBack    = 28,
        EaseInOutBack  = 29,
        EaseInElastic  = 30,
        EaseOutElastic = 31,
        EaseInOutElastic = 32,
    }
}

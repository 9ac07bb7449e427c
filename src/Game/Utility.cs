/*
 * Gives a seed from the low 32 bits of the current local tick count, so the value may be negative.
 */
using System;

namespace Game
{
    public static class Utility
    {
        public static int NewSeed
        {
            get
            {
                return (int)DateTime.Now.Ticks;
            }
        }
    }
}

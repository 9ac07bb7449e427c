// Stand-in for PCGSharp's Pcg: the PCG32 generator (XSH-RR output, 64-bit LCG state), seeded for reproducible dungeons.
using System;

namespace PCGSharp
{
    public class Pcg
    {
        const ulong Multiplier = 6364136223846793005ul;
        const ulong DefaultStream = 1442695040888963407ul;
        ulong m_State, m_Increment;

        /// <summary>A shared generator seeded from the clock, for picking seeds.</summary>
        public static Pcg Default { get; } = new Pcg(Environment.TickCount);

        public Pcg(int seed) : this((ulong)seed, DefaultStream) { }

        public Pcg(ulong initState, ulong initSeq)
        {
            m_Increment = (initSeq << 1) | 1ul;
            NextUInt();
            m_State += initState;
            NextUInt();
        }

        public uint NextUInt()
        {
            ulong old = m_State;
            m_State = old * Multiplier + m_Increment;
            uint xorShifted = (uint)(((old >> 18) ^ old) >> 27);
            int rot = (int)(old >> 59);
            return (xorShifted >> rot) | (xorShifted << ((-rot) & 31));
        }

        /// <summary>A uniform value in 0..bound-1, without modulo bias.</summary>
        public uint NextUInt(uint bound)
        {
            uint threshold = (uint)(-bound) % bound;
            while (true) { uint r = NextUInt(); if (r >= threshold) return r % bound; }
        }

        /// <summary>A non-negative int (31 random bits).</summary>
        public int Next() => (int)(NextUInt() >> 1);

        /// <summary>An int from minInclusive up to, not including, maxExclusive.</summary>
        public int NextInt(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) throw new ArgumentException("MaxExclusive must be larger than MinInclusive");
            return (int)(minInclusive + NextUInt((uint)((long)maxExclusive - minInclusive)));
        }

        public int[] NextInts(int count, int minInclusive, int maxExclusive)
        {
            if (count <= 0) throw new ArgumentException("Zero count");
            var result = new int[count];
            for (int i = 0; i < count; i++) result[i] = NextInt(minInclusive, maxExclusive);
            return result;
        }

        /// <summary>A float in [0, 1).</summary>
        public float NextFloat() => (NextUInt() >> 8) * (1f / (1 << 24));
    }
}

namespace PCGSharp.MersenneTwister.Extensions
{
    // The game imports this namespace of the package without using anything from it.
    static class NamespaceAnchor { }
}

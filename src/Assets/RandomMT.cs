using UnityEngine;

public class RandomMT
{
    const int N = 624;
    const int M = 397;
    const uint MATRIX_A = 0x9908b0dfU;
    const uint UPPER_MASK = 0x80000000U;
    const uint LOWER_MASK = 0x7fffffffU;

    uint[] mt = new uint[N];
    int mti;

    public RandomMT(uint seed)
    {
        mt[0] = seed;
        for (mti = 1; mti < N; mti++)
        {
            mt[mti] = 1812433253U * (mt[mti - 1] ^ (mt[mti - 1] >> 30)) + (uint)mti;
        }
    }

    uint NextUInt()
    {
        uint y;
        if (mti >= N)
        {
            int kk;
            for (kk = 0; kk < N - M; kk++)
            {
                y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                mt[kk] = mt[kk + M] ^ (y >> 1) ^ ((y & 1U) * MATRIX_A);
            }
            for (; kk < N - 1; kk++)
            {
                y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                mt[kk] = mt[kk + (M - N)] ^ (y >> 1) ^ ((y & 1U) * MATRIX_A);
            }
            y = (mt[N - 1] & UPPER_MASK) | (mt[0] & LOWER_MASK);
            mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ ((y & 1U) * MATRIX_A);
            mti = 0;
        }
        y = mt[mti++];
        y ^= y >> 11;
        y ^= (y << 7) & 0x9d2c5680U;
        y ^= (y << 15) & 0xefc60000U;
        y ^= y >> 18;
        return y;
    }

    public int Range(int min, int max)
    {
        if (min >= max)
        {
            return min;
        }
        ulong span = (ulong)((long)max - min);
        return (int)(min + (long)(((ulong)NextUInt() * span) >> 32));
    }

    public float Value()
    {
        return (NextUInt() >> 8) * (1.0f / 16777216.0f);
    }

    public int ValueInt()
    {
        return Range(0, 1000);
    }
}

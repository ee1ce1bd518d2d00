// Stand-in for Unity's UnityEngine.Random: a deterministic xorshift128 generator, seeded with a fixed value at
// startup so runs repeat; InitState(seed) gives the same sequence for the same seed.
namespace UnityEngine
{
    public static class Random
    {
        const int DefaultSeed = 12345;
        static uint x, y, z, w;

        static Random() { InitState(DefaultSeed); }

        public static void InitState(int seed)
        {
            x = (uint)seed;
            y = x * 1812433253u + 1u;
            z = y * 1812433253u + 1u;
            w = z * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = x ^ (x << 11);
            x = y; y = z; z = w;
            w = w ^ (w >> 19) ^ t ^ (t >> 8);
            return w;
        }

        public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (max == min) return min;
            return max > min ? min + (int)(Next() % (uint)(max - min)) : min - (int)(Next() % (uint)(min - max));
        }
    }
}

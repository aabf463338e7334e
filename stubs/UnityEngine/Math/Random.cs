// Stand-in for UnityEngine.Random (Unity engine), written from what src/ calls.
using System;

namespace UnityEngine
{
    // Unity's generator: xorshift128, seeded by InitState. The same seed gives the same sequence.
    // As in the Unity player, the state starts from a time-based seed until a seed is set.
    public static class Random
    {
        private static uint s0, s1, s2, s3;

        static Random()
        {
            InitState(Environment.TickCount);
        }

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        // Reads the generator's first state word (the seed itself right after InitState), so it moves on
        // as numbers are drawn; setting it seeds the generator.
        public static int seed
        {
            get { return (int)s0; }
            set { InitState(value); }
        }

        private static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
        }

        // min inclusive, max exclusive; returns min when they are equal. With min > max the result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + (long)(NextUInt() % (uint)((long)max - min)));
            }
            if (min > max)
            {
                return (int)(min - (long)(NextUInt() % (uint)((long)min - max)));
            }
            return min;
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            float t = value;
            float result = t * max + (1f - t) * min;
            return Math.Clamp(result, Math.Min(min, max), Math.Max(min, max));
        }

        // A point inside or on the circle of radius 1, spread evenly over its area.
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = value * 2.0 * Math.PI;
                double radius = Math.Sqrt(value);
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }

        // A rotation spread evenly over all rotations (Shoemake's method).
        public static Quaternion rotationUniform
        {
            get
            {
                double u1 = value;
                double u2 = value * 2.0 * Math.PI;
                double u3 = value * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1);
                double b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }
}

/*
 * Provides Noise, an improved Perlin noise over a permutation table built once from Random(0).
 * GetNoise finds the lattice cell of the point, hashes its eight corners through the table, blends
 * their gradient dot products with the fade curve, and rescales the result to 0..1. The table
 * depends only on the fixed seed, not on time.
 */
using System;

public static class Util
{
    // Smooth 3D gradient noise (improved Perlin) mapped to 0..1.
    public static class Noise
    {
        static readonly int[] perm = MakePermutation();

        static int[] MakePermutation()
        {
            // There are 512 entries because the second half repeats the first, so perm[A + 1] and
            // perm[AA + 1] stay in range; for example A can reach 255 + 255 = 510, giving index
            // 511.
            int[] p = new int[512];
            Random random = new Random(0);
            for (int i = 0; i < 256; i++)
                p[i] = i;
            // Fisher-Yates shuffle of 0..255.
            for (int i = 255; i > 0; i--)
            {
                int j = random.Next(i + 1);
                int t = p[i]; p[i] = p[j]; p[j] = t;
            }
            for (int i = 0; i < 256; i++)
                p[i + 256] = p[i];
            return p;
        }

        public static float GetNoise(double x, double y, double z)
        {
            // Masking with 255 wraps the cell index, so the noise repeats every 256 units on each
            // axis, and negatives wrap as well: Floor(-1.5) is -2, which masks to 254. After this,
            // x, y and z are offsets from 0 to 1 inside the cell.
            int X = (int)Math.Floor(x) & 255, Y = (int)Math.Floor(y) & 255, Z = (int)Math.Floor(z) & 255;
            x -= Math.Floor(x);
            y -= Math.Floor(y);
            z -= Math.Floor(z);
            double u = Fade(x), v = Fade(y), w = Fade(z);
            int A = perm[X] + Y, AA = perm[A] + Z, AB = perm[A + 1] + Z;
            int B = perm[X + 1] + Y, BA = perm[B] + Z, BB = perm[B + 1] + Z;
            double n = Lerp(w, Lerp(v, Lerp(u, Grad(perm[AA], x, y, z), Grad(perm[BA], x - 1, y, z)),
                                       Lerp(u, Grad(perm[AB], x, y - 1, z), Grad(perm[BB], x - 1, y - 1, z))),
                               Lerp(v, Lerp(u, Grad(perm[AA + 1], x, y, z - 1), Grad(perm[BA + 1], x - 1, y, z - 1)),
                                       Lerp(u, Grad(perm[AB + 1], x, y - 1, z - 1), Grad(perm[BB + 1], x - 1, y - 1, z - 1))));
            // (n + 1) / 2 maps -1..1 onto 0..1, and the clamp bounds anything that falls outside.
            return (float)Math.Max(0, Math.Min(1, (n + 1) / 2));
        }

        static double Fade(double t) { return t * t * t * (t * (t * 6 - 15) + 10); }

        static double Lerp(double t, double a, double b) { return a + t * (b - a); }

        static double Grad(int hash, double x, double y, double z)
        {
            // The low four bits choose one of twelve edge directions, with 12 to 15 repeating four
            // of them, and return its dot product with the offset.
            int h = hash & 15;
            double u = h < 8 ? x : y;
            double v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
            return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
        }
    }
}

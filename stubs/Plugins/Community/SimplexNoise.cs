// Stand-in for the community SimplexNoise script: 4D simplex noise (values about -1..1) and
// tileable 2D noise taken from it by walking two circles in 4D.
using System;

public static partial class SimplexNoise
{
    static readonly double F4 = (Math.Sqrt(5) - 1) / 4, G4 = (5 - Math.Sqrt(5)) / 20;
    static readonly int[] perm = BuildPermutation();

    static int[] BuildPermutation()
    {
        var p = new int[256];
        for (int i = 0; i < 256; i++) p[i] = i;
        var random = new Random(1234);
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int tmp = p[i]; p[i] = p[j]; p[j] = tmp;
        }
        var result = new int[512];
        for (int i = 0; i < 512; i++) result[i] = p[i & 255];
        return result;
    }

    /// <summary>
    /// Noise at (x, y) in 0..1 that wraps seamlessly at the edges; dx and dy set the noise scale
    /// along each axis and xyOffset moves to another part of the noise.
    /// </summary>
    public static float SeamlessNoise(float x, float y, float dx, float dy, float xyOffset)
    {
        double s = x * 2 * Math.PI, t = y * 2 * Math.PI;
        double rx = dx / (2 * Math.PI), ry = dy / (2 * Math.PI);
        return (float)Noise(xyOffset + Math.Cos(s) * rx, xyOffset + Math.Cos(t) * ry,
                            xyOffset + Math.Sin(s) * rx, xyOffset + Math.Sin(t) * ry);
    }

    static double Noise(double x, double y, double z, double w)
    {
        double s = (x + y + z + w) * F4;
        int i = (int)Math.Floor(x + s), j = (int)Math.Floor(y + s), k = (int)Math.Floor(z + s), l = (int)Math.Floor(w + s);
        double t = (i + j + k + l) * G4;
        double x0 = x - (i - t), y0 = y - (j - t), z0 = z - (k - t), w0 = w - (l - t);

        // The order of the coordinates picks which of the 24 simplices holds the point.
        int rx = 0, ry = 0, rz = 0, rw = 0;
        if (x0 > y0) rx++; else ry++;
        if (x0 > z0) rx++; else rz++;
        if (x0 > w0) rx++; else rw++;
        if (y0 > z0) ry++; else rz++;
        if (y0 > w0) ry++; else rw++;
        if (z0 > w0) rz++; else rw++;

        i &= 255; j &= 255; k &= 255; l &= 255;
        double n = Corner(i, j, k, l, x0, y0, z0, w0);
        for (int c = 1; c <= 3; c++)
        {
            int oi = rx >= 4 - c ? 1 : 0, oj = ry >= 4 - c ? 1 : 0, ok = rz >= 4 - c ? 1 : 0, ol = rw >= 4 - c ? 1 : 0;
            n += Corner(i + oi, j + oj, k + ok, l + ol, x0 - oi + c * G4, y0 - oj + c * G4, z0 - ok + c * G4, w0 - ol + c * G4);
        }
        n += Corner(i + 1, j + 1, k + 1, l + 1, x0 - 1 + 4 * G4, y0 - 1 + 4 * G4, z0 - 1 + 4 * G4, w0 - 1 + 4 * G4);
        return 27 * n;
    }

    static double Corner(int i, int j, int k, int l, double x, double y, double z, double w)
    {
        double t = 0.6 - x * x - y * y - z * z - w * w;
        if (t < 0) return 0;
        t *= t;
        return t * t * Gradient(perm[i + perm[j + perm[k + perm[l]]]], x, y, z, w);
    }

    // 32 gradients: one axis zero, the other three +-1.
    static double Gradient(int hash, double x, double y, double z, double w)
    {
        int h = hash & 31;
        double a, b, c;
        switch (h >> 3)
        {
            case 0: a = y; b = z; c = w; break;
            case 1: a = x; b = z; c = w; break;
            case 2: a = x; b = y; c = w; break;
            default: a = x; b = y; c = z; break;
        }
        return ((h & 1) != 0 ? -a : a) + ((h & 2) != 0 ? -b : b) + ((h & 4) != 0 ? -c : c);
    }
}

using System;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
    /// <summary>
    /// Integer product of two word arrays by the fast Hartley transform. The words (base
    /// 10^muDMax) are regrouped into limbs of s decimal digits, small enough that the double
    /// precision convolution rounds back exactly.
    /// </summary>
    public class XIMult
    {
        /// <summary>
        /// Digits per transform limb for m and n words, and the transform length h = 2^k it gives.
        /// The largest s in {4,3,2,1} with (h/2)*(10^s-1)^2*k below 2^45 is taken; 0 if none fits.
        /// </summary>
        static int LimbDigits(int m, int n, int sMax, out int h, out int k)
        {
            int s;
            for (s = sMax; s >= 1; s--)
            {
                LenH(m, n, s, out h, out k);
                double b = Math.Pow(10, s) - 1;
                if ((h / 2.0) * b * b * Math.Max(k, 1) < 35184372088832.0) return s;	// 2^45
            }
            LenH(m, n, 1, out h, out k);
            return 0;
        }

        /// <summary>
        /// h = the smallest power of two >= la+lb-1, la and lb the limb counts of m and n words at s
        /// digits a limb; k = log2 h.
        /// </summary>
        static void LenH(int m, int n, int s, out int h, out int k)
        {
            long la = ((long)m * MultiID.muDMax + s - 1) / s;
            long lb = ((long)n * MultiID.muDMax + s - 1) / s;
            h = 1; k = 0;
            while (h < la + lb - 1)
            {
                h *= 2; k++;
            }
        }

        public static void FHTnLdn(int m, int n, out int h, out int k)	//transform length h = 2^k that XIMul uses for m and n words
        {
            LimbDigits(m, n, 4, out h, out k);
        }

        /// <summary>
        /// z = |x|*|y| as integers of their words; C and S are left to the caller. x may be y. If the
        /// rounding check fails, the product is redone with fewer digits a limb, and in the end
        /// word by word.
        /// </summary>
        public static void XIMul(MultiSI x, MultiSI y, MultiSI z)	//multiply the words of 'x' by those of 'y' giving 'z'
        {
            int s, h, k, i, nz;
            long[] w = null;
            int sMax = 4;

            do
            {
                s = LimbDigits(x.N, y.N, sMax, out h, out k);
                if (s == 0) break;
                w = Convolve(x, y, s, h);
                if (MultiID.muAbort)
                {
                    MultiID.ClearSI(z);
                    return;
                }
                sMax = s - 1;
            }
            while (w == null);

            if (w != null)
            {
                // Carry the limbs of 10^s and regroup their digits into words, lowest first.
                long carry = 0, bL = (long)Math.Pow(10, s);
                int word = 0, pos = 0, p10 = 1, wd;
                nz = 0;
                for (i = 0; i < h || carry != 0; i++)
                {
                    if (i < h) carry += w[i];
                    long limb = carry % bL;
                    carry /= bL;
                    for (int d = 0; d < s; d++)
                    {
                        word += (int)(limb % 10) * p10;
                        limb /= 10; p10 *= 10; pos++;
                        if (pos == MultiID.muDMax)
                        {
                            if (nz < z.M) z.V[nz] = word;
                            nz++; word = 0; pos = 0; p10 = 1;
                        }
                    }
                }
                if (pos > 0)
                {
                    if (nz < z.M) z.V[nz] = word;
                    nz++;
                }
                wd = Math.Min(nz, z.M);
                for (i = wd; i < z.M; i++) z.V[i] = 0;
                z.N = wd;
            }
            else
            {
                // No limb size rounds safely: schoolbook product of the words.
                long[] t = new long[x.N + y.N + 1];
                for (i = 0; i < x.N; i++)
                {
                    long c = 0;
                    for (int j = 0; j < y.N; j++)
                    {
                        c += t[i + j] + Math.BigMul(x.V[i], y.V[j]);
                        t[i + j] = c % MultiID.baseML;
                        c /= MultiID.baseML;
                    }
                    t[i + y.N] += c;
                    MultiID.MuInterrupt();
                    if (MultiID.muAbort)
                    {
                        MultiID.ClearSI(z);
                        return;
                    }
                }
                z.N = Math.Min(x.N + y.N, z.M);
                for (i = 0; i < z.M; i++) z.V[i] = (i < z.N) ? (int)t[i] : 0;
            }
            while ((z.N > 1) && (z.V[z.N - 1] == 0)) z.N--;
            z.S = false;
        }

        /// <summary>
        /// Limbs of s digits from the words of x, lowest first, in an array of length h.
        /// </summary>
        static double[] Limbs(MultiSI x, int s, int h)
        {
            double[] a = new double[h];
            int i, d, pos = 0, j = 0, limb = 0, p10 = 1;
            for (i = 0; i < x.N; i++)
            {
                int word = x.V[i];
                for (d = 0; d < MultiID.muDMax; d++)
                {
                    limb += (word % 10) * p10;
                    word /= 10; p10 *= 10; pos++;
                    if (pos == s)
                    {
                        if (j < h) a[j] = limb;
                        j++; limb = 0; pos = 0; p10 = 1;
                    }
                }
            }
            if ((pos > 0) && (j < h)) a[j] = limb;
            return a;
        }

        /// <summary>
        /// The cyclic convolution of length h of the s-digit limbs of x and y, rounded to longs.
        /// Returns null when some coefficient was further than 0.25 from an integer.
        /// </summary>
        static long[] Convolve(MultiSI x, MultiSI y, int s, int h)
        {
            int i;
            double[] cs = new double[h / 2 + 1], sn = new double[h / 2 + 1];
            for (i = 0; i <= h / 2; i++)
            {
                cs[i] = Math.Cos(2 * Math.PI * i / h);
                sn[i] = Math.Sin(2 * Math.PI * i / h);
            }
            double[] a = Limbs(x, s, h);
            FHT(a, cs, sn);
            double[] b = a;
            if (!Object.ReferenceEquals(x, y))
            {
                b = Limbs(y, s, h);
                FHT(b, cs, sn);
            }
            MultiID.MuInterrupt();
            if (MultiID.muAbort) return null;

            // Product in the Hartley domain:
            // Z[k] = (A[k](B[k]+B[-k]) + A[-k](B[k]-B[-k]))/2, indices mod h.
            double[] c = new double[h];
            for (i = 0; i < h; i++)
            {
                int r = (h - i) & (h - 1);
                c[i] = (a[i] * (b[i] + b[r]) + a[r] * (b[i] - b[r])) / 2;
            }
            FHT(c, cs, sn);
            MultiID.MuInterrupt();

            long[] w = new long[h];
            for (i = 0; i < h; i++)
            {
                double t = c[i] / h;
                double rt = Math.Round(t);
                if (Math.Abs(t - rt) > 0.25) return null;
                w[i] = (long)rt;
            }
            return w;
        }

        /// <summary>
        /// In-place unscaled Hartley transform H[k] = sum a[j] cas(2 pi j k/h), h a power of two,
        /// decimation in time. cs[i], sn[i] are cos and sin of 2 pi i/h.
        /// </summary>
        static void FHT(double[] a, double[] cs, double[] sn)
        {
            int h = a.Length;
            int i, j, r, m, mh, m4, step;
            double t;

            // Bit reversed order.
            for (i = 1, j = 0; i < h; i++)
            {
                int bit = h >> 1;
                for (; (j & bit) != 0; bit >>= 1) j ^= bit;
                j ^= bit;
                if (i < j)
                {
                    t = a[i]; a[i] = a[j]; a[j] = t;
                }
            }
            for (m = 2; m <= h; m *= 2)
            {
                mh = m / 2; m4 = m / 4; step = h / m;
                for (r = 0; r < h; r += m)
                {
                    // Twiddle 1 at j=0 and cas(pi/2) at j=m/4 need no multiply.
                    t = a[r + mh]; a[r + mh] = a[r] - t; a[r] += t;
                    if (m4 > 0)
                    {
                        t = a[r + mh + m4]; a[r + mh + m4] = a[r + m4] - t; a[r + m4] += t;
                    }
                    for (j = 1; j < m4; j++)
                    {
                        int k = mh - j;
                        double c = cs[j * step], s = sn[j * step];
                        double t1 = a[r + mh + j], t2 = a[r + mh + k];
                        double u = t1 * c + t2 * s;
                        double v = t1 * s - t2 * c;
                        double x0 = a[r + j], x1 = a[r + k];
                        a[r + j] = x0 + u; a[r + mh + j] = x0 - u;
                        a[r + k] = x1 + v; a[r + mh + k] = x1 - v;
                    }
                }
            }
        }
    }
}

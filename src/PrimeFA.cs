using System;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
    /// <summary>
    /// Factoring and prime test for integers of any size: trial division by the primes below
    /// 2^16, then Pollard's rho (Brent's cycle search) on what is left, with a Miller-Rabin test
    /// to stop at the primes. ECM is the name callers use. The small primes come from a sieve of
    /// this class's own; NPrimes is not used, as its batch state may be in use.
    /// </summary>
    public static class PrimeFA
    {
        public class PrimeList { public MultiSI[] a; }

        /// <summary>
        /// True when the last ECM found every prime factor.
        /// </summary>
        public static bool complete;
        /// <summary>
        /// The number of distinct primes found by the last ECM; primes.a[1..nF] are those primes
        /// in increasing order and mult[1..nF] their exponents.
        /// </summary>
        public static int nF;
        public static PrimeList primes;
        public static int[] mult;

        const int trialMax = 65536;
        const int rhoMax = 1000000;     // rho steps allowed for one split
        static int[] small;

        /// <summary>
        /// Factors |n| (n is not changed). complete tells whether all factors were found; a
        /// cofactor that could not be split is not listed.
        /// </summary>
        public static void ECM(MultiSI n)
        {
            int i, r;
            MultiSI q = new MultiSI(n.N + 1), t = new MultiSI(n.N + 1);

            Sieve();
            primes = new PrimeList();
            primes.a = new MultiSI[1];
            mult = new int[1];
            nF = 0;
            complete = true;
            MultiID.SetToSI(n, q); q.S = false;
            if (q == 0) { complete = false; return; }
            // Trial division, until p·p exceeds what is left.
            for (i = 0; i < small.Length; i++)
            {
                int p = small[i];
                long v = Small(q);
                if ((v >= 0) && ((long)p * p > v)) break;
                MultiID.Div1QRSI(q, p, out r, t);
                if (r != 0) continue;
                int e = 0;
                while (r == 0)
                {
                    e++;
                    MultiID.SetToSI(t, q);
                    MultiID.Div1QRSI(q, p, out r, t);
                }
                MultiSI pS = new MultiSI(1);
                MultiID.SetTo1SI(p, pS);
                AddPrime(pS, e);
            }
            if (q == 1) return;
            // What is left has no factor below its square root when it is below p·p.
            long w = Small(q);
            if ((w >= 0) && (i < small.Length) && ((long)small[i] * small[i] > w))
            {
                AddPrime(q, 1);
                return;
            }
            Split(q);
        }

        // Factors m (> 1, no factor below trialMax) into primes, adding them to the list.
        static void Split(MultiSI m)
        {
            if (Prime(m) != 0)
            {
                AddPrime(m, 1);
                return;
            }
            MultiSI f = new MultiSI(m.N + 1);
            if (!Rho(m, f))
            {
                complete = false;
                return;
            }
            MultiSI g = new MultiSI(m.N + 1), r = new MultiSI(m.N + 1);
            MultiID.DivQRSI(m, f, r, g);
            Split(f);
            if (complete) Split(g);
        }

        // Adds prime p with exponent e, keeping the list in increasing order and merging equals.
        static void AddPrime(MultiSI p, int e)
        {
            int i, j;
            for (i = 1; i <= nF; i++)
            {
                int c = MultiID.CompSI(primes.a[i], p);
                if (c == 0)
                {
                    mult[i] += e;
                    return;
                }
                if (c < 0) break;      // p < a[i]
            }
            MultiSI[] a = new MultiSI[nF + 2];
            int[] u = new int[nF + 2];
            for (j = 1; j < i; j++) { a[j] = primes.a[j]; u[j] = mult[j]; }
            a[i] = new MultiSI(p.N + 1);
            MultiID.SetToSI(p, a[i]); a[i].S = false;
            u[i] = e;
            for (j = i; j <= nF; j++) { a[j + 1] = primes.a[j]; u[j + 1] = mult[j]; }
            primes.a = a; mult = u;
            nF++;
        }

        /// <summary>
        /// Pollard's rho with Brent's cycle search and x^2 + c; f gets a factor 1 &lt; f &lt; m.
        /// False if none was found within rhoMax steps for each c tried, or on abort.
        /// </summary>
        static bool Rho(MultiSI m, MultiSI f)
        {
            int k2 = 2 * m.N + 2;
            MultiSI x = new MultiSI(m.N + 1), y = new MultiSI(m.N + 1), ys = new MultiSI(m.N + 1);
            MultiSI q = new MultiSI(m.N + 1), d = new MultiSI(m.N + 1);
            MultiSI t = new MultiSI(k2), u = new MultiSI(k2);
            int steps = 0;

            for (int c = 1; c <= 20; c++)
            {
                int r = 1, i, k;
                MultiID.SetTo1SI(2, y);
                MultiID.SetTo1SI(1, q);
                MultiID.SetTo1SI(1, d);
                while (d == 1)
                {
                    MultiID.SetToSI(y, x);
                    for (i = 0; i < r; i++) Next(y, c, m, t);
                    for (k = 0; (k < r) && (d == 1); k += 100)
                    {
                        MultiID.SetToSI(y, ys);
                        for (i = 0; i < Math.Min(100, r - k); i++)
                        {
                            Next(y, c, m, t);
                            // q = q·|x - y| mod m
                            MultiID.SubSI(x, y, u); u.S = false;
                            MultiID.MulSI(q, u, t);
                            MultiID.ModSI(t, m, q);
                        }
                        Gcd(q, m, d);
                        steps += 100;
                        MultiID.MuInterrupt();
                        if (MultiID.muAbort || (steps > rhoMax)) return false;
                    }
                    r *= 2;
                }
                if (MultiID.CompSI(d, m) == 0)
                {
                    // The product went to 0 mod m: go back one step at a time from ys.
                    do
                    {
                        Next(ys, c, m, t);
                        MultiID.SubSI(x, ys, u); u.S = false;
                        Gcd(u, m, d);
                    }
                    while (d == 1);
                }
                if (MultiID.CompSI(d, m) != 0)
                {
                    MultiID.SetToSI(d, f);
                    return true;
                }
            }
            return false;
        }

        // y = y^2 + c mod m; t is scratch of 2·m.N words.
        static void Next(MultiSI y, int c, MultiSI m, MultiSI t)
        {
            MultiID.MulSI(y, y, t);
            MultiID.RAdd1SI(c, t);
            MultiID.ModSI(t, m, y);
        }

        // g = gcd(|a|, |b|).
        static void Gcd(MultiSI a, MultiSI b, MultiSI g)
        {
            int n = Math.Max(a.N, b.N) + 1;
            MultiSI u = new MultiSI(n), v = new MultiSI(n), w = new MultiSI(n);
            MultiID.SetToSI(a, u); u.S = false;
            MultiID.SetToSI(b, v); v.S = false;
            while (v != 0)
            {
                MultiID.ModSI(u, v, w);
                MultiSI s = u; u = v; v = w; w = s;
            }
            MultiID.SetToSI(u, g);
        }

        /// <summary>
        /// Steps the exponent vector e[1..nF] like an odometer, each e[i] running over
        /// 0..mult[i], from position start upwards. After the last vector it sets e to zeros and
        /// done to true.
        /// </summary>
        public static void AddToCounts(int[] e, int start, ref bool done)
        {
            for (int i = start; i <= nF; i++)
            {
                e[i]++;
                if (e[i] <= mult[i]) return;
                e[i] = 0;
            }
            done = true;
        }

        /// <summary>
        /// 0 when x is not prime (x &lt; 2 or composite), 1 when x is prime: exactly below 2^32
        /// (trial division), otherwise a Miller-Rabin probable prime to the first 12 prime bases,
        /// which is exact below 3.3·10^24.
        /// </summary>
        public static int Prime(MultiSI x)
        {
            int i, r, s;

            Sieve();
            if (x.S || (x == 0) || (x == 1)) return 0;
            MultiSI t = new MultiSI(x.N + 1);
            for (i = 0; i < small.Length; i++)
            {
                long v = Small(x);
                if (v == small[i]) return 1;
                if ((v >= 0) && ((long)small[i] * small[i] > v)) return 1;
                MultiID.Div1QRSI(x, small[i], out r, t);
                if (r == 0) return 0;
            }
            // x - 1 = d·2^s with d odd.
            MultiSI xm1 = new MultiSI(x.N + 1), d = new MultiSI(x.N + 1);
            MultiSI y = new MultiSI(2 * x.N + 2), b = new MultiSI(1), u = new MultiSI(2 * x.N + 2);
            MultiID.Add1SI(x, -1, xm1);
            MultiID.SetToSI(xm1, d);
            for (s = 0; (d.V[0] & 1) == 0; s++)
                MultiID.Div1QRSI(d, 2, out r, d);
            for (i = 0; i < 12; i++)
            {
                MultiID.SetTo1SI(small[i], b);
                MultiID.PowMBSI(b, d, x, y);
                if ((y == 1) || (MultiID.CompSI(y, xm1) == 0)) continue;
                int j;
                for (j = 1; j < s; j++)
                {
                    MultiID.MulSI(y, y, u);
                    MultiID.ModSI(u, x, y);
                    if (MultiID.CompSI(y, xm1) == 0) break;
                }
                if (j >= s) return 0;
            }
            return 1;
        }

        // The value of z when it fits in two words (below baseM^2), else -1.
        static long Small(MultiSI z)
        {
            if (z.N > 2) return -1;
            long v = z.V[0];
            if (z.N == 2) v += z.V[1] * MultiID.baseML;
            return v;
        }

        // The primes below trialMax, made once.
        static void Sieve()
        {
            if (small != null) return;
            bool[] comp = new bool[trialMax];
            int n = 0, p;
            int[] s = new int[trialMax / 2];
            for (p = 2; p < trialMax; p++)
            {
                if (comp[p]) continue;
                s[n++] = p;
                for (long j = (long)p * p; j < trialMax; j += p) comp[j] = true;
            }
            small = new int[n];
            Array.Copy(s, small, n);
        }
    }
}

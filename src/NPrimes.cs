using System;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
    /// <summary>
    /// Delivers the primes in increasing order, a batch at a time, by a segmented sieve of
    /// Eratosthenes. The state is static: new NPrimes(batch, nBase) restarts at 2, and
    /// new NPrimes(0, 0) frees the tables.
    /// </summary>
    public class NPrimes
    {
        /// <summary>
        /// iP[1..batch] holds the primes of the last NPrime call.
        /// </summary>
        public static double[] iP;

        static int[] bP;        // sieving primes bP[0..nBP-1], all the primes up to bLim
        static int nBP;
        static long bLim;
        static long next;       // the next number to look at

        public NPrimes() { }

        /// <summary>
        /// Restarts at 2. batch is the number of primes a call delivers, nBase the number of
        /// sieving primes to make room for; the sieving table grows if the range needs more.
        /// </summary>
        public NPrimes(int batch, int nBase)
        {
            next = 2;
            nBP = 0; bLim = 1;
            if (batch <= 0)
            {
                iP = null; bP = null;
                return;
            }
            iP = new double[batch + 1];
            bP = new int[Math.Max(Math.Min(nBase, 1000000), 16)];
        }

        /// <summary>
        /// Fills iP[1..n] with the next n primes after the last one delivered. flag is not used
        /// (both callers pass false: go on from the last prime).
        /// </summary>
        public static void NPrime(int n, bool flag)
        {
            const int seg = 1 << 16;
            bool[] comp = new bool[seg];
            int got = 0, i;

            if ((iP == null) || (iP.Length < n + 1)) iP = new double[n + 1];
            while (got < n)
            {
                long lo = next, hi = lo + seg;      // sieve [lo, hi)
                Base((long)Math.Sqrt(hi) + 1);
                Array.Clear(comp, 0, seg);
                for (i = 0; i < nBP; i++)
                {
                    long p = bP[i];
                    if (p * p >= hi) break;
                    long j = Math.Max(p * p, (lo + p - 1) / p * p);
                    for (; j < hi; j += p) comp[j - lo] = true;
                }
                for (long v = lo; v < hi && got < n; v++)
                    if ((v >= 2) && !comp[v - lo])
                    {
                        got++;
                        iP[got] = v;
                        next = v + 1;
                    }
                if (got < n) next = hi;
            }
        }

        /// <summary>
        /// Makes bP hold every prime up to at least lim.
        /// </summary>
        static void Base(long lim)
        {
            if (lim <= bLim) return;
            lim = Math.Max(lim, 2 * bLim);
            bool[] comp = new bool[lim + 1];
            nBP = 0;
            for (long p = 2; p <= lim; p++)
            {
                if (comp[p]) continue;
                if (bP == null || nBP == bP.Length)
                    Array.Resize(ref bP, Math.Max(16, 2 * nBP));
                bP[nBP++] = (int)p;
                for (long j = p * p; j <= lim; j += p) comp[j] = true;
            }
            bLim = lim;
        }
    }
}

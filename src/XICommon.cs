using System;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
    /// <summary>
    /// Integer helpers: word shifts, exact binomial coefficients and the primorial.
    /// </summary>
    public class XICommon
    {
        /// <summary>
        /// Moves the words of z up n places and zero-fills the low n words: z = z·baseM^n as an
        /// integer. C is not touched. z grows as needed, up to muNMax words.
        /// </summary>
        public static void ShiftL(long n, MultiSI z)	//multiply the words of 'z' by baseM^n
        {
            int i, j;
            if ((n <= 0) || MultiID.ZTestSI(z)) return;
            if (z.N + n > MultiID.muNMax)
            {
                MultiID.MuWriteErr("Integer shift left overflow, continuing...");
                MultiID.ClearSI(z);
                return;
            }
            j = (int)n;
            if (z.N + j > z.M)
            {
                int[] v = new int[z.N + j + 1];
                Array.Copy(z.V, v, z.N);
                z.V = v; z.M = z.N + j;
            }
            for (i = z.N - 1; i >= 0; i--)
                z.V[i + j] = z.V[i];
            for (i = 0; i < j; i++)
                z.V[i] = 0;
            z.N += j;
        }

        /// <summary>
        /// z = the binomial coefficient C(n, k) of the integers n and k, exactly: 0 for k &lt; 0
        /// and for 0 &lt;= n &lt; k, (-1)^k C(k-n-1, k) for n &lt; 0. z may be n; C is left to the
        /// caller, and z grows to hold the whole result.
        /// </summary>
        public static void BinoS(MultiSI n, MultiSI k, MultiSI z)	//set 'z' to Binomial(n, k)
        {
            int w = Math.Max(n.N, k.N) + 2, j, rem;
            bool neg = false;
            MultiSI nn = new MultiSI(w), kk = new MultiSI(w), t = new MultiSI(w);

            MultiID.SetToSI(n, nn); MultiID.SetToSI(k, kk);
            if (kk.S)
            {
                MultiID.ClearSI(z);
                return;
            }
            if (nn.S)
            {
                // C(n, k) = (-1)^k C(k-n-1, k)
                MultiID.SubSI(kk, nn, t);
                MultiID.Add1SI(t, -1, nn);
                neg = (kk.V[0] & 1) == 1;
            }
            else if (MultiID.CompSI(nn, kk) > 0)
            {
                MultiID.ClearSI(z);
                return;
            }
            // k is replaced by min(k, n-k).
            MultiID.SubSI(nn, kk, t);
            if (MultiID.CompSI(t, kk) > 0) MultiID.SetToSI(t, kk);
            int kI = 0;
            bool big = kk.N > 2;
            if (!big)
            {
                long kL = kk.V[0] + ((kk.N == 2) ? kk.V[1] * MultiID.baseML : 0);
                big = kL > int.MaxValue;
                kI = (int)kL;
            }
            // Digits of the result are below k·log10(n) - log10(k!) (Stirling's lower bound).
            double lgN = (nn.N - 1) * MultiID.muDMax +
                Math.Log10(nn.V[nn.N - 1] + ((nn.N > 1) ? nn.V[nn.N - 2] / (double)MultiID.baseM : 0) + 1);
            double lgF = (kI < 2) ? 0 : (kI * Math.Log(kI) - kI + 0.5 * Math.Log(2 * Math.PI * kI)) / Math.Log(10);
            double dig = kI * lgN - lgF + Math.Log10(kI + 1) + 2;
            if (big || (dig / MultiID.muDMax + 2 > MultiID.muNMax))
            {
                MultiID.MuWriteErr("BinoS: numbers too large for binomial coefficient");
                MultiID.ClearSI(z);
                return;
            }
            int m = (int)(dig / MultiID.muDMax) + 2;
            int mB = MultiID.mMax;
            MultiID.mMax = Math.Max(mB, m);
            MultiSI r = new MultiSI(m), p = new MultiSI(m), f = new MultiSI(w);
            MultiID.mMax = mB;
            // r = C(n-k+j, j) for j = 1 .. k, each step exact: r·(n-k+j)/j.
            MultiID.SetTo1SI(1, r);
            MultiID.SubSI(nn, kk, f);
            for (j = 1; j <= kI; j++)
            {
                MultiID.RAdd1SI(1, f);
                MultiID.MulSI(r, f, p);
                MultiID.Div1QRSI(p, j, out rem, r);
                MultiID.MuInterrupt();
                if (MultiID.muAbort || MultiID.muErr)
                {
                    MultiID.ClearSI(z);
                    return;
                }
                if (MultiID.statReq3)
                {
                    MultiID.nDone = j;
                    MultiID.nToGo = kI - j;
                    MultiID.WritenDone("BinoS:");
                    MultiID.statReq3 = false;
                }
            }
            r.S = neg;
            XPCalLst.SetToNM(r, z);
        }

        /// <summary>
        /// nList[zI] (an integer n) becomes n#, the product of the primes &lt;= n (1 for n &lt; 2),
        /// worked out at the expanded precision; the caller normalises it.
        /// </summary>
        public static void Primorial(int zI)	//nList[zI] = product of the primes <= nList[zI]
        {
            double n;
            const double nLim = 1e10;

            MultiFD.GetDbF(out n, Common.nList[zI]);
            if (n > nLim)
            {
                MultiID.MuWriteErr("Primorial: number too large, the limit is " + nLim + ", continuing...");
                Calc.ClearN(zI);
                return;
            }
            bool oExpanded = MultiFD.expanded;
            int oMC = Calc.fMC, oM = MultiID.mMax;
            XPCalLst.Expand();
            MultiF acc = new MultiF(Calc.fMC), pF = new MultiF(MultiID.sdInLong);
            MultiFD.SetTo1F(1, acc);
            if (n >= 2)
            {
                // Primes are taken a batch at a time; products of primes below baseM go in one multiply.
                int batch = (int)Math.Min(105000, 3 + 1.2 * n / Math.Log(n));
                long chunk = 1;
                bool done = false;
                new NPrimes(batch, 3 + (int)(1.2 * Math.Sqrt(n)));
                while (!done)
                {
                    NPrimes.NPrime(batch, false);
                    for (int i = 1; i <= batch; i++)
                    {
                        double p = NPrimes.iP[i];
                        if (p > n) { done = true; break; }
                        if (p >= MultiID.baseM)
                        {
                            pF &= (long)p;
                            MultiFD.MulF(acc, pF, acc);
                            continue;
                        }
                        if (chunk * (long)p >= MultiID.baseM)
                        {
                            MultiFD.RMul1F((int)chunk, acc);
                            chunk = 1;
                        }
                        chunk *= (long)p;
                    }
                    MultiID.MuInterrupt();
                    if (MultiID.muAbort || MultiID.muErr)
                    {
                        new NPrimes(0, 0);
                        MultiFD.expanded = oExpanded; Calc.fMC = oMC; MultiID.mMax = oM;
                        Calc.ClearN(zI);
                        return;
                    }
                    if (MultiID.statReq3)
                    {
                        MultiID.WriteLn("Primorial: prime " + NPrimes.iP[batch] + " of " + n);
                        MultiID.statReq3 = false;
                    }
                }
                MultiFD.RMul1F((int)chunk, acc);
                new NPrimes(0, 0);
            }
            MultiFD.expanded = oExpanded; Calc.fMC = oMC; MultiID.mMax = oM;
            Calc.SetToN(acc, zI);
        }
    }
}

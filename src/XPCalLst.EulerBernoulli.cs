/*
 * Holds the fast reciprocal-based division and the Euler and Bernoulli number functions of
 * XPCalLst. DivFast starts from a low-precision 1/d and refines it with Newton correction steps,
 * raising the working size on each pass, then multiplies by u. It temporarily changes the global
 * Calc.fMC and restores it before returning. EulerN, BernN and BernD read exact values from tables
 * in Common, fill those tables on demand, and hand the result to SetToNM. EulerL works at expanded
 * precision through BetaL and restores the saved settings afterwards.
 */
using System;

namespace MyNamespace
{
    public partial class XPCalLst
    {

        //============================================
        //=================  DFast  ==================
        //============================================

        public static bool DivFast(MultiF u, MultiF d, MultiF zOut)
        {
            int mOut, mni;
            MultiF x, y;   //create two MultiF
            MultiF a;

            // The working size is the smaller of zOut's capacity and Calc.fMC, plus MultiFD.fGuard
            // words unless already expanded, capped at muNMax.
            mni = Math.Min(zOut.M, Calc.fMC);
            if (!MultiFD.expanded)
                mni += MultiFD.fGuard;

            if (mni > MultiID.muNMax)
                mni = MultiID.muNMax;

            // Returns false without touching zOut when the size is under 13 or d is short, so the
            // caller must divide another way; with mni = 30, any d with N below 10 is refused.
            if (mni < 13 || d.N < mni / 3)
                return false;

            mOut = zOut.M;
            // When zOut is neither operand, its array is shrunk to one word during the work and
            // regrown to mOut + 1 at the end.
            if (!object.ReferenceEquals(zOut, u) & !object.ReferenceEquals(zOut, d))
                MultiFD.ReSizeF(1, zOut);

            x = new MultiF(mni);
            y = new MultiF(mni);

            int mx, mc;
            int mf = Calc.fMC;

            mx = 5;

            // The first estimate of 1/d uses only 6 words, both in a and in Calc.fMC.
            Calc.fMC = mx + 1;
            a = new MultiF(mx + 1);

            MultiFD.SetToF(d, a);
            MultiFD.DivF(MultiFD.fOne, a, y);

            //Reset Calc.fMC to previus. basice working.
            Calc.fMC = mf;

            while (mx <= mni)
            {
                // Each pass roughly doubles mx, then takes the first value in the halving chain of
                // mni + 1 (rounding up) that does not exceed it, so the last pass lands exactly on
                // mni + 1. For mni = 40 the chain is 41, 21, 11, 6, 3, and the passes use 6, 11,
                // 21 and 41 words.
                mx += mx;
                if (mx > mni)
                    mx = mni + 1;
                //adjust to allow for starting size
                mc = mni + 1;
                while (mc > mx)
                    mc = (mc + 1) / 2;
                mx = mc;

                // Each pass raises Calc.fMC and reloads d into a at the new size, so the
                // correction uses as many words of d as the current estimate needs.
                Calc.fMC = mx + 1;
                MultiFD.ReSizeF(mx + 1, a);
                MultiFD.SetToF(d, a);

                // These steps form y times d, its difference from one, and that difference times
                // y, then correct y by it; this is the Newton step for a reciprocal, which about
                // doubles the correct words each pass.
                MultiFD.MulF(y, a, x);
                MultiFD.RSubF(MultiFD.fOne, x);
                MultiFD.MulF(y, x, x);
                // On underflow, y is cleared and the loop stops; the cleared y still goes through
                // the multiply by u and into zOut.
                if (MultiID.muUnderflow)
                {
                    MultiFD.ClearF(y);
                    break;
                }
                else
                {
                    MultiFD.RSubF(x, y);
                }
            }

            //Release resources
            Common.ReDimPreserve(ref x.V, 1);
            x.M = 0;
            a.V = null;

            // != compares values, so the multiply is skipped for any u equal to one, not only for
            // the fOne object.
            if (u != MultiFD.fOne)
                MultiFD.RMulF(u, y);

            // This regrow test compares arrays rather than objects, and M is reset to mOut either
            // way.
            if (zOut.V != u.V && zOut.V != d.V)
                Common.ReDimPreserve(ref zOut.V, mOut + 1);
            zOut.M = mOut;
            MultiFD.SetToF(y, zOut);

            Calc.fMC = mf;

            return true;
        }

        //===========================================
        //=================  Euler  =================
        //===========================================

        public static void EulerN(MultiF nF, MultiF z)
        {
            int n;
            double dN;

            if (nF.S)
            {
                // Negative n gives 0. Because & writes into z and returns it, z &= v sets the
                // caller's object rather than a local copy.
                z &= 0;
                return;
            }

            // nF is read as a double with 0 and maxEuler + 1 passed as bounds; anything above
            // maxEuler is reported and gives 0.
            MultiFD.GetDbInF(out dN, 0, Common.maxEuler + 1, nF);
            n = (int)dN;
            if (n > Common.maxEuler)
            {
                Common.ReportError("EulerN", "n > " + Common.maxEuler + ", too large for Euler number");
                z &= 0;
                return;
            }

            if (n == 0)
            {
                z &= 1;
                return;
            }
            // E0 is 1 and odd-indexed Euler numbers are 0, so only even n reach the table.
            if ((n & 1) == 1)
            {
                z &= 0;
                return;
            }

            // Common.euler holds E_n at index n / 2 and is extended by GenEulerI only when that
            // index passes nEuler; for n = 6 the entry is euler[3].
            if (n / 2 > Common.nEuler)
                Common.GenEulerI(n);

            MultiF d = new MultiF(Calc.fMC);
            // If table generation set muErr or muAbort, 0 is returned instead of a table entry.
            if (MultiID.muErr || MultiID.muAbort)
            {
                d &= 0;
            }
            else
            {
                MultiFD.SetToSIF(Common.euler[n / 2], d);
            }
            SetToNM(d, z);
        }

        public static void EulerL(MultiF x, MultiF z)
        {
            bool expanded = MultiFD.expanded;
            int mfSave = Calc.fMC;
            int mIntSav = MultiID.mMax;

            // BetaL runs at the expanded size, and d is created after Expand so it is sized by the
            // expanded Calc.fMC; the result is twice BetaL(-x).
            Expand();
            BetaL(-x, z);
            MultiF d = new MultiF(Calc.fMC);
            MultiFD.MulF(MultiFD.fTwo, z, d);
            SetToNM(d, z);

            // The saved flag, Calc.fMC and mMax are restored before NormNM, so NormNM runs under
            // the caller's settings.
            MultiFD.expanded = expanded;
            Calc.fMC = mfSave;
            MultiID.mMax = mIntSav;

            NormNM(z);
        }

        //===========================================
        //=================  Bernoulli  =================
        //===========================================

        public static void BernD(MultiF nF, MultiF z)
        {
            int n;
            double dN;

            // BernD gives the denominator and BernN the numerator of B_n, so their early returns
            // pair up: negative, too large, or odd n above 1 give 0/1, n = 0 gives 1/1, and n = 1
            // gives -1/2.
            if (nF.S)
            {
                z &= 1;
                return;
            }

            MultiFD.GetDbInF(out dN, 0, Common.maxBern + 1, nF);
            n = (int)dN;
            if (n > Common.maxBern)
            {
                Common.ReportError("BernD", "n > " + Common.maxBern + ", too large for Bernoulli number");
                z &= 1;
                return;
            }

            if (n == 0)
            {
                z &= 1;
                return;
            }
            if (n == 1)
            {
                z &= 2;
                return;
            }
            if ((n & 1) == 1)
            {
                z &= 1;
                return;
            }

            // GenBernI fills both tables, numerators in bernN and denominators in bernD, each at
            // index n / 2.
            if (n / 2 > Common.nBern)
                Common.GenBernI(n);

            MultiF d = new MultiF(Calc.fMC);
            if (MultiID.muErr || MultiID.muAbort)
            {
                // An error flag gives denominator 1 here and numerator 0 in BernN, so the pair
                // still reads as 0.
                d &= 1;
            }
            else
            {
                MultiFD.SetToSIF(Common.bernD[n / 2], d);
            }
            SetToNM(d, z);
        }

        public static void BernN(MultiF nF, MultiF z)
        {
            int n;
            double dN;

            if (nF.S)
            {
                z &= 0;
                return;
            }

            MultiFD.GetDbInF(out dN, 0, Common.maxBern + 1, nF);
            n = (int)dN;
            if (n > Common.maxBern)
            {
                Common.ReportError("BernN", "n > " + Common.maxBern + ", too large for Bernoulli number");
                z &= 0;
                return;
            }

            if (n == 0)
            {
                z &= 1;
                return;
            }
            if (n == 1)
            {
                z &= -1;
                return;
            }
            if ((n & 1) == 1)
            {
                z &= 0;
                return;
            }

            if (n / 2 > Common.nBern)
                Common.GenBernI(n);

            MultiF d = new MultiF(Calc.fMC);
            if (MultiID.muErr || MultiID.muAbort)
            {
                d &= 0;
            }
            else
            {
                MultiFD.SetToSIF(Common.bernN[n / 2], d);
            }
            SetToNM(d, z);
        }

    }
      
}

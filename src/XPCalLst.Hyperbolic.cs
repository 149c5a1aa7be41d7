/*
 * Evaluates hyperbolic functions and their inverses, reciprocal trigonometric functions,
 * exponential, logarithmic and polylogarithmic integrals, rounding, angle conversion, the normal
 * distribution, quadratic roots and logical negation on multiprecision numbers held in the shared
 * register list Common.nList. Most methods write their result into register zI, and each
 * R-prefixed variant reads its argument from that same register, so the argument is overwritten.
 * Most methods save MultiFD.expanded, Calc.fMC and MultiID.mMax, call Expand to work at higher
 * precision, take scratch registers from Common.InitNAdd and release them with Common.LDelete,
 * then restore the saved state and call Calc.NormN on the result. Errors go through
 * MultiID.MuWriteErr or the muErr flag, and the series loops poll MuInterrupt so that muAbort or
 * muErr ends them early.
 */
using System;

namespace MyNamespace
{
    public partial class XPCalLst
    {
        /// <summary>
        /// In-place variant that reads its argument from register zI and passes true as LnLN's
        /// flag; LnN below passes false.
        /// </summary>
        public static void RLnLN(int zI) { LnLN(Common.nList[zI], true, zI); }
        public static void LnN(MultiF x, int zI) { LnLN(x, false, zI); }
        public static void RLnN(int zI) { LnN(Common.nList[zI], zI); }
        /// <summary>
        /// Base-10 logarithm, formed as ln x divided by ln 10. The ln 10 value is read from the
        /// register whose index GetLn10Ptr returns, and the division is skipped when LnN raised
        /// muErr.
        /// </summary>
        public static void LogN(MultiF x, int zI)
        {
            // Expand changes these three values, so they must be put back on every return path
            // after this point. Methods that return early after expanding restore them explicitly.
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC;
            int savMMax = MultiID.mMax;
            Expand();
            LnN(x, zI);
            if (!MultiID.muErr)
            {
                int ln10I = GetLn10Ptr();
                RDivN(Common.nList[ln10I], zI);
            }
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RLogN(int zI) { LogN(Common.nList[zI], zI); }
        /// <summary>
        /// Hyperbolic sine into zI. It works on |x| and puts the saved sign back at the end,
        /// because sinh is odd.
        /// </summary>
        public static void SinHN(MultiF x, int zI)
        {
            Calc.SetToN(x, zI);
            // Zero, or a value whose C lies below the fixed bound, returns with the plain copy of
            // x as the result. In that case the precision state is never touched.
            if (Common.ZTestN(zI) || Common.nList[zI].C < -715860649L)
                return;
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            int zI1;
            Common.InitNAdd(1, "SinHN-tI", out zI1);
            bool iSave = Common.nList[zI].S;
            Common.nList[zI].S = false;
            // Size test: true when −C exceeds N, or when −C equals N and element V[N − 1] is below
            // baseM / 10. The first branch is the one that avoids forming e^x − e^−x directly.
            if (-Common.nList[zI].C > Common.nList[zI].N || (-Common.nList[zI].C == Common.nList[zI].N && Common.nList[zI].V[Common.nList[zI].N - 1] < MultiID.baseM / 10))
            {
                // Computes E by applying RExpLN to 2|x|, then E / (2·√(E + 1)). When RExpLN yields
                // e^{2|x|} − 1, this equals (e^{2x} − 1)/(2e^x) = sinh |x|.
                RMul1N(2, zI);
                RExpLN(zI);
                Add1N(Common.nList[zI], 1, zI1);
                RSqRtN(zI1);
                RMul1N(2, zI1);
                RDivN(Common.nList[zI1], zI);
            }
            else
            {
                // Direct form (e^x − 1/e^x)/2. InvN is skipped when the exponential came back as
                // zero, so no reciprocal of zero is taken.
                RExpN(zI);
                if (!Common.ZTestN(zI))
                {
                    InvN(Common.nList[zI], zI1);
                }
                RSubN(Common.nList[zI1], zI);
                RDiv1N(2, zI);
            }
            Common.LDelete(zI1);
            // Reapplies the sign saved before the computation, giving sinh(−x) = −sinh(x).
            Common.nList[zI].S = iSave;
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RSinHN(int zI) { SinHN(Common.nList[zI], zI); }
        /// <summary>
        /// Sums 1 + Σ_{n≥1} (ln x)^n / (n · n! · ζ(n+1)), with ZetaN supplying the zeta values.
        /// Because ln x is required, x ≤ 0 is reported and clears the result.
        /// </summary>
        public static void RiN(MultiF x, int zI)
        {
            if (x.S || MultiFD.ZTestF(x))
            {
                MultiID.MuWriteErr("Ri(x) error: x <= 0");
                Calc.ClearN(zI); return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            int sI;
            int oI;
            int gI;
            int fI;
            int nI;
            int pI;
            int kI;
            Common.InitNAdd(1, "RiN-sI", out sI);
            // Starting values, seeded through V[0]: running sum s and previous sum o at 0, g = ln
            // x, factor f at 1, index n at 1 and zeta argument p at 2. kI holds each term.
            Common.nList[sI].V[0] = 0;
            Common.InitNAdd(1, "RiN-oI", out oI);
            Common.nList[oI].V[0] = 0;
            Common.InitNAdd(1, "RiN-gI", out gI);
            LnN(x, gI);
            Common.InitNAdd(1, "RiN-fI", out fI);
            Common.nList[fI].V[0] = 1;
            Common.InitNAdd(1, "RiN-nI", out nI);
            Common.nList[nI].V[0] = 1;
            Common.InitNAdd(1, "RiN-pI", out pI);
            Common.nList[pI].V[0] = 2;
            Common.InitNAdd(1, "RiN-tI", out kI);
            int I = 1;
            do
            {
                // Each pass multiplies f by g and divides by n, so f = g^n / n!. With n = 1 the
                // first term is ln x / (1 · ζ(2)).
                RMulN(Common.nList[gI], fI);
                RDivN(Common.nList[nI], fI);
                ZetaN(Common.nList[pI], kI);
                MulN(Common.nList[nI], Common.nList[kI], kI);
                DivN(Common.nList[fI], Common.nList[kI], kI);
                AddN(Common.nList[oI], Common.nList[kI], sI);
                // Stops once adding the term leaves the sum unchanged after both are cast to
                // MultiM. The number of passes therefore depends on the working precision and on
                // ln x.
                if ((MultiM)Common.nList[sI] == (MultiM)Common.nList[oI])
                    break;
                Calc.SetToN((MultiM)Common.nList[sI], oI);
                RAddN(MultiFD.fOne, nI);
                RAddN(MultiFD.fOne, pI);
                I++;
            } while (true);
            // The series' constant term 1 is added only after the loop ends.
            RAddN(MultiFD.fOne, sI);
            Calc.SetToN((MultiM)Common.nList[sI], zI);
            Common.LDelete(kI);
            Common.LDelete(pI);
            Common.LDelete(nI);
            Common.LDelete(fI);
            Common.LDelete(gI);
            Common.LDelete(oI);
            Common.LDelete(sI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// Computes li(x) as Ei(ln x). Zero yields zero, while negative x and x = 1 are reported
        /// and clear the result.
        /// </summary>
        public static void LiN(MultiF x, int zI)
        {
            if (MultiFD.ZTestF(x))
            {
                Calc.ClearN(zI);
                return;
            }
            if (x.S)
            {
                MultiID.MuWriteErr("Li(x) undefined for x < 0");
                Calc.ClearN(zI); return;
            }
            if (x == MultiFD.fOne)
            {
                MultiID.MuWriteErr("Li(1) = -infinity");
                Calc.ClearN(zI); return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            int zI1;
            Common.InitNAdd(1, "LiN-tI", out zI1);
            LnN(x, zI1);
            EiN(Common.nList[zI1], zI);
            Common.LDelete(zI1);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// Uses Ei(x) = −E1(−x): a copy of x is negated, passed to E1N, and the result's sign is
        /// flipped, so x itself is not altered. Precision handling is left to E1N.
        /// </summary>
        public static void EiN(MultiF x, int zI)
        {
            if (MultiFD.ZTestF(x))
            {
                MultiID.MuWriteErr("Ei(x) error: x = 0");
                Calc.ClearN(zI);
                return;
            }
            MultiF y = new MultiF(x.N);
            y &= x;
            MultiFD.ChSF(y);
            E1N(y, zI);
            MultiFD.ChSF(Common.nList[zI]);
        }
        /// <summary>
        /// Asymptotic form: T1 sums k! / x^(k+1) for k = 0, 1, 2, … and is then multiplied by e^x.
        /// Each pass divides T3 = k! by T4 = x^(k+1); for x = 10 the first terms are 0.1, 0.01 and
        /// 0.002.
        /// </summary>
        public static void EiAN(MultiF x, int zI)
        {
            MultiF T1 = new MultiF(Calc.fMC);
            MultiF T2 = new MultiF(Calc.fMC);
            MultiF T3 = new MultiF(Calc.fMC);
            MultiF T4 = new MultiF(Calc.fMC);
            MultiF T5 = new MultiF(Calc.fMC);
            MultiF T6 = new MultiF(Calc.fMC);
            T2 &= 0;
            T3 &= 1;
            T4 &= x;
            T1 &= 0;
            int p = 0;
            do
            {
                MultiID.MuInterrupt();
                if (MultiID.muAbort || MultiID.muErr) break;
                // T6 ends up holding the change in T1 over this pass. The loop ends when adding T5
                // no longer moves T1 at fMC precision.
                T5 &= T3 / T4;
                T6 &= T1;
                T1 += T5;
                T6 &= T1 - T6;
                if (MultiFD.ZTestF(T6)) break;
                T2 += 1;
                T3 *= T2;
                T4 *= x;
                p++;
            } while (true);
            MultiFD.DoneF(T6);
            MultiFD.DoneF(T5);
            MultiFD.DoneF(T4);
            MultiFD.DoneF(T3);
            MultiFD.DoneF(T2);
            // An interrupt or error discards the partial sum and clears zI. T1 is released on both
            // paths, the other temporaries before this test.
            if (MultiID.muAbort || MultiID.muErr)
            {
                Calc.ClearN(zI);
            }
            else
            {
                int eI;
                Common.InitNAdd(1, "EiAN-tI", out eI);
                ExpN(x, eI);
                T1 *= (MultiF)Common.nList[eI];
                Calc.SetToN(T1, zI);
                Common.LDelete(eI);
            }
            MultiFD.DoneF(T1);
        }
        /// <summary>
        /// Computes E1(x) by its power series, switching to EiAN for large positive x.
        /// </summary>
        public static void E1N(MultiF x, int zI)
        {
            if (MultiFD.ZTestF(x))
            {
                MultiID.MuWriteErr("E1(x) error: x = 0");
                Calc.ClearN(zI);
                return;
            }
            int addN = 0;
            long tMax = 0;
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            MultiF y = new MultiF(x.N);
            y &= x;
            // y = −x. Since S marks a negative value (compare the x.S checks in LiN and RiN), y.S
            // together with x > 1 means x is greater than one, where the series terms alternate
            // and cancel.
            MultiFD.ChSF(y);
            if (y.S && x > MultiFD.fOne)
            {
                MultiF T1 = new MultiF(2);
                // Threshold is 10 + fMC · ln(baseM), truncated to int. At or above it, EiAN(−x)
                // gives the asymptotic value of −E1(x), and clearing the sign flag turns it into
                // E1(x).
                T1 &= (int)(10 + Calc.fMC *
                    Math.Log(MultiID.baseM));
                if (x >= T1)
                {
                    EiAN(y, zI);
                    Common.nList[zI].S = false;
                    MultiFD.DoneF(T1);
                    MultiFD.DoneF(y);
                    MultiFD.expanded = savExpand;
                    Calc.fMC = savFMC;
                    MultiID.mMax = savMMax;
                    Calc.NormN(zI);
                    return;
                }
                double d;
                // Below the threshold, fMC grows by addN = 1 + (int)(x / 9.22) limbs to absorb the
                // cancellation. For example, x = 50 gives 1 + 5 = 6 limbs, logged as 6 · muDMax
                // digits.
                MultiFD.GetDbF(out d, x);
                addN = 1 + (int)(d / 9.22);
                Calc.fMC += addN;
                CheckNMax();
                MultiID.ADiag("E1N: added " + (addN * MultiID.muDMax) +
                    " more digits");
            }
            MultiF T2 = new MultiF(Calc.fMC);
            MultiF T3 = new MultiF(Calc.fMC);
            MultiF T4 = new MultiF(Calc.fMC);
            MultiF T5 = new MultiF(Calc.fMC);
            MultiF T6 = new MultiF(Calc.fMC);
            MultiF T7 = new MultiF(Calc.fMC);
            MultiF T8 = new MultiF(Calc.fMC);
            // After each update T3 = k, T4 = y^k and T5 = k!, so T7 = y^k / (k · k!). T2 starts at
            // the k = 1 term, y, which is why p starts at 2.
            T3 &= 1;
            T4 &= y;
            T5 &= 1;
            T2 &= y;
            int p = 2;
            do
            {
                MultiID.MuInterrupt();
                if (MultiID.muAbort || MultiID.muErr) break;
                // Progress request: prints the current k once, then clears the flag so it is not
                // repeated.
                if (MultiID.statReq2)
                {
                    MultiID.WriteT("E1N: k = " + p);
                    MultiID.TimeDel();
                    MultiID.statReq2 = false;
                }
                T3 += 1;
                T4 *= y;
                T5 *= T3;
                T6 &= T5 * T3;
                T7 &= T4 / T6;
                T8 &= T2;
                T2 += T7;
                // tMax records the largest N + C the running sum reaches; it is used below to
                // report how many digits cancelled away.
                if (T2.N + T2.C > tMax)
                {
                    tMax = T2.N + T2.C;
                }
                T6 &= T2 - T8;
                if (MultiFD.ZTestF(T6))
                    break;
                p++;
            } while (true);
            MultiFD.DoneF(T8);
            MultiFD.DoneF(T7);
            MultiFD.DoneF(T6);
            MultiFD.DoneF(T5);
            MultiFD.DoneF(T4);
            MultiFD.DoneF(T3);
            if (MultiID.muAbort || MultiID.muErr)
            {
                Calc.ClearN(zI);
            }
            else
            {
                int zI1;
                Common.InitNAdd(1, "E1N-tI", out zI1);
                // y becomes |x| for the logarithm. The final value is −(Σ y^k/(k·k!) + ln|x| −
                // PsiN(1)), which matches E1(x) = −γ − ln x − Σ (−x)^k/(k·k!) when PsiN(1) gives
                // ψ(1) = −γ.
                y.S = false;
                LnN(y, zI1);
                // tMax is adjusted by T2.N before and after the two additions. What remains, times
                // muDMax, is logged as digits lost.
                tMax += T2.N;
                T2 += (MultiF)Common.nList[zI1];
                PsiN(MultiFD.fOne, zI1);
                T2 -= (MultiF)Common.nList[zI1];
                tMax -= T2.N;
                MultiID.ADiag("E1N: lost " + (tMax * MultiID.muDMax) + " digits");
                MultiFD.ChSF(T2);
                Calc.SetToN(T2, zI);
                Common.LDelete(zI1);
            }
            MultiFD.DoneF(T2);
            MultiFD.DoneF(y);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// Dilogarithm, computed as the order-2 case of PolylogN.
        /// </summary>
        public static void DilogN(MultiF x, int zI)
        {
            PolylogN(MultiFD.fTwo, x, zI);
        }
        public static void PolylogN(MultiF s, MultiF x, int zI)
        {
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            // For order 2 and x < −1, uses Li2(x) = −Li2(x/(x−1)) − ½·ln²(1−x), where x/(x−1) lies
            // between 1/2 and 1. For x = −3, T1 = 1/4 and the new argument is 1 − 1/4 = 3/4.
            if (s == MultiFD.fTwo && x < MultiFD.fMOne)
            {
                MultiF T1 = new MultiF(Calc.fMC);
                T1 &= MultiFD.fOne / (1 - x);
                int eI;
                Common.InitNAdd(1, "PolylogN-tI", out eI);
                SubN(MultiFD.fOne, T1, zI);
                // The recursive DilogN call receives an argument above −1, so it takes the Lerch
                // branch rather than recursing again.
                DilogN(Common.nList[zI], zI);
                LnN(T1, eI);
                RSqN(eI);
                RMulN(MultiFD.fHalf, eI);
                RAddN(Common.nList[eI], zI);
                // Both terms are positive for x < −1, so setting the sign flag negates their sum.
                Common.nList[zI].S = true;
                Common.LDelete(eI);
                MultiFD.DoneF(T1);
            }
            else
            {
                // Computes Li_s(x) = x·Φ(x, s, 1) when Lerch evaluates Φ(z, s, a). x is copied
                // first because it may be the value held in register zI, which Lerch overwrites.
                MultiF T2 = new MultiF(x.N);
                T2 &= x;
                Lerch(x, s, MultiFD.fOne, false, zI);
                MulN(T2, Common.nList[zI], zI);
                MultiFD.DoneF(T2);
            }
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// Passes z = 1 to Lerch, which reduces Φ(1, s, a) to the sum Σ 1/(n + a)^s.
        /// </summary>
        public static void ZetaHN(MultiF s, MultiF a, int zI)
        {
            Lerch(MultiFD.fOne, s, a, false, zI);
        }
        /// <summary>
        /// Computes (e^x + e^−x)/2. Zero returns 1 at once without touching precision state, and
        /// the reciprocal and halving are skipped if ExpN set muErr.
        /// </summary>
        public static void CosHN(MultiF x, int zI)
        {
            Calc.SetToN(x, zI);
            if (Common.ZTestN(zI))
            {
                SetTo1N(1, zI);
                return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            int zI1;
            Common.InitNAdd(1, "CosHN-tI", out zI1);
            Common.nList[zI].S = false;
            ExpN(x, zI);
            if (!MultiID.muErr)
            {
                InvN(Common.nList[zI], zI1);
                RAddN(Common.nList[zI1], zI);
                RDiv1N(2, zI);
            }
            Common.LDelete(zI1);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RCosHN(int zI) { CosHN(Common.nList[zI], zI); }
        /// <summary>
        /// Computes tanh |x| as E/(E + 2), with E from RExpLN applied to 2|x|. When E = e^{2|x|} −
        /// 1 this is (e^{2x} − 1)/(e^{2x} + 1), and the sign is restored at the end.
        /// </summary>
        public static void TanHN(MultiF x, int zI)
        {
            Calc.SetToN(x, zI);
            // Zero, values with C below the fixed bound, or a pending muErr return the copy of x
            // unchanged.
            if (Common.ZTestN(zI) || Common.nList[zI].C < -715860649L ||
                MultiID.muErr)
            {
                return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC;
            int savMMax = MultiID.mMax;
            Expand();
            int zI1;
            Common.InitNAdd(1, "TanHN-tI", out zI1);
            bool iSave = Common.nList[zI].S;
            Common.nList[zI].S = false;
            // Error reporting is muted during the exponential, so an overflow for large |x| is not
            // shown. That case is handled just below.
            bool muErrRepSave = MultiID.muErrRep;
            MultiID.muErrRep = false;
            RMul1N(2, zI);
            RExpLN(zI);
            MultiID.muErrRep = muErrRepSave;
            // On overflow, the flag is cleared and the result becomes 1 (ClearN then V[0] = 1),
            // the limit of tanh for large |x|.
            if (MultiID.muErr)
            {
                MultiID.muErr = false;
                Calc.ClearN(zI);
                Common.nList[zI].V[0] = 1;
            }
            else
            {
                Add1N(Common.nList[zI], 2, zI1);
                RDivN(Common.nList[zI1], zI);
            }
            Common.LDelete(zI1);
            Common.nList[zI].S = iSave;
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RTanHN(int zI) { TanHN(Common.nList[zI], zI); }
        /// <summary>
        /// Computes asinh |x| = ln(|x| + √(x² + 1)), with the saved sign reapplied at the end.
        /// </summary>
        public static void ASinHN(MultiF x, int zI)
        {
            Calc.SetToN(x, zI);
            if (Common.ZTestN(zI) || Common.nList[zI].C < -715860649L ||
                MultiID.muErr)
            {
                return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            int zI1;
            Common.InitNAdd(1, "ASinHN-tI", out zI1);
            bool iSave = Common.nList[zI].S;
            Common.nList[zI].S = false;
            // Same size test as SinHN. For small values zI becomes x + x²/(1 + √(1 + x²)), which
            // equals x + √(1 + x²) − 1, and RLnLN is applied to it. For x = 0.75: √1.5625 = 1.25,
            // 0.5625/2.25 = 0.25, so zI = 1.0.
            if (-Common.nList[zI].C > Common.nList[zI].N || (-Common.nList[zI].C == Common.nList[zI].N && Common.nList[zI].V[Common.nList[zI].N - 1] < MultiID.baseM / 10))
            {
                SqN(Common.nList[zI], zI1);
                RAdd1N(1, zI1);
                RSqRtN(zI1);
                RAdd1N(1, zI1);
                DivN(Common.nList[zI], Common.nList[zI1], zI1);
                RMulN(Common.nList[zI], zI1);
                RAddN(Common.nList[zI1], zI);
                Common.LDelete(zI1);
                RLnLN(zI);
            }
            else
            {
                // If x² overflows, zI1 takes x instead, so the log is taken of 2x, which
                // approximates x + √(x² + 1) once x is large.
                bool muErrRepSave = MultiID.muErrRep;
                MultiID.muErrRep = false;
                SqN(Common.nList[zI], zI1);
                MultiID.muErrRep = muErrRepSave;
                if (MultiID.muErr)
                {
                    MultiID.muErr = false;
                    Calc.SetToII(zI, zI1);
                }
                else
                {
                    RAdd1N(1, zI1);
                    RSqRtN(zI1);
                }
                RAddN(Common.nList[zI1], zI);
                Common.LDelete(zI1);
                RLnN(zI);
            }
            Common.nList[zI].S = iSave;
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RASinHN(int zI) { ASinHN(Common.nList[zI], zI); }
        /// <summary>
        /// Rejects zero, negative values and those with −C ≥ N under a single x &lt; 1 message.
        /// Otherwise returns ln(x + √(x² − 1)), or a cleared result if squaring set muErr.
        /// </summary>
        public static void ACosHN(MultiF x, int zI)
        {
            if (MultiFD.ZTestF(x) || x.S || -x.C >= x.N)
            {
                MultiID.MuWriteErr("ACosh(x) error: x < 1.0");
                Calc.ClearN(zI); return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            Calc.SetToN(x, zI);
            int zI1;
            Common.InitNAdd(1, "ACosHN-tI", out zI1);
            SqN(x, zI1);
            if (!MultiID.muErr)
            {
                RAdd1N(-1, zI1);
                RSqRtN(zI1);
                RAddN(Common.nList[zI1], zI);
                RLnN(zI);
            }
            else
            {
                Calc.ClearN(zI);
            }
            Common.LDelete(zI1);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RACosHN(int zI) { ACosHN(Common.nList[zI], zI); }
        /// <summary>
        /// Computes arccot as atan(1/x). Zero maps to 90 in degree mode, or otherwise to π/2, with
        /// π taken from the register GetPiPtr returns.
        /// </summary>
        public static void RACotN(int zI)
        {
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            if ((MultiM)Common.nList[zI] == 0)
            {
                if (Calc.degMode)
                {
                    SetTo1N(90, zI);
                }
                else
                {
                    int pPiI = GetPiPtr();
                    DivN(Common.nList[pPiI], MultiFD.fTwo, zI);
                }
            }
            else
            {
                ATanN(MultiFD.fOne / (MultiF)Common.nList[zI], zI);
            }
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// The reciprocal-argument inverses from here to RASecHN share one shape. A zero argument
        /// writes a message and returns with the register untouched; otherwise the inverse runs on
        /// 1/x at expanded precision.
        /// </summary>
        public static void RACotHN(int zI)
        {
            if ((MultiM)Common.nList[zI] == 0)
            {
                MultiID.MuWriteErr("Cannot divide by zero, continuing...");
                return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            ATanHN(MultiFD.fOne / (MultiF)Common.nList[zI], zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RACscN(int zI)
        {
            if ((MultiM)Common.nList[zI] == 0)
            {
                MultiID.MuWriteErr("Cannot divide by zero, continuing...");
                return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            ASinN(MultiFD.fOne / (MultiF)Common.nList[zI], zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RACscHN(int zI)
        {
            if ((MultiM)Common.nList[zI] == 0)
            {
                MultiID.MuWriteErr("Cannot divide by zero, continuing...");
                return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            ASinHN(MultiFD.fOne / (MultiF)Common.nList[zI], zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RASecN(int zI)
        {
            if ((MultiM)Common.nList[zI] == 0)
            {
                MultiID.MuWriteErr("Cannot divide by zero, continuing...");
                return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            ACosN(MultiFD.fOne / (MultiF)Common.nList[zI], zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RASecHN(int zI)
        {
            if ((MultiM)Common.nList[zI] == 0)
            {
                MultiID.MuWriteErr("Cannot divide by zero, continuing...");
                return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            ACosHN(MultiFD.fOne / (MultiF)Common.nList[zI], zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// Computes cot as 1/tan. TanN reports through isNotZero whether inversion may proceed; if
        /// not, the tangent value stays in zI.
        /// </summary>
        public static void RCotN(int zI)
        {
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            bool isNotZero = true;
            TanN(Common.nList[zI], zI, ref isNotZero);
            if (isNotZero)
            {
                RInvN(zI);
            }
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// From here through RSecHN the reciprocal is taken without the zero check that RCotN
        /// makes.
        /// </summary>
        public static void RCotHN(int zI)
        {
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC;
            int savMMax = MultiID.mMax;
            Expand();
            TanHN(Common.nList[zI], zI);
            RInvN(zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RCscN(int zI)
        {
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            SinN(Common.nList[zI], zI);
            RInvN(zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RCscHN(int zI)
        {
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            SinHN(Common.nList[zI], zI);
            RInvN(zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RSecN(int zI)
        {
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            CosN(Common.nList[zI], zI);
            RInvN(zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RSecHN(int zI)
        {
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC;
            int savMMax = MultiID.mMax;
            Expand();
            CosHN(Common.nList[zI], zI);
            RInvN(zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// Computes atanh |x| = ½·ln(1 + 2|x|/(1 − |x|)), with RLnLN applied to 2|x|/(1 − |x|). For
        /// x = 0.5: 0.5/0.5 = 1, doubled to 2, giving ln 3 / 2 ≈ 0.549.
        /// </summary>
        public static void ATanHN(MultiF x, int zI)
        {
            Calc.SetToN(x, zI);
            if (Common.ZTestN(zI) || Common.nList[zI].C < -715860649L)
            {
                return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC;
            int savMMax = MultiID.mMax;
            Expand();
            int zI1;
            Common.InitNAdd(1, "ATanHN-tI", out zI1);
            bool iSave = Common.nList[zI].S;
            Common.nList[zI].S = false;
            // zI1 = 1 − |x|. Zero or negative means |x| ≥ 1, which is rejected after restoring
            // state and freeing zI1; NormN is not called on that path.
            Add1N(Common.nList[zI], -1, zI1);
            Common.ChSN(zI1);
            if (Common.ZTestN(zI1) || Common.nList[zI1].S)
            {
                MultiID.MuWriteErr("ATanH(x) error: |x| >= 1.0");
                MultiFD.expanded = savExpand;
                Calc.fMC = savFMC;
                MultiID.mMax = savMMax;
                Common.LDelete(zI1);
                Calc.ClearN(zI);
                return;
            }
            RDivN(Common.nList[zI1], zI);
            Common.LDelete(zI1);
            RMul1N(2, zI);
            RLnLN(zI);
            RDiv1N(2, zI);
            Common.nList[zI].S = iSave;
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RATanHN(int zI) { ATanHN(Common.nList[zI], zI); }
        /// <summary>
        /// Adjusts only when x.C is negative; otherwise the copy of x is the result and NormN is
        /// not called. The integer part is raised by one for a non-negative sign, so 2.3 gives 3
        /// and −2.3 gives −2.
        /// </summary>
        public static void CeilingN(MultiF x, int zI)
        {
            Calc.SetToN(x, zI);
            if (x.C < 0)
            {
                bool sX = x.S;
                MultiFD.RIntF(Common.nList[zI]);
                if (!sX)
                {
                    RAddN(MultiFD.fOne, zI);
                }
                Calc.NormN(zI);
            }
        }
        public static void RCeilingN(int zI) { CeilingN(Common.nList[zI], zI); }
        /// <summary>
        /// Same gate as CeilingN, but the integer part is lowered by one for a negative sign, so
        /// −2.3 gives −3 and 2.3 gives 2.
        /// </summary>
        public static void FloorN(MultiF x, int zI)
        {
            Calc.SetToN(x, zI);
            if (x.C < 0)
            {
                bool sX = x.S;
                MultiFD.RIntF(Common.nList[zI]);
                if (sX)
                {
                    RSubN(MultiFD.fOne, zI);
                }
                Calc.NormN(zI);
            }
        }
        public static void RFloorN(int zI) { FloorN(Common.nList[zI], zI); }
        /// <summary>
        /// Rounds half away from zero: adds 0.5 to |x|, takes the integer part, then restores the
        /// saved sign. For −2.5: 2.5 becomes 3.0, then 3, then −3.
        /// </summary>
        public static void RoundN(MultiF x, int zI)
        {
            bool sX = x.S;
            Calc.SetToN(x, zI);
            Common.nList[zI].S = false;
            RAddN(MultiFD.fHalf, zI);
            MultiFD.RIntF(Common.nList[zI]);
            Common.nList[zI].S = sX;
            Calc.NormN(zI);
        }
        public static void RRoundN(int zI) { RoundN(Common.nList[zI], zI); }
        public static void IntN(MultiF x, int zI)
        {
            Calc.SetToN(x, zI);
            MultiFD.RIntF(Common.nList[zI]);
            Calc.NormN(zI);
        }
        public static void RIntN(int zI) { IntN(Common.nList[zI], zI); }
        public static void FracN(MultiF x, int zI)
        {
            Calc.SetToN(x, zI);
            MultiFD.RFracF(Common.nList[zI]);
            Calc.NormN(zI);
        }
        public static void RFracN(int zI) { FracN(Common.nList[zI], zI); }
        public static void LopN(MultiF x, int zI)
        {
            MultiFD.LopF(x, Common.nList[zI]);
            Calc.NormN(zI);
        }
        public static void RLopN(int zI)
        {
            MultiFD.RLopF(Common.nList[zI]);
            Calc.NormN(zI);
        }
        /// <summary>
        /// Computes x·180/π, with π read from the register GetPiPtr points to; ToRadN below
        /// computes x·π/180 the same way.
        /// </summary>
        public static void ToDegN(MultiF x, int zI)
        {
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            int pPiI = GetPiPtr();
            Mul1N(x, 180, zI);
            RDivN(Common.nList[pPiI], zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RToDegN(int zI) { ToDegN(Common.nList[zI], zI); }
        public static void ToRadN(MultiF x, int zI)
        {
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            int pPiI;
            pPiI = GetPiPtr();
            MulN(x, Common.nList[pPiI], zI);
            RDiv1N(180, zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        public static void RToRadN(int zI) { ToRadN(Common.nList[zI], zI); }
        /// <summary>
        /// This converts a digit count into limbs, rounding up. With muDMax = 8, d = 20 gives 1 +
        /// floor(19 / 8) = 3.
        /// </summary>
        public static void CalSFTn(int zI)
        {
            double d;
            // The value is read as a double restricted to 0..int.MaxValue before the limb count is
            // derived. CheckNMax runs after fTn changes.
            MultiFD.GetDbInF(out d, 0, int.MaxValue, Common.nList[zI]);
            d = 1 + Math.Floor((d - 1) / MultiID.muDMax);
            MultiFD.fTn = (int)d;
            CheckNMax();
        }
        /// <summary>
        /// Normal distribution CDF at x for mean m and deviation s, computed as ½·erfc((m −
        /// x)/(s·√2)). With s = 0 it becomes a step: 0 below m, 1 above, ½ at m. With s &gt; 0, x =
        /// m gives erfc(0)/2 = ½.
        /// </summary>
        public static void NormC(MultiF x, MultiF m, MultiF s, int zI)
        {
            if (s == MultiFD.fZero)
            {
                if (x < m)
                {
                    Calc.SetToN(MultiFD.fZero, zI);
                }
                else if (x > m)
                {
                    Calc.SetToN(MultiFD.fOne, zI);
                }
                else
                {
                    Calc.SetToN(MultiFD.fHalf, zI);
                }
                return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            MultiF T1 = new MultiF(Calc.fMC);
            MultiFD.SqRootF(MultiFD.fTwo, T1);
            T1 &= (m - x) / (s * T1);
            ErfCN(T1, zI);
            RDiv1N(2, zI);
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// Standard normal case, with mean 0 and deviation 1.
        /// </summary>
        public static void NormS(int zI) { NormC(Common.nList[zI], MultiFD.fZero, MultiFD.fOne, zI); }
        /// <summary>
        /// Real roots of a·x² + b·x + c go into registers X1 and X2, and X2 is also copied to zI.
        /// The quadratic case uses q = −½(b + sign(b)·√D), x1 = q/a and x2 = c/q. For a = 1, b =
        /// −3, c = 2: D = 1, T1 = −4, q = 2, x1 = 2, x2 = 1.
        /// </summary>
        public static void QuadRoot(MultiF a, MultiF b, MultiF c, int zI)
        {
            // Both leading coefficients are zero: the message depends on c, and zI is set to zero.
            if (a == 0 && b == 0)
            {
                if (c == 0)
                    MultiID.MuWriteErr("QuadR: No unique solutions");
                else
                    MultiID.MuWriteErr("QuadR: No solutions");
                Calc.SetToN(MultiFD.fZero, zI);
                return;
            }
            int x1, x2;
            Common.LFindAdd("X1", out x1);
            Common.LFindAdd("X2", out x2);
            // Refuses when X1 or X2 is the result register itself or equals Common.iTop, because
            // writing a root would then overwrite zI.
            if (x1 == zI || x2 == zI || x1 == Common.iTop || x2 == Common.iTop)
            {
                MultiID.MuWriteErr("QuadR: Cannot set X1 or X2");
                return;
            }
            // Linear case: the single root −c/b is stored in both X1 and X2.
            if (a == 0)
            {
                DivN(c, b, x1);
                MultiFD.ChSF(Common.nList[x1]);
                Calc.SetToII(x1, x2);
                Calc.SetToII(x2, zI);
                return;
            }
            bool savExpand = MultiFD.expanded;
            int savFMC = Calc.fMC; int savMMax = MultiID.mMax; Expand();
            MultiF T1 = new MultiF(Calc.fMC);
            T1 &= b * b - 4 * a * c;
            // Negative discriminant: only a message is written, and zI, X1 and X2 keep their
            // previous values.
            if (T1.S)
            {
                MultiID.MuWriteErr("QuadR: No real solutions");
                MultiFD.expanded = savExpand;
                Calc.fMC = savFMC;
                MultiID.mMax = savMMax;
                return;
            }
            MultiFD.RSqRtF(T1);
            if (b.S)
            {
                T1 = b - T1;
            }
            else
            {
                T1 += b;
            }
            // T1 is zero only when b and D are both zero, which forces c = 0, so both roots are 0.
            if (T1 == 0)
            {
                Calc.SetToN(MultiFD.fZero, x1);
                Calc.SetToN(MultiFD.fZero, x2);
            }
            else
            {
                MultiF T2 = new MultiF(c.N);
                T2 &= c;
                T1 *= MultiFD.fMHalf;
                DivN(T1, a, x1);
                DivN(T2, T1, x2);
            }
            MultiFD.expanded = savExpand;
            Calc.fMC = savFMC;
            MultiID.mMax = savMMax;
            Calc.NormN(x1);
            Calc.NormN(x2);
            Calc.SetToII(x2, zI);
        }
        /// <summary>
        /// Logical not: 1 for a zero input, 0 otherwise. The zero test is taken before ClearN
        /// because RNotN passes register zI itself as x.
        /// </summary>
        public static void NotN(MultiF x, int zI)
        {
            bool isZero = MultiFD.ZTestF(x);
            Calc.ClearN(zI);
            if (isZero)
                Common.nList[zI].V[0] = 1;
        }
        public static void RNotN(int zI) { NotN(Common.nList[zI], zI); }
    }
}

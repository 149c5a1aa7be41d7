/*
 * Computes Fibonacci numbers and their inverse, two tests for Fibonacci membership, factorial and
 * gamma front ends, Lerch's transcendent in double and multiprecision forms, and random integers
 * between two bounds, each writing its answer into the shared number list Common.nList at index
 * zI. Most entry points save MultiFD.expanded, Calc.fMC and MultiID.mMax, call Expand, compute in
 * MultiF temporaries, put the three settings back, and then store and normalise the result with
 * Calc.SetToN and Calc.NormN. List temporaries come from Common.InitNAdd and are freed with
 * Common.LDelete, and MultiF temporaries are released with MultiFD.DoneF. Lerch sums the head
 * directly for a <= 0 and passes the tail to one of three summation routines, which share
 * LerchGoOn for interrupts, while Lerch1 works through the double-precision LerchPhi and its Aj.
 * Errors are reported through MultiID.MuWriteErr.
 */
namespace MyNamespace {
    using System;

    public partial class XPCalLst {
        //---
        public static void FibNF(MultiF x, int zI) {
            //Uses Binet's formula: Fib[n} = Round[((1+Sqrt(5))/2)^n / Sqrt(5)] with
            //Round[w] = Integer[1/2+w]

            int SaveMC = Calc.fMC;

            int t;
            int charsRead;
            MultiF R = new MultiF(Calc.fMC);
            MultiF S = new MultiF(Calc.fMC);
            MultiF T = new MultiF(4);

            // nList[t] is a temporary that receives the power from PowN below; it is freed with
            // LDelete before returning.
            Common.InitNAdd(1, "FibNF-tI", out t);
            MultiFD.IntF(x, T);
            // The working word count grows in proportion to n: 0.209 times n is divided by muDMax,
            // truncated and increased by four, e.g. n = 1000 with muDMax = 8 gives 26 + 4 = 30
            // words.
            MultiFD.ValueF10("0.209", out charsRead, R);
            MultiFD.MulF(R, T, R);
            MultiFD.Div1F(R, MultiID.muDMax, R);
            double d;
            MultiFD.GetDbInF(out d, 0, MultiID.muNMax, R);
            Calc.fMC = (int)d + 4;
            // The estimate can only lower precision, never raise it above the caller's fMC, which
            // is restored at the end.
            if (Calc.fMC > SaveMC) {
                Calc.fMC = SaveMC;
            }
            T.S = false; //Ignore (n < 0) sign; see below
            // R becomes sqrt(5) and S becomes the golden ratio (1 + sqrt(5))/2 used in the formula
            // above.
            R &= MultiFD.fFive;
            MultiFD.RSqRtF(R);
            S &= R;
            S += MultiFD.fOne;
            MultiFD.MulF(S, MultiFD.fHalf, S);
            // PowN puts S^|n| into nList[t]; dividing by R = sqrt(5), adding 1/2 and taking IntF
            // is the rounding above, e.g. n = 10: 122.992/2.23607 = 55.004, plus 0.5 gives 55.
            PowN(S, T, t);
            MultiFD.DivF(Common.nList[t], R, S);
            S += MultiFD.fHalf;
            MultiFD.IntF(S, R);
            // By the identity below, even |n| gives a negative result: a clear low bit in x.V[0]
            // marks even n, and a non-zero T.C also sets the sign; e.g. Fib[-6] = -8 while Fib[-5]
            // = 5.
            if (x.S) { //Test signed value of n
                //Fib[-n] = (-1)^(n+1)*Fib[n]
                if (T.C != 0 || (x.V[0] & 1) == 0) {
                    R.S = true;
                }
            }
            // The result is stored at the reduced precision; NormN runs only after fMC has been
            // put back.
            Calc.SetToN(R, zI);
            Common.LDelete(t);
            MultiFD.DoneF(T);
            MultiFD.DoneF(S);
            MultiFD.DoneF(R);
            Calc.fMC = SaveMC;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Guards and sets the precision for FacNF: with MFlag set, FMBIok supplies fMBI and a zero
        /// modulus drops the modular path; negative or over-large arguments clear zI with an error,
        /// and fMC is raised past the modulus' size before FacNF runs.
        /// </summary>
        public static void FacN(MultiF x, int zI, bool MFlag, int fMBI) {
            // A false return from FMBIok abandons the call without touching zI.
            if (MFlag && !Common.FMBIok(zI, out fMBI)) {
                return;
            }
            if (MFlag) {
                MFlag = !Common.ZTestN(fMBI); //Is p zero?
            }
            // fMBI = 0 selects the plain, non-modular factorial in FacNF.
            if (!MFlag) {
                fMBI = 0;
            }
            MultiF R = new MultiF(4);
            // Only the integer part of x is range-checked; x itself is passed on to FacNF.
            MultiFD.IntF(x, R);
            if (R.S) {
                MultiID.MuWriteErr("Cannot take factorial of number < zero");
                Calc.ClearN(zI);
                MultiFD.DoneF(R);
                return;
            }
            MultiF S = new MultiF(4);
            int charsRead;
            // Upper bound for the argument; integer parts greater than it are rejected.
            MultiFD.ValueF10("4.05997,83000,01705,888E+18", out charsRead, S);
            if (R > S) {
                MultiID.MuWriteErr("Number too large for factorial function");
                Calc.ClearN(zI);
                MultiFD.DoneF(S);
                MultiFD.DoneF(R);
                return;
            }
            Boolean Save = MultiFD.expanded;
            int SaveMC = Calc.fMC, SaveMMax = MultiID.mMax;
            Expand();
            // fMC must exceed the modulus' size N + C in words, with a negative C taken as zero,
            // e.g. N = 3 and C = 2 lift an fMC of 5 or less to 6.
            if (MFlag) {
                long tFC = Common.nList[fMBI].C;
                if (tFC < 0) {
                    tFC = 0;
                }
                if (Calc.fMC <= Common.nList[fMBI].N + tFC) {
                    Calc.fMC = Common.nList[fMBI].N + (int)tFC + 1;
                }
            }
            FacNF(x, zI, MFlag, fMBI);
            // The three settings are restored after FacNF; all early returns above happen before
            // Expand, so they need no restore.
            MultiFD.expanded = Save;
            Calc.fMC = SaveMC;
            MultiID.mMax = SaveMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// Same guards, range check and modulus-driven precision as FacN, but the work is done by
        /// FacSNF.
        /// </summary>
        public static void FacSN(MultiF x, int zI, bool MFlag, int fMBI) {
            if (MFlag && !Common.FMBIok(zI, out fMBI)) {
                return;
            }
            if (MFlag) {
                MFlag = !Common.ZTestN(fMBI); //Is p zero?
            }
            if (!MFlag) {
                fMBI = 0;
            }
            MultiF R = new MultiF(4);
            MultiFD.IntF(x, R);
            if (R.S) {
                MultiID.MuWriteErr("Cannot take factorial of number < zero");
                Calc.ClearN(zI);
                MultiFD.DoneF(R);
                return;
            }
            MultiF S = new MultiF(4);
            int charsRead;
            MultiFD.ValueF10("4.05997,83000,01705,888E+18", out charsRead, S);
            if (R > S) {
                MultiID.MuWriteErr("Number too large for factorial function");
                Calc.ClearN(zI);
                MultiFD.DoneF(S);
                MultiFD.DoneF(R);
                return;
            }
            bool Save = MultiFD.expanded;
            int SaveMC = Calc.fMC, SaveMMax = MultiID.mMax;
            Expand();
            if (MFlag) {
                long tFC = Common.nList[fMBI].C;
                if (tFC < 0) {
                    tFC = 0;
                }
                if (Calc.fMC <= Common.nList[fMBI].N + tFC) {
                    Calc.fMC = Common.nList[fMBI].N + (int)tFC + 1;
                }
            }
            FacSNF(x, zI, MFlag, fMBI);
            MultiFD.expanded = Save;
            Calc.fMC = SaveMC;
            MultiID.mMax = SaveMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// Inverse Fibonacci: stores the rounded value of the logarithm quotient below for |x|,
        /// computed under expanded precision.
        /// </summary>
        public static void AFibN(MultiF x, int zI) {
            // Values strictly between -1 and 1 clear zI and return before any precision change.
            if (x > MultiFD.fMOne && x < MultiFD.fOne) {
                Calc.ClearN(zI);
                return;
            }
            bool Save = MultiFD.expanded;
            int SaveMC = Calc.fMC, SaveMMax = MultiID.mMax;
            Expand();
            MultiF uT = new MultiF(Calc.fMC);
            MultiF uS = new MultiF(Calc.fMC);
            int uT1;
            Common.InitNAdd(1, "AFibN-tI", out uT1);
            int uT2;
            Common.InitNAdd(1, "AFibN-t2I", out uT2);
            // uS = sqrt(5) and uT = (1 + sqrt(5))/2; uS is then scaled by x and its sign dropped,
            // so negative x is treated as |x|.
            uS &= MultiFD.fFive;
            MultiFD.RSqRtF(uS);
            uT &= uS;
            uT += MultiFD.fOne;
            MultiFD.MulF(uT, MultiFD.fHalf, uT);
            uS *= x;

            uS.S = false;
            /*Use the identity: ArcFib[x]=Log[x*Sqrt[5]]/Log[G] =
            Log[x*Sqrt[5]]/Log[(1+Sqrt[5])/2]*/

            Calc.SetToN(uS, uT1);
            // Both logarithms are taken in nList temporaries; RDivN leaves the quotient in uT1 and
            // RRoundN rounds it, e.g. x = 8: ln(17.89)/ln(1.618) = 2.884/0.4812 = 5.99, rounded to
            // 6, and Fib[6] = 8.
            RLnN(uT1);
            Calc.SetToN(uT, uT2);
            RLnN(uT2);
            RDivN(Common.nList[uT2], uT1);
            RRoundN(uT1);
            Calc.SetToN(Common.nList[uT1], zI);
            // Temporaries are freed in reverse order of creation before the precision settings are
            // put back.
            Common.LDelete(uT2);
            Common.LDelete(uT1);
            MultiFD.DoneF(uT);
            MultiFD.DoneF(uS);
            MultiFD.expanded = Save;
            Calc.fMC = SaveMC;
            MultiID.mMax = SaveMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// Sends integral x (C &gt;= 0) to FibNF and all other x to FibNFF, working into a
        /// temporary under expanded precision and copying it to zI.
        /// </summary>
        public static void FibN(MultiF x, int zI) {
            bool Save = MultiFD.expanded;
            int SaveMC = Calc.fMC, SaveMMax = MultiID.mMax;
            Expand();
            int t;
            Common.InitNAdd(1, "FibN-tI", out t);
            if (x.C >= 0) {
                FibNF(x, t);
            }
            else {
                FibNFF(x, t);
            }
            // The copy happens before the precision is restored, and NormN runs after it.
            Calc.SetToN(Common.nList[t], zI);
            Common.LDelete(t);
            MultiFD.expanded = Save;
            Calc.fMC = SaveMC;
            MultiID.mMax = SaveMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// Sets nList[zI] to 1 when its value is a Fibonacci number and to 0 otherwise; the test is
        /// that the interval from G·|n| - 1/|n| to G·|n| + 1/|n|, with G the golden ratio, holds an
        /// integer.
        /// </summary>
        public static void RIsFibN(int zI) {
            // A value with a fractional part (C < 0) gives 0, and zero, being Fib[0], gives 1.
            if (Common.nList[zI].C < 0) {
                Calc.SetToN(MultiFD.fZero, zI);
                return;
            }
            if (Common.nList[zI] == MultiFD.fZero) {
                Calc.SetToN(MultiFD.fOne, zI);
                return;
            }
            // Save1 measures |n| in words; fMC is capped at 2·Save1 + 1 + fGuard so that 1/|n|
            // still registers next to G·|n|, which takes about twice the words of n.
            int Save1 = Common.nList[zI].N + (int)Common.nList[zI].C;
            bool Save2 = MultiFD.expanded;
            int SaveMC = Calc.fMC;
            int SaveMMax = MultiID.mMax;
            Expand();
            ExpandMore(Save1 + 1);
            int i = 2 * Save1 + 1 + MultiFD.fGuard;
            if (Calc.fMC > i) {
                Calc.fMC = i;
            }
            MultiF x = new MultiF(Calc.fMC);
            MultiFD.SqRootF(MultiFD.fFive, x);
            MultiFD.RAddF(MultiFD.fOne, x);
            MultiFD.RDivF(MultiFD.fTwo, x);
            MultiF iS = new MultiF(Calc.fMC);
            MultiF iT = new MultiF(Calc.fMC);
            MultiF iU = new MultiF(Calc.fMC);
            MultiF iV = new MultiF(1);
            // The sign is cleared for the test and kept in SaveS for the negative-value check
            // below.
            bool SaveS = Common.nList[zI].S;
            Common.nList[zI].S = false;
            x *= Common.nList[zI];
            iS &= MultiFD.fOne / Common.nList[zI];
            iT &= x - iS;
            // If the lower end G·|n| - 1/|n| is itself integral, the interval holds an integer.
            if (iT.C >= 0) {
                MultiFD.SetToF(MultiFD.fOne, iV);
            }
            else {
                // Otherwise an integer lies inside only when the integer parts of the two ends
                // differ, e.g. n = 8: 12.944 ± 0.125 gives 12 and 13, a Fibonacci number; n = 7:
                // 11.326 ± 0.143 gives 11 and 11, not one.
                iU &= x + iS;
                MultiFD.RIntF(iT);
                MultiFD.RIntF(iU);
                if (iT == iU) {
                    MultiFD.SetToF(MultiFD.fZero, iV);
                }
                else {
                    MultiFD.SetToF(MultiFD.fOne, iV);
                }
            }
            MultiFD.expanded = Save2;
            Calc.fMC = SaveMC;
            MultiID.mMax = SaveMMax;
            // A negative value can only be Fib[-k] with k even, by Fib[-k] = (-1)^(k+1)·Fib[k], so
            // an integral odd value left in zI by RAFibN turns the answer to 0.
            if (SaveS && iV == MultiFD.fOne) { //Iff Fib(n) is odd then Arc(Fib(n)) is odd else even
                RAFibN(zI);
                if (Common.nList[zI].C == 0 && (Common.nList[zI].V[0] & 1) == 1) {
                    iV &= MultiFD.fZero;
                }
            }
            Calc.SetToN(iV, zI);
            Calc.NormN(zI);
        }
        /// <summary>
        /// Gives the same kind of answer as RIsFibN by another test: |n| is a Fibonacci number when
        /// 5n² + 4 or 5n² - 4 is a perfect square, so rounding sqrt(5n²) to k must leave 5n² - k² =
        /// ±4.
        /// </summary>
        public static void RIsFib2N(int zI) {
            // The sign is saved in aT and cleared before any check, for the negative-value test at
            // the end.
            bool aT = Common.nList[zI].S;
            Common.nList[zI].S = false;

            if (Common.nList[zI].C < 0) {
                Calc.SetToN(MultiFD.fZero, zI);
                return;
            }
            if (Common.nList[zI] == MultiFD.fZero) {
                Calc.SetToN(MultiFD.fOne, zI);
                return;
            }
            // 1 is handled separately because the rounding test fails for it: sqrt(5) rounds to 2
            // and 5 - 4 = 1, not 4.
            if (Common.nList[zI] == MultiFD.fOne) {
                Calc.SetToN(MultiFD.fOne, zI);
                return;
            }

            int Save1 = Common.nList[zI].N + (int)Common.nList[zI].C;
            bool Save2 = MultiFD.expanded;
            int SaveMC = Calc.fMC;
            int SaveMMax = MultiID.mMax;
            Expand();
            ExpandMore(Save1 + 1);
            // 5n² needs about twice the words of n, which the cap at 2·Save1 + 1 + fGuard provides
            // for.
            int i = 2 * Save1 + 1 + MultiFD.fGuard;
            if (Calc.fMC > i) {
                Calc.fMC = i;
            }

            MultiF aS = new MultiF(Calc.fMC);
            MultiF aU = new MultiF(Calc.fMC);
            MultiF aV = new MultiF(1);
            aV &= MultiFD.fZero;
            aS &= MultiFD.fFive * Common.nList[zI] * Common.nList[zI];
            // aU = floor(sqrt(5n²) + 1/2), then aU = 5n² - aU²: n = 2 gives 20 - 16 = 4, n = 3
            // gives 45 - 49 = -4 before the sign is dropped, and n = 4 gives 80 - 81 = -1.
            MultiFD.SqRootF(aS, aU);
            MultiFD.RAddF(MultiFD.fHalf, aU);
            MultiFD.FloorF(aU, aU);
            aU &= aS - aU * aU;
            if (MultiID.debug) {
                int dT = 0;
                MultiID.WriteT("IsFib2: Re = ", ref dT);
                MultiFD.WriteFLn(aU, ref dT);
            }
            aU.S = false;
            if (aU == MultiFD.fFour) {
                aV &= MultiFD.fOne;
            }
            MultiFD.expanded = Save2;
            Calc.fMC = SaveMC;
            MultiID.mMax = SaveMMax;
            // Same rule for negative values as in RIsFibN: an integral odd value from RAFibN
            // rejects them.
            if (aT && aV == MultiFD.fOne) { //Iff Fib(n) is odd then Arc(Fib(n)) is odd else even
                RAFibN(zI);
                if (Common.nList[zI].C == 0 && (Common.nList[zI].V[0] & 1) == 1) {
                    aV &= MultiFD.fZero;
                }
            }
            Calc.SetToN(aV, zI);
            Calc.NormN(zI);
        }
        /// <summary>
        /// Condensed sum A_j of the sum over k &gt;= 0 of 2^k·x^t/(a + t)^s with t = 2^k(j + 1) -
        /// 1; x1 runs 1, 2, 4, ..., so for j = 0 the terms are at t = 0, 1, 3, 7, ...
        /// </summary>
        static int Aj(double x, double s, double a, int j, double acc, out double result, string name) {
            double P, W, t;
            double result1 = 0;
            double x1 = 0.5;
            double x2 = j + 1;
            int iResult = 0;

            int it = 0;

            while (true) {
                x1 *= 2;
                t = x1 * x2 - 1;
                // Return code 4 once the doubling overflows to infinity; result then holds the
                // partial sum so far.
                if (x1 == double.PositiveInfinity || t == double.PositiveInfinity) {
                    iResult = 4;
                    break;
                }
                W = Math.Pow(x, t);
                P = x1 * W / Math.Pow(a + t, s);
                result1 += P;
                // Stops when the sum falls to machmin or the latest term, relative to the sum,
                // drops below 1% of acc.
                if (Math.Abs(result1) <= machmin || Math.Abs(P / result1) < 0.01 * acc) {
                    break;
                }
                it++;
            }
            result = result1;
            return iResult;
        }
        /// <summary>
        /// Double-precision Lerch Phi(x, s, a) for x &lt;= 1; returns 0 with the value in result
        /// and the pass count in iter, or one of the codes 1 to 7 named in Lerch1, with result set
        /// to 1 on the early rejections.
        /// </summary>
        public static int LerchPhi(double x, double s, double a, double acc, out double result, bool T, out int iter) {
            const int iterMax = 3000;

            int m = 0;
            int i, j, k, iresult;
            int mmin = 0;

            double S, H = 0, Za, Zb, Zbnew = double.MaxValue;
            double result1, loferr1, hierr1, relerr, p, q1;
            double B2n = 0;
            double err1 = double.MaxValue;
            double Zmin = double.MaxValue;

            var v = a;

            S = s;
            // Code 1 for x > 1, code 2 for a non-positive integer a, tested within a relative
            // tolerance of macheps.
            if (1 < x) {
                result = 1;
                iter = 0;
                return 1;
            }

            if (Math.Abs(Math.Floor(a) - a) <= macheps * Math.Abs(a) && (a <= 0)) {
                result = 1;
                iter = 0;
                return 2;
            }

            string name = "Lerch1";
            if (T) {
                name = "LerchT1";
            }

            // For a < 0 the first m = -floor(a) terms are summed directly into H and v = a + m
            // becomes positive, e.g. a = -2.5 gives m = 3, the bases -2.5, -1.5 and -0.5, and v =
            // 0.5; the tail is scaled by x^m at the end.
            if (a < 0 && Math.Abs(x) > machmin) {
                // With T the signed base a + i is raised to s, which needs integral s (code 3);
                // without T its absolute value is raised.
                if (T) {
                    if (Math.Abs(Math.Floor(S) - S) > macheps * Math.Abs(S)) {
                        result = 1;
                        iter = 0;
                        return 3;   //Pow() is not defined for a < 0 and s not integer
                    }

                    m = -(int)Math.Floor(a);
                    v += m;
                    H = 0;
                    for (i = 0; i < m; i++) {
                        H += Math.Pow(x, i) / Math.Pow(a + i, s);
                    }
                }
                else {
                    m = -(int)Math.Floor(a);
                    v += m;
                    H = 0;
                    for (i = 0; i < m; i++) {
                        H += Math.Pow(x, i) / Math.Pow(Math.Abs(a + i), s);
                    }
                }
            }

            // For x near zero only the first term 1/a^s counts; with T and a < 0 its sign follows
            // the parity of s, e.g. s = 3 gives -1/|a|^3.
            if (Math.Abs(x) <= machmin) {
                if (T) {
                    if (a < 0) {
                        if (Math.Abs(Math.Floor(S) - S) > macheps * Math.Abs(S)) {
                            result = 1;
                            iter = 0;
                            return 3;   //Pow() is not defined for a < 0 and s not integer
                        }
                        int r;
                        if ((int)S % 2 == 0) {
                            r = 1;
                        }
                        else {
                            r = -1;
                        }
                        result = r * (1 / Math.Pow(Math.Abs(a), s));
                    }
                    else {
                        result = (1 / Math.Pow(a, s));
                        iter = 1;
                        return 0;
                    }
                }
                else {
                    if (Math.Abs(x) <= machmin) {
                        result = (1 / Math.Pow(Math.Abs(a), s));
                        iter = 1;
                        return 0;
                    }
                }
            }
            result1 = Zb = loferr1 = hierr1 = 0;
            // The first term is the plain 1/v^s for x <= 0.5, otherwise the condensed sum A_0 from
            // Aj, whose non-zero code is returned at once.
            if (x <= 0.5) {
                B2n = 1 / Math.Pow(v, S);
            }
            else {
                iresult = Aj(x, S, v, 0, acc, out B2n, name);
                if (iresult != 0) { //Overflow 
                    result = 1;
                    iter = 0;
                    return iresult;
                }
            }
            // wksp1 and wksp2 hold the numerator and denominator columns of the sequence
            // transformation; for x > 0.5, wksp3 keeps the signed terms so that even-index terms
            // can be rebuilt from them.
            double[] wksp1 = new double[iterMax];
            double[] wksp2 = new double[iterMax];
            double[] wksp3;
            if (x > 0.5) {
                wksp3 = new double[iterMax];
            }
            else {
                wksp3 = new double[0];
            }
            iresult = 0;

            // sign alternates +1, -1, ... with i, giving the alternating series of condensed sums
            // for x > 0.5.
            var sign = -1;
            i = 0;
            while (true) {
                sign = -sign;
                result1 += B2n;
                if (x <= 0.5) {
                    // Ratio of consecutive plain terms: term(i+1) = x·((v+i)/(v+i+1))^s·term(i).
                    B2n = x * Math.Pow((v + i) / (1 + v + i), S) * B2n;
                }
                else {
                    wksp3[i] = sign * B2n;
                    if (i % 2 == 0) {
                        // Even i uses A_(2m+1) = (A_m - x^m/(v+m)^s)/2 with m = i/2 taken from
                        // wksp3, since A_m is its own first term plus twice A_(2m+1); only odd i
                        // call Aj.
                        B2n = (-sign) * 0.5 * (wksp3[i / 2] - Math.Pow(x, (i / 2)) / Math.Pow(v + i / 2, s));
                    }
                    else {
                        iresult = Aj(x, S, v, 1 + i, acc, out B2n, name);
                        if (iresult != 0) {
                            break;
                        }
                        B2n = (-sign) * B2n;
                    }
                }
                // For |x| <= 0.5 the estimate is the partial sum itself, and hierr1 bounds the
                // rest by twice the size of the next term.
                if (Math.Abs(x) <= 0.5) {
                    loferr1 = result1;
                    hierr1 = 2 * Math.Pow(Math.Abs(x), (i + 1)) / Math.Pow(v + i + 1, S);
                }
                else {
                    // Code 5 when the term is too small to invert into the weight p = 1/term.
                    if (Math.Abs(B2n) <= machmin) {
                        iresult = 5;
                        break;
                    }
                    p = 1 / B2n;
                    wksp1[i] = result1 * p;
                    wksp2[i] = p;
                    // Backward recurrence over the two columns with weights q1 =
                    // i(i-1)/((i+j-1)(i+j-2)); the estimate is the ratio of their first entries.
                    if (i > 0) {
                        wksp1[i - 1] = wksp1[i] - wksp1[i - 1];
                        wksp2[i - 1] = wksp2[i] - wksp2[i - 1];
                    }
                    k = 1 + i - 1;
                    double C4 = k * (k - 1);
                    for (j = 2; j <= i; j++) {
                        q1 = C4 / (1 + i + j - 2) / (1 + i + j - 3);
                        wksp1[i - j] = wksp1[i - j + 1] - q1 * wksp1[i - j];
                        wksp2[i - j] = wksp2[i - j + 1] - q1 * wksp2[i - j];
                    }
                    // Code 7 when the denominator column reaches infinity; Lerch1 then retries
                    // with lower accuracy.
                    if (wksp2[0] == Double.PositiveInfinity || wksp2[0] == Double.NegativeInfinity) {
                        iresult = 7;
                        break;
                    }
                    loferr1 = wksp1[0] / wksp2[0];
                }
                // relerr is the change between successive estimates; while it shrinks and x > 0.5,
                // the ratio Za of successive changes gives the error estimate 2·relerr/(Za(1 -
                // Za)), e.g. Za = 0.1 and relerr = 1e-10 give about 2.2e-9, and the loop stops
                // once that, relative to the estimate, is below acc.
                relerr = Math.Abs(loferr1 - Zb);
                if ((i > 0) && (relerr < err1)) {
                    if (Math.Abs(x) > 0.5) {
                        Za = relerr / err1;
                        hierr1 = 2.0 / Za / (1.0 - Za) * relerr;
                    }
                    var d = Math.Abs(hierr1 / loferr1);
                    if (d < acc) {
                        break;
                    }
                }
                // An estimate that does not change at all ends the loop at once.
                if (relerr <= 0) {
                    break;
                }
                // Tracks the smallest change and its estimate; after iterMax - 1 passes, or 99
                // passes without a new minimum, code 6 returns that best estimate and prints its
                // relative error.
                if (relerr < Zmin) {
                    mmin = i + 1;
                    Zmin = relerr;
                    Zbnew = loferr1;
                }
                if ((i > (iterMax - 2)) || (i >= (mmin + 99))) {
                    iresult = 6;
                    MultiID.WriteLn($"{name}: No convergence within the maximum number of iterations = {iterMax}");
                    MultiID.WriteLn($"{name}: Results at iteration {mmin} had a relative error approximately =");
                    MultiID.WriteLn((Zmin / Zbnew).ToString());
                    loferr1 = Zbnew;
                    break;
                }
                Zb = loferr1;
                err1 = relerr;
                i++;
            }
            // Rejoins the directly summed head: Phi = H + x^m·Phi(x, s, v).
            if (a < 0) {
                result = H + loferr1 * Math.Pow(x, m);
            }
            else {
                result = loferr1;
            }
            iter = i + 1;
            return iresult;
        }
        /// <summary>
        /// Double-precision front end for LerchPhi: converts x, s and a to doubles, handles
        /// integral a &lt;= 0 without T, retries on code 7, and stores the 16-digit result in zI
        /// before reporting any error code.
        /// </summary>
        public static void Lerch1(MultiF x, MultiF s, MultiF a, bool T, int zI) {
            double dX, dS, dA, acc, dR;
            double H = 0;
            int Result;
            const int Normal = 0;
            const int NotsmallArgument = 1;
            const int BadIntTArg = 2;
            const int BadPowArg = 3;
            const int Overflow = 4;
            const int Underflow = 5;
            const int MaxIter = 6;
            const int InfDenominator = 7;
            int aFlag = Normal;
            int iter;
            MultiFD.GetDbA(out dX, x);
            MultiFD.GetDbA(out dS, s);
            MultiFD.GetDbA(out dA, a);
            acc = 1e-16;

            bool relax = false;
            string name = "LerchT1";
            if (T == false) {
                name = "Lerch1";
                // Without T a non-positive integer a = -H is computed through Phi(x, s, 1), and
                // the head is added afterwards.
                if (Math.Abs(Math.Floor(dA) - dA) <= macheps * Math.Abs(dA) && dA <= 0) {
                    aFlag = BadIntTArg;
                    H = -dA;            //-a>0
                    dA = 1;
                }
            }
            // Each code 7 relaxes acc tenfold, from 1e-16 up to 1e-2, so there are at most fifteen
            // calls.
            do {
                Result = LerchPhi(dX, dS, dA, acc, out dR, T, out iter);
                if (Result == InfDenominator) {
                    acc *= 10;
                    relax = true;
                }
            } while (acc < 0.015 && Result == InfDenominator);
            if ((T == false) && (Result == Normal) && (aFlag == BadIntTArg)) {
                MultiID.WriteLn($"{name}: Integer a <= 0, one infinite term ignored");
                // Rebuilds Phi for a = -H as x^(H+1)·Phi(x, s, 1) plus the head terms x^k/(H-k)^s
                // for k < H, leaving out k = H, e.g. H = 2: x³·Phi(x, s, 1) + 1/2^s + x.
                dR *= Math.Pow(dX, H + 1);
                for (double k = 0; k < H; k++) {
                    dR += Math.Pow(dX, k) / Math.Pow(H - k, dS);
                }
            }
            MultiF R = new MultiF(4);
            int charsRead;
            bool Save = MultiFD.expanded;
            int SaveMC = Calc.fMC, SaveMMax = MultiID.mMax;
            Expand();
            // E15 writes 16 significant digits, and the invariant culture keeps the decimal
            // separator independent of the current culture.
            MultiFD.ValueF10(dR.ToString("E15", System.Globalization.CultureInfo.InvariantCulture), out charsRead, R);
            Calc.SetToN(R, zI);
            MultiFD.expanded = Save;
            Calc.fMC = SaveMC;
            MultiID.mMax = SaveMMax;
            Calc.NormN(zI);
            // The value is stored even when Result is non-zero, so a failure leaves LerchPhi's
            // fallback result in zI next to the message.
            if (Result != Normal) {
                if (Result == NotsmallArgument) {
                    MultiID.MuWriteErr($"{name}: Cannot compute LerchPhi(x, s, a) for x > 1");
                }
                if (Result == BadIntTArg) {
                    MultiID.MuWriteErr($"{name}: LerchPhi is not defined for integer a <= 0");
                }
                if (Result == BadPowArg) {
                    MultiID.MuWriteErr($"{name}: Pow() is not defined for a < 0 and s not integer");
                }
                if (Result == Overflow) {
                    MultiID.MuWriteErr($"{name}: Overflow in Aj()");
                }
                if (Result == Underflow) {
                    MultiID.MuWriteErr($"{name}: Underflow in remainder estimate omega in LerchPhi()");
                }
                if (Result == InfDenominator) {
                    MultiID.MuWriteErr($"{name}: Denominator reached infinity");
                }

            }
            MultiID.ADiag($"{name}: Iteration = {iter}");
            if (relax) {
                MultiID.WriteLn($"{name}: Accuracy reduced to {acc}");
            }
        }
        /// <summary>
        /// Multiprecision form of the condensed sum A_j used by LerchCVZ for x &gt; 0: adds
        /// 2^k·x^t/(a + t)^s with t = 2^k(j + 1) - 1 until the sum is zero or stops changing, and
        /// returns 4 when muErr is raised while forming t.
        /// </summary>
        static int Aj(MultiF x, MultiF s, MultiF a, int j, MultiF result, string name) {
            MultiF P = new MultiF(Calc.fMC);
            MultiF x1 = new MultiF(Calc.fMC);
            MultiF x2 = new MultiF(Calc.fMC);
            MultiF t1 = new MultiF(1);
            MultiF W = new MultiF(Calc.fMC);
            MultiF result0 = new MultiF(Calc.fMC);
            MultiF result1 = new MultiF(Calc.fMC);
            MultiF x10 = new MultiF(Calc.fMC);
            MultiF x20 = new MultiF(Calc.fMC);
            x10 &= MultiFD.fHalf;
            x2 &= j + 1;
            Int32 iResult = 0;
            int it = 0;
            while (true) {
                x10 *= 2;
                x1 &= x10 * x2 - 1;
                if (MultiID.muErr) {
                    iResult = 4;
                    break;
                }
                PowNF(x, x1, x20);
                MultiFD.AddF(a, x1, result0);
                PowNF(result0, s, t1);
                P &= x10 * x20 / t1;

                // result1 keeps the previous sum, so a total that no longer changes ends the loop.
                result1 &= W;
                W += P;
                if (MultiFD.ZTestF(W) || W == result1) {
                    break;
                }
                MultiID.MuInterrupt();
                if (MultiID.statReq3) {
                    Common.SingleSpace();
                    MultiID.WriteT($"{name}: Aj Iteration = {it}");
                    MultiID.TimeDel();
                    MultiID.statReq3 = false;
                }
                // On abort or error the sum is set to zero before leaving.
                if (MultiID.muAbort || MultiID.muErr) {
                    W &= 0;
                    break;
                }
                it++;
            }
            result &= W;
            MultiFD.DoneF(x20);
            MultiFD.DoneF(x10);
            MultiFD.DoneF(result0);
            MultiFD.DoneF(result1);
            MultiFD.DoneF(W);
            MultiFD.DoneF(t1);
            MultiFD.DoneF(x2);
            MultiFD.DoneF(x1);
            MultiFD.DoneF(P);
            return iResult;
        }
        /// <summary>
        /// Plain multiprecision summation of x^n/(a+n)^s that skips terms whose base a + n is zero,
        /// until adding a term no longer changes the sum; without T the absolute value of the base
        /// is raised to s.
        /// </summary>
        public static void Lerch2(MultiF x, MultiF s, MultiF a, bool T, int zI) {
            string name = "Lerch2";
            if (T) {
                name = "LerchT2";
                // a <= 0 with C >= 0 means an integral non-positive a; s.C < 0 marks a
                // non-integral s.
                if (a <= MultiFD.fZero && a.C >= 0) {
                    Calc.ClearN(zI);
                    MultiID.MuWriteErr($"{name}: LerchPhi is not defined for integer a <= 0");
                    return;
                }
                if (a.S && s.C < 0) {
                    Calc.ClearN(zI);
                    MultiID.MuWriteErr($"{name}: Pow() is not defined for a < 0 and s not integer");
                    return;
                }
            }
            if (x > MultiFD.fOne || x < MultiFD.fMOne) {
                Calc.ClearN(zI);
                MultiID.MuWriteErr($"{name}: Cannot compute LerchPhi(x, s, a) for |x| > 1");
                return;
            }
            // pFlag lets s = 2 square the base directly instead of calling PowNF.
            bool pFlag = s == MultiFD.fTwo;
            // The case s = 2, a = 1 with x a single word equal to 1 is passed to Lerch instead.
            if (pFlag && a == MultiFD.fOne && x.N == 1 && x.V[0] == 1) {
                Lerch(x, s, a, T, zI);
                return;
            }
            if (!T && a <= MultiFD.fZero && a.C >= 0) {
                MultiID.WriteLn($"{name}: Integer a <= 0, one infinite term ignored");
            }
            bool Save = MultiFD.expanded;
            int SaveMC = Calc.fMC, SaveMMax = MultiID.mMax;
            Expand();
            MultiF z1 = new MultiF(Calc.fMC);
            MultiF z2 = new MultiF(Calc.fMC);
            MultiF p = new MultiF(Calc.fMC);
            MultiF f = new MultiF(Calc.fMC);
            MultiF result0 = new MultiF(Calc.fMC);
            MultiF result1 = new MultiF(Calc.fMC);
            result0 &= MultiFD.fOne;
            z1 &= a;
            result1 &= MultiFD.fZero;
            int it = 0;
            while (true) {
                // A zero base is the infinite term and is skipped, but the power of x still
                // advances below.
                if (z1 != MultiFD.fZero) {
                    MultiID.MuInterrupt();
                    if (MultiID.statReq3) {
                        Common.SingleSpace();
                        MultiID.WriteT($"{name}: Iteration = {it}");
                        MultiID.TimeDel();
                        MultiID.statReq3 = false;
                    }
                    if (MultiID.muAbort || MultiID.muErr) {
                        // On abort or error zI is cleared and the loop left; the precision is
                        // still restored after the loop.
                        Calc.ClearN(zI);
                        break;
                    }
                    bool SaveS = z1.S;
                    if (!T) {
                        z1.S = false;
                    }
                    if (pFlag) {
                        z2 &= z1 * z1;
                    }
                    else {
                        PowNF(z1, s, z2);
                    }
                    z1.S = SaveS;
                    // f = x^n/(a+n)^s; z2 is reused to hold the previous sum for the stop test.
                    f &= result0 / z2;
                    z2 &= result1;
                    result1 += f;
                    if (z2 == result1) {
                        Calc.SetToN(result1, zI);
                        break;
                    }
                }
                result0 *= x;
                z1 += MultiFD.fOne;
                it++;
            }
            MultiID.ADiag($"{name}: Iteration = {it}");
            MultiFD.expanded = Save;
            Calc.fMC = SaveMC;
            MultiID.mMax = SaveMMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// Gamma for real x: integral x up to a limit goes to FacN as (x-1)!; any other x uses
        /// Stirling's series with Bernoulli numbers on x shifted upwards, and x &lt; -5 is
        /// reflected first.
        /// </summary>
        public static void GamNF(MultiF x, int zI) {
            // x.C >= 0 with the sign set is a negative integer; those and zero are poles.
            if ((x.C >= 0 && x.S) || MultiFD.ZTestF(x)) {
                MultiID.MuWriteErr("Cannot take gamma of integer <= zero");
                Calc.ClearN(zI);
                return;
            }
            MultiF t1 = new MultiF(4);
            if (x.C >= 0) { //For x >= 0 usually compute Fac(x-1) but Might Expand first
                int SaveMC = Calc.fMC;
                // FacFMC and LimFac set fMC and limFac for the factorial route; fMC goes back to
                // SaveMC on both branches.
                Calc.fMC = FacFMC(x, false);
                LimFac(Calc.fMC);
                t1 &= limFac + 1;
                // Within limFac + 1, Gamma(x) = (x-1)!, e.g. x = 5 gives FacN(4) = 24.
                if (x <= t1) {
                    MultiF tX1 = new MultiF(x.N);
                    tX1 &= x - MultiFD.fOne;
                    FacN(tX1, zI, false, 0);
                    MultiFD.DoneF(t1);
                    MultiFD.DoneF(tX1);
                    Calc.fMC = SaveMC;
                    return;
                }
                Calc.fMC = SaveMC;
            }
            MultiF tX2 = new MultiF(4);
            int charsRead;
            MultiFD.ValueF10("+4.05997,83000,01705,88908,81E+18", out charsRead, t1);
            MultiFD.ValueF10("-4.05997,83000,01705,88908,81E+18", out charsRead, tX2);
            // Bounds on x in both directions; outside them zI is cleared.
            if (x > t1 || x < tX2) {
                MultiID.MuWriteErr("Number too large for gamma function");
                Calc.ClearN(zI);
                MultiFD.DoneF(tX2);
                MultiFD.DoneF(t1);
                return;
            }
            t1 &= -5;
            // Below -5 the reflection Gamma(x) = pi/(sin(pi x)·Gamma(1-x)) is used, so the series
            // works on 1 - x.
            bool reflect = x < t1;
            MultiFD.DoneF(tX2);
            MultiFD.DoneF(t1);
            MultiF t2 = new MultiF(Calc.fMC);
            MultiF T = new MultiF(Calc.fMC);
            if (reflect) {
                t2 &= MultiFD.fOne - x;  //Compute Z(1-x),ret Pi/[sinPix Z(x)]
            }
            else {
                t2 &= x;
            }
            // The shift target max1 and the Bernoulli limit max both grow with the working digits
            // fMC·muDMax.
            double digits = Calc.fMC * MultiID.muDMax;
            int max1 = (int)(Math.Pow(digits, 1.5) / 13.0) + 1;
            int max = (int)(digits * 0.6) + 20;
            // index is 0 when t2 already exceeds max1, otherwise the integer Get1F takes from max1
            // - t2; T = t2 + index, e.g. t2 = 3.5 and max1 = 10 give T = 9.5 with index 6.
            T &= t2;
            T -= max1;
            MultiFD.ChSF(T);
            int index;
            if (T.S) {
                index = 0;
            }
            else {
                MultiFD.Get1F(out index, T);
            }
            T &= t2 + index;
            MultiFD.DoneF(t2);
            MultiF z2 = new MultiF(Calc.fMC);
            // z2 starts as (T - 1/2)·ln T - T + ln sqrt(2 pi), the leading part of ln Gamma(T).
            z2 &= T;
            z2 -= MultiFD.fHalf;
            int t3;
            Common.InitNAdd(1, "GamNF-tI", out t3);
            Calc.SetToN(T, t3);
            RLnN(t3);
            MultiFD.MulF(z2, Common.nList[t3], z2);
            z2 -= T;
            int piPtr = GetPiPtr();
            MulN(MultiFD.fTwo, Common.nList[piPtr], t3);
            RLnN(t3);
            MulN(MultiFD.fHalf, Common.nList[t3], t3); //z2= (z-1/2)Log[z] - z+log sqrt(2pi)
            z2 += Common.nList[t3];
            // b0 = 2k and B1 = 2k - 1, starting at k = 1; x1 = T^(2k-1) is multiplied by x2 = T²
            // each pass.
            MultiF b0 = new MultiF(1);
            b0.V[0] = 2;
            MultiF B1 = new MultiF(1);
            B1.V[0] = 1;
            MultiF x1 = new MultiF(Calc.fMC);
            x1 &= T;
            MultiF x2 = new MultiF(Calc.fMC);
            MultiFD.MulF(T, T, x2);
            max = System.Math.Min(max, Calc.limBern);
            Common.GenBernI(max);
            MultiF z0 = new MultiF(Calc.fMC);
            MultiF z1 = new MultiF(Calc.fMC);
            bool done = false;
            do {
                MultiID.MuInterrupt();
                // Each pass adds B(2k)/(2k(2k-1)·T^(2k-1)) to z2 and stops once the addition
                // leaves z2 unchanged; the first term is (1/6)/(2·1·T) = 1/(12T).
                Calc.Bern(b0, t3);
                MultiFD.MulF(b0, B1, z0);
                MultiFD.MulF(x1, z0, z0);
                MultiFD.DivF(Common.nList[t3], z0, z0);
                MultiFD.AddF(z2, z0, z1);
                MultiFD.SubF(z1, z2, z0);
                if (MultiFD.ZTestF(z0)) {
                    done = true;
                    continue;
                }
                MultiFD.SetToF(z1, z2);
                MultiFD.MulF(x1, x2, x1);
                MultiFD.AddF(b0, MultiFD.fTwo, b0);
                MultiFD.AddF(B1, MultiFD.fTwo, B1);
            } while (!done && !MultiID.muAbort && !MultiID.muErr);
            if (MultiID.diagOn) {
                MultiFD.Get1F(out max1, b0);
                MultiID.WriteLn($"Used Bernoulli number B({max1})");
            }
            // Gamma(T) = exp(z2); dividing by (T-1)(T-2)...(T-index) undoes the shift back to
            // Gamma(t2).
            ExpN(z2, t3);
            z0 &= MultiFD.fOne;
            for (max = 0; max < index; max++) {
                MultiFD.Add1F(T, -1, T);
                MultiFD.MulF(z0, T, z0);
                MultiID.MuInterrupt();
                if (MultiID.muAbort || MultiID.muErr) {
                    Calc.ClearN(t3);
                    z0 &= MultiFD.fOne;
                    break;
                }
            }
            MultiFD.DoneF(z1);
            DivN(Common.nList[t3], z0, t3);
            MultiFD.DoneF(z0);
            MultiFD.DoneF(x2);
            MultiFD.DoneF(x1);
            MultiFD.DoneF(B1);
            MultiFD.DoneF(b0);
            // The residue r of x mod 2 settles sin(pi x): r = 1.5 means sin = -1, so only the sign
            // flips; r = 0.5 means sin = 1; otherwise sin is taken in degree mode at 180·r, which
            // avoids multiplying by pi.
            if (reflect) {
                int t2t;
                Common.InitNAdd(1, "GamNF-t2I", out t2t);
                ModN(x, MultiFD.fTwo, t2t);
                if (Common.nList[t2t] == MultiFD.f1P5) {
                    MultiFD.ChSF(Common.nList[t3]);
                }
                else if (Common.nList[t2t] == MultiFD.fHalf) {
                    ;
                }
                else {
                    bool Save = Calc.degMode;
                    Calc.degMode = true;
                    RMul1N(180, t2t);
                    RSinN(t2t);
                    RMulN(Common.nList[t2t], t3);     //Compute sinPix first = [sinPix/Pi]*Pi
                    Calc.degMode = Save;
                }
                // Final reflection step pi/(sin(pi x)·Gamma(1-x)), with pi taken from
                // nList[piPtr].
                DivN(Common.nList[piPtr], Common.nList[t3], t3);
                Common.LDelete(t2t);
            }
            Calc.SetToN(Common.nList[t3], zI);
            Calc.NormN(zI);
            Common.LDelete(t3);
            MultiFD.DoneF(z2);
            MultiFD.DoneF(T);
        }
        /// <summary>
        /// Lerch's transcendent Phi(x, s, a) = sum over n >= 0 of x^n/(a+n)^s, with |a+n|^s when T
        /// is false, for |x| &lt;= 1, at the caller's precision plus only the guard words. For a
        /// &lt;= 0 the first terms are summed directly and the rest is x^m Phi(x, s, v) with v =
        /// a+m > 0. That tail is taken by Euler-Maclaurin summation for x = 1 (Hurwitz zeta), by
        /// the Cohen-Villegas-Zagier acceleration of the alternating series for x &lt; -1/2, or of
        /// the alternating series of the Aj sums (condensation) for x > 1/2, when s > 0; otherwise
        /// by plain summation.
        /// </summary>
        public static void Lerch(MultiF x, MultiF s, MultiF a, bool T, int zI) {
            string name = "Lerch";
            if (T) {
                name = "LerchT";
                // a.C >= 0 means a is integral.
                if (a <= MultiFD.fZero && a.C >= 0) {
                    Calc.ClearN(zI);
                    MultiID.MuWriteErr($"{name}: LerchPhi is not defined for integer a <= 0");
                    return;
                }
                if (a.S && s.C < 0) {
                    Calc.ClearN(zI);
                    MultiID.MuWriteErr($"{name}: Pow() is not defined for a < 0 and s not integer");
                    return;
                }
            }
            if (x > MultiFD.fOne || x < MultiFD.fMOne) {
                Calc.ClearN(zI);
                MultiID.MuWriteErr($"{name}: Cannot compute LerchPhi(x, s, a) for |x| > 1");
                return;
            }
            // The series diverges at x = 1 for s <= 1 and at x = -1 for s <= 0.
            if ((x == MultiFD.fOne && s <= MultiFD.fOne) || (x == MultiFD.fMOne && s <= MultiFD.fZero)) {
                Calc.ClearN(zI);
                MultiID.MuWriteErr($"{name}: The series for LerchPhi(x, s, a) diverges for x = 1, s <= 1 and for x = -1, s <= 0");
                return;
            }
            // aZero marks an integral a <= 0 without T, whose one infinite term, the one with base
            // zero, is left out.
            bool aZero = !T && a <= MultiFD.fZero && a.C >= 0;
            if (aZero) {
                MultiID.WriteLn($"{name}: Integer a <= 0, one infinite term ignored");
            }
            bool Save = MultiFD.expanded;
            int SaveMC = Calc.fMC, SaveMMax = MultiID.mMax;
            Expand();
            // h collects the directly summed head, and xp the power x^m used to rejoin the tail.
            MultiF xx = new MultiF(Calc.fMC), ss = new MultiF(Calc.fMC), v = new MultiF(Calc.fMC);
            MultiF h = new MultiF(Calc.fMC), xp = new MultiF(Calc.fMC), t = new MultiF(Calc.fMC);
            MultiF b = new MultiF(Calc.fMC);
            xx &= x; ss &= s; v &= a;
            xp &= 1;
            bool ok = true;
            // s odd: a negative base gives a negative power (T only).
            bool sOdd = s.C == 0 && (s.V[0] & 1) == 1;
            if (v <= MultiFD.fZero) {
                // m = -floor(a) leading terms, one more for integral a so that v = 1.
                double fl;
                int m = 0;
                MultiFD.FloorF(v, t);
                MultiFD.GetDbF(out fl, t);
                // Heads longer than 1e8 terms are refused.
                if (-fl > 1e8) {
                    MultiID.MuWriteErr($"{name}: a is too large a negative number");
                    ok = false;
                } else {
                    // e.g. a = -2.5 gives m = 3 and leaves v = 0.5; a = -2 with aZero gives m = 3,
                    // the base-zero term is skipped and v = 1.
                    m = aZero ? 1 - (int)fl : -(int)fl;
                }
                for (int i = 0; i < m && ok; i++) {
                    // Head term x^i/|v|^s; a zero base is skipped while xp and v still advance.
                    if (!MultiFD.ZTestF(v)) {
                        b &= v;
                        b.S = false;
                        PowNF(b, ss, t);
                        t &= xp / t;
                        if (T && v.S && sOdd) MultiFD.ChSF(t);
                        h += t;
                    }
                    xp *= xx;
                    v += MultiFD.fOne;
                    ok = LerchGoOn(name, i);
                }
            }
            if (ok) {
                // x = 1 reaches HurwitzEM only with s > 1 because of the divergence check above,
                // which its division by s - 1 relies on.
                if (xx == MultiFD.fOne) {
                    ok = HurwitzEM(ss, v, t, name);
                } else if (ss > MultiFD.fZero && (xx < MultiFD.fMHalf || xx > MultiFD.fHalf)) {
                    ok = LerchCVZ(xx, ss, v, t, name);
                } else {
                    ok = LerchSum(xx, ss, v, t, name);
                }
            }
            if (ok) {
                // Phi(x, s, a) = head + x^m·tail.
                t &= h + xp * t;
            }
            // The settings are restored on both outcomes, before zI is cleared or set.
            MultiFD.expanded = Save;
            Calc.fMC = SaveMC;
            MultiID.mMax = SaveMMax;
            if (!ok) {
                Calc.ClearN(zI);
                return;
            }
            Calc.SetToN(t, zI);
            Calc.NormN(zI);
        }

        // Interrupt, abort and status check for the Lerch loops; false to stop.
        static bool LerchGoOn(string name, int it) {
            MultiID.MuInterrupt();
            if (MultiID.statReq3) {
                Common.SingleSpace();
                MultiID.WriteT($"{name}: Iteration = {it}");
                MultiID.TimeDel();
                // statReq3 is reset so that each status request prints a single line.
                MultiID.statReq3 = false;
            }
            return !(MultiID.muAbort || MultiID.muErr);
        }

        // z = sum over n >= 0 of x^n/(v+n)^s, v > 0, summed until the terms, once they are
        // falling, no longer change the sum.
        static bool LerchSum(MultiF x, MultiF s, MultiF v, MultiF z, string name) {
            MultiF sum = new MultiF(Calc.fMC), old = new MultiF(Calc.fMC), xp = new MultiF(Calc.fMC);
            MultiF w = new MultiF(Calc.fMC), t = new MultiF(Calc.fMC), tOld = new MultiF(Calc.fMC);
            xp &= 1; w &= v;
            for (int n = 0; ; n++) {
                // Term x^n/(v+n)^s; v > 0 keeps every base positive.
                PowNF(w, s, t);
                t &= xp / t;
                old &= sum;
                sum += t;
                // tOld keeps only the size of the term, so alternating terms are compared by
                // magnitude.
                t.S = false;
                // Both conditions are needed because with s < 0 the terms can grow at first, and a
                // tiny early term must not end the sum.
                if (n > 0 && t <= tOld && sum == old) break;
                tOld &= t;
                xp *= x;
                w += MultiFD.fOne;
                if (!LerchGoOn(name, n)) return false;
            }
            z &= sum;
            return true;
        }

        // Cohen-Villegas-Zagier acceleration of sum over k >= 0 of (-1)^k c_k, with c_k =
        // |x|^k/(v+k)^s for x &lt; 0, or the condensed sums c_k = Aj(x, s, v, k) for x > 0; both are
        // moment sequences for s > 0, v > 0, so n terms give about 5.8^-n relative error.
        static bool LerchCVZ(MultiF x, MultiF s, MultiF v, MultiF z, string name) {
            // n grows with the working digits fMC·muDMax, plus three.
            int n = (int)(1.31 * Calc.fMC * MultiID.muDMax) + 3;
            MultiF d = new MultiF(Calc.fMC), b = new MultiF(Calc.fMC), c = new MultiF(Calc.fMC);
            MultiF sum = new MultiF(Calc.fMC), t = new MultiF(Calc.fMC), w = new MultiF(Calc.fMC);
            MultiF ax = new MultiF(Calc.fMC), xp = new MultiF(Calc.fMC);
            bool cond = x > MultiFD.fZero;
            // d = ((3+sqrt 8)^n + (3+sqrt 8)^-n)/2
            t &= 8;
            MultiFD.SqRootF(t, w);
            w += 3;
            t &= n;
            PowNF(w, t, d);
            d &= (d + MultiFD.fOne / d) / 2;
            // b and c start at -1 and -d; each pass sets c = b - c and weights the k-th term by
            // it, then multiplies b by (k+n)(k-n)/((k+1/2)(k+1)), e.g. k = 0 gives c = d - 1 and
            // then b = 2n².
            b &= -1;
            c &= -d;
            ax &= x; ax.S = false;
            xp &= 1; w &= v;
            for (int k = 0; k < n; k++) {
                // For x > 0 the k-th term is A_k from Aj; for x < 0 it is |x|^k/(v+k)^s, and the
                // alternating sign comes from the weights.
                if (cond) {
                    if (Aj(x, s, v, k, t, name) != 0) {
                        MultiID.MuWriteErr($"{name}: Overflow in Aj()");
                        return false;
                    }
                } else {
                    PowNF(w, s, t);
                    t &= xp / t;
                    xp *= ax;
                    w += MultiFD.fOne;
                }
                c &= b - c;
                sum += c * t;
                MultiFD.RMul1F(k + n, b);
                MultiFD.RMul1F(k - n, b);
                MultiFD.RMul1F(2, b);
                MultiFD.RDiv1F(2 * k + 1, b);
                MultiFD.RDiv1F(k + 1, b);
                if (!LerchGoOn(name, k)) return false;
            }
            // The weighted sum divided by d gives the value of the series.
            z &= sum / d;
            return true;
        }

        // z = zeta(s, v) = sum over n >= 0 of 1/(v+n)^s, s > 1, v > 0: N plain terms, then
        // Euler-Maclaurin at M = v+N: M^(1-s)/(s-1) + M^-s/2 + sum over k of B(2k)/(2k)!
        // (s)_(2k-1) M^(1-s-2k). B(2k)/(2k)! = c_k/4^k with c_0 = 1 and
        // c_k = 1/(2k)! - sum over j < k of c_j/(2(k-j)+1)!, from (x/2)cosh(x/2) = (x/2)coth(x/2)
        // sinh(x/2); the c_k fall like pi^-2k, and so do their rounding errors.
        static bool HurwitzEM(MultiF s, MultiF v, MultiF z, string name) {
            MultiF sum = new MultiF(Calc.fMC), old = new MultiF(Calc.fMC), w = new MultiF(Calc.fMC);
            MultiF t = new MultiF(Calc.fMC), sm1 = new MultiF(Calc.fMC), q = new MultiF(Calc.fMC);
            MultiF m2 = new MultiF(Calc.fMC), tOld = new MultiF(Calc.fMC);
            double sD;
            MultiFD.GetDbF(out sD, s);
            int n, k, j;
            // At most nMax plain terms: the working digits plus |s|, capped at 1e8, plus one.
            int nMax = (int)Math.Min(Calc.fMC * MultiID.muDMax + Math.Abs(sD), 1e8) + 1;
            sm1 &= s - 1;
            w &= v;
            for (n = 0; n < nMax; n++) {
                PowNF(w, s, t);
                t &= MultiFD.fOne / t;
                old &= sum;
                sum += t;
                // Done when the rest, about (v+n)^(1-s)/(s-1), no longer counts either.
                q &= sum + t * w / sm1;
                if (q == old) {
                    z &= sum;
                    return true;
                }
                w += MultiFD.fOne;
                if (!LerchGoOn(name, n)) return false;
            }
            // Plain terms did not converge, so Euler-Maclaurin is applied at M = w: M^(1-s)/(s-1)
            // and M^-s/2 are added, and q starts as s·M^(-s-1)/4 for the k = 1 term.
            PowNF(w, s, t);
            t &= MultiFD.fOne / t;
            sum += w * t / sm1;
            sum += t / 2;
            q &= s * t / (4 * w);
            m2 &= 4 * w * w;
            // cs holds c_0 up to c_k; invF holds 1/n!, extended on demand by invF[n] =
            // invF[n-1]/n.
            System.Collections.Generic.List<MultiF> cs = new System.Collections.Generic.List<MultiF>();
            System.Collections.Generic.List<MultiF> invF = new System.Collections.Generic.List<MultiF>();
            cs.Add(MultiFD.fOne);
            invF.Add(MultiFD.fOne);
            for (k = 1; ; k++) {
                while (invF.Count <= 2 * k + 1) invF.Add(invF[invF.Count - 1] / invF.Count);
                MultiF ck = new MultiF(Calc.fMC);
                ck &= invF[2 * k];
                // e.g. c_1 = 1/2! - 1/3! = 1/3, giving B2/2! = 1/12; c_2 = 1/4! - 1/5! - (1/3)/3!
                // = -1/45, giving -1/720 = B4/4!.
                for (j = 0; j < k; j++) ck -= cs[j] * invF[2 * (k - j) + 1];
                cs.Add(ck);
                t &= ck * q;
                old &= sum;
                sum += t;
                t.S = false;
                // The series is asymptotic: stop where it converged, or where the terms turn.
                if (sum == old || (k > 1 && t > tOld)) break;
                tOld &= t;
                // q moves from k to k + 1 by the factor (s+2k-1)(s+2k)/(4M²).
                q &= q * (s + (2 * k - 1)) * (s + 2 * k) / m2;
                if (!LerchGoOn(name, k)) return false;
            }
            z &= sum;
            return true;
        }

        /// <summary>
        /// RRInt(y, z): nList[zI] becomes a random integer between y and z, both included; either
        /// may be the larger, and a bound that is not an integer is taken inwards. The random
        /// fraction comes from the generator entry "RN", as Ran's does, and moves it on by one
        /// draw. nList[yI] is not changed.
        /// </summary>
        public static void RRIntN(int yI, int zI) {
            MultiF lo = new MultiF(Calc.fMC), hi = new MultiF(Calc.fMC), t;
            lo &= Common.nList[yI];
            hi &= Common.nList[zI];
            // The bounds are swapped so that lo <= hi; only the copies are changed.
            if (lo > hi) {
                t = lo; lo = hi; hi = t;
            }
            // lo = ceiling(lo) = -floor(-lo), hi = floor(hi)
            MultiFD.ChSF(lo);
            MultiFD.FloorF(lo, lo);
            MultiFD.ChSF(lo);
            MultiFD.FloorF(hi, hi);
            // e.g. bounds 2.3 and 2.7 become 3 and 2; the error returns with zI unchanged.
            if (lo > hi) {
                MultiID.MuWriteErr("RRInt: There is no integer between the bounds, continuing...");
                return;
            }
            bool Save = MultiFD.expanded;
            int SaveMC = Calc.fMC, SaveMMax = MultiID.mMax;
            Expand();
            MultiF range = new MultiF(Calc.fMC);
            // range counts the integers, e.g. lo = 3 and hi = 7 give 5.
            range &= hi - lo + 1;
            // The random fraction needs a few words more than the range has.
            int more = (int)Math.Min(range.N + range.C + 2 - Calc.fMC, MultiID.muNMax);
            if (more > 0) ExpandMore(more);
            int nI;
            // The generator entry RN is located in nList and advanced by one draw through RRanN.
            Common.LFindAdd("RN", out nI);
            Calc.RRanN(nI);
            MultiF r = new MultiF(Calc.fMC);
            // r = floor(u·range) + lo, e.g. u = 0.62 and range 5 give floor(3.1) = 3 and r = 6.
            MultiFD.MulF(Common.nList[nI], range, r);
            MultiFD.FloorF(r, r);
            MultiFD.RAddF(lo, r);
            // The precision is restored before r is stored into zI.
            MultiFD.expanded = Save;
            Calc.fMC = SaveMC;
            MultiID.mMax = SaveMMax;
            Calc.SetToN(r, zI);
            Calc.NormN(zI);
        }
    }
}

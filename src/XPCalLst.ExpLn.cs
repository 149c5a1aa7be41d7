/*
 * Computes multiple-precision special functions: upper and lower incomplete Gamma, integer and
 * general binomial coefficients, the Beta function, GCD and LCM, arcsine and arccosine, and e^x
 * and ln with their e^x − 1 and ln(1 + x) forms. Results go either into a MultiF argument or into
 * slot zI of the shared Common.nList, and temporary slots come from Common.InitNAdd and are
 * released by Common.LDelete. Methods that call Expand first save MultiFD.expanded, Calc.fMC and
 * MultiID.mMax and write them back afterwards. Exponentials pass from ExpLN, which splits off
 * powers of ten, to MExpLN, which halves the argument, to the SExpLN series; logarithms pass from
 * LnLN to MLnLN, which takes square roots, to the SLnLN series. Most iterative loops poll
 * MultiID.MuInterrupt, stop on an abort or error flag, and report progress through nDone, nToGo
 * and the statReq flags.
 */
namespace MyNamespace
{
    using System;

    public partial class XPCalLst
    {
        /// <summary>
        /// Writes Γ(a, x) into z as x^a·e^(−x) times a continued fraction; an abort or error sets z
        /// to zero. The loop ends only when two successive convergents agree at reduced precision
        /// or a flag stops it, so there is no iteration cap.
        /// </summary>
        public static void GamUC(MultiF a, MultiF x, MultiF z)
        { // GamUC(a, x): upper incomplete gamma function by continued fraction
            MultiF b = new MultiF(Calc.fMC);
            // d and e get a size two less than Calc.fMC, so copying a convergent into d drops its
            // lowest part, and the equality test can succeed once successive convergents agree at
            // that shorter length.
            MultiF d = new MultiF(Calc.fMC - 2);
            MultiF e = new MultiF(Calc.fMC - 2);
            MultiF f = new MultiF(Calc.fMC);
            MultiF g = new MultiF(Calc.fMC);
            MultiF h = new MultiF(Calc.fMC);
            MultiF i = new MultiF(Calc.fMC);
            MultiF j = new MultiF(Calc.fMC);
            MultiF k = new MultiF(Calc.fMC);
            MultiF m = new MultiF(Calc.fMC);
            MultiF n = new MultiF(Calc.fMC);
            MultiF o = new MultiF(Calc.fMC);
            // Start values: (f, g) and (h, i) are advanced by the same linear steps, and the
            // convergent is i/g, which starts at 1/x; j, the rescale factor, starts at 1 and m
            // counts terms from 0.
            e &= 0; f &= 1;
            g &= x; h &= 0; i &= 1; j &= 1; m &= 0;
            int p = 1;
            while (true)
            {
                // MuInterrupt is polled on every pass; a statReq2 request prints one status line
                // with the pass count p, and clearing the flag limits it to one line per request.
                MultiID.MuInterrupt();
                if (MultiID.statReq2)
                {
                    Common.SingleSpace();
                    MultiID.WriteT("GamUC: n = " + p);
                    MultiID.TimeDel();
                    MultiID.statReq2 = false;
                }
                // An abort or error ends the loop with z = 0 rather than a partial value.
                if (MultiID.muAbort || MultiID.muErr)
                {
                    z &= 0; break;
                }
                // One pass: m becomes the term number and n = m − a; f and h take n and are
                // rescaled by j, then g and i become x times the new f and h plus m·j times their
                // old values. g and i pass through identical steps, so the common factor j cancels
                // in i/g while the rescaling limits the growth of the raw sequences.
                MultiFD.AddF(m, MultiFD.fOne, m);
                MultiFD.SubF(m, a, n);
                MultiFD.MulF(f, n, f);
                MultiFD.AddF(f, g, f);
                MultiFD.MulF(f, j, f);
                MultiFD.MulF(h, n, h);
                MultiFD.AddF(h, i, h);
                MultiFD.MulF(h, j, h);
                MultiFD.MulF(m, j, k);
                MultiFD.MulF(x, f, o);
                MultiFD.MulF(k, g, g);
                MultiFD.AddF(o, g, g);
                MultiFD.MulF(x, h, o);
                MultiFD.MulF(k, i, i);
                MultiFD.AddF(o, i, i);
                // When g is zero the ratio is skipped and j keeps its previous value for the next
                // pass.
                if (!MultiFD.ZTestF(g))
                {
                    // j = 1/g serves both as the divisor for the convergent b = i/g and as the
                    // rescale factor on the next pass.
                    MultiFD.DivF(MultiFD.fOne, g, j);
                    MultiFD.MulF(i, j, b);
                    MultiFD.SetToF(b, d);
                    // Stops when the shortened convergent equals the previous one. After the first
                    // pass the convergent is (x + 1)/(x(x + 2 − a)), which equals 1/(x + (1 −
                    // a)/(1 + 1/x)), so each pass advances the fraction by two levels.
                    if (d == e)
                    {
                        // A temporary slot q first holds Ln(x) and then Exp(a·Ln(x) − x) =
                        // x^a·e^(−x), which scales the convergent; m is reused for the exponent
                        // and the slot is released before the loop exits.
                        int q; Common.InitNAdd(1, "GamUC-tI", out q);
                        LnN(x, q);
                        m &= a * (MultiF) Common.nList[q] - x;
                        ExpN(m, q);
                        MultiFD.MulF(b, Common.nList[q], z);
                        Common.LDelete(q);
                        break;
                    }
                    e &= d;
                }
                p = p + 1;
            }
            // The temporaries are released on both exit paths, convergence and abort.
            MultiFD.DoneF(o); MultiFD.DoneF(n);
            MultiFD.DoneF(m); MultiFD.DoneF(k);
            MultiFD.DoneF(j); MultiFD.DoneF(i);
            MultiFD.DoneF(h); MultiFD.DoneF(g);
            MultiFD.DoneF(f); MultiFD.DoneF(e);
            MultiFD.DoneF(d); MultiFD.DoneF(b);
        }

        /// <summary>
        /// Writes γ(a, x) into z as x^a·e^(−x)·Σ x^n/(a(a+1)…(a+n)); x = 0 gives 0 at once.
        /// Example: a = 1, x = 1 sums 1 + 1/2 + 1/6 + … = e − 1, and scaling by 1·e^(−1) gives 1 −
        /// 1/e.
        /// </summary>
        public static void GamLS(MultiF a, MultiF x, MultiF z)
        {// GamLS(a, x): lower incomplete gamma function by series
            int n;
            MultiF sum = new MultiF(Calc.fMC);
            MultiF term = new MultiF(Calc.fMC);
            MultiF den = new MultiF(Calc.fMC);
            MultiF tmp = new MultiF(Calc.fMC);
            if (MultiFD.ZTestF(x))
            {
                z &= 0; return;
            }
            // sum and term start at 1/a, and den at a; den is the last factor of the running
            // denominator product.
            den &= a;
            MultiFD.DivF(MultiFD.fOne, a, sum);
            term &= sum; n = 1;
            while (true)
            {
                MultiID.MuInterrupt();
                if (MultiID.statReq2)
                {
                    Common.SingleSpace();
                    MultiID.Write("GamLS: n = " + n);
                    MultiID.TimeDel();
                    MultiID.statReq2 = false;
                }
                if (MultiID.muAbort || MultiID.muErr)
                {
                    z &= 0; break;
                }
                // term gains the factor x/den. It is then reset to the change that sum actually
                // took, so it reads zero once a new term is lost in rounding, and that is the stop
                // test.
                den += 1;
                MultiFD.DivF(x, den, tmp);
                MultiFD.MulF(term, tmp, term);
                tmp &= sum;
                sum += term;
                term &= sum - tmp;
                if (MultiFD.ZTestF(term))
                {
                    // Scales the sum by x^a·e^(−x), computed as Exp(a·Ln(x) − x) in a temporary
                    // slot with den reused for the exponent.
                    int q; Common.InitNAdd(1, "GamLS-tI", out q);
                    LnN(x, q);
                    den &= a * (MultiF) Common.nList[q] - x;
                    ExpN(den, q);
                    MultiFD.MulF(sum, Common.nList[q], z);
                    Common.LDelete(q);
                    break;
                }
                n = n + 1;
            }
            MultiFD.DoneF(tmp); MultiFD.DoneF(den);
            MultiFD.DoneF(term); MultiFD.DoneF(sum);
        }

        /// <summary>
        /// Sets slot zI to Binomial[x, y] with y cut to its integer part k; a negative k gives 0.
        /// For integer x, a negative x is reflected with Binomial[x, k] = (−1)^k·Binomial[k − x −
        /// 1, k] and the symmetry k → n − k is applied before a product loop at expanded precision.
        /// </summary>
        public static void BinoN(MultiF x, MultiF y, int zI)
        {// Binomial[x,y], integer y>=0
            // uses BinoFMC
            MultiF b = new MultiF((int) System.Math.Min(y.N, y.N + y.C));
            MultiFD.IntF(y, b);
            if (b.S)
            {
                MultiFD.DoneF(b);
                Calc.ClearN(zI);
                return;
            }
            bool signR = false;
            bool isWhole = false;
            MultiF n = new MultiF(System.Math.Max(x.N, y.N) + 1);
            n &= x;
            // As in BetaCN, C ≥ 0 is taken to mean x is an integer; only then are the reflection,
            // the zero result and the symmetry used.
            if (n.C >= 0)
            {
                isWhole = true;
                if (n.S)
                { // Negative numbers first, which do not take much processing.
                    // Example: x = −3, y = 2 gives n = 2 + 3 − 1 = 4 and Binomial[4, 2] = 6,
                    // positive since 2 is even; y = 1 gives n = 3 and the result −3. The parity
                    // test reads only the lowest word, and only when b.C is 0.
                    n &= b - n - 1;
                    // Sign may be negative.
                    signR = b.C == 0 && (b.V[0] & 1) == 1;
                }
                // k > n gives 0. Otherwise k is replaced by n − k when that is smaller, which
                // shortens the loop: Binomial[10, 8] runs as Binomial[10, 2].
                if (b > n)
                {
                    MultiFD.DoneF(n);
                    MultiFD.DoneF(b);
                    Calc.ClearN(zI);
                    return;
                }
                if (b + b > n)
                {
                    b &= n - b;
                }
            }
            // k = 0 gives 1, carrying any sign found by the reflection.
            if (MultiFD.ZTestF(b))
            {
                Calc.SetToN(MultiFD.fOne, zI);
                Common.nList[zI].S = signR;
                MultiFD.DoneF(n);
                MultiFD.DoneF(b);
                return;
            }
            // The state is saved here, after the early returns, because only the code below calls
            // Expand and must restore the state afterwards.
            bool wasExpanded = MultiFD.expanded;
            int tempFC = Calc.fMC;
            int tempmMax = MultiID.mMax;
            Expand();
            MultiF k = new MultiF(4);
            // The step count is read as a double and cast to int, so a b above int.MaxValue is
            // refused with an error message and a zero result.
            k &= int.MaxValue;
            if (b > k)
            {
                Calc.ClearN(zI);
                MultiID.MuWriteErr("BinoN: " + "numbers too large for binomial coefficient");
                MultiFD.DoneF(k);
            } else
            {
                // f is sized by BinoFMC from n and b; p counts down from n and q counts up from 1.
                MultiF f = new MultiF(BinoFMC(n, b));
                MultiF p = new MultiF(n.N + System.Math.Abs((int) n.C));
                MultiF q = new MultiF(b.N + (int) b.C);
                p &= n;
                q &= 1;
                f &= p;
                double num;
                MultiFD.GetDbF(out num, b);
                int steps = (int) num;
                // After each pass f = f·p/q equals Binomial[n, count + 1], and multiplying before
                // dividing keeps every intermediate whole when n is whole. Example: n = 5, b = 2
                // runs one pass: p = 4, q = 2, f = 5·4/2 = 10.
                for (int count = 1; count < steps; count++)
                {
                    MultiID.MuInterrupt();
                    // An abort leaves a zero result with a positive sign.
                    if (MultiID.muAbort)
                    {
                        MultiFD.ClearF(f);
                        signR = false;
                        break;
                    }
                    MultiFD.AddF(p, MultiFD.fMOne, p);
                    MultiFD.AddF(q, MultiFD.fOne, q);
                    MultiFD.MulF(f, p, f);
                    MultiFD.DivF(f, q, f);
                    // A statReq3 request gets one report of done and remaining steps, then the
                    // flag is cleared.
                    if (MultiID.statReq3)
                    {
                        MultiID.nDone = count;
                        MultiID.nToGo = steps - count - 1;
                        MultiID.WritenDone("BinoN:");
                        MultiID.statReq3 = false;
                    }
                }
                Calc.SetToN(f, zI);
                // For non-integer x the sign is whatever the products produced; only integer x
                // takes the sign from the reflection.
                if (isWhole)
                {
                    Common.nList[zI].S = signR;
                }
                MultiFD.DoneF(q);
                MultiFD.DoneF(p);
                MultiFD.DoneF(f);
                MultiFD.DoneF(k);
            }
            MultiFD.DoneF(n);
            MultiFD.DoneF(b);
            // Restores the saved state; NormN then runs on the slot after the restore.
            MultiFD.expanded = wasExpanded;
            Calc.fMC = tempFC;
            MultiID.mMax = tempmMax;
            Calc.NormN(zI); }

        /// <summary>
        /// Sets slot zI to B(x, y) = Γ(x)Γ(y)/Γ(x + y), choosing a case by which of x, y and x + y
        /// are integers ≤ 0, where Γ has poles.
        /// </summary>
        public static void BetaCN(MultiF x, MultiF y, int zI)
        {// BetaC(x, y): complete Beta function
            bool wasExpanded = MultiFD.expanded;
            int tempFC = Calc.fMC;
            int tempmMax = MultiID.mMax;
            Expand();
            MultiF z = new MultiF(Calc.fMC);
            z &= x + y;
            bool nonPos1 = (x.C >= 0 && x.S) || MultiFD.ZTestF(x);  // x integer <= 0
            bool nonPos2 = (y.C >= 0 && y.S) || MultiFD.ZTestF(y);  // y integer <= 0
            bool nonPosSum = (z.C >= 0 && z.S) || MultiFD.ZTestF(z);  // x+y integer <= 0
            // Only x + y is at a pole: the denominator is infinite, so the result is 0.
            if (!nonPos1 && !nonPos2 && nonPosSum)
            {
                Calc.ClearN(zI);
            } else if ((nonPos1 || nonPos2) && !nonPosSum || nonPos1 && nonPos2)
            {
                // x or y is at a pole while x + y is finite, or both x and y are at poles: the
                // result is reported as infinite and the slot is cleared.
                MultiID.MuWriteErr("BetaC(x, y) error: BetaC is infinite");
                Calc.ClearN(zI);
            } else if (nonPosSum)
            {
                // Here exactly one of x and y is at a pole, and x + y is as well; the swap moves
                // that one into y and changes only the local references.
                if (nonPos1)
                { // swap x and y
                    MultiF temp = x;
                    x = y;
                    y = temp;
                }
                // The two poles are replaced by the ratio Γ(1 − x − y)/Γ(1 − y) with a sign from
                // the parities of y and x + y, giving Γ(x)·Γ(1 − x − y)/Γ(1 − y). Example: x = 1,
                // y = −2: even XOR odd gives a negative sign, and Γ(2)·Γ(1)/Γ(3) = 1/2, so the
                // result is −1/2, matching B(1, y) = 1/y.
                bool signRes = (y.C == 0 && (y.V[0] & 1) == 1) ^ (z.C == 0 && (z.V[0] & 1) == 1);
                z &= 1 - z;
                MultiF y1 = new MultiF(Calc.fMC);
                y1 &= 1 - y;
                int gamI;
                Common.InitNAdd(1, "BetaCN-t2I", out gamI);
                // One temporary slot is reused for all three Gamma values; each value is copied or
                // used before the next call overwrites it.
                GamN(z, gamI);
                z &= (MultiF) Common.nList[gamI];
                GamN(x, gamI);
                z *= (MultiF) Common.nList[gamI];
                GamN(y1, gamI);
                z.S = signRes;
                DivN(z, Common.nList[gamI], zI);
                Common.LDelete(gamI);
                MultiFD.DoneF(y1);
            } else
            {
                // General case: B(x, y) = 1/(x·Binomial[x + y − 1, y − 1]). Example: x = 2, y = 3
                // gives Binomial[4, 2] = 6 and 1/(2·6) = 1/12 = Γ(2)Γ(3)/Γ(5).
                z -= 1;
                MultiF y2 = new MultiF(Calc.fMC);
                y2 &= y - 1;
                int binoI;
                Common.InitNAdd(1, "BetaCN-tI", out binoI);
                BinoGN(z, y2, binoI);
                z &= x * (MultiF) Common.nList[binoI];
                InvN(z, zI);
                Common.LDelete(binoI);
                MultiFD.DoneF(y2);
            }
            MultiFD.DoneF(z);
            MultiFD.expanded = wasExpanded;
            Calc.fMC = tempFC;
            MultiID.mMax = tempmMax;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Sets slot zI to Binomial[x, y] for real x and y, either through the product loop of
        /// BinoN when y is an integer no larger than limFac, or as Γ(x + 1)/(Γ(x − y + 1)·Γ(y +
        /// 1)).
        /// </summary>
        public static void BinoGN(MultiF x, MultiF y, int zI)
        {// BinoGN, generalized binomial coefficient
            // Quick cases come before any allocation: y = 0 or x = y gives 1, and y = 1 gives x.
            if (MultiFD.ZTestF(y) || x == y)
            {
                Calc.SetToN(MultiFD.fOne, zI);
                return;
            }; // y==0 or x==y
            if (y == MultiFD.fOne)
            {
                Calc.SetToN(x, zI);
                return;
            }; // y==1
            bool signR = false;
            MultiF n = new MultiF(Calc.fMC);
            MultiF m = new MultiF(Calc.fMC);
            n &= x;
            m &= y;
            // For integer y only: a negative y gives 0, and a negative x is reflected as in BinoN
            // with signR holding (−1)^y; this reflection does not require x to be an integer.
            if (m.C >= 0)
            {
                if (m.S)
                {
                    MultiFD.DoneF(m);
                    MultiFD.DoneF(n);
                    Calc.ClearN(zI);
                    return;
                }; // y<0
                if (n.S)
                {
                    n &= m - n - 1;
                    signR = m.C == 0 && (m.V[0] & 1) == 1;
                    // n = m after the reflection makes the coefficient ±1. Example: x = −1, y = 3
                    // gives n = 3 + 1 − 1 = 3 = m, so the result is (−1)^3 = −1.
                    if (n == m)
                    {
                        MultiFD.DoneF(m);
                        MultiFD.DoneF(n);
                        Calc.SetToN(MultiFD.fOne, zI);
                        Common.nList[zI].S = signR;
                        return;
                    };
                }; // x<0
                // Integer n allows the zero result for m > n and the symmetry swap, as in BinoN.
                if (n.C >= 0)
                {
                    if (m > n)
                    {
                        MultiFD.DoneF(m);
                        MultiFD.DoneF(n);
                        Calc.ClearN(zI);
                        return;
                    }; // BinoGN[n,m]=0
                    if (m + m > n)
                    {
                        m &= n - m;
                    };
                };
                // limFac, set by LimFac from the size FacFMC gives for m, bounds the direct
                // product route; a larger m falls through to the Gamma route.
                int fmcFact = FacFMC(m, false);
                LimFac(fmcFact);
                MultiF t = new MultiF(4);
                t &= limFac;
                if (m <= t)
                {
                    MultiFD.DoneF(t);
                    BinoN(n, m, zI);
                    MultiFD.DoneF(m);
                    MultiFD.DoneF(n);
                    // m is at least 1 here, so a reflected n is positive and BinoN computes an
                    // unsigned coefficient; the reflection sign is applied afterwards with XOR.
                    Common.nList[zI].S ^= signR;
                    return;
                } else
                {
                    MultiFD.DoneF(t);
                };
            }; // m>=0
            bool wasExpanded = MultiFD.expanded;
            int tempFC = Calc.fMC;
            int tempmMax = MultiID.mMax;
            Expand();
            MultiF k = new MultiF(Calc.fMC);
            k &= n - m;
            // On the Gamma route at expanded precision, k = n − m a negative integer puts Γ(k + 1)
            // at a pole in the denominator, giving 0; k = 1 gives n directly.
            if (k.C >= 0 && k.S)
            {
                Calc.ClearN(zI);
            } else if (k == MultiFD.fOne)
            {
                Calc.SetToN(n, zI);
            } else
            {
                // Γ(n + 1)/Γ(k + 1) is divided as MultiM values and then divided by Γ(m + 1), with
                // slot gamKI reused for both denominators. An error or abort during the first
                // Gamma gives 0.
                k &= k + 1;
                n &= n + 1;
                int gamNI;
                Common.InitNAdd(1, "BinoGN-tI", out gamNI);
                GamNF(n, gamNI);
                if (MultiID.muErr || MultiID.muAbort)
                {
                    Calc.ClearN(zI);
                } else
                {
                    int gamKI;
                    Common.InitNAdd(1, "BinoGN-t2I", out gamKI);
                    GamNF(k, gamKI);
                    MultiF f = new MultiF(Calc.fMC);
                    f &= (MultiF) ((MultiM) Common.nList[gamNI] / (MultiM) Common.nList[gamKI]);
                    k &= m + 1;
                    GamNF(k, gamKI);
                    f /= (MultiF) Common.nList[gamKI];
                    Calc.SetToN(f, zI);
                    Common.nList[zI].S ^= signR;
                    MultiFD.DoneF(f);
                    Common.LDelete(gamKI);
                }
                Common.LDelete(gamNI);
            };
            MultiFD.DoneF(k);
            MultiFD.DoneF(m);
            MultiFD.DoneF(n);
            MultiFD.expanded = wasExpanded;
            Calc.fMC = tempFC;
            MultiID.mMax = tempmMax;
            Calc.NormN(zI); }

        /// <summary>
        /// Writes the greatest common divisor of |a| and |b| into z by Euclid's algorithm, with f
        /// and g taking turns as the dividend; a zero input copies the other input unchanged.
        /// Example: a = 12, b = 18: pass 1 gives f = 12 mod 18 = 12, pass 2 gives g = 18 mod 12 =
        /// 6, pass 3 gives f = 12 mod 6 = 0, so z = 6.
        /// </summary>
        public static void GCD(MultiF a, MultiF b, MultiF z)
        { if (MultiFD.ZTestF(a))
            {
                SetToNM(b, z);
                return;
            }
            if (MultiFD.ZTestF(b))
            {
                SetToNM(a, z);
                return;
            }
            bool done = false;
            int tP = 0;
            int i = 0;
            MultiF f = new MultiF();
            MultiF g = new MultiF();
            SetToNM(a, f);
            SetToNM(b, g);
            f.S = false;
            g.S = false;
            // With debug on, each pass prints its number and the new remainder.
            if (MultiID.debug)
            {
                Common.SingleSpace();
            }
            while (true)
            {
                if (done)
                {
                    break;
                }
                i = i + 1;
                // Odd passes reduce f by g and even passes reduce g by f; whichever becomes zero
                // makes the other one the result.
                if ((i & 1) != 0)
                {
                    Mod(f, g, f);
                    if (MultiID.debug)
                    {
                        MultiID.WriteT(i + " ", ref tP);
                        MultiFD.WriteF(f, ref tP);
                        MultiID.WriteLn();
                        tP = 0;
                    }
                    if (MultiFD.ZTestF(f))
                    {
                        SetToNM(g, z);
                        done = true;
                    }
                } else
                {
                    Mod(g, f, g);
                    if (MultiID.debug)
                    {
                        MultiID.WriteT(i + " ", ref tP);
                        MultiFD.WriteF(g, ref tP);
                        MultiID.WriteLn();
                        tP = 0;
                    }
                    if (MultiFD.ZTestF(g))
                    {
                        SetToNM(f, z);
                        done = true;
                    }
                }
            }
        }
        /// <summary>
        /// Slot form of GCD: the result is built in a new MultiF and stored in zI.
        /// </summary>
        public static void GCDN(MultiF a, MultiF b, int zI)
        { MultiF z = new MultiF();
            GCD(a, b, z);
            Calc.SetToN(z, zI);
        }
        /// <summary>
        /// Writes a·b/GCD(a, b) into z. The product and division run after Expand, and NormNM runs
        /// after the restore. Example: a = 4, b = 6 gives GCD 2 and 24/2 = 12.
        /// </summary>
        public static void LCM(MultiF a, MultiF b, MultiF z)
        { MultiF GCDResult = new MultiF();
          GCD(a, b, GCDResult);
          bool wasExpanded = MultiFD.expanded; int tempFC = Calc.fMC;
          int tempmMax = MultiID.mMax; Expand();
          SetToNM(a * b / GCDResult, z); 
          MultiFD.expanded = wasExpanded; Calc.fMC = tempFC;
          MultiID.mMax = tempmMax; NormNM(z); }
        /// <summary>
        /// Slot form of LCM, stored in zI.
        /// </summary>
        public static void LCMN(MultiF a, MultiF b, int zI)
        { MultiF z = new MultiF();
          LCM(a, b, z);
          Calc.SetToN(z, zI);
          }

        /// <summary>
        /// Sets slot zI to arcsin x as ATan2(x, √(1 − x²)); |x| &gt; 1 is reported and gives 0.
        /// </summary>
        public static void ASinN(MultiF x, int zI)
        {
            bool wasExpanded = MultiFD.expanded;
            int tempFC = Calc.fMC;
            int tempmMax = MultiID.mMax;
            Expand();
            // When the exponent of x lies below the fixed bound, the result is x itself, converted
            // by RToDegN in degree mode; this path restores the state and returns early.
            if (x.C < -715860649L)
            {
                Calc.SetToN(x, zI);
                if(Calc.degMode)
                    RToDegN(zI);
                MultiFD.expanded = wasExpanded;
                Calc.fMC = tempFC;
                MultiID.mMax = tempmMax;
                Calc.NormN(zI);
                return;
            } else
            {
                // 1 − x² is formed as −x² + 1 with error reporting muted, so any error there is
                // seen only through muErr and is replaced by the |x| > 1 message; the previous
                // setting is restored before the test.
                bool muErrRep = MultiID.muErrRep;
                MultiID.muErrRep = false;
                MultiF z;
                z = new MultiF(Calc.fMC);
                MultiFD.SqF(x, z);
                z.S = true;
                MultiFD.RAdd1F(1, z);
                MultiID.muErrRep = muErrRep;
                // A negative 1 − x² means |x| > 1.
                if (MultiID.muErr || z.S)
                {
                    MultiID.MuWriteErr("ASin(x) error: |x| > 1.0");
                    Calc.ClearN(zI);
                } else
                {
                    MultiFD.RSqRtF(z);
                    // Example: x = 1 gives z = 0 and ATan2(1, 0).
                    ATan2N(x, z, zI);
                }
                MultiFD.DoneF(z);
            }
            MultiFD.expanded = wasExpanded;
            Calc.fMC = tempFC;
            MultiID.mMax = tempmMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// In-place form: reads and writes slot zI.
        /// </summary>
        public static void RASinN(int zI)
        {
            ASinN(Common.nList[zI], zI);
        }
        /// <summary>
        /// Sets slot zI to arccos x as ATan2(√(1 − x²), x), with the same domain check as ASinN but
        /// no shortcut for small x; x = 0 gives ATan2(1, 0).
        /// </summary>
        public static void ACosN(MultiF x, int zI)
        {
            bool wasExpanded = MultiFD.expanded;
            int tempFC = Calc.fMC;
            int tempmMax = MultiID.mMax;
            Expand();
            bool muErrRep = MultiID.muErrRep;
            MultiID.muErrRep = false;
            MultiF z;
            z = new MultiF(Calc.fMC);
            MultiFD.SqF(x, z);
            z.S = true;
            MultiFD.RAdd1F(1, z);
            MultiID.muErrRep = muErrRep;
            if (MultiID.muErr || z.S)
            {
                MultiID.MuWriteErr("ACos(x) error: |x| > 1.0");
                Calc.ClearN(zI);
            } else
            {
                MultiFD.RSqRtF(z);
                ATan2N(z, x, zI);
            }
            MultiFD.DoneF(z);
            MultiFD.expanded = wasExpanded;
            Calc.fMC = tempFC;
            MultiID.mMax = tempmMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// In-place form: reads and writes slot zI.
        /// </summary>
        public static void RACosN(int zI)
        {
            ACosN(Common.nList[zI], zI);
        }
        /// <summary>
        /// Sets slot zI to e^x − 1 (bL1) or e^x by summing x^n/n!; MExpLN calls it after halving
        /// the argument. For bL1 and an exponent below the fixed bound, e^x − 1 is returned as x.
        /// </summary>
        public static void SExpLN(MultiF x, bool bL1, int zI)
        { // Exp[x] - 1 or Exp[x] by series
            if (bL1 && x.C < -1073774590L)
            {
                Calc.SetToN(x, zI);
                return;
            };
            int fMCSave = Calc.fMC;
            int mMaxSave = MultiID.mMax;
            int minFC = Calc.fMC;
            // Save the expansion digits
            bool exit;
            int shift;
            // n is the term index, m the current term x^n/n!, mf the factor x, and k the running
            // sum, which starts at x or 1 + x.
            MultiF n = new MultiF(2);
            MultiF m = new MultiF(Calc.fMC);
            MultiF mf = new MultiF(Calc.fMC);
            MultiF k = new MultiF(Calc.fMC);
            MultiFD.SetTo1F(1, n);
            MultiFD.SetToF(x, m);
            MultiFD.SetToF(m, mf);
            MultiFD.SetToF(m, k);
            if (!bL1)
            {
                MultiFD.RAdd1F(1, k);
            };
            exit = false;
            MultiID.nDone = 1;
            while (!exit)
            {
                // Each pass sets m = m·x/n; fMC and mMax are then put back to their saved values
                // so the size test counts against full precision.
                MultiFD.RAdd1F(1, n);
                MultiFD.RMulF(mf, m);
                MultiFD.RDivF(n, m);  // m = m*f/p
                Calc.fMC = fMCSave;
                MultiID.mMax = mMaxSave;
                // N + C locates a number's top word, so temp counts how many words of the term
                // still fall inside a full-precision sum. Example: fMC = 10, with k at 1 and m at
                // −3, gives 6; below zero the term can no longer change k and the loop ends. The
                // clamps keep the int cast from wrapping.
                long temp = Calc.fMC - k.N - k.C + m.N + m.C;
                if (temp > int.MaxValue) temp = int.MaxValue;
                if (temp < int.MinValue) temp = int.MinValue;
                MultiID.nToGo = (int) temp;
                MultiID.nDone++;
                if (MultiID.nToGo < 0 || MultiFD.ZTestF(m) || MultiID.muErr || MultiID.muAbort)
                    exit = true;
                else
                {
                    MultiFD.RAddF(m, k);
                    // Working precision shrinks as terms shrink; minFC only ever decreases, and m
                    // and mf are shifted right so later multiplications run on fewer words.
                    Calc.fMC = (int) MultiID.nToGo + 1;
                    if (Calc.fMC < minFC)
                    {
                        minFC = Calc.fMC;
                        shift = m.N - Calc.fMC;
                        if (shift > 0) MultiFD.ShiftR(shift, m);
                        shift = mf.N - Calc.fMC;
                        if (shift > 0) MultiFD.ShiftR(shift, mf);
                    } else
                        Calc.fMC = minFC;
                };
                if (MultiID.statReq2)
                {
                    MultiID.WritenDone("SExpLN: series");
                }
            } // until
            // The full size is restored before the sum is stored.
            MultiID.nToGo = 0;
            Calc.fMC = fMCSave;
            MultiID.mMax = mMaxSave;
            Calc.SetToN(k, zI);
            MultiFD.DoneF(k);
            MultiFD.DoneF(mf);
            MultiFD.DoneF(m);
            MultiFD.DoneF(n);
        }
        /// <summary>
        /// Sets slot zI to e^x − 1 or e^x by halving x until it is at most t = 3/2^NN, summing the
        /// series for the halved value, and then doubling back once per halving.
        /// </summary>
        public static void MExpLN(MultiF x, bool bL1, int zI)
        { // Exp[x] - 1 or Exp[x], with argument halving
            int nnI;
            // NN comes from this formula in fMC and muDMax unless a list entry named MExpLNN
            // exists, in which case its value replaces it.
            double NN = 3.418 + System.Math.Sqrt(Calc.fMC * MultiID.muDMax) * 0.9;
            Common.LFind("MExpLNN", out nnI);
            if (nnI != 0) MultiFD.GetDbF(out NN, Common.nList[nnI]);
            int i;
            int NNInt = (int) System.Math.Round(NN);
            MultiID.ADebug("MExpL: NN = " + NN.ToString("0.000"));
            int m;
            MultiF f = new MultiF(Calc.fMC);
            MultiFD.SetToF(x, f);
            MultiF t = new MultiF(2);
            MultiFD.SetTo1F(3, t);
            for (i = 1; i <= NNInt; i++)
            {
                MultiFD.RDiv1F(2, t);
            };
            MultiID.nDone = 0;
            m = NNInt;
            MultiID.nToGo = m;
            NNInt = 0;
            Calc.ti0 = MultiID.TimerF();
            // Each halving is counted in NNInt; an error or abort sets f to 0, which ends the
            // loop.
            while (f > t)
            {
                MultiFD.RDiv1F(2, f);
                NNInt++;
                if (MultiID.muErr || MultiID.muAbort)
                {
                    MultiFD.SetTo1F(0, f);
                }
                MultiID.nDone++;
                MultiID.nToGo = m - MultiID.nDone;
                if (MultiID.statReq2)
                {
                    MultiID.WritenDone("MExpLN: reduce");
                }
            }
            // ti1 and ti2 record the time spent on the reduction and on the series.
            Calc.ti1 = MultiID.TimerF() - Calc.ti0;
            MultiID.ADebug("MExpL: NN = " + NNInt);
            MultiFD.DoneF(t);
            Calc.ti0 = MultiID.TimerF();
            SExpLN(f, true, zI);
            NN = MultiID.TimerF();
            Calc.ti2 = NN - Calc.ti0;
            Calc.ti0 = NN;
            // Doubling step: if y = e^h − 1 then y·(y + 2) = e^(2h) − 1, so each pass undoes one
            // halving while staying in the minus-one form. Example: h = ln 2 gives y = 1 and 1·3 =
            // 3 = e^(2h) − 1.
            for (i = 1; i <= NNInt; i++)
            {
                MultiFD.Add1F(Common.nList[zI], 2, f);
                RMulN(f, zI);
                MultiID.nToGo = NNInt - i;
                MultiID.nDone = i;
                if (MultiID.statReq2)
                {
                    MultiID.WritenDone("MExpLN: expand");
                }
            };
            // The 1 is added only at the end, for e^x.
            if (MultiID.diagOn) ReportBest(NNInt);
            if (!bL1) RAdd1N(1, zI);
            MultiFD.DoneF(f);
        }

        /// <summary>
        /// Sets slot zI to e^x − 1 (bL1) or e^x. A large x is split as x = t·ln 10 + r with integer
        /// t; e^r comes from MExpLN, and 10^t is applied as a small multiply plus a shift of the
        /// word exponent.
        /// </summary>
        public static void ExpLN(MultiF x, bool bL1, int zI)
        {
            int ln10I = 0;
            int i, j, k;
            bool wasExpanded = MultiFD.expanded;
            int tempFC = Calc.fMC;
            int tempmMax = MultiID.mMax;
            Expand();
            MultiF f;
            f = new MultiF(Calc.fMC);
            // m is the size of tens; an integer part of x/ln 10 that has more than m words is
            // replaced below by a fixed decimal exponent.
            int m = 1 + 25 / MultiID.muDMax;
            MultiF tens;
            tens = new MultiF(m);
            // Only an x whose integer part spans more than one word, or whose units word exceeds
            // 1, is divided by ln 10.
            if (x.N + x.C > 0)
                if (x.N + x.C > 1 || x.V[-x.C] > 1)
                {
                    ln10I = GetLn10Ptr();
                    MultiFD.DivF(x, Common.nList[ln10I], f);
                    MultiFD.IntF(f, tens);
                }
            if (MultiFD.ZTestF(tens))
                MExpLN(x, bL1, zI);
            else
            {
                if (ln10I == 0)
                    ln10I = GetLn10Ptr();
                // zI becomes frac(x/ln 10)·ln 10, the remainder r; for positive x it lies in [0,
                // ln 10). It is exponentiated without the −1 so the power of ten can scale it.
                FracN(f, zI);
                RMulN(Common.nList[ln10I], zI);
                // Sets zI to x mod Ln(10).
                MExpLN(Common.nList[zI], false, zI); 
                // The power t is taken as a decimal, with a negative t given a negative value; an
                // oversized t gets the fixed exponent instead of being read.
                decimal dExp = tens.N + tens.C;
                if (dExp > m)
                    dExp = new decimal(-8, -1, 3, false, 0);
                else
                    MultiFD.GetDeF(out dExp, tens);
                if (tens.S && dExp > 0)
                    dExp = -dExp;
                // dExp is split as n·muDMax + j with 0 ≤ j < muDMax: 10^j is a small integer
                // multiply and n is added to the word exponent C. Example with muDMax = 4: t = 9
                // gives n = 2, j = 1, so the value is multiplied by 10 and shifted two words,
                // 10·10^8 = 10^9; t = −9 gives n = −3, j = 3.
                decimal n = decimal.Floor(dExp / MultiID.muDMax);
                j = (int) (dExp - n * MultiID.muDMax);
                if (j < 0)
                {
                    j = j + MultiID.muDMax;
                    n = n - 1;
                }
                if (j > 0 && j < MultiID.muDMax)
                {
                    k = 10;
                    for (i = 2; i <= j; i++)
                        k = k * 10;
                    RMul1N(k, zI);
                }
                // The new exponent is checked as a decimal before the cast to long. Too large
                // clears the slot with an overflow message; too small gives 0 for e^x with the
                // underflow flag set, or −1 for e^x − 1, built by setting the low word to 1 and
                // changing the sign.
                dExp = Common.nList[zI].C + n;
                if (dExp > long.MaxValue)
                {
                    Calc.ClearN(zI);
                    MultiID.MuWriteErr("Exp overflow, continuing...");
                } else if (dExp < -9223372036854775807L)
                {
                    Calc.ClearN(zI);
                    if (bL1)
                        Common.nList[zI].V[0] = 1;
                    else
                    {
                        MultiID.MuWriteErr("Exp underflow, continuing...");
                        MultiID.muUnderflow = true;
                    }
                    Common.ChSN(zI);
                } else
                {
                    Common.nList[zI].C = (long) (Common.nList[zI].C + n);
                    // The split path computed the full e^x, so e^x − 1 is produced by subtracting
                    // 1 after the scaling.
                    if (bL1)
                        RAdd1N(-1, zI);
                }
            }
            MultiFD.DoneF(tens);
            MultiFD.DoneF(f);
            MultiFD.expanded = wasExpanded;
            Calc.fMC = tempFC;
            MultiID.mMax = tempmMax;
            Calc.NormN(zI);
        }
        /// <summary>
        /// In-place e^x − 1 on slot zI; ExpN and RExpN are the e^x forms.
        /// </summary>
        public static void RExpLN(int zI)
        {
            ExpLN(Common.nList[zI], true, zI);
        }
        public static void ExpN(MultiF x, int zI)
        {
            ExpLN(x, false, zI);
        }
        public static void RExpN(int zI)
        {
            ExpN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Sets slot zI to ln y, or ln(1 + y) when bL1, with the series 2·Σ u^(2k+1)/(2k+1), where
        /// u = (y − 1)/(y + 1) or y/(y + 2). Example: bL1 with y = 1 gives u = 1/3 and terms 2/3 +
        /// 2/81 + 2/1215 ≈ 0.6930, tending to ln 2.
        /// </summary>
        public static void SLnLN(MultiF y, bool bL1, int zI)
        {
            // For bL1 and an exponent below the fixed bound, ln(1 + y) is returned as y.
            if (bL1 && y.C < -1073774590L)
            {
                Calc.SetToN(y, zI);
                return;
            };
            int fMCSave = Calc.fMC;
            int mMaxSave = MultiID.mMax;
            int minFC = Calc.fMC;
            // Save the expansion digits
            bool exit;
            int shift;
            MultiF n = new MultiF(2);
            MultiF m = new MultiF(Calc.fMC);
            MultiF mf = new MultiF(Calc.fMC);
            MultiF k = new MultiF(Calc.fMC);
            if (!bL1)
            {
                MultiFD.Add1F(y, -1, k);
                MultiFD.Add1F(k, 2, m);
                MultiFD.DivF(k, m, m);
            } else
            {
                MultiFD.Add1F(y, +2, m);
                MultiFD.DivF(y, m, m);
            };
            // mf holds 2u^(2k+1) and k the fixed multiplier u²; sum starts at 2u, and n starts at
            // 1 and steps by 2.
            MultiFD.AddF(m, m, mf);
            MultiFD.SetTo1F(1, n);
            MultiFD.SqF(m, k);
            MultiF sum; sum = new MultiF(Calc.fMC);
            MultiFD.SetToF(mf, sum);
            exit = false;
            MultiID.nDone = 1;
            while (!exit)
            {
                // Each pass sets mf = mf·u², and m = mf/n is the next term. The size test and the
                // shrinking precision work as in SExpLN, except that m and k are shortened here.
                MultiFD.RMulF(k, mf);
                MultiFD.RAdd1F(2, n);
                MultiFD.DivF(mf, n, m);
                Calc.fMC = fMCSave;
                MultiID.mMax = mMaxSave;
                long temp = Calc.fMC - sum.N - sum.C + m.N + m.C;
                if (temp > int.MaxValue) temp = int.MaxValue;
                if (temp < int.MinValue) temp = int.MinValue;
                MultiID.nToGo = (int) temp;
                MultiID.nDone++;
                if (MultiID.nToGo < 0 || MultiFD.ZTestF(m) || MultiID.muErr || MultiID.muAbort)
                    exit = true;
                else
                {
                    MultiFD.RAddF(m, sum);
                    Calc.fMC = (int) MultiID.nToGo + 1;
                    if (Calc.fMC < minFC)
                    {
                        minFC = Calc.fMC;
                        shift = m.N - Calc.fMC;
                        if (shift > 0) MultiFD.ShiftR(shift, m);
                        shift = k.N - Calc.fMC;
                        if (shift > 0) MultiFD.ShiftR(shift, k);
                    } else
                        Calc.fMC = minFC;
                };
                if (MultiID.statReq2)
                {
                    MultiID.WritenDone("SLnLN: series");
                }
            } // until
            MultiID.nToGo = 0;
            Calc.fMC = fMCSave;
            MultiID.mMax = mMaxSave;
            Calc.SetToN(sum, zI);
            MultiFD.DoneF(sum);
            MultiFD.DoneF(k);
            MultiFD.DoneF(mf);
            MultiFD.DoneF(m);
            MultiFD.DoneF(n);
        }
        /// <summary>
        /// Sets slot zI to ln(1 + x) or ln x by repeatedly replacing u (x − 1, or y itself) with
        /// u/(1 + √(1 + u)) = √(1 + u) − 1, which halves ln(1 + u), until |u| is at most f. SLnLN
        /// then sums the series, and each reduction is undone by doubling.
        /// </summary>
        public static void MLnLN(MultiF y, bool bL1, int zI)
        { // Ln[x+1] or Ln[x], with argument square roots
            int nnI;
            // NN comes from this formula, or from a list entry named MLnLNN when one exists.
            double NN = 0.6795 + System.Math.Sqrt(Calc.fMC * MultiID.muDMax) * 0.24;
            Common.LFind("MLnLNN", out nnI);
            if (nnI != 0) MultiFD.GetDbF(out NN, Common.nList[nnI]);
            bool b;
            int i;
            int NNInt = (int) System.Math.Round(NN);
            MultiID.ADebug("MLnL: NN = " + NN.ToString("0.000"));
            int m;
            MultiF f = new MultiF(2);
            MultiF t = new MultiF(2);
            // The threshold f applies NN of the same steps to 9, so it equals 10^(1/2^NN) − 1; NN
            // = 1 gives 9/(1 + √10) = √10 − 1 ≈ 2.16.
            MultiFD.SetTo1F(9, f);
            for (i = 1; i <= NNInt; i++)
            {
                MultiFD.Add1F(f, 1, t);
                MultiFD.RSqRtF(t);
                MultiFD.RAdd1F(1, t);
                MultiFD.RDivF(t, f);
            };
            MultiFD.DoneF(t);
            MultiF x; x = new MultiF(Calc.fMC);
            if (!bL1)
                MultiFD.Add1F(y, -1, x);
            else
                MultiFD.SetToF(y, x);
            // The sign b is set aside so the loop compares |u| with f, and is put back for each
            // step because the transform works on the signed u.
            b = x.S;
            x.S = false;
            MultiID.nDone = 0;
            m = NNInt;
            MultiID.nToGo = m;
            NNInt = 0;
            Calc.ti0 = MultiID.TimerF();
            while (x > f)
            {
                x.S = b;
                Add1N(x, 1, zI);
                RSqRtN(zI);
                RAdd1N(1, zI);
                MultiFD.RDivF(Common.nList[zI], x);
                NNInt++;
                // An error or abort sets u to 0, which ends the loop.
                if (MultiID.muErr || MultiID.muAbort)
                {
                    MultiFD.SetTo1F(0, x);
                }
                x.S = false;
                MultiID.nDone++;
                MultiID.nToGo = m - MultiID.nDone;
                if (MultiID.statReq2)
                {
                    MultiID.WritenDone("MLnLN: reduce");
                }
            };
            Calc.ti1 = MultiID.TimerF() - Calc.ti0;
            // A zero u keeps a positive sign.
            if (!MultiFD.ZTestF(x))
                x.S = b;
            MultiID.ADebug("MLnL: NN = " + NNInt);
            Calc.ti0 = MultiID.TimerF();
            SLnLN(x, true, zI);
            NN = MultiID.TimerF();
            Calc.ti2 = NN - Calc.ti0;
            Calc.ti0 = NN;
            // Each reduction halved the logarithm, so NNInt doublings restore it.
            for (i = 1; i <= NNInt; i++)
            {
                RMul1N(2, zI);
                MultiID.nToGo = NNInt - i;
                MultiID.nDone = i;
                if (MultiID.statReq2)
                {
                    MultiID.WritenDone("MLnLN: expand");
                }
            };
            if (MultiID.diagOn) ReportBest(NNInt);
            MultiFD.DoneF(x);
            MultiFD.DoneF(f);
        }
        /// <summary>
        /// Sets slot zI to ln(1 + y) (bL1) or ln y. A bL1 argument below about one tenth in size
        /// goes straight to MLnLN without forming 1 + y. Otherwise the value is scaled by a power
        /// of ten, MLnLN takes the logarithm of the scaled value, and that power times ln 10 is
        /// added back.
        /// </summary>
        public static void LnLN(MultiF y, bool bL1, int zI)
        { if (bL1)
            {
                // −C > N puts the top word below the first fractional word; −C = N with a top word
                // under baseM/10 puts |y| below about 0.1.
                if (-y.C > y.N || (-y.C == y.N && y.V[y.N - 1] < (MultiID.baseM / 10)))
                {
                    MLnLN(y, true, zI);
                    return;
                }
            };
            bool wasExpanded = MultiFD.expanded;
            int tempFC = Calc.fMC;
            int tempmMax = MultiID.mMax;
            Expand();
            int tI;
            decimal dExp10;
            int ln10I;
            Common.InitNAdd(1, "LnLN-tI", out tI);
            Calc.SetToN(y, tI);
            if (bL1)
            {
                RAdd1N(1, tI);
            };
            // Zero and negative values are reported, the slot is cleared, and the saved state is
            // restored before the early return.
            if (Common.ZTestN(tI))
            {
                MultiID.MuWriteErr("LnL: Cannot take Ln of zero, continuing...");
                Common.LDelete(tI);
                MultiFD.expanded = wasExpanded;
                Calc.fMC = tempFC;
                MultiID.mMax = tempmMax;
                Calc.ClearN(zI);
                return;
            } else if (Common.nList[tI].S)
            {
                MultiID.MuWriteErr("LnL: Cannot take Ln of X < 0, continuing...");
                Common.LDelete(tI);
                MultiFD.expanded = wasExpanded;
                Calc.fMC = tempFC;
                MultiID.mMax = tempmMax;
                Calc.ClearN(zI);
                return;
            } else
            {
                // A top word of exactly 1 is moved to the units position, giving 1.xxx, and dExp10
                // counts the decimal places moved, at muDMax per word.
                if (Common.nList[tI].V[Common.nList[tI].N - 1] == 1)
                {
                    dExp10 = Common.nList[tI].C;
                    dExp10 += Common.nList[tI].N - 1;
                    dExp10 *= MultiID.muDMax;
                    Common.nList[tI].C = 1 - Common.nList[tI].N;
                } else
                {
                    dExp10 = 0;
                    // Otherwise the value is multiplied by 10 until its top word reaches baseM/10,
                    // or until a flag stops the loop, and is then placed just below the units
                    // word, in [0.1, 1). Example with muDMax = 4 and baseM = 10000: 5 → 5000 takes
                    // three steps (dExp10 = −3), (0 + 1)·4 brings it to 1, and the value becomes
                    // 0.5, so ln 5 = ln 0.5 + ln 10.
                    while (Common.nList[tI].V[Common.nList[tI].N - 1] < (MultiID.baseM / 10) && !(MultiID.muErr || MultiID.muAbort))
                    {
                        RMul1N(10, tI);
                        dExp10 -= 1;
                    }
                    decimal dc = Common.nList[tI].C;
                    dExp10 += (dc + Common.nList[tI].N) * MultiID.muDMax;
                    Common.nList[tI].C = 0 - Common.nList[tI].N;
                };
                MLnLN(Common.nList[tI], false, zI);
                // dExp10·ln 10 is formed in tI, which MLnLN no longer needs, and added to the
                // result.
                if (dExp10 != 0)
                {
                    ln10I = GetLn10Ptr();
                    MultiF dF; dF = new MultiF(5);
                    MultiFD.SetToDeF(dExp10, dF);
                    MulN(Common.nList[ln10I], dF, tI);
                    MultiFD.DoneF(dF);
                    RAddN(Common.nList[tI], zI);
                }
                Common.LDelete(tI);
            };
            MultiFD.expanded = wasExpanded;
            Calc.fMC = tempFC;
            MultiID.mMax = tempmMax;
            Calc.NormN(zI);
        }
    }
}

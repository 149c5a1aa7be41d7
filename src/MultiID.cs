using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace MyNamespace
{
    /// <summary>
    /// The integer engine under MultiSI, MultiF and MultiM, and the output layer. A value is held
    /// in words of muDMax decimal digits: V[0] is the least significant, N words are in use, S is
    /// the sign and zero is never negative. Every routine reads its inputs before it writes its
    /// output, so the output may be the same object as an input. A result that does not fit its
    /// output is reported through MuWriteErr and leaves the output zero.
    /// </summary>
    public class MultiID
    {
        // Word size, fixed at run time; baseM and baseML are 10^muDMax.
        public static int muDMax = 8;
        public static int baseM = 100000000;
        public static long baseML = 100000000L;
        // Words that any int, any long and the integer part of any double can take.
        public static int sdInInt = 1 + 9 / muDMax, sdInLong = 1 + 18 / muDMax, sdInDbl = 1 + 308 / muDMax;
        // mMax must come before the MultiSI constants below, whose constructor clamps to it.
        public static int mMax = 12500;
        public static int muNMax = Common.nMax + 8;
        public static int maxDis = Common.nMax * muDMax;
        public static int muDpG = 5, muLenD = 20, baseI = 10, baseO = 10;
        public static bool muErrRep = true, allowFHT = true;
        public static bool forceFHT, writeBool, useFMB, timeIt, diagOn, debug, logg;
        public static bool muErr, muAbort, muUnderflow, statReq, statReq2, statReq3;
        public static MultiSI sZero = new MultiSI(1), sTwo = new MultiSI(1) & 2;
        public static MultiSI fMB = new MultiSI(1), remSI = new MultiSI(1);
        public static int rem1, nOutSI;
        public static long nDone, nToGo, currK, maxK;
        public static double oldPct;
        public static string nL = Environment.NewLine, nLc = Environment.NewLine;
        public static RichTextBox outS = Global.runTextOut;
        static System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static double timeAtStart = 0;
        static double lastT, lastEv;
        static StreamWriter logW;

        /// <summary>
        /// Resets every setting, flag and constant to its start value.
        /// </summary>
        public MultiID()
        {
            mMax = 12500; muNMax = Common.nMax + 8; maxDis = Common.nMax * muDMax;
            muDpG = 5; muLenD = 20; baseI = 10; baseO = 10;
            muErrRep = true; allowFHT = true;
            forceFHT = writeBool = useFMB = timeIt = diagOn = debug = false;
            muErr = muAbort = muUnderflow = statReq = statReq2 = statReq3 = false;
            sZero = new MultiSI(1); sTwo = new MultiSI(1) & 2;
            fMB = new MultiSI(1); remSI = new MultiSI(1);
            rem1 = nOutSI = 0;
            nDone = nToGo = currK = maxK = 0; oldPct = 0;
            nL = Environment.NewLine; nLc = nL;
            outS = Global.runTextOut;
            CloseLog();
            lastT = timeAtStart = TimerF();
        }

        //==========================================
        //======  Words (magnitudes)    ============

        // Words in use without leading zero words.
        static int Norm(int[] w, int n)
        { while (n > 1 && w[n - 1] == 0) n--; return n; }

        static int Len(MultiUI x)
        { return Norm(x.V, x.N); }

        // True when x is negative and not zero.
        static bool Neg(MultiUI x)
        { return x is MultiSI s && s.S && !(Len(x) == 1 && x.V[0] == 0); }

        // The sign of |a| - |b|; both lengths normalised.
        static int CmpMag(int[] a, int na, int[] b, int nb)
        {
            if (na != nb) return na > nb ? 1 : -1;
            for (int i = na - 1; i >= 0; i--)
                if (a[i] != b[i]) return a[i] > b[i] ? 1 : -1;
            return 0;
        }

        static int[] AddMag(int[] a, int na, int[] b, int nb, out int n)
        {
            if (na < nb) return AddMag(b, nb, a, na, out n);
            int[] r = new int[na + 1]; int c = 0;
            for (int i = 0; i < na; i++)
            {
                // Two words and a carry stay below 2·baseM, inside an int.
                int s = a[i] + (i < nb ? b[i] : 0) + c;
                c = s >= baseM ? 1 : 0; r[i] = s - c * baseM;
            }
            r[na] = c; n = na + 1;
            return r;
        }

        // |a| - |b| for |a| >= |b|.
        static int[] SubMag(int[] a, int na, int[] b, int nb, out int n)
        {
            int[] r = new int[na]; int c = 0;
            for (int i = 0; i < na; i++)
            {
                int s = a[i] - (i < nb ? b[i] : 0) - c;
                c = s < 0 ? 1 : 0; r[i] = s + c * baseM;
            }
            n = Norm(r, na);
            return r;
        }

        // The signed sum of (a, sa) and (b, sb), its sign in s.
        static int[] AddSgn(int[] a, int na, bool sa, int[] b, int nb, bool sb, out int n, out bool s)
        {
            if (sa == sb) { s = sa; return AddMag(a, na, b, nb, out n); }
            if (CmpMag(a, na, b, nb) >= 0) { s = sa; return SubMag(a, na, b, nb, out n); }
            s = sb; return SubMag(b, nb, a, na, out n);
        }

        // Schoolbook |a|·|b| with long accumulation, one row per word of b. It stops early when
        // muAbort is set; the caller checks muAbort.
        static int[] MulMag(int[] a, int na, int[] b, int nb, out int n)
        {
            int[] r = new int[na + nb];
            for (int k = 0; k < nb; k++)
            {
                long c = 0, bk = b[k];
                if (bk != 0)
                    for (int j = 0; j < na; j++)
                    {
                        long t = a[j] * bk + r[j + k] + c;
                        c = t / baseML; r[j + k] = (int)(t - c * baseML);
                    }
                r[na + k] = (int)c;
                MuInterrupt();
                if (muAbort) break;
            }
            n = Norm(r, na + nb);
            return r;
        }

        // |a|·m for 0 <= m <= 2^31: at most two words more.
        static int[] Mul1Mag(int[] a, int na, long m, out int n)
        {
            int[] r = new int[na + 2]; long c = 0;
            for (int j = 0; j < na; j++)
            {
                long t = a[j] * m + c;
                c = t / baseML; r[j] = (int)(t - c * baseML);
            }
            r[na] = (int)(c % baseML); r[na + 1] = (int)(c / baseML);
            n = Norm(r, na + 2);
            return r;
        }

        // |a| / d for 0 < d <= 2^31, the remainder in rem.
        static int[] Div1Mag(int[] a, int na, long d, out long rem, out int n)
        {
            int[] q = new int[na]; rem = 0;
            for (int i = na - 1; i >= 0; i--)
            {
                long t = rem * baseML + a[i];
                q[i] = (int)(t / d); rem = t - q[i] * d;
            }
            n = Norm(q, na);
            return q;
        }

        // Knuth's algorithm D on base baseM words: q = |u| / |v| and r = |u| mod |v|, v not zero
        // and both lengths normalised.
        static int[] DivMag(int[] u, int nu, int[] v, int nv, out int nq, out int[] r, out int nr)
        {
            long rem;
            if (CmpMag(u, nu, v, nv) < 0)
            {
                r = new int[nu]; Array.Copy(u, r, nu); nr = nu; nq = 1;
                return new int[1];
            }
            if (nv == 1)
            {
                int[] q1 = Div1Mag(u, nu, v[0], out rem, out nq);
                r = new int[] { (int)rem }; nr = 1;
                return q1;
            }
            // Scaling both by d brings the top divisor word to at least baseM/2, so each trial
            // quotient word is at most two too large.
            long d = baseM / (v[nv - 1] + 1);
            int[] un = Mul1Mag(u, nu, d, out _), vn = Mul1Mag(v, nv, d, out _);
            int m = nu - nv;
            int[] q = new int[m + 1];
            long vt = vn[nv - 1], vt2 = vn[nv - 2];
            for (int j = m; j >= 0; j--)
            {
                long num = un[j + nv] * baseML + un[j + nv - 1];
                long qh = num / vt, rh = num - qh * vt;
                while (qh >= baseML || qh * vt2 > rh * baseML + un[j + nv - 2])
                {
                    qh--; rh += vt;
                    if (rh >= baseML) break;
                }
                // Subtract qh·vn from the window un[j..j+nv].
                long c = 0, b = 0;
                for (int i = 0; i < nv; i++)
                {
                    long p = qh * vn[i] + c;
                    c = p / baseML;
                    long t = un[i + j] - (p - c * baseML) - b;
                    b = t < 0 ? 1 : 0; un[i + j] = (int)(t + b * baseML);
                }
                long top = un[j + nv] - c - b;
                // Negative: qh was one too large, so add vn back once.
                if (top < 0)
                {
                    qh--; c = 0;
                    for (int i = 0; i < nv; i++)
                    {
                        long t = un[i + j] + (long)vn[i] + c;
                        c = t >= baseML ? 1 : 0; un[i + j] = (int)(t - c * baseML);
                    }
                    top += c;
                }
                un[j + nv] = (int)top;
                q[j] = (int)qh;
                MuInterrupt();
                if (muAbort) break;
            }
            r = Div1Mag(un, nv, d, out rem, out nr);
            nq = Norm(q, m + 1);
            return q;
        }

        // The words of any long, normalised.
        static int[] LongW(long v, out int n)
        {
            ulong m = v < 0 ? (ulong)(-(v + 1)) + 1 : (ulong)v;
            int[] w = new int[3]; n = 0;
            do { w[n++] = (int)(m % (ulong)baseML); m /= (ulong)baseML; } while (m > 0);
            return w;
        }

        // Stores w[0..n-1] with sign s in z. More words than z.M is an overflow that leaves z = 0.
        static void Put(int[] w, int n, bool s, MultiUI z, string op)
        {
            n = Norm(w, n);
            if (n > z.M)
            {
                MuWriteErr(op + " overflow, continuing...");
                w = new int[1]; n = 1;
            }
            Array.Copy(w, z.V, n);
            z.N = n;
            // The word above the top is cleared, for readers that look one word too far.
            if (n < z.V.Length) z.V[n] = 0;
            if (z is MultiSI zs) zs.S = s && !(n == 1 && w[0] == 0);
        }

        //==========================================
        //======  Lifecycle             ============

        public static void ClearSI(MultiSI z)	//set 'z' to zero, keeping its capacity
        {
            if (z.V == null || z.V.Length < 2) { z.V = new int[2]; z.M = 1; }
            z.N = 1; z.V[0] = 0; z.V[1] = 0; z.S = false;
        }

        /// <summary>
        /// Gives z a new one-word array: the old array is not touched, and z stays usable.
        /// </summary>
        public static void DoneSI(MultiSI z)	//dispose of 'z'
        { z.V = new int[2]; z.M = 1; z.N = 1; z.S = false; }

        /// <summary>
        /// A fresh zero of capacity m, clamped to 1..mMax as the MultiUI constructor does; the old
        /// value is not kept.
        /// </summary>
        public static void ReSizeSI(int m, MultiSI z)	//re-size 'z' to m words
        {
            if (m < 1) m = 1;
            if (m > mMax) m = mMax;
            try { z.V = new int[m + 1]; z.M = m; }
            catch (Exception e)
            {
                Common.ReportError("ReSizeSI", e.Message + ", M = " + m + ", z set to zero");
                z.V = new int[2]; z.M = 1;
            }
            z.N = 1; z.S = false;
        }

        /// <summary>
        /// Drops leading zero words only; the low words are left for NormF.
        /// </summary>
        public static void NormSI(MultiSI z)	//normalise 'z'
        {
            if (z.N < 1) { z.N = 1; z.V[0] = 0; }
            z.N = Len(z);
            if (z.N < z.V.Length) z.V[z.N] = 0;
            ZTestSI(z);
        }

        public static bool ZTestSI(MultiSI z)	//true if 'z' is zero; a zero loses its sign
        {
            if (Len(z) != 1 || z.V[0] != 0) return false;
            z.S = false;
            return true;
        }

        public static void ChSSI(MultiSI z)	//change the sign of 'z'; zero stays positive
        { if (!ZTestSI(z)) z.S = !z.S; }

        //==========================================
        //======  Set and get           ============

        public static void SetToSI(MultiSI x, MultiSI z)	//set 'z' to 'x', keeping z's capacity
        { if (!Object.ReferenceEquals(x, z)) Put(x.V, Len(x), Neg(x), z, "SetTo"); }

        /// <summary>
        /// An exact deep copy of the words, N and S; z grows to x.N words when it is smaller.
        /// </summary>
        public static void SetToSIS(MultiSI x, MultiSI z)	//set 'z' to 'x', growing 'z'
        {
            if (Object.ReferenceEquals(x, z)) return;
            if (z.V == null || z.M < x.N) { z.V = new int[x.N + 1]; z.M = x.N; }
            Array.Copy(x.V, z.V, x.N);
            z.N = x.N; z.S = x.S;
            if (z.N < z.V.Length) z.V[z.N] = 0;
        }

        public static void SetTo1SI(int d1, MultiSI z)	//set 'z' to int 'd1'
        { SetToExSI(d1, z); }

        public static void SetToExSI(long ex, MultiSI z)	//set 'z' to long 'ex'
        { int n; Put(LongW(ex, out n), n, ex < 0, z, "SetTo"); }

        /// <summary>
        /// The integer part of db, truncated toward zero, taken exactly from its bits.
        /// </summary>
        public static void SetToDbSI(double db, MultiSI z)	//set 'z' to double 'db'
        {
            if (double.IsNaN(db) || double.IsInfinity(db))
            {
                MuWriteErr("SetToDb overflow, continuing...");
                ClearSI(z); return;
            }
            // db = ±man·2^e
            long bits = BitConverter.DoubleToInt64Bits(db);
            int e = (int)((bits >> 52) & 0x7FF), n;
            long man = bits & 0xFFFFFFFFFFFFFL;
            if (e == 0) e = 1; else man |= 1L << 52;
            e -= 1075;
            if (e < 0) man = e < -52 ? 0 : man >> -e;
            int[] w = LongW(man, out n);
            for (; e > 0; e -= 30)
                w = Mul1Mag(w, n, 1L << Math.Min(e, 30), out n);
            Put(w, n, db < 0, z, "SetToDb");
        }

        public static void SetToDeSI(decimal de, MultiSI z)	//set 'z' to the integer part of decimal 'de'
        {
            bool s = de < 0;
            de = Math.Abs(decimal.Truncate(de));
            int[] w = new int[4]; int n = 0;
            do
            {
                decimal r = de % baseM;
                w[n++] = (int)r; de = (de - r) / baseM;
            } while (de > 0);
            Put(w, n, s, z, "SetToDe");
        }

        public static void Get1SI(out int d1, MultiSI z)	//set int 'd1' to 'z'
        {
            int n = Len(z);
            long v = z.V[0] + (n > 1 ? z.V[1] * baseML : 0);
            if (Neg(z)) v = -v;
            d1 = 0;
            if (n > 2 || v > int.MaxValue || v < int.MinValue)
                MuWriteErr("Get1 overflow, continuing...");
            else d1 = (int)v;
        }

        public static void GetDbSI(out double db, MultiSI z)	//set double 'db' to 'z'
        {
            db = 0;
            for (int i = Len(z) - 1; i >= 0; i--) db = db * baseM + z.V[i];
            if (double.IsInfinity(db))
            {
                MuWriteErr("GetDb overflow, continuing...");
                db = double.MaxValue;
            }
            if (Neg(z)) db = -db;
        }

        /// <summary>
        /// Saturates to ±Decimal.MaxValue with an error instead of throwing.
        /// </summary>
        public static void GetDeSI(out decimal de, MultiSI z)	//set decimal 'de' to 'z'
        {
            de = 0;
            try
            {
                for (int i = Len(z) - 1; i >= 0; i--) de = de * baseM + z.V[i];
            }
            catch (OverflowException)
            {
                MuWriteErr("GetD overflow, continuing...");
                de = decimal.MaxValue;
            }
            if (Neg(z)) de = -de;
        }

        //==========================================
        //======  Compare               ============

        /// <summary>
        /// Returns the sign of z - x, as CompFF does.
        /// </summary>
        public static int CompSI(MultiSI x, MultiSI z)	//compare 'x' to 'z': +1 if 'z' is greater, 0 if equal, -1 if less
        {
            bool sx = Neg(x), sz = Neg(z);
            if (sx != sz) return sx ? 1 : -1;
            int c = CmpMag(z.V, Len(z), x.V, Len(x));
            return sz ? -c : c;
        }

        public static bool EQ1SI(int d1, MultiSI z)	//true if 'z' equals int 'd1'
        { return EQExSI(d1, z); }

        public static bool EQExSI(long ex, MultiSI z)	//true if 'z' equals long 'ex'
        { int n; int[] w = LongW(ex, out n); return Neg(z) == (ex < 0) && CmpMag(w, n, z.V, Len(z)) == 0; }

        public static bool EQ1UI(int d1, MultiUI z)	//true if the magnitude of 'z' equals 'd1'
        { int n; int[] w = LongW(d1, out n); return d1 >= 0 && CmpMag(w, n, z.V, Len(z)) == 0; }

        //==========================================
        //======  Add, subtract         ============

        public static void AddUI(MultiUI x, MultiUI y, MultiUI z)	//z = |x| + |y|
        { int n; Put(AddMag(x.V, Len(x), y.V, Len(y), out n), n, false, z, "Add"); }

        public static void AddSI(MultiSI x, MultiSI y, MultiSI z)	//z = x + y
        { int n; bool s; int[] w = AddSgn(x.V, Len(x), Neg(x), y.V, Len(y), Neg(y), out n, out s); Put(w, n, s, z, "Add"); }

        public static void SubSI(MultiSI x, MultiSI y, MultiSI z)	//z = x - y
        { int n; bool s; int[] w = AddSgn(x.V, Len(x), Neg(x), y.V, Len(y), !Neg(y), out n, out s); Put(w, n, s, z, "Subtract"); }

        public static void RAddSI(MultiSI x, MultiSI z)	//z = z + x
        { AddSI(z, x, z); }

        public static void Add1SI(MultiSI x, int d1, MultiSI z)	//z = x + d1
        {
            int n, nd; bool s;
            int[] dw = LongW(d1, out nd);
            int[] w = AddSgn(x.V, Len(x), Neg(x), dw, nd, d1 < 0, out n, out s);
            Put(w, n, s, z, "Add");
        }

        public static void RAdd1SI(int d1, MultiSI z)	//z = z + d1
        { Add1SI(z, d1, z); }

        //==========================================
        //======  Multiply              ============

        public static void MulSI(MultiSI x, MultiSI y, MultiSI z)	//z = x·y
        {
            int n; bool s = Neg(x) ^ Neg(y);
            int[] w = MulMag(x.V, Len(x), y.V, Len(y), out n);
            if (muAbort) ClearSI(z);
            else Put(w, n, s, z, "Multiply");
        }

        public static void RMulSI(MultiSI x, MultiSI z)	//z = z·x
        { MulSI(z, x, z); }

        /// <summary>
        /// Any int multiplier, int.MinValue included; the sign of z is set here.
        /// </summary>
        public static void Mul1SI(MultiSI x, int d1, MultiSI z)	//z = x·d1
        { int n; Put(Mul1Mag(x.V, Len(x), Math.Abs((long)d1), out n), n, Neg(x) ^ (d1 < 0), z, "Multiply"); }

        public static void RMul1SI(int d1, MultiSI z)	//z = z·d1
        { Mul1SI(z, d1, z); }

        //==========================================
        //======  Divide                ============

        // z = trunc(u/d) and, unless r is null, r = u - z·d with the sign of u.
        static void Div(MultiSI u, MultiSI d, MultiSI r, MultiSI z)
        {
            int nd = Len(d), nq, nr; int[] rw;
            bool su = Neg(u), sq = su ^ Neg(d), hasR = !Object.ReferenceEquals(r, null);
            if (nd == 1 && d.V[0] == 0)
            {
                MuWriteErr("Cannot divide by zero, continuing...");
                ClearSI(z); if (hasR) ClearSI(r);
                return;
            }
            int[] q = DivMag(u.V, Len(u), d.V, nd, out nq, out rw, out nr);
            if (muAbort) { q = rw = new int[1]; nq = nr = 1; }
            Put(q, nq, sq, z, "Divide");
            if (hasR) Put(rw, nr, su, r, "Divide");
        }

        public static void DivQRSI(MultiSI u, MultiSI d, MultiSI r, MultiSI z)	//z = u/d, r = remainder
        {
            if (Object.ReferenceEquals(r, z))
                MuWriteErr("Cannot set same location to both quotient and remainder, continuing...");
            else Div(u, d, r, z);
        }

        public static void RDivQRSI(MultiSI d, MultiSI r, MultiSI z)	//z = z/d, r = remainder
        { DivQRSI(z, d, r, z); }

        public static void RDivSI(MultiSI d, MultiSI z)	//z = z/d
        { Div(z, d, null, z); }

        public static void Div1QRSI(MultiSI u, int d1, out int rem, MultiSI z)	//z = u/d1, rem = remainder
        {
            int n; long r; bool su = Neg(u);
            rem = 0;
            if (d1 == 0)
            {
                MuWriteErr("Cannot divide by zero, continuing...");
                ClearSI(z); return;
            }
            int[] q = Div1Mag(u.V, Len(u), Math.Abs((long)d1), out r, out n);
            rem = (int)(su ? -r : r);
            Put(q, n, su ^ (d1 < 0), z, "Divide");
        }

        /// <summary>
        /// Floored: a non-zero result takes the sign of y, as the calculator's Mod does.
        /// </summary>
        public static void ModSI(MultiSI x, MultiSI y, MultiSI z)	//z = x mod y
        {
            int ny = Len(y), nq, nr; int[] rw;
            bool sy = Neg(y);
            if (ny == 1 && y.V[0] == 0)
            {
                MuWriteErr("Cannot divide by zero, continuing...");
                ClearSI(z); return;
            }
            DivMag(x.V, Len(x), y.V, ny, out nq, out rw, out nr);
            if (Neg(x) != sy && !(nr == 1 && rw[0] == 0)) rw = SubMag(y.V, ny, rw, nr, out nr);
            if (muAbort) ClearSI(z);
            else Put(rw, nr, sy, z, "Modulo");
        }

        //==========================================
        //======  Power and root        ============

        public static void PowSI(MultiSI x, MultiSI y, MultiSI z)	//z = x^y
        { PowMBSI(x, y, sZero, z); }

        /// <summary>
        /// x^y by square-and-multiply, reduced modulo m after every multiply unless m is zero. A
        /// reduced result is floored (the sign of m). A negative y gives the truncated 1/x^|y|:
        /// ±1 when |x| = 1, otherwise 0. y may be z: its bits are taken before z is written.
        /// </summary>
        public static void PowMBSI(MultiSI x, MultiSI y, MultiSI m, MultiSI z)	//z = x^y mod m
        {
            int nx = Len(x), nm = Len(m), ny = Len(y), n, nr = 1;
            bool sx = Neg(x), sm = Neg(m), mod = !(nm == 1 && m.V[0] == 0);
            long rem;
            // The exponent in 30-bit pieces, least significant first.
            int[] e = new int[ny + 1]; Array.Copy(y.V, e, ny);
            List<int> bits = new List<int>();
            for (n = ny; !(n == 1 && e[0] == 0); bits.Add((int)rem)) e = Div1Mag(e, n, 1L << 30, out rem, out n);
            bool odd = bits.Count > 0 && (bits[0] & 1) == 1;
            int[] b = new int[nx], mw = new int[nm], r = new int[] { 1 };
            Array.Copy(x.V, b, nx); Array.Copy(m.V, mw, nm);
            if (Neg(y) && !(nx == 1 && b[0] == 1))
            {
                if (nx == 1 && b[0] == 0)
                {
                    MuWriteErr("Cannot divide by zero, continuing...");
                    ClearSI(z); return;
                }
                b = new int[1]; nx = 1;
            }
            if (mod)
            {
                // The base is brought into [0, |m|).
                DivMag(b, nx, mw, nm, out n, out b, out nx);
                if (sx && !(nx == 1 && b[0] == 0)) b = SubMag(mw, nm, b, nx, out nx);
                sx = false;
            }
            for (int i = bits.Count - 1; i >= 0; i--)
                for (int k = 29; k >= 0; k--)
                {
                    if (!PowStep(ref r, ref nr, r, nr, mw, nm, mod, z.M) ||
                        (((bits[i] >> k) & 1) == 1 && !PowStep(ref r, ref nr, b, nx, mw, nm, mod, z.M)))
                    { ClearSI(z); return; }
                }
            if (mod)
            {
                DivMag(r, nr, mw, nm, out n, out r, out nr);
                if (sm && !(nr == 1 && r[0] == 0)) r = SubMag(mw, nm, r, nr, out nr);
            }
            Put(r, nr, mod ? sm : sx && odd, z, "Power");
        }

        // r = r·b, reduced modulo mw when mod is set. False on an abort, or when an unreduced
        // product cannot fit cap words (every later step only makes it longer).
        static bool PowStep(ref int[] r, ref int nr, int[] b, int nb, int[] mw, int nm, bool mod, int cap)
        {
            int n;
            if (!mod && nr + nb - 1 > cap) { MuWriteErr("Power overflow, continuing..."); return false; }
            r = MulMag(r, nr, b, nb, out nr);
            if (mod) DivMag(r, nr, mw, nm, out n, out r, out nr);
            return !muAbort;
        }

        /// <summary>
        /// Integer square root, floor(√z), by Newton's iteration from above; C is left alone.
        /// </summary>
        public static void RSqRtSI(MultiSI z)	//z = floor(sqrt(z))
        {
            if (Neg(z))
            {
                MuWriteErr("Cannot take square root of negative number, continuing...");
                ClearSI(z); return;
            }
            if (ZTestSI(z)) return;
            int n = Len(z), h = (n + 1) / 2, nx = h + 1, nq, nr, ns, ny;
            int[] a = new int[n], rw; long rem;
            Array.Copy(z.V, a, n);
            // baseM^h is above √z because z < baseM^(2h).
            int[] x = new int[h + 1]; x[h] = 1;
            while (true)
            {
                int[] q = DivMag(a, n, x, nx, out nq, out rw, out nr);
                int[] s = AddMag(x, nx, q, nq, out ns);
                int[] y = Div1Mag(s, ns, 2, out rem, out ny);
                if (muAbort || CmpMag(y, ny, x, nx) >= 0) break;
                x = y; nx = ny;
            }
            if (muAbort) ClearSI(z);
            else Put(x, nx, false, z, "Square root");
        }

        //==========================================
        //======  Text in and out       ============

        // The value of digit c in base baseI, or -1.
        static int DigV(char c)
        {
            c = Char.ToUpper(c);
            int d = (c >= '0' && c <= '9') ? c - '0' : (c >= 'A' && c <= 'Z') ? c - 'A' + 10 : 99;
            return d < baseI ? d : -1;
        }

        /// <summary>
        /// Reads an integer in base baseI at the start of st; i is the number of characters read,
        /// the sign and group commas included. A comma counts only between two digits. With no
        /// digits z = 0 and i = 0, except that a sign before ".digit" is read alone (i = 1), so
        /// ValueF can read "-.5".
        /// </summary>
        public static void ValueSI(string st, out int i, MultiSI z)	//read 'z' from the string 'st'
        {
            int len = st.Length, k = 0, nd = 0, n = 1;
            bool s = false;
            if (len > 0 && (st[0] == '-' || st[0] == '+')) { s = st[0] == '-'; k = 1; }
            int[] dig = new int[len];
            for (i = k; i < len; i++)
            {
                int d = DigV(st[i]);
                if (d >= 0) dig[nd++] = d;
                else if (!(st[i] == ',' && nd > 0 && i + 1 < len && DigV(st[i + 1]) >= 0)) break;
            }
            if (nd == 0)
            {
                ClearSI(z);
                i = (k == 1 && len > 2 && st[1] == '.' && DigV(st[2]) >= 0) ? 1 : 0;
                return;
            }
            int f = 0;
            while (f < nd - 1 && dig[f] == 0) f++;
            int[] w = new int[nd - f + 1];
            if (baseI == 10)
            {
                // Decimal digits go straight into their words, muDMax to a word.
                n = (nd - f + muDMax - 1) / muDMax;
                for (int j = nd - 1, p = 1, q = 0; j >= f; j--)
                {
                    w[q] += dig[j] * p; p *= 10;
                    if (p == baseM) { p = 1; q++; }
                }
            }
            else
                for (int j = f; j < nd; )
                {
                    // As many digits as base^k fits an int are added at once: w = w·base^k + v.
                    long p = 1, v = 0;
                    for (; j < nd && p * baseI <= int.MaxValue; j++) { p *= baseI; v = v * baseI + dig[j]; }
                    for (int q = 0; q < n; q++)
                    {
                        long t = w[q] * p + v;
                        v = t / baseML; w[q] = (int)(t - v * baseML);
                    }
                    for (; v > 0; v /= baseML) w[n++] = (int)(v % baseML);
                }
            Put(w, n, s, z, "Value");
        }

        /// <summary>
        /// Writes x in base baseO through WriteT, digits 0-9 then A-Z, with a comma every muDpG
        /// digits from the right (none for 0). nOutSI is set to the number of digits written.
        /// flag ends the line afterwards.
        /// </summary>
        public static void WriteSI(RichTextBox outB, StreamWriter outF, MultiSI x, ref int tot, int width, bool flag)	//write 'x' in base baseO
        {
            int n = Len(x), k = 1;
            long p = baseO, r;
            while (p * baseO <= int.MaxValue) { p *= baseO; k++; }
            int[] w = new int[n];
            Array.Copy(x.V, w, n);
            // Digits are gathered least significant first, k for each division by baseO^k.
            StringBuilder dg = new StringBuilder();
            do
            {
                w = Div1Mag(w, n, p, out r, out n);
                bool top = n == 1 && w[0] == 0;
                for (int j = 0; j < k && !(top && r == 0 && j > 0); j++, r /= baseO)
                    dg.Append((char)(r % baseO < 10 ? '0' + r % baseO : 'A' + r % baseO - 10));
                MuInterrupt();
                if (top || muAbort) break;
            } while (true);
            nOutSI = dg.Length;
            StringBuilder o = new StringBuilder(Neg(x) ? "-" : "");
            for (int i = dg.Length - 1; i >= 0; i--)
            {
                o.Append(dg[i]);
                if (muDpG > 0 && i > 0 && i % muDpG == 0) o.Append(',');
            }
            if (flag) WriteTLn(outB, outF, o.ToString(), ref tot, width);
            else WriteT(outB, outF, o.ToString(), ref tot, width);
        }

        /// <summary>
        /// The highest digit of base b as one upper-case character: "9" for 10, "F" for 16.
        /// </summary>
        public static string MaxDig(int b)
        { return ((char)(b <= 10 ? '0' + b - 1 : 'A' + b - 11)).ToString(); }

        /// <summary>
        /// As st.Remove(index, count), 0-based, with index and count clamped to the string.
        /// </summary>
        public static void Delete(ref string st, int index, int count)
        {
            if (index < 0) index = 0;
            if (index < st.Length && count > 0) st = st.Remove(index, Math.Min(count, st.Length - index));
        }

        //==========================================
        //======  Output                ============

        // Text to the box and the file that are not null. Console text (con) also goes to the log
        // while logg is set.
        static void Emit(RichTextBox outB, StreamWriter outF, string s, bool con)
        {
            if (outB != null && !outB.IsDisposed) outB.AppendText(s);
            if (outF != null) outF.Write(s);
            if (!con || !logg) return;
            try
            {
                if (logW == null && !OpenLog(Common.logFile)) return;
                logW.Write(s);
            }
            catch (Exception e)
            {
                CloseLog();
                Common.ReportError("MultiID log", e.Message);
            }
        }

        static bool Con(RichTextBox outB)
        { return outB != null && Object.ReferenceEquals(outB, outS); }

        /// <summary>
        /// Opens fileName for append as the log and writes a time-stamp line. On success logg is
        /// set; on failure the error is reported and logg stays false.
        /// </summary>
        public static bool OpenLog(string fileName)
        {
            CloseLog();
            try
            {
                logW = new StreamWriter(fileName, true);
                logW.AutoFlush = true;
                logW.WriteLine("Log opened " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                logg = true;
            }
            catch (Exception e)
            {
                logW = null;
                Common.ReportError("OpenLog", e.Message + " (" + fileName + ")");
            }
            return logg;
        }

        public static void CloseLog()	//close the log and clear logg
        {
            logg = false;
            try { if (logW != null) logW.Close(); }
            catch (Exception) { }
            logW = null;
        }

        public static void Write(string s)	//write to the console
        { Emit(outS, null, s, true); }

        public static void Write(RichTextBox outB, StreamWriter outF, string s)	//write to the box and the file not null
        { Emit(outB, outF, s, Con(outB)); }

        public static void WriteLn()
        { Write(nL); }

        public static void WriteLn(string s)
        { Write(s + nL); }

        public static void WriteLn(RichTextBox outB, StreamWriter outF)
        { Write(outB, outF, nL); }

        public static void WriteLn(RichTextBox outB, StreamWriter outF, string s)
        { Write(outB, outF, s + nL); }

        public static void WriteLn2(string s)	//s, then an empty line
        { Write(s + nL + nL); }

        public static void WriteLn2(RichTextBox outB, StreamWriter outF)
        { Write(outB, outF, nL + nL); }

        public static void WriteLn2(RichTextBox outB, StreamWriter outF, string s)
        { Write(outB, outF, s + nL + nL); }

        public static void WriteT(string s)
        { Write(s); }

        public static void WriteT(string s, ref int tot)	//console, 80 columns
        { WT(outS, null, s, ref tot, 80, true); }

        public static void WriteT(RichTextBox outB, StreamWriter outF, string s, ref int tot, int width = 0)	//write, wrapping at width
        { WT(outB, outF, s, ref tot, width, Con(outB)); }

        /// <summary>
        /// tot is the column of the line. With width > 0 nLc is written before any character that
        /// would fall at column width or later (the break is lazy: a full line then ended gets no
        /// empty line), so long strings are split at the column.
        /// </summary>
        static void WT(RichTextBox outB, StreamWriter outF, string s, ref int tot, int width, bool con)
        {
            if (width > 0)
            {
                StringBuilder b = new StringBuilder();
                for (int p = 0, k; p < s.Length; p += k)
                {
                    if (tot >= width) { b.Append(nLc); tot = 0; }
                    k = Math.Min(width - tot, s.Length - p);
                    b.Append(s, p, k); tot += k;
                }
                s = b.ToString();
            }
            else tot += s.Length;
            Emit(outB, outF, s, con);
        }

        public static void WriteTLn(string s, ref int tot)
        { WriteT(s, ref tot); WriteLn(); tot = 0; }

        public static void WriteTLn(RichTextBox outB, StreamWriter outF, string s, ref int tot, int width = 0)
        { WriteT(outB, outF, s, ref tot, width); WriteLn(outB, outF); tot = 0; }

        public static void WriteTLn2(RichTextBox outB, StreamWriter outF, string s, ref int tot, int width)
        { WriteT(outB, outF, s, ref tot, width); WriteLn2(outB, outF); tot = 0; }

        public static void WriteDLn(string s)	//s, then the time since the last TimeDel
        { Write(s); TimeDel(); }

        public static void WriteTDLn(string s)
        { WriteT(s); TimeDel(); }

        public static void WriteStatus(string s)	//answer a status request
        { WriteLn(s); statReq = false; }

        public static void WritenDone(string s)	//report nDone and nToGo
        {
            WriteLn(s + " " + nDone + " done, " + (nToGo == long.MaxValue ? "unknown" : nToGo.ToString()) + " to go");
            statReq2 = false;
        }

        /// <summary>
        /// On a status request or in diagnostics, reports currK/maxK in steps of 5%.
        /// </summary>
        public static void ReportPct()
        {
            if (!statReq2 && !diagOn) return;
            double pct = maxK <= 0 ? 100.0 : Math.Min(100.0, 100.0 * currK / maxK);
            if (pct < oldPct + 5.0) return;
            WriteLn(string.Format("{0:0.000}% complete, DT = {1:0.00} sec.", pct, TimerF() - timeAtStart));
            statReq2 = false;
            oldPct = pct;
        }

        //==========================================
        //======  Time and control      ============

        public static double TimerF()	//seconds since start
        { return clock.Elapsed.TotalSeconds; }

        /// <summary>
        /// Ends the console line; with timeIt the seconds since the last call are added first.
        /// </summary>
        public static void TimeDel()
        {
            double t = TimerF();
            if (timeIt) Write("  DT = " + (t - lastT).ToString("0.00") + " sec.");
            WriteLn();
            lastT = t;
        }

        /// <summary>
        /// Lets the window handle its events, at most once in 50 ms; its Stop and Status buttons
        /// set muAbort and statReq there.
        /// </summary>
        public static void MuInterrupt()
        {
            double t = TimerF();
            if (t - lastEv < 0.05) return;
            lastEv = t;
            Application.DoEvents();
        }

        /// <summary>
        /// Always sets muErr; the message is shown only while muErrRep is set.
        /// </summary>
        public static void MuWriteErr(string s)
        {
            muErr = true;
            if (muErrRep) WriteLn(s);
        }

        public static void Diag(string s)
        { if (diagOn) WriteLn(s); }

        public static void ADiag(string s)
        { if (diagOn) WriteLn(s); }

        public static void ADebug(string s)
        { if (debug) WriteLn(s); }
    }
}

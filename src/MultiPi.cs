/*
 * Computes pi to the working length Calc.fMC by several methods: two Borwein iterations,
 * Gauss-Legendre, a Schoenhage AGM variant and Chudnovsky binary splitting. The iterative methods
 * use SqRtIvF and QuRtIvF, which lower the shared Calc.fMC while they refine a low-precision seed
 * and restore it before returning. Each pi routine resizes its result x to Calc.fMC, checks
 * MultiID.muAbort and muErr between steps, and shrinks x to size 1 when stopped. The Chudnovsky
 * path keeps its series constants in the static fields fA, fB and fJ, sums terms recursively in
 * PiR and reports progress through MultiID counters.
 */
namespace MyNamespace {
	public class MultiPi {
		/// <summary>
		/// Series constants for the Chudnovsky path; they are assigned only by the constructor,
		/// then resized and filled by PiCh and shrunk to size 0 when it finishes.
		/// </summary>
		private static MultiF fA, fB, fJ;

        public MultiPi() {
            fA = new MultiF();
            fB = new MultiF();
            fJ = new MultiF();
        }

        // quartic inverse root
		public static void QuRtIvF(MultiF x, MultiF z) {
			int t, p, fSave;

            int c = 0;

            // Working length is one word above the smaller of z's length and the active length,
            // plus guard words when MultiFD is not expanded, capped at muNMax.
            t = System.Math.Min(z.M, Calc.fMC) + 1;

			// count for not-yet-finished last step
			if (!MultiFD.expanded) {
				t += MultiFD.fGuard;
			}
			if (t > MultiID.muNMax) {
				t = MultiID.muNMax;
			}
			// z is shrunk to one word while w is built, and its length is kept in c so it can be
			// restored. When x and z are the same object this is skipped, because shrinking z
			// would destroy the input.
			if (!object.ReferenceEquals(x, z)) {
				// variables x and z are distinct
				c = z.M;
				MultiFD.ReSizeF(1, z);
			}
			MultiF w = new MultiF(t);
            
			// Above 14 words the result is refined by Newton steps from a low-precision seed;
			// short lengths take two square roots and a reciprocal.
			if (t > 14) {
				// use quintic with working precision progression 7, 13, 25 ...
				MultiF wl = new MultiF(1);
				MultiF t4 = new MultiF(t);
                fSave = Calc.fMC;
                int p14 = 7;
                Calc.fMC = p14 + 2;
                // Recursive call with Calc.fMC = 9 gives a short working length, so it takes the
                // square-root branch and returns the seed w.
                QuRtIvF(x, w);
				while (p14 <= t) {
					p14 += p14;
					if (p14 > t) {
						p14 = t + 1;
					}
					// Halves t + 1, rounding up, until it fits under the doubled p14, so the last
					// step lands exactly on t + 1. For t = 40: p14 goes 14 -> 11, then 22 -> 21,
					// then 42 -> 41, which gives active lengths 13, 23 and 43.
					for (p = t + 1; p > p14; p = (p + 1) / 2);
                    p14 = p;
                    Calc.fMC = p14 + 2;
					// t4 = w * w * w * w
					MultiFD.SqF(w, t4);
					MultiFD.SqF(t4, t4);
					// t4 = 1 - x * w * w * w * w
					if (x.N > p14 + 2) {
						p = x.N - (p14 + 2);
						MultiFD.ReducePrecisionF(p, x, wl);
						MultiFD.MulF(wl, t4, t4);
					}
					else {
						MultiFD.MulF(x, t4, t4);
					}
					MultiFD.SubF(MultiFD.fOne, t4, t4);
					// t4 = w * (1 - x * w * w * w * w)
					MultiFD.MulF(t4, w, t4);
					// t4 = w * (1 - x * w * w * w * w) / 4
					MultiFD.RDiv1F(4, t4);
					// w = w + w * (1 - x * w * w * w * w) / 4
					MultiFD.RAddF(t4, w);
				}
				wl.V = null; // free working space 
				// Calc.fMC is shared by all MultiFD operations, so it must be restored before the
				// final copy and before returning to the caller.
				Calc.fMC = fSave; // restore original active length
                MultiFD.ReSizeF(1, t4); // free working space
			}
			else {
				// square root method
				// w = sqrt(sqrt(x))
				MultiFD.SqRootF(x, w);
				MultiFD.SqRootF(w, w);
				MultiFD.DivF(MultiFD.fOne, w, w);
			}
			if (!object.ReferenceEquals(x, z)) {
                // variables x and z are distinct
				MultiFD.ReSizeF(c, z);
			}
			MultiFD.SetToF(w, z);
		}

		// square root inverse
		public static void SqRtIvF(MultiF x, MultiF z) {
			int t, p, fSave;
            int c = 0;
            // Same length, aliasing and seed scheme as QuRtIvF. Only the Newton step differs: w +=
            // w * (1 - x * w^2) / 2, which converges to 1/sqrt(x).
            t = System.Math.Min(z.M, Calc.fMC) + 1;
			// count for not-yet-finished last step and add to size of working area
			if (!MultiFD.expanded) {
				t += MultiFD.fGuard;
			}
			if (t > MultiID.muNMax) {
				t = MultiID.muNMax;
			}
			if (!object.ReferenceEquals(x, z)) {
				// variables x and z are distinct
				c = z.M;
				MultiFD.ReSizeF(1, z);
			}
			MultiF w = new MultiF(t);
			if (t > 14) {
				// use quintic with working precision progression 7, 13, 25 ...
				MultiF wl = new MultiF(1);
				MultiF t3 = new MultiF(t);
                fSave = Calc.fMC;
                int p14 = 7;
                Calc.fMC = p14 + 2;
                SqRtIvF(x, w);
				while (p14 <= t) {
					p14 += p14;
					if (p14 > t) {
						p14 = t + 1;
					}
					for (p = t + 1; p > p14; p = (p + 1) / 2);
                    p14 = p;
					Calc.fMC = p14 + 2;
					// t3 = x * w * w
					if (x.N > p14 + 2) {
						p = x.N - (p14 + 2);
						MultiFD.ReducePrecisionF(p, x, wl);
						MultiFD.MulF(wl, w, t3);
					}
					else {
						MultiFD.MulF(x, w, t3);
					}
					MultiFD.MulF(t3, w, t3);
					// t3 = 1 - x * w * w
					MultiFD.SubF(MultiFD.fOne, t3, t3);
					// w = w + w * (1 - x * w * w) / 2
					MultiFD.MulF(t3, w, t3);
					MultiFD.RDiv1F(2, t3);
					MultiFD.RAddF(t3, w);
				}
				wl.V = null; // free working space 
				Calc.fMC = fSave; // restore original active length
                MultiFD.ReSizeF(1, t3); // free working space
			}
			else {
				// square root method
				MultiFD.SqRootF(x, w);
				// Short lengths compute 1/sqrt(x) directly as a reciprocal of the square root.
				MultiFD.DivF(MultiFD.fOne, w, w);
			}
			if (!object.ReferenceEquals(x, z)) {
				// variables x and z are distinct
				MultiFD.ReSizeF(c, z);
			}
			MultiFD.SetToF(w, z);
		}

		// Pi as per Borwein's Pi_a algorithm, not recommended
		public static void PiAa(MultiF x) {
			int i, j, n;
            string s;

            double tim1 = MultiID.TimerF();
			MultiFD.ReSizeF(Calc.fMC, x);

            double digits;
            MultiF a = new MultiF(Calc.fMC);
            MultiF r = new MultiF(Calc.fMC);
            MultiF R = new MultiF(2);
            // Iteration count grows with log2 of the digit count. For fMC * muDMax = 1000: 1024 *
            // 1003 / 2788 is about 368.4, log2 is about 8.5, so n = 8 + 2 = 10.
            n = (int)(System.Math.Log(1024.0 * (Calc.fMC * MultiID.muDMax + 3.0) / 2788.0) / System.Math.Log(2.0)) + 2;
            Common.DoubleSpace();
			digits = (Calc.fMC - 1) * MultiID.muDMax + 1;
			s = "  Starting to compute Pi by Borwein algorithm a, " + digits + " decimal digits";
			MultiID.WriteLn(s);
			if (MultiID.muAbort || MultiID.muErr) {
				MultiFD.ReSizeF(1, x);
				return;
			}
			// Start values: x = 0.5 and r = 1/sqrt(2). R holds only the signed powers -1, -2, -4
			// ..., so two words are enough.
			MultiFD.ValueF10("0.5", out i, x);
			MultiFD.SetTo1F(2, r);
			SqRtIvF(r, r);
			MultiFD.SetTo1F(-1, R);
			for (j = 1; j <= n; j++) {
				MultiID.MuInterrupt();
				if (MultiID.muErr) {
					break;
				}
				if (MultiID.muAbort) {
					MultiID.Diag("Operator abort");
					break;
				}
				s = "  Start of iteration " + j + " of " + n;
				MultiID.Write(s);
				MultiID.TimeDel();
				// r becomes 1/sqrt(1 - r^2); the next lines form (r - 1)/(r + 1). This equals (1 -
				// s)/(1 + s) for s = sqrt(1 - r^2), so a reciprocal square root replaces a square
				// root.
				MultiFD.RSqF(r);
				MultiFD.ChSF(r);
				MultiFD.RAdd1F(1, r);
				SqRtIvF(r, r);
				MultiFD.Add1F(r, 1, a);
				MultiFD.RAdd1F(-1, r);
				MultiFD.RDivF(a, r);
				MultiFD.RAddF(R, R); // + R
				MultiFD.Add1F(r, 1, a);
				MultiFD.RSqF(a);
				// x becomes (1 + r)^2 * x + R * r, with R already doubled for this iteration.
				MultiFD.RMulF(a, x); // a * x
				MultiFD.MulF(r, R, a); // r * R
				MultiFD.RAddF(a, x); // + a   = x
			}
			if (!MultiID.muAbort && !MultiID.muErr) {
				MultiID.Write("  All done but inverting alpha");
				MultiID.TimeDel();
				// x converges to 1/pi, so the last step is the reciprocal 1/x.
				MultiFD.SetTo1F(1, a);
				MultiFD.DivF(a, x, x);
				MultiID.WriteLn2("  All done computing Pi");
				double dT = MultiID.TimerF() - tim1;
				s = string.Format("PiAa, DT = {0:0.00} sec.  ", dT);
				MultiID.WriteTDLn(s);
			}
			else {
				MultiFD.ReSizeF(1, x);
			}
		}

		// Pi as per Borwein's Pi_b algorithm
		public static void PiAb(MultiF x) {
            int i, j, n;
            string s;

            double tim1 = MultiID.TimerF();
            MultiFD.ReSizeF(Calc.fMC, x);

            double digits;
            MultiF a = new MultiF(Calc.fMC);
            MultiF R = new MultiF(Calc.fMC);
            MultiF r = new MultiF(2);

            // Quartic convergence, so a base-4 logarithm is used. For 1000 digits, log4(368.4) is
            // about 4.26, so n = 5.
            n = (int)(System.Math.Log(1024.0 * (Calc.fMC * MultiID.muDMax + 3.0) / 2788.0) / System.Math.Log(4.0)) + 1;
            Common.DoubleSpace();
			digits = (Calc.fMC - 1) * MultiID.muDMax + 1;
			s = "  Starting to compute Pi by Borwein algorithm b, " + digits + " decimal digits";
			MultiID.WriteLn(s);
			if (MultiID.muAbort || MultiID.muErr) {
				MultiFD.ReSizeF(1, x);
				return;
			}
			// R = 1/sqrt(0.5) = sqrt(2). Then x = 6 - 4*sqrt(2) and R = sqrt(2) - 1; r starts at
			// -2 and is multiplied by 4 in each pass.
			MultiFD.ValueF10("0.5", out i, R);
			SqRtIvF(R, R);
			MultiFD.SetToF(R, x);
			MultiFD.RAdd1F(-1, R);
			MultiFD.RMul1F(-4, x);
			MultiFD.RAdd1F(6, x);
			MultiFD.SetTo1F(-2, r);
			for (j = 1; j <= n; j++) {
				MultiID.MuInterrupt();
				if (MultiID.muErr) {
					break;
				}
				if (MultiID.muAbort) {
					MultiID.Diag("Operator abort");
					break;
				}
				s = "  Start of iteration " + j + " of " + n;
				MultiID.Write(s);
				MultiID.TimeDel();
				// R becomes (1 - R^4)^(-1/4); the next lines form (R - 1)/(R + 1).
				MultiFD.RSqF(R); // R *= R
				MultiFD.RSqF(R); // R *= R;
				MultiFD.ChSF(R);
				MultiFD.RAdd1F(1, R);
				QuRtIvF(R, R);
				MultiFD.Add1F(R, 1, a);
				MultiFD.RAdd1F(-1, R);
				MultiFD.RDivF(a, R);
				MultiFD.RMul1F(4, r); // r * 4
				MultiFD.Add1F(R, 1, a);
				MultiFD.RSqF(a);
				MultiFD.RSqF(a);
				MultiFD.RMulF(a, x); // a * x
				// The added term is r * R * (1 + R + R^2), after x has been scaled by (1 + R)^4.
				MultiFD.Add1F(R, 1, a);
				MultiFD.RMulF(R, a);
				MultiFD.RAdd1F(1, a);
				MultiFD.RMulF(R, a);
				MultiFD.RMulF(r, a); // r * a
				MultiFD.RAddF(a, x); // + a   = x
			}
			if (!MultiID.muAbort && !MultiID.muErr) {
				MultiID.Write("  All done but inverting alpha");
				MultiID.TimeDel();
				// As in PiAa, x approaches 1/pi and is inverted.
				MultiFD.SetTo1F(1, a);
				MultiFD.DivF(a, x, x);
                MultiID.WriteLn2("  All done computing Pi");
                double dT = MultiID.TimerF() - tim1;
                s = string.Format("PiAb, DT = {0:0.00} sec.  ", dT);
                MultiID.WriteTDLn(s);
			}
			else {
				MultiFD.ReSizeF(1, x);
			}
		}

        // Pi as per Gauss-Legendre algorithm
        // note the correction to Brent's proposal: pi approx = l^2 / t (as per Ooura)
        public static void PiGL(MultiF x, bool SpeedUp) {
			int i, j, n;
			float var;
			float varMax;
			string s;

			double tim1 = MultiID.TimerF();
			MultiFD.ReSizeF(Calc.fMC, x);

			double digits;
			MultiF y = new MultiF(Calc.fMC);
			MultiF p = new MultiF(Calc.fMC);
			MultiF a = new MultiF(Calc.fMC);
			MultiF R = new MultiF(2);

			// Same log2 estimate as PiAa, plus 1: 9 iterations for 1000 digits.
			n = (int)(System.Math.Log(1024.0 * (Calc.fMC * MultiID.muDMax + 3.0) / 2788.0) / System.Math.Log(2.0)) + 1;
			// speed up
			var = 0;
			// With SpeedUp, var doubles each pass before use, and its integer part goes to
			// SqRootF. If muDMax were 4, var would start at about 0.34 and pass 0, 1, 2, 5 ... in
			// successive iterations. Without SpeedUp it stays 0.
			varMax = (float)(1.36328125 / MultiID.muDMax);
            if (SpeedUp) {
                var = varMax;
            }
            Common.DoubleSpace();
			digits = (Calc.fMC - 1) * MultiID.muDMax + 1;
			s = "  Starting to compute Pi by Gauss-Legendre algorithm, " + digits + " decimal digits";
			i = 0;
			MultiID.WriteT(s, ref i);
			if (SpeedUp) {
				MultiID.WriteTLn("", ref i);
			}
			else {
				MultiID.WriteTLn(" without speed up", ref i);
			}
			// Start: x = 1, a = 1/sqrt(2), y = 0.25, R = -1.
			MultiFD.SetTo1F(1, x);
			MultiFD.SetTo1F(2, a);
			SqRtIvF(a, a);
			MultiFD.ValueF10("0.25", out i, y);
			MultiFD.SetTo1F(-1, R);
			for (j = 1; j <= n; j++) {
				MultiID.MuInterrupt();
				if (MultiID.muErr) {
					break;
				}
				if (MultiID.muAbort) {
					MultiID.Diag("Operator abort");
					break;
				}
				s = "  Start of iteration " + j + " of " + n;
				MultiID.Write(s);
				MultiID.TimeDel();
				// p keeps the old x, so after the mean is taken p - x is the change, and y gains R
				// * (change)^2 with R = -1, -2, -4 ...
				MultiFD.SetToF(x, p); // p = x;
				MultiFD.RAddF(a, x); // x += a;
				MultiFD.RDiv1F(2, x); // x /= 2;
				MultiFD.RMulF(p, a); // a *= p;
				var += var;
				MultiFD.SqRootF(a, x, (int)var, a); // a ^= 1/2;
				MultiFD.RSubF(x, p); // p -= x;
				MultiFD.RSqF(p); // p *= p;
				MultiFD.RMulF(R, p); // p *= R;
				MultiFD.RAddF(p, y); // y += p;
				MultiFD.RAddF(R, R); // R += R;
			}
			if (!MultiID.muAbort && !MultiID.muErr) {
				MultiID.Write("  All done but ((x+y)^2) / (4*t)");
				MultiID.TimeDel();
				// Result is (x + a)^2 / y * 0.25; R is reused to hold 0.25.
				MultiFD.RAddF(a, x);
				MultiFD.RSqF(x);
				MultiFD.RDivF(y, x);
				MultiFD.ValueF10("0.25", out i, R);
				MultiFD.RMulF(R, x);
                MultiID.WriteLn2("  All done computing Pi");
                double dT = MultiID.TimerF() - tim1;
                s = string.Format("PiGL, DT = {0:0.00} sec.  ", dT);
                MultiID.WriteTDLn(s);
			}
			else {
				MultiFD.ReSizeF(1, x);
			}
		}

		// Pi as per Schoenhage's AGM = arithmetic-geometric mean algorithm
		public static void PiAGM(MultiF x, bool SpeedUp) {
			int i, j, n, k;
            string s;
			long deltaK;
			int scale;
			// pr keeps the entry active length for the stopping test.
			int pr = Calc.fMC;

			double tim1 = MultiID.TimerF();
			MultiFD.ReSizeF(Calc.fMC, x);

			MultiF a = new MultiF(Calc.fMC);
			MultiF p = new MultiF(Calc.fMC);
			MultiF t = new MultiF(Calc.fMC);
			MultiF y = new MultiF(Calc.fMC);

			k = (int)(System.Math.Log(1024.0 * (Calc.fMC * MultiID.muDMax + 3.0) / 2788.0) / System.Math.Log(2.0)) + 1;
            Common.DoubleSpace();
			n = (Calc.fMC - 1) * MultiID.muDMax + 1;
			s = "  Starting to compute Pi by Schoenhage's AGM algorithm, " + n + " decimal digits";
			MultiID.WriteLn(s);
			if (MultiID.muAbort || MultiID.muErr) {
				MultiFD.ReSizeF(1, x);
				return;
			}
			// SpeedUp loads the closed-form values the first pass would produce from the plain
			// start, such as t = sqrt(2)/2 - 0.25, and then begins at i = 1. The plain start runs
			// that pass, so k is raised by one for the progress display.
			if (SpeedUp) {
				MultiFD.SetTo1F(2, p); // p = 2;
				SqRtIvF(p, p); // 1 / sqrt(2)
				MultiFD.Div1F(p, 2, x); // x = p / 2
				MultiFD.SetToF(x, t); // t = x;
				MultiFD.ValueF10("0.5", out i, a);
				MultiFD.AddF(a, x, a); // a += x;
				MultiFD.ValueF10("0.125", out i, y);
				MultiFD.SubF(t, y, t); // t -= y;
				MultiFD.Mul1F(y, 3, y);
				MultiFD.AddF(x, y, x);
				MultiFD.Mul1F(t, 2, t);
				i = 1;
			}
			else {
				MultiFD.SetTo1F(1, a); // a = 1;
				MultiFD.SetTo1F(1, x); // x = 1;
				MultiFD.ValueF10("0.5", out i, p); // p = 1 / 2;
				MultiFD.SetToF(p, t); // t = p;
				i = 0;
				k++; // add 1 to work reduction progression index
			}
			deltaK = 0;
			j = 1;
			// Runs at most 30 passes, whatever the precision.
			for (; i < 30; i++) {
				MultiID.MuInterrupt();
				if (MultiID.muErr) {
					break;
				}
				if (MultiID.muAbort) {
					MultiID.Diag("Operator abort");
					break;
				}
				s = "  Start of iteration " + j + " of " + k;
				MultiID.Write(s);
				MultiID.TimeDel();
				MultiFD.AddF(x, p, y); // y = x + p;
				MultiFD.Div1F(y, 4, y); // y /= 4;
				MultiFD.SqRootF(p, p); // p = sqrt(p);
				MultiFD.AddF(a, p, a); // a += p;
				MultiFD.Div1F(a, 2, a); // a /= 2;
				MultiFD.SqF(a, x); // x = a * a;
				MultiFD.SubF(x, y, p); // p = x - y;
				MultiFD.Mul1F(p, 2, p); // p += p;
				MultiFD.SubF(x, p, y); // y = x - p;
				// + binds tighter than <<, so scale = 2^(i + 1): 2 for i = 0, 16 for i = 3.
				scale = 1 << i + 1;
				MultiFD.Mul1F(y, scale, y); // y *= scale;
				MultiFD.SubF(t, y, t); // t -= y;
				// deltaK comes from the previous pass, so the loop stops one pass after the
				// correction's y.N and y.C give at least pr / 2.
				if (deltaK >= pr / 2) {
					break;
				}
				deltaK = -y.N - y.C - 2;
				j++;
			}
			if (!MultiID.muAbort && !MultiID.muErr) {
				MultiID.Write("  All done but calculation pi = 2*a*a/t");
				MultiID.TimeDel();
				// x = 2 * a^2 / t; a is overwritten because it is no longer needed.
				MultiFD.SqF(a, a); // a *= a;
				MultiFD.Mul1F(a, 2, a); // a *= 2;
				MultiFD.DivF(a, t, x); // x = a / t;
                MultiID.WriteLn2("  All done computing Pi");
                double dT = MultiID.TimerF() - tim1;
                s = string.Format("PiAGM, DT = {0:0.00} sec.  ", dT);
                MultiID.WriteTDLn(s);
			}
			else {
				MultiFD.ReSizeF(1, x);
			}
		}
		
		/**** Chudnovsky brothers ****/
		
		private static MultiF Ba(int n) {
			// Term numerator fA + fB * n. term.S is set true exactly for odd n.
			MultiF term = new MultiF(Calc.fMC);
			term &= fA + fB * n;
			term.S = ((n & 1) == 1);
			return term;
		}
		
		/// <summary>
		/// For n &gt; 0 gives (6n - 1)(2n - 1)(6n - 5); n = 0 gives one. nF needs only two words to
		/// hold the small integer n.
		/// </summary>
		private static MultiF Bp(int n) {
			if (n == 0) {
				return MultiFD.fOne;
			}
			MultiF nF = new MultiF(2);
			nF &= n;
			MultiF sixN = new MultiF(Calc.fMC);
			sixN &= MultiFD.fSix * nF;
			return (sixN - MultiFD.fOne) * (MultiFD.fTwo * nF - MultiFD.fOne) * (sixN - MultiFD.fFive);
		}
		
		/// <summary>
		/// For n &gt; 0 gives fJ * n^3; n = 0 gives one.
		/// </summary>
		private static MultiF Bq(int n) {
			if (n == 0) {
				return MultiFD.fOne;
			}
			MultiF nF = new MultiF(2);
			nF &= n;
			return fJ * nF * nF * nF;
		}
		
		/// <summary>
		/// Prints only when statReq2 or diagOn is set, and only in steps of at least five percent.
		/// statReq2 is cleared after each line, so the next line needs a new request unless diagOn
		/// is set.
		/// </summary>
		public static void ReportPiCh() {
			if (!MultiID.statReq2 && !MultiID.diagOn) {
				return;
			}
			double percentage = 100.0 * MultiID.currK / MultiID.maxK;
			if (percentage > 100.0) {
				percentage = 100.0;
			}
			if (percentage >= MultiID.oldPct + 5.0) {
				double timeDelta = MultiID.TimerF() - MultiID.timeAtStart;
				MultiID.WriteLn(string.Format("PiCh: {0:0.000}% complete, DT = {1:0.00} sec.  ", percentage, timeDelta));
				MultiID.statReq2 = false;
				MultiID.oldPct = percentage;
			}
		}
		
		/// <summary>
		/// Binary splitting over terms n1 to n2 - 1: fills fT and fQ and, unless fP compares equal
		/// to MultiFD.fZero, fP.
		/// </summary>
		private static void PiR(int n1, int n2, MultiF fT, MultiF fQ, MultiF fP) {
			if (MultiID.muErr) {
				return;
			}
			if (MultiID.muAbort) {
				MultiID.Diag("Operator abort");
				return;
			}
			MultiF p1;
			MultiF p2;
			MultiF p3;
			// Spans of one to four terms are expanded directly; wider spans are halved.
			switch (n2 - n1) {
			case 0:
				n2 = n1;
				MultiID.Write("PiCh case 0: n1 = " + n1);
				break;
			case 1:
				p1 = new MultiF(Calc.fMC);
				p1 &= Bp(n1);
				fT &= Ba(n1) * p1;
				fQ &= Bq(n1);
				if (fP != MultiFD.fZero) {
					fP &= p1;
				}
				MultiID.currK += 1L;
				MultiID.Write("PiCh case 1: n1 = " + n1);
				break;
			case 2:
				p1 = new MultiF(Calc.fMC);
				p1 &= Bp(n1);
				p2 = new MultiF(Calc.fMC);
				p2 &= p1 * Bp(n1 + 1);
				MultiF q2 = new MultiF(Calc.fMC);
				q2 &= Bq(n1 + 1);
				// Two terms: T = q2 * a0 * p1 + a1 * p1 * Bp(n1 + 1), the same result as merging
				// two one-term spans.
				fT &= q2 * Ba(n1) * p1 + Ba(n1 + 1) * p2;
				fQ &= Bq(n1) * q2;
				if (fP != MultiFD.fZero) {
					fP &= p2;
				}
				// These increments, and n2 - n1 for a merge, feed the progress percentage measured
				// against maxK.
				MultiID.currK += 4L;
				break;
			case 3:
				p1 = new MultiF(Calc.fMC);
				p1 &= Bp(n1);
				p2 = new MultiF(Calc.fMC);
				p2 &= p1 * Bp(n1 + 1);
				p3 = new MultiF(Calc.fMC);
				p3 &= p2 * Bp(n1 + 2);
				MultiF q3 = new MultiF(Calc.fMC);
				q3 &= Bq(n1 + 2);
				MultiF q23 = new MultiF(Calc.fMC);
				q23 &= Bq(n1 + 1) * q3;
				fT &= q23 * Ba(n1) * p1 + q3 * Ba(n1 + 1) * p2 + Ba(n1 + 2) * p3;
				fQ &= Bq(n1) * q23;
				if (fP != MultiFD.fZero) {
					fP &= p3;
				}
				MultiID.currK += 8L;
				break;
			case 4:
				p1 = new MultiF(Calc.fMC);
				p1 &= Bp(n1);
				p2 = new MultiF(Calc.fMC);
				p2 &= p1 * Bp(n1 + 1);
				p3 = new MultiF(Calc.fMC);
				p3 &= p2 * Bp(n1 + 2);
				MultiF p4 = new MultiF(Calc.fMC);
				p4 &= p3 * Bp(n1 + 3);
				MultiF q4 = new MultiF(Calc.fMC);
				q4 &= Bq(n1 + 3);
				MultiF q34 = new MultiF(Calc.fMC);
				q34 &= Bq(n1 + 2) * q4;
				MultiF q234 = new MultiF(Calc.fMC);
				q234 &= Bq(n1 + 1) * q34;
				fT &= q234 * Ba(n1) * p1 + q34 * Ba(n1 + 1) * p2 + q4 * Ba(n1 + 2) * p3 + Ba(n1 + 3) * p4;
				fQ &= Bq(n1) * q234;
				if (fP != MultiFD.fZero) {
					fP &= p4;
				}
				MultiID.currK += 12L;
				break;
			default:
				int mid = (n1 + n2) / 2;
				MultiF tLeft = new MultiF(Calc.fMC);
				MultiF qLeft = new MultiF(Calc.fMC);
				MultiF tRight = new MultiF(Calc.fMC);
				MultiF qRight = new MultiF(Calc.fMC);
				MultiF pLeft = new MultiF(Calc.fMC);
				MultiF pRight = new MultiF(Calc.fMC);
                // The left half always produces P, because the merge multiplies tRight by pLeft.
                // The right half's P is only needed when the caller wants fP.
                pLeft &= MultiFD.fOne;
                pRight &= fP;
				if (fP == MultiFD.fZero) {
					pRight &= MultiFD.fZero;
				}
				else {
                    pRight &= MultiFD.fOne;
				}

                PiR(n1, mid, tLeft, qLeft, pLeft);
                PiR(mid, n2, tRight, qRight, pRight);

				// Merge: T = Q_right * T_left + P_left * T_right, with Q and P multiplied across
				// the halves.
				fT &= qRight * tLeft + pLeft * tRight;
				fQ &= qLeft * qRight;
				if (fP != MultiFD.fZero) {
					fP &= pLeft * pRight;
				}
				MultiID.currK += n2 - n1;
                MultiID.MuInterrupt();
				break;
			}
			ReportPiCh();
		}
		
		// Pi as per the Chudnovsky brothers' binary splitting algorithm
		public static void PiCh(MultiF x) {
			MultiID.timeAtStart = MultiID.TimerF();
			int k;
			MultiID.WriteLn("Using the Chudnovsky brothers' binary splitting algorithm to compute Pi");
			MultiFD.ReSizeF(Calc.fMC, fA);
			MultiFD.ReSizeF(Calc.fMC, fB);
			MultiFD.ReSizeF(Calc.fMC, fJ);
			MultiF sumT = new MultiF(Calc.fMC);
			MultiF sumQ = new MultiF(Calc.fMC);
			// fJ is built by three multiplications to give 107701824 * 101568 * 1000.
			fA &= 13591409;
			fB &= 545140134;
			fJ &= 107701824;
            fJ *= 101568;
			fJ *= 1000;
			int digits = Calc.fMC * MultiID.muDMax;
			// Term count is digits * ln(10) divided by the constant. For 1000 digits: 2302.6 /
			// 32.65 gives k = 70.
			k = (int)(digits * System.Math.Log(10) / 32.65445004177);
			// Progress total k * (log2 k + 1); for k = 70 this is 499.
			MultiID.maxK = (int)(k * (System.Math.Log(k) / System.Math.Log(2.0) + 1.0));
			MultiID.currK = 0;
			MultiID.oldPct = 0.0;
			MultiF noP = new MultiF();
			// Sums terms 0 to k. noP is passed as fP, which decides whether the top level fills P.
			PiR(0, k + 1, sumT, sumQ, noP);
			// currK is forced to maxK so a final 100% report is printed if one was still missing.
			MultiID.currK = MultiID.maxK;
			if (MultiID.oldPct < 100.0) {
				ReportPiCh();
			}
			// On abort or error the sums are incomplete, so x is shrunk to mark no result.
			if (MultiID.muAbort || MultiID.muErr) {
				MultiFD.ReSizeF(1, x);
				return;
			}
			// fA and fB are reused as scratch: fB = 1/sqrt(640320) and fA = fB * sumT, giving x =
			// 53360 * sqrt(640320) * sumQ / sumT.
			fA &= 640320;
			SqRtIvF(fA, fB);
			fA &= fB * sumT;
			MultiFD.ReSizeF(Calc.fMC, x);
			x &= 53360 * sumQ / fA;
			
			// The constants are shrunk to size 0 to release their space; the next PiCh call
			// resizes and refills them.
			MultiFD.ReSizeF(0, fA);
			MultiFD.ReSizeF(0, fB);
			MultiFD.ReSizeF(0, fJ);
		}
	}
}

/*
 * Extended-precision trigonometric, arctangent, modulo, mean and incomplete-gamma functions that
 * read MultiF operands and write their result into the shared Common.nList slot zI. Most public
 * entry points save MultiFD.expanded, Calc.fMC and MultiID.mMax, call Expand, compute, restore
 * those three values and normalize zI, so callers keep their own precision. Pi and Ln10 are cached
 * as named list entries and as files in Common.homeDir. Sine runs SinQuadN (quadrant reduction),
 * then MSinN (repeated division by 3), then the SSinN Taylor series, then triple-angle rebuilding;
 * cosine and tangent are built on it. Arctangent follows the same pattern through ATanN, MATanN
 * (half-angle reduction) and the SATanN series.
 */
using System;
using System.Windows.Forms;

namespace MyNamespace
{
	public partial class XPCalLst
	{
		/// <summary>
		/// Returns the slot of the named entry "Pi" holding at least Calc.fMC words, trimming a
		/// longer cached value with NormN. Otherwise it creates the entry if needed, loads Pi.XPN,
		/// or computes pi with MultiPi.PiAb and saves it for later runs.
		/// </summary>
		public static int GetPiPtr ()
		{
			int ptrPi;			
			Common.LFind ("Pi", out ptrPi);
			// A cached value at least as long as the working precision is reused; a shorter one
			// falls through and is reloaded or recomputed into the same slot.
			if (ptrPi != 0 && Common.nList [ptrPi].N >= Calc.fMC) {
				if (Common.nList [ptrPi].N > Calc.fMC)
					Calc.NormN (ptrPi);
				return ptrPi;
			}
			if (ptrPi == 0)
				Common.InitNAdd (1, "Pi", out ptrPi);
			// Try to find in file pi
			if (!Calc.ReadFile ("Pi.XPN", ptrPi)) {
				MultiPi.PiAb (Common.nList [ptrPi]);
				SaveXPN ("Pi.XPN", ptrPi);
			}
			// The loaded or computed value should match fMC exactly; a mismatch is only reported,
			// and the slot is still returned.
			if (Common.nList [ptrPi].N != Calc.fMC) {
				MultiID.WriteLn ("Error in Pi, N = " + (Common.nList [ptrPi].N * MultiID.muDMax - 3).ToString ()
					+ ", M = " + (Calc.fMC * MultiID.muDMax - 3).ToString ());
			}
			return ptrPi;
		}
		
		/// <summary>
		/// Copies pi into zI at expanded precision, then restores the caller's precision state, so
		/// zI holds more words than fMC until it is normalized elsewhere.
		/// </summary>
		public static void SetToPiN (int zI)
		{
			bool expandedSave = MultiFD.expanded;
			int fMCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			int ptrPi;
			ptrPi = GetPiPtr ();
			Calc.SetToII (ptrPi, zI);
			MultiFD.expanded = expandedSave;
			Calc.fMC = fMCSave;
			MultiID.mMax = fMaxSave;
			return;
		}
		/// <summary>
		/// Same caching scheme as GetPiPtr for the named entry "Ln10" and the file Ln10.XPN.
		/// </summary>
		public static int GetLn10Ptr ()
		{
			int ptrLn10;			
			Common.LFind ("Ln10", out ptrLn10);
			if (ptrLn10 != 0 && Common.nList [ptrLn10].N >= Calc.fMC) {
				if (Common.nList [ptrLn10].N > Calc.fMC)
					Calc.NormN (ptrLn10);
				return ptrLn10;
			}
			if (ptrLn10 == 0)
				Common.InitNAdd (1, "Ln10", out ptrLn10);
			// Try to find in file Ln10
			if (!Calc.ReadFile ("Ln10.XPN", ptrLn10)) {
				// MLnLN is given 1/10 rather than 10, and ChSN negates the result afterwards; for
				// a logarithm, ln(1/10) = -ln 10.
				MultiF SF = new MultiF (1);
				MultiFD.SetTo1F (1, SF);
				MultiFD.RDiv1F (10, SF);
				MLnLN (SF, false, ptrLn10);
				Common.ChSN (ptrLn10);
				MultiFD.DoneF (SF);
				SaveXPN ("Ln10.XPN", ptrLn10);
			}
			if (Common.nList [ptrLn10].N != Calc.fMC) {
				MultiID.WriteLn ("Error in Ln10, fMC = " + Calc.fMC.ToString ());
			}
			return ptrLn10;
		}
		/// <summary>
		/// Keeps a computed constant in homeDir for Calc.ReadFile, in base 10 and without the page
		/// echo; a stopped computation or a file that cannot be written is skipped.
		/// </summary>
		static void SaveXPN (string file, int zI)
		{
			// quiet and baseO are restored after the try block, so a write failure swallowed by
			// the catch still leaves both as the caller had them.
			bool quietSave = Common.quiet;
			int baseSave = MultiID.baseO;
			Common.quiet = true;
			MultiID.baseO = 10;
			try {
				if (!MultiID.muAbort)
					using (System.IO.StreamWriter w = new System.IO.StreamWriter (System.IO.Path.Combine (Common.homeDir, file)))
						FormatN (w, Common.nList [zI].Nm, Common.nList [zI]);
			} catch (Exception) {
			}
			Common.quiet = quietSave;
			MultiID.baseO = baseSave;
		}
		public static void SetToLn10N (int zI)
		{
			bool expandedSave = MultiFD.expanded;
			int fMCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			int ptrLn10;
			ptrLn10 = GetLn10Ptr ();
			Calc.SetToII (ptrLn10, zI);
			MultiFD.expanded = expandedSave;
			Calc.fMC = fMCSave;
			MultiID.mMax = fMaxSave;
			return;
		}
		/// <summary>
		/// Copies zI into the "FMB" entry, creating that entry if it is missing; when zI is already
		/// that entry there is nothing to copy.
		/// </summary>
		public static void SetFMBN (int zI)
		{
			int n;
			Common.LFindAdd ("FMB", out n);
			if (n == zI)
				return;
			Calc.SetToII (zI, n);
			return;
		}
		/// <summary>
		/// Replaces zI with zI modulo the FMB value when Common.FMBIok accepts it; a zero modulus
		/// is skipped, so Mod is never asked to divide by zero.
		/// </summary>
		public static void ModFMBN (MultiF x, int zI)
		{
			int n;
			if (Common.FMBIok (zI, out n)) {
				if (!Common.ZTestN (n))
					RModN (Common.nList [n], zI);
			}
			return;
		}
		public static void RModFMBN (int zI)
		{
			ModFMBN (Common.nList [zI], zI);
			return;
		}
		/// <summary>
		/// Sums sin x = x - x^3/3! + x^5/5! - ... for a small |x| that MSinN has already reduced.
		/// The precision of each new term shrinks as terms get smaller, and the sign of x is
		/// applied at the end.
		/// </summary>
		public static void SSinN (MultiF x, int zI)
		{
			// For an exponent this far below zero, sin x equals x to working precision, so x is
			// returned as is. MSinN has already converted it to radians.
			if (x.C < -715860649) {
				Calc.SetToN (x, zI);
				return;
			}
			int expN;
			bool xSgn;
			int fCSave = Calc.fMC;				//Save initial value of fC
			int fMaxSave = MultiID.mMax;
			int hC = Calc.fMC;
			
			MultiF hF = new MultiF (2);				// To hold 0.5, 1.0, or a reduced x; 
			MultiF xF = new MultiF (Calc.fMC);		// To hold x
			MultiF powF = new MultiF (Calc.fMC);	// To hold power series
			MultiF s0F = new MultiF (Calc.fMC);		// To hold x as first member of series
			
			xSgn = x.S;
			MultiFD.SetToF (x, xF);
			xF.S = false;
			// hF is the running factorial index: it steps 2, 3 for the first term, then 4, 5, and
			// so on.
			MultiFD.SetTo1F (1, hF);
			MultiFD.SqF (xF, powF);
			MultiFD.ChSF (powF);					// powF = -x^2 for series
			MultiFD.SetToF (xF, s0F);					// s0F = x = first member of series
			bool done = false;
			MultiID.nDone = 1;
			while (!done) {
				// Each pass turns the previous term into the next one: multiplying by -x^2 and
				// dividing by the next two indexes gives -x^3/6, then x^5/120, and so on.
				MultiFD.RMulF (powF, xF);					// Old xF was 1.0
				MultiFD.RAdd1F (1, hF);						// Old hF was 1.0
				MultiFD.RDivF (hF, xF);						// x<1.0 for series: powF*old_xF/old_hF/old_xF/old_hF/old_xF/...
				MultiFD.RAdd1F (1, hF);						// old_hF was usually 2.0
				MultiFD.RDivF (hF, xF);
				// Full precision is put back before the test, so nToGo is always measured against
				// the caller's fMC and not against the shrunken term precision.
				Calc.fMC = fCSave;
				MultiID.mMax = fMaxSave;
				// nToGo is the number of words by which the term still reaches into the sum at
				// full precision. With fMC 10, N + C of 1 for the sum and -3 for the term, l = 10
				// - 1 - 3 = 6. The series stops once l is negative. The value is clamped because
				// the int sum can pass the int range.
				long l = Calc.fMC - s0F.N - s0F.C + xF.N + xF.C;
				if (l > int.MaxValue)
					l = int.MaxValue;
				if (l < int.MinValue)
					l = int.MinValue;
				MultiID.nToGo = (int)l;
				
				MultiID.nDone++;
				if (MultiID.statReq2)
					MultiID.WritenDone ("SSinN: series");
				if (MultiID.nToGo < 0 || MultiFD.ZTestF (xF) || MultiID.muErr || MultiID.muAbort) {
					done = true;
				} else {
					MultiFD.RAddF (xF, s0F);
					// The next term only needs nToGo + 1 words. fMC can only drop below its lowest
					// value so far (hC), and the term and power are shifted right to that length
					// so later multiplications are cheaper.
					Calc.fMC = (int)MultiID.nToGo + 1;
					if (Calc.fMC < hC) {
						hC = Calc.fMC;
						expN = xF.N - Calc.fMC;
						if (expN > 0)
							MultiFD.ShiftR (expN, xF);
						expN = powF.N - Calc.fMC;
						if (expN > 0)
							MultiFD.ShiftR (expN, powF);
					} else
						Calc.fMC = hC;
				}
			}
			MultiID.nToGo = 0;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.SetToN (s0F, zI);
			
			MultiFD.DoneF (s0F);
			MultiFD.DoneF (powF);
			MultiFD.DoneF (xF);
			MultiFD.DoneF (hF);
			// A sum that rounded up to one or more is set to exactly 1, since |sin x| cannot
			// exceed 1.
			if (Common.nList [zI].N > -Common.nList [zI].C && Common.nList [zI].N > 1) SetTo1N (1, zI);	// Set ones digit if there is an integer
			Common.nList [zI].S = xSgn;
			return;
		}
		/// <summary>
		/// Diagnostic estimate of a reduction count. On entry, ti1 holds the reduce time and ti0
		/// the start of the expand phase; adding the expand time makes ti1 the total
		/// reduce-plus-expand time, while ti2 holds the series time.
		/// </summary>
		public static void ReportBest (int j)
		{
			Calc.ti1 = MultiID.TimerF () - Calc.ti0 + Calc.ti1;
			if ((Calc.ti1 > Calc.tic) && (Calc.ti2 > Calc.tic) && !MultiID.muErr && !MultiID.muAbort) {
				// The estimate scales j by the square root of series time over reduce-and-expand
				// time, and tic shifts both times to give low and high bounds. For example, j =
				// 10, ti2 = 4, ti1 = 1 and tic = 0 give 20 +/- 0. ti0 and ti2 are reused as
				// scratch here.
				Calc.ti0 = j * Math.Sqrt ((Calc.ti2 - Calc.tic) / (Calc.ti1 + Calc.tic));
				Calc.ti2 = j * Math.Sqrt ((Calc.ti2 + Calc.tic) / (Calc.ti1 - Calc.tic));
				Calc.ti1 = (Calc.ti0 + Calc.ti2) / 2.0;
				Calc.ti2 = Calc.ti1 - Calc.ti0;
				MultiID.WriteLn ("Best NN = " + Calc.ti1.ToString ("0.000") + " +/- " + Calc.ti2.ToString ("0.000"));
			}
		}
		/// <summary>
		/// Computes sin x by dividing |x| by 3 until it is at most 2/3^NN, summing the series with
		/// SSinN, and then applying sin 3t = t' (3 - 4 t'^2) once per division, where t' = sin t.
		/// The scratch slot bI is deleted before returning.
		/// </summary>
		public static void MSinN (MultiF x, int zI)
		{
			int bI;
			Common.InitNAdd (1, "MSinN-tI", out bI);
			int ptrNN, j;
			// The default NN grows with the square root of the word count. For example, fMC *
			// muDMax = 100 gives 2.7242 + 5 = 7.7242, which rounds to 8. A list entry named
			// "MSinNN" overrides the default.
			double NN = 2.7242 + Math.Sqrt (Calc.fMC * MultiID.muDMax) * 0.5;
			Common.LFind ("MSinNN", out ptrNN);
			if (ptrNN != 0) {
				MultiFD.GetDbF (out NN, Common.nList [ptrNN]);
			}
			j = (int)Math.Round (NN);
			MultiID.ADebug ("MSin: NN = " + NN.ToString ("0.000"));
			bool ssav = x.S;
			Calc.SetToN (x, bI);
			if (Calc.degMode)
				RToRadN (bI);
			Common.nList [bI].S = false;
			// The reduction threshold is 2/3^NN. With j = 3 it is 2/27, about 0.074, and x = 1 is
			// divided three times (1/3, 1/9, 1/27) before falling below it.
			MultiF forwF = new MultiF (2);
			MultiFD.SetTo1F (2, forwF);
			for (int i = 1; i <= j; i++)
				MultiFD.RDivF (MultiFD.fThree, forwF);
			MultiID.nDone = 0;
			int jtogo = j;
			MultiID.nToGo = jtogo;
			// From here j counts the divisions actually made, which the expand loop must repeat
			// exactly; jtogo keeps the planned count only for progress output.
			j = 0;
			Calc.ti0 = MultiID.TimerF ();
			while ((MultiF)Common.nList [bI] > forwF) {
				RDivN (MultiFD.fThree, bI);
				j++;
				// Zeroing bI ends the loop on abort or error.
				if (MultiID.muErr || MultiID.muAbort)
					SetTo1N (0, bI);
				MultiID.nDone++;
				MultiID.nToGo = jtogo - MultiID.nDone;
				if (MultiID.statReq2)
					MultiID.WritenDone ("MSinN: reduce");
			}
			Calc.ti1 = MultiID.TimerF () - Calc.ti0;
			MultiID.ADebug ("MSin: NN = " + j);
			Calc.ti0 = MultiID.TimerF ();
			SSinN (Common.nList [bI], zI);
			double z0;
			z0 = MultiID.TimerF ();
			Calc.ti2 = z0 - Calc.ti0;
			Calc.ti0 = z0;
			// bI is reused as scratch here: 2s, then 4s^2, then 3 - 4s^2, and zI is multiplied by
			// it, giving sin of three times the angle.
			for (int i = 1; i <= j; i++) {
				AddN (Common.nList [zI], Common.nList [zI], bI);
				RSqN (bI);
				Common.ChSN (bI);
				RAddN (MultiFD.fThree, bI);
				RMulN (Common.nList [bI], zI);
				MultiID.nToGo = j - i;
				MultiID.nDone = i;
				if (MultiID.statReq2)
					MultiID.WritenDone ("MSinN: expand");
			}
			if (MultiID.diagOn)
				ReportBest (j);
			Common.LDelete (bI);
			MultiFD.DoneF (forwF);
			if (Common.nList [zI].N > -Common.nList [zI].C && Common.nList [zI].N > 1) SetTo1N (1, zI);	// Set ones digit if there is an integer
			Common.nList [zI].S = ssav;
			return;
		}
		/// <summary>
		/// Reduces x to the first quadrant and calls MSinN. qu returns the quadrant, 1 to 4, which
		/// TanN uses for the sign of the cosine. Angles whose integer part spans more than fMCB
		/// words give an error and a zero result.
		/// </summary>
		public static void SinQuadN (MultiF x, out int qu, int zI)
		{
			qu = 0;
			int i, ptrPi1;
			bool qt = false;
			bool back;
			int fRSave;
			int expN = 0, iPtrPiO2, iPtrQ;
			// y is the N + C scale of x, computed in long. When precision is not already expanded,
			// fMCB takes the current fMC as the limit.
			long y = x.N;
			y += x.C;
			if (!MultiFD.expanded)
				MultiFD.fMCB = Calc.fMC;
			if (y > MultiFD.fMCB) {
				MultiID.MuWriteErr ("Sin: Angle too large");
				Calc.ClearN (zI);
				return;
			}
			bool expandedSave = MultiFD.expanded;
			int fCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			MultiF xT = new MultiF (Calc.fMC);
			Common.InitNAdd (1, "SinQuadN-piO2", out iPtrPiO2);
			MultiF qF = new MultiF (Calc.fMC);
			Common.InitNAdd (1, "SinQuadN-qM4", out iPtrQ);
			back = x.S;
			MultiFD.SetToF (x, xT);
			xT.S = false;
			// Rounding is switched off while the quadrant count and remainder are formed, and
			// restored before MSinN runs.
			fRSave = MultiFD.fRound;
			MultiFD.fRound = 0;
			// In degree mode the integer part is handled separately. RDivQRSI splits it by 90. As
			// the later code shows, wF is copied to qF as the count of right angles, and wDF is
			// added back to the fraction as the remainder.
			if (Calc.degMode) {
				SetTo1N (90, iPtrPiO2);
				MultiFD.IntF (xT, qF);
				MultiFD.FracF (xT, xT);
				long Z = qF.N;
				Z += qF.C;
				if (Z > int.MaxValue)
					Z = int.MaxValue;
				if (Z < int.MinValue)
					Z = int.MinValue;
				expN = (int)Z;
				MultiF wF = new MultiF (expN);
				MultiF wDF = new MultiF (expN);
				MultiFD.SetToF (qF, wF);
				MultiFD.ShiftL (wF.C, wF);
				MultiID.RDivQRSI (Common.nList [iPtrPiO2], wDF, wF);
				SetToNM (wF, qF);
				MultiFD.RAddF (wDF, xT);
				MultiFD.DoneF (wDF);
				MultiFD.DoneF (wF);
			} else {
				// In radians, q = trunc(|x| / (pi/2)) and |x| - q * pi/2 is the remainder; iPtrQ
				// holds q * pi/2 only temporarily.
				ptrPi1 = GetPiPtr ();
				Div1N (Common.nList [ptrPi1], 2, iPtrPiO2);
				MultiFD.DivF (xT, Common.nList [iPtrPiO2], qF);
				MultiFD.RIntF (qF);
				MulN (qF, Common.nList [iPtrPiO2], iPtrQ);
				MultiFD.RSubF (Common.nList [iPtrQ], xT);
			}
			// qu = (q mod 4) + 1. For example, 200 degrees gives q = 2 and remainder 20, so qu =
			// 3.
			SetTo1N (4, iPtrQ);
			ModN (qF, Common.nList [iPtrQ], iPtrQ);
			MultiFD.Get1F (out i, Common.nList [iPtrQ]);
			qu = i;
			qu = qu + 1;
			// In quadrants 2 and 4 the angle is reflected to pi/2 - r (90 - r). For example, 100
			// degrees becomes 80. A zero remainder there means an exact odd multiple of a right
			// angle, which qt records.
			if ((qu == 2) || (qu == 4)) {
				if (MultiFD.ZTestF (xT))
					qt = true;
				else
					MultiFD.SubF (Common.nList [iPtrPiO2], xT, xT);
			}
			// Quadrants 3 and 4 flip the sign, so sin 200 degrees = -sin 20 degrees.
			if ((qu == 3) || (qu == 4))
				back = !back;
			Common.LDelete (iPtrQ);
			MultiFD.DoneF (qF);
			Common.LDelete (iPtrPiO2);
			MultiFD.fRound = fRSave;
			// For a zero remainder the result is cleared, and in the qt case the first word is set
			// to 1, giving +/-1 once the sign is applied.
			if (MultiFD.ZTestF (xT)) {
				Calc.ClearN (zI);
				if (qt) {
					Common.nList [zI].V [0] = 1;
				}
			} else
				MSinN (xT, zI);
			// The sign is set only on a nonzero result, so zero is never stored as negative.
			if (! Common.ZTestN (zI))
				Common.nList [zI].S = back;
			MultiFD.DoneF (xT);
			MultiFD.expanded = expandedSave;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.NormN (zI);
			return;
		}
		public static void SinN (MultiF x, int zI)
		{
			int qu;
			XPCalLst.SinQuadN (x, out qu, zI);
		}
		public static void RSinN (int zI)
		{
			XPCalLst.SinN (Common.nList [zI], zI);
		}
		public static void SignN (MultiF x, int zI)
		{
			int j;
			j = MultiFD.SignF (x);
			MultiFD.SetTo1F (j, Common.nList [zI]);
			Calc.NormN (zI);
		}
		public static void RSignN (int zI)
		{
			SignN (Common.nList [zI], zI);
			return;
		}
		/// <summary>
		/// In degree mode 90 is added instead of pi/2. The shifted value is written into zI first
		/// and then replaced in place by RSinN.
		/// </summary>
		public static void CosN (MultiF x, int zI)
		{     //Sin(x+Pi/2) works well from -Pi/2 to 2*Pi
			int ptrPi1, ptrO2;
			bool expandedSave = MultiFD.expanded;
			int fCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			if (Calc.degMode) {
				Add1N (x, 90, zI);
			} else {
				ptrPi1 = GetPiPtr ();
				Common.InitNAdd (1, "CosN-piO2", out ptrO2);
				Div1N (Common.nList [ptrPi1], 2, ptrO2);
				AddN (x, Common.nList [ptrO2], zI);
				Common.LDelete (ptrO2);
			}
			RSinN (zI);
			MultiFD.expanded = expandedSave;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.NormN (zI);
			return;
		}
		public static void RCosN (int zI)
		{
			XPCalLst.CosN (Common.nList [zI], zI);
		}
		public static void TanN (MultiF x, int zI)
		{
			bool forCot = false;
			XPCalLst.TanN (x, zI, ref forCot);
		}
		/// <summary>
		/// tan x = sin x / |cos x|, with |cos x| = sqrt(1 - sin^2 x) and the sign taken from the
		/// quadrant. forCot set on entry asks for a silent zero, with forCot cleared, instead of an
		/// error when cos x is zero.
		/// </summary>
		public static void TanN (MultiF x, int zI, ref bool forCot)
		{
			int qu;
			bool expandedSave = MultiFD.expanded;
			int fCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			// Below this exponent tan x equals x to working precision, so x is returned as is,
			// after conversion to radians in degree mode.
			if (x.C < -715860649) {
				Calc.SetToN (x, zI);
				if (Calc.degMode)
					RToRadN (zI);
				MultiFD.expanded = expandedSave;
				Calc.fMC = fCSave;
				MultiID.mMax = fMaxSave;
				Calc.NormN (zI);
				return;
			}
			SinQuadN (x, out qu, zI);
			// A zero sine returns zero at once; this path skips the final NormN.
			if (Common.ZTestN (zI)) {
				MultiFD.expanded = expandedSave;
				Calc.fMC = fCSave;
				MultiID.mMax = fMaxSave;
				return;
			}
			// abF = -sin^2 + 1 = cos^2. The sign is set to true after squaring so that the 1 is
			// added to a negative value.
			MultiF abF = new MultiF (Calc.fMC);
			MultiFD.SqF (Common.nList [zI], abF);
			abF.S = true;
			MultiFD.RAdd1F (1, abF);
			if (MultiFD.ZTestF (abF)) {
				if (forCot)
					forCot = false;
				else
					MultiID.MuWriteErr ("Tan(x) error: x equivalent to +/- 90 Deg.");
				MultiFD.expanded = expandedSave;
				Calc.fMC = fCSave;
				MultiID.mMax = fMaxSave;
				Calc.ClearN (zI);
			} else {
				MultiFD.RSqRtF (abF);
				RDivN (abF, zI);
				// Cosine is negative in quadrants 2 and 3. For example, 120 degrees gives qu = 2,
				// sin = 0.866 and |cos| = 0.5, so 1.732 becomes -1.732.
				if ((qu == 2) || (qu == 3))
					MultiFD.ChSF (Common.nList [zI]);
			}
			MultiFD.DoneF (abF);
			MultiFD.expanded = expandedSave;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.NormN (zI);
			return;
		}
		
		public static void RTanN (int zI)
		{
			XPCalLst.TanN (Common.nList [zI], zI);
		}
		/// <summary>
		/// Sums atan x = x - x^3/3 + x^5/5 - ... for a small |x| reduced by MATanN, using the same
		/// shrinking-precision stop rule as SSinN, and applies the sign of x at the end.
		/// </summary>
		public static void SATanN (MultiF x, int zI)
		{
			// MATanN converts the result to degrees.
			if (x.C < -715860649) {
				Calc.SetToN (x, zI);
				return;
			}
			int expN;
			bool xSgn;
			int fCSave = Calc.fMC;				//Save initial value of fC
			int fMaxSave = MultiID.mMax;
			int hC = Calc.fMC;
			MultiF hF = new MultiF (2);				// To hold 0.5, 1.0, or a reduced x; 
			MultiF termF = new MultiF (Calc.fMC);	// To hold the current term of the series
			MultiF xF = new MultiF (Calc.fMC);		// To hold x
			MultiF powF = new MultiF (Calc.fMC);	// To hold x^2 x^4 for series
			MultiF s0F = new MultiF (Calc.fMC);		// To hold x as first member of series
			xSgn = x.S;
			MultiFD.SetToF (x, xF);
			xF.S = false;
			MultiFD.SetTo1F (1, hF);
			MultiFD.SqF (xF, powF);
			MultiFD.ChSF (powF);						// powF = -x^2 for series
			MultiFD.SetToF (xF, s0F);					// s0F = x = first member of series
			bool done = false;
			MultiID.nDone = 1;
			while (!done) {
				// Unlike SSinN, xF keeps the bare running power -x^3, x^5, ... and hF steps by 2
				// (3, 5, 7...), because the divisor is not cumulative; termF is their quotient.
				MultiFD.RMulF (powF, xF);					// Old xF was 1.0
				MultiFD.RAdd1F (2, hF);						// Old hF was 1.0
				MultiFD.DivF (xF, hF, termF);					// x<1.0 for series: powF*old_xF/old_hF/old_xF/old_hF/old_xF/...
				Calc.fMC = fCSave;
				MultiID.mMax = fMaxSave;
				long l = Calc.fMC - s0F.N - s0F.C + termF.N + termF.C;
				if (l > int.MaxValue)
					l = int.MaxValue;
				if (l < int.MinValue)
					l = int.MinValue;
				MultiID.nToGo = (int)l;
				
				MultiID.nDone++;
				if (MultiID.nToGo < 0 || MultiFD.ZTestF (termF) || MultiID.muErr || MultiID.muAbort) {
					done = true;
					
				} else {
					MultiFD.RAddF (termF, s0F);
					Calc.fMC = (int)MultiID.nToGo + 1;
					if (Calc.fMC < hC) {
						hC = Calc.fMC;
						expN = termF.N - Calc.fMC;
						if (expN > 0)
							MultiFD.ShiftR (expN, termF);
						expN = powF.N - Calc.fMC;
						if (expN > 0)
							MultiFD.ShiftR (expN, powF);
					} else
						Calc.fMC = hC;
					if (MultiID.statReq2)
						MultiID.WritenDone ("SATanN: series");
				}
			}
			MultiID.nToGo = 0;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.SetToN (s0F, zI);
			
			MultiFD.DoneF (s0F);
			MultiFD.DoneF (powF);
			MultiFD.DoneF (xF);
			MultiFD.DoneF (termF);
			MultiFD.DoneF (hF);
			Common.nList [zI].S = xSgn;
			return;
		}
		/// <summary>
		/// Computes atan x for 0 &lt;= x &lt;= 1 by applying x -&gt; x/(1 + sqrt(1 + x^2)) until x
		/// is at most the threshold; each step halves the angle. The series result is then doubled
		/// once per step, and converted to degrees in degree mode. zI is scratch during the
		/// reduction.
		/// </summary>
		public static void MATanN (MultiF x, int zI)
		{
			int j;
			int ptrNN;
			double NN = 1.5832 + Math.Sqrt (Calc.fMC * MultiID.muDMax) * 0.22;
			Common.LFind ("MATanNN", out ptrNN);
			if (ptrNN != 0) {
				MultiFD.GetDbF (out NN, Common.nList [ptrNN]);
			}
			j = (int)Math.Round (NN);
			MultiID.ADebug ("MATan: NN = " + NN.ToString ("0.000"));
			bool ssav = x.S;
			MultiF forwF = new MultiF (2);
			MultiF mulF = new MultiF (2);
			// The threshold is 1.5 put through the same halving map NN times, so it is
			// tan(atan(1.5)/2^NN). The default NN comes from a square-root formula and can be
			// overridden by a list entry named "MATanNN".
			MultiFD.SetTo1F (15, forwF);
			MultiFD.RDiv1F (10, forwF);
			for (int i = 1; i <= j; i++) {
				MultiFD.SqF (forwF, mulF);
				MultiFD.RAdd1F (1, mulF);
				MultiFD.RSqRtF (mulF);
				MultiFD.RAdd1F (1, mulF);
				MultiFD.RDivF (mulF, forwF);
			}
			MultiFD.DoneF (mulF);
			MultiF zF = new MultiF (Calc.fMC);
			MultiFD.SetToF (x, zF);
			zF.S = false;
			MultiID.nDone = 0;
			int jtogo = j;
			MultiID.nToGo = jtogo;
			j = 0;
			Calc.ti0 = MultiID.TimerF ();
			// Each step halves the angle; x = 1 gives 1/(1 + sqrt 2) = 0.414, which is tan 22.5
			// degrees.
			while (zF > forwF) {
				SqN (zF, zI);
				RAdd1N (1, zI);
				RSqRtN (zI);
				RAdd1N (1, zI);
				MultiFD.RDivF (Common.nList [zI], zF);
				j++;
				if (MultiID.muErr || MultiID.muAbort)
					MultiFD.SetTo1F (0, zF);
				MultiID.nDone++;
				MultiID.nToGo = jtogo - MultiID.nDone;
				if (MultiID.statReq2)
					MultiID.WritenDone ("MATanN: reduce");
			}
			Calc.ti1 = MultiID.TimerF () - Calc.ti0;
			MultiID.ADebug ("MATan: NN = " + j);
			Calc.ti0 = MultiID.TimerF ();
			SATanN (zF, zI);
			double z0;
			z0 = MultiID.TimerF ();
			Calc.ti2 = z0 - Calc.ti0;
			Calc.ti0 = z0;
			MultiFD.DoneF (zF);
			MultiFD.DoneF (forwF);
			// Doubling the result once per halving step undoes the reduction; j is the count
			// actually made, not the planned one.
			for (int i = 1; i <= j; i++) {
				RMul1N (2, zI);
				MultiID.nToGo = j - i;
				MultiID.nDone = i;
				if (MultiID.statReq2)
					MultiID.WritenDone ("MATanN: expand");
			}
			if (MultiID.diagOn)
				ReportBest (j);
			Common.nList [zI].S = ssav;
			if (Calc.degMode)
				RToDegN (zI);
			return;
		}

		/// <summary>
		/// MATanN only handles |x| &lt;= 1, so larger values use atan x = pi/2 - atan(1/x) (90 -
		/// atan in degrees), and the sign of x is applied last because arctangent is odd.
		/// </summary>
		public static void ATanN (MultiF x, int zI)
		{
			int pPiI, p1I;
			bool xSgn, inverted;
			bool expandedSave = MultiFD.expanded;
			int fCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			MultiF zF = new MultiF (Calc.fMC);
			xSgn = x.S;
			MultiFD.SetToF (x, zF);
			zF.S = false;
			inverted = false;
			// For example, in degree mode x = 2 gives atan 0.5 = 26.57, and 90 - 26.57 = 63.43
			// degrees.
			if (zF > MultiFD.fOne) {
				MultiFD.DivF (MultiFD.fOne, zF, zF);
				inverted = true;
			}
			MATanN (zF, zI);
			MultiFD.DoneF (zF);
			if (inverted) {
				if (Calc.degMode) {
					Common.ChSN (zI);
					RAdd1N (90, zI);
				} else {
					pPiI = GetPiPtr ();
					Common.InitNAdd (1, "ATanN-piO2", out p1I);
					Div1N (Common.nList [pPiI], 2, p1I);
					SubN (Common.nList [p1I], Common.nList [zI], zI);
					Common.LDelete (p1I);
				}
			}
			Common.nList [zI].S = xSgn;			  
			MultiFD.expanded = expandedSave;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.NormN (zI);
			return;
		}
		public static void RATanN (int zI)
		{
			XPCalLst.ATanN (Common.nList [zI], zI);
		}
		/// <summary>
		/// Computes the angle of the point (x, y). x = 0 gives +/-90 degrees or +/-pi/2 with the
		/// sign of y, or zero when y is also zero; otherwise atan(y/x) is corrected by half a turn
		/// when x is negative.
		/// </summary>
		public static void ATan2N (MultiF y, MultiF x, int zI)
		{
			int pPiI;
			bool xSgn, ySgn;
			bool expandedSave = MultiFD.expanded;
			int fCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			ySgn = y.S;
			if (MultiFD.ZTestF (x)) {
				if (MultiFD.ZTestF (y)) {
					Calc.ClearN (zI);
					MultiFD.expanded = expandedSave;
					Calc.fMC = fCSave;
					MultiID.mMax = fMaxSave;
					return;
				} else {
					if (Calc.degMode)
						SetTo1N (90, zI);
					else {
						pPiI = GetPiPtr ();
						Calc.SetToII (pPiI, zI);
						RDiv1N (2, zI);
					}
					Common.nList [zI].S = ySgn;
				}
			} else {
				xSgn = x.S;
				DivN (y, x, zI);
				RATanN (zI);
				// For example, y = 1 and x = -1 give atan(-1) = -45, and adding 180 (y not
				// negative) gives 135 degrees; a negative y subtracts instead.
				if (xSgn) {
					if (Calc.degMode) {
						if (ySgn)
							RAdd1N (-180, zI);
						else
							RAdd1N (180, zI);
					} else {
						pPiI = GetPiPtr ();
						if (ySgn)
							RSubN (Common.nList [pPiI], zI);
						else
							RAddN (Common.nList [pPiI], zI);
					}
				}
			}
			MultiFD.expanded = expandedSave;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.NormN (zI);
			return;
		}
		/// <summary>
		/// sqrt(x^2 + y^2) at expanded precision; aF holds x^2 while zI holds y^2 and then the sum.
		/// </summary>
		public static void MagN (MultiF x, MultiF y, int zI)
		{
			bool expandedSave = MultiFD.expanded;
			int fCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			MultiF aF = new MultiF (Calc.fMC);
			MultiFD.SqF (x, aF);
			SqN (y, zI);
			RAddN (aF, zI);
			MultiFD.DoneF (aF);
			RSqRtN (zI);
			MultiFD.expanded = expandedSave;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.NormN (zI);
			return;
		}
		/// <summary>
		/// Arithmetic-geometric mean of |x| and |y|: the pair (s, p) becomes ((s + p)/2, sqrt(s p))
		/// until both agree, for example 1 and 2 converge to about 1.45679. A zero input returns
		/// zero, and an abort or error clears zI.
		/// </summary>
		public static void MeanCN (MultiF x, MultiF y, int zI)
		{
			if (MultiFD.ZTestF (x) || MultiFD.ZTestF (y)) {
				Calc.ClearN (zI);
				return;
			}
			bool expandedSave = MultiFD.expanded;
			int fCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			MultiF sF = new MultiF (Calc.fMC);
			MultiF prodF = new MultiF (Calc.fMC);
			MultiF sAvgF = new MultiF (Calc.fMC);
			// The convergence test compares s1F and s2F, which are allocated two words shorter
			// than the working means.
			MultiF s1F = new MultiF (Calc.fMC - 2);
			MultiF s2F = new MultiF (Calc.fMC - 2);
			sF &= x;
			prodF &= y;
			sF.S = false;
			prodF.S = false;
			int i = 1;
			while (true) {
				// Polls for interruption on each pass; a pending status request prints the
				// iteration once and is then cleared.
				MultiID.MuInterrupt ();
				if (MultiID.statReq2) {
					Common.SingleSpace ();
					MultiID.WriteT ("MeanCN: Iteration = " + i.ToString ());
					MultiID.TimeDel ();
					MultiID.statReq2 = false;
				}
				if (MultiID.muAbort || MultiID.muErr) {
					Calc.ClearN (zI);
					break;
				}
				// The new geometric mean is formed from the old s, before sF is overwritten, so
				// the order of these three lines matters.
				sAvgF &= (sF + prodF);							// Good old arithmetic mean
				prodF &= (sF * prodF);							// Good old geometric mean
				MultiFD.RSqRtF (prodF);							// Geometric mean cannot be negative
				sF &= (sAvgF / 2);					// Mean of the arithmetic and geometric
				MultiFD.SetToF (prodF, s2F);
				MultiFD.SetToF (sF, s1F);
				if (s1F == s2F) {
					Calc.SetToN (sF, zI);				//Return the arithmetic mean when converged
					break;
				}
				i++;
			}
			MultiFD.DoneF (sAvgF);
			MultiFD.DoneF (prodF);
			MultiFD.DoneF (sF);
			MultiFD.expanded = expandedSave;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.NormN (zI);
			return;
		}
		/// <summary>
		/// On equal values x is returned; MinN returns y in that case.
		/// </summary>
		public static void MaxN (MultiF x, MultiF y, int zI)
		{
			if (x >= y)
				Calc.SetToN (x, zI);
			else
				Calc.SetToN (y, zI);
			return;
		}
		public static void MinN (MultiF x, MultiF y, int zI)
		{
			if (x >= y)
				Calc.SetToN (y, zI);
			else
				Calc.SetToN (x, zI);
			return;
		}
		/// <summary>
		/// Computes z = x - y * floor(x/y), so the result takes the sign of y: for example, 7 mod
		/// -3 = 7 - 9 = -2. A result whose sign differs from y's or whose magnitude is not below
		/// |y| is replaced by zero.
		/// </summary>
		public static void Mod (MultiF x, MultiF y, MultiF z)
		{
			// yF keeps y's sign and magnitude for the checks after the subtraction.
			MultiF yF = new MultiF (y.N);
			yF &= y;
			bool expandedSave = MultiFD.expanded;
			int fCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			int iPtrModN;
			Common.InitNAdd (1, "ModN-tI", out iPtrModN);
			// RMulN by -y and RAddN of x turn floor(x/y) into x - y * floor(x/y) inside the
			// scratch slot.
			FloorN (x / y, iPtrModN);
			RMulN (-y, iPtrModN);
			RAddN (x, iPtrModN);
			SetToNM (Common.nList [iPtrModN], z);
			if (z.S != yF.S)
				MultiFD.ClearF (z);
			else
			{
				yF.S = false;
				// Both signs are cleared so the test compares magnitudes only.
				Common.nList [iPtrModN].S = false;
				if ((MultiF) Common.nList [iPtrModN] >= yF)
					MultiFD.ClearF (z);
			}
			Common.LDelete (iPtrModN);
			MultiFD.expanded = expandedSave;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			NormNM (z);
			return;
		}
		/// <summary>
		/// Wraps Mod for a list slot: zI = x mod y.
		/// </summary>
		public static void ModN (MultiF x, MultiF y, int zI)
		{
			MultiF z = new MultiF ();
			Mod (x, y, z);
			Calc.SetToN (z, zI);
			return;
		}
		/// <summary>
		/// In place: zI = zI mod x.
		/// </summary>
		public static void RModN (MultiF x, int zI)
		{
			ModN (Common.nList [zI], x, zI);
			return;
		}
		/// <summary>
		/// Regularized lower incomplete gamma: GamLN's result divided by GamN's. a = 0 gives 0 for
		/// x = 0 and 1 otherwise. A negative integer a gives 1, and is an error for x = 0.
		/// </summary>
		public static void GamPN (MultiF a, MultiF x, int zI)
		{
			if (MultiFD.ZTestF (a)) {
				// a = 0 is a special case, x is any number
				if (MultiFD.ZTestF (x)) {
					Calc.ClearN (zI);
					return;
				} else {
					Calc.SetToN (MultiFD.fOne, zI);
					return;
				}
			}
			// C >= 0 is the code's test for an integer value, and S marks a negative one.
			if ((a.C >= 0) && (a.S)) {
				// a is integer <0, x is real
				if (MultiFD.ZTestF (x)) {
					MultiID.MuWriteErr ("Cannot take GamP(a, 0) if a is an integer < zero");
					Calc.ClearN (zI);
					return;
				} else {
					Calc.SetToN (MultiFD.fOne, zI);
					return;
				}
			}
			
			bool expandedSave = MultiFD.expanded;
			int fCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			int ptrGamI;
			Common.InitNAdd (1, "GamPN-tI", out ptrGamI);
			int ptrGam2I;
			Common.InitNAdd (1, "GamPN-t2I", out ptrGam2I);
			GamLN (a, x, ptrGamI);
			GamN (a, ptrGam2I);
			MultiF zF = new MultiF (Calc.fMC);
			MultiFD.DivF (Common.nList [ptrGamI], Common.nList [ptrGam2I], zF);
			NormNM (zF);
			Calc.SetToN (zF, zI);
			MultiFD.DoneF (zF);
			Common.LDelete (ptrGam2I);
			Common.LDelete (ptrGamI);
			MultiFD.expanded = expandedSave;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.NormN (zI);
			return;
			
		}
		/// <summary>
		/// Regularized upper incomplete gamma: GamUN's result divided by GamN's. a = 0 gives 1 for
		/// x = 0 and 0 otherwise. A negative integer a gives 0, and is an error for x = 0.
		/// </summary>
		public static void GamQN (MultiF a, MultiF x, int zI)
		{
			if (MultiFD.ZTestF (a)) {
				// a = 0 is a special case, x is any number
				if (MultiFD.ZTestF (x)) {
					Calc.SetToN (MultiFD.fOne, zI);
					return;
				} else {
					Calc.ClearN (zI);
					return;
				}
			}
			
			if ((a.C >= 0) && (a.S)) {
				// a is integer <0, x is real
				if (MultiFD.ZTestF (x)) {
					MultiID.MuWriteErr ("Cannot take GamQ(a, 0) if a is an integer < zero");
					Calc.ClearN (zI);
					return;
				} else {
					Calc.ClearN (zI);
					return;
				}
			}
			
			bool expandedSave = MultiFD.expanded;
			int fCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			int ptrGamI;
			Common.InitNAdd (1, "GamQN-tI", out ptrGamI);
			int ptrGam2I;
			Common.InitNAdd (1, "GamQN-t2I", out ptrGam2I);
			GamUN (a, x, ptrGamI);
			GamN (a, ptrGam2I);
			MultiF zF = new MultiF (Calc.fMC);
			MultiFD.DivF (Common.nList [ptrGamI], Common.nList [ptrGam2I], zF);
			NormNM (zF);
			Calc.SetToN (zF, zI);
			MultiFD.DoneF (zF);
			Common.LDelete (ptrGam2I);
			Common.LDelete (ptrGamI);
			MultiFD.expanded = expandedSave;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.NormN (zI);
			return;
			
		}
		/// <summary>
		/// Lower incomplete gamma for x &gt;= 0. a = 0 with x = 0 returns 0 before the a &lt;= 0
		/// integer check, so only that pair escapes the error. x = 0 otherwise gives 0, and a
		/// negative x is an error.
		/// </summary>
		public static void GamLN (MultiF a, MultiF x, int zI)
		{
			if (MultiFD.ZTestF (a) && MultiFD.ZTestF (x)) {	//error
				Calc.ClearN (zI);
				return;
			}
			// && binds before ||, so this reads as (negative integer) or zero.
			if ((a.C >= 0) && (a.S) || MultiFD.ZTestF (a)) {	//Gamma function diverges
				MultiID.MuWriteErr ("Cannot take GamL(a, x) if a is an integer <= zero, except GamL(0, 0) = 0");
				Calc.ClearN (zI);
				return;
			}
			if (MultiFD.ZTestF (x)) {	//Zero in - zero out
				Calc.ClearN (zI);
				return;
			}
			if (x.S) {	//Error
				MultiID.MuWriteErr ("Cannot take GamL(a, x) if x < 0.0");
				Calc.ClearN (zI);
				return;
			}
			bool expandedSave = MultiFD.expanded;
			int fCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			MultiF gamMF = new MultiF (Calc.fMC);
			gamMF &= (a + 1);
			MultiF sF = new MultiF (1);		//Break point for expansion method .vs. continued fraction
			sF &= 100;
			// The series GamLS runs whenever x < a + 1 or x < 100. Only x >= 100 and x >= a + 1
			// take the continued fraction GamUC, whose upper value is subtracted from GamNF(a).
			if (x < gamMF || x < sF)
				GamLS (a, x, gamMF);
			else {
				int ptrGamNu;						//Continued fraction
				Common.InitNAdd (1, "GamLN-tI", out ptrGamNu);
				GamUC (a, x, gamMF);
				GamNF (a, ptrGamNu);
				gamMF &= (MultiF)Common.nList [ptrGamNu] - gamMF;
				Common.LDelete (ptrGamNu);
			}
			NormNM (gamMF);
			Calc.SetToN (gamMF , zI);
			MultiFD.DoneF (gamMF);
			MultiFD.expanded = expandedSave;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.NormN (zI);
			return;
		}
		/// <summary>
		/// Upper incomplete gamma. a = 0 uses E1(x). x = 0 returns GamN(a). Otherwise it either
		/// subtracts the GamLS series from GamNF(a), or uses GamUC directly, with the same split as
		/// GamLN. Negative integer a, negative x and (0, 0) are errors.
		/// </summary>
		public static void GamUN (MultiF a, MultiF x, int zI)
		{
			if (MultiFD.ZTestF (a)) {
				if (MultiFD.ZTestF (x)) {
					MultiID.MuWriteErr ("Cannot take GamU(0, 0)");
					Calc.ClearN (zI);		//Not handled
					return;
				}
				E1N (x, zI);					//Gamma(0, x) = E1(x)
				return;
			} else if ((a.C >= 0) && (a.S)) {		//a is integer < zero
				MultiID.MuWriteErr ("Cannot take GamU(a, x) if a is an integer < zero");
				Calc.ClearN (zI);		//Not handled
				return;
			} else if (MultiFD.ZTestF (x)) {
				GamN (a, zI);                 	//Gamma(a, 0) = Gamma(a)
				return;
			} else if (x.S) {
				MultiID.MuWriteErr ("Cannot take GamU(a, x) if x < 0.0 and a != 0");
				Calc.ClearN (zI);		//Not handled
				
				return;
			}
			
			bool expandedSave = MultiFD.expanded;
			int fCSave = Calc.fMC;
			int fMaxSave = MultiID.mMax;
			Expand ();
			MultiF gamMF = new MultiF (Calc.fMC);
			gamMF &= (a + 1);
			MultiF sF = new MultiF (1);		//Break point for expansion method .vs. continued fraction
			sF &= 100;
			if (x < gamMF || x < sF)	{			//Expansion method produces more accurate results
				int ptrGamNu;
				Common.InitNAdd (1, "GamLN-tI", out ptrGamNu);
				GamLS (a, x, gamMF);
				GamNF (a, ptrGamNu);
				gamMF &= (MultiF)Common.nList [ptrGamNu] - gamMF;
				Common.LDelete (ptrGamNu);
			} else
				GamUC (a, x, gamMF);						//Continued fraction
			NormNM (gamMF);
			Calc.SetToN (gamMF, zI);
			MultiFD.DoneF (gamMF);
			MultiFD.expanded = expandedSave;
			Calc.fMC = fCSave;
			MultiID.mMax = fMaxSave;
			Calc.NormN (zI);
			return;
		}
	}
}

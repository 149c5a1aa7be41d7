/*
 * Computes multiprecision special functions: the Dirichlet beta, eta, lambda and zeta functions,
 * erf and erfc, gamma seeded from a double series, digamma, cube and square roots and the
 * reciprocal. Each worker ending in NF computes at the current Calc.fMC precision and writes its
 * result into register Common.nList[zI]. The public wrappers save MultiFD.expanded, Calc.fMC and
 * MultiID.mMax, widen precision with Expand, call the worker, then restore the three values and
 * normalize with NormN. The R-prefixed forms apply a function in place to the value already in
 * register zI. Scratch registers come from Common.InitNAdd and are freed with LDelete, and long
 * loops poll MuInterrupt and clear the result on muAbort or muErr.
 */
using System;

namespace MyNamespace
{
	public partial class XPCalLst
	{
		/// <summary>
		/// Sums the alternating series over odd j of j^(-s) with a finite cutoff, then adds an
		/// Euler-Maclaurin style tail built from Bernoulli numbers. Inputs below 1/2 are summed at
		/// s = 1 - x and mapped back with the beta reflection formula.
		/// </summary>
		public static void BetaNF(MultiF x, int zI)
		{
			if (MultiFD.ZTestF(x) == true)
			{
				// This also deals with the case of zero to a negative power
				Calc.SetToN(MultiFD.fHalf, zI);
				return;
			}

			// A negative integer (exponent C of 0) whose lowest word is odd is a zero of beta, so
			// the result is cleared without summing.
			if (x.C == 0 && x.S == true && (x.V[0] & 1) == 1)
			{
				Calc.ClearN(zI);
				return;
			}

			// The precision settings are saved here and restored at the end, because this worker
			// can be reached without going through BetaN.
			int cp = Calc.fMC;
			int maxp = MultiID.mMax;
			
			MultiF xp = new MultiF(Calc.fMC);
			MultiF ht = new MultiF(1);
			ht &= MultiFD.fHalf;
			// When x < 1/2, xp = 1 - x, which keeps xp at 1/2 or above where the series and tail
			// behave; refl selects the reflection step at the end.
			bool refl = x < ht;
			MultiFD.DoneF(ht);
			
			if (refl)
			{
				xp &= 1 - x;
			}

			else
			{
				xp &= x;
			}
			
			MultiF ysum = new MultiF(Calc.fMC);
			MultiF ysum1 = new MultiF(Calc.fMC);
			MultiF yn = new MultiF(Calc.fMC);

			double cm = Calc.fMC * MultiID.muDMax;

			// The number of terms grows with the square of the working digit count cm. For cm =
			// 1000 this gives 1000/300*1000 + 5, so k = 3338; for cm = 100 it gives 38, which the
			// floor raises to 300.
			long k = (long)(cm / 300 * cm + 5);


			if (k < 300)
			{
				k = 300;
			}

			MultiF bigi = new MultiF(2);

			bigi &= k;

			// With k = 300, n = 1201, so the loop covers j = 3, 5, ... 1199 and the tail term
			// below sits at j = 1201.
			long n = 4 * k + 1;
			
			MultiF bigj = new MultiF(2);
			MultiF bign = new MultiF(2);
			
			bign &= n;

			ysum &= 0;
			
			MultiID.ADiag("BetaNF: n = " + k);
			MultiFD.ChSF(xp);

			bool s = false;

			int iI;
			Common.InitNAdd(1, "BetaNF-tI", out iI);

			// Alternating sum over odd j of j^(-xp); the sign of xp is flipped above so PowN
			// yields the negative power. It is restored after the last term.
			for (long j = 3; j < n; j += 2)
			{
				MultiID.MuInterrupt();
				
				if (MultiID.muAbort == true || MultiID.muErr == true)
				{
					break;
				}

				// s starts false and toggles first, so the j = 3 term is negative, the j = 5 term
				// positive, and so on. The j = 1 term (+1) is added only after the tail
				// correction.
				s = ! s;
				bigj &= j;
				PowN(bigj, xp, iI);
				Common.nList[iI].S = s;
				MultiFD.AddF(ysum, Common.nList[iI], ysum);

				if (MultiID.statReq2 == true)
				{
					MultiID.nDone = j - 2;
					MultiID.nToGo = n - j - 1;
					MultiID.WritenDone("BetaNF:");
				}
			}
			
			// Half of n^(-xp) is added as the first tail term. After the last loop term (negative
			// at j = 1199 when k = 300), the sign is positive, which is the sign PowN's result is
			// given here.
			bigj &= n;
			PowN(bigj, xp, iI);
			MulN(Common.nList[iI], MultiFD.fHalf, iI);
			MultiFD.AddF(ysum, Common.nList[iI], ysum);
			MultiFD.ChSF(xp);
			
			// Bernoulli now
			MultiF four = new MultiF(Calc.fMC);
			MultiF fbt = new MultiF(Calc.fMC);
			MultiF m1 = new MultiF(Calc.fMC);
			MultiF bernin = new MultiF(Calc.fMC);
			MultiF eterm = new MultiF(Calc.fMC);

			four &= 4;
			// ysum1 starts as 4*n^(xp+1) and is the denominator of the first Bernoulli term. It is
			// rescaled after each round.
			fbt &= xp;
			fbt += 1;
			PowN(bigj, fbt, iI);
			MultiFD.Mul1F(Common.nList[iI], 4, ysum1);
			fbt &= xp;
			m1 &= fbt;
			// Bernoulli numbers up to Calc.limBern are generated before the loop so that Calc.Bern
			// can fetch B(i) by index.
			Common.GenBernI(Calc.limBern);

			int i = 2;
			
			while (true)
			{
				MultiID.MuInterrupt();

				if (MultiID.muAbort == true || MultiID.muErr == true)
				{
					break;
				}

				// Each term is B(i) times (four - 1)*four times a rising product xp(xp+1)... held
				// in m1, divided by ysum1. fbt holds the next factor of that product. From the
				// second round on, two factors are added per step because i advances by 2.
				bernin &= i;
				Calc.Bern(bernin, iI);
				MultiFD.SubF(four, MultiFD.fOne, eterm);
				MultiFD.MulF(eterm, four, eterm);
				MultiFD.MulF(eterm, m1, eterm);
				MultiFD.AddF(fbt, MultiFD.fOne, fbt);
				MultiFD.MulF(fbt, m1, m1);

				if (i > 2)
				{
					MultiFD.MulF(eterm, fbt, eterm);
					MultiFD.AddF(fbt, MultiFD.fOne, fbt);
					MultiFD.MulF(fbt, m1, m1);
				}

				MultiFD.MulF(eterm, Common.nList[iI], eterm);
				MultiFD.DivF(eterm, ysum1, eterm);
				MultiFD.AddF(ysum, eterm, yn);

				// The tail stops at the first term that no longer changes ysum at working
				// precision. The index used is reported in the diagnostic line.
				if (ysum == yn)
				{
					MultiID.ADiag("Used Bernoulli number B(" + i + ")");
					i += 1;
					break;
				}

				MultiFD.SetToF(yn, ysum);
				// For the next term, four is multiplied by 4, and the denominator gains n^2 and
				// the factors (i+1)(i+2), so that it tracks the factorial and power of n that
				// belong with B(i+2).
				MultiFD.MulF(four, MultiFD.fFour, four);
				MultiFD.MulF(ysum1, bigj, ysum1);
				MultiFD.MulF(ysum1, bigj, ysum1);
				bernin &= i + 1;
				MultiFD.MulF(ysum1, bernin, ysum1);
				bernin &= i + 2;
				MultiFD.MulF(ysum1, bernin, ysum1);
				i += 2;
			}

			MultiFD.DoneF(eterm);
			MultiFD.DoneF(bernin);
			MultiFD.DoneF(m1);
			MultiFD.DoneF(fbt);
			MultiFD.DoneF(four);
			MultiFD.DoneF(bign);
			MultiFD.DoneF(bigj);
			MultiFD.DoneF(bigi);
			
			// Adds the j = 1 term that the loop skipped.
			ysum += 1;
			
			if (refl)
			{
				// The reflection needs sin(pi*xp/2). Residues 1 and 3 give +1 and -1 directly. Any
				// other residue r is turned into degrees as 90*r and passed through the
				// degree-mode sine, so r = 0.5 gives sin 45 = 0.7071. degMode is restored
				// afterwards.
				ModN(xp, MultiFD.fFour, iI);
				
				if ((MultiF)Common.nList[iI] == MultiFD.fOne)
				{
					// (x - 1) % 4 = 1
					// sin[(180/PI) * PI/2 ] = 1
				}
				
				else if ((MultiF)Common.nList[iI] == MultiFD.fThree)
				{
					// (x - 1) % 4 = 3
					// sin[(180/PI) * 3PI/2 ] = -1
					MultiFD.ChSF(ysum);
				}
				
				else
				{
					// (x - 1) % 4 = 2
					// sin[(180 / PI) * PI ] = 0
					bool dtsave = Calc.degMode;
					Calc.degMode = true;
					RMul1N(90, iI);
					RSinN(iI);
					MultiFD.MulF(Common.nList[iI], ysum, ysum);
					Calc.degMode = dtsave;
				}
				
				// Completes beta(1 - xp) = (2/pi)^xp * sin(pi*xp/2) * Gamma(xp) * beta(xp),
				// reusing ysum1 as the base 2/pi now that the tail is finished.
				int piI = GetPiPtr();
				MultiFD.DivF(MultiFD.fTwo, Common.nList[piI], ysum1);
				PowN(ysum1, xp, iI);
				MultiFD.MulF(Common.nList[iI], ysum, ysum);
				GamNF(xp, iI);
				MultiFD.MulF(Common.nList[iI], ysum, ysum);
			}
			
			Calc.SetToN(ysum, zI);
			Calc.NormN(zI);
			Common.LDelete(iI);
			MultiFD.DoneF(yn);
			MultiFD.DoneF(ysum);
			MultiFD.DoneF(ysum1);
			MultiFD.DoneF(xp);
			
			Calc.fMC = cp;
			MultiID.mMax = maxp;

			// An interrupt or error during any loop leaves a partial sum, so the result register
			// is cleared rather than kept.
			if (MultiID.muAbort == true || MultiID.muErr == true)
			{
				Calc.ClearN(zI);
			}
		}

		/// <summary>
		/// Uses the Maclaurin series erf(x) = 2/sqrt(pi) * sum of (-1)^n x^(2n+1) / (n!(2n+1)),
		/// summed until a term stops changing the total.
		/// </summary>
		public static void ErfNF(MultiF x, int zI)
		{
			// When x.N + x.C exceeds -1, the series is skipped and erf is taken as 1 - erfc(x),
			// computed through ErfCNF.
			if (x.N + x.C > -1)
			{
				ErfCNF(x, zI);
				SubN(MultiFD.fOne, Common.nList[zI], zI);
				return;
			}

			MultiF esum = new MultiF(Calc.fMC);
			MultiF eterm = new MultiF(Calc.fMC);
			MultiF ex1 = new MultiF(Calc.fMC);
			MultiF bigi = new MultiF(Calc.fMC);
			MultiF factor = new MultiF(Calc.fMC);
			MultiF yn = new MultiF(Calc.fMC);
			MultiF fterm = new MultiF(Calc.fMC);
			MultiF x2 = new MultiF(Calc.fMC);

			esum &= 1;
			eterm &= 1;
			ex1 &= 1;
			bigi &= 1;
			factor &= 3;
			x2 &= x * x;
			int j = 1;

			while (true)
			{
				MultiID.MuInterrupt();

				if (MultiID.muAbort == true || MultiID.muErr == true)
				{
					break;
				}

				// eterm carries (-x^2)^n / n!, which is updated from the previous term by one
				// multiply, one divide and a sign flip. ex1 divides it by the odd number 2n+1 held
				// in factor; for n = 1 this gives -x^2/3.
				eterm *= x2;
				eterm /= bigi;
				MultiFD.ChSF(eterm);
				ex1 &= eterm / factor;
				yn &= esum;
				esum += ex1;
				fterm &= esum - yn;

				// fterm is the change the new term actually made to esum, so the loop ends when
				// the term is below working precision rather than when it is exactly zero.
				if (MultiFD.ZTestF(fterm) == true)
				{
					break;
				}

				bigi += 1;
				factor += 2;
				j += 1;
			}

			if (MultiID.muAbort == true || MultiID.muErr == true)
			{
				Calc.ClearN(zI);
			}

			else
			{
				// Applies the 2x/sqrt(pi) factor; x enters here because the summed series omits it
				// from every term.
				esum *= 2;
				esum *= x;
				int piI = GetPiPtr();
				MultiFD.SqRootF(Common.nList[piI], ex1);
				esum /= ex1;
				Calc.SetToN(esum, zI);
			}

			MultiFD.DoneF(factor);
			MultiFD.DoneF(bigi);
			MultiFD.DoneF(ex1);
			MultiFD.DoneF(eterm);
			MultiFD.DoneF(esum);
		}

		/// <summary>
		/// Uses erfc(|x|) = Q(1/2, x^2) through GamQN, since squaring loses the sign of x. For
		/// negative x the result is 2 - erfc(|x|). Zero returns 1 directly.
		/// </summary>
		public static void ErfCNF(MultiF x, int zI)
		{
			if (MultiFD.ZTestF(x) == true)
			{
				Calc.SetToN(MultiFD.fOne, zI);
				return;
			}

			MultiF tmp = new MultiF(Calc.fMC);
			bool s = x.S;
			MultiFD.MulF(x, x, tmp);
			GamQN(MultiFD.fHalf, tmp, zI);

			if (s == true)
			{
				SubN(MultiFD.fTwo, Common.nList[zI], zI);
			}

			MultiFD.DoneF(tmp);
		}

		/// <summary>
		/// Computes the Dirichlet eta function with a binomially weighted alternating sum over j =
		/// 1..2k. Inputs below -4 are summed at 1 - x and reflected through the zeta functional
		/// equation.
		/// </summary>
		public static void EtaNF(MultiF x, int zI)
		{
			if (MultiFD.ZTestF(x) == true)
			{
				Calc.SetToN(MultiFD.fHalf, zI);
				return;
			}

			// Negative even integers (C > 0, or lowest word even) are zeros of eta and give a
			// cleared result.
			if (x.C >= 0 && x.S == true && (x.C > 0 || (x.V[0] & 1) == 0))
			{
				Calc.ClearN(zI);
				return;
			}

			MultiF tmp = new MultiF(Calc.fMC);
			MultiF tmp2 = new MultiF(1);
			tmp2 &= -4;

			// Below -4 the series is summed at 1 - x and reflected back through the functional
			// equation at the end.
			bool s = x < tmp2;

			MultiFD.DoneF(tmp2);

			if (s == true)
			{
				tmp &= 1 - x;
			}

			else
			{
				tmp &= x;
			}
			
			double cm = Calc.fMC * MultiID.muDMax;

			// k terms are summed plainly and k more with tapering weights. For cm = 100, k = 135
			// and the sum runs over j = 1..270.
			int k = (int)(1.3 * cm) + 5;
			MultiF bigi = new MultiF(2);
			bigi &= k;
			MultiF summ = new MultiF(Calc.fMC);
			MultiF bigj = new MultiF(2);

			int j;
			bool sgn = false;
			int iI;
			Common.InitNAdd(1, "EtaNF-tI", out iI);

			// tmp is negated so that PowN(j, tmp) yields j^(-s). Later code relies on tmp staying
			// negated until the reflection step.
			MultiFD.ChSF(tmp);

			MultiF coeff = new MultiF(Calc.fMC);
			coeff &= 1;
			MultiF coeff2 = new MultiF(Calc.fMC);
			coeff2 &= 1;
			MultiF coeffi = new MultiF(2);
			coeffi &= k;
			MultiF coeffj = new MultiF(2);
			coeffj &= 1;
			MultiF temp = new MultiF(Calc.fMC);

			// The terms for j = 2k down to k+1 are weighted by running sums of binomial
			// coefficients C(k,0) + C(k,1) + ..., later divided by 2^k. For k = 3, j = 6, 5, 4 get
			// weights 1, 4 and 7, which become 1/8, 4/8 and 7/8.
			for (j = k + k; j > k; --j)
			{
				MultiID.MuInterrupt();

				if (MultiID.muAbort == true || MultiID.muErr == true)
				{
					break;
				}
				
				if (MultiID.statReq2 == true)
				{
					MultiID.nDone = k + k - j;
					MultiID.nToGo = j;
					MultiID.WritenDone("EtaNF:");
				}

				sgn = ! sgn;
				MultiFD.SetTo1F(j, bigj);
				PowN(bigj, tmp, iI);
				Common.nList[iI].S = sgn;
				MultiFD.MulF(coeff2, Common.nList[iI], temp);
				MultiFD.AddF(summ, temp, summ);
				MultiFD.MulF(coeff, coeffi, coeff);
				MultiFD.DivF(coeff, coeffj, coeff);
				MultiFD.AddF(coeff2, coeff, coeff2);
				MultiFD.SubF(coeffi, MultiFD.fOne, coeffi);
				MultiFD.AddF(coeffj, MultiFD.fOne, coeffj);
			}

			MultiFD.DoneF(temp);

			int tI;
			// bigi still holds k, so this divides the weighted part by 2^k.
			Common.InitNAdd(1, "EtaNF-tpI", out tI);
			PowN(MultiFD.fTwo, bigi, tI);
			MultiFD.DivF(summ, Common.nList[tI], summ);
			Common.LDelete(tI);

			// sgn continues from the first loop, so the alternation holds across both loops and
			// the j = 1 term ends positive.
			for (j = k; j > 0; --j)
			{
				MultiID.MuInterrupt();

				if (MultiID.muAbort == true || MultiID.muErr == true)
				{
					break;
				}

				if (MultiID.statReq2 == true)
				{
					MultiID.nDone = k + k - j;
					MultiID.nToGo = j;
					MultiID.WritenDone("EtaNF:");
				}

				sgn = ! sgn;
				MultiFD.SetTo1F(j, bigj);
				PowN(bigj, tmp, iI);
				Common.nList[iI].S = sgn;
				MultiFD.AddF(summ, Common.nList[iI], summ);
			}

			MultiFD.DoneF(coeffj);
			MultiFD.DoneF(coeffi);
			MultiFD.DoneF(coeff2);
			MultiFD.DoneF(bigj);
			
			// For x < -4, with t = 1 - x and summ = eta(t), the code builds eta(x) = (1 - 2^t) *
			// 2(2pi)^(-t) * sin(pi*x/2) * Gamma(t) * eta(t) / (1 - 2*2^(-t)). Dividing by 1/2 -
			// 2^(-t) absorbs the factor 2. The sine uses the same residue-mod-4 scheme as BetaNF,
			// applied to x itself.
			if (s == true)
			{
				ModN(x, MultiFD.fFour, iI);
				
				if ((MultiF)Common.nList[iI] == MultiFD.fThree)
				{
					// x % 4 = 3
					// sin[(180/PI) * 3PI/2 ] = -1
					MultiFD.ChSF(summ);
				}
				
				else if ((MultiF)Common.nList[iI] == MultiFD.fOne)
				{
					// x % 4 = 1
					// sin[(180/PI) * PI/2 ] = 1
				}
				
				else
				{
					// x % 4 = 2
					// sin[(180 / PI) * PI ] = 0
					bool dtsave = Calc.degMode;
					Calc.degMode = true;
					RMul1N(90, iI);
					RSinN(iI);
					MultiFD.MulF(Common.nList[iI], summ, summ);
					Calc.degMode = dtsave;
				}

				int piI = GetPiPtr();
				MultiF tmp3 = new MultiF(Calc.fMC);
				MultiFD.MulF(MultiFD.fTwo, Common.nList[piI], tmp3);
				// tmp is still -t here, giving (2pi)^(-t); it is negated back to t before the
				// Gamma call.
				PowN(tmp3, tmp, iI);
				MultiFD.MulF(Common.nList[iI], summ, summ);
				MultiFD.ChSF(tmp);
				GamNF(tmp, iI);
				MultiFD.MulF(Common.nList[iI], summ, summ);
				PowN(MultiFD.fTwo, tmp, iI);
				MultiFD.SubF(MultiFD.fOne, Common.nList[iI], tmp3);
				MultiFD.MulF(tmp3, summ, summ);
				RInvN(iI);
				MultiFD.SubF(MultiFD.fHalf, Common.nList[iI], tmp3);
				MultiFD.DivF(summ, tmp3, summ);
				MultiFD.DoneF(tmp3);
			}
			
			Calc.SetToN(summ, zI);
			Calc.NormN(zI);
			Common.LDelete(iI);
			MultiFD.DoneF(bigi);
			MultiFD.DoneF(tmp);
		}

		/// <summary>
		/// Computes lambda(x) = (1 - 2^(-x)) * zeta(x). x = 1 is rejected, and zero and negative
		/// even integers give a cleared result.
		/// </summary>
		public static void LambdaNF(MultiF x, int zI)
		{
			if (x == MultiFD.fOne)
			{
				MultiID.MuWriteErr("Cannot take lambda(x) for x = one");
				Calc.ClearN(zI);
				return;
			}

			if (MultiFD.ZTestF(x) == true)
			{
				Calc.ClearN(zI);
				return;
			}

			if (x.C >= 0 && x.S == true && (x.C > 0 || (x.V[0] & 1) == 0))
			{
				Calc.ClearN(zI);
				return;
			}

			int zaI;
			Common.InitNAdd(1, "LambdaNF-zetaI", out zaI);
			ZetaNF(x, zaI);

			int lpI;
			Common.InitNAdd(1, "LambdaNF-t2I", out lpI);
			// x is negated in place only around PowN and restored right after, so the caller's
			// value is unchanged on return.
			MultiFD.ChSF(x);
			PowN(MultiFD.fTwo, x, lpI);
			MultiFD.ChSF(x);
			MultiF temp = new MultiF(Calc.fMC);
			MultiFD.SubF(MultiFD.fOne, Common.nList[lpI], temp);
			MultiFD.MulF(Common.nList[zaI], temp, temp);
			Calc.SetToN(temp, zI);
			Calc.NormN(zI);
			MultiFD.DoneF(temp);
			Common.LDelete(lpI);
			Common.LDelete(zaI);
		}

		/// <summary>
		/// Computes zeta(x) = eta(x) / (1 - 2^(1-x)) from EtaNF. x = 1 makes that denominator zero
		/// and is rejected. Zero returns -1/2, and negative even integers give a cleared result.
		/// </summary>
		public static void ZetaNF(MultiF x, int zI)
		{
			if (x == MultiFD.fOne)
			{
				MultiID.MuWriteErr("Cannot take Zeta(x) for x = one");
				Calc.ClearN(zI);
				return;
			}

			if (MultiFD.ZTestF(x) == true)
			{
				Calc.SetToN(MultiFD.fMHalf, zI);
				return;
			}

			if (x.C >= 0 && x.S == true && (x.C > 0 || (x.V[0] & 1) == 0))
			{
				Calc.ClearN(zI);
				return;
			}

			int etI;
			Common.InitNAdd(1, "ZetaNF-etaI", out etI);
			EtaNF(x, etI);

			int lpI;
			Common.InitNAdd(1, "ZetaNF-t2I", out lpI);
			SubN(MultiFD.fOne, x, lpI);
			// lpI is reused: it first holds 1 - x and then 2^(1-x).
			PowN(MultiFD.fTwo, Common.nList[lpI], lpI);
			MultiF temp = new MultiF(Calc.fMC);
			MultiFD.SubF(MultiFD.fOne, Common.nList[lpI], temp);
			MultiFD.DivF(Common.nList[etI], temp, temp);
			Calc.SetToN(temp, zI);
			Calc.NormN(zI);
			MultiFD.DoneF(temp);
			Common.LDelete(lpI);
			Common.LDelete(etI);
		}

		/// <summary>
		/// Seeds Gamma from a double-precision series at the fractional part, then steps to x with
		/// the recurrence Gamma(t+1) = t*Gamma(t). Positive integers go straight to the factorial.
		/// </summary>
		public static void GamNF1(MultiF x, int zI)
		{
			if ((x.C >= 0 && x.S == true) || MultiFD.ZTestF(x) == true)
			{
				MultiID.MuWriteErr("Cannot take gamma of integer <= zero");
				Calc.ClearN(zI);
				return;
			}

			// With C >= 0 and a positive sign the value is treated as an integer n, and Gamma(n) =
			// (n-1)!.
			if (x.C >= 0)
			{
				Calc.SetToN(x, zI);
				RSubN(MultiFD.fOne, zI);
				FacN(Common.nList[zI], zI, false, 1);
				return;
			}

			double d;

			// Only values with at most two words above the point are converted to double; larger
			// ones get a sentinel of 2^31 that the range check below rejects.
			if (x.N + x.C <= 2)
			{
				MultiFD.GetDbF(out d, x);
			}

			else
			{
				d = 2.147483648E+09;
			}

			if (Math.Abs(d) > 2.147483647E+09)
			{
				MultiID.MuWriteErr("Number too large for gamma function");
				Calc.ClearN(zI);

				return;
			}

			MultiF tmp = new MultiF(4);
			// tmp is x minus its integer part, moved into [-1/2, 1/2] with d adjusted. x = 3.75
			// gives tmp = 0.75, which becomes -0.25 with d = 4.
			tmp &= x - (int)d;

			if (tmp > MultiFD.fHalf)
			{
				MultiFD.RAdd1F(-1, tmp);
				d = d + 1;
			}
			
			if (tmp < MultiFD.fMHalf)
			{
				MultiFD.RAdd1F(1, tmp);
				d = d - 1;
			}

			// The exponent is raised by four words for the double conversion, and the read value
			// is divided by baseM^4, so x1 is tmp's value. C is restored at once.
			tmp.C = tmp.C + 4;
			
			double x1;
			MultiFD.GetDbF(out x1, tmp);
			x1 = x1 / Math.Pow(MultiID.baseM, 4);
			tmp.C = tmp.C - 4;
			
			double g = XPCalLst.GammaSeries(x1);

			Common.nList[zI].V = new int[5];
			Common.nList[zI].M = 4;

			// Every series term carries a factor x, so x1 = 0 gives g = 0, which cannot be
			// inverted. The seed is moved to Gamma(1) = 1 with one step fewer, and g = 1 marks the
			// downward loop to skip its first decrement.
			if (g == 0)
			{
				g = 1;
				x1 = 1;
				d -= 1;
				
				if (d > 0)
				{
					MultiFD.RAdd1F(1, tmp);
				}
			}

			string sg = g.ToString(System.Globalization.CultureInfo.InvariantCulture);
			int j;

			// The double is passed through its invariant-culture text into a four-word register
			// and inverted, since the series gives 1/Gamma.
			MultiFD.ValueF10(sg, out j, Common.nList[zI]);
			MultiFD.DivF(MultiFD.fOne, Common.nList[zI], Common.nList[zI]);

			if (d != 0)
			{
				MultiID.nToGo = (long)Math.Abs(d);
				MultiID.nDone = 0;

				// Upward steps multiply by tmp, tmp+1, ... For x = 3.25: d = 3, tmp = 0.25, and
				// Gamma(0.25) * 0.25 * 1.25 * 2.25 = Gamma(3.25).
				if (d > 0)
				{
					for (double i = 1; i <= d; ++i)
					{
						if (MultiID.muErr == true)
						{
							MultiID.MuWriteErr("Number too large for gamma function");
							Calc.ClearN(zI);
							break;
						}

						MultiFD.RMulF(tmp, Common.nList[zI]);
						MultiFD.RAdd1F(1, tmp);
						MultiID.MuInterrupt();

						if (MultiID.muAbort == true)
						{
							MultiID.WriteLn("Gamma function aborted by operator, " + (d - i) + " multiplies to go");
							Calc.ClearN(zI);
							break;
						}

						MultiID.nToGo -= 1;
						MultiID.nDone += 1;

						if (MultiID.statReq2 == true)
						{
							MultiID.WritenDone("GamNF1:");
						}
					}
				}

				else
				{
					// Downward steps divide by tmp-1, tmp-2, ... For x = -2.25: d = -2, tmp =
					// -0.25, and Gamma(-0.25) / (-1.25) / (-2.25) = Gamma(-2.25).
					for (double i = 1; i <= -d; ++i)
					{
						if (MultiID.muErr == true)
						{
							MultiID.MuWriteErr("Number too large for gamma function");
							Calc.ClearN(zI);
							break;
						}
						
						if (g != 1)
						{
							MultiFD.RSub1F(1, tmp);
						}

						else
						{
							g = 0;
						}

						// Reaching zero during the downward steps means the input was a
						// non-positive integer.
						if (MultiID.ZTestSI(tmp) == true)
						{
							MultiID.MuWriteErr("Cannot take gamma of integer <= zero");
							Calc.ClearN(zI);
							return;
						}

						MultiFD.RDivF(tmp, Common.nList[zI]);
						MultiID.MuInterrupt();

						if (MultiID.muAbort == true)
						{
							MultiID.WriteLn("Gamma function aborted by operator, " + (-d - i) + " divides to go");
							Calc.ClearN(zI);
							break;
						}

						MultiID.nToGo -= 1;
						MultiID.nDone += 1;

						if (MultiID.statReq2 == true)
						{
							MultiID.WritenDone("GamNF1:");
						}
					}
				}
			}

			// The result carries only the accuracy of the double seed, so with more than three
			// words the word V[0] is zeroed.
			if (Common.nList[zI].N > 3)
			{
				Common.nList[zI].V[0] = 0;
			}

			Calc.NormN(zI);

			if (Common.nList[zI].N == 3)
			{
				// With three words, V[0] loses as many low decimal digits as V[2] has digits. V[2]
				// = 123 gives u1 = 1000, and V[0] = 456789 becomes 456000.
				double u1 = 1 + Math.Floor(Math.Log(Common.nList[zI].V[2], 10.0));
				u1 = Math.Pow(10.0, u1);
				Common.nList[zI].V[0] = (int)(u1 * Math.Floor(Common.nList[zI].V[0] / u1));
			}

			MultiID.nToGo = 0;
			MultiFD.DoneF(tmp);
		}
		
		/// <summary>
		/// Computes digamma by shifting the argument up by r, summing the asymptotic series ln z -
		/// 1/(2z) - sum of B(k)/(k z^k), and stepping back down with psi(z-1) = psi(z) - 1/(z-1).
		/// Inputs below -5 are reflected.
		/// </summary>
		public static void PsiNF(MultiF x, int zI)
		{
			if ((x.C >= 0 && x.S == true) || MultiFD.ZTestF(x) == true)
			{
				MultiID.MuWriteErr("Cannot take digamma of integer <= zero");
				Calc.ClearN(zI);
				return;
			}

			MultiF tmp2 = new MultiF(1);
			tmp2 &= -5;
			bool s = x < tmp2;
			MultiFD.DoneF(tmp2);
			MultiF tmp = new MultiF(Calc.fMC);
			MultiF tmp3 = new MultiF(Calc.fMC);

			if (s == true)
			{
				tmp &= 1 - x;
			}

			else
			{
				tmp &= x;
			}
			
			double cm = Calc.fMC * MultiID.muDMax;
			// r, the upward shift target, grows as cm^1.5 and is capped at int.MaxValue. For cm =
			// 100, r = 1000/13 + 1, so 77. i limits how many Bernoulli numbers are generated.
			double r1 = Math.Pow(cm, 1.5) / 13 + 1;
			
			if (r1 > 2.147483647E+09)
			{
				r1 = 2.147483647E+09;
			}

			int r = (int)r1;
			int i = (int)(0.6 * cm) + 20;

			// tmp3 = r - tmp. If that is negative the argument is already large enough and no
			// shift is used; otherwise r becomes an integer taken from it by Get1F, and z = tmp +
			// r.
			tmp3 &= tmp;
			tmp3 -= r;
			MultiFD.ChSF(tmp3);

			if (tmp3.S == true)
			{
				r = 0;
			}

			else
			{
				MultiFD.Get1F(out r, tmp3);
			}

			tmp3 &= tmp + r;
			MultiFD.DoneF(tmp);
			MultiF sum = new MultiF(Calc.fMC);
			MultiFD.DivF(MultiFD.fMHalf, tmp3, sum);
			int lI;
			Common.InitNAdd(1, "PsiNF-tI", out lI);
			LnN(tmp3, lI);
			MultiFD.AddF(sum, Common.nList[lI], sum);
			MultiF k = new MultiF(1);
			k.V[0] = 2;
			MultiF rh = new MultiF(Calc.fMC);
			MultiF eterm = new MultiF(Calc.fMC);
			MultiFD.MulF(tmp3, tmp3, eterm);
			rh &= eterm;
			int j = Math.Min(i, Calc.limBern);
			Common.GenBernI(j);
			MultiF yn = new MultiF(Calc.fMC);
			MultiF underflow = new MultiF(Calc.fMC);
			bool done = false;
			int nums = 0;

			do
			{
				++nums;
				MultiID.MuInterrupt();
				
				if (MultiID.statReq2 == true)
				{
					MultiID.WriteT("PsiNF: k = " + nums);
					MultiID.TimeDel();
					MultiID.statReq2 = false;
				}
				
				// Each round subtracts B(k) / (k * z^k), where rh holds z^k and k starts at 2 and
				// rises by 2.
				Calc.Bern(k, lI);
				MultiFD.MulF(rh, k, yn);
				MultiFD.DivF(Common.nList[lI], yn, yn);
				// The change is measured as (sum - term) - sum, so the series stops once a term is
				// lost to rounding at working precision.
				MultiFD.SubF(sum, yn, underflow);
				MultiFD.SubF(underflow, sum, yn);

				if (MultiFD.ZTestF(yn) == true)
				{
					done = true;
				}

				else
				{
					MultiFD.SetToF(underflow, sum);
					MultiFD.MulF(rh, eterm, rh);
					MultiFD.AddF(k, MultiFD.fTwo, k);
				}
			} while (done == false && (MultiID.muAbort == false && MultiID.muErr == false));

			if (MultiID.diagOn == true)
			{
				int u;
				MultiFD.Get1F(out u, k);
				MultiID.WriteLn("Used Bernoulli number B(" + u + ")");
			}

			Calc.SetToN(sum, lI);
			yn &= MultiFD.fOne;
			j = 0;

			// Steps z back down r times, adding -1/(z-1) at each step to reach psi at the
			// unshifted argument.
			for (; j < r; ++j)
			{
				MultiFD.Add1F(tmp3, -1, tmp3);
				MultiFD.DivF(MultiFD.fMOne, tmp3, yn);
				MultiFD.AddF(sum, yn, sum);
				MultiID.MuInterrupt();
				
				if (MultiID.muAbort == true || MultiID.muErr == true)
				{
					Calc.ClearN(lI);
					yn &= 1;
					break;
				}
			}

			MultiFD.DoneF(underflow);
			MultiFD.DoneF(yn);
			MultiFD.DoneF(eterm);
			MultiFD.DoneF(rh);
			MultiFD.DoneF(k);
			
			// Uses psi(x) = psi(1-x) + pi/tan(pi*f), where f = |x| mod 1. f = 1/2 adds nothing, f
			// = 0.25 adds pi, and f = 0.75 subtracts pi. Other f go through the degree-mode
			// tangent of 180*f. x is made positive only for the ModN call, and its sign is
			// restored because s implies x < -5.
			if (s == true && MultiID.muAbort == false && MultiID.muErr == false)
			{
				int piI = GetPiPtr();
				int piiI;
				Common.InitNAdd(1, "PsiNF-t2I", out piiI);
				x.S = false;
				ModN(x, MultiFD.fOne, piiI);
				x.S = true;
				
				if ((MultiF)Common.nList[piiI] == MultiFD.fHalf)
				{
					Calc.ClearN(lI);
				}
				
				else if ((MultiF)Common.nList[piiI] == MultiFD.fP25)
				{
					Calc.SetToN(Common.nList[piI], lI);
				}
				
				else if ((MultiF)Common.nList[piiI] == MultiFD.fP75)
				{
					Calc.SetToN(Common.nList[piI], lI);
					Common.nList[lI].S = true;
				}
				
				else
				{
					bool dt = Calc.degMode;
					Calc.degMode = true;
					RMul1N(180, piiI);
					RTanN(piiI);
					DivN(Common.nList[piI], Common.nList[piiI], lI);
					Calc.degMode = dt;
				}
				
				MultiFD.AddF(sum, Common.nList[lI], sum);
				Common.LDelete(piiI);
			}

			Calc.SetToN(sum, zI);

			if (MultiID.muAbort == true || MultiID.muErr == true)
			{
				Calc.ClearN(zI);
			}

			Calc.NormN(zI);
			Common.LDelete(lI);
			MultiFD.DoneF(tmp3);
			MultiFD.DoneF(sum);
		}

		/// <summary>
		/// The worker runs at the widened precision; NormN after the restore brings the result back
		/// to the caller's precision.
		/// </summary>
		public static void GamN(MultiF x, int zI)
		{
			bool te = MultiFD.expanded;
			int tc = Calc.fMC;
			int tM = MultiID.mMax;
			Expand();
			GamNF(x, zI);
			MultiFD.expanded = te;
			Calc.fMC = tc;
			MultiID.mMax = tM;
			Calc.NormN(zI);
		}

		/// <summary>
		/// Beta also gets the extra guard digits of MultiFD.fGuard on top of Expand before the
		/// worker runs.
		/// </summary>
		public static void BetaN(MultiF x, int zI)
		{
			bool te = MultiFD.expanded;
			int tc = Calc.fMC;
			int tM = MultiID.mMax;
			Expand();
			ExpandMore(MultiFD.fGuard);
			BetaNF(x, zI);
			MultiFD.expanded = te;
			Calc.fMC = tc;
			MultiID.mMax = tM;
			Calc.NormN(zI);
		}

		public static void ErfN(MultiF x, int zI)
		{
			bool te = MultiFD.expanded;
			int tc = Calc.fMC;
			int tM = MultiID.mMax;
			Expand();
			ErfNF(x, zI);
			MultiFD.expanded = te;
			Calc.fMC = tc;
			MultiID.mMax = tM;
			Calc.NormN(zI);
		}

		public static void ErfCN(MultiF x, int zI)
		{
			bool te = MultiFD.expanded;
			int tc = Calc.fMC;
			int tM = MultiID.mMax;
			Expand();
			ErfCNF(x, zI);
			MultiFD.expanded = te;
			Calc.fMC = tc;
			MultiID.mMax = tM;
			Calc.NormN(zI);
		}

		public static void EtaN(MultiF x, int zI)
		{
			bool te = MultiFD.expanded;
			int tc = Calc.fMC;
			int tM = MultiID.mMax;
			Expand();
			EtaNF(x, zI);
			MultiFD.expanded = te;
			Calc.fMC = tc;
			MultiID.mMax = tM;
			Calc.NormN(zI);
		}

		public static void LambdaN(MultiF x, int zI)
		{
			bool te = MultiFD.expanded;
			int tc = Calc.fMC;
			int tM = MultiID.mMax;
			Expand();
			LambdaNF(x, zI);
			MultiFD.expanded = te;
			Calc.fMC = tc;
			MultiID.mMax = tM;
			Calc.NormN(zI);
		}

		public static void ZetaN(MultiF x, int zI)
		{
			bool te = MultiFD.expanded;
			int tc = Calc.fMC;
			int tM = MultiID.mMax;
			Expand();
			ZetaNF(x, zI);
			MultiFD.expanded = te;
			Calc.fMC = tc;
			MultiID.mMax = tM;
			Calc.NormN(zI);
		}

		public static void GamN1(MultiF x, int zI)
		{
			bool te = MultiFD.expanded;
			int tc = Calc.fMC;
			int tM = MultiID.mMax;
			Expand();
			GamNF1(x, zI);
			MultiFD.expanded = te;
			Calc.fMC = tc;
			MultiID.mMax = tM;
			Calc.NormN(zI);
		}

		/// <summary>
		/// Horner evaluation of the polynomial c[1]x + ... + c[26]x^26; c[0] is never read and the
		/// value at x = 0 is 0. c must first be filled by InitGammaSeries. GamNF1 uses the value as
		/// a reciprocal-gamma approximation.
		/// </summary>
		public static double GammaSeries(double x)
		{
			return (((((((((((((((((((((((((c[26] * x + c[25]) * x + c[24]) * x + c[23]) * x + c[22]) * x + c[21]) * x + c[20]) * x + c[19]) * x + c[18]) * x + c[17]) * x + c[16]) * x + c[15]) * x + c[14]) * x + c[13]) * x + c[12]) * x + c[11]) * x + c[10]) * x + c[9]) * x + c[8]) * x + c[7]) * x + c[6]) * x + c[5]) * x + c[4]) * x + c[3]) * x + c[2]) * x + c[1]) * x;
		}

		/// <summary>
		/// Allocates and fills the 27 coefficients that GammaSeries reads; it must run before any
		/// gamma computation reaches GammaSeries.
		/// </summary>
		public static void InitGammaSeries()
		{
			c = new double[27];
			c[0] = 0;
			c[1] = 1;
			c[2] = 0.5772156649015329;
			c[3] = -0.6558780715202538;
			c[4] = -0.0420026350340952;
			c[5] = 0.1665386113822915;
			c[6] = -0.0421977345555443;
			c[7] = -0.009621971527877;
			c[8] = 0.007218943246663;
			c[9] = -0.0011651675918591;
			c[10] = -0.0002152416741149;
			c[11] = 0.0001280502823882;
			c[12] = -0.0000201348547807;
			c[13] = -0.0000012504934821;
			c[14] = 0.000001133027232;
			c[15] = -0.0000002056338417;
			c[16] = 0.06116095E-7;
			c[17] = 0.50020075E-8;
			c[18] = -0.11812746E-8;
			c[19] = 0.1043427E-9;
			c[20] = 0.77823E-11;
			c[21] = -0.36968E-11;
			c[22] = 0.51E-12;
			c[23] = -0.206E-13;
			c[24] = -0.54E-14;
			c[25] = 0.14E-14;
			c[26] = 0.1E-15;
		}

		public static void PsiN(MultiF x, int zI)
		{
			bool te = MultiFD.expanded;
			int tc = Calc.fMC;
			int tM = MultiID.mMax;
			Expand();
			PsiNF(x, zI);
			MultiFD.expanded = te;
			Calc.fMC = tc;
			MultiID.mMax = tM;
			Calc.NormN(zI);
		}

		public static void RFacN(int zI)
		{
			FacN(Common.nList[zI], zI, false, 1);
		}

		public static void RFacSN(int zI)
		{
			FacSN(Common.nList[zI], zI, false, 1);
		}

		public static void RAFibN(int zI)
		{
			AFibN(Common.nList[zI], zI);
		}

		public static void RFibN(int zI)
		{
			FibN(Common.nList[zI], zI);
		}

		/// <summary>
		/// The factorial is applied only when Common.FMBIok accepts zI; otherwise the register is
		/// left unchanged.
		/// </summary>
		public static void RFacMBN(int zI)
		{
			int fMBI;
			
			if (Common.FMBIok(zI, out fMBI) == true)
			{
				FacN(Common.nList[zI], zI, true, fMBI);
			}
		}

		public static void RFacMBSN(int zI)
		{
			int fMBI;
			
			if (Common.FMBIok(zI, out fMBI) == true)
			{
				FacSN(Common.nList[zI], zI, true, fMBI);
			}
		}

		public static void RBetaN(int zI)
		{
			BetaN(Common.nList[zI], zI);
		}

		public static void RErfN(int zI)
		{
			ErfN(Common.nList[zI], zI);
		}

		public static void RErfCN(int zI)
		{
			ErfCN(Common.nList[zI], zI);
		}

		public static void REtaN(int zI)
		{
			EtaN(Common.nList[zI], zI);
		}

		public static void RLambdaN(int zI)
		{
			LambdaN(Common.nList[zI], zI);
		}
		
		public static void RZetaN(int zI)
		{
			ZetaN(Common.nList[zI], zI);
		}

		public static void RGamN(int zI)
		{
			GamN(Common.nList[zI], zI);
		}

		public static void RGamN1(int zI)
		{
			GamN1(Common.nList[zI], zI);
		}

		public static void RPsiN(int zI)
		{
			PsiN(Common.nList[zI], zI);
		}

		/// <summary>
		/// Zero is returned directly because the logarithm in the method below has no value at
		/// zero.
		/// </summary>
		public static void CuRootN(MultiF x, int zI)
		{
			if (x == MultiFD.fZero)
			{
				Calc.SetToN(MultiFD.fZero, zI);
				return;
			}

			bool te = MultiFD.expanded;
			int tc = Calc.fMC;
			int tM = MultiID.mMax;
			Expand();
			// The cube root is computed as exp(ln|x|/3). The sign is taken off for the logarithm,
			// then put back on x and given to the result.
			bool s = x.S;
			x.S = false;
			LnN(x, zI);
			RDivN(MultiFD.fThree, zI);
			RExpN(zI);
			x.S = s; Common.nList[zI].S = s;
			MultiFD.expanded = te;
			Calc.fMC = tc;
			MultiID.mMax = tM;
			Calc.NormN(zI);
		}

		/// <summary>
		/// Computes into a temporary before storing so the input, which may be the same register as
		/// zI, is not overwritten mid-computation.
		/// </summary>
		public static void SqRootN(MultiF x, int zI)
		{
			MultiF tmp = new MultiF(Calc.fMC);
			MultiFD.SqRootF(x, tmp);
			Calc.SetToN(tmp, zI);
			MultiFD.DoneF(tmp);
		}

		public static void RCuRtN(int zI)
		{
			CuRootN(Common.nList[zI], zI);
		}

		public static void RSqRtN(int zI)
		{
			SqRootN(Common.nList[zI], zI);
		}

		/// <summary>
		/// Replaces register zI with floor(sqrt(n)) and stores n - floor(sqrt(n))^2 in the register
		/// named "Re". For n = 17 this gives 4 and remainder 1.
		/// </summary>
		public static void RSqRtRemN(int zI)
		{
			int rmI;
			Common.LFindAdd("Re", out rmI);

			// The remainder register must differ from zI and from Common.iTop, or one result would
			// overwrite the other.
			if (rmI == zI || rmI == Common.iTop)
			{
				MultiID.MuWriteErr("Cannot set same location to both SqRt and remainder, continuing...");
				return;
			}

			MultiF sqr = new MultiF(Calc.fMC);
			MultiFD.SqRootF(Common.nList[zI], sqr);

			// On a square-root error, both registers are set to zero so that neither keeps a stale
			// value.
			if (MultiID.muErr == true)
			{
				Calc.SetToN(MultiFD.fZero, rmI);
				Calc.SetToN(MultiFD.fZero, zI);
				return;
			}

			MultiFD.FloorF(sqr, sqr);
			MultiF rem = new MultiF(Calc.fMC);
			rem &= (MultiF)Common.nList[zI] - sqr * sqr;
			Calc.SetToN(sqr, zI);
			Calc.SetToN(rem, rmI);
		}

		/// <summary>
		/// Computes 1/x as a full division of a one-word constant 1 by x through DivN, so DivN's
		/// handling of zero applies.
		/// </summary>
		public static void InvN(MultiF x, int zI)
		{
			MultiF ohN = new MultiF(1);
			MultiFD.SetTo1F(1, ohN);
			DivN(ohN, x, zI);
			MultiFD.DoneF(ohN);
		}

		public static void RInvN(int zI)
		{
			InvN(Common.nList[zI], zI);
		}
	}
}

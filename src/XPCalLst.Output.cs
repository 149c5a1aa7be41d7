/*
 * Formats multiprecision MultiF values as digit strings in the output base MultiID.baseO. It also
 * computes Bernoulli numbers and the Dirichlet beta function from Euler products over primes, and
 * supplies resizing, normalising and precision-limit helpers. WriteFB handles floating output and
 * passes small on-screen values to WriteFixedB; both write to a RichTextBox, a StreamWriter or
 * both, through MultiID writers that track the line position in tot. WriteFB and BetaL raise
 * precision with Expand, then restore Calc.fMC, MultiID.mMax and MultiFD.expanded before each
 * later return. Scratch values live in Common.nList slots taken with InitNAdd and freed with
 * LDelete.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace MyNamespace {
	public partial class XPCalLst {
	
		/// <summary>
		/// Writes the sign, the integer part through WriteSI, a ".", and then fraction digits made
		/// one at a time. tot is passed by value, so line-position changes made here do not reach
		/// the caller.
		/// </summary>
		public static void WriteFixedB(RichTextBox outB, StreamWriter outF, 
				MultiF z, int tot, int width) {
			// Fixed point
			string stI;
			int y, yy1, did, k, k2, o, j;
			string sp1, st2;
			MultiF p, p2;

			p = new MultiF();
			// Offset that maps digit values of 10 and above to letters: 10 + o is 'A', 11 + o is
			// 'B'.
			o = 'A' - 10;
			j = 0;
			k2 = 0;
			did = 0;
			// With no screen box the output goes only to the file, which first gets an empty line.
			if (outB == null) MultiID.WriteTLn2(outB, outF, "", ref tot, width);
			// Works on a copy with one spare word, so z is not altered; the sign is written once
			// and then cleared on the copy.
			p2 = new MultiF(z.N + 1);
			MultiFD.SetToF(z, p2);
			if (z.S) MultiID.WriteT(outB, outF, "-", ref tot, width);
			p2.S = false;
			// N + C > 0 means there is an integer part. j ends as the count of integer digits
			// written; otherwise a single "0" is written and j stays 0.
			if ((z.N + z.C) > 0) {
				MultiFD.ReSizeF((int)(z.N + z.C), p);
				MultiFD.IntF(p2, p);
				MultiFD.ShiftL(p.C, p); // zero words NormF moved into C, as WriteSI ignores C
				MultiFD.RFracF(p2);
				if (MultiID.EQ1SI(1, p)) {
					MultiID.WriteT(outB, outF, "1", ref tot, width);
					j = 1;
				} else if (MultiID.EQ1SI(0, p)) {
					MultiID.WriteT(outB, outF, "0", ref tot, width); j = 1;
				} else {
					MultiID.WriteSI(outB, outF, p, ref tot, width, false);
					j = MultiID.nOutSI;
				};
				MultiFD.DoneF(p);
			} else {
				MultiID.WriteT(outB, outF, "0", ref tot, width);
			};
			// output "." 
			MultiID.WriteT(outB, outF, ".", ref tot, width);
			MultiFD.ReSizeF(1, p);
			// y caps the total digits: fMC words of muDMax decimal digits, turned into base-baseO
			// digits by dividing by log10(baseO). For example, fMC 10, muDMax 9 and base 10 give 1
			// + 90 = 91. Screen output leaves out the fTn words and is capped at maxDis; the floor
			// is 2.
			if (outB == null) y = 1 + (int)Math.Round(Calc.fMC * (double)MultiID.muDMax
				/ Math.Log10(MultiID.baseO));
			else
				y = 1 + (int)Math.Round((double)(Calc.fMC - MultiFD.fTn) * MultiID.muDMax
					/ Math.Log10(MultiID.baseO));
			if (outB != null) y = Math.Min(y, MultiID.maxDis);
			y = Math.Max(y, 2);
			do {
				// Multiplying the fraction by the base moves the next digit into the integer part.
				// In base 2, 0.375 gives 0.75 (digit 0), then 1.5 (digit 1), then 1.0 (digit 1).
				MultiFD.RMul1F(MultiID.baseO, p2);
				MultiFD.IntF(p2, p);
				MultiFD.RFracF(p2);
				MultiFD.Get1F(out k, p);
				if (k < 10) {
					stI = k.ToString();
				} else {
					stI = ((char)(k + o)).ToString();
				};
				// A comma goes before every muDpG-th fraction digit, never before the first.
				if (MultiID.muDpG > 0 && did > 0 && (did % MultiID.muDpG == 0))
					MultiID.WriteT(outB, outF, ",", ref tot, width);
				MultiID.WriteT(outB, outF, stI, ref tot, width);
				did++;
				// k2 counts significant fraction digits. Leading zeros are skipped only while j is
				// 0 and nothing has been counted yet, so the zeros of a pure fraction do not use
				// up the y limit.
				if (stI != "0" || (j + k2 > 0)) k2++;
			} while (!MultiFD.ZTestF(p2) && (j + k2 < y));
			did = j + k2;
			// A file line ends here and tot restarts at 0; on screen the suffix is only separated
			// by a space.
			if (outF != null) {
				// Notepad text files always get a LF
				MultiID.Write(outB, outF, "\n"); // new line
				tot = 0; sp1 = "";
			} else {
				sp1 = " ";
			};
			st2 = "";
			// The digit count, shown as integer.fraction digits, appears only when it exceeds
			// muLenD.
			if ((did > MultiID.muLenD)) {
				st2 = j.ToString() + "." + k2.ToString() + " Digits ";
			};
			MultiID.WriteT(outB, outF, sp1 + "(" + st2 + "Base " + MultiID.baseO.ToString() + ")",
				ref tot, width);
			if (outF == null) {
				// how many wanted?
				yy1 = (z.V[z.N - 1]).ToString().Length;
				string temp = (MultiID.baseM + z.V[0]).ToString();
				for (;temp[temp.Length-1] == '0'; temp = temp.Remove(temp.Length-1, 1))
                {
                }
				yy1 += temp.Length - 1 - MultiID.muDMax;
				st2 = (yy1 + (z.N - 1) * MultiID.muDMax).ToString();
				MultiID.WriteT(outB, outF, " [" + st2 + "]", ref tot, width);
			}
			MultiFD.DoneF(p); MultiFD.DoneF(p2);
		}

		/// <summary>
		/// Writes z as one leading digit, a point, fraction digits and an exponent in base baseO.
		/// Small values bound for the screen go to WriteFixedB instead.
		/// </summary>
		public static void WriteFB(RichTextBox outB, 
				StreamWriter outF, MultiF z, ref int tot, int width) {
			// Floating point
			int y;
			string st, st2;
			int did;
			decimal e;
			double db;
			int sD, sH;
			bool small;
			int k, k2;
			string stE, stM;
			MultiF p, t0;
			const int s = 2;

			p = new MultiF();
			t0 = new MultiF(1);
			// Small means scientific mode is off, at most 2 words lie before the point (N + C <=
			// 2) and C >= -2.
			small = !MultiFD.scieN && (z.N + z.C) <= s && z.C >= -s;
			if (small && outF == null) {
				// small number
				WriteFixedB(outB, outF, z, tot, 0);
				return;
			}
			if (outF != null) {
				// sH is the limit on significant digits, derived the same way as y in WriteFixedB.
				sH = (int)Math.Round(Calc.fMC * MultiID.muDMax / Math.Log10(MultiID.baseO));
			} else {
				sH = (int)Math.Round((Calc.fMC - MultiFD.fTn) * MultiID.muDMax
					/ Math.Log10(MultiID.baseO));
				sH = Math.Min(sH, MultiID.maxDis);
				sH = Math.Max(sH, 2);
			};
			// These settings are changed by Expand and are put back at the end, including on the
			// noSet path.
			bool oExpanded = MultiFD.expanded;
			int oFMC = Calc.fMC;
			int oMMax = MultiID.mMax;
			Expand();
			db = MultiID.maxDis * Math.Log10(MultiID.baseO);
			// For screen output, sD words are dropped from the working copy. The count is at least
			// fTn and leaves at least 2 words.
			sD = (int)Math.Round(Math.Max((Calc.fMC - (db + 12) / 7), MultiFD.fTn));
			sD = Math.Min(sD, Calc.fMC - 2);
			if (sD > 0 && outF == null) {
				MultiFD.ReSizeF(Calc.fMC - sD, p);
			} else {
				MultiFD.ReSizeF(Calc.fMC, p);
			};
			MultiFD.SetToF(z, p);
			p.S = false;
			MultiF bTo = new MultiF(Calc.fMC);
			MultiFD.SetTo1F(MultiID.baseO, bTo);
			int nI, bI;
			Common.InitNAdd(6, "WriteFB-nI", out nI);
			Common.InitNAdd(1, "WriteFB-bI", out bI);
			k = p.V[p.N - 1].ToString().Length;
			// e estimates the base-baseO exponent: decimal digits before the point ((C+N-1) full
			// words of muDMax plus the k digits of the top word) divided by log10(baseO), floored.
			// If the top word is 1234 and C+N is 1 in base 10, e = 4; the loop below then
			// multiplies 0.1234 back to 1.234 and e becomes 3.
			e = Math.Floor((((decimal)(p.C + p.N) - 1) * MultiID.muDMax + k)
				/ (decimal)Math.Log10(MultiID.baseO));
			MultiFD.SetToDeF(e, Common.nList[nI]);
			MultiFD.SetTo1F(MultiID.baseO, Common.nList[bI]);
			// A negative e scales p up by base^|e|, and a positive e scales it down, which brings
			// p near the range [1, base).
			if (e < 0) {
				Common.nList[nI].S = false;
				RPowN(Common.nList[nI], bI);
				if (MultiID.muErr) goto noSet;
				MultiFD.MulF(p, Common.nList[bI], p);
			} else if (e > 0) {
				RPowN(Common.nList[nI], bI);
				if (MultiID.muErr) goto noSet;
				MultiFD.DivF(p, Common.nList[bI], p);
			};
			// Without this guard, a zero p would never reach fOne and the loop below would not
			// end.
			if (p == MultiFD.fZero) {
				e = 0;
			} else {
				while (p < MultiFD.fOne) {
					MultiFD.RMul1F(MultiID.baseO, p); e = e - 1;
				};
			}
			while (p >= bTo) {
				MultiFD.RDiv1F(MultiID.baseO, p); e = e + 1;
			};
			MultiFD.ReSizeF(1, t0);
			// Adds half a unit in the sH-th digit, base^(1-sH)/2. For example, base 10 and sH 4
			// add 0.0005.
			if (MultiFD.fRound > 0) {
				// Rounding error
				SetTo1N(MultiID.baseO, bI);
				MultiFD.SetTo1F((-sH + 1), t0);
				RPowN(t0, bI);
				RDiv1N(2, bI);
				MultiFD.RAddF(Common.nList[bI], p);
			};
			MultiFD.IntF(p, t0);
			MultiFD.Get1F(out did, t0);
			// Rounding can carry the leading digit up to the base itself: 9.9996 + 0.0005 becomes
			// 10.0001, so p is divided once more and e goes up by 1.
			if (did == MultiID.baseO) {
				MultiFD.RDiv1F(MultiID.baseO, p);
				e = e + 1;
				MultiFD.IntF(p, t0);
				MultiFD.Get1F(out did, t0);
			};
			FormatStE(out stE, e);
			// A file first gets a header line that names the exponent.
			if (outF != null) MultiID.WriteLn2(null, outF, " m.n " + stE + ", m.n =");
			MultiFD.RFracF(p);
			k2 = 0;
			k = 'A' - 10;
			st = ""; st2 = "";
			// The leading digit is stored with the counter still at 0, so no comma can precede it.
			Save1(ref st, ref st2, ref k2, did, k);
			do {
				MultiFD.RMul1F(MultiID.baseO, p);
				MultiFD.IntF(p, t0);
				MultiFD.RFracF(p);
				MultiFD.Get1F(out did, t0);
				Save1(ref st, ref st2, ref k2, did, k);
				MultiID.MuInterrupt();
				if (MultiID.statReq)
					MultiID.WriteStatus("WriteFB: " + (st.Length + st2.Length) + " characters generated");
				if (MultiID.muAbort) break;
				if (MultiID.muErr) break;
				// Inside a do-while, continue jumps to the while test, which is always true.
				// Digits keep coming until sH are made or the fraction is zero.
				if (!((k2 >= sH) || MultiFD.ZTestF(p))) continue;
				// time to stop
				st += st2;
				// Strips trailing zeros and commas from the right. The loop stops at index 2, so
				// the leading digit and the first fraction digit always remain.
				for (y = st.Length - 1; y > 1; y--) {
					stM = st.Substring(y, 1);
					if (stM == "0") {
						// remove trailing zeros
						st = st.Substring(0, y);
						k2 = k2 - 1;
					} else if (stM == ",") {
						st = st.Substring(0, y);
					} else break;
				}
				if (z.S) MultiID.WriteT(outB, outF, "-", ref tot, width);
				// A leading digit that is a letter gets a "0" written before it.
				if (st[0] > '9') MultiID.WriteT(outB, outF, "0", ref tot, width);
				MultiID.WriteT(outB, outF, st.Substring(0, 1) + ".", ref tot, width);
				// In a file, the leading digit, the fraction digits and the exponent suffix go on
				// separate lines.
				if (outF != null) MultiID.WriteTLn(null, outF, "", ref tot);
				MultiID.WriteT(outB, outF, st.Substring(1), ref tot, width);
				if (outF != null) MultiID.WriteTLn(null, outF, "", ref tot);
				st = "";
				if ((k2 > MultiID.muLenD)) st = k2.ToString() + " Digits ";
				MultiID.WriteT(outB, outF, stE + " (" + st + "Base " +
					MultiID.baseO.ToString() + ")", ref tot, width);
				if (outF == null) {
					k = z.V[z.N - 1].ToString().Length;
					string temp = (MultiID.baseM + z.V[0]).ToString();
					for (;temp[temp.Length-1] == '0'; temp = temp.Remove(temp.Length-1, 1))
                    {
                    }
					k += temp.Length - 1 - MultiID.muDMax;
					st = (k + (z.N - 1) * MultiID.muDMax).ToString();
					MultiID.WriteT(outB, outF, " [" + st + "]", ref tot, width);
				};
				break;
			} while (true);
		// Reached early when RPowN sets muErr; no digits are written, but cleanup and the restores
		// still run.
		noSet: ;
			MultiFD.DoneF(t0); MultiFD.DoneF(bTo); MultiFD.DoneF(p);
			Common.LDelete(bI); Common.LDelete(nI);
			MultiFD.expanded = oExpanded; Calc.fMC = oFMC; MultiID.mMax = oMMax;
		}

		/// <summary>
		/// Builds the exponent text: "`" when baseO &gt; 10 (letters are digits there), otherwise
		/// "E", then a sign, then |dE|. Commas are placed every muDpG digits from the right:
		/// "1234567" with muDpG 3 becomes "1234,567", then "1,234,567". k = (oN-1)/muDpG prevents a
		/// leading comma, so "123456" gets only one.
		/// </summary>
		private static void FormatStE(out string stE, decimal dE) {
			if (MultiID.baseO > 10) {
				stE = "`";
			} else {
				stE = "E";
			};
			if (dE >= 0) {
				stE += "+";
			} else {
				stE += "-";
			};
			string temp = Math.Abs(dE).ToString();
			int oN;
			int n, k;
			oN = temp.Length;
			if ((oN > MultiID.muDpG) && MultiID.muDpG != 0) {
				// groups together
				n = oN + 1;
				k = (oN - 1) / MultiID.muDpG;
				for (int j = 1; j <= k; j++)
                {
					n = n - MultiID.muDpG;
					temp = temp.Substring(0, n - 1) + "," + temp.Substring(n - 1);
				}
			};
			stE += temp; temp = "";
		}

		/// <summary>
		/// Appends digit d to st2, with letters for d &gt;= 10 via offset k, and advances the
		/// counter did. With muDpG 5, the leading digit (did 0) and fraction digits 1 to 5 get no
		/// comma; a comma comes before fraction digit 6, when did is 6. st2 is moved into st every
		/// 120 characters.
		/// </summary>
		private static void Save1(ref string st, ref string st2, ref int did, int d,
			int k) {
			if ((MultiID.muDpG > 0) && ((did - 1) % MultiID.muDpG == 0) && (did > 1)) st2 += ",";
			string stI;
			if (d < 10) stI = d.ToString(); else stI = ((char)(d + k)).ToString();
			st2 += stI;
			if (st2.Length >= 120) { st += st2; st2 = ""; };
			did = did + 1;
		}

		/// <summary>
		/// Sets z to the denominator of B(n): 1 for negative, zero or odd n, and 2 for n = 1. For
		/// even n it is 2 times every prime of the form d + 1, with d a divisor of n; for n = 4,
		/// divisors 2 and 4 give 3 and 5, so z = 30. Divisors come from PrimeFA.ECM factors, with
		/// exponent vector e stepped by AddToCounts until it sets first. If factoring is
		/// incomplete, z is 2.
		/// </summary>
		public static void BernDL(MultiF nF, MultiF z) {
			// bern nF
			if (nF.S) {
				SetToNM(MultiFD.fOne, z); return;
			};
			MultiSI t0 = new MultiSI(nF.N);
			SetToFSI(nF, t0); // integer part
			if (t0 == 0) {
				SetToNM(MultiFD.fOne, z); return;
			};
			if (t0 == 1) {
				SetToNM(MultiFD.fTwo, z); return;
			};
			if ((t0.V[0] & 1) == 1) {
				// odd
				SetToNM(MultiFD.fOne, z); return;
			};
			int sd, j, del;
			MultiF p, p2, x;
			MultiSI y;
			bool first;

			p = new MultiF(Calc.fMC);
			// Starting at 2 covers divisor 1, and j counts the primes found with 2 as the first.
			p &= 2;
			y = new MultiSI(MultiID.sdInDbl);
			PrimeFA.ECM(t0);
			j = 1;
			if (!PrimeFA.complete) goto gsRet;
			int[] e = new int[PrimeFA.nF + 1]; // exponents
			x = new MultiF(Calc.fMC);
			p2 = new MultiF(Calc.fMC);
			for (sd = 2; sd <= PrimeFA.nF; sd++) {
				e[sd] = 0;
			};
			e[1] = 1; first = false;
			do {
				MultiFD.SetTo1F(1, x); // also resets the C that RAddF may have set
				for (sd = 1; sd <= PrimeFA.nF; sd++) {
					MultiID.SetToDbSI(e[sd], y);
					MultiID.PowSI(PrimeFA.primes.a[sd], y, p2);
					MultiID.RMulSI(p2, x);
				};
				PrimeFA.AddToCounts(e, 1, ref first);
				MultiFD.RAddF(MultiFD.fOne, x);
				// This continue jumps to the while test, so the loop still ends once first is set.
				if (PrimeFA.Prime(x) == 0) continue; // with do
				MultiFD.MulF(x, p, p);
				j++;
				if (MultiID.diagOn) {
					if (j == 2) MultiID.WriteLn("2.0 is prime number 1");
					del = 0; MultiFD.WriteF(x, ref del);
					MultiID.WriteLn(" is prime number " + j);
				}
			} while (!(first || MultiID.muAbort));
		gsRet: SetToNM(p, z);
		}

		/// <summary>
		/// Gives B(n) as a fraction: z receives the signed numerator, and the "BD" list entry
		/// receives the denominator. n = 1 gives -1 over 2, n = 0 gives 1 over 1, and odd or
		/// negative n gives 0.
		/// </summary>
		public static void BernNL(MultiF nF, MultiF z) {
			// bernoulli B_nn using a result by staudt
			int aI, bI;
			MultiSI t0;

			Common.LFindAdd("BD", out aI); Calc.SetToN(MultiFD.fOne, aI);
			t0 = new MultiSI(nF.N);
			SetToFSI(nF, t0); // integer part
			if (t0.S) {
				// n < 0
				SetToNM(MultiFD.fZero, z); return;
			}
			if (t0 == 0) {
				SetToNM(MultiFD.fOne, z); return;
			};
			if (t0 == 1) {
				// B[1] is special
				SetToNM(MultiFD.fMOne, z); Calc.SetToN(MultiFD.fTwo, aI); return;
			};
			if ((t0.V[0] & 1) == 1) {
				// odd
				SetToNM(MultiFD.fZero, z); return;
			};
			// For even n the denominator D comes from BernDL. Then |numerator| =
			// D·2·n!·ζ(n)/(2π)^n, and t holds everything except ζ(n).
			MultiF p = new MultiF(Calc.fMC), nn = new MultiF(t0.N); // even
			MultiFD.SetToSIF(t0, nn);
			BernDL(nn, p);
			Calc.SetToN(p, aI);
			MultiF t = new MultiF(Calc.fMC);
			Common.InitNAdd(1, "BerNL-tI", out aI);
			Common.InitNAdd(1, "BerNL-t2I", out bI); // prep for loop below
			FacN(nn, aI, false, 0);
			MulN(MultiFD.fTwo, Common.nList[aI], aI);
			int piI = GetPiPtr();
			MulN(MultiFD.fTwo, Common.nList[piI], bI); // 2 pi
			PowN(Common.nList[bI], nn, bI);
			MultiFD.DivF(Common.nList[aI], Common.nList[bI], t);
			MultiFD.MulF(p, t, t);// x (-1)^[(t0)/2] n! / (2 pi)^n
			// The prime bound x is an integer derived from t^(1/(n-1)), and the ζ(n) product runs
			// over primes up to x.
			AddN(nn, MultiFD.fMOne, aI);
			DivN(MultiFD.fOne, Common.nList[aI], aI);
			PowN(t, Common.nList[aI], bI); // result^(1/(n-1))
			IntN(Common.nList[bI], aI);
			if (Common.nList[aI].C != Common.nList[bI].C) AddN(Common.nList[aI],
				MultiFD.fOne, aI);
			// 2^53 - 1 is the largest integer a double holds exactly, and x has to fit as a loop
			// bound on double primes.
			double dN = Math.Pow(2, 53) - 1;
			double x;
			MultiFD.GetDbInF(out x, 0, (dN + 1), Common.nList[aI]);
			if (x > dN) {
				Common.ReportError("BernNL", "nn > " + dN +
					", too large for Bernoulli number");
				SetToNM(MultiFD.fZero, z);
				Common.LDelete(bI); Common.LDelete(aI);
				return;
			};
			int loop;
			double pr;
			int p1Size = 105000, p2Size = 5500000;// found by testing OK
			double maxN = Math.Sqrt(2.0 * x);
			// Table sizes use 1.2·x/ln x, a prime-count estimate, with caps of 105000 and 5500000.
			p2Size = 3 + (int)(1.2 * maxN / Math.Log(maxN));
			double defSize = 3 + 1.2 * x / Math.Log(x);
			if (p2Size > 5500000) p2Size = 5500000;
			if (defSize > p1Size) {
				defSize = p1Size;
			};
			p1Size = (int)defSize;
			NPrimes dummy = new NPrimes();
			dummy = new NPrimes(p1Size, p2Size);
			MultiF bf = new MultiF(2); // 2 or 4
			MultiF denom = new MultiF(Calc.fMC),
				num = new MultiF(Calc.fMC);
			denom &= 1; num &= 1; pr = 2;

			do {
				// Each pass fills NPrimes.iP and walks it until a prime exceeds x.
				NPrimes.NPrime(p1Size, false);
				for (loop = 1; loop <= p1Size; loop++) {
					pr = NPrimes.iP[loop];
					if (pr > x) {
						dummy = new NPrimes(0, 0);
						break;
					};
					// p^n/(p^n - 1) is the Euler factor of ζ(n) for prime p.
					bf &= pr; // a base for the forward iteration
					// a^nn  - forward
					PowN(bf, nn, aI);
					SubN(Common.nList[aI], MultiFD.fOne, bI);
					DivN(Common.nList[aI], Common.nList[bI], aI);
					MultiFD.MulF(Common.nList[aI], num, num);
					if (MultiID.muAbort || MultiID.muErr) break;
					if (MultiID.diagOn || MultiID.statReq2) {
						MultiID.WriteLn("BernNL: Using prime " +
							pr + " <= " + x + ", " + Math.Floor(100 * pr / x).ToString() + "% done");
						MultiID.statReq2 = false;
					}
				}
				MultiID.MuInterrupt();
				if (MultiID.statReq3) {
					// extra info
					long totB = System.GC.GetTotalMemory(false);
					string st = "BernNL: Prime = " + pr + ", NN = " + x + ", " + Math.Floor(100 * pr / x).ToString()
						+ "% done, Memory in use = " + totB;
					MultiID.WriteLn(st); st = "";
				};
				if (MultiID.muAbort || MultiID.muErr) {
					dummy = new NPrimes(0, 0);
					SetToNM(MultiFD.fZero, z);
					MultiID.statReq3 = false;
					Common.LDelete(bI); Common.LDelete(aI);
					return;
				};
				if (pr > x) break;
				// Unless diagnostics or statReq3 are on, the loop goes straight to the next pass
				// without the message.
				if (!MultiID.diagOn) if (!MultiID.statReq3)
					continue; // a do loop
				MultiID.WriteLn("BernNL: Getting more primes");
				MultiID.statReq3 = false;
			} while (true); // repeat for infinite primes
			Common.LDelete(bI);
			MulN(t, num, aI);
			// Forces the lowest bit to 1, because the numerator over a denominator containing 2
			// once must be odd.
			if (Common.nList[aI].C == 0) {
				// avoid problem with -1.0
				Common.nList[aI].V[0] |= 1; // make odd
			} else if (Common.nList[aI].C < 0) {
				// num is less than 1
				RIntN(aI);
				if (Common.nList[aI].C == 0) {
					Common.nList[aI].V[0] |= 1; // make odd
				} else if (Common.nList[aI].S) {
					AddN(Common.nList[aI], MultiFD.fMOne, aI);
				} else {
					AddN(Common.nList[aI], MultiFD.fOne, aI);
				}
			};
			dummy = new NPrimes(0, 0);
			SetToNM(Common.nList[aI], z);
			// n divisible by 4 (B(4) = -1/30) gives a negative result; n = 2 mod 4 (B(2) = 1/6)
			// stays positive.
			if ((t0.V[0] & 3) == 0) z.S = true;
			Common.LDelete(aI);
		}

		/// <summary>
		/// Sets z to the Dirichlet beta of x. 0 gives 1/2, and negative odd integers give 0. For
		/// |x| &lt;= 100 the value comes from BetaN; below 1/2 it uses reflection; otherwise it
		/// uses an Euler product over odd primes.
		/// </summary>
		public static void BetaL(MultiF x, MultiF z) {
			// z = Beta(x)
			if (MultiFD.ZTestF(x)) {
				SetToNM(MultiFD.fHalf, z); return;
			};
			// A negative x with C of 0 and an odd lowest word is treated as a negative odd
			// integer.
			if ((x.C == 0) && x.S && ((x.V[0] & 1) == 1)) {
				// x = -odd
				MultiFD.ClearF(z);
				return;
			};
			int x0I, bI;
			MultiF st1 = new MultiF(x.N);
			MultiFD.SetToF(x, st1);
			if (x == 0) {
				SetToNM(MultiFD.fHalf, z); return;
			};
			MultiF limF = new MultiF(1);
			limF &= 100;
			Common.InitNAdd(1, "BetaL-tI", out x0I);
			if ((x <= limF) && (x >= -limF)) {
				// use series for |x| <= 100
				MultiID.WriteLn("BetaL: |X| <= 100, using Beta(X)");
				BetaN(x, x0I);
				SetToNM(Common.nList[x0I], z);
				Common.LDelete(x0I);
				NormNM(z);
				return;
			}
			bool oExpanded = MultiFD.expanded;
			int oCal = Calc.fMC;
			int oM = MultiID.mMax;
			Expand();
			// Reflection with s = 1 - x: Beta(x) = Beta(s)·sin(90°·(s mod 4))·(2/π)^s·Γ(s). The
			// sine is 1 for remainder 1 and -1 for remainder 3, so only other remainders call
			// RSinN in degree mode.
			bool reflect = x < MultiFD.fHalf;
			if (reflect) {
				MultiF oneMinusX = new MultiF(Calc.fMC),
					betaOneMinusX = new MultiF(Calc.fMC),
					prod = new MultiF(Calc.fMC);
				oneMinusX &= 1 - x;
				BetaL(oneMinusX, betaOneMinusX);
				MultiFD.SetToF(betaOneMinusX, prod);
				MultiFD.DoneF(betaOneMinusX);
				if (!(MultiID.muAbort || MultiID.muErr)) {
					ModN(oneMinusX, MultiFD.fFour, x0I);
					if ((MultiF)Common.nList[x0I] != MultiFD.fOne) {
						if ((MultiF)Common.nList[x0I] == MultiFD.fThree) {
							MultiFD.ChSF(prod);
						} else {
							bool oDegMode = Calc.degMode;
							Calc.degMode = true;
							RMul1N(90, x0I);
							RSinN(x0I);
							MultiFD.MulF(Common.nList[x0I], prod, prod);
							Calc.degMode = oDegMode;
						}
					};
					int piI = GetPiPtr();
					MultiF twoByPi = new MultiF(Calc.fMC);
					MultiFD.DivF(MultiFD.fTwo, Common.nList[piI], twoByPi);
					PowN(twoByPi, oneMinusX, x0I);
					MultiFD.MulF(Common.nList[x0I], prod, prod);
					GamNF(oneMinusX, x0I);
					MultiFD.MulF(Common.nList[x0I], prod, prod);
				};
				Common.LDelete(x0I);
				SetToNM(prod, z);
				MultiFD.expanded = oExpanded; Calc.fMC = oCal; MultiID.mMax = oM;
				NormNM(z);
				return;
			}
			Common.InitNAdd(1, "BetaL-t2I", out bI);
			double pr;
			int loop;
			int pSize = 105000, nSize = 5500000;// found by testing
			NPrimes dummy = new NPrimes();
			dummy = new NPrimes(pSize, nSize);
			MultiF bf = new MultiF(2);
			MultiF dr = new MultiF(Calc.fMC),
				nr = new MultiF(Calc.fMC);
			dr &= 1; nr &= 1;
			pr = 2; bool sFound = false;
			do {
				NPrimes.NPrime(pSize, false);
				for (loop = 1; loop <= pSize; loop++) {
					pr = NPrimes.iP[loop];
					// 2 has no factor, since the character is 0 at even numbers.
					if (pr == 2) continue;
					bf &= pr; // a base for the forward iteration
					// a^x  - forward
					PowN(bf, st1, x0I);
					// IEEERemainder(pr, 4) is 1 for p = 1 mod 4 and -1 for p = 3 mod 4. This picks
					// the factor p^x/(p^x - 1) or p^x/(p^x + 1).
					if (Math.IEEERemainder(pr, 4) == 1) {
						SubN(Common.nList[x0I], MultiFD.fOne, bI);
					} else {
						AddN(Common.nList[x0I], MultiFD.fOne, bI);
					};
					// Once p^x and p^x ± 1 are equal at working precision, every further factor is
					// 1 and the product is complete.
					if (MultiFD.CompFF(Common.nList[x0I], Common.nList[bI]) == 0) {
						sFound = true; break;
					};
					DivN(Common.nList[x0I], Common.nList[bI], x0I);
					MultiFD.MulF(Common.nList[x0I], nr, nr);
					if (MultiID.muAbort || MultiID.muErr) break;
					if (MultiID.diagOn || MultiID.statReq2) {
						MultiID.WriteLn("BetaL: Using prime " + pr);
						MultiID.statReq2 = false;
					}
				}
				MultiID.MuInterrupt();
				if (MultiID.statReq3) {
					// extra info
					long totB = System.GC.GetTotalMemory(false);
					string st = "BetaL: Prime = " + pr
						+ ", Memory in use = " + totB;
					MultiID.WriteLn(st); st = "";
				};
				if (MultiID.muAbort || MultiID.muErr) {
					dummy = new NPrimes(0, 0);
					SetToNM(MultiFD.fZero, z);
					MultiID.statReq3 = false;
					Common.LDelete(bI); Common.LDelete(x0I);
					MultiFD.expanded = oExpanded; Calc.fMC = oCal; MultiID.mMax = oM;
					return;
				};
				if (sFound) break;
				if (!MultiID.diagOn) if (!MultiID.statReq3) continue;
				MultiID.WriteLn("BetaL: Getting more primes");
				MultiID.statReq3 = false;
			} while (true); // repeat for infinite primes
			Common.LDelete(bI); Common.LDelete(x0I);
			dummy = new NPrimes(0, 0);
			SetToNM(nr, z);
			MultiFD.expanded = oExpanded; Calc.fMC = oCal; MultiID.mMax = oM;
			NormNM(z);
		}
		
		/// <summary>
		/// Stores the integer part of x in z. The words are shifted left by C so that z needs no
		/// exponent.
		/// </summary>
		public static void SetToFSI(MultiF x, MultiSI z){
			MultiF s = new MultiF((int)(x.N + x.C));
			MultiFD.IntF(x, s);
			if (s.C > 0) {
				// shift left
				XICommon.ShiftL(s.C, s);
				s.C = 0;
			};
			SetToNM(s, z);
		}
		
		/// <summary>
		/// Truncates the list entry zI in place, folding a positive C into its words the same way
		/// SetToFSI does.
		/// </summary>
		public static void RIntSIN(int zI){
			IntN(Common.nList[zI], zI);
			if (Common.nList[zI].C > 0) {
				MultiF z2 = new MultiF((int)(Common.nList[zI].N + Common.nList[zI].C));
				z2 &= Common.nList[zI];
				XICommon.ShiftL(Common.nList[zI].C, z2);
				z2.C = 0; Common.nList[zI].C = 0;
				SetToNM((MultiSI)z2, (MultiSI)Common.nList[zI]);
			}
		}

		/// <summary>
		/// V is reallocated to x.N + 1 words when the capacity M differs from x.N, then the words
		/// are copied.
		/// </summary>
		public static void SetToNM(MultiSI x, MultiSI z) {
			// resizes to sizes matching
			int n = x.N;
			if (n != z.M) {
				z.V = new int[n + 1];
				z.M = n;
			};
			MultiID.SetToSI(x, z);
		}
		
		/// <summary>
		/// Copies at most fMC words, truncating a longer x. Copying x onto itself only normalises
		/// it.
		/// </summary>
		public static void SetToNM(MultiF x, MultiF z) {
			if (object.ReferenceEquals(x, z)) {
				NormNM(x);
				return;
			};
			int n = Math.Min(x.N, Calc.fMC);
			if (n != z.M) {
				MultiFD.ReSizeF(n, z);
			};
			if (n == x.M) {
				MultiID.SetToSIS(x, z);
				z.C = x.C; return;
			};
			MultiFD.SetToF(x, z);
			if (z.M > z.N) NormNM(z);
		}

		/// <summary>
		/// An empty x is cleared, and V is shrunk or grown to N + 1 words with the top slot zeroed.
		/// </summary>
		public static void NormNM(MultiF x) {
			// x.normalise
			MultiFD.NormF(x);
			if (x.N <= 0) MultiFD.ClearF(x);
			int n = x.N;
			if (x.M == n) return;
			Common.ReDimPreserve(ref x.V, n + 1);
			x.V[n] = 0;
			x.M = n;
		}

		/// <summary>
		/// Clamps mMax to [6, nMax], fMC to [2, mMax - 4] and fTn to [0, fMC - 2], in that order,
		/// because each bound depends on the one before. The Bernoulli limit is the even part of
		/// 0.41·db + 150: fMC 10 and muDMax 9 give db 90, r = 186.9, so limBern is 186.
		/// </summary>
		public static void CheckNMax() {
			int oFMC = Calc.fMC;
			MultiID.mMax = Math.Max(MultiID.mMax, 6);
			MultiID.mMax = Math.Min(MultiID.mMax, Common.nMax);
			Calc.fMC = Math.Max(Calc.fMC, 2);
			Calc.fMC = Math.Min(Calc.fMC, MultiID.mMax - 4);
			MultiFD.fTn = Math.Max(MultiFD.fTn, 0);
			MultiFD.fTn = Math.Min(MultiFD.fTn, Calc.fMC - 2);
			if (Calc.fMC < oFMC) {
				Calc.ListSetM();
			};
			double db = Calc.fMC * MultiID.muDMax;

			double r = 0.41 * db + 150;
			if (r > Common.maxBern) {
				Calc.limBern = Common.maxBern;
				MultiID.ADiag("CheckNMax: Max Bernoulli number too large");
			} else {
				Calc.limBern = 2 * (int)(r / 2);
			};
			MultiID.ADiag("Max Bernoulli number to store = B(" + Calc.limBern + ")");
			// calculate Euler numbers in the same way
			r = 0.55 * db + 150;
			if (r > Common.maxEuler) {
				Calc.limEuler = Common.maxEuler;
				MultiID.ADiag("CheckNMax: Max Euler number too large");
			} else {
				Calc.limEuler = 2 * (int)(r / 2);
			};
			MultiID.ADiag("Max Euler number to store = E(" + Calc.limEuler + ")");
		}

		public static void YankCon() {
			int t;
			// Each named constant is deleted only if LFind found it (t != 0).
			Common.LFind("Cat", out t); if (t != 0) Calc.CalDel(t);
			Common.LFind("Ee", out t); if (t != 0) Calc.CalDel(t);
			Common.LFind("EulerC", out t); if (t != 0) Calc.CalDel(t);
			Common.LFind("Ln10", out t); if (t != 0) Calc.CalDel(t);
			Common.LFind("Phi", out t); if (t != 0) Calc.CalDel(t);
			Common.LFind("PhiP", out t); if (t != 0) Calc.CalDel(t);
			Common.LFind("Pi", out t); if (t != 0) Calc.CalDel(t);
			Common.LFind("Ubiq", out t); if (t != 0) Calc.CalDel(t);
		}

		public static void Ran() {
			int n;
			// When precision is below the threshold, RRanN is called with 0 and no seed is built.
			if (Calc.fMC < 34 / MultiID.muDMax + 1) {
				Calc.RRanN(0); // precision too low
				return;
			};
			int nI;
			Common.LFindAdd("RN", out nI);
			DateTimePicker t1 = new DateTimePicker();
			// The seed is the digits of the current date-time text and the timer value, read as
			// "1.<digits><digits>" and squared twice.
			string st = t1.Value.ToString(), st2 = "";
			double t = MultiID.TimerF();
			st = st + t.ToString();
			for (n = 0; n < st.Length; n++) {
				if (('0' <= st[n]) && (st[n] <= '9')) st2 = st2 + st[n];
			};
			Calc.ValueN10("1." + st2 + st2, out n, nI);
			RSqN(nI); RSqN(nI);
			Calc.RRanN(nI); Calc.SetToII(nI, Common.iTop);
		}

		/// <summary>
		/// Names list entry zI from the file name: a new entry is made when zI is 0, otherwise the
		/// existing one is renamed. The name is echoed unless quiet is set.
		/// </summary>
		public static void CalFileNm(string stNm, ref string st,
				ref int zI) {
			string y = Common.FileNm(ref st);
			string st1 = stNm + ": " + y;
			if (zI == 0) {
				Common.InitNAdd(1, st1, out zI);
			} else {
				Common.nList[zI].Nm = st1;
			};
			if (!Common.quiet) MultiID.WriteTDLn(Common.nList[zI].Nm);
		}
	}
}

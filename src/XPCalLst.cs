/*
 * Provides static arithmetic, power, factorial and output routines for a multi-precision
 * calculator whose values are MultiF objects, with results kept in numbered slots of Common.nList.
 * Most operations compute into a temporary MultiF sized to the current calculation precision
 * Calc.fMC, copy it into slot zI with Calc.SetToN, then release the temporary with MultiFD.DoneF.
 * Precision is shared global state (Calc.fMC, MultiID.mMax, MultiFD.expanded): Expand raises it
 * with guard digits, and the longer routines save those three values before calling Expand and
 * restore them afterwards. Powers route through PowN or PowMN to PowMF, which picks PowIF, Pow10IF
 * or an exp/log path. Factorials run through FacNF, using FacSNF, GamNF or the split product PMr
 * under Fac2N.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace MyNamespace
{
  public partial class XPCalLst
  {
    private static double macheps;
    private static double machmin;
    public static double[] c;
    /// <summary>
    /// Argument above which FacNF switches from the direct product to the gamma function; LimFac
    /// recomputes it from the precision in use, and 2000 is the value for low precision.
    /// </summary>
    public static long limFac;

    /// <summary>
    /// Every construction resets the shared statics, so creating another instance overwrites limFac
    /// and reruns InitGammaSeries for all users.
    /// </summary>
    public XPCalLst()                     // Constructor
    {
      limFac = 2000;
      InitGammaSeries();
      macheps        = 1.1102230246251568E-16;        // Point value of machine epsilon
      machmin        = double.Epsilon;
      Common.saveI   = 1;
    }

    /// <summary>
    /// Raises calculation and allowed precision by the same amount, but only mMax is clamped to
    /// muNMax; fMC can end up above the cap.
    /// </summary>
    public static void ExpandMore(int more)
    {
      Calc.fMC += more;								// Adjust calculation precision
      MultiID.mMax += more;							// Adjust allowable precision

      if (MultiID.mMax > MultiID.muNMax)
        MultiID.mMax = MultiID.muNMax;
    }

    /// <summary>
    /// Only acts when not already expanded, so nested calls add guard digits once. The backups kept
    /// in MultiFD.fMCB and mMaxB are not restored here; callers restore their own saved copies.
    /// </summary>
    public static void Expand()
    {
      if (!MultiFD.expanded)
      {
        MultiFD.expanded = true;

        MultiFD.fMCB = Calc.fMC;						// Save current calculation and
        Calc.fMC += MultiFD.fGuard;						// max precision, increasing both
        MultiFD.mMaxB = MultiID.mMax;

        // The maximum grows by one more than the guard added to fMC, then is clamped to muNMax.
        MultiID.mMax += MultiFD.fGuard + 1;

        if (MultiID.mMax > MultiID.muNMax)				// If max precision beyond maximum allowed
          MultiID.mMax = MultiID.muNMax;				// Set it to maximum allowed number
      }
    }

    /// <summary>
    /// The R forms use slot zI as both left operand and destination, so this performs nList[zI] =
    /// nList[zI] + x.
    /// </summary>
    public static void RAddN(MultiF x, int zI)
    {
      AddN(Common.nList[zI], x, zI);
    }

    public static void RSubN(MultiF x, int zI)
    {
      SubN(Common.nList[zI], x, zI);
    }

    /// <summary>
    /// The sum is finished in the temporary before the slot is written, which keeps RAddN correct
    /// when x is nList[zI] itself.
    /// </summary>
    public static void AddN(MultiF x, MultiF y, int zI)
    {
      MultiF z = new MultiF(Calc.fMC);

      MultiFD.AddF(x, y, z);

      Calc.SetToN(z, zI);
      MultiFD.DoneF(z);
    }

    public static void SubN(MultiF x, MultiF y, int zI)
    {
      MultiF z = new MultiF(Calc.fMC);

      MultiFD.SubF(x, y, z);
      Calc.SetToN(z, zI);
      MultiFD.DoneF(z);
    }

    /// <summary>
    /// A two-limb MultiF holds the single int; SetToDbN below uses four limbs for the double.
    /// </summary>
    public static void SetTo1N(int d1, int zI)
    {
      MultiF t = new MultiF(2);

      MultiFD.SetTo1F(d1, t);

      Calc.SetToN(t, zI);
      MultiFD.DoneF(t);
    }

    public static void SetToDbN(double db, int zI)
    {
      MultiF t = new MultiF(4);

      MultiFD.SetToDbF(db, t);

      Calc.SetToN(t, zI);
      MultiFD.DoneF(t);
    }

    /// <summary>
    /// Wraps d1 in a temporary MultiF so it can be added in place to slot zI.
    /// </summary>
    public static void RAdd1N(int d1, int zI)
    {
      MultiF t = new MultiF(2);

      MultiFD.SetTo1F(d1, t);
      RAddN(t, zI);
      MultiFD.DoneF(t);
    }

    /// <summary>
    /// Copies x into the slot first, so x is left unchanged and only slot zI changes.
    /// </summary>
    public static void Add1N(MultiF x, int d1, int zI)
    {
      Calc.SetToN(x, zI);
      RAdd1N(d1, zI);
    }

    /// <summary>
    /// line counts rows on the current page. When it reaches 60, it writes a page footer indented
    /// 27 spaces, resets line to 0 and advances page. Outside quiet mode it also echoes the page
    /// number through the one-argument WriteLn.
    /// </summary>
    public static void NewLine(StreamWriter outF, ref int line, ref int page)
    {
      MultiID.WriteLn(null, outF);
      line++;

      if (line == 60)
      {
        if (!Common.quiet)
        {
          MultiID.WriteLn("Page " + page);
        }
        line = 0;

        MultiID.WriteLn(null, outF);
        MultiID.WriteLn(null, outF, Common.StringOf(27, " ") + "Page " + page);
        MultiID.WriteLn2(null, outF);
        MultiID.WriteLn2(null, outF);
        page++;
      }
    }

    /// <summary>
    /// Used for any output base other than 10. It prints a Base(n) header and lets MultiFD.WriteF
    /// lay out the value, with xI tracking the column.
    /// </summary>
    public static void FormatNB(StreamWriter outF, string name, MultiF z)
    {
      int xI = 0;

      MultiID.WriteLn(null, outF);
      MultiID.WriteTLn2(null, outF, "Base(" + MultiID.baseO + ")", ref xI, 0);
      MultiID.WriteT(null, outF, name + " =", ref xI, 0);
      MultiFD.WriteF(null, outF, z, ref xI, 0);
      MultiID.WriteLn(null, outF);
    }

    public static void FormatN(StreamWriter outF, string name, MultiF z)
    {
      // Original MultiF format. Changed to an
      // exponential output format to allow for
      // very large numbers without an unmanageable
      // numer of charactrs onscreen

      if (MultiID.baseO != 10)
      {
        // Bases other than ten skip the scientific layout below.
        FormatNB(outF, name, z);
        return;
      }

      int d, e, h;
      string f, g;
      decimal i;
      int j, k, l, m, n, o;

      n = 1;
      string zC1;

      int zI = z.N;

      // Adding baseM gives the top limb a fixed-width string. The do loop starts at index 1,
      // skipping the lead digit, and stops at the first nonzero digit. For f = "100012345", e
      // stops at 5 and h = 3 leading zeros.
      f = (MultiID.baseM + z.V[zI - 1]).ToString();

      e = 1;
      do
      {
        e++;
      } while (f[e - 1] == '0' && e != MultiID.muDMax + 1);

      h = e - 2;

      MultiID.WriteLn(null, outF);
      MultiID.WriteLn2(null, outF);

      i = z.C;
      // Decimal exponent = muDMax * (C + N) - h - 1. With muDMax 8, C 0, N 1 and h 3, this gives 8
      // - 3 - 1 = 4, so 12345 prints as 1.2345E+4.
      i = MultiID.muDMax * (i + zI) - h;

      i -= 1;

      if (i >= 0)
      {
        zC1 = "+";
      }
      else
      {
        zC1 = "-";
      }

      // Groups the exponent's digits from the right with commas when it is longer than muDpG. With
      // muDpG 3 and g "12345": j = 5, l starts at 6, m = 1, l becomes 3, and g becomes "12,345".
      g = Math.Abs(i).ToString();
      j = g.Length;

      if (j > MultiID.muDpG && MultiID.muDpG != 0)
      {
        l = j + 1;
        m = (j - 1) / MultiID.muDpG;

        for (d = 1; d <= m; d++)
        {
          l -= MultiID.muDpG;
          g = g.Substring(0, l - 1) + "," + g.Substring(l - 1);
        }
      }

      // The header line is followed by the mantissa. o starts at 6 to account for lines already
      // used on the first page, and n is the page number.
      MultiID.WriteLn2(null, outF, name + " = m.n E" + zC1 + g + ", m.n =");
      o = 6;
      if (z.S) MultiID.Write(null, outF, "-");

      // Prints the first significant digit and the point; NewLine then moves the remaining
      // mantissa digits to their own line.
      MultiID.Write(null, outF, f.Substring(e - 1, 1) + ".");
      NewLine(outF, ref o, ref n);
      k = 0;
      // j marks the last digit to print from the top limb. For a one-limb number, trailing zeros
      // are trimmed here, since no later limb follows.
      j = MultiID.muDMax + 1;

      if (zI == 1)
      {
        while (f[j - 1] == '0')
          j--;
      }

      // A one-limb number with nothing after its first digit prints a single 0, so 5 appears as
      // "5." then "0"; k counts mantissa digits written after the point.
      if (e >= j && zI == 1)
      {
        MultiID.Write(null, outF, "0");
        k++;
      }
      else
      {
        while (e < j)
        {
          e++;
          MultiID.Write(null, outF, f.Substring(e - 1, 1));
          k++;
          if (k % 5 == 0)
            MultiID.Write(null, outF, " ");
        }
      }

      // Prints the lower limbs from most to least significant. Each limb gives a full muDMax
      // digits, because the baseM padding keeps inner zeros. Only the last limb has its trailing
      // zeros trimmed.
      for (d = 2; d <= zI; d++)
      {
        f = (MultiID.baseM + z.V[zI - d]).ToString();

        j = MultiID.muDMax + 1;

        if (d == zI)
        {
          while (f[j - 1] == '0')
            j--;
        }

        e = 1;

        while (e < j)
        {
          e++;

          MultiID.Write(null, outF, f.Substring(e - 1, 1));
          k++;
          // At every 250th digit both tests fire, so NewLine runs twice and leaves a blank line
          // between 250-digit blocks. Other lines break every 50 digits, with a space every 5.
          if (k % 250 == 0)
            NewLine(outF, ref o, ref n);
          if (k % 50 == 0)
            NewLine(outF, ref o, ref n);
          else if (k % 5 == 0)
          {
            MultiID.Write(null, outF, " ");
          }
        }
      }

      // Ends a partial last line; a line of exactly 50 digits was already ended inside the loop.
      if (k % 50 != 0)
        NewLine(outF, ref o, ref n);

      // Recomputes the exponent sign for the closing line. g is reused unchanged, so the trailing
      // E part repeats the exponent from the header.
      i = z.C;
      i = MultiID.muDMax * (i + zI) - h - 1;

      if (i >= 0)
      {
        zC1 = "+";
      }
      else
      {
        zC1 = "-";
      }
      // Adds the leading digit, so the figure in parentheses is the total count of significant
      // digits shown.
      k++;
      MultiID.Write(null, outF, "E" + zC1 + g + " (" + k + ")");
      // Keeps emitting lines until o wraps to 0 at a page end, so the output always finishes with
      // a page footer.
      NewLine(outF, ref o, ref n);
      while (o != 0)
        NewLine(outF, ref o, ref n);
    }

    /// <summary>
    /// Evaluates x times Calc.RepUnitN of y at expanded precision, using a temporary slot, and
    /// stores the product in slot zI.
    /// </summary>
    public static void RepUnitTN(MultiF x, MultiF y, int zI)
    {
      int tI;

      Common.InitNAdd(1, "RepUnitTN-tI", out tI);
      Calc.SetToN(y, tI);

      // These are saved before Expand because Expand does nothing when already expanded; restoring
      // them returns a nested caller's state exactly.
      bool oldExpanded = MultiFD.expanded;		// Save State
      int oldfMC = Calc.fMC;					//  of
      int oldmMax = MultiID.mMax;				// expantion


      Expand();
      Calc.RepUnitN(tI);
      MulN(x, Common.nList[tI], zI);

      //restore state
      MultiFD.expanded = oldExpanded;
      Calc.fMC = oldfMC;
      MultiID.mMax = oldmMax;

      // Normalisation runs after the restore, so it applies the caller's precision rather than the
      // expanded one.
      Calc.NormN(zI);
      Common.LDelete(tI);
    }

    public static void CompN(MultiF x, MultiF y, string op, string op2, int zI)
    {
      // CompFF(y, x) gives the sign of x - y; op2 carries the two-character operators and is
      // tested first, and unknown operators give false.
      int c = MultiFD.CompFF(y, x);
      bool tB;

      if (op2 == "<=")
      {
        tB = (c <= 0);
      }
      else
      {
        if (op2 == "<>" || op2 == "!=")
        {
          tB = (c != 0);
        }
        else
        {
          if (op2 == ">=")
          {
            tB = (c >= 0);
          }
          else
          {
            if (op2 == "==")
            {
              tB = (c == 0);
            }
            else
            {
              if (op == "<")
              {
                tB = (c < 0);
              }
              else
              {
                if (op == "=")
                {
                  tB = (c == 0);
                }
                else
                {
                  if (op == ">")
                  {
                    tB = (c > 0);
                  }
                  else
                  {
                    tB = false;
                  }
                }
              }
            }
          }
        }
      }

      // The result is numeric: the slot is cleared to 0 and its lowest limb set to 1 when the
      // comparison holds. For x 3, y 5 and op "<", c is negative and the slot becomes 1.
      Calc.ClearN(zI);
      if (tB)
        Common.nList[zI].V[0] = 1;
    }

    /// <summary>
    /// The slot becomes 1 only when ZTestF is false for both x and y; in every other case it is
    /// cleared to 0.
    /// </summary>
    public static void AndN(MultiF x, MultiF y, int zI)
    {
      if (MultiFD.ZTestF(x) == false)
      {
        if (MultiFD.ZTestF(y) == false)
        {
          Calc.ClearN(zI);
          Common.nList[zI].V[0] = 1;
          return;
        }
      }

      Calc.ClearN(zI);
    }

    /// <summary>
    /// The slot becomes 1 when ZTestF is false for either operand, and 0 when it is true for both.
    /// </summary>
    public static void OrN(MultiF x, MultiF y, int zI)
    {
      if (MultiFD.ZTestF(x) == false || MultiFD.ZTestF(y) == false)
      {
        Calc.ClearN(zI);
        Common.nList[zI].V[0] = 1;
        return;
      }

      Calc.ClearN(zI);
    }

    /// <summary>
    /// Multiplies slot zI in place by the integer d1 through a two-limb temporary.
    /// </summary>
    public static void RMul1N(int d1, int zI)
    {
      MultiF tF = new MultiF(2);

      MultiFD.SetTo1F(d1, tF);
      RMulN(tF, zI);
      MultiFD.DoneF(tF);
    }

    public static void Mul1N(MultiF x, int d1, int zI)
    {
      Calc.SetToN(x, zI);
      RMul1N(d1, zI);
    }

    /// <summary>
    /// As in AddN, the product is finished before the slot is overwritten, so RMulN and RSqN may
    /// pass nList[zI] as an operand.
    /// </summary>
    public static void MulN(MultiF x, MultiF y, int zI)
    {
      MultiF z = new MultiF(Calc.fMC);

      MultiFD.MulF(x, y, z);
      Calc.SetToN(z, zI);
      MultiFD.DoneF(z);
    }

    public static void RMulN(MultiF x, int zI)
    {
      MulN(Common.nList[zI], x, zI);
    }

    public static void SqN(MultiF x, int zI)
    {
      MulN(x, x, zI);
    }

    public static void RSqN(int zI)
    {
      MulN(Common.nList[zI], Common.nList[zI], zI);
    }

    /// <summary>
    /// Builds 10^|p| (or 10^-|p| when p is negative) in slot yI as one limb times a limb exponent
    /// C. The decimal exponent is split into whole limbs and a leftover digit count; the cast to
    /// long drops any fractional part of p.
    /// </summary>
    public static void Pow10IF(int yI, MultiF p)
    {
      decimal db;
      long tI64 = 0;

      bool tB = p.S;

      MultiFD.GetDeF(out db, p);
      db = Math.Abs(db);


      // Splits the absolute exponent into whole limbs and leftover decimal digits (tI64). With
      // muDMax 8 and exponent 19, wholeLimbs is 2 and tI64 is 3, giving limb 1000 at C 2.
      decimal wholeLimbs = Decimal.Floor(db / MultiID.muDMax);

      // Exponents too large for a long are pinned just above Int64.MaxValue, so the later overflow
      // and underflow checks trip; tI64 stays 0 in that case.
      if (wholeLimbs > System.Int64.MaxValue)
      {
        wholeLimbs = 9223372036854775808m;
      }
      else
      {
        tI64 = (long)(db - wholeLimbs * MultiID.muDMax);
      }


      // The power of ten always fits in a single limb, so N is forced to 1.
      Common.nList[yI].N = 1;


      if (tB)
      {

        // A negative exponent moves one limb further down and stores 10^(muDMax - tI64) in it.
        // For 10^-3, C is -1 and the limb is 10^5; an exact limb multiple uses 10^0 in limb
        // -wholeLimbs.
        if (tI64 == 0)
        {
          tI64 = MultiID.muDMax;
        }
        else
        {
          wholeLimbs = wholeLimbs + 1;
        }

        if (wholeLimbs > System.Int64.MaxValue)
        {
          // Underflow clears the slot, reports the error and sets muUnderflow. The overflow branch
          // below clears and reports but sets no flag.
          MultiFD.ClearF(Common.nList[yI]);
          MultiID.MuWriteErr("Floating multiply underflow, continuing...");
          MultiID.muUnderflow = true;
        }
        else
        {
          Common.nList[yI].C = (long)(-wholeLimbs);
          Common.nList[yI].V[0] = (int)Math.Pow(10, MultiID.muDMax - tI64);
        }
      }


      else
      {
        if (wholeLimbs > System.Int64.MaxValue)
        {
          MultiFD.ClearF(Common.nList[yI]);

          MultiID.MuWriteErr("Floating multiply overflow, continuing...");
        }
        else
        {
          Common.nList[yI].C = (long)wholeLimbs;
          Common.nList[yI].V[0] = (int)(Math.Pow(10, tI64));
        }
      }
    }

    /// <summary>
    /// Handles integer exponents. A zero base gives 0, 1 or an error. A base of ±10 without modulus
    /// uses Pow10IF directly. Anything else uses square-and-multiply on copies of b and |p|,
    /// optionally reducing modulo slot fMBI after each step, and inverts the product when p is
    /// negative.
    /// </summary>
    public static void PowIF(int yI, MultiF b, MultiF p, bool MFlag, int fMBI)
    {
      int bI;                                               // Case of positive integer exponent
      int pI, tI;
      bool tB;

      bool pSignB = p.S;
      bool expandedB = MultiFD.expanded;
      int fMCB = Calc.fMC;
      int mMaxB = MultiID.mMax;



      Expand();
      // A zero base leaves 0 in the slot for a positive exponent, 1 for a zero exponent, and an
      // error with 0 for a negative one.
      if (MultiFD.ZTestF(b))
      {							// if base 0
        Calc.ClearN(yI);

        if (pSignB)
          MultiID.MuWriteErr("Cannot raise zero to a negative power");
        else
        {
          if (MultiFD.ZTestF(p))
            SetTo1N(1, yI);					// set answer to 1
        }

        MultiFD.expanded = expandedB;
        Calc.fMC = fMCB;
        MultiID.mMax = mMaxB;
      }
      else
      {
        // The parity is read only when p.C is 0. (-10)^3 has V[0] 3, so parity is 1 and the result
        // is negative; any other p.C is treated as even.
        if (((b == 10 || b == -10)) && (MFlag == false))
        {
          int parityI = 0;

          if (p.C == 0)
          {
            parityI = p.V[0] % 2;
          }

          tB = b.S && (parityI == 1);
          Pow10IF(yI, p);

          if (MultiID.muErr)
          {
            Calc.ClearN(yI);
          }
          else
          {
            Common.nList[yI].S = tB;
          }
        }



        else
        {
          tB = false;							// General case of
          Common.InitNAdd(1, "PowIF-bL", out bI);		// integer to integer exponentiation

          Calc.SetToN(b, bI);					// base to workspace
          Common.InitNAdd(1, "PowIF-pL", out pI);
          Calc.SetToN(p, pI);					// exponent to workspace
          Common.nList[pI].S = false;				// exponent positive
          SetTo1N(1, yI);						// set product to 1
          // Each pass reads the exponent's lowest integer limb, V[C] when C is not positive and 0
          // otherwise. For p = 5: multiply (y = b), halve to 2, square b; even, halve to 1, square
          // to b^4; multiply (y = b^5), halve to 0 and stop.
          do                                                      // while true
          {
            if (Common.nList[pI].C <= 0)				// make sure exponent exists
              tI = Common.nList[pI].V[Common.nList[pI].C];
            else
              tI = 0;						// i = rightmost digit
            if ((tI % 2) == 1)
            {	// if bit = 1 
              MulN(Common.nList[bI], Common.nList[yI], yI);		// multiply the product by base
            }
            if (MFlag)
              RModN(Common.nList[fMBI], yI);

            // Division by 2 followed by RIntN truncation is what shifts the exponent one bit
            // right, for example 5 to 2.5 to 2.
            RDiv1N(2, pI);							// divide exponent by 2
            RIntN(pI);

            if (Common.ZTestN(pI))					// if exponent has gone to zero
              tB = true;						// end the loop
            else
            {
              MulN(Common.nList[bI], Common.nList[bI], bI);		// square the base
              if (MFlag)
                RModN(Common.nList[fMBI], bI);
            }
            // An operator abort clears the partial product and ends the loop on this pass.
            if (MultiID.muAbort)
            {
              Calc.ClearN(yI);
              tB = true;
            }

          } while (!(tB)); // Until bB
          Common.LDelete(pI);
          Common.LDelete(bI);				// Release temporary workspaces

          // The loop works on |p|, so a negative exponent is applied at the end as a reciprocal.
          if (pSignB) 				// raise product to -1 power if
            RInvN(yI);					// exponent negative
        }

        MultiFD.expanded = expandedB;
        Calc.fMC = fMCB;
        MultiID.mMax = mMaxB;

        Calc.NormN(yI);
      }
    }


    /// <summary>
    /// Chooses between integer and fractional powers. A zero base, or an integer exponent (p.C
    /// &gt;= 0) without a non-integer modulus, goes to PowIF. Otherwise the result is exp(p *
    /// ln|b|), optionally reduced modulo slot fMBI.
    /// </summary>
    public static void PowMF(int yI, MultiF b, MultiF p, bool MFlag, int fMBI)
    {
      int zI;
      bool tB;

      bool expandedB = MultiFD.expanded;		//
      int fMCB = Calc.fMC;					//This is from the PowIF method.
      int mMaxB = MultiID.mMax;				//


      Expand();
      if ((MultiFD.ZTestF(b)) ||
        (((!MFlag || (Common.nList[fMBI].C >= 0)) && p.C >= 0))) { // zero base or integer exponent

        PowIF(yI, b, p, MFlag, fMBI);  // and it has to be an integer. 
        MultiFD.expanded = expandedB;
        Calc.fMC = fMCB;
        MultiID.mMax = mMaxB;
        Calc.NormN(yI);
        return;
      }

      // A negative base is rejected here only when the exponent has a fractional part.
      if (((b.S) && (p.C < 0)))
      {
        MultiID.MuWriteErr("Cannot raise negative number to a non-integer power");
        MultiFD.expanded = expandedB;
        Calc.fMC = fMCB;
        MultiID.mMax = mMaxB;
        Calc.ClearN(yI);

        return;
      }

      Common.InitNAdd(1, "PowMF-tI", out zI);					// case of fractional exponent

      // A negative base reaches this point only with an integer exponent, which happens when a
      // non-integer modulus is in use. The answer is negative when p.C is 0 and V[0] is odd.
      tB = b.S && p.C == 0 && (p.V[0] & 1) == 1;		// determine sign of answer

      bool bSign = b.S;						// store away sign of base
      // LnN receives |b|, and b's sign is put back right away, so the caller's value is unchanged.
      b.S = false;							// force base positive
      LnN(b, zI);							// log of base times exponent
      b.S = bSign;							// restore sign of base to original
      RMulN(p, zI);
      ExpN(Common.nList[zI], yI);				// exponentiate for final answer
      Common.nList[yI].S = tB;					// result sign depends on base sign and parity of power
      if (MFlag)
        RModN(Common.nList[fMBI], yI);

      Common.LDelete(zI);


      MultiFD.expanded = expandedB;
      Calc.fMC = fMCB;
      MultiID.mMax = mMaxB;
      Calc.NormN(yI);
    }

    /// <summary>
    /// No modulus is used, so MFlag is false and the slot index 0 is ignored.
    /// </summary>
    public static void PowN(MultiF b, MultiF p, int zI)
    {
      int fMBI = 0;
      PowMF(zI, b, p, false, fMBI);
    }

    /// <summary>
    /// Computes through a temporary slot so the result can be copied into a plain MultiF z.
    /// </summary>
    public static void PowNF(MultiF b, MultiF p, MultiF z)
    {
      int fMBI = 0;
      int zI;

      Common.InitNAdd(1, "PowNF-zI", out zI);
      PowMF(zI, b, p, false, fMBI);
      MultiFD.SetToFS(Common.nList[zI], z);
      Common.LDelete(zI);
    }

    public static void RPowN(MultiF p, int zI)
    {
      PowN(Common.nList[zI], p, zI);
    }

    /// <summary>
    /// Common.FMBIok supplies the modulus slot; a zero modulus means an ordinary power.
    /// </summary>
    public static void PowMN(MultiF b, MultiF p, int zI)
    {
      int fMBI;

      if (!Common.FMBIok(zI, out fMBI))
      {
        return;
      }

      if (Common.ZTestN(fMBI))
      {
        PowMF(zI, b, p, false, fMBI);						// No real modulo calculations to be done
      }
      else
      {
        PowMF(zI, b, p, true, fMBI);						// Real modulo calculations to be done
      }
    }

    public static void RPowMN(MultiF p, int zI)
    {
      PowMN(Common.nList[zI], p, zI);
    }

    public static void RDiv1N(int d1, int zI)
    {
      MultiF t = new MultiF(2);

      MultiFD.SetTo1F(d1, t);
      RDivN(t, zI);
      MultiFD.DoneF(t);
    }

    public static void Div1N(MultiF u, int d1, int zI)
    {
      Calc.SetToN(u, zI);
      RDiv1N(d1, zI);
    }

    public static void DivN(MultiF u, MultiF d, int zI)
    {
      MultiF z = new MultiF(Calc.fMC);

      MultiFD.DivF(u, d, z);
      Calc.SetToN(z, zI);
      MultiFD.DoneF(z);
    }

    /// <summary>
    /// Stores floor(u / d) in slot zI and u - floor(u / d) * d in the slot named "Re". For u 7 and
    /// d 2 this gives 3 and 1; for u -7 it gives -4 and 1. A division error sets both slots to
    /// zero.
    /// </summary>
    public static void DivRemN(MultiF u, MultiF d, int zI)
    {
      int rI;

      Common.LFindAdd("Re", out rI);

      // The remainder slot may not coincide with the quotient slot or with Common.iTop, since one
      // result would overwrite the other.
      if (rI == zI || rI == Common.iTop)
      {
        MultiID.MuWriteErr("Cannot set same location to both quotient and remainder, continuing...");
        return;
      }

      MultiF z = new MultiF(Calc.fMC);
      MultiF tF = new MultiF(Calc.fMC);

      MultiFD.DivF(u, d, z);

      if (MultiID.muErr)
      {
        Calc.SetToN(MultiFD.fZero, rI);
        Calc.SetToN(MultiFD.fZero, zI);
      }
      else
      {
        MultiFD.FloorF(z, z);
        tF &= u - (z * d);
        Calc.SetToN(z, zI);
        Calc.SetToN(tF, rI);
      }
    }


    /// <summary>
    /// Quotient rounded toward negative infinity by FloorF, so -7 / 2 gives -4.
    /// </summary>
    public static void DivIntN(MultiF u, MultiF d, int zI)
    {
      MultiF z = new MultiF(Calc.fMC);

      MultiFD.DivF(u, d, z);
      MultiFD.FloorF(z, z);
      Calc.SetToN(z, zI);
      MultiFD.DoneF(z);
    }

    public static void RDivN(MultiF d, int zI)
    {
      DivN(Common.nList[zI], d, zI);
    }

    /// <summary>
    /// Truncates x first. Without a modulus, fMC is temporarily set to FacFMC's size estimate,
    /// LimFac derives limFac from it, and arguments above limFac use GamNF(x + 1), otherwise the
    /// direct product. With a modulus, the direct product is always used.
    /// </summary>
    public static void FacNF(MultiF x, int zI, bool MFlag, int fMBI)
    {
      int fMCB;
      MultiF tF = new MultiF(4);

      MultiFD.IntF(x, tF);

      if (!MFlag)
      {
        fMCB = Calc.fMC;
        Calc.fMC = FacFMC(tF, false);
        LimFac(Calc.fMC);					// estimate max special numeric limit

        MultiF tLimFac = new MultiF(4);
        tLimFac &= limFac;		// max special numeric limit as MultiF
        if (tF > tLimFac)
        {
          tF += 1;
          GamNF(tF, zI);					// use gamma fn instead of naive way
        }
        else
        {
          FacSNF(tF, zI, MFlag, fMBI);				// do naive way only
        }

        MultiFD.DoneF(tLimFac);
        Calc.fMC = fMCB;					// set FMC back to original value
      }
      else
      {
        FacSNF(tF, zI, MFlag, fMBI);
      }

      MultiFD.DoneF(tF);
    }

    /// <summary>
    /// Interpolates limFac log-linearly between anchor pairs: exp(ln low + (fMC - fLow) * (ln high
    /// - ln low) / (fHigh - fLow)). For fMC 23, halfway from 17 to 29, the result is 2000 *
    /// sqrt(1.5), which rounds to 2449. Beyond 1254 the last segment extrapolates.
    /// </summary>
    public static void LimFac(int fMC)
    {
      double dFMC = fMC;

      if (dFMC <= 17)
      {
        limFac = 2000;
      }
      else
      {
        float dFMCLow, dFMCHigh, dLimFacLow, dLimFacHigh;
        double limFac1;


        if (fMC < 29)
        {
          dFMCLow = 17;
          dFMCHigh = 29;
          dLimFacLow = 2000;
          dLimFacHigh = 3000;
        }
        else if (fMC < 54)
        {
          dFMCLow = 29;
          dFMCHigh = 54;
          dLimFacLow = 3000;
          dLimFacHigh = 5000;
        }
        else if (fMC < 104)
        {
          dFMCLow = 54;
          dFMCHigh = 104;
          dLimFacLow = 5000;
          dLimFacHigh = 34000;
        }
        else if (fMC < 204)
        {
          dFMCLow = 104;
          dFMCHigh = 204;
          dLimFacLow = 34000;
          dLimFacHigh = 75000;
        }
        else if (fMC < 404)
        {
          dFMCLow = 204;
          dFMCHigh = 404;
          dLimFacLow = 75000;
          dLimFacHigh = 110000;
        }
        else if (fMC < 804)
        {
          dFMCLow = 404;
          dFMCHigh = 804;
          dLimFacLow = 110000;
          dLimFacHigh = 200000;
        }
        else
        {

          dFMCLow = 804;
          dFMCHigh = 1254;
          dLimFacLow = 200000;
          dLimFacHigh = 385000;
        }

        limFac1 = System.Math.Round(System.Math.Exp((dFMC - dFMCLow) * (System.Math.Log(dLimFacHigh) - Math.Log(dLimFacLow)) / (dFMCHigh - dFMCLow)
          + System.Math.Log(dLimFacLow)));

        // The result is capped at the same limit Fac2N enforces on a - b, so the long cast cannot
        // overflow.
        if (limFac1 > 4.05997830000170589E+18)
        {
          limFac = 4059978300001705888;
        }
        else
        {
          limFac = (long)limFac1;
        }
      }

      MultiID.ADiag("LimFac: LimFac = " + limFac);
    }

    /// <summary>
    /// Estimates the limb count needed for x!. Below 14 it returns 2. Otherwise it computes x *
    /// LogN(x + 1) / muDMax at four-limb precision. The estimate only lowers the current fMC,
    /// unless MFlag is set, in which case it is used even if larger; the minimum is 2.
    /// </summary>
    public static int FacFMC(MultiF x, bool MFlag)
    {
      int zI;
      double d;
      int returnValue;

      if ((x - 14) < MultiFD.fZero)
      {
        returnValue = 2;
      }
      else
      {
        returnValue = Calc.fMC;

        Common.InitNAdd(5, "FacFMC-tI", out zI);
        Calc.fMC = 4;

        LogN(x + 1, zI);
        RMulN(x, zI);
        RDiv1N(MultiID.muDMax, zI);

        MultiFD.GetDbF(out d, Common.nList[zI]);

        Calc.fMC = returnValue;
        if (d < returnValue || MFlag)
        {
          returnValue = (int)d + 1;
        }

        if (returnValue < 2)
          returnValue = 2;

        Common.LDelete(zI);
      }

      MultiID.ADiag("FacFMC: FMC = " + returnValue);
      return returnValue;
    }

    /// <summary>
    /// Like FacFMC but with the multiplier y in place of x. For x with C &lt; 0, values below one
    /// get 1 added, then C is forced to 0 before the log. The result never exceeds the current fMC.
    /// </summary>
    public static int BinoFMC(MultiF x, MultiF y)
    {
      int zI;
      double d;

      int returnValue = Calc.fMC;

      if (((x.C >= 0) && ((x - 14) < MultiFD.fZero)))
      {
        returnValue = 2;
      }
      else
      {
        MultiF tF = new MultiF(x.N);

        tF &= x;

        if (tF.C < 0)
        {
          if (tF < MultiFD.fOne)
            tF += 1;
          tF.C = 0;
        }

        Common.InitNAdd(5, "BinoFMC-tI", out zI);
        Calc.fMC = 4;

        LogN(tF + 1, zI);
        RMulN(y, zI);
        RDiv1N(MultiID.muDMax, zI);
        MultiFD.GetDbF(out d, Common.nList[zI]);

        Calc.fMC = returnValue;

        if (d < returnValue)
          returnValue = (int)d + 1;

        if (returnValue < 2)
          returnValue = 2;

        Common.LDelete(zI);
      }

      MultiID.ADiag("BinoFMC: FMC = " + returnValue);
      return returnValue;
    }

    /// <summary>
    /// Multiplies slot zI by 2, 3 and so on up to the integer part of x, so x below 2 leaves 1.
    /// With a modulus, each product is reduced, and the loop stops once the residue is zero,
    /// because every later product would stay zero.
    /// </summary>
    public static void FacSNF(MultiF x, int zI, bool MFlag, int fMBI)
    {
      MultiF nDoneTMP = new MultiF(4);
      MultiF tF = new MultiF(4);

      MultiFD.IntF(x, tF);
      MultiF tF1 = new MultiF(4);
      tF1 &= 2;
      SetTo1N(1, zI);
      MultiID.nDone = 0;
      MultiID.nToGo = System.Int64.MaxValue;

      nDoneTMP &= System.Int64.MaxValue;
      while (tF1 <= tF)
      {
        if (MFlag)
        {
          // Limb count and exponent of both factors are summed so the product keeps all its
          // integer digits before reduction; fMC is only raised here, never restored.
          int fmcTMP = tF1.N + Common.nList[zI].N + (int)tF1.C + (int)Common.nList[zI].C;

          if (Calc.fMC < fmcTMP)
          {
            Calc.fMC = fmcTMP;
          }
        }

        MulN(tF1, Common.nList[zI], zI);
        if (MFlag)
        {
          ModN(Common.nList[zI], Common.nList[fMBI], zI);
          if (MultiFD.ZTestF(Common.nList[zI]))
            break; //exit loop
        }

        if (MultiID.muAbort)
        {
          MultiID.WriteLn("Factorial function aborted by operator, " + MultiID.nToGo + " multiplies to go");
          Calc.ClearN(zI);
          break; //exit loop
        }

        tF1 += 1;
        MultiID.nDone++;

        // nToGo stays at Int64.MaxValue until the remaining count fits in a long; then it becomes
        // the count plus one, a lower bound shown in progress reports.
        if (MultiID.statReq2)
        {
          if ((tF - tF1) < nDoneTMP)
          {  // Get a lower bound on nToGo
            long lngTmp;
            MultiFD.GetLgF(out lngTmp, (tF - tF1));
            MultiID.nToGo = (lngTmp + 1);
          }

          MultiID.WritenDone("FacSNF:");
        }
      }

      MultiID.nToGo = 0;
      MultiFD.DoneF(nDoneTMP);
      MultiFD.DoneF(tF1);
      MultiFD.DoneF(tF);
    }

    /// <summary>
    /// Returns the product a * (a-1) * ... * (b+1). Spans of up to three terms are multiplied
    /// directly; longer spans split at m = floor((a+b)/2) into PMr(a,m) * PMr(m,b). For a 10 and b
    /// 0: 10*9*8, 7*6, 5*4*3 and 2*1. currK advances for progress, capped at maxK.
    /// </summary>
    public static MultiF PMr(MultiF a, MultiF b, int fMBI)			// Recursive telegraph function
    {	
      // After an error or abort, every level returns zero, so the whole product collapses quickly.
      if (MultiID.muErr || MultiID.muAbort)
        return MultiFD.fZero;	// Do not do any calculations after an error

      MultiF p = new MultiF(a.N + (int)a.C);

      p &= a - b;

      long pLg;
      MultiFD.GetLgF(out pLg, p);
      MultiFD.DoneF(p);

      MultiF r = new MultiF(1);
      MultiF q = new MultiF(1);
      MultiF tempF1 = new MultiF(1);

      if (pLg <= 3)
      {							// Do multiplications once reached multiplicand range
        r &= a; 	// Set first term of factorial product

        if (fMBI != 0) 
        {
          Mod(r, Common.nList[fMBI], r);	// If modolo being used, compute everything modolo
        }

        if (MultiID.currK > MultiID.maxK - 1) 
          MultiID.currK = MultiID.maxK;
        else 
          MultiID.currK = MultiID.currK + 1 ;

        if (pLg > 1) 
        {
          // Before each modular multiply, fMC is raised to fit the exact product so Mod sees every
          // integer digit.
          if (fMBI != 0)
          {
            int newFMC ; 
            newFMC = r.N + a.N + (int)r.C + (int)a.C ;
            if (Calc.fMC < newFMC ) Calc.fMC = newFMC ;
          }

          r *= (a-1) ; 	// If there were at least two multiplications to do

          if (fMBI != 0) 
            Mod(r, Common.nList[fMBI], r);

          if (MultiID.currK > MultiID.maxK - 3) 
            MultiID.currK = MultiID.maxK  ;
          else 
            MultiID.currK += 3 ;
        }

        if (pLg > 2) 
        {
          if(fMBI != 0) 
          {
            int newFMC ;
            newFMC = r.N + a.N + (int)r.C + (int)a.C ;
            if(Calc.fMC < newFMC ) 
              Calc.fMC = newFMC ;
          }

          r *= (a-2) ; 	// If at least three multiplication do 3rd one

          if(fMBI != 0) 
            Mod( r , Common.nList[fMBI], r );

          if(MultiID.currK > MultiID.maxK - 4) 
            MultiID.currK = MultiID.maxK ; 
          else 
            MultiID.currK += 4 ;
        }
      }
      else
      {
        MultiF m = new MultiF(a.N + (int)a.C + 1);
        m &= (a + b) / 2;
        MultiFD.IntF(m, m);

        if(fMBI != 0) 
        {	//If modulo being used
          SetToNM(PMr(a, m, fMBI), q);	// Find left half mod M

          SetToNM(PMr(m, b, fMBI), tempF1) ;	//Find right half mod M

          int newFMC ;
          newFMC = q.N + tempF1.N + (int)q.C + (int)tempF1.C ;
          if (Calc.fMC < newFMC ) 
            Calc.fMC = newFMC ;
       
          // With a modulus, both halves are reduced before being multiplied, which keeps operand
          // sizes bounded by the modulus.
          SetToNM(q * tempF1, r); 		// Multiply them
        }
        else
          SetToNM(PMr(a, m, fMBI)*PMr(m, b, fMBI), r);

        if(fMBI != 0) 
          Mod(r , Common.nList[fMBI], r);

        if(MultiID.currK > MultiID.maxK - pLg) 
          MultiID.currK = MultiID.maxK ; 
        else 
          MultiID.currK = MultiID.currK + pLg ;
      }

      MultiID.ReportPct();
      return r;
    }

    /// <summary>
    /// Computes a!/b! for the integer parts of a and b, optionally modulo slot fmBI. A negative
    /// argument is an error, a == b gives 1, and a &lt; b gives 0 except for (0, 1), which gives 1.
    /// A difference above the fixed limit is rejected; otherwise PMr computes the product at
    /// expanded precision.
    /// </summary>
    public static void Fac2N(MultiF a, MultiF b, int zI, bool MFlag)
    {
      int fmBI = 0;

      if (MFlag)                                           // If FMB explicit
      {
        if (!Common.FMBIok(zI, out fmBI))
        {
          return;
        }
      }

      // An explicit modulus of zero is treated as no modulus.
      if (MFlag)                                           // Again if FMB explicit
      {
        MFlag = !Common.ZTestN(fmBI);
      }

      if (!MFlag)                                          // If FMB implicit or explicitly
      {
        fmBI = 0;
      }

      if (MFlag && Common.nList[fmBI].C < 0)                // If both FMB and modulo status OK
      {
        MultiID.MuWriteErr("Cannot compute FacM2(X, Y) if FMB is not an integer");
        Calc.ClearN(zI);
        return;
      }

      MultiID.timeAtStart = MultiID.TimerF();              // Start the timer

      MultiF aI = new MultiF(a.N);
      MultiF bI = new MultiF(b.N);
      MultiFD.IntF(a, aI);                                 // Make integer parts of A and B
      MultiFD.IntF(b, bI);

      if (aI.S || bI.S)
      {
        MultiID.MuWriteErr("Cannot take factorial of number < zero");
        Calc.ClearN(zI);
        MultiFD.DoneF(bI);
        MultiFD.DoneF(aI);
        return;
      }

      if (aI == bI)
      {
        Calc.SetToN(MultiFD.fOne, zI);
        MultiFD.DoneF(bI);
        MultiFD.DoneF(aI);
        return;
      }

      if (aI < bI)
      {
        if (aI == 0 && bI == 1)
        {
          Calc.SetToN(MultiFD.fOne, zI);
        }
        else
        {
          Calc.ClearN(zI);
        }

        MultiFD.DoneF(bI);
        MultiFD.DoneF(aI);
        return;
      }

      MultiF tF = new MultiF(aI.N + (int)aI.C);           // This piece checks for maximum number
      tF &= (aI - bI);                                   //   to make sure number of digits does not
      MultiF tLimFactorial = new MultiF(4);				// overflow the factorial numeric type
      int charsRead;
      // The limit string uses comma digit grouping and has the same magnitude as LimFac's cap.
      MultiFD.ValueF10("4.05997,83000,01705,888E+18", out charsRead, tLimFactorial);

      if (tF > tLimFactorial)
      {

        MultiID.MuWriteErr("Number too large for factorial function");
        MultiFD.DoneF(tF);
        MultiFD.DoneF(bI);
        MultiFD.DoneF(aI);
        Calc.ClearN(zI);

        return;
      }

      MultiFD.DoneF(tF);											// end maximum check


      bool expandedB = MultiFD.expanded;
      int fMCB = Calc.fMC;
      int mMaxB = MultiID.mMax;

      MultiF t = new MultiF(aI.N + (int)aI.C);
      t &= (aI - bI);
      Expand();

      if (MFlag)
      {
        // fMC must exceed the modulus's integer limb count, so residues and products before
        // reduction are not truncated.
        int modLenI = (int)Common.nList[fmBI].C;		// Make sure numeric length is adequate
        if (modLenI < 0)								// for calculation at hand
          modLenI = 0;

        if (Calc.fMC <= (Common.nList[fmBI].N + modLenI))
        {
          Calc.fMC = Common.nList[fmBI].N + modLenI + 1;
        }
      }



      double tDb;

      MultiFD.GetDbF(out tDb, t);							// Compute number of calculus needed to do 
      // Progress total is about t * (log2 t + 1); for t 1024 that gives 1024 * 11 = 11264.
      double howManyDblTemp = Math.Round(tDb * (Math.Log(tDb, 2.0) + 1.0));
      if (howManyDblTemp > 9.223372036854776E+18)
      {
        howManyDblTemp = 9.223372036854776E+18;
      }
      MultiID.maxK = (long)howManyDblTemp;
      MultiID.currK = 0;								// calculation and start percent 
      MultiID.oldPct = 0;								// calculation display for the time

      MultiF tF1 = new MultiF(Calc.fMC);
      tF1 &= PMr(aI, bI, fmBI);								// factorial telegraph accomplished here!!
      // The estimate need not match PMr's actual counts, so currK is forced to maxK, and the
      // display is finished at 100% if needed.
      MultiID.currK = MultiID.maxK;

      if (MultiID.oldPct < 100)
        MultiID.ReportPct();						// make sure display ends at 100%

      Calc.SetToN(tF1, zI);
      MultiFD.DoneF(bI);
      MultiFD.DoneF(aI);
      MultiFD.expanded = expandedB;
      Calc.fMC = fMCB;
      MultiID.mMax = mMaxB;
      Calc.NormN(zI);
    }

    /// <summary>
    /// Uses the real-argument Binet form F(x) = (phi^x - cos(pi x) / phi^x) / sqrt5, with phi = (1
    /// + sqrt5) / 2. For x 2: (2.618 - 1 / 2.618) / 2.236 = 1.
    /// </summary>
    public static void FibNFF(MultiF x, int zI)
    {
      MultiF phi = new MultiF(Calc.fMC);
      MultiF sqrt5 = new MultiF(Calc.fMC);
      MultiF t = new MultiF(Calc.fMC);
      int tI;

      Common.InitNAdd(1, "FibNFF-tI", out tI);

      sqrt5 &= 5;
      MultiFD.RSqRtF(sqrt5);
      phi &= sqrt5;
      phi += 1;
      MultiFD.MulF(phi, MultiFD.fHalf, phi);
      PowNF(phi, x, t);
      // Degree mode is switched on so that cos(x * 180) equals cos(pi x); the caller's mode is
      // restored immediately after.
      bool b = Calc.degMode;
      Calc.degMode = true;
      CosN(x * 180, tI);
      Calc.degMode = b;
      Calc.SetToN((t - ((MultiF)(Common.nList[tI]) / t)) / sqrt5, zI);

      Common.LDelete(tI);
      MultiFD.DoneF(t);
      MultiFD.DoneF(sqrt5);
      MultiFD.DoneF(phi);
    }
  }
}

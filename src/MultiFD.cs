using System;
using System.Windows.Forms;
using System.IO;

namespace MyNamespace
{
    /// <summary>
    /// Static-only arithmetic and I/O for MultiF; an instance exists only to run the constructor,
    /// which must run before any rounding or precision rule applies.
    /// </summary>
    public class MultiFD
    {
        /// <summary>
        /// When expanded is false, MulSlowF, DivF and SqRootF add fGuard extra words to their
        /// temporaries; scieN set true makes WriteF skip the fixed-point form.
        /// </summary>
        public static bool expanded, scieN;
        /// <summary>
        /// When true, WriteF appends the printed digit count in parentheses and the significant
        /// digit count of z in brackets.
        /// </summary>
        public static bool writeExtra;
        /// <summary>
        /// Extra words kept in temporaries so the final SetToF can round correctly.
        /// </summary>
        public static int fGuard;
	    /// <summary>
	    /// fRound is half the word base; a dropped word at or above it rounds up, and zero turns
	    /// rounding off. fTn is the lower bound on the output guard in the Write routines.
	    /// </summary>
	    public static int fMCB, fRound, fTn;
	    public static int mMaxB;

        public static MultiF fMOne;
        public static MultiF fMHalf, fZero, fP25;
        public static MultiF fHalf;
        public static MultiF fP75, fOne, f1P5, fTwo, fThree, fFour, fFive, fSix;

        /// <summary>
        /// Sets the static precision and formatting state, then builds the shared constants by
        /// parsing or small-integer assignment.
        /// </summary>
        public MultiFD()
        {
         // Half of the word base, the threshold for rounding a dropped word.
         fRound = MultiID.baseM / 2;
         // Default precision in words; with four digits per word this gives 2 + 23/4 = 7 words.
         Calc.fMC = 2 + 23 / MultiID.muDMax;
         fTn = 1;
         writeExtra = true;
         // Number of decimal digits shown at most: words times digits per word.
         MultiID.maxDis = (Common.nMax) * (MultiID.muDMax);
         scieN = false;
         expanded = false;
         fGuard = 4;

         //set the variables MOne, MHalf, Zero, P25, One, and Two
         fMOne = new MultiF(1);
	     SetTo1F(-1,fMOne);

         fMHalf=new MultiF(1); int j;
	     ValueF("-0.5",out j,fMHalf);

         fP25=new MultiF(1); fZero=new MultiF(1);
	     ValueF("0.25",out j,fP25);

         fHalf=new MultiF(1);
	     ValueF("0.5",out j,fHalf);

         fP25=new MultiF(1);
	     ValueF("0.25",out j,fP25);

         fP75=new MultiF(1);
	     ValueF("0.75",out j,fP75);

         fOne = new MultiF(1);
	     fOne.V[0]=1;

         f1P5=new MultiF(2);
	     ValueF("1.5",out j,f1P5);

         fTwo = new MultiF(1);
	     SetTo1F(2,fTwo);

         fThree = new MultiF(1);
	     SetTo1F(3,fThree);

         fFour = new MultiF(1);
	     SetTo1F(4,fFour);

         fFive = new MultiF(1);
	     SetTo1F(5,fFive);

         fSix = new MultiF(1);
	     SetTo1F(6,fSix);
        }

        public static void DoneF(MultiF z)		//dispose of MultiF 'z'
{MultiID.DoneSI(z); z.C = 0; }

        public static void ReSizeF(int m, MultiF z)	//Re-size MultiF 'z' to m digits
{MultiID.ReSizeSI(m,z); z.C=0;}

        public static void ClearF(MultiF z)		//set MultiF 'z' to zero
{MultiID.ClearSI(z); z.C = 0;}

        public static void ChSF(MultiF z)		//change the sign of 'z'
{if (!MultiID.ZTestSI(z)) z.S=!z.S;}

        /// <summary>
        /// Copies x into z, keeping at most min(z.M, Calc.fMC) of its most significant words. When
        /// x fits, it is a plain copy; otherwise the low words are dropped, C grows by their count
        /// and the highest dropped word decides rounding. If x and z are the same object, z is only
        /// normalized.
        /// </summary>
        public static void SetToF(MultiF x, MultiF z)	//set MultiF 'z' to MultiF 'x'
{if (Object.ReferenceEquals(x,z)) {NormF(z); return;}

        int i, j; int n = z.M;
        if (n > Calc.fMC) n = Calc.fMC;
        if (n >= x.N)
        {
         MultiID.SetToSI(x,z); z.C = x.C;
         return;
        }
        z.N = n; z.S = x.S;
        // j is the count of low words dropped; with x.N = 10 and n = 7, j = 3, z takes x.V[3..9]
        // and z.C = x.C + 3, so the value keeps its scale.
        j = x.N - n;
        for (i=0; i<n; i++)
	z.V[i] = x.V[i+j];
        // decimal arithmetic catches an exponent that would pass Int64.MaxValue before C is
        // written.
        decimal dec = (decimal)x.C+j;
        if (dec > Int64.MaxValue)
        {ClearF(z); MultiID.MuWriteErr("Floating SetTo overflow, continuing..."); return;}
        z.C = x.C + j;
        // A dropped word of half the base or more rounds up; an exact half with only one dropped
        // word and an even kept low word stays as is (ties to even).
        if ((fRound > 0) && (x.V[j-1]>=fRound))
        {
        bool round = true;
        if ((x.V[j-1] == fRound) && (j==1) && (!((x.V[j]&1)==1)))
                round = false;
        if (round)
        {
         // One unit placed at exponent z.C adds 1 to the lowest kept word; AddF carries it upward.
         MultiF MTemp = new MultiF(1);
         MTemp.V[0]=1; MTemp.S=z.S; MTemp.C=z.C;
	 RAddF(MTemp,z);
         DoneF(MTemp);
         return;
        }
        }
        NormF(z);
}

        /// <summary>
        /// Converts an integer MultiSI into z, keeping its top z.M words. Dropped low words become
        /// a positive exponent, and an exact half rounds to even on the kept low word.
        /// </summary>
        public static void SetToSIF(MultiSI x, MultiF z)	//set MultiF 'z' to MultiSI 'x'
{
        if (x.N <= z.M)
 	{
         MultiID.SetToSI(x,z); z.C = 0;
  	 NormF(z); return;
        }

        // With x.N = 9 and z.M = 6, j = 3: z holds x.V[3..8] with C = 3.
        int j = x.N - z.M;
        z.C = j; z.N = z.M; z.S = x.S;
        for (int i=0; i<z.M; i++)
	     z.V[i] = x.V[i+j];
        if ((fRound > 0) && (x.V[j-1]>=fRound))
        {
        bool round = true;
        if ((x.V[j-1] == fRound) && (!((z.V[0]&1)==1)))
           round = false;
        if (round)
        {
 	 MultiF MTemp = new MultiF(1);
         MTemp.V[0]=1; MTemp.S=z.S; MTemp.C=z.C;
	 RAddF(MTemp,z);
         DoneF(MTemp);
        }
        }
        NormF(z);
}

        /// <summary>
        /// Copies value, sign and exponent together, with no cut to Calc.fMC and no rounding.
        /// </summary>
        public static void SetToFS(MultiF x, MultiF z)	//set MultiF 'z' to MultiF 'x' and sign at the same time
{MultiID.SetToSIS(x,z); z.C = x.C;}

        /// <summary>
        /// Calls MultiID.NormSI, then gives zero the exponent 0. A value with more than Calc.fMC
        /// words loses its i excess low words with rounding. Zero low words are then dropped one by
        /// one, each raising C, and the remaining words move down to index 0.
        /// </summary>
        public static void NormF(MultiF z)	//normalise MultiF 'z'
{
        int i;

        MultiID.NormSI(z);
        if (ZTestF(z))
        {
         z.C = 0;
         return;
        }

        i = 0;
        if (z.N > Calc.fMC)
        {
	// i counts the excess words to drop.
	i = z.N - Calc.fMC;
        decimal dec = (decimal)z.C+i;
        if (dec > Int64.MaxValue)
        {
         MultiID.MuWriteErr("Floating Norm overflow, continuing...");
         ClearF(z); return;
        }

        if ((fRound > 0) && (z.V[i-1] >= fRound))
        {
        bool round = true;
        // On an exact half with an even kept word, any nonzero lower dropped word turns rounding
        // back on; setting ib to 0 ends the scan.
        if ((z.V[i-1] == fRound) && (!((z.V[i]&1)==1)))
        {
         round = false;
         for (int ib=(i-2); ib>=0; ib--)
            if (z.V[ib] != 0)
        {ib=0; round=true;}
        }
        if (round)
        {
         // Rounding is turned off and the cap raised to z.M so that the nested add neither rounds
         // a second time nor truncates z; both values are restored after.
         int t1 = fRound; fRound = 0;
         int t2 = Calc.fMC; Calc.fMC = z.M;
	 MultiF MTemp = new MultiF(1);
         // The unit sits at the weight of the lowest kept word, z.C + i.
         MTemp.V[0]=1; MTemp.S=z.S; MTemp.C=z.C+i;
         if (z.V[0] == 0) z.V[0] = 1;
	 RAddF(MTemp,z);
         DoneF(MTemp);
         fRound = t1; Calc.fMC = t2;
        }
        }
	// Only the count and exponent change here; the words move in the shift loop below, which
	// starts scanning at index i.
	z.N -= i; z.C += i;
        }

        // Each further zero low word is removed and adds one to C; a nonzero value has a nonzero
        // word, so the scan stops.
        while (z.V[i] == 0)
	{
	i++; z.N--;
	decimal dec = z.C;
        dec++;
        if (dec > Int64.MaxValue)
        {
         MultiID.MuWriteErr("Floating Norm overflow, continuing...");
         ClearF(z); return;
        }
	z.C++;
	}
        if (i > 0)
	for (int ib=0; ib<z.N; ib++)
	{
	    z.V[ib] = z.V[i];
	    i++;
	}
}

        /// <summary>
        /// Drops the r lowest words and raises C by r, so the value keeps its scale and loses those
        /// low words; a negative r goes to ShiftL, and r of N or more clears z.
        /// </summary>
        public static void ShiftR(long r, MultiF z)	//divide 'z' by 10^r
{
        int i;
        if (r == 0) return;
        if (r < 0)
	{
         ShiftL(-r,z);
         return;
	}
        if (r >= z.N)
	{
         ClearF(z);
         return;
	}
        if (r > Int32.MaxValue) r = Int32.MaxValue;
        if (r < Int32.MinValue) r = Int32.MinValue;
        int j = (int) r;
        // With rounding on, when the new lowest word is 0 or exactly half, any nonzero dropped
        // word adds 1 to it so the lost part still counts in later rounding; setting i to j ends
        // the scan.
        if (fRound > 0)
        if ((z.V[j]==0)||(z.V[j]==fRound))
        {
         for (i=0; i<j; i++)
	 if (z.V[i] != 0)
 	 {i = j; z.V[j]++;}
        }
        for (i=j; i<z.N; i++)
	z.V[i-j] = z.V[i];
        z.N -= j;

        // Guards C + r against overflow; on overflow z is cleared and the underflow flag is set.
        if (z.C > (Int64.MaxValue-r))
        {
         ClearF(z);
         MultiID.MuWriteErr("Floating shift right underflow, continuing...");
         MultiID.muUnderflow = true;
         return;
        }

        z.C += r;
}

        /// <summary>
        /// Inserts iL zero words at the bottom and lowers C by iL, so the value stays the same
        /// while N grows; a negative iL goes to ShiftR.
        /// </summary>
        public static void ShiftL(long iL, MultiF z)	//multiply 'z' by 10^iL
{
        int i; int j;
        if (iL == 0) return;
        if (iL < 0)
	{
         ShiftR(-iL,z);
         return;
	}
        if (iL > Int32.MaxValue) iL = Int32.MaxValue;
        if (iL < Int32.MinValue) iL = Int32.MinValue;
        j = (int) iL;
        // Only the free capacity M - N can take new words; with M = 10 and N = 7, a shift of up to
        // 3 works and more clears z.
        if (j  > (z.M-z.N))
	{
	    MultiID.MuWriteErr("Floating shift left overflow, continuing...");
            ClearF(z);
            return;
	}
        for (i=z.N-1; i>=0; i--)
	z.V[i+j] = z.V[i];
        for (i=0; i<j; i++)
	z.V[i] = 0;
        z.N += j;
        if (z.C < (iL-Int64.MaxValue))
        {
         ClearF(z);
         return;
        }

        z.C -= iL;
}

        public static void RAddF(MultiF x, MultiF z)	//add to 'z' the local MultiF 'x', leaving 'z' as result
{AddF(z,x,z);}

        /// <summary>
        /// z - z gives zero directly. Otherwise x is negated, added and negated back, so x is
        /// changed while the call runs.
        /// </summary>
        public static void RSubF(MultiF x, MultiF z)	//subtract from 'z' the local MultiF 'x', leaving 'z' as result
{
        if (Object.ReferenceEquals(x,z))
        {ClearF(z); return;}
        ChSF(x);	//add is faster, so change x rather than z.
        RAddF(x,z);
        ChSF(x);
}

        /// <summary>
        /// Returns the other operand when one is zero. When the smaller operand's top word lies at
        /// least z.M + 3 words below the larger one's, the result is the larger one. Otherwise both
        /// are copied into temporaries with fGuard extra words, aligned to one exponent, added as
        /// integers and rounded into z.
        /// </summary>
        public static void AddF(MultiF x, MultiF y, MultiF z)	//add MultiF 'y' to MultiF 'x' and obtain MultiF result 'z'
{
        bool test;
        int n;

        if (ZTestF(x)) {SetToF(y,z); return;}
        if (ZTestF(y)) {SetToF(x,z); return;}

        // decx and decy are the exponents just above each top word (C + N); test records which
        // operand is larger in magnitude of scale.
        decimal decx = (decimal)x.C+x.N; decimal decy = (decimal)y.C+y.N;
        test = (decx >= decy);
        if (!test)
        {
         decx = (decimal)y.C+y.N; decy = (decimal)x.C+x.N;
        }

        // With z.M = 7 and tops at 20 and 10, 20 - 10 - 3 = 7 >= 7, so the smaller operand is
        // ignored.
        if ((decx-decy-3) >= z.M)		//the smaller number is too
        {					//small to make any effect
         if (test) SetToF(x,z);
         else SetToF(y,z);
         return;
        }

        // decx becomes the span in words from the lower of the two exponents to the higher top.
        decx -= Math.Min(x.C,y.C);
        n = Math.Min((int)decx,z.M)+fGuard;
        MultiF MT1 = new MultiF(n);
        MultiF MT2 = new MultiF(n);

        if (test)
        {
        SetToF(x,MT1);
	SetToF(y,MT2);
        }
        else
        {
        SetToF(y,MT1);
	SetToF(x,MT2);
        }
        // Fills MT1 from the top, leaving one free word for a carry.
        ShiftL(MT1.M-MT1.N-1,MT1);
	// Moves MT2 to MT1's exponent, dropping low words of MT2 if needed, so the integer add lines
	// up word for word.
	ShiftR(MT1.C-MT2.C,MT2);
        MultiID.RAddSI(MT2,MT1);
        DoneF(MT2);
        NormF(MT1);
        SetToF(MT1,z);
        DoneF(MT1);
        }

        /// <summary>
        /// x - x gives zero. When z is x or y, RSubF works in place, and for z == y the sign is
        /// flipped to turn y - x into x - y; otherwise y is negated for the add and restored.
        /// </summary>
        public static void SubF(MultiF x, MultiF y, MultiF z)	//subtract MultiF 'y' from MultiF 'x' and obtain MultiF result 'z'
{
        if (Object.ReferenceEquals(x,y))			//x-y, if x==y then result z = 0.
          {ClearF(z); return;}

        if (Object.ReferenceEquals(x,z))		//if z contains x, use RSub for speed.
         {RSubF(y,z); return;}

        if (Object.ReferenceEquals(y,z))		//if z contains y, use RSub for speed.
         {RSubF(x,z); ChSF(z); return;}

        ChSF(y);	//add is faster, so change y rather than z.
	AddF(x,y,z);
        ChSF(y);
}

        /// <summary>
        /// Parses with the input base forced to 10 and restores the previous base after.
        /// </summary>
        public static void ValueF10(String st, out int i, MultiF z)	//convert the string 'st' into MultiF 'z'. 'i' is the number of characters read in 'st'.
{
        int bk = MultiID.baseI;
        MultiID.baseI = 10;
        ValueF(st,out i,z);
        MultiID.baseI = bk;
}

        /// <summary>
        /// Parses st into z: the integer part through ValueSI, then an optional fraction after '.',
        /// then an optional exponent after E, e or a backquote. i reports the characters used. st
        /// must be non-empty, since st[0] is read first.
        /// </summary>
        public static void ValueF(String st, out int i, MultiF z)	//convert the string 'st' into MultiF 'z'. 'i' is the number of characters read in 'st'.
{
        MultiF pow;
        MultiF radix;
        string maxDig = MultiID.MaxDig(MultiID.baseI);
        char c, uc;
        decimal d;
        int k, ii, jj;
        bool sign, test;
        // The leading minus is kept so the fraction can be added with the same sign as the integer
        // part.
        sign = (st[0] == '-');

        MultiID.ValueSI(st,out jj,z);		//read string to integer part
        i = jj;
        z.C = 0; NormF(z);
        MultiID.Delete(ref st,0,jj);		//mantissa (in 'st') now has integer part removed
        // A lone trailing '.' is consumed and nothing more is parsed.
        if ((st.Length == 1) && (st[0] == '.'))	//if sing '.' > exponent, so add a zero
        {
        i++;
        MultiID.Delete(ref st,0,1);
        }
        if (st.Length < 2) return;		//no scope for decimal part >> return
        pow = new MultiF();
        radix = new MultiF(1);
        c = st[0]; uc = Char.ToUpper(st[1]);
	// A fraction starts only when '.' is followed by a digit valid in the current base, up to
	// maxDig[0].
	if ((c == '.')&&(uc>='0')&& uc <=maxDig[0]&& ((uc <= '9') || (uc >= 'A')))	//check it is a decimal point followed by a decimal digit
        {
        MultiID.Delete(ref st,0,1);
        if (MultiID.baseI == 10)
        {
        ReSizeF(1 + st.Length/MultiID.muDMax,pow);
        }
        else
        {
        // For other bases the word count is estimated from the digit count times log10 of the
        // base, with Calc.fMC as the lowest value.
        ii = (int) Math.Max( 2 + (st.Length * Math.Log10(MultiID.baseI))/(MultiID.muDMax), Calc.fMC);
        ReSizeF(ii,pow);
        }
        MultiID.ValueSI(st,out jj,pow);
        i += jj+1;
        d = 0;
        // d counts fraction digits, skipping comma separators.
        for (ii=1; ii<=jj; ii++)
        {
        c = st[ii-1];
        if (c != ',') d++;
        }
        if (MultiID.baseI == 10)
        {
         // With four digits per word and ".12345", d = 5: C = -(4/4) - 1 = -2 and the pad is 4 - 0
         // - 1 = 3, so 12345 becomes 12345000, the words 1234|5000 at exponent -2, which is
         // 0.12345.
         pow.C = -(((long) d-1)/MultiID.muDMax)-1;
         d = MultiID.muDMax - ((int) (d-1) % MultiID.muDMax) - 1;
         int ip = 1;
         for (ii=1; ii<=d; ii++) ip *=10;
         MultiID.RMul1SI(ip,pow);
         DoneF(radix);
        }
        else
        {
         // For other bases the fraction read as an integer is divided by base^d.
         pow.C = 0;
         SetTo1F(MultiID.baseI,radix);
         MultiF digCount = new MultiF(1);
         SetTo1F((int) d,digCount);
         MultiF radixPow= new MultiF(1);
         XPCalLst.PowNF(radix,digCount,radixPow);
         RDivF(radixPow,pow);
         DoneF(radixPow);
         DoneF(digCount);
         DoneF(radix);
        }
        pow.S = sign;
        RAddF(pow,z);
        MultiID.Delete(ref st, 0, jj);
        DoneF(pow);
        }
        else if (st.Length > 0)
        if (st[0] == '.')
        {i++; MultiID.Delete(ref st,0,1);}
        if (st.Length < 2) return;
        // An exponent needs a marker followed by a digit, or by a sign and a digit.
        c = st[0]; char e = st[1]; char f = ' ';
        if (st.Length > 2) f = st[2];
        test = false;
        if ((c == 'E') || (c == 'e') || (c == '`'))
        {
         if ((e >= '0') && (e <= '9'))
 	 test = true;
         else if ((e == '-') || (e == '+'))
	 if ((f >= '0') && (f <= '9'))
	 test = true;
        }
        if (test)
        {
        MultiID.Delete(ref st,0,1);
        ReSizeF(1 + st.Length/MultiID.muDMax,pow);
        // Exponent digits are read in base 10 whatever the input base.
        k = MultiID.baseI; MultiID.baseI = 10;
        MultiID.ValueSI(st,out jj,pow);
        MultiID.baseI = k;
        i += jj+1;
        if (MultiID.baseI == 10)
        {
          MultiID.GetDeSI(out d,pow);
          DoneF(pow);
          // Whole words of the exponent go into C and the rest becomes a power of ten multiplier;
          // for d = 7 with four digits per word, C grows by 1 and z is multiplied by 1000, and for
          // d = -3, Floor gives -1 word and z is multiplied by 10.
          decimal dec = Math.Floor(d/MultiID.muDMax);
          dec += z.C;
          if (dec > Int64.MaxValue)
          {
             MultiID.MuWriteErr("Floating Value overflow, continuing...");
             ClearF(z);
             return;
          }
          else
          if (dec < -Int64.MaxValue)
          {
             ClearF(z);
             MultiID.MuWriteErr("Floating value underflow, continuing...");
             MultiID.muUnderflow = true;
             return;
          }
          z.C = (long) dec;
          ii = (int) (d - Math.Floor(d/MultiID.muDMax)*MultiID.muDMax);
          int ip = 1;
          for (jj=1; jj<=ii; jj++) ip *=10;
          RMul1F(ip,z);
        }
        else
        {
         // In other bases the exponent scales z by base^exponent.
         SetTo1F(MultiID.baseI,radix);
         MultiF radixPow = new MultiF(1);
         XPCalLst.PowNF(radix,pow,radixPow);
         RMulF(radixPow,z);
         DoneF(radixPow);
         DoneF(radix);
         DoneF(pow);
        }
        }
NormF(z);
}

        /// <summary>
        /// True when the first character of st, in upper case, is a digit no higher than maxD[0],
        /// leaving out the characters between '9' and 'A'.
        /// </summary>
        public static bool aDigit(String st, String maxD)
{
	char c;
        c = Char.ToUpper(st[0]);
        return (c >= '0') && (c <= maxD[0]) && ((c <= '9') || (c >= 'A'));
}

        public static void SetTo1F(int d1,MultiF z)	//set MultiF 'z' = 'd1' (SInt)
{MultiID.SetTo1SI(d1,z); z.C = 0; NormF(z); }

        public static void SetToExF(long ext, MultiF z)	//set MultiF'z' to Int64 'ext'
{MultiID.SetToExSI(ext,z); z.C = 0; NormF(z); }

        public static void SetToDbF(double db, MultiF z)	//set MultiF 'z' to double 'db'
{MultiID.SetToDbSI(db,z); z.C = 0; NormF(z); }

        /// <summary>
        /// Goes through 17-decimal E notation in the invariant culture, so the conversion uses the
        /// decimal digits of the double.
        /// </summary>
        public static void SetToDbA(double db, MultiF z)	//set MultiF 'z' to double 'db' (accurate)
{int i;
 ValueF10(db.ToString("E17", System.Globalization.CultureInfo.InvariantCulture),out i,z);
}

        public static void SetToDeF(decimal de, MultiF z)	//set MultiF 'z' to decimal 'de'
{MultiID.SetToDeSI(de, z); z.C = 0; NormF(z); }

        /// <summary>
        /// Error reports are muted while z is cut to a 5-word copy; an exponent above 4 reports
        /// overflow and gives 0, otherwise ShiftL brings C to 0 so the integer words can be read.
        /// </summary>
        public static void Get1F(out int d1, MultiF z)	//set SInt 'd1' to MultiF 'z'
{
        bool err1 = MultiID.muErrRep;
        MultiID.muErrRep = false;
        MultiF MTemp = new MultiF(5);
        SetToF(z,MTemp);
        if (MTemp.C>4)
        {
         MultiID.muErrRep = err1;
	 ClearF(MTemp);
	 MultiID.MuWriteErr("Get1 overflow, continuing...");
        }
        else ShiftL(MTemp.C,MTemp);
        MultiID.Get1SI(out d1,MTemp);
        DoneF(MTemp);
        MultiID.muErrRep = err1;
}

        /// <summary>
        /// Converts through decimal and gives 0 with an error message when the magnitude is beyond
        /// Int64.
        /// </summary>
        public static void GetLgF(out long n, MultiF z)	//set Int64 'n' to Multi 'z'
{
 decimal dn;
 GetDeF(out dn,z);
 if (Math.Abs(dn) > Int64.MaxValue)
 {
  dn = 0;
  MultiID.MuWriteErr("GetLg overflow, continuing...");
 }
 n = (long) dn;
}

        /// <summary>
        /// Values beyond the decimal range return the nearest limit with a message; others get
        /// exponent 0 through ShiftL and are read as an integer, so fraction words are lost in that
        /// shift.
        /// </summary>
        public static void GetDeF(out decimal ext, MultiF z)	//set decimal 'ext' to MultiF 'z'
{
 int i = 1 + 28/MultiID.muDMax;
 MultiF pow = new MultiF(i);
 decimal max = Decimal.MaxValue;
 decimal min = Decimal.MinValue;
 pow &= max;
 if (z > pow)
 {
  ext = max;
  MultiID.MuWriteErr("GetD overflow, continuing...");
  return;
 }
 pow &= min;
 if (z < pow)
 {
  ext = min;
  MultiID.MuWriteErr("GetD underflow, continuing...");
  return;
 }
 SetToF(z,pow); ShiftL(pow.C,pow);
 MultiID.GetDeSI(out ext,pow);
}

        /// <summary>
        /// Works like Get1F, with an exponent of 5 or more treated as overflow.
        /// </summary>
        public static void GetDbF(out double db, MultiF z)	//set double 'db' to MultiF 'z'
{
        bool err1 = MultiID.muErrRep;
        MultiID.muErrRep = false;
        MultiF MTemp = new MultiF(5);
        SetToF(z,MTemp);
        if (MTemp.C>=5)
        {
         MultiID.muErrRep = err1;
	 ClearF(MTemp);
	 MultiID.MuWriteErr("GetD overflow, continuing...");
        }
        else ShiftL(MTemp.C,MTemp);
        MultiID.GetDbSI(out db, MTemp);
        DoneF(MTemp);
        MultiID.muErrRep = err1;
}

        /// <summary>
        /// Adds each word times baseM^(j+C) from the most significant word down.
        /// </summary>
        public static void GetDbA(out double db, MultiF z)	//set double 'db' to MultiF 'z' (accurately)
{
 double d;
 db = 0;
 for (int j = z.N-1; j >= 0; j--)
        {
        d = Math.Pow(MultiID.baseM, j+z.C);
        db += z.V[j]*d;
        }
        if (z.S) db = -db;
}

        /// <summary>
        /// When the top exponent N + C is 5 or more, the result is the bound that matches the sign
        /// without converting; otherwise the double is clamped to [low, high].
        /// </summary>
        public static void GetDbInF(out double db, double low, double high, MultiF z)	//check MultiF 'z' is within 'low' and 'high'
{									                                                //return adjusted double value
long topExp;
 topExp = z.N + z.C;
 if (topExp >= 5)
	{
	if(z.S) db = low;
	else db = high;
	}
 else
	{
	 GetDbF(out db, z);
	 if (db<low) db = low;
	 if (db>high) db = high;
	}
}

        public static void RAdd1F(int d1,MultiF z)	//add to 'z' local SInt 'd1'
{
        MultiF MTemp = new MultiF(2);
        SetTo1F(d1,MTemp);
        RAddF(MTemp,z);
        DoneF(MTemp);
}

        public static void RSub1F(int d1,MultiF z)	//subtract from 'z' local SInt 'd1'
{
        MultiF MTemp = new MultiF(2);
        SetTo1F(d1,MTemp);
        RSubF(MTemp,z);
        DoneF(MTemp);
}

        public static void Add1F(MultiF x,int d1,MultiF z)	//add 'x' to local SInt 'd1' and obtain MultiF result 'z'
{SetToF(x,z); RAdd1F(d1,z);}

        public static int SignF(MultiF z)		//find sign of MultiF 'z'
{
    if (ZTestF(z)) return 0;
    if (z.S) return -1;
    return +1;
}

        /// <summary>
        /// Returns the sign of z - x computed in a temporary one word wider than the larger
        /// operand.
        /// </summary>
        public static int CompFF(MultiF x, MultiF z)	//compare MultiF 'x' to MultiF 'z' and return +1 if 'z' is greater, 0 if they are the same, or -1 if 'z' is less
{
        int i;
        MultiF MTemp = new MultiF(1+Math.Max(z.N,x.N));
        SubF(z,x,MTemp);
        i = SignF(MTemp);
        DoneF(MTemp);
        return i;
}

        /// <summary>
        /// Writes every integer digit with no exponent, grouping with commas every muDpG digits
        /// counted from the decimal point and flushing text whenever it would reach the end of the
        /// line.
        /// </summary>
        public static void WriteFixedL(RichTextBox outB, StreamWriter outF, MultiF z, ref int tot, int width)	//write MultiF 'z' to console or file (fixed point long integer format)
{
 int i;
 String syNum;
 String syTemp = "";
 bool zerTog, decPnow;
 zerTog = false;
 decPnow = false;
 if (width == 0) width = 80;
 if (z == 0)
 {
        MultiID.WriteT(outB,outF,"0.0",ref tot,width);
        return;
 }
 MultiF LMTemp = new MultiF(1);
 if (width == 0) width = 80;
 // Guard words drop precision that cannot be shown: with Calc.fMC = 20, maxDis = 40 and four
 // digits per word, guard = 20 - 52/4 = 7, so 13 words remain.
 int guard = Math.Max(Calc.fMC - (MultiID.maxDis + 12) / MultiID.muDMax, fTn);
 guard = Math.Min(guard, Calc.fMC - 2);
 if ((guard > 0) && (z.N > (Calc.fMC - guard)))
 {
  ReSizeF((Calc.fMC - guard), LMTemp);
  SetToF(z, LMTemp);
 }
 else SetToFS(z, LMTemp);
 // Nden counts digits so that Nden % muDpG == 0 falls on group edges measured from the point.
 long Nden = MultiID.muDpG - (LMTemp.N + LMTemp.C) * MultiID.muDMax;
 if (LMTemp.S) MultiID.WriteT(outB,outF,"-",ref tot,width);
 // Values below 1 print "0." and then a zero word for each whole word between the point and the
 // top word.
 if ((LMTemp.N+LMTemp.C)<=0)
 {
  MultiID.WriteT(outB,outF,"0.",ref tot, width);
  Nden = 0;
  zerTog = true;
  decPnow = true;
  for (i=1; i<=-(LMTemp.N + LMTemp.C); i++)
  {
   MultiID.MuInterrupt();
   if (MultiID.muAbort)
        {
         DoneF(LMTemp);
         return;
        }
   syNum = "";
   for (int j=1; j<=MultiID.muDMax; j++)
   {
    Nden++;
    syNum += "0";
    if ((MultiID.muDpG>0) && ((Nden % MultiID.muDpG)==0))
    syNum += ",";
   }
   syTemp += syNum;
   if (syTemp.Length >= (width - tot % width))
   {
    MultiID.WriteT(outB,outF,syTemp,ref tot, width);
    syTemp = "";
   }
  }
 }
 // Each word gives four-or-more digits by dividing by falling powers of ten; leading zeros are
 // skipped until the first nonzero digit.
 for (i=LMTemp.N-1; i>=0; i--)
 {
  int j;
  int num = LMTemp.V[i]; int den = MultiID.baseM;
  MultiID.MuInterrupt();
  syNum = "";
  for (int ii=1; ii<=MultiID.muDMax; ii++)
  {
    Nden++;
    den /= 10;
    j = Math.DivRem(num,den,out num);
    if ((j!= 0)||(decPnow))
    {
      decPnow = true;
      syNum += j.ToString();
      // Output stops after the last word once its remaining digits are all zero following the
      // point.
      if (((i == 0) && (num == 0) && (zerTog != false)) || (MultiID.muAbort))
      {
        syTemp += syNum;
        MultiID.WriteT(outB,outF,syTemp,ref tot, width);
        DoneF(LMTemp);
        return;
      }
      if ((MultiID.muDpG>0) && ((Nden % MultiID.muDpG)==0))
       if ((i!=-LMTemp.C)||(ii!=MultiID.muDMax))
        syNum += ",";
    }
   }
  syTemp += syNum;
  if (syTemp.Length >= (width - tot % width))
  {
    MultiID.WriteT(outB,outF,syTemp,ref tot, width);
    syTemp = "";
  }
  // The point falls after the word whose index equals -C.
  if (i==-LMTemp.C)
  {
    syTemp += ".";
    zerTog = true;
    if (i==0) syTemp +="0";
  }
 }
 MultiID.WriteT(outB,outF,syTemp, ref tot, width);
 syTemp = "";
 if (zerTog)
 {
  MultiID.WriteT(outB, outF, syTemp, ref tot, width);
  syTemp = "";
  DoneF(LMTemp);
  return;
 }

 // A positive C means trailing zero words before ".0".
 for (long iD=LMTemp.C; iD>0; iD--)
 {
  MultiID.MuInterrupt();
  if (MultiID.muAbort)
        {
         DoneF(LMTemp);
         return;
        }
  syNum = "";
  for (int j=1; j<=MultiID.muDMax; j++)
  {
   Nden++;
    syNum += "0";
    if ((MultiID.muDpG>0) && ((Nden % MultiID.muDpG)==0))
     if ((iD!=1)||(j!=MultiID.muDMax))
      syNum += ",";
   }
  syTemp += syNum;
  if (syTemp.Length >= (width - tot % width))
  {
    MultiID.WriteT(outB,outF,syTemp,ref tot, width);
    syTemp = "";
  }
 }
 syTemp += ".0";
 MultiID.WriteT(outB,outF,syTemp,ref tot, width);
 syTemp = "";
 DoneF(LMTemp);
}

        /// <summary>
        /// Fixed-point writer used by WriteF for values that span at most two words on each side of
        /// the point: the integer words, then ".", then the fraction words with trailing zeros
        /// trimmed.
        /// </summary>
        public static void WriteFixed(RichTextBox outB, StreamWriter outF, MultiF z, ref int tot, int width) //write MultiF 'z' to console or file (fixed point long integer format)
{
        int i, j, d;
        int dig = 0;
        String digS;

        if (z.S) MultiID.WriteT(outB,outF, "-", ref tot, width);
        if ((z.N+z.C)>0)
	{
	// Adding baseM before ToString keeps the word's leading zeros behind a leading '1', so
	// character positions match digit positions.
	int num = MultiID.baseM+z.V[z.N-1];
	digS = num.ToString();
	i = 1;
	do {i++;} while (digS[i-1]=='0' && i != MultiID.muDMax+1);
        // dig is the negative count of integer digits, reduced modulo the group size so the commas
        // fall at the right places.
        dig = i-2-MultiID.muDMax;
        if ((z.N + z.C) > 1) dig -= MultiID.muDMax;
    	if (MultiID.muDpG > 0)
    	dig %= MultiID.muDpG;
    	if (dig < 0) dig += MultiID.muDpG;
    	d = dig;
    	j = MultiID.muDMax+1; i--;
        Write1F(digS, ref i, j, ref dig, d, outB, outF, ref tot, width);
    	if((z.N+z.C) > 1)
        {
    	if (z.N>1)
	    {
	    num = MultiID.baseM+z.V[z.N-2];
	    digS = num.ToString();
	    }
    	else
	    digS = MultiID.baseM.ToString();
    	j = MultiID.muDMax+1; i = 1;
        Write1F(digS, ref i, j, ref dig, d, outB, outF, ref tot, width);
      	}
      	}
      	else MultiID.WriteT(outB,outF,"0",ref tot,width);
      	MultiID.WriteT(outB,outF,".",ref tot,width);
      	d = dig;
      	if (-z.C==2)
      	{
      	// A one-word number has a zero word just after the point.
      	int num = MultiID.baseM + (z.N > 1 ? z.V[1] : 0);
	digS = num.ToString();
      	j = MultiID.muDMax+1; i = 1;
        Write1F(digS, ref i, j, ref dig, d, outB, outF, ref tot, width);
      	}
      	// The lowest fraction word is printed only up to its last nonzero digit.
      	if (-z.C > 0)
      	{
      	digS = (MultiID.baseM + z.V[0]).ToString();
	i = MultiID.muDMax+2;
	do {i--;} while (digS[i-1]=='0');
    	j = i; i = 1;
        Write1F(digS, ref i, j, ref dig, d, outB, outF, ref tot, width);
        }
        else
      	MultiID.WriteT(outB,outF,"0",ref tot,width);
}

/// <summary>
/// Writes characters j+1..k of st (1-based), putting a comma before a character when the running
/// count did is a multiple of the group size and is not its start value didZ.
/// </summary>
private static void Write1F(String st, ref int j, int k, ref int did, int didZ, RichTextBox outB, StreamWriter outF, ref int tot, int width)
{
 while (j < k)
	{
        j++;
	if ((did != didZ) && (MultiID.muDpG>0) && ((did % MultiID.muDpG)==0))
		MultiID.WriteT(outB, outF, ",", ref tot, width);
	MultiID.WriteT(outB, outF, st.Substring(j-1,1), ref tot, width);
	did++;
 	}
}

        public static void WriteF(MultiF z, ref int tot)   //write MultiF 'z' to console
{
 WriteF(MultiID.outS, null, z,ref tot,0);
}

        /// <summary>
        /// Writes z as "0.0" or "1.0" (marked False or True when writeBool is set) when not writing
        /// to a file, in another base through XPCalLst, in fixed form when it fits, and otherwise
        /// as d.dddE±n with grouped digits.
        /// </summary>
        public static void WriteF(RichTextBox outB, StreamWriter outF, MultiF z, ref int tot, int width)   //write MultiF 'z' to console or file
{
    	int modLn;
        int i, j, k;
        int digits, exten;
        String cha, syNum;
        bool uD;
        MultiF LMTemp = new MultiF(1);
		// The default width is 60 without a text box and 80 with one.
		if (width == 0)
		{
			if (outB == null)
        		width = 60;
        	else
        		width = 80;
        }

        if (ZTestF(z) && outF==null)
        {
	 if (MultiID.writeBool)
             MultiID.WriteT(outB,outF,"0.0 (False)",ref tot, width);
         else
             MultiID.WriteT(outB,outF,"0.0",ref tot, width);
         return;
        }
        if ((z.C == 0) && (!z.S) && (MultiID.EQ1UI(1,z) && outF==null))
        {
	 if (MultiID.writeBool)
             MultiID.WriteT(outB,outF,"1.0 (True) ",ref tot, width);
         else
             MultiID.WriteT(outB,outF,"1.0",ref tot, width);
         return;
        }

        if (MultiID.baseO != 10)
        {
            XPCalLst.WriteFB(outB, outF, z, ref tot, width);
            return;
        }

        int widLong = 2;		//maximum fixed point width

        // Fixed form needs the top at most widLong words above the point (N + C <= 2) and at most
        // widLong fraction words (C >= -2).
        uD = ((scieN == false) && (z.C <= (widLong-z.N)) && !(-z.C>widLong));	//res = true if number will fit into fixed point width
							//'widLong'

	if (uD)					//if it will, then use fixed point format
	{
	WriteFixed(outB,outF,z,ref tot, 0);
        return;
        }
        int guard = Math.Max(Calc.fMC - (MultiID.maxDis + 12) / MultiID.muDMax, fTn);
        guard = Math.Min(guard, Calc.fMC - 2);
        if ((guard > 0) && (z.N > (Calc.fMC - guard)))
        {
         ReSizeF((Calc.fMC-guard),LMTemp);
         SetToF(z,LMTemp);
        }
        else SetToFS(z,LMTemp);

        if (LMTemp.S) MultiID.WriteT(outB,outF,"-",ref tot, width);
        int num = (MultiID.baseM + LMTemp.V[LMTemp.N-1]);
        syNum = num.ToString();
	i = 1;
	do {i++;} while (syNum[i-1]=='0' && i != MultiID.muDMax+1);
        MultiID.WriteT(outB,outF,syNum.Substring(i-1,1)+".",ref tot, width);			//first digit always printed
        // digits counts the leading zeros in the top word; the exponent below is muDMax*(C + N) -
        // digits - 1, so with four digits per word, top word 0123, N = 3 and C = -1, it is 8 - 1 -
        // 1 = 6, that is 1.23E+6.
        digits = i-2;	      //'digits' is now the exponent
	k = 0; modLn = (MultiID.muDMax+1);
        // A one-word value loses trailing zeros, and "0" is written when no digit follows the
        // point.
        if (LMTemp.N == 1)
         while (syNum.Substring(modLn-1,1) == "0") modLn--;
        if ((i >= modLn) && (LMTemp.N == 1))
        MultiID.WriteT(outB,outF,"0",ref tot, width);
	while (i < modLn)
        {
         i++;
             if ((k != 0) && (MultiID.muDpG>0) && ((k % MultiID.muDpG)==0))
                MultiID.WriteT(outB,outF,",",ref tot, width);
             MultiID.WriteT(outB,outF,syNum.Substring(i-1,1),ref tot, width);
             k++;
             // Printing stops after maxDis - 1 digits past the first.
             if (k >= MultiID.maxDis - 1)
                     modLn = 0;
        }
        if (k < MultiID.maxDis - 1)
	 j = 2;
        else
	 j = LMTemp.N+1;
        string syTemp = "";
        while (j <= LMTemp.N)
	{
	  num = (MultiID.baseM + LMTemp.V[LMTemp.N-j]);
          syNum = num.ToString();
	  modLn = MultiID.muDMax+1;
	  // Only the lowest word has its trailing zeros trimmed.
	  if (j == LMTemp.N)
	  while (syNum[modLn-1] == '0') modLn--;
	  i = 2;
 	  while (i<= modLn)
	  {
          if ((k != 0) && (MultiID.muDpG>0) && ((k % MultiID.muDpG)==0))
	     {
	     syTemp += ",";
	     if (syTemp.Length >= (width - tot % width))
                {MultiID.WriteT(outB,outF,syTemp,ref tot, width);syTemp = "";}
	     }
	  syTemp += syNum.Substring(i-1,1);
	  if (syTemp.Length >= (width - tot % width))
                {MultiID.WriteT(outB,outF,syTemp,ref tot, width);syTemp = "";}
	  k++;
             if (k >= MultiID.maxDis - 1)
                     {modLn = 0; j = LMTemp.N;}
	  i++;
	  }
	MultiID.MuInterrupt();
        if (MultiID.muAbort) j = LMTemp.N;
	j++;
	}
	MultiID.WriteT(outB,outF,syTemp, ref tot, width);
	decimal dec = (LMTemp.C);
        dec = (MultiID.muDMax)*(dec+LMTemp.N) - digits - 1;
        if (dec >=0) cha = "+";
        else cha = "-";
    if (outB == null)
    tot = width;
	MultiID.WriteT(outB,outF,"E"+cha, ref tot, width);
        syNum = Math.Abs(dec).ToString();			//exponent now written in it's own string
	exten = syNum.Length;
        // Commas go in from the right; a 7-digit exponent with groups of 3 becomes "1234,567" and
        // then "1,234,567".
        if ((exten > MultiID.muDpG) && (MultiID.muDpG != 0))
	{
        int pos = exten+1;
	  j = ((exten - 1) / MultiID.muDpG);
	for (i=1; i<=j; i++)
	{
	pos -= MultiID.muDpG;
	syNum = syNum.Substring(0,pos-1) + "," + syNum.Substring(pos-1);
	}
	}
        MultiID.WriteT(outB,outF,syNum, ref tot, width);
        if (writeExtra)
            {
        if (k >= MultiID.muLenD)
 	 { MultiID.WriteT(outB,outF," (" + (k+1).ToString() + ")", ref tot, width);}

        // Counts significant digits of z: digits in the top word, plus the digits of the lowest
        // word up to its last nonzero digit minus muDMax, plus muDMax per extra word. With four
        // digits per word and words 12|3400, this gives 2 - 2 + 4 = 4.
        digits = z.V[z.N-1].ToString().Length;
	num = MultiID.baseM + z.V[0];
        syNum = num.ToString();
        while (syNum[syNum.Length-1] == '0') syNum = syNum.Remove(syNum.Length-1,1);
        digits += syNum.Length-1-MultiID.muDMax;
	MultiID.WriteT(outB,outF," [" +
        (digits + (z.N-1)*MultiID.muDMax).ToString() + "]", ref tot, width);
            }
DoneF(LMTemp);
}

        /// <summary>
        /// The column count tot is reset to 0 after the newline.
        /// </summary>
        public static void WriteFLn(RichTextBox outB, StreamWriter outF, MultiF z, ref int tot) //write 'z' to console or file and writes a newline
{
WriteF(outB, outF, z,ref tot,0);
MultiID.Write(outB,outF,"\n");
tot = 0;
}

        public static void WriteFLn(MultiF z, ref int tot)   //write 'z' to console
{WriteFLn(MultiID.outS, null, z,ref tot);}

        public static void WriteFLn(MultiF z)   //write 'z' to console
{int i = 0; WriteFLn(MultiID.outS,null,z,ref i);}

        /// <summary>
        /// Multiplies into a temporary one word longer than z to hold the carry, then rounds back
        /// into z.
        /// </summary>
        public static void RMul1F(int d1,MultiF z)	//multiply 'z' by local SInt 'd1'
{
MultiF MTemp = new MultiF(z.N+1);
MTemp.C = z.C;
MTemp.S = z.S;
MultiID.Mul1SI(z,d1,MTemp);
SetToF(MTemp,z);
DoneF(MTemp);
NormF(z);
}

        public static void Mul1F(MultiF x, int d1, MultiF z)	//multiply 'x' by local SInt 'd1' and obtain MultiF result 'z'
{SetToF(x,z); RMul1F(d1,z);}

        /// <summary>
        /// Uses the schoolbook method when FHT is not allowed, when the product of the word counts
        /// is under 3387.25 or when either operand has 2 words or fewer. Otherwise it compares that
        /// product with the estimate 9*(h/2)*(k-1) from FHTnLdn, unless FHT is forced.
        /// </summary>
        public static void MulF(MultiF x, MultiF y, MultiF z)	//multiply MultiF 'x' by MultiF 'y' and obtain MultiF result 'z'
{
        bool useSlow;
        double tPre, tFHT;
        int h, k;

        if (!MultiID.allowFHT)
            useSlow = true;
        else if (MultiID.forceFHT)
            useSlow = false;
        else
        {
            int m = x.N; int n = y.N;
            tPre = ((double) m)*((double)n);
            if ((tPre < 3387.25) || (m <= 2) || (n <= 2))
              useSlow = true;
        else
        {
            XIMult.FHTnLdn(m, n, out h, out k);
            h /= 2;
            tFHT = ((double) 9*h)*(k-1);
            useSlow = tPre < tFHT;
        }
        }
        if (useSlow)
            MulSlowF(x, y, z);
        else
            MulFastF(x, y, z);
}

        public static void MulFastF(MultiF x, MultiF y, MultiF z)	//multiply MultiF 'x' by MultiF 'y' and obtain MultiF result 'z'
{
        // The result exponent starts as x.C + y.C in decimal so that an overflow can be found.
        decimal cx = (decimal)x.C + y.C;
        int mB = MultiID.mMax;

        // mMax is raised to the full product length while XIMul runs, then restored.
        MultiID.mMax = x.N + y.N;		//XIMul can "go over the top"

        MultiF MTemp = new MultiF(x.N+y.N);
        XIMult.XIMul(x, y, MTemp);
        MTemp.S = x.S^y.S;
        SetToF(MTemp,z);

        MultiID.mMax = mB;

        DoneF(MTemp);
        NormF(z);
        // Adds the shift that normalizing or truncating put into z.C.
        cx += z.C;

        if (cx > Int64.MaxValue)
        {
         ClearF(z);
         MultiID.MuWriteErr("Floating multiply overflow, continuing...");
        }
        else if (cx < -Int64.MaxValue)
        {
         ClearF(z);
         MultiID.MuWriteErr("Floating multiply underflow, continuing...");
         MultiID.muUnderflow = true;
        }
        else z.C = (long) cx;
}

        /// <summary>
        /// Schoolbook product that skips the g lowest words of the full product, which the
        /// temporary cannot hold. Each row runs in 64-bit arithmetic with a carry, and the skipped
        /// words are added back into the exponent.
        /// </summary>
        public static void MulSlowF(MultiF x, MultiF y, MultiF z)	//multiply MultiF 'x' by MultiF 'y' and obtain MultiF result 'z'
{
        MultiID.TimerF();
        int N1 = x.N;
        int N2 = y.N;
       int i, j, k, maxN;
       int t1 = 0, t2 = 0;
        int g;
        long dl1;
        MultiF Mx = new MultiF(1);
        MultiF My = new MultiF(1);
        if (N1 >= N2)
        {
            SetToFS(x, Mx); SetToFS(y, My);
        }
        else
        {
            SetToFS(y, Mx); SetToFS(x, My);
        }
        // One guard word when expanded, fGuard otherwise.
        j = 1; if (!expanded) j = fGuard;
        maxN = Math.Min(Mx.N + My.N, z.M + j);
        maxN = Math.Min(maxN, Calc.fMC + j);
        maxN = Math.Min(maxN, MultiID.muNMax);
        MultiF MTemp = new MultiF(maxN);
        MTemp.S = Mx.S ^ My.S;
        // With 10- and 8-word operands and maxN = 12, g = 6: row 0 starts at j = 6 into t1 = 0,
        // and row 7 starts at j = 0 into t1 = 1.
        g = Mx.N + My.N - MTemp.M;
        if (g < 0) g = 0;
        for (k = 0; k < My.N; k++)
        {
            i = g - k; if (i < 0) i = 0;
            t1 = i + k - g;
            t2 = 0;
            for (j = i; j < Mx.N; j++)
            {
                dl1 = Math.BigMul(Mx.V[j], My.V[k]) + MTemp.V[t1] + t2;
                t2 = (int) (dl1 / MultiID.baseML);
                MTemp.V[t1] = (int) (dl1 - Math.BigMul(t2, MultiID.baseM));
                t1++;
            }
            // The row's final carry goes into the next word.
            MTemp.V[t1] = t2;
            MultiID.MuInterrupt();
            // On abort or error z is cleared and the rest is skipped.
            if ((MultiID.muAbort) || MultiID.muErr)
            {
                DoneF(MTemp);
                ClearF(z);
                return;
            }
            if (MultiID.statReq)
            {
                MultiID.WriteLn("Floating Multiply: " + Math.Floor(((((k+1) * 100.0) /
                 My.N))) + " Percent done");
                MultiID.statReq = false;
            }
        }
        // t1 is one past the last row's highest word, and a nonzero carry adds one word.
        MTemp.N = t1;
        if (t2 != 0) MTemp.N += 1;
        decimal cx = (decimal)Mx.C + My.C + g;
        if (cx > Int64.MaxValue)
        {
         ClearF(MTemp);
         MultiID.MuWriteErr("Floating multiply overflow, continuing...");
        }
        else if (cx < -Int64.MaxValue)
        {
         ClearF(MTemp);
         MultiID.MuWriteErr("Floating multiply underflow, continuing...");
         MultiID.muUnderflow = true;
        }
        else MTemp.C = (long) cx;
        SetToF(MTemp, z); NormF(z);
        DoneF(MTemp); DoneF(My); DoneF(Mx);
}

        public static void RMulF(MultiF x, MultiF z)	//multiply to 'z' the local MultiF 'x', leaving 'z' as result
{MulF(z,x,z);}

        public static void SqF(MultiF x, MultiF z)	//multiply 'x' by 'x' and obtain MultiF result 'z' -> square x
{MulF(x,x,z);}

        public static void RSqF(MultiF z)	//multiply 'z' by 'z' leaving the result in 'z' -> square z
{MulF(z,z,z);}

        public static void RDiv1F(int d1, MultiF z)	//divide 'z' by local SInt 'd1'
{
MultiF MTemp = new MultiF(2);
SetTo1F(d1,MTemp);
RDivF(MTemp,z);
DoneF(MTemp);
}

        public static void Div1F(MultiF u, int d1, MultiF z)	//divide 'u' by local SInt 'd1' and obtain MultiF result 'z'
{SetToF(u,z); RDiv1F(d1,z);}

        /// <summary>
        /// Tries XPCalLst.DivFast first. Otherwise the dividend is shifted left so that the integer
        /// division gives about maxN quotient words, then the divisor's exponent is subtracted.
        /// </summary>
        public static void DivF(MultiF u, MultiF d, MultiF z)	//divide MultiF 'u' by MultiF 'd' and obtain MultiF result 'z' -> u divided by d
{
       	int maxN;

        if (XPCalLst.DivFast(u, d, z)) return;

        maxN = Math.Min(z.M, Calc.fMC);
        if (!expanded) maxN += fGuard;
        if (maxN > MultiID.muNMax) maxN = MultiID.muNMax;
        MultiF MTemp = new MultiF(maxN + d.N);
        if (maxN + d.N > MTemp.M) maxN = MTemp.M - d.N;
        SetToF(u,MTemp);
        // The shift fills MTemp's maxN + d.N words so the quotient keeps maxN words of precision.
        ShiftL(maxN - MTemp.N + d.N,MTemp);
        MultiID.RDivSI(d,MTemp);
        NormF(MTemp);
        // Overflow can only happen when the two exponents have opposite signs, so only those cases
        // are checked; the negative case clears MTemp without a message.
        if ((MTemp.C > 0) && (d.C < 0))
        {
        if (MTemp.C > (Int64.MaxValue + d.C))
        {
         ClearF(MTemp);
         MultiID.MuWriteErr("Floating divide overflow, continuing...");
        }
        else MTemp.C -= d.C;
        }
        else if ((MTemp.C < 0) && (d.C > 0))
        {
        if (MTemp.C < -Int64.MaxValue + d.C)
         ClearF(MTemp);
        else MTemp.C -= d.C;
        }
        else if (!ZTestF(MTemp))
        MTemp.C -= d.C;
        SetToF(MTemp,z);
        DoneF(MTemp);
}

        public static void RDivF(MultiF d, MultiF z)	//divide 'z' by MultiF 'd' and leave 'z' as result -> z divided by d
{DivF(z,d,z);}

        /// <summary>
        /// Passes a guess with no words, so the iteration starts without a starting value.
        /// </summary>
        public static void SqRootF(MultiF x, MultiF z)         //calculate square root of 'x' obtaining MultiF result 'z'
{
MultiF MTemp = new MultiF(1);
MTemp.V = null;
SqRootF(x,MTemp,0,z);
}

        /// <summary>
        /// Negative or zero x gives 0, with a message for a negative x. Above 14 target words it
        /// runs Newton steps s = s + (x/s - s)/2 at rising precision from a 7-word start, or from g
        /// when g has words and plG &gt; 5. Otherwise it takes an integer root and does one Newton
        /// step.
        /// </summary>
        public static void SqRootF(MultiF x, MultiF g, int plG, MultiF z)         //calculate square root of 'x' obtaining MultiF result 'z'
{
        MultiF MT1;
        int i,j,k,oldMC;
        int oldM = 0;
        long dl0;

        if (x.S)
	MultiID.MuWriteErr("Cannot take square root of negative number, continuing...");
        if (x.S || ZTestF(x))
        {
         ClearF(z);
         return;
        }
        // j is the target in words: the precision plus one, plus guards when not expanded, capped
        // at muNMax.
        j = Math.Min(z.M, Calc.fMC)+1;
        if (!expanded) j += fGuard;
        if (j > MultiID.muNMax) j = MultiID.muNMax;
        if (j > 14)
        {
        if (!Object.ReferenceEquals(x, z))
        {
         oldM = z.M;
         ReSizeF(1, z);
        }
        MT1 = new MultiF(1);
        MultiF s12 = new MultiF(j);
        MultiF s1 = new MultiF(j);
        k = 7; oldMC = Calc.fMC;
        if ((g.V == null) || (plG <= 5))
        {
            Calc.fMC = k + 2;
            // The recursive call runs with Calc.fMC = 9, so its j is at most 14 with the
            // constructor's fGuard of 4 and it takes the direct path.
            SqRootF(x, s12);
        }
        else
        {
         k = plG; 
         SetToF(g, s12);
        }
        while (k<= j)
        {
        // Doubles k, then sets it to the first value of j+1 halved (rounding up) that is at most
        // that double; for j = 40, k goes 11, 21, 41, so the last step works at full precision.
        k += k;
        if (k > j) k = j + 1;
        i = j + 1;
        while (i > k)
            i = (i + 1) / 2;
        k = i;
        Calc.fMC = k + 2;
        // x is cut to k + 2 words so the division does not use more digits than this step needs.
        if (x.N > (k + 2))
         {
         i = x.N - (k + 2);
         ReducePrecisionF(i, x, MT1);
         DivF(MT1, s12, s1);
         }
        else DivF(x, s12, s1);
        // s1 = (x/s - s)/2 is added to s12, the Newton update.
        RSubF(s12, s1);
        RDiv1F(2, s1);
        RAddF(s1, s12);
        }
        MT1.V = null;
        Calc.fMC = oldMC;
        ReSizeF(1, s1);
        if (!Object.ReferenceEquals(x, z)) ReSizeF(oldM, z);
        SetToF(s12, z);
        }
        else
        {
        // j is lowered when needed so that after ShiftL the exponent is even and halving it is
        // exact.
        if (((j - x.N) - x.C)%2 != 0) j--;
        if (!Object.ReferenceEquals(x, z))
        {
         oldM = z.M;
         ReSizeF(1, z);
        }
        // Rounding is off while x is copied so its digits are not changed before the integer root.
        i = fRound; fRound = 0;
        MultiF mT1 = new MultiF(j);
        SetToF(x, mT1);
        fRound = i;
        ShiftL(j - mT1.N, mT1);
        // Halving the even exponent matches the root's scale; C is kept in dl0 and put back after
        // the integer root.
        mT1.C /= 2;
        dl0 = mT1.C;
        MultiID.RSqRtSI(mT1);
        mT1.C = dl0;
        NormF(mT1);
        if (ZTestF(mT1))
        {
         if (!Object.ReferenceEquals(x, z)) ReSizeF(oldM, z);
         ClearF(z);
         return;
        }
        XPCalLst.NormNM(mT1);
        MultiF mT2 = new MultiF(j);
        oldMC = Calc.fMC; Calc.fMC = j;
        // One Newton step at precision j refines the integer-root start.
        DivF(x, mT1, mT2);
        RSubF(mT1, mT2);
        RDiv1F(2, mT2);
        RAddF(mT1, mT2);
        Calc.fMC = oldMC;
        ReSizeF(1, mT1);
        if (!Object.ReferenceEquals(x, z)) ReSizeF(oldM, z);
        SetToF(mT2, z);
        }
}

        public static void RSqRtF(MultiF z)	//calculate square root of 'z' obtaining MultiF result 'z'
{SqRootF(z, z);}

        /// <summary>
        /// Copies without rounding so the value cannot cross an integer, then zeroes the fraction
        /// words V[0..-C-1]; when every word is fractional (-C &gt;= N) the result is 0.
        /// </summary>
        public static void IntF(MultiF x, MultiF z)	//set MultiF 'z' to interger value of MultiF 'x' (round to zero)
{
        int i,j;
        int fr = fRound; fRound = 0;
        SetToF(x,z);
        if (z.C >= 0) {fRound = fr; return;}
        if (-z.C>=z.N) {fRound = fr; ClearF(z); return;}
        decimal dec = z.C;
        dec = -dec-1;
        if (dec > Int32.MaxValue) dec = Int32.MaxValue;
        if (dec < Int32.MinValue) dec = Int32.MinValue;
        j = (int) dec;
        for (i=0; i<=j; i++) z.V[i] = 0;
        NormF(z);
        fRound = fr;
}

        public static void RIntF(MultiF z)	//obtain integer part of 'z' leaving 'z' as result
{IntF(z,z);}

        /// <summary>
        /// Copies without rounding, then zeroes the integer words from index -C upward; with C
        /// &gt;= 0 nothing remains and the result is 0.
        /// </summary>
        public static void FracF(MultiF x, MultiF z)	//set MultiF 'z' to fractional value of MultiF 'x'
{
        int i,j;
        int fr = fRound; fRound = 0;
        SetToF(x,z);
        decimal dec = Math.Max(-Int32.MaxValue,z.C);
        dec = Math.Max(0,-dec);
        j = (int) dec;
        for (i=j; i< z.N; i++)
	z.V[i] = 0;
        NormF(z);
        fRound = fr;
        }

        public static void RFracF(MultiF z)	//obtain fractional part of 'z' leaving 'z' as result
{FracF(z,z);}

        /// <summary>
        /// A negative value with C &lt; 0 is truncated and then lowered by one.
        /// </summary>
        public static void FloorF(MultiF x, MultiF z)	//obtain the floor of 'x' leaving result in 'z'
{
         SetToF(x, z);
         if (z.C<0)
         {bool neg = z.S; RIntF(z);
         if (neg) RSubF(fOne, z);}
	 NormF(z);
}

        /// <summary>
        /// Removes the lowest word, rounding away from zero at half or more, except an exact half
        /// stays when V[1] is even; the unit added sits at the weight of V[1].
        /// </summary>
        public static void LopF(MultiF x, MultiF z)	//lop off least significant digit of MultiF 'x' rounding away from zero
{
        SetToF(x,z);
	if ((fRound>0) && (z.V[0]>=fRound))                // round away from zero
        {
        bool round = true;
        if ((z.V[0]==fRound) && (!((z.V[1]&1)==1)))
                round = false;
        if (round)
        {
         MultiF MTemp = new MultiF(2);
         MTemp.V[0]=0; MTemp.V[1]=1; MTemp.N=2; MTemp.S=z.S; MTemp.C=z.C;
         z.V[0]=0;
	 RAddF(MTemp,z);
         DoneF(MTemp);
         return;
        }
	}
	z.V[0] = 0; NormF(z);
}

        public static void RLopF(MultiF z)	//lop off least significant digit of MultiF 'z' rounding away from zero
{LopF(z, z);}

        /// <summary>
        /// Zero is a single word of 0; the test also clears the sign, so zero is never negative.
        /// </summary>
        public static bool ZTestF(MultiF z)	//test if MultiF 'z' is zero.
{
        if (z.N != 1 || z.V[0] != 0) return false;
        z.S = false; return true;
}

        /// <summary>
        /// Drops the ps lowest words of d into dL without rounding and adds ps to the exponent;
        /// when nothing remains dL is cleared.
        /// </summary>
        public static void ReducePrecisionF(int ps, MultiF d, MultiF dL)	//internal - used by Sqrt
{
        int i;
        i = d.N - ps;
        if (i <= 0)
        {
         ClearF(dL);
         return;
        }
        if (dL.M < i)
            ReSizeF(i, dL);
        for (int j = ps; j < d.N; j++)
            dL.V[j-ps] = d.V[j];
        dL.N = i;
        dL.C = d.C + ps;
}
}
}

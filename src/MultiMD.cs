/*
 * Arithmetic, conversion and output routines for MultiM values: a value with Rs 0 is handed
 * straight to the MultiFD scalar routines, and any other value holds a grid of MultiF elements in
 * E that is worked element by element. Most operations check shapes first, report a mismatch
 * through one of the Err methods and return without changing z. Routines that need extra working
 * precision save MultiFD.expanded, Calc.fMC and MultiID.mMax, call XPCalLst.Expand, and put the
 * three back before leaving. Quaternions are 4 x 1 columns with the scalar part in row 3, and
 * rotation matrices, quaternions and axis-angle columns convert through one another. Matrix
 * division goes through LU factoring with partial pivoting.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
    // global class MultiMD
    public partial class MultiMD
    {
        // globals

        public static MultiM mZero, mOne, mTwo, vZero;

        // constructor

        public MultiMD()
        {
            // Each construction of MultiMD replaces all four shared statics with new objects, so
            // code still holding the old ones keeps them. mZero is only constructed, while mOne
            // and mTwo are then set through SetTo1M, which empties any grid first.
            mZero = new MultiM(1);
            mOne = new MultiM(1); SetTo1M(1, mOne);
            mTwo = new MultiM(1); SetTo1M(2, mTwo);
            // vZero is built with the same three-argument form Matrix uses for nMaxI, rs and cs,
            // so it is a 1 x 1 grid rather than an Rs 0 value.
            vZero = new MultiM(1, 1, 1);
        }

        // matrix functions

        // EqualM
        public static bool EqualM(MultiM x, MultiM y)
        {
            // When both have Rs 0 the objects themselves are compared with CompFF, and a result of
            // 0 counts as equal. Otherwise both must match in Rs and Cs.
            if (x.Rs == 0 && y.Rs == 0)
                return MultiFD.CompFF(y, x) == 0;

            if (x.Rs != y.Rs || x.Cs != y.Cs)
            {
                // A shape mismatch is reported and also returns false, so the result alone doesn't
                // tell it apart from unequal values.
                ErrIncompatible(); return false;
            }

            // Stops at the first element pair whose CompFF is nonzero. Two grids with Rs above 0
            // and Cs 0 come out equal.
            for (int r = 0; r < x.Rs; r++)
                for (int c = 0; c < x.Cs; c++)
                    if (MultiFD.CompFF(x.E[r, c], y.E[r, c]) != 0)
                        return false;

            return true;
        }
        // Matrix
        public static void Matrix(int nMaxI, int rs, int cs, out MultiM z)
        {
            z = new MultiM(nMaxI, rs, cs);
        }

        // DoneM
        public static void DoneM(ref MultiM z)
        {
            // z is passed by ref, so the caller's variable now points at a default-constructed
            // MultiM. Other references to the old object still see the old one.
            z = new MultiM();
        }

        // ReSizeM
        public static void ReSizeM(int m,  ref MultiM z)
        {
            // Builds a new object from m and the old Rs and Cs only. No element values are passed
            // on, so the caller's variable gets a fresh grid of the same shape.
            z = new MultiM(m, z.Rs, z.Cs);
        }

        // ClearM
        public static void ClearM(ref MultiM z)
        {
            // Like ReSizeM but keeping z's own M, so only the contents go back to what the
            // constructor gives.
            z = new MultiM(z.M, z.Rs, z.Cs);
        }

        // ChSM
        public static void ChSM(MultiM z)
        {
            // The object itself is negated first, then every element, so this works for Rs 0
            // values and grids alike. RSubM and SubM call it twice on an operand, once to negate
            // it and once to restore it.
            MultiFD.ChSF(z);

            for (int r = 0; r < z.Rs; r++)
                for (int c = 0; c < z.Cs; c++)
                    MultiFD.ChSF(z.E[r, c]);
        }

        // SetToM
        public static void SetToM(MultiM x, MultiM z)
        {
            // Copying needs z to already have x's shape, because nothing is resized here. On a
            // mismatch the error is reported and z is left as it was.
            int rs = x.Rs, cs = x.Cs;

            if (rs != z.Rs || cs != z.Cs)
            {
                ErrIncompatible(); return;
            }

            // The top-level value is copied as well as each element, in the same order as ChSM and
            // NormM.
            MultiFD.SetToF(x, z);

            for (int r = 0; r < rs; r++)
                for (int c = 0; c < cs; c++)
                    MultiFD.SetToF(x.E[r, c], z.E[r, c]);
        }

        // SetToSIM
        public static void SetToSIM(MultiSI x, MultiM z)
        {
            if (z.Rs > 0)
            {
                // A grid in z is dropped to an empty 0 x 0 array with Rs and Cs 0 before the
                // scalar is stored, so z ends up as an Rs 0 value whatever its shape was. SetToFM,
                // SetTo1M, SetToExM, SetToDbM and SetToDeM follow the same order.
                z.E = new MultiF[0, 0]; z.Rs = z.Cs = 0;
            }

            MultiFD.SetToSIF(x, z);
        }

        // SetToMS
        public static void SetToMS(MultiM x, MultiM z)
        {
            // Same shape rule as SetToM, but the top value and each element go through SetToFS
            // instead of SetToF.
            int rs = x.Rs, cs = x.Cs;

            if (rs != z.Rs || cs != z.Cs)
            {
                ErrIncompatible(); return;
            }

            MultiFD.SetToFS(x, z);

            for (int r = 0; r < rs; r++)
                for (int c = 0; c < cs; c++)
                    MultiFD.SetToFS(x.E[r, c], z.E[r, c]);
        }

        // SetToFM
        public static void SetToFM(MultiF x, MultiM z)
        {
            if (z.Rs > 0)
            {
                z.E = new MultiF[0, 0]; z.Rs = z.Cs = 0;
            }

            MultiFD.SetToF(x, z);
        }

        // NormM
        public static void NormM(MultiM z)
        {
            // Normalizes the top-level value and then each element, one at a time.
            MultiFD.NormF(z);

            for (int r = 0; r < z.Rs; r++)
                for (int c = 0; c < z.Cs; c++)
                    MultiFD.NormF(z.E[r, c]);
        }

        // RAddM
        public static void RAddM(MultiM x, MultiM z)
        {
            // z is both an input and the output. AddM makes each sum before storing it, so this
            // aliasing is allowed.
            AddM(z, x, z);
        }

        // RSubM
        public static void RSubM(MultiM x, MultiM z)
        {
            // When x and z are the same object the difference is zero, so z is overwritten with a
            // zero grid of its own M, Rs and Cs. Without this guard the three steps below would
            // all act on z and leave 2z.
            if (object.ReferenceEquals(x, z))
            {
                SetToM(new MultiM(z.M, z.Rs, z.Cs), z);
                return;
            }

            // z - x is formed as z + (-x). x is negated in place, added, and negated back, so it
            // ends with its original value. Example: z = 7, x = 3: x becomes -3, z becomes 4, then
            // x is 3 again.
            ChSM(x); RAddM(x, z); ChSM(x);
        }

        // SubM
        public static void SubM(MultiM x, MultiM y, MultiM z)
        {
            // x - x is zero whatever the values, so z gets a fresh zero grid of its own M, Rs and
            // Cs.
            if (object.ReferenceEquals(x, y))
            {
                SetToM(new MultiM(z.M, z.Rs, z.Cs), z);
                return;
            }

            // With x as z, z = z - y is exactly RSubM(y, z).
            if (object.ReferenceEquals(x, z))
            {
                RSubM(y, z);
                return;
            }

            // With y as z, RSubM(x, z) gives z - x, and the ChSM after it turns that into x - z.
            // Example: x = 5, y = z = 3: RSubM leaves -2, and ChSM makes it 2.
            if (object.ReferenceEquals(y, z))
            {
                RSubM(x, z); ChSM(z); return;
            }

            // In the general case y is negated, added to x into z, and negated back, so the
            // caller's y is unchanged. This path relies on no two of the three being the same
            // object, which the checks above ensure.
            ChSM(y);
            AddM(x, y, z);
            ChSM(y);
        }

        // aDigit
        public static bool aDigit(string st, string maxD)
        {
            char ch;

            // Only the first character is checked, after upper-casing, so st must hold at least
            // one character and maxD's first character sets the highest digit allowed.
            ch = char.ToUpper(st[0]);

            // Accepts characters from '0' up to maxD[0], leaving out those between '9' and 'A'.
            // With maxD "F", '7' and 'c' pass while 'G' and ':' fail; with maxD "7", '8' fails.
            return ch >= '0' && ch <= maxD[0] && (ch <= '9' || ch >= 'A');
        }

        // SetTo1
        public static void SetTo1M(int d1, MultiM z)
        {
            // Same order as SetToSIM: any grid is dropped, then the integer is stored as an Rs 0
            // value. The constructor uses this to set mOne and mTwo.
            if (z.Rs > 0)
            {
                z.E = new MultiF[0, 0]; z.Rs = z.Cs = 0;
            }

            MultiFD.SetTo1F(d1, z);
        }

        // SetToExM
        public static void SetToExM(long ext, MultiM z)
        {
            if (z.Rs > 0)
            {
                z.E = new MultiF[0, 0]; z.Rs = z.Cs = 0;
            }

            MultiFD.SetToExF(ext, z);
        }

        // SetToDbM
        public static void SetToDbM(double db, MultiM z)
        {
            if (z.Rs > 0)
            {
                z.E = new MultiF[0, 0]; z.Rs = z.Cs = 0;
            }

            MultiFD.SetToDbF(db, z);
        }

        // SetToDeM
        public static void SetToDeM(decimal de, MultiM z)
        {
            if (z.Rs > 0)
            {
                z.E = new MultiF[0, 0]; z.Rs = z.Cs = 0;
            }

            MultiFD.SetToDeF(de, z);
        }

        // Get1M
        public static void Get1M(out int d1, MultiM z)
        {
            // d1 is assigned before the shape check because an out parameter must be set on every
            // path. When z has a grid, the caller gets 0 along with the error.
            d1 = 0;
            if (z.Rs != 0)
            {
                ErrIncompatible(); return;
            }

            MultiFD.Get1F(out d1, z);
        }

        // GetDeM
        public static void GetDeM(out decimal ext, MultiM z)
        {
            // Same pattern as Get1M: ext stays 0 when z has a grid, and the conversion is left to
            // MultiFD.
            ext = 0;
            if (z.Rs != 0)
            {
                ErrIncompatible(); return;
            }

            MultiFD.GetDeF(out ext, z);
        }

        // GetDbM
        public static void GetDbM(out double db, MultiM z)
        {
            db = 0;
            if (z.Rs != 0)
            {
                ErrIncompatible(); return;
            }

            MultiFD.GetDbF(out db, z);
        }

        // GetDbA
        public static void GetDbA(out double db, MultiM z)
        {
            db = 0;
            if (z.Rs != 0)
            {
                ErrIncompatible(); return;
            }

            MultiFD.GetDbA(out db, z);
        }

        // GetDbInM
        public static void GetDbInM(out double db, double low, double high, MultiM z)
        {
            db = 0;
            if (z.Rs != 0)
            {
                ErrIncompatible(); return;
            }

            // low and high are passed through unchanged; only the Rs 0 check happens here.
            MultiFD.GetDbInF(out db, low, high, z);
        }

        // RAdd1
        public static void RAdd1M(int d1, MultiM z)
        {
            // An integer can be added in place only to an Rs 0 value. A grid is reported, not
            // added to element by element.
            if (z.Rs != 0)
            {
                ErrIncompatible(); return;
            }

            MultiFD.RAdd1F(d1, z);
        }

        // RSub1
        public static void RSub1M(int d1, MultiM z)
        {
            if (z.Rs != 0)
            {
                ErrIncompatible(); return;
            }

            MultiFD.RSub1F(d1, z);
        }

        // Add1
        public static void Add1M(MultiM x, int d1, MultiM z)
        {
            // Both x and z must be Rs 0 values; otherwise nothing is added.
            if (x.Rs != 0 || z.Rs != 0)
            {
                ErrIncompatible(); return;
            }

            MultiFD.Add1F(x, d1, z);
        }

        // WriteFixedL
        public static void WriteFixedL(RichTextBox outB, StreamWriter outF,
         MultiM x, ref int tot, int width)
        {
            int r, c;
            int rs, cs;
            bool save;

            // Rs 0 values are written by MultiFD's writer alone, without braces.
            if (x.Rs == 0)
            {
                MultiFD.WriteFixedL(outB, outF, x, ref tot, width);
                return;
            }

            // writeBool is cleared while the elements are written and set back at the end. This
            // also happens after an abort, because the loops only break.
            save = MultiID.writeBool;
            MultiID.writeBool = false;

            // Layout: within a row elements are separated by ",+" ending a line, a row ends with
            // ";+" and then a line holding "+", and the last element gets "}". A 2 x 2 grid reads
            // {a,+ b;+ + c,+ d}, with line breaks after each separator.
            MultiID.WriteT(outB, outF, "{", ref tot, width);

            rs = x.Rs; cs = x.Cs;

            for (r = 0; r < rs; r++)
            {
                for (c = 0; c < cs; c++)
                {
                    // MuInterrupt is polled before each element. Once muAbort is set both loops
                    // stop and no closing brace is written.
                    MultiID.MuInterrupt();
                    if (MultiID.muAbort)
                        break;

                    MultiFD.WriteFixedL(outB, outF, x.E[r, c], ref tot, width);

                    // With diagOn and listOn, each element is followed by its N, its M and the
                    // upper bound of its V, written through the two-argument WriteT.
                    if (MultiID.diagOn && Calc.listOn)
                        MultiID.WriteT(" N=" + x.E[r, c].N + " M=" + x.E[r, c].M +
                            " U=" + x.E[r, c].V.GetUpperBound(0), ref tot);

                    if (r == rs - 1 && c == cs - 1)
                        MultiID.WriteT(outB, outF, "}", ref tot, width);
                    else
                        if (c == cs - 1)
                    {
                        MultiID.WriteTLn(outB, outF, ";+", ref tot, width);
                        MultiID.WriteTLn(outB, outF, "+", ref tot, width);
                    }
                    else
                        MultiID.WriteTLn(outB, outF, ",+", ref tot, width);
                }

                if (MultiID.muAbort)
                    break;
            }

            MultiID.writeBool = save;
        }

        // WriteFixed
        public static void WriteFixed(RichTextBox outB, StreamWriter outF,
         MultiM z, ref int tot, int width)
        {
            int j;
            int i, k;
            string st;
            int did;

            did = 0;

            // A '-' is written first when z.S is set.
            if (z.S)
                MultiID.WriteT(outB, outF, "-", ref tot, width);

            // When N + C is above 0, the integer part is written from the top V words; otherwise a
            // single "0" stands before the point.
            if (z.N + z.C > 0)
            {
                // baseM is added to each word before ToString, and the first character of each
                // resulting string is never written. The chunks written come from characters 2
                // through muDMax + 1.
                i = MultiID.baseM + z.V[z.N - 1];
                st = i.ToString();

                j = 1;

                // Skips '0' characters from the second character on. It stops at the first other
                // character or at position muDMax + 1, so the top word loses its leading zeros but
                // keeps at least one digit.
                do
                    j++;
                while ((st[j - 1] == '0') &&
                    (j != MultiID.muDMax + 1));

                // did counts digits so that did % muDpG lines the separators up with the point.
                // Example: muDMax 4, muDpG 3, two words, and the top word has two leading zeros: j
                // ends at 4, did = 4 - 2 - 4 - 4 = -6, which becomes 0 below. The six digits then
                // print as "abc,def".
                did = j - 2 - MultiID.muDMax;

                if (z.N + z.C > 1)
                    did = did - MultiID.muDMax;

                // A negative did can stay negative after %, and adding muDpG brings it into 0 to
                // muDpG - 1. With muDpG 0, did is left as computed and no separators are written.
                if (MultiID.muDpG > 0)
                    did = did % MultiID.muDpG;

                if (did < 0)
                    did += MultiID.muDpG;

                // k keeps the starting count, so Write1M never puts a separator before the first
                // digit of the run.
                k = did;
                i = MultiID.muDMax + 1;
                j--;

                // j is stepped back one because Write1M increments before reading, so the first
                // character written is the first kept digit.
                Write1M(st, ref j, i, ref did, k, outB, outF, ref tot, width);

                if (z.N + z.C > 1)
                {
                    // The second word is V[N-2] when N is above 1; otherwise the string of baseM
                    // alone is used, and its characters after the first are written.
                    if (z.N > 1)
                    {
                        i = MultiID.baseM + z.V[z.N - 2];
                        st = i.ToString();
                    }
                    else
                        st = MultiID.baseM.ToString();

                    i = MultiID.muDMax + 1;
                    j = 1;

                    Write1M(st, ref j, i, ref did, k, outB, outF, ref tot, width);
                }
            }
            else
                MultiID.WriteT(outB, outF, "0", ref tot, width);

            MultiID.WriteT(outB, outF, ".", ref tot, width);

            // k is reset to the current count, so no separator appears right after the point,
            // while the grouping count carries on from did.
            k = did;

            // When -C is 2, V[1] is written in full as the first fractional word.
            if (-z.C == 2)
            {
                i = MultiID.baseM + z.V[1];
                st = i.ToString();
                i = MultiID.muDMax + 1;
                j = 1;

                Write1M(st, ref j, i, ref did, k, outB, outF, ref tot, width);
            }

            // V[0] is the last fractional word. Its trailing '0' characters are trimmed by
            // stepping j back from muDMax + 1, and only the rest is written. When -C is not above
            // 0, a single "0" follows the point.
            if (-z.C > 0)
            {
                st = (MultiID.baseM + z.V[0]).ToString();

                j = MultiID.muDMax + 2;

                do
                    j--;
                while (st[j - 1] == '0');

                i = j;
                j = 1;

                Write1M(st, ref j, i, ref did, k, outB, outF, ref tot, width);
            }
            else
                MultiID.WriteT(outB, outF, "0", ref tot, width);
        }

        /// <summary>
        /// Writes characters j+1 through k of st (counting from 1) one at a time, advancing j and
        /// did. A comma goes first when did differs from didZ and did % muDpG is 0. Example: muDpG
        /// 3, did and didZ 1, characters abcde: the comma lands before c, giving "ab,cde".
        /// </summary>
        private static void Write1M(string st, ref int j, int k, ref int did, int didZ,
         RichTextBox outB, StreamWriter outF, ref int tot, int width)
        {
            while (j < k)
            {
                j = j + 1;

                if (did != didZ && MultiID.muDpG > 0 && did % MultiID.muDpG == 0)
                    MultiID.WriteT(outB, outF, ",", ref tot, width);

                MultiID.WriteT(outB, outF, st.Substring(j - 1, 1), ref tot, width);

                did++;
            }
        }

        // WriteM
        public static void WriteM(MultiM z, ref int tot)
        {
            // Writes to MultiID.outS with no file and width 0.
            WriteM(MultiID.outS, null, z, ref tot, 0);
        }

        // WriteM
        public static void WriteM(RichTextBox outB, StreamWriter outF,
         MultiM x, ref int tot, int width)
        {
            int r, c;
            int rs, cs;
            bool save;

            if (x.Rs == 0)
            {
                MultiFD.WriteF(outB, outF, x, ref tot, width);
                return;
            }

            // Same layout, writeBool handling and abort handling as WriteFixedL, but each element
            // goes through MultiFD.WriteF.
            save = MultiID.writeBool;
            MultiID.writeBool = false;

            MultiID.WriteT(outB, outF, "{", ref tot, width);

            rs = x.Rs; cs = x.Cs;

            for (r = 0; r < rs; r++)
            {
                for (c = 0; c < cs; c++)
                {
                    MultiID.MuInterrupt();
                    if (MultiID.muAbort)
                        break;

                    MultiFD.WriteF(outB, outF, x.E[r, c], ref tot, width);

                    if (MultiID.diagOn && Calc.listOn)
                        MultiID.WriteT(" N=" + x.E[r, c].N + " M=" + x.E[r, c].M +
                            " U=" + x.E[r, c].V.GetUpperBound(0), ref tot);

                    if (r == rs - 1 && c == cs - 1)
                        MultiID.WriteT(outB, outF, "}", ref tot, width);
                    else
                        if (c == cs - 1)
                        {
                            MultiID.WriteTLn(outB, outF, ";+", ref tot, width);
                            MultiID.WriteTLn(outB, outF, "+", ref tot, width);
                        }
                        else
                            MultiID.WriteTLn(outB, outF, ",+", ref tot, width);
                }

                if (MultiID.muAbort)
                    break;
            }

            MultiID.writeBool = save;
        }

        // WriteMLn
        public static void WriteMLn(RichTextBox outB, StreamWriter outF,
         MultiM z, ref int tot)
        {
            // tot is reset to 0 after the newline, so the caller's running count starts over on
            // the new line.
            WriteM(outB, outF, z, ref tot, 0);
            MultiID.Write(outB, outF, "\n");
            tot = 0;
        }

        // WriteMLn
        public static void WriteMLn(MultiM z, ref int tot)
        {
            WriteMLn(MultiID.outS, null, z, ref tot);
        }

        // WriteMLn
        public static void WriteMLn(MultiM z)
        {
            // A local tot is used because this caller has no count to carry on.
            int tot = 0;
            WriteMLn(MultiID.outS, null, z, ref tot);
        }

        // RMul1M
        public static void RMul1M(int d1, MultiM z)
        {
            // An Rs 0 value is multiplied directly. For a grid only the elements are scaled; the
            // top-level value is left alone.
            if (z.Rs == 0)
            {
                MultiFD.RMul1F(d1, z);
                return;
            }

            for (int i = 0; i < z.Rs; i++)
                for (int j = 0; j < z.Cs; j++)
                    MultiFD.RMul1F(d1, z.E[i, j]);
        }

        // Mul1M
        public static void Mul1M(MultiM x, int d1, MultiM z)
        {
            // z takes x's values first, which needs z already shaped like x, and is then scaled in
            // place.
            SetToM(x, z);
            RMul1M(d1, z);
        }

        // DiagonalM
        public static void DiagonalM(MultiM x, MultiM z)
        {
            // Diagonal builds a new grid, and the &= operator stores it into z.
            z &= Diagonal(x);
        }

        // RMulM
        public static void RMulM(MultiM x, MultiM z)
        {
            // MulM builds the product in a separate array before replacing z's elements, so z may
            // be both factor and result here and in SqM and RSqM.
            MulM(z, x, z);
        }

        // SqM
        public static void SqM(MultiM x, MultiM z)
        {
            MulM(x, x, z);
        }

        // RSqM
        public static void RSqM(MultiM z)
        {
            MulM(z, z, z);
        }

        // RDivMF
        public static void RDivMF(MultiF x, MultiM z)
        {
            // z is both the numerator and the result.
            DivMF(z, x, z);
        }

        // RDiv1M
        public static void RDiv1M(int d1, MultiM z)
        {
            // The divisor is a new MultiF of 2 set to d1, and the general matrix-by-MultiF
            // division then runs.
            MultiF x = new MultiF(2);
            MultiFD.SetTo1F(d1, x);
            RDivMF(x, z);
        }

        // Div1M
        public static void Div1M(MultiM u, int d1, MultiM z)
        {
            // Like Mul1M: z must already have u's shape, and then it is divided in place.
            SetToM(u, z);
            RDiv1M(d1, z);
        }

        // DivM
        public static void DivM(MultiM u, MultiM d, MultiM z)
        {
            bool expSave;
            int fSave, mSave;
            MultiM iv;

            // Two Rs 0 values divide directly in MultiFD.
            if (u.Rs == 0 && d.Rs == 0)
            {
                MultiFD.DivF(u, d, z);
                return;
            }

            // d must be square. An Rs 0 d has Rs and Cs both 0, so it passes.
            if (d.Rs != d.Cs)
            {
                ErrNotSquare(); return;
            }

            // When both are grids, u must also be square and the same size as d, giving an n x n
            // result. An Rs 0 u skips this check, and MulM then scales the inverse by it.
            if (u.Rs > 0 && d.Rs > 0)
                if (u.Rs != u.Cs || u.Rs != d.Rs)
                {
                    ErrIncompatible(); return;
                }

            // For an Rs 0 divisor, u is multiplied by 1/d, and MulM applies that to each element
            // when u is a grid.
            if (d.Rs == 0)
            {
                iv = new MultiM(Calc.fMC);
                iv &= MultiFD.fOne / (MultiF)d;
                MulM(u, iv, z);
                return;
            }

            // The inverse and product are made after Expand with the three settings saved. They
            // are put back before NormM, the last step.
            expSave = MultiFD.expanded;
            fSave = Calc.fMC;
            mSave = MultiID.mMax;
            XPCalLst.Expand();
            // iv is sized at the fMC in force after Expand.
            iv = new MultiM(Calc.fMC, d.Rs, d.Cs);
            InvM(d, iv);
            MulM(u, iv, z);
            MultiFD.expanded = expSave;
            Calc.fMC = fSave;
            MultiID.mMax = mSave;
            NormM(z);
        }

        // DivMF
        public static void DivMF(MultiM u, MultiF d, MultiM z)
        {
            bool expSave;
            int fSave, mSave;

            expSave = MultiFD.expanded;
            fSave = Calc.fMC;
            mSave = MultiID.mMax;
            XPCalLst.Expand();
            // The quotient goes through casts to MultiF and the &= operator. As in DivM, the saved
            // settings are restored before NormM.
            z &= (MultiF)u / d;
            MultiFD.expanded = expSave;
            Calc.fMC = fSave;
            MultiID.mMax = mSave;
            NormM(z);
        }

        // RDivM
        public static void RDivM(MultiM d, MultiM z)
        {
            DivM(z, d, z);
        }

        // SqRootM
        public static void SqRootM(MultiM x, MultiM z)
        {
            // x and z go straight to MultiFD with no per-element loop. IntM, FracM and FloorM
            // below do the same.
            MultiFD.SqRootF(x, z);
        }

        // RSqRtM
        public static void RSqRtM(MultiM z)
        {
            SqRootM(z, z);
        }

        // IntM
        public static void IntM(MultiM x, MultiM z)
        {
            MultiFD.IntF(x, z);
        }

        // RIntM
        public static void RIntM(MultiM z)
        {
            IntM(z, z);
        }

        // FracM
        public static void FracM(MultiM x, MultiM z)
        {
            MultiFD.FracF(x, z);
        }

        // RFracM
        public static void RFracM (MultiM z)
        {
            FracM(z, z);
        }

        // FloorM
        public static void FloorM(MultiM x, MultiM z)
        {
            MultiFD.FloorF(x, z);
        }

        // LopM
        public static void LopM(MultiM x, MultiM z)
        {
            long min;

            if (x.Rs == 0)
            {
                MultiFD.LopF(x, z); return;
            }

            // min takes the smallest C among elements not equal to fZero. If every element equals
            // fZero, min stays Int64.MaxValue.
            min = Int64.MaxValue;

            for (int r = 0; r < x.Rs; r++)
                for (int c = 0; c < x.Cs; c++)
                    if (x.E[r, c].C < min && x.E[r, c] != MultiFD.fZero)
                        min = x.E[r, c].C;

            // Any element whose C equals min goes through LopF, and the rest are copied. z must
            // already have x's shape, because its elements are indexed directly. Example: C values
            // -3 and -5 give min -5, so only the -5 element is lopped.
            for (int r = 0; r < x.Rs; r++)
                for (int c = 0; c < x.Cs; c++)
                    if (x.E[r, c].C == min)
                        MultiFD.LopF(x.E[r, c], z.E[r, c]);
                    else
                        MultiFD.SetToF(x.E[r, c], z.E[r, c]);
        }

        // RLopM
        public static void RLopM(MultiM z)
        {
            LopM(z, z);
        }

        // ZTestM
        public static bool ZTestM(MultiM z)
        {
            // True only when every element passes ZTestF; the first failing element ends the
            // search.
            if (z.Rs == 0)
                return MultiFD.ZTestF(z);

            for (int r = 0; r < z.Rs; r++)
                for (int c = 0; c < z.Cs; c++)
                    if (!MultiFD.ZTestF(z.E[r, c]))
                        return false;

            return true;
        }

        // ReducePrecisionM
        public static void ReducePrecisionM(int ps, MultiM d, MultiM dL)
        {
            // Passed straight to MultiFD, with no per-element loop.
            MultiFD.ReducePrecisionF(ps, d, dL);
        }

        // MulQ
        public static void MulQ(MultiM x, MultiM y, MultiM z)
        {
            bool expSave;
            int fSave, mSave;
            MultiM t;

            // Both factors must be 4 x 1. The formulas below are the quaternion product with rows
            // 0 to 2 as the vector part and row 3 as the scalar part.
            if (x.Rs != 4 || x.Cs != 1 || y.Rs != 4 || y.Cs != 1)
            {
                ErrNotQuat();
                return;
            }

            expSave = MultiFD.expanded;
            fSave = Calc.fMC;
            mSave = MultiID.mMax;
            XPCalLst.Expand();
            // The product goes into t first and is copied to z afterwards, so z may be x or y, as
            // RotateQ's MulQ(b, a, b) needs.
            t = new MultiM(Calc.fMC, 4, 1);
            // Example: when x has 1 in row 3 and 0 elsewhere, each row reduces to x3 times the
            // matching y row, so y comes back unchanged.
            t.E[0, 0] &= x.E[0, 0] * y.E[3, 0] + x.E[1, 0] * y.E[2, 0] - x.E[2, 0] * y.E[1, 0] +
                x.E[3, 0] * y.E[0, 0];
            t.E[1, 0] &= -x.E[0, 0] * y.E[2, 0] + x.E[1, 0] * y.E[3, 0] + x.E[2, 0] * y.E[0, 0] +
                x.E[3, 0] * y.E[1, 0];
            t.E[2, 0] &= x.E[0, 0] * y.E[1, 0] - x.E[1, 0] * y.E[0, 0] + x.E[2, 0] * y.E[3, 0] +
                x.E[3, 0] * y.E[2, 0];
            t.E[3, 0] &= -x.E[0, 0] * y.E[0, 0] - x.E[1, 0] * y.E[1, 0] - x.E[2, 0] * y.E[2, 0] +
                x.E[3, 0] * y.E[3, 0];
            // z's shape is checked only here, by SetToM, after the product is made.
            SetToM(t, z);
            MultiFD.expanded = expSave;
            Calc.fMC = fSave;
            MultiID.mMax = mSave;
        }

        // AugQ
        public static void AugQ(MultiM x, MultiM z)
        {
            // Stores a 3 x 1 vector as a quaternion with 0 in row 3, which is the form RotateQ
            // rotates.
            if (x.Rs != 3 || x.Cs != 1 || z.Rs != 4 || z.Cs != 1)
            {
                ErrIncompatible();
                return;
            }

            z.E[0, 0] &= x.E[0, 0];
            z.E[1, 0] &= x.E[1, 0];
            z.E[2, 0] &= x.E[2, 0];
            z.E[3, 0] &= MultiFD.fZero;
        }

        // VPartQ
        public static void VPartQ(MultiM x, MultiM z)
        {
            // Keeps rows 0 to 2 and drops row 3.
            if (x.Rs != 4 || x.Cs != 1 || z.Rs != 3 || z.Cs != 1)
            {
                ErrIncompatible();
                return;
            }

            z.E[0, 0] &= x.E[0, 0];
            z.E[1, 0] &= x.E[1, 0];
            z.E[2, 0] &= x.E[2, 0];
        }

        // PrinQ
        public static void PrinQ(MultiM x, MultiM z)
        {
            int i;

            if (x.Rs != 4 || x.Cs != 1 || z.Rs != 4 || z.Cs != 1)
            {
                ErrNotQuat();
                return;
            }

            // Finds the highest-numbered row whose element is not equal to fZero. The loop stops
            // at row 0 when rows 3 to 1 are all zero.
            for (i = 3; i > 0 && x.E[i, 0] == MultiFD.fZero; i--)
            { }

            // If that element's S is set, the whole column is negated through EqQ; otherwise it is
            // copied.
            if (x.E[i, 0].S)
                EqQ(x, z);
            else
                z &= x;
        }

        // MToQ
        public static void MToQ(MultiM x, MultiM z)
        {
            bool expSave;
            int fSave, mSave;
            MultiF a, b, c, d;
            int iMax;

            // Takes a 3 x 3 matrix into a 4 x 1 column.
            if (x.Rs != 3 || x.Cs != 3 || z.Rs != 4 || z.Cs != 1)
            {
                ErrIncompatible(); return;
            }

            expSave = MultiFD.expanded;
            fSave = Calc.fMC;
            mSave = MultiID.mMax;
            XPCalLst.Expand();
            a = new MultiF(Calc.fMC);
            b = new MultiF(Calc.fMC);
            c = new MultiF(Calc.fMC);
            d = new MultiF(Calc.fMC);
            a &= MultiFD.fOne + x.E[0, 0] - x.E[1, 1] - x.E[2, 2];
            b &= MultiFD.fOne - x.E[0, 0] + x.E[1, 1] - x.E[2, 2];
            c &= MultiFD.fOne - x.E[0, 0] - x.E[1, 1] + x.E[2, 2];
            d &= MultiFD.fOne + x.E[0, 0] + x.E[1, 1] + x.E[2, 2];

            // If any sum has S set, the matrix is reported as not a rotation. The three saved
            // settings are restored before this early return as well, which every exit after
            // Expand must do.
            if (a.S || b.S || c.S || d.S)
            {
                ErrNotRotationM();
                MultiFD.expanded = expSave;
                Calc.fMC = fSave;
                MultiID.mMax = mSave;
                return;
            }

            // Pick the largest of the four sums, each of which is four times the square of one
            // component, and divide by it below. This keeps the divisor away from zero; for the
            // identity matrix d is 4 and a, b, c are 0, so iMax becomes 3.
            iMax = 0;
            if (a < b)
            {
                iMax = 1; a &= b;
            }

            if (a < c )
            {
                iMax = 2; a &= c;
            }

            if (a < d)
            {
                iMax = 3; a &= d;
            }

            // a becomes the square root of the largest sum, which is twice that component. b = a/2
            // is the component itself, and c = 2a is the divisor for the off-diagonal sums and
            // differences, each of which is four times a product of two components.
            MultiFD.SqRootF(a, a);
            b &= a / MultiFD.fTwo;
            c &= a * MultiFD.fTwo;

            if (iMax == 0)
            {
                z.E[0, 0] &= b;
                z.E[1, 0] &= (x.E[0, 1] + x.E[1, 0]) / c;
                z.E[2, 0] &= (x.E[2, 0] + x.E[0, 2]) / c;
                z.E[3, 0] &= (x.E[1, 2] - x.E[2, 1]) / c;
            }

            if (iMax == 1)
            {
                z.E[0, 0] &= (x.E[0, 1] + x.E[1, 0]) / c;
                z.E[1, 0] &= b;
                z.E[2, 0] &= (x.E[1, 2] + x.E[2, 1]) / c;
                z.E[3, 0] &= (x.E[2, 0] - x.E[0, 2]) / c;
            }

            if (iMax == 2)
            {
                z.E[0, 0] &= (x.E[2, 0] + x.E[0, 2]) / c;
                z.E[1, 0] &= (x.E[1, 2] + x.E[2, 1]) / c;
                z.E[2, 0] &= b;
                z.E[3, 0] &= (x.E[0, 1] - x.E[1, 0]) / c;
            }

            // Example: the identity gives a = 2, b = 1, c = 4, and z = (0, 0, 0, 1), since every
            // difference is 0.
            if (iMax == 3)
            {
                z.E[0, 0] &= (x.E[1, 2] - x.E[2, 1]) / c;
                z.E[1, 0] &= (x.E[2, 0] - x.E[0, 2]) / c;
                z.E[2, 0] &= (x.E[0, 1] - x.E[1, 0]) / c;
                z.E[3, 0] &= b;
            }

            // The four branches can return q or -q depending on iMax, so fold the result to one
            // sign.
            PrinQ(z, z);
            MultiFD.expanded = expSave;
            Calc.fMC = fSave;
            MultiID.mMax = mSave;
        }

        // QToM
        public static void QToM(MultiM x, MultiM z)
        {
            bool expSave;
            int fSave, mSave;

            if (x.Rs != 4 || x.Cs != 1 || z.Rs != 3 || z.Cs != 3)
            {
                ErrIncompatible(); return;
            }

            expSave = MultiFD.expanded;
            fSave = Calc.fMC;
            mSave = MultiID.mMax;
            XPCalLst.Expand();

            // Each entry is a quadratic in the four rows, with row 3 as the scalar part. MToQ's
            // sums read these entries back into the components. Scaling the column by s scales
            // every entry by s², so only a unit column gives a rotation matrix. Example: (0, 0, 0,
            // 1) gives the identity.
            z.E[0, 0] &= x.E[0, 0] * x.E[0, 0] - x.E[1, 0] * x.E[1, 0] - x.E[2, 0] * x.E[2, 0] +
                x.E[3, 0] * x.E[3, 0];
            z.E[1, 1] &= -x.E[0, 0] * x.E[0, 0] + x.E[1, 0] * x.E[1, 0] - x.E[2, 0] * x.E[2, 0] +
                x.E[3, 0] * x.E[3, 0];
            z.E[2, 2] &= -x.E[0, 0] * x.E[0, 0] - x.E[1, 0] * x.E[1, 0] + x.E[2, 0] * x.E[2, 0] +
                x.E[3, 0] * x.E[3, 0];
            z.E[0, 1] &= (x.E[0, 0] * x.E[1, 0] + x.E[2, 0] * x.E[3, 0]) * MultiFD.fTwo;
            z.E[0, 2] &= (x.E[0, 0] * x.E[2, 0] - x.E[1, 0] * x.E[3, 0]) * MultiFD.fTwo;
            z.E[1, 0] &= (x.E[0, 0] * x.E[1, 0] - x.E[2, 0] * x.E[3, 0]) * MultiFD.fTwo;
            z.E[1, 2] &= (x.E[1, 0] * x.E[2, 0] + x.E[0, 0] * x.E[3, 0]) * MultiFD.fTwo;
            z.E[2, 0] &= (x.E[0, 0] * x.E[2, 0] + x.E[1, 0] * x.E[3, 0]) * MultiFD.fTwo;
            z.E[2, 1] &= (x.E[1, 0] * x.E[2, 0] - x.E[0, 0] * x.E[3, 0]) * MultiFD.fTwo;

            MultiFD.expanded = expSave;
            Calc.fMC = fSave;
            MultiID.mMax = mSave;
        }

        // QToR
        public static void QToR(MultiM x, MultiM z)
        {
            bool expSave;
            int fSave, mSave;
            MultiF r;
            MultiM y;
            int tI, piPtr;

            if (x.Rs != 4 || x.Cs != 1 || z.Rs != 4 || z.Cs != 1)
            {
                ErrIncompatible(); return;
            }

            expSave = MultiFD.expanded;
            fSave = Calc.fMC;
            mSave = MultiID.mMax;
            XPCalLst.Expand();
            r = new MultiF(Calc.fMC);
            y = new MultiM(Calc.fMC);
            // r is the length of rows 0 to 2: the sum of squares here, and its square root on the
            // next line.
            r &= x.E[0, 0] * x.E[0, 0] + x.E[1, 0] * x.E[1, 0] + x.E[2, 0] * x.E[2, 0];
            MultiFD.RSqRtF(r);

            // For a unit column the length of rows 0 to 2 can't exceed 1 except through rounding.
            // It is clamped so that ASinN gets a value no larger than 1.
            if (r > MultiFD.fOne)
                r &= MultiFD.fOne;

            // InitNAdd gives the index tI into Common.nList where the angle is held, and
            // LDelete(tI) is called after its last read.
            Common.InitNAdd(1, "QToR-tI", out tI);
            XPCalLst.ASinN(r, tI);

            // When row 3's S is set, the half angle becomes 180 in degree mode, or the pi entry
            // from GetPiPtr, plus the negated arcsine. Example in degrees: r = 0.7071 gives 45, so
            // the rotation is 90 with S clear and 270 with S set.
            if (x.E[3, 0].S)
            {
                if (Calc.degMode)
                    XPCalLst.AddN(180 * MultiFD.fOne, -(MultiM)Common.nList[tI], tI);
                else
                {
                    piPtr = XPCalLst.GetPiPtr();
                    XPCalLst.AddN(Common.nList[piPtr], -(MultiM)Common.nList[tI], tI);
                }
            }

            // A zero vector part has no axis, so zeros are stored instead of dividing by r.
            if (r == MultiFD.fZero)
            {
                z.E[0, 0] &= MultiFD.fZero;
                z.E[1, 0] &= MultiFD.fZero;
                z.E[2, 0] &= MultiFD.fZero;
            }
            else
            {
                z.E[0, 0] &= x.E[0, 0] / r;
                z.E[1, 0] &= x.E[1, 0] / r;
                z.E[2, 0] &= x.E[2, 0] / r;
            }

            // Row 3 gets twice the half angle.
            z.E[3, 0] &= (MultiF)Common.nList[tI] * MultiFD.fTwo;
            Common.LDelete(tI);

            MultiFD.expanded = expSave;
            Calc.fMC = fSave;
            MultiID.mMax = mSave;
        }

        // RToQ
        public static void RToQ(MultiM x, MultiM z)
        {
            bool expSave;
            int fSave, mSave;
            MultiF r;
            int tI;

            if (x.Rs != 4 || x.Cs != 1 || z.Rs != 4 || z.Cs != 1)
            {
                ErrIncompatible(); return;
            }

            expSave = MultiFD.expanded;
            fSave = Calc.fMC;
            mSave = MultiID.mMax;
            XPCalLst.Expand();
            r = new MultiF(Calc.fMC);
            Common.InitNAdd(1, "RToQ-tI", out tI);
            // r is half of x's row 3. sin r scales the axis in rows 0 to 2, and cos r fills row 3.
            // The axis is used as given, so only a unit axis gives a unit quaternion. Example:
            // axis (0, 0, 1) and a right angle give (0, 0, 0.7071, 0.7071).
            r &= x.E[3, 0] / MultiFD.fTwo;
            XPCalLst.SinN(r, tI);
            z.E[0, 0] &= (MultiF)Common.nList[tI] * x.E[0, 0];
            z.E[1, 0] &= (MultiF)Common.nList[tI] * x.E[1, 0];
            z.E[2, 0] &= (MultiF)Common.nList[tI] * x.E[2, 0];
            XPCalLst.CosN(r, tI);
            z.E[3, 0] &= (MultiF)Common.nList[tI];
            // The nList entry is released after its last read.
            Common.LDelete(tI);
            MultiFD.expanded = expSave;
            Calc.fMC = fSave;
            MultiID.mMax = mSave;
        }

        // MToR
        public static void MToR(MultiM x, MultiM z)
        {
            if (x.Rs != 3 || x.Cs != 3 || z.Rs != 4 || z.Cs != 1)
            {
                ErrIncompatible(); return;
            }

            // QToR can run in place on z because each row is read before it is overwritten and row
            // 3 is written last.
            MToQ(x, z);
            QToR(z, z);
        }

        // RToM
        public static void RToM(MultiM x, MultiM z)
        {
            bool expSave;
            int fSave, mSave;
            MultiM t;

            if (x.Rs != 4 || x.Cs != 1 || z.Rs != 3 || z.Cs != 3)
            {
                ErrIncompatible(); return;
            }

            expSave = MultiFD.expanded;
            fSave = Calc.fMC;
            mSave = MultiID.mMax;
            XPCalLst.Expand();
            // The quaternion is built in t, since z is 3 x 3 and can't hold it.
            t = new MultiM(Calc.fMC, 4, 1);
            RToQ(x, t);
            QToM(t, z);
            MultiFD.expanded = expSave;
            Calc.fMC = fSave;
            MultiID.mMax = mSave;
        }

        // RotateQ
        public static void RotateQ(MultiM x, MultiM y, MultiM z)
        {
            MultiM a, b;

            if (x.Rs != 4 || x.Cs != 1 || y.Rs != 3 || y.Cs != 1 ||
             z.Rs != 3 || z.Cs != 1)
            {
                ErrNotQuat(); return;
            }

            // Computes the conjugate of x, times (y, 0), times x, and keeps rows 0 to 2. b serves
            // as both factor and result of MulQ, which MulQ's own temporary allows.
            a = new MultiM(Calc.fMC, 4, 1);
            b = new MultiM(Calc.fMC, 4, 1);
            AugQ(y, a);
            InvQ(x, b);
            MulQ(b, a, b);
            MulQ(b, x, b);
            VPartQ(b, z);
        }

        // RotateM
        public static void RotateM(MultiM x, MultiM y, MultiM z)
        {
            // Shapes are checked first; the rotation is then a plain 3 x 3 by 3 x 1 product.
            if (x.Rs != 3 || x.Cs != 3 || y.Rs != 3 || y.Cs != 1 ||
             z.Rs != 3 || z.Cs != 1)
            {
                ErrIncompatible(); return;
            }

            MulM(x, y, z);
        }

        // EqQ
        public static void EqQ(MultiM x, MultiM z)
        {
            if (x.Rs != 4 || x.Cs != 1 || z.Rs != 4 || z.Cs != 1)
            {
                ErrNotQuat();
                return;
            }

            // All four rows are negated.
            z &= -x;
        }

        // InvQ
        public static void InvQ(MultiM x, MultiM z)
        {
            // EqQ negates all four rows and row 3 is flipped back, so (a, b, c, d) becomes (-a,
            // -b, -c, d). That is the conjugate, which equals the inverse when the length is 1.
            EqQ(x, z);
            MultiFD.ChSF(z.E[3, 0]);
        }

        // NormQ
        public static void NormQ(MultiM x, MultiM z)
        {
            bool expSave;
            int fSave, mSave;
            MultiM denom;
            MultiM q;

            if (x.Rs != 4 || x.Cs != 1 || z.Rs != 4 || z.Cs != 1)
            {
                ErrNotQuat();
                return;
            }

            expSave = MultiFD.expanded;
            fSave = Calc.fMC;
            mSave = MultiID.mMax;
            XPCalLst.Expand();
            q = new MultiM(Calc.fMC, 4, 1);
            denom = new MultiM(Calc.fMC);
            // denom is the length over all four rows. A zero length skips the division, so q stays
            // as constructed. Example: (0, 0, 3, 4) becomes (0, 0, 0.6, 0.8).
            NormV(x, denom);

            if (denom != mZero)
                q &= x / denom;

            SetToM(q, z);
            MultiFD.expanded = expSave;
            Calc.fMC = fSave;
            MultiID.mMax = mSave;
        }

        // NormR
        public static void NormR(MultiM x, MultiM z)
        {
            bool expSave;
            int fSave, mSave;
            MultiM denom;
            MultiM q;
            int piPtr;

            if (x.Rs != 4 || x.Cs != 1 || z.Rs != 4 || z.Cs != 1)
            {
                ErrNotQuat();
                return;
            }

            expSave = MultiFD.expanded;
            fSave = Calc.fMC;
            mSave = MultiID.mMax;
            XPCalLst.Expand();
            q = new MultiM(Calc.fMC, 4, 1);
            denom = new MultiM(Calc.fMC);

            // Only the axis is measured, because row 3 is zeroed before NormV. After the division
            // row 3 is 0, and Mod fills it from x's angle using 360 in degree mode or twice the pi
            // entry. With a zero axis, z gets x's rows 0 to 2 and 0 in row 3.
            q &= x;
            q.E[3, 0] &= mZero;
            NormV(q, denom);

            if (denom != mZero)
            {
                q &= q / denom;

                if (Calc.degMode)
                    XPCalLst.Mod(x.E[3, 0], 180 * MultiFD.fTwo, q.E[3, 0]);
                else
                {
                    piPtr = XPCalLst.GetPiPtr();
                    XPCalLst.Mod(x.E[3, 0], (MultiF)Common.nList[piPtr] * MultiFD.fTwo,
                        q.E[3, 0]);
                }
            }

            SetToM(q, z);
            MultiFD.expanded = expSave;
            Calc.fMC = fSave;
            MultiID.mMax = mSave;
        }

        // NormV
        public static void NormV(MultiM x, MultiM z)
        {
            bool expSave;
            int fSave, mSave;
            MultiF y;

            // Accepts any x with one row or one column, including 1 x 1. z must be an Rs 0 value
            // to receive the length.
            if (x.Rs != 1 && x.Cs != 1)
            {
                ErrNotVector();
                return;
            }

            if (z.Rs != 0)
            {
                ErrNotScalar();
                return;
            }

            expSave = MultiFD.expanded;
            fSave = Calc.fMC;
            mSave = MultiID.mMax;
            XPCalLst.Expand();
            y = new MultiF(Calc.fMC);

            // Squares are summed along the single row, or down the single column when Rs is not 1,
            // and one square root follows. Example: (3, 4) gives 5.
            if (x.Rs == 1)
                for (int j = 0; j < x.Cs; j++)
                    y += x.E[0, j] * x.E[0, j];
            else
                for (int j = 0; j < x.Rs; j++)
                    y += x.E[j, 0] * x.E[j, 0];

            MultiFD.RSqRtF(y);
            SetToFM(y, z);
            MultiFD.expanded = expSave;
            Calc.fMC = fSave;
            MultiID.mMax = mSave;
        }

        /// <summary>
        /// Each Err method below only passes a fixed message to MultiID.MuWriteErr. The calling
        /// code returns or continues on its own afterward.
        /// </summary>
        public static void ErrElementOfScalar()
        {
            MultiID.MuWriteErr("Cannot set an element of a scalar");
        }

        public static void ErrExponent()
        {
            MultiID.MuWriteErr("Cannot use a matrix as an exponent");
        }

        public static void ErrNotScalar()
        {
            MultiID.MuWriteErr("Cannot use a matrix as a scalar");
        }

        public static void ErrNotMatrix()
        {
            MultiID.MuWriteErr("Cannot use a scalar as a matrix");
        }

        public static void ErrOutside()
        {
            MultiID.MuWriteErr("Element outside of matrix");
        }

        public static void ErrIncompatible()
        {
            MultiID.MuWriteErr("Matrices are incompatible");
        }

        public static void ErrSingular()
        {
            MultiID.MuWriteErr("Matrix is singular");
        }

        public static void ErrNotSquare()
        {
            MultiID.MuWriteErr("This is not a square matrix");
        }

        public static void ErrNotVector()
        {
            MultiID.MuWriteErr("This is not a vector");
        }

        public static void ErrNotColumn()
        {
            MultiID.MuWriteErr("This is not a column vector");
        }

        public static void ErrNotQuat()
        {
            MultiID.MuWriteErr("This is not a quaternion");
        }

        public static void ErrNotRotationM()
        {
            MultiID.MuWriteErr("This is not a rotation matrix");
        }

        // AddM
        public static void AddM(MultiM x, MultiM y, MultiM z)
        {
            // Two scalars, or two matrices of the same shape added element by element. There is
            // no broadcasting of a scalar over a matrix. Each sum is made at fMC words and then
            // stored, so z's elements may be x's or y's.
            if (x.Rs == 0 && y.Rs == 0)
            {
                // Two Rs 0 operands are added as scalars and stored through Calc.SetToNM.
                Calc.SetToNM((MultiF)x + (MultiF)y, z);
                return;
            }

            // Example: 2 x 3 plus 3 x 2 is reported and z is not touched. A scalar plus a grid is
            // reported here too.
            if (x.Rs != y.Rs || x.Cs != y.Cs)
            {
                ErrIncompatible(); return;
            }

            // Shape replaces z's grid only when the size differs, so a z that is already the right
            // shape keeps its element objects and each sum is stored into them.
            Shape(z, x.Rs, x.Cs);
            for (int r = 0; r < x.Rs; r++)
                for (int c = 0; c < x.Cs; c++)
                    XPCalLst.SetToNM(x.E[r, c] + y.E[r, c], z.E[r, c]);
        }

        // MulM
        public static void MulM(MultiM x, MultiM y, MultiM z)
        {
            int r, c, k;

            if (x.Rs == 0 && y.Rs == 0)
            {
                Calc.SetToNM((MultiF)x * (MultiF)y, z);
                return;
            }

            // Shapes are checked only when both are grids. An n x m times m x p product is n x p:
            // for 2 x 3 times 3 x 4, e is 2 x 4 and each entry sums 3 products.
            if (x.Rs != 0 && y.Rs != 0 && x.Cs != y.Rs)
            {
                ErrIncompatible(); return;
            }

            // The product is built in e and put into z only at the end, as z may be x or y.
            // A scalar times a matrix scales every element.
            int rs = (x.Rs == 0) ? y.Rs : x.Rs;
            int cs = (y.Rs == 0) ? x.Cs : y.Cs;
            MultiF[,] e = new MultiF[rs, cs];
            // t holds one product at a time and is reused for every entry.
            MultiF t = new MultiF(Calc.fMC);

            for (r = 0; r < rs; r++)
            {
                for (c = 0; c < cs; c++)
                {
                    e[r, c] = new MultiF(Calc.fMC);
                    if (x.Rs == 0)
                        MultiFD.MulF(x, y.E[r, c], e[r, c]);
                    else if (y.Rs == 0)
                        MultiFD.MulF(x.E[r, c], y, e[r, c]);
                    else
                        for (k = 0; k < x.Cs; k++)
                        {
                            MultiFD.MulF(x.E[r, k], y.E[k, c], t);
                            MultiFD.RAddF(t, e[r, c]);
                        }
                }

                // Interrupts are polled once per row. On abort the method returns before z is
                // touched, so z keeps its old value.
                MultiID.MuInterrupt();
                if (MultiID.muAbort)
                    return;
            }

            // ClearF is called on z before its grid fields are replaced by the finished product.
            MultiFD.ClearF(z);
            z.E = e; z.Rs = rs; z.Cs = cs;
        }

        // InvM
        public static void InvM(MultiM x, MultiM z)
        {
            // z = x^-1 from the LU factors of a copy of x, one unit column at a time. A singular
            // x is reported and gives a zero matrix.
            if (x.Rs == 0)
            {
                // An Rs 0 x gives 1/x, stored through Calc.SetToNM.
                Calc.SetToNM(MultiFD.fOne / (MultiF)x, z);
                return;
            }

            if (x.Rs != x.Cs)
            {
                ErrNotSquare(); return;
            }

            int n = x.Rs;
            MultiM a = new MultiM(Calc.fMC, n, n);
            // LUdecomp rewrites its matrix in place, so a copy is factored. This keeps x intact
            // and allows z to be x.
            a &= x;
            int[] index = new int[n];
            MultiF d = new MultiF();
            bool err;
            MultiF[,] e = new MultiF[n, n];

            LUdecomp(a, index, d, out err);
            // The singular case is reported once, but the loop still runs and fills every column
            // from a b that is left as constructed.
            if (err) ErrSingular();
            for (int j = 0; j < n; j++)
            {
                // Column j solves a·b = e_j, the unit column with 1 in row j, and the solution is
                // column j of the inverse. Example for n = 2: j = 0 solves for (1, 0) and j = 1
                // for (0, 1).
                MultiM b = new MultiM(Calc.fMC, n, 1);
                if (!err)
                {
                    MultiFD.SetTo1F(1, b.E[j, 0]);
                    LUbackSub(a, index, b);
                }
                // e takes b's element objects directly. Each b is new for its column, so no two
                // columns share objects.
                for (int i = 0; i < n; i++)
                    e[i, j] = b.E[i, 0];
            }

            MultiFD.ClearF(z);
            z.E = e; z.Rs = n; z.Cs = n;
        }

        // Diagonal
        public static MultiM Diagonal(MultiM x)
        {
            // A row or column vector of n elements gives the n x n matrix with them on its
            // diagonal. Any other matrix keeps its shape and its diagonal, the rest set to 0.
            if (x.Rs == 0)
            {
                // An Rs 0 argument is reported, and the shared static mZero itself is returned,
                // not a copy.
                ErrNotMatrix(); return mZero;
            }

            MultiM z;
            int i;
            if (x.Rs == 1 || x.Cs == 1)
            {
                // Example: the row (a, b, c) gives a 3 x 3 grid with a, b, c down the diagonal.
                int n = Math.Max(x.Rs, x.Cs);
                z = new MultiM(Calc.fMC, n, n);
                for (i = 0; i < n; i++)
                    XPCalLst.SetToNM((x.Rs == 1) ? x.E[0, i] : x.E[i, 0], z.E[i, i]);
            }
            else
            {
                z = new MultiM(Calc.fMC, x.Rs, x.Cs);
                // Only min(Rs, Cs) diagonal entries exist, so a 2 x 3 input keeps entries (0,0)
                // and (1,1).
                for (i = 0; i < Math.Min(x.Rs, x.Cs); i++)
                    XPCalLst.SetToNM(x.E[i, i], z.E[i, i]);
            }

            return z;
        }

        // LUdecomp
        public static void LUdecomp(MultiM a, int[] index, MultiF d, out bool err)
        {
            // Gaussian elimination with partial pivoting, in place: a becomes L (unit diagonal
            // not stored) below the diagonal and U on and above it, for the rows in pivot order.
            // index[k] is the row swapped with row k at step k, d is +1 or -1 for the parity of
            // the swaps, and err tells of a zero pivot (a singular matrix). Nothing is reported.
            // As in RREF, an update that vanishes against the old value at fMC - fGuard words is
            // set to exactly 0, so a singular matrix meets an exact zero pivot.
            int n = a.Rs, i, j, k, p;
            MultiF l = new MultiF(Calc.fMC);
            MultiF delta = new MultiF(Calc.fMC - MultiFD.fGuard);
            MultiF delta2 = new MultiF(Calc.fMC - MultiFD.fGuard);
            MultiF s;

            err = false;
            MultiFD.SetTo1F(1, d);
            for (k = 0; k < n; k++)
            {
                // Picks the row with the largest absolute value in column k, at or below the
                // diagonal. The strict > keeps the topmost of equal values, so a tie with row k
                // causes no swap.
                p = k;
                for (i = k + 1; i < n; i++)
                    if (XMCalLst.Abs(a.E[i, k]) > XMCalLst.Abs(a.E[p, k]))
                        p = i;
                index[k] = p;
                if (p != k)
                {
                    for (j = 0; j < n; j++)
                    {
                        // Whole rows are swapped by exchanging element references, and each swap
                        // flips d. Example: one swap leaves d at -1, and two leave it at +1.
                        s = a.E[k, j]; a.E[k, j] = a.E[p, j]; a.E[p, j] = s;
                    }
                    MultiFD.ChSF(d);
                }
                // A zero pivot marks the matrix singular, but factoring goes on with the next
                // column and leaves this column's entries below the pivot as they are.
                if (MultiFD.ZTestF(a.E[k, k]))
                {
                    err = true;
                    continue;
                }
                for (i = k + 1; i < n; i++)
                {
                    // The multiplier a[i,k] / a[k,k] replaces a[i,k], which is how L is stored.
                    MultiFD.DivF(a.E[i, k], a.E[k, k], l);
                    XPCalLst.SetToNM(l, a.E[i, k]);
                    // A zero multiplier would leave row i unchanged, so its update loop is
                    // skipped.
                    if (MultiFD.ZTestF(l))
                        continue;
                    for (j = k + 1; j < n; j++)
                    {
                        delta &= a.E[i, j];
                        XPCalLst.SetToNM(a.E[i, j] - l * a.E[k, j], a.E[i, j]);
                        delta2 &= delta - a.E[i, j];
                        if (delta2 == delta)
                            XPCalLst.SetToNM(MultiFD.fZero, a.E[i, j]);
                    }
                }
                // Abort is checked once per column. An early return leaves the matrix only partly
                // factored, and err may still be false.
                MultiID.MuInterrupt();
                if (MultiID.muAbort)
                    return;
            }
        }

        // LUbackSub
        public static void LUbackSub(MultiM a, int[] index, MultiM b)
        {
            // Solves A x = b from LUdecomp's factors: the row swaps are replayed on b, then
            // forward substitution with L and back substitution with U. b is overwritten with x.
            int n = a.Rs, i, j;
            MultiF s = new MultiF(Calc.fMC), t = new MultiF(Calc.fMC);
            MultiF w;

            // Swaps are replayed in the order LUdecomp made them, from row 0 up. Another order
            // would permute b differently.
            for (i = 0; i < n; i++)
                if (index[i] != i)
                {
                    w = b.E[i, 0]; b.E[i, 0] = b.E[index[i], 0]; b.E[index[i], 0] = w;
                }
            // Forward pass: L's diagonal is an unstored 1, so each row only subtracts the earlier
            // solved values and needs no division.
            for (i = 0; i < n; i++)
            {
                MultiFD.SetToF(b.E[i, 0], s);
                for (j = 0; j < i; j++)
                {
                    MultiFD.MulF(a.E[i, j], b.E[j, 0], t);
                    MultiFD.RSubF(t, s);
                }
                XPCalLst.SetToNM(s, b.E[i, 0]);
            }
            // Back pass from the last row: subtract the later values times U and divide by U's
            // diagonal entry. InvM calls this only when err is false, so no zero pivot reaches
            // this division from there.
            for (i = n - 1; i >= 0; i--)
            {
                MultiFD.SetToF(b.E[i, 0], s);
                for (j = i + 1; j < n; j++)
                {
                    MultiFD.MulF(a.E[i, j], b.E[j, 0], t);
                    MultiFD.RSubF(t, s);
                }
                MultiFD.DivF(s, a.E[i, i], t);
                XPCalLst.SetToNM(t, b.E[i, 0]);
            }
        }

        // Shape
        static void Shape(MultiM z, int rs, int cs)
        {
            // Gives z new zero elements of fMC words when it is not already rs x cs.
            if (z.Rs == rs && z.Cs == cs)
                return;

            // The old elements are dropped rather than reused, and each new element is a separate
            // MultiF, so later in-place stores don't share objects.
            z.E = new MultiF[rs, cs];
            z.Rs = rs; z.Cs = cs;
            for (int r = 0; r < rs; r++)
                for (int c = 0; c < cs; c++)
                    z.E[r, c] = new MultiF(Calc.fMC);
        }
    }
}

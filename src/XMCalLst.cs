/*
 * Matrix front end of a multi-precision calculator. Each public method takes MultiM operands,
 * where Rs == 0 marks a scalar, and writes its result either to a MultiM out-parameter or to the
 * shared list entry Common.nList[zI]. Scalar cases go to XPCalLst. Elementwise functions loop over
 * the elements, call the XPCalLst scalar routine into a scratch entry made by Common.InitNAdd,
 * check MultiID.muErr after each element and free the scratch entry with Common.LDelete. The
 * linear algebra and polynomial routines (RREF, SVD, LU solve, determinants, characteristic and
 * Sturm polynomials) first save MultiFD.expanded, Calc.fMC and MultiID.mMax and call
 * XPCalLst.Expand to work with extra digits. They then restore those three globals and normalise
 * the result back to the caller's precision. Polynomials are Rs x 1 columns with the highest power
 * first, and row and column numbers typed by users are shifted by the static uFirst.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace MyNamespace
{
public partial class XMCalLst
{
    /// <summary>
    /// Base of the row and column numbers that users type: user index i maps to element i - uFirst.
    /// It is static, so every construction resets it to 1 for all callers; before any construction
    /// it holds the int default 0.
    /// </summary>
    public static int uFirst;
    /// <summary>
    /// Shared flag. SortCS and SortRS clear it, QuickSortC and QuickSortR set it when a sorted
    /// element lands in a different slot, and the sort methods read it afterwards to choose their
    /// message.
    /// </summary>
    public static bool swapped;

    public XMCalLst()
    {
        uFirst = 1;
    }

    // x := trace(z) -- function to get trace of (square) matrix
    public static void Trace(MultiM x, MultiM z)
    {
        int lmin;

        // Sums E[i,i] for i below min(Rs, Cs), so a non-square input still gives a result from its
        // leading diagonal: [[1,2,3],[4,5,6]] gives 1 + 5 = 6. A scalar input is rejected.
        if (x.Rs == 0)
        {
            MultiMD.ErrNotMatrix();
            return;
        }
        // The three globals are saved before Expand so the sum can be taken with extra digits, and
        // the caller's precision is put back before the result is written.
        bool oldExpanded = MultiFD.expanded;
        int oldfMC = Calc.fMC;
        int oldmMax = MultiID.mMax;
        XPCalLst.Expand();
        // t is created at the expanded fMC, so each addition keeps the extra digits.
        MultiF t = new MultiF(Calc.fMC);
        lmin = Math.Min(x.Rs, x.Cs);
        for (int i = 0; i < lmin; i++)
            t += x.E[i, i];
        MultiFD.expanded = oldExpanded;
        Calc.fMC = oldfMC;
        MultiID.mMax = oldmMax;
        Calc.SetToNM(t, z);
    }

    // @Trace(x) -- "library" function to execute trace function
    public static void TraceN(MultiM x, int zI)
    {
        // Repeats Trace's scalar check so the error is reported before a temporary is made. The
        // result passes through a local MultiM into list entry zI.
        if (x.Rs == 0)
        {
            MultiMD.ErrNotMatrix();
            return;
        }
        MultiM z = new MultiM();
        Trace(x, z);
        Calc.SetToN(z, zI);

    }

    //@IsDiag(x)
    public static void IsDiagN(MultiM x, int zI)
    {
        // A scalar or non-square input only gets ClearN and never the 1 written below. For a
        // square matrix every off-diagonal element is compared with zero, and the scan stops at
        // the first nonzero one: [[1,0],[0,2]] gives 1 and [[1,5],[0,2]] gives 0.
        if (x.Rs == 0 || x.Rs != x.Cs)
        {
            Calc.ClearN(zI);
            return;
        }
        int diag = 1;
        for (int r = 0; r < x.Rs; r++)
        {
            for (int c = 0; c < x.Cs; c++)
                if (r != c && x.E[r, c] != MultiFD.fZero)
                {
                    diag = 0;
                    // This break leaves only the column loop; the test on diag below ends the row
                    // loop as well.
                    break;
                }
            if (diag == 0) break;
        }
        // ClearN makes the entry a scalar before V[0] is set to the 1 or 0 result.
        Calc.ClearN(zI);
        Common.nList[zI].V[0] = diag;
        return;
    }

    // @Hilbert(n) -- generates n x n Hilbert matrix
    public static void HilbertN(MultiM x, int zI)
    {
        int n;

        // n is read from x before x is checked to be a scalar, but the value is only used after
        // both checks pass. An n below 1 is rejected, so the smallest result is the 1 x 1 matrix
        // [1].
        MultiFD.Get1F(out n, x);
        if (x.Rs != 0)
        {
            MultiMD.ErrNotScalar();
            return;
        }
        if (n < 1)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        bool oldExpanded = MultiFD.expanded;
        int oldfMC = Calc.fMC;
        int oldmMax = MultiID.mMax;
        // The matrix is built at expanded precision. Normalising after the globals are restored
        // rounds the divisions back to the caller's digits.
        XPCalLst.Expand();
        MultiM mh = new MultiM(Calc.fMC, n, n);
        // Element [row, col] is 1/(row + col + 1) with 0-based indices, written straight into the
        // element: n = 2 gives [[1, 1/2], [1/2, 1/3]].
        for (int row = 0; row < n; row++)
            for (int col = 0; col < n; col++)
                MultiFD.Div1F(MultiFD.fOne, row + col + 1, mh.E[row, col]);
        // The result is stored in zI before the precision is restored, and NormN then rounds it in
        // place.
        Calc.SetToN(mh, zI);
        MultiFD.expanded = oldExpanded;
        Calc.fMC = oldfMC;
        MultiID.mMax = oldmMax;
        Calc.NormN(zI);
    }

    // @Pascal(n) -- generates n x n Pascal matrix
    public static void PascalN(MultiM x, int zI)
    {
        int n;

        // n comes from the scalar x, and an n below 1 is rejected before any list entry is
        // created.
        MultiFD.Get1F(out n, x);
        if (x.Rs != 0)
        {
            MultiMD.ErrNotScalar();
            return;
        }
        if (n < 1)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        int tI;
        // tI is a scratch entry that receives each BinoN result. It must be deleted on every exit,
        // including the error return inside the loop.
        Common.InitNAdd(1, "PascalN-tI", out tI);
        MultiF a = new MultiF(1);
        MultiF b = new MultiF(1);

        // zI is reshaped to n x n first so that each coefficient can be copied into its element as
        // soon as it is computed.
        MatrixN(n, n, zI);
        for (int r = 0; r < n; r++)
        {
            // a and b are reused values holding the current 0-based row and column, so element [r,
            // c] is BinoN of r and c.
            a &= r;
            for (int c = 0; c < n; c++)
            {
                b &= c;
                XPCalLst.BinoN(a, b, tI);
                // An error from BinoN stops the build and leaves zI partly filled.
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        }
        Common.LDelete(tI);
    }

    // @Diagonal(x) -- build a diagonal matrix from x
    public static void DiagonalN(MultiM x, int zI)
    {
        // MultiMD.Diagonal does all the work, including any handling of a scalar or non-vector x;
        // this method only stores the result in zI.
        Calc.SetToN(MultiMD.Diagonal(x), zI);
    }

    // @Del(x,c) -- deletes column c from x
    public static void Del(MultiM x, int c, MultiM z)
    {
        // c is 0-based here. An out-of-range c copies x unchanged instead of raising an error, and
        // deleting the only column turns the result into scalar zero. z may be x itself, as in
        // SolveH, because the new matrix is built in t before z is overwritten.
        if (c<0 || c>= x.Cs)
        {
            Calc.SetToNM(x, z);
            return;
        }
        if (x.Cs == 1)
        {
            Calc.SetToNM(MultiFD.fZero, z);
            return;
        }
        // t has one column fewer. Columns left of c keep their index and columns right of c move
        // left by one: deleting c = 1 from [[1,2,3]] gives [[1,3]].
        MultiM t = new MultiM(1, x.Rs, x.Cs-1);
        for (int r = 0; r < x.Rs; r++)
            for (int i = 0; i < c; i++)
                XPCalLst.SetToNM(x.E[r, i], t.E[r, i]);
        for (int r = 0; r < x.Rs; r++)
            for (int i = c + 1; i < x.Cs; i++)
                XPCalLst.SetToNM(x.E[r, i], t.E[r, i - 1]);
        Calc.SetToNM(t, z);
    }

    // @DelN(x,y) -- deletes y-th column from x (BASE 1)
    public static void DelN(MultiM x, MultiM y, int zI)
    {
        int i;

        // y is read before it is checked to be a scalar, and its value is used only after the
        // checks. The user index must lie between 1 and Cs, and subtracting uFirst turns it into
        // Del's 0-based column.
        MultiFD.Get1F(out i, y);
        if (x.Rs == 0)
        {
            MultiMD.ErrNotMatrix();
            return;
        }

        if (y.Rs != 0)
        {
            MultiMD.ErrNotScalar();
            return;
        }

        if ((i < 1) || (i > x.Cs))
        {
            MultiMD.ErrIncompatible();
            return;
        }

        i -= uFirst;
        MultiM t = new MultiM();
        Del(x, i, t);
        Calc.SetToN(t, zI);

    }

    // @DelR(x,r) -- deletes selected row from x
    public static void DelR(MultiM x, int r, MultiM z)
    {
        // Row counterpart of Del. r is 0-based, an out-of-range r returns x unchanged, and
        // deleting the only row gives scalar zero. Rows above r keep their index and rows below
        // move up one.
        if (r < 0 || r >= x.Rs)
        {
            Calc.SetToNM(x, z);
            return;
        }
        if (x.Rs == 1)
        {
            Calc.SetToNM(MultiFD.fZero, z);
            return;
        }
        MultiM t = new MultiM(1, x.Rs - 1, x.Cs);
        for (int i = 0; i < r; i++)
            for (int c = 0; c < x.Cs; c++)
                XPCalLst.SetToNM(x.E[i, c], t.E[i, c]);
        for (int i = r + 1; i < x.Rs; i++)
            for (int c = 0; c < x.Cs; c++)
                XPCalLst.SetToNM(x.E[i, c], t.E[i - 1, c]);
        Calc.SetToNM(t, z);

    }

    // @DelRN(x,y) -- deletes y-th row from x (BASE 1)
    public static void DelRN(MultiM x, MultiM y, int zI)
    {
        int i;

        // Same checks as DelN but against the row count; with uFirst 1, user row 1 becomes DelR's
        // row 0.
        MultiFD.Get1F(out i, y);
        if (x.Rs == 0)
        {
            MultiMD.ErrNotMatrix();
            return;
        }

        if (y.Rs != 0)
        {
            MultiMD.ErrNotScalar();
            return;
        }

        if ((i < 1) || (i > x.Rs))
        {
            MultiMD.ErrIncompatible();
            return;
        }

        i -= uFirst;
        MultiM t = new MultiM();
        DelR(x, i, t);
        Calc.SetToN(t, zI);

    }

    // @Extract(x,y) -- extracts y-th column from x (BASE 1)
    public static void ExtractN(MultiM x, MultiM y, int zI)
    {
        int i;

        // After the range check, i is the 0-based column. The column is copied into an Rs x 1
        // scratch matrix and then moved to zI with SetToII, so the copy is complete before zI is
        // replaced.
        MultiFD.Get1F(out i, y);
        if (x.Rs == 0)
        {
            MultiMD.ErrNotMatrix();
            return;
        }

        if (y.Rs != 0)
        {
            MultiMD.ErrNotScalar();
            return;
        }

        if ((i < 1) || (i > x.Cs))
        {
            MultiMD.ErrIncompatible();
            return;
        }

        i -= uFirst;
        int tI, row;
        Common.InitNAdd(1, "ExtractN-tI", out tI);
        MatrixN(x.Rs, 1, tI);
        for (row = 0; row < x.Rs; row++)
            XPCalLst.SetToNM(x.E[row, i], Common.nList[tI].E[row, 0]);
        Calc.SetToII(tI, zI);
        Common.LDelete(tI);

    }

    // @ExtractR(x,y) -- extracts y-th row from x (BASE 1)
    public static void ExtractRN(MultiM x, MultiM y, int zI)
    {
        int i;

        // Row counterpart of ExtractN: the selected row is copied into a 1 x Cs scratch matrix.
        // Example: [[1,2],[3,4]] with y = 2 gives [[3,4]].
        MultiFD.Get1F(out i, y);
        if (x.Rs == 0)
        {
            MultiMD.ErrNotMatrix();
            return;
        }

        if (y.Rs != 0)
        {
            MultiMD.ErrNotScalar();
            return;
        }

        if ((i < 1) || (i > x.Rs))
        {
            MultiMD.ErrIncompatible();
            return;
        }

        i -= uFirst;
        int tI, col;
        Common.InitNAdd(1, "ExtractRN-tI", out tI);
        MatrixN(1, x.Cs, tI);
        for (col = 0; col < x.Cs; col++)
            XPCalLst.SetToNM(x.E[i, col], Common.nList[tI].E[0, col]);
        Calc.SetToII(tI, zI);
        Common.LDelete(tI);
    }

    // @Concat(x,y) -- concatenation of matrices x and y, in that order
    public static void ConcatN(MultiM x, MultiM y, int zI)
    {
        // Places y to the right of x. Both must be matrices with the same number of rows:
        // [[1],[2]] and [[3,4],[5,6]] give [[1,3,4],[2,5,6]].
        if (x.Rs == 0 || y.Rs == 0)
        {
            MultiMD.ErrNotMatrix();
            return;
        }

        if (x.Rs != y.Rs)
        {
            MultiMD.ErrIncompatible();
            return;
        }

        int tI, row, col;
        Common.InitNAdd(1, "ConcatN-tI", out tI);
        MatrixN(x.Rs, x.Cs + y.Cs, tI);
        for (row = 0; row < x.Rs; row++)
            for (col = 0; col < x.Cs; col++)
                XPCalLst.SetToNM(x.E[row, col], Common.nList[tI].E[row, col]);
        // y's columns are offset by x.Cs so they follow x's last column.
        for (row = 0; row < y.Rs; row++)
            for (col = 0; col < y.Cs; col++)
                XPCalLst.SetToNM(y.E[row, col], Common.nList[tI].E[row, col + x.Cs]);
        Calc.SetToII(tI, zI);
        Common.LDelete(tI);

    }

    // @ConcatR(x,y) -- matrix concatenation of rows
    public static void ConcatRN(MultiM x, MultiM y, int zI)
    {
        // Places y below x. Both must be matrices with the same number of columns, and y's rows
        // are offset by x.Rs.
        if (x.Rs == 0 || y.Rs == 0)
        {
            MultiMD.ErrNotMatrix();
            return;
        }

        if (x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }

        int tI, row, col;
        Common.InitNAdd(1, "ConcatRN-tI", out tI);
        MatrixN(x.Rs + y.Rs, x.Cs, tI);
        for (row = 0; row < x.Rs; row++)
            for (col = 0; col < x.Cs; col++)
                XPCalLst.SetToNM(x.E[row, col], Common.nList[tI].E[row, col]);
        for (row = 0; row < y.Rs; row++)
            for (col = 0; col < y.Cs; col++)
                XPCalLst.SetToNM(y.E[row, col], Common.nList[tI].E[row + x.Rs, col]);
        Calc.SetToII(tI, zI);
        Common.LDelete(tI);

    }

    // @ContFracV(x) -- Evaluate the continued fraction where x is a column or row vector.
    public static void ContFracVN(MultiM x, int zI)
    {
        // Accepts a row or a column vector, and the terms a0, a1, ... are read along whichever
        // dimension is longer. A 1 x 1 matrix passes the check and returns a0.
        if (x.Rs != 1 && x.Cs != 1)
        {
            MultiMD.ErrNotVector();
            return;
        }

        bool oldExpanded = MultiFD.expanded;
        int oldfMC = Calc.fMC;
        int oldmMax = MultiID.mMax;
        XPCalLst.Expand();
        int len = Math.Max(x.Rs,x.Cs);
        MultiF hkm = new MultiF(Calc.fMC);
        MultiF hkmm1 = new MultiF(Calc.fMC);
        MultiF hkm1 = new MultiF(Calc.fMC);
        MultiF kkm = new MultiF(Calc.fMC);
        MultiF kkm1 = new MultiF(Calc.fMC);
        MultiF kkmm1 = new MultiF(Calc.fMC);
        // Convergent recurrence h_k = a_k·h_(k-1) + h_(k-2) and k_k = a_k·k_(k-1) + k_(k-2),
        // seeded with h_(-1) = 1, k_(-1) = 0, h_0 = a0 and k_0 = 1. hkm holds h_k, hkm1 holds
        // h_(k-1) and hkmm1 holds h_(k-2), and the kkm values follow the same scheme.
        hkm1 &= MultiFD.fOne;
        kkm1 &= MultiFD.fZero;
        hkm &= x.E[0,0];
        kkm &= MultiFD.fOne;
        for (int k = 1; k < len; k++)
        {
            // The window shifts before the new pair is computed, in this order, so each value
            // moves down one slot before it is overwritten. Example [1,2,2]: h runs 1, 3, 7 and k
            // runs 1, 2, 5, giving 7/5 = 1 + 1/(2 + 1/2).
            hkmm1 &= hkm1;
            kkmm1 &= kkm1;
            hkm1 &= hkm;
            kkm1 &= kkm;

            if (x.Rs == 1)
            {
                hkm &= x.E[0,k] * hkm1 + hkmm1;
                kkm &= x.E[0,k] * kkm1 + kkmm1;
            }
            else
            {
                hkm &= x.E[k,0] * hkm1 + hkmm1;
                kkm &= x.E[k,0] * kkm1 + kkmm1;
            }
        }
        // The only division is this one at the end, so for integer terms every step before it
        // stays exact. hkm1 is reused to hold the result.
        hkm1 &= hkm/kkm;
        Calc.SetToN(hkm1, zI);
        MultiFD.expanded = oldExpanded;
        Calc.fMC = oldfMC;
        MultiID.mMax = oldmMax;
        Calc.NormN(zI);

    }

    // @Insert(x,y,c) -- insert col. y into x at col. number c (BASE 1)
    public static void InsertN(MultiM x, MultiM y, MultiM cF, int zI)
    {
        int c;

        // c is the user column before which y is inserted, from 1 to Cs + 1; Cs + 1 appends y
        // after x. Example: x = [[1,2]], y = [[9]] and c = 2 give [[1,9,2]].
        MultiFD.Get1F(out c, cF);
        if (x.Rs == 0 || y.Rs == 0)
        {
            MultiMD.ErrNotMatrix();
            return;
        }

        if (cF.Rs != 0)
        {
            MultiMD.ErrNotScalar();
            return;
        }

        if (x.Rs != y.Rs)
        {
            MultiMD.ErrIncompatible();
            return;
        }

        if ((c < 1) || (c > (x.Cs + 1)))
        {
            MultiMD.ErrIncompatible();
            return;
        }

        c -= uFirst;
        int tI, row, col;
        Common.InitNAdd(1, "InsertN-tI", out tI);
        MatrixN(x.Rs, x.Cs + y.Cs, tI);
        // Three copies fill the result: x's columns left of c, then y at offset c, then the rest
        // of x shifted right by y.Cs.
        for (row = 0; row < x.Rs; row++)
            for (col = 0; col < c; col++)
                XPCalLst.SetToNM(x.E[row, col], Common.nList[tI].E[row, col]);
        for (row = 0; row < y.Rs; row++)
            for (col = 0; col < y.Cs; col++)
                XPCalLst.SetToNM(y.E[row, col], Common.nList[tI].E[row, col + c]);
        for (row = 0; row < y.Rs; row++)
            for (col = c; col < x.Cs; col++)
                XPCalLst.SetToNM(x.E[row, col], Common.nList[tI].E[row, col + y.Cs]);
        Calc.SetToII(tI, zI);
        Common.LDelete(tI);

    }

    // @InsertR(x,y,r) -- insert row y into x at row r (BASE 1)
    public static void InsertRN(MultiM x, MultiM y, MultiM rF, int zI)
    {
        int r;

        // Row counterpart of InsertN. r runs from 1 to Rs + 1, x's rows from r onward move down by
        // y.Rs, and y's rows fill the gap.
        MultiFD.Get1F(out r, rF);
        if (x.Rs == 0 || y.Rs == 0)
        {
            MultiMD.ErrNotMatrix();
            return;
        }

        if (rF.Rs != 0)
        {
            MultiMD.ErrNotScalar();
            return;
        }

        if (x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }

        if ((r < 1) || (r > (x.Rs + 1)))
        {
            MultiMD.ErrIncompatible();
            return;
        }

        r -= uFirst;
        int tI, row, col;
        Common.InitNAdd(1, "InsertRN-tI", out tI);
        MatrixN(x.Rs + y.Rs, x.Cs, tI);
        for (row = 0; row < r; row++)
            for (col = 0; col < x.Cs; col++)
                XPCalLst.SetToNM(x.E[row, col], Common.nList[tI].E[row, col]);
        for (row = 0; row < y.Rs; row++)
            for (col = 0; col < y.Cs; col++)
                XPCalLst.SetToNM(y.E[row, col], Common.nList[tI].E[row + r, col]);
        for (row = r; row < x.Rs; row++)
            for (col = 0; col < y.Cs; col++)
                XPCalLst.SetToNM(x.E[row, col], Common.nList[tI].E[row + y.Rs, col]);
        Calc.SetToII(tI, zI);
        Common.LDelete(tI);

    }

    // @RSize() -- Sets nList[zI] = number of rows and cols in nList[zI]
    public static void RSizeN(int zI)
    {
        // Replaces the matrix in zI by the 1 x 2 matrix [rows, cols]; a scalar in zI is cleared
        // instead. The sizes are read before MatrixN overwrites the entry, so a 3 x 4 matrix
        // becomes [[3, 4]].
        int rs = Common.nList[zI].Rs;
        if (rs == 0)
        {
            Calc.ClearN(zI);
            return;
        }
        int cs = Common.nList[zI].Cs;
        MatrixN(1, 2, zI);
        Common.nList[zI].E[0, 0] &= rs;
        Common.nList[zI].E[0, 1] &= cs;
        return;
    }

    // RRIntN(yI,zI) 
    public static void RRIntN(int yI, int zI)
    {
        // Works on two list entries. When both hold scalars the scalar routine runs directly;
        // otherwise they must have the same shape. Each element pair is copied into scratch
        // entries because XPCalLst.RRIntN takes entry indices, and its result, left in tzI,
        // replaces the element of nList[zI].
        int ryI = Common.nList[yI].Rs;
        int rzI = Common.nList[zI].Rs;
        int cyI = Common.nList[yI].Cs;
        int czI = Common.nList[zI].Cs;
        if (ryI == 0 && rzI==0)
        {
            XPCalLst.RRIntN(yI, zI);
            return;
        }
        if (ryI != rzI || cyI != czI)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        int tyI, tzI;
        Common.InitNAdd(1, "RRIntN-tyI", out tyI);
        Common.InitNAdd(1, "RRIntN-tzI", out tzI);
        for (int r = 0; r < ryI; r++)
            for (int c = 0; c < cyI; c++)
            {
                XPCalLst.SetToNM(Common.nList[yI].E[r, c], Common.nList[tyI]);
                XPCalLst.SetToNM(Common.nList[zI].E[r, c], Common.nList[tzI]);
                XPCalLst.RRIntN(tyI, tzI);
                // On error both scratch entries are deleted in reverse order of creation, and zI
                // keeps the elements already replaced.
                if (MultiID.muErr)
                {
                    Common.LDelete(tzI);
                    Common.LDelete(tyI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tzI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tzI);
        Common.LDelete(tyI);
    }

    // @AddR(x) Returns nList[zI] + x where + is componentwise.
    // NOTE: Input/Output matrix locations must be the same.
    public static void RAddN(MultiM x, int zI)
    {
        // Passes nList[zI] as x and zI as the output. AddN keeps the existing matrix when the
        // shapes already match, and each element is read before it is overwritten, so the sum can
        // be taken in place.
        AddN(Common.nList[zI], x, zI);
    }

    // @SubR(x) Subtracts nList[zI] - x where - is componentwise.
    // NOTE: Input/Output matrix locations must be the same.
    public static void RSubN(MultiM x, int zI)
    {
        // Same in-place use of SubN as RAddN makes of AddN.
        SubN(Common.nList[zI], x, zI);
    }

    // @Add(x,y) -- return sum = x + y
    public static void AddN(MultiM x, MultiM y, int zI)
    {
        // A scalar pair goes to the scalar routine. Otherwise the shapes must match exactly, so a
        // scalar paired with a matrix is rejected as incompatible. zI is rebuilt only when its
        // shape differs, which lets it be the same entry as x or y.
        if (x.Rs == 0 && y.Rs == 0)
        {
            XPCalLst.AddN(x, y, zI);
            return;
        }
        if (x.Rs != y.Rs || x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
                XPCalLst.SetToNM(x.E[r, c] + y.E[r, c], Common.nList[zI].E[r, c]);
    }

    // @Sub(x,y) -- return difference = x - y
    public static void SubN(MultiM x, MultiM y, int zI)
    {
        // Same rules as AddN, with x - y taken for each element.
        if (x.Rs == 0 && y.Rs == 0)
        {
            XPCalLst.SubN(x, y, zI);
            return;
        }
        if (x.Rs != y.Rs || x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
                XPCalLst.SetToNM(x.E[r, c] - y.E[r, c], Common.nList[zI].E[r, c]);
    }

    // @RAdd1(a) -- return nList[yI] + a
    public static void RAdd1N(int d1, int zI)
    {
        // The integer is wrapped in a fresh MultiM set by SetTo1F and added to nList[zI] through
        // RAddN; DoneF is then called on the wrapper.
        MultiM m1 = new MultiM(2);
        MultiFD.SetTo1F(d1, m1);
        RAddN(m1, zI);
        MultiFD.DoneF(m1);
    }

    // @Add1(x,a) -- returns x + a where a is of dim 1
    public static void Add1N(MultiM x, int d1, int zI)
    {
        // x is copied into zI first so that the addition can run in place.
        Calc.SetToN(x, zI);
        RAdd1N(d1, zI);
    }

    /// <summary>
    /// Writes a script that rebuilds z: an echo-off line, a remark naming the matrix, a Mat call
    /// giving the size, then one Set call per element with indices shifted by uFirst. For a 2 x 2
    /// matrix named A with uFirst 1 this gives "A = Mat(2, 2);" and then "A = Set(A, 1, 1, value);"
    /// and so on. A scalar is written by XPCalLst.FormatN.
    /// </summary>
    static public void FormatN(StreamWriter outF, string name, MultiM z)
    {
        if (z.Rs == 0)
        {
            XPCalLst.FormatN(outF, name, z);
            return;
        }


        // Five output settings, base 10 among them, are forced for the file and restored at the
        // end. Any early return added between the two groups would leave them changed.
        bool oldWriteBool = MultiID.writeBool;
        MultiID.writeBool = false;
        int oldBaseO = MultiID.baseO;
        MultiID.baseO = 10;
        int oldTn = MultiFD.fTn;
        MultiFD.fTn = 0;
        bool oldWriteExtra = MultiFD.writeExtra;
        MultiFD.writeExtra = false;
        string oldNL = MultiID.nLc;
        // While the file is written, the continuation string becomes "-" followed by nL.
        MultiID.nLc = "-" + MultiID.nL;
        MultiID.WriteLn((RichTextBox)null, outF, "@Echo Off");
        MultiID.WriteLn((RichTextBox)null, outF, "Rem  Code file for matrix " + name);

        int rs = z.Rs;
        int cs = z.Cs;
        MultiID.WriteLn((RichTextBox)null,outF);
        MultiID.WriteLn((RichTextBox)null, outF, name + " = Mat(" + rs + ", " + cs + ");");
        int r, c, col;
        for (r = 0; r < rs; r++)
            for (c = 0; c < cs; c++)
            {
                // col is reset for each element and passed by reference through WriteT, WriteF and
                // WriteTLn.
                col=0;
                MultiID.WriteLn((RichTextBox)null,outF);
                MultiID.WriteT((RichTextBox)null, outF,
                  name + " = Set(" + name + ", " + (r + uFirst) + ", " + (c + uFirst) + ", ", ref col);
                MultiFD.WriteF((RichTextBox)null,outF, z.E[r, c], ref col, 0);
                MultiID.WriteTLn((RichTextBox)null,outF, ");", ref col);
            }
        MultiID.writeBool = oldWriteBool;
        MultiID.baseO = oldBaseO;
        MultiFD.fTn = oldTn;
        MultiFD.writeExtra = oldWriteExtra;
        MultiID.nLc = oldNL;
        return;
    }

    // @RepUnitT(x,y) -- Tests y for unit element, using x representation standard.
    public static void RepUnitTN(MultiM x, MultiM y, int zI)
    {
        // Both scalars go to XPCalLst.RepUnitTN; otherwise x and y must share a shape. Each
        // element pair is evaluated into scratch entry tI, which is copied into the matching
        // element of nList[zI], and zI is reshaped only when its shape differs.
        if (x.Rs == 0 && y.Rs == 0)
        {
            XPCalLst.RepUnitTN(x, y, zI);
            return;
        }
        if (x.Rs != y.Rs || x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        int tI;
        // tI is created before the shape fix-up, so every exit after this point has one entry to
        // delete.
        Common.InitNAdd(1, "RepUnitTN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.RepUnitTN(x.E[r, c], y.E[r, c], tI);
                // After an element error the loop stops at once. tI is freed, and zI keeps the
                // elements written so far, with the rest holding whatever they held before.
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Comp(x, y, op, op2) -- compare x and y, base operator op, & alt. operator op2
    public static void CompN(MultiM x, MultiM y, string op,
      string op2, int zI)
    {
        // op and op2 are passed unchanged to the scalar comparison for every element pair, so the
        // result holds one comparison result per position.
        if (x.Rs == 0 && y.Rs == 0)
        {
            XPCalLst.CompN(x, y, op, op2, zI);
            return;
        }
        if (x.Rs != y.Rs || x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        int tI;
        Common.InitNAdd(1, "CompN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.CompN(x.E[r, c], y.E[r, c], op, op2, tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @And(x,y) -- logical and on x and y
    public static void AndN(MultiM x, MultiM y, int zI)
    {
        // Elementwise logical and, with the same shape and error rules as CompN.
        if (x.Rs == 0 && y.Rs == 0)
        {
            XPCalLst.AndN(x, y, zI);
            return;
        }
        if (x.Rs != y.Rs || x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        int tI;
        Common.InitNAdd(1, "AndN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.AndN(x.E[r, c], y.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Or(x,y) -- logical or on x and y
    public static void OrN(MultiM x, MultiM y, int zI)
    {
        // Elementwise logical or, with the same shape and error rules as CompN.
        if (x.Rs == 0 && y.Rs == 0)
        {
            XPCalLst.OrN(x, y, zI);
            return;
        }
        if (x.Rs != y.Rs || x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        int tI;
        Common.InitNAdd(1, "OrN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.OrN(x.E[r, c], y.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @RMul1(a) -- return nList[zI] * a
    public static void RMul1N(int d1, int zI)
    {
        // Like RAdd1N, but the wrapper is set by MultiMD.SetTo1M and multiplied through RMulN.
        MultiM m1 = new MultiM(2);
        MultiMD.SetTo1M(d1, m1);
        RMulN(m1, zI);
        MultiFD.DoneF(m1);
    }

    // @Mul1(x,a) -- return x * a where a is a matrix of dim 1
    public static void Mul1N(MultiF x, int d1, int zI)
    {
        // x is copied into zI first so that RMul1N can multiply in place.
        Calc.SetToN(x, zI);
        RMul1N(d1, zI);
    }

    // @Mul(x,y) -- return x * y
    public static void MulN(MultiM x, MultiM y, int zI)
    {
        // Four cases. Scalar times scalar goes to XPCalLst. A scalar with a matrix, in either
        // order, gives a product shaped like the matrix. Two matrices need x.Cs == y.Rs and give
        // x.Rs x y.Cs, so 2 x 3 times 3 x 1 gives 2 x 1.
        if (x.Rs == 0 && y.Rs == 0)
        {
            XPCalLst.MulN(x, y, zI);
            return;
        }
        if (x.Rs != 0 && y.Rs != 0 && x.Cs != y.Rs)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        if (x.Rs == 0)
        {
            // The scalar-matrix products are made at the current fMC, without expansion or NormN.
            MultiM prod = new MultiM(Calc.fMC, y.Rs, y.Cs);
            MultiMD.MulM(x, y, prod);
            Calc.SetToN(prod, zI);
            return;
        }
        if (y.Rs == 0)
        {
            MultiM prod = new MultiM(Calc.fMC, x.Rs, x.Cs);
            MultiMD.MulM(x, y, prod);
            Calc.SetToN(prod, zI);
            return;
        }
        // Only the matrix-matrix product is computed expanded and normalised afterwards.
        bool oldExpanded = MultiFD.expanded;
        int oldfMC = Calc.fMC;
        int oldmMax = MultiID.mMax;
        XPCalLst.Expand();
        MultiM prodRes = new MultiM(Calc.fMC, x.Rs, y.Cs);
        MultiMD.MulM(x, y, prodRes);
        Calc.SetToN(prodRes, zI);
        MultiFD.expanded = oldExpanded;
        Calc.fMC = oldfMC;
        MultiID.mMax = oldmMax;
        Calc.NormN(zI);
    }

    // @MulQ(p, q) -- multiply quaternions p and q
    public static void MulQN(MultiM x, MultiM y, int zI)
    {
        // x and y go straight to MultiMD.MulQ with no shape check here. The result is always a 4 x
        // 1 column made at expanded precision.
        bool oldExpanded = MultiFD.expanded;
        int oldfMC = Calc.fMC;
        int oldmMax = MultiID.mMax;
        XPCalLst.Expand();
        MultiM z = new MultiM(Calc.fMC, 4, 1);
        MultiMD.MulQ(x, y, z);
        Calc.SetToN(z, zI);
        MultiFD.expanded = oldExpanded;
        Calc.fMC = oldfMC;
        MultiID.mMax = oldmMax;
        Calc.NormN(zI);
    }

    // @RMul(x) -- return nList[zI] * x
    public static void RMulN(MultiM x, int zI)
    {
        // nList[zI] is both the left operand and the destination. MulN builds the product in a
        // separate matrix before SetToN, so the whole input is read first.
        MulN(Common.nList[zI], x, zI);
    }

    // @Sq(x) -- return x * x
    public static void SqN(MultiM x, int zI)
    {
        // Both operands are x, so the matrix case needs a square x.
        MulN(x, x, zI);
    }

    // @RSq() -- operation nList[zI] = (nList[zI]) * (nList[zI]).
    public static void RSqN(int zI)
    {
        // A scalar goes to XPCalLst.RSqN; a matrix must be square. The square is formed by
        // MultiMD.RSqM on an expanded copy m, then stored back and normalised.
        int r = Common.nList[zI].Rs;
        int c = Common.nList[zI].Cs;
        if (r == 0)
        {
            XPCalLst.RSqN(zI);
            return;
        }
        if (r != c)
        {
            MultiMD.ErrNotSquare();
            return;
        }
        bool oldExpanded = MultiFD.expanded;
        int oldfMC = Calc.fMC;
        int oldmMax = MultiID.mMax;
        XPCalLst.Expand();
        MultiM m = new MultiM(Calc.fMC, r, c);
        m &= Common.nList[zI];
        MultiMD.RSqM(m);
        Calc.SetToN(m, zI);
        MultiFD.expanded = oldExpanded;
        Calc.fMC = oldfMC;
        MultiID.mMax = oldmMax;
        Calc.NormN(zI);
    }

    // @Pow(x,p) -- raise x to the generalized power p.
    public static void PowN(MultiM x, MultiM y, int zI)
    {
        // Raises each element of x to the matching element of y, so the exponent must be a matrix
        // of the same shape; a scalar exponent with a matrix base is rejected as incompatible.
        if (x.Rs == 0 && y.Rs == 0)
        {
            XPCalLst.PowN(x, y, zI);
            return;
        }
        if (x.Rs != y.Rs || x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        int tI;
        Common.InitNAdd(1, "PowN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.PowN(x.E[r, c], y.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @RPow(x) -- raise nList[zI] to the generalized power p.
    public static void RPowN(MultiM p, int zI)
    {
        // nList[zI] is the base and p the exponent, with the result written back to zI.
        PowN(Common.nList[zI], p, zI);
    }

    // @PowM(x,p) -- raise x to the p-th matrix power
    public static void PowMN(MultiM x, MultiM y, int zI)
    {
        // Same elementwise layout as PowN, but each pair goes to XPCalLst.PowMN.
        if (x.Rs == 0 && y.Rs == 0)
        {
            XPCalLst.PowMN(x, y, zI);
            return;
        }
        if (x.Rs != y.Rs || x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        int tI;
        Common.InitNAdd(1, "PowMN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.PowMN(x.E[r, c], y.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @RPowM(x) -- raise nList[zI] to the p-th matrix power.
    public static void RPowMN(MultiM p, int zI)
    {
        PowMN(Common.nList[zI], p, zI);
    }

    // @Div(u, d)
    public static void DivN(MultiM u, MultiM d, int zI)
    {
        MultiM q;
        int n = 1;

        // The quotient buffer is sized before MultiMD.DivM fills it: like u when d is a scalar,
        // otherwise n x n with n the larger row count of u and d. Example: u 3 x 1 and d 3 x 3
        // give a 3 x 3 buffer.
        if (d.Rs == 0)
            q = new MultiM(Calc.fMC, u.Rs, u.Cs);
        else
        {
            n = Math.Max(u.Rs, d.Rs);
            q = new MultiM(Calc.fMC, n, n);
        }

        MultiMD.DivM(u, d, q);
        Calc.SetToN(q, zI);
    }

    // @DivRem(x,y) -- like DivInt() but also returns remainder. In result(2).
    public static void DivRemN(MultiM x, MultiM y, int zI)
    {
        // Elementwise quotient and remainder. Quotients go to zI and remainders to the list entry
        // named Re, so zI may not be Re itself.
        if (x.Rs == 0 && y.Rs == 0)
        {
            XPCalLst.DivRemN(x, y, zI);
            return;
        }
        if (x.Rs != y.Rs || x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        int zReI;
        Common.LFindAdd("Re", out zReI);
        if (zReI == zI)
        {
            MultiID.MuWriteErr("Cannot set same location to both quotient and remainder, continuing...");
            return;
        }
        int tI;
        Common.InitNAdd(1, "DivRemN-tI", out tI);
        int tRemI;
        Common.InitNAdd(1, "DivRemN-x2MI", out tRemI);
        MatrixN(x.Rs, x.Cs, tRemI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                // The scalar DivRemN writes the quotient into tI and leaves the remainder in Re.
                // Both are read back at once, before the next element overwrites Re.
                XPCalLst.DivRemN(x.E[r, c], y.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tRemI);
                    Common.LDelete(tI);
                    // On error both outputs become scalar zero instead of keeping partial results.
                    Calc.SetToN(MultiMD.mZero, zReI);
                    Calc.SetToN(MultiMD.mZero, zI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
                XPCalLst.SetToNM(Common.nList[zReI], Common.nList[tRemI].E[r, c]);
            }
        // Re receives the whole remainder matrix only after every element has succeeded.
        Calc.SetToII(tRemI, zReI);
        Common.LDelete(tRemI);
        Common.LDelete(tI);
    }

    // @DivInt(x, y) -- integer division
    public static void DivIntN(MultiM x, MultiM y, int zI)
    {
        // Elementwise integer division with the same shape and error rules as DivN's neighbours;
        // only the quotient is kept.
        if (x.Rs == 0 && y.Rs == 0)
        {
            XPCalLst.DivIntN(x, y, zI);
            return;
        }
        if (x.Rs != y.Rs || x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        int tI;
        Common.InitNAdd(1, "DivIntN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);

        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.DivIntN(x.E[r, c], y.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @RDiv(d) -- return nList[zI] / d
    public static void RDivN(MultiM d, int zI)
    {
        // nList[zI] is the dividend and d the divisor, with the result written back to zI.
        DivN(Common.nList[zI], d, zI);
    }

    // @FacS(x, MBFlag, FMBI) -- factorial function
    public static void FacSN(MultiM x, int zI, bool MFlag, int fMBI)
    {
        // MFlag and fMBI pass unchanged to the scalar factorial for each element.
        if (x.Rs == 0)
        {
            XPCalLst.FacSN(x, zI, MFlag, fMBI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "FacN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.FacSN(x.E[r, c], tI, MFlag, fMBI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Fac2(x,y, MFlag) -- (x!+y!) [(x+y)!]/{(x-y)! (y!)}
    public static void Fac2N(MultiM x, MultiM y, int zI, bool MFlag)
    {
        // Two-operand factorial form; x and y must be both scalars or one shape, and MFlag passes
        // through.
        if (x.Rs == 0 && y.Rs == 0)
        {
            XPCalLst.Fac2N(x, y, zI, MFlag);
            return;
        }
        if (x.Rs != y.Rs || x.Cs != y.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }
        int tI;
        Common.InitNAdd(1, "Fac2N-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.Fac2N(x.E[r, c], y.E[r, c], tI, MFlag);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Fac(x,MFlag,FMBI) -- Function x! (full precision)
    public static void FacN(MultiM x, int zI, bool MFlag, int fMBI)
    {
        // Full-precision factorial per element; MFlag and fMBI pass through as in FacSN.
        if (x.Rs == 0)
        {
            XPCalLst.FacN(x, zI, MFlag, fMBI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "FacN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.FacN(x.E[r, c], tI, MFlag, fMBI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @AFib(x) -- x-th Fibonacci (full precision)
    public static void AFibN(MultiM x, int zI)
    {
        // Full-precision Fibonacci per element, through scratch entry tI.
        if (x.Rs == 0)
        {
            XPCalLst.AFibN(x, zI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "AFibN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.AFibN(x.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Fib(x) -- x-th Fibonacci
    public static void FibN(MultiM x, int zI)
    {
        // Fibonacci per element, using the scalar XPCalLst.FibN.
        if (x.Rs == 0)
        {
            XPCalLst.FibN(x, zI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "FibN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.FibN(x.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @RIsFib() -- Sets nList[zI] with 1 if it is in the Fibo. series
    public static void RIsFibN(int zI)
    {
        // Matrices are refused here; only a scalar entry is passed to the scalar test.
        if (Common.nList[zI].Rs != 0)
        {
            MultiMD.ErrNotScalar();
            return;
        }
        XPCalLst.RIsFibN(zI);
        return;
    }

    // @RIsFib2() -- Sets nList[zI] with 1 if it is in the Fibo. 2-prime series
    public static void RIsFib2N(int zI)
    {
        // Scalar-only, like RIsFibN.
        if (Common.nList[zI].Rs != 0)
        {
            MultiMD.ErrNotScalar();
            return;
        }
        XPCalLst.RIsFib2N(zI);
        return;
    }

    // @Lerch1(x,s,a,T) Function Lerch-T(x,s,a) (full precision)
    public static void Lerch1(MultiM x, MultiM s, MultiM a, bool T, int zI)
    {
        // Three-argument elementwise form. x, s and a must all be scalars or all share one shape,
        // and T passes through unchanged.
        if (x.Rs == 0 && s.Rs == 0 && a.Rs == 0)
        {
            XPCalLst.Lerch1(x, s, a, T, zI);
            return;
        }

        if (x.Rs != s.Rs || x.Rs != a.Rs ||
          x.Cs != s.Cs || x.Cs != a.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }

        int tI;
        Common.InitNAdd(1, "Lerch1-tI", out tI);

        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);

        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.Lerch1(x.E[r, c], s.E[r, c], a.E[r, c], T, tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Lerch(x,s,a,T) Function Lerch-T(x,s,a) (Stingy precision)
    public static void Lerch(MultiM x, MultiM s, MultiM a, bool T, int zI)
    {
        // Same layout as Lerch1, calling the scalar XPCalLst.Lerch.
        if (x.Rs == 0 && s.Rs == 0 && a.Rs == 0)
        {
            XPCalLst.Lerch(x, s, a, T, zI);
            return;
        }

        if (x.Rs != s.Rs || x.Rs != a.Rs ||
          x.Cs != s.Cs || x.Cs != a.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }

        int tI;
        Common.InitNAdd(1, "Lerch-tI", out tI);

        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);

        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.Lerch(x.E[r, c], s.E[r, c], a.E[r, c], T, tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Lerch2(x,s,a,T) Function Lerch-T(x,s,a) (Lavish precision)
    public static void Lerch2(MultiM x, MultiM s, MultiM a, bool T, int zI)
    {
        // Same layout as Lerch1, calling the scalar XPCalLst.Lerch2.
        if (x.Rs == 0 && s.Rs == 0 && a.Rs == 0)
        {
            XPCalLst.Lerch2(x, s, a, T, zI);
            return;
        }

        if (x.Rs != s.Rs || x.Rs != a.Rs ||
          x.Cs != s.Cs || x.Cs != a.Cs)
        {
            MultiMD.ErrIncompatible();
            return;
        }

        int tI;
        Common.InitNAdd(1, "Lerch2-tI", out tI);

        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);

        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.Lerch2(x.E[r, c], s.E[r, c], a.E[r, c], T, tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @RPYM(r, p, y) -- Rotation about x, y, and z planes
    public static void RPYMN(MultiM r, MultiM p, MultiM y, int zI)
    {
        int tI;
        // Builds three 3 x 3 rotations from the scalar angles r, p and y and returns Y·P·R.
        // Elements not set below keep what MatrixN put there, and tI receives each sine and cosine
        // in turn.
        Common.InitNAdd(1, "RPYMN-tI", out tI);
        int rI;
        Common.InitNAdd(1, "RPYMN-rI", out rI);

        MatrixN(3, 3, rI);
        // R = [[1,0,0],[0,cos r,sin r],[0,-sin r,cos r]]; the lower sine is the negated upper one,
        // and the second cosine is a copy of the first.
        CosN(r, tI);
        XPCalLst.SetToNM(Common.nList[tI], Common.nList[rI].E[1, 1]);
        SinN(r, tI);
        XPCalLst.SetToNM(Common.nList[tI], Common.nList[rI].E[1, 2]);
        XPCalLst.SetToNM(-Common.nList[rI].E[1, 2], Common.nList[rI].E[2, 1]);
        XPCalLst.SetToNM(Common.nList[rI].E[1, 1], Common.nList[rI].E[2, 2]);
        XPCalLst.SetToNM(MultiFD.fOne, Common.nList[rI].E[0, 0]);

        int pI;
        Common.InitNAdd(1, "RPYMN-pI", out pI);
        MatrixN(3, 3, pI);
        // P = [[cos p,0,-sin p],[0,1,0],[sin p,0,cos p]].
        CosN(p, tI);
        XPCalLst.SetToNM(Common.nList[tI], Common.nList[pI].E[0, 0]);
        SinN(p, tI);
        XPCalLst.SetToNM(Common.nList[tI], Common.nList[pI].E[2, 0]);
        XPCalLst.SetToNM(-Common.nList[pI].E[2, 0], Common.nList[pI].E[0, 2]);
        XPCalLst.SetToNM(Common.nList[pI].E[0, 0], Common.nList[pI].E[2, 2]);
        XPCalLst.SetToNM(MultiFD.fOne, Common.nList[pI].E[1, 1]);

        int yI;
        Common.InitNAdd(1, "RPYMN-yI", out yI);
        MatrixN(3, 3, yI);
        // Y = [[cos y,sin y,0],[-sin y,cos y,0],[0,0,1]].
        CosN(y, tI);
        XPCalLst.SetToNM(Common.nList[tI], Common.nList[yI].E[0, 0]);
        SinN(y, tI);
        XPCalLst.SetToNM(Common.nList[tI], Common.nList[yI].E[0, 1]);
        XPCalLst.SetToNM(-Common.nList[yI].E[0, 1], Common.nList[yI].E[1, 0]);
        XPCalLst.SetToNM(Common.nList[yI].E[0, 0], Common.nList[yI].E[1, 1]);
        XPCalLst.SetToNM(MultiFD.fOne, Common.nList[yI].E[2, 2]);

        // Y·P is formed first and R is applied last. MulN writes each product back into yI, which
        // works because MulN builds the product in a separate matrix.
        MulN(Common.nList[yI], Common.nList[pI], yI);
        MulN(Common.nList[yI], Common.nList[rI], yI);
        Calc.SetToII(yI, zI);
        Common.LDelete(yI);
        Common.LDelete(pI);
        Common.LDelete(rI);
        Common.LDelete(tI);

    }

    // @Gam(x) -- Gamma function
    public static void GamN(MultiM x, int zI)
    {
        // Elementwise Gamma function through scratch entry tI.
        if (x.Rs == 0)
        {
            XPCalLst.GamN(x, zI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "GamN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.GamN(x.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Beta(x) -- Beta [2] function
    public static void BetaN(MultiM x, int zI)
    {
        // Elementwise form of the one-argument Beta routine.
        if (x.Rs == 0)
        {
            XPCalLst.BetaN(x, zI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "BetaN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.BetaN(x.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @BetaL(x) -- return log Beta [2] function
    public static void BetaL(MultiM x, int zI)
    {
        // Unlike its neighbours, the scalar BetaL is given the MultiM in nList[zI] or tI directly,
        // not a list index.
        if (x.Rs == 0)
        {
            XPCalLst.BetaL(x, Common.nList[zI]);
            return;
        }
        int tI;
        Common.InitNAdd(1, "BetaL-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.BetaL(x.E[r, c], Common.nList[tI]);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Erf(x) -- Erf (Erf) function
    public static void ErfN(MultiM x, int zI)
    {
        // Elementwise error function.
        if (x.Rs == 0)
        {
            XPCalLst.ErfN(x, zI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "ErfN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.ErfN(x.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @ErfC(x) -- Error function; complement.
    public static void ErfCN(MultiM x, int zI)
    {
        // Elementwise complementary error function.
        if (x.Rs == 0)
        {
            XPCalLst.ErfCN(x, zI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "ErfCN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.ErfCN(x.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Eta(x) -- Eta function
    public static void EtaN(MultiM x, int zI)
    {
        // Elementwise Eta function.
        if (x.Rs == 0)
        {
            XPCalLst.EtaN(x, zI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "EtaN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.EtaN(x.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Lambda(x) -- Lambda function
    public static void LambdaN(MultiM x, int zI)
    {
        // Elementwise Lambda function.
        if (x.Rs == 0)
        {
            XPCalLst.LambdaN(x, zI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "LambdaN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.LambdaN(x.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Zeta(x) --  Riemann Zeta function
    public static void ZetaN(MultiM x, int zI)
    {
        // Elementwise Riemann zeta.
        if (x.Rs == 0)
        {
            XPCalLst.ZetaN(x, zI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "ZetaN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.ZetaN(x.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @GamN1(x) -- 1/GamN(x) function
    public static void GamN1(MultiM x, int zI)
    {
        // Elementwise form of GamN1.
        if (x.Rs == 0)
        {
            XPCalLst.GamN1(x, zI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "GamN1-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.GamN1(x.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @Psi(x) -- Psi (digamma) function
    public static void PsiN(MultiM x, int zI)
    {
        // Elementwise digamma.
        if (x.Rs == 0)
        {
            XPCalLst.PsiN(x, zI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "PsiN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.PsiN(x.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @RFac() -- operation nList[zI] = (nList[zI])! (full precision).
    public static void RFacN(int zI)
    {
        // fMBI is fixed at 1 and MFlag is false, so the plain full-precision factorial is taken of
        // every element in place.
        int fMBI = 1;
        FacN(Common.nList[zI], zI, false, fMBI);
    }

    // @RFacS() -- operation nList[zI] = (nList[zI])! Stingy precision
    public static void RFacSN(int zI)
    {
        // Same fixed arguments as RFacN, using the stingy factorial.
        int fMBI = 1;
        FacSN(Common.nList[zI], zI, false, fMBI);
    }

    // @RAFib() -- operation nList[zI] = (nList[zI])-th Fibonacci(full precision).
    public static void RAFibN(int zI)
    {
        AFibN(Common.nList[zI], zI);
    }

    // @RFib() -- operation nList[zI] = (nList[zI])-th Fibonacci
    public static void RFibN(int zI)
    {
        FibN(Common.nList[zI], zI);
    }

    // @RFacMB() -- operation nList[zI] = (nList[zI])! using MuSimp facility.
    public static void RFacMBN(int zI)
    {
        int fmbi;
        // The modular form runs only when Common.FMBIok accepts zI and supplies fmbi; otherwise zI
        // is left unchanged.
        if (Common.FMBIok(zI, out fmbi))
            FacN(Common.nList[zI], zI, true, fmbi);
    }

    // @RFacMBS() -- operation nList[zI] = (nList[zI])! (Stingy)
    //   using MuSimp facility.
    public static void RFacMBSN(int zI)
    {
        int fmbi;
        // Stingy version of RFacMBN, with the same FMBIok gate.
        if (Common.FMBIok(zI, out fmbi))
            FacSN(Common.nList[zI], zI, true, fmbi);
    }

    // @RBeta() -- operation nList[zI] = beta(x)
    public static void RBetaN(int zI)
    {
        // This and the R wrappers after it apply the named function to nList[zI] and write the
        // result back to the same entry.
        BetaN(Common.nList[zI], zI);
    }

    // @RErf() -- operation nList[zI] = Erf(x)
    public static void RErfN(int zI)
    {
        ErfN(Common.nList[zI], zI);
    }

    // @RErfC() -- operation nList[zI] = Erf[complement] (x)
    public static void RErfCN(int zI)
    {
        ErfCN(Common.nList[zI], zI);
    }

    // @REta -- operation nList[zI] = Eta(x)
    public static void REtaN(int zI)
    {
        EtaN(Common.nList[zI], zI);
    }

    // @RLambda() -- operation nList[zI] = Lambda(x)
    public static void RLambdaN(int zI)
    {
        LambdaN(Common.nList[zI], zI);
    }

    // @RZeta(x) -- operation nList[zI] = Zeta(x)
    public static void RZetaN(int zI)
    {
        ZetaN(Common.nList[zI], zI);
    }

    // @RGam() -- operation nList[zI] = Gam(x)
    public static void RGamN(int zI)
    {
        GamN(Common.nList[zI], zI);
    }

    // @RGamN1() -- operation nList[zI] = GamN1(x)
    public static void RGamN1(int zI)
    {
        GamN1(Common.nList[zI], zI);
    }

    // @RPsi() -- operation nList[zI] = Psi(x)
    public static void RPsiN(int zI)
    {
        PsiN(Common.nList[zI], zI);
    }

    // @SqRoot(x) -- return the sqrt
    public static void SqRootN(MultiM x, int zI)
    {
        // Elementwise square root through scratch entry tI.
        if (x.Rs == 0)
        {
            XPCalLst.SqRootN(x, zI);
            return;
        }
        int tI;
        Common.InitNAdd(1, "SqRootN-tI", out tI);
        if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
            MatrixN(x.Rs, x.Cs, zI);
        for (int r = 0; r < x.Rs; r++)
            for (int c = 0; c < x.Cs; c++)
            {
                XPCalLst.SqRootN(x.E[r, c], tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @RCuRt() -- operation nList[zI] = cube root (nList[zI])
    public static void RCuRtN(int zI)
    {
        // In-place cube root. Each element is copied into tI, XPCalLst.RCuRtN works on that entry,
        // and the result replaces the element. No reshape is needed because input and output are
        // the same entry.
        int rs = Common.nList[zI].Rs;
        if (rs == 0)
        {
            XPCalLst.RCuRtN(zI);
            return;
        }
        int cs = Common.nList[zI].Cs;
        int tI;
        Common.InitNAdd(1, "RCuRtN-tI", out tI);
        for (int r = 0; r < rs; r++)
            for (int c = 0; c < cs; c++)
            {
                XPCalLst.SetToNM(Common.nList[zI].E[r, c], Common.nList[tI]);
                XPCalLst.RCuRtN(tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
            }
        Common.LDelete(tI);
    }

    // @RSqRt() -- operation nList[zI] = sqrt (nList[zI])
    public static void RSqRtN(int zI)
    {
        SqRootN(Common.nList[zI], zI);
    }

    // @RSqRtRem() -- operation nList[zI] = sqrt (nList[zI])
    //    and remainder sent to Re.
    public static void RSqRtRemN(int zI)
    {
        // Like DivRemN: roots go back into zI and remainders to the list entry Re, which may not
        // be zI. Each element is copied into tI, where the scalar routine leaves the root, and the
        // remainder is left in Re.
        int rs = Common.nList[zI].Rs;
        if (rs == 0)
        {
            XPCalLst.RSqRtRemN(zI);
            return;
        }
        int zReI;
        Common.LFindAdd("Re", out zReI);
        if (zReI == zI)
        {
            MultiID.MuWriteErr("Cannot set same location to both SqRt and remainder, continuing...");
            return;
        }
        int tI;
        Common.InitNAdd(1, "RSqRtRemN-tI", out tI);
        int tRemI;
        Common.InitNAdd(1, "RSqRtRemN-reMI", out tRemI);
        MatrixN(Common.nList[zI].Rs, Common.nList[zI].Cs, tRemI);
        for (int r = 0; r < Common.nList[zI].Rs; r++)
            for (int c = 0; c < Common.nList[zI].Cs; c++)
            {
                Calc.SetToN(Common.nList[zI].E[r, c], tI);
                XPCalLst.RSqRtRemN(tI);
                if (MultiID.muErr)
                {
                    Common.LDelete(tRemI);
                    Common.LDelete(tI);
                    // An error replaces both zI and Re with scalar zero.
                    Calc.SetToN(MultiMD.mZero, zReI);
                    Calc.SetToN(MultiMD.mZero, zI);
                    return;
                }
                XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
                XPCalLst.SetToNM(Common.nList[zReI], Common.nList[tRemI].E[r, c]);
            }
        Calc.SetToII(tRemI, zReI);
        Common.LDelete(tRemI);
        Common.LDelete(tI);
    }

	// @Solve(x,y) //solves x*out = y where y is a matrix
	public static void SolveN(MultiM x, MultiM y, int zI)
	{
		// x must be square and y an n x 1 column. The system is solved by LU decomposition of an
		// expanded copy of x, then back-substitution on an expanded copy of y, so neither input
		// changes.
		if (x.Rs != x.Cs || y.Rs != x.Rs || y.Cs != 1)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		int n = x.Rs;
		MultiM u = new MultiM(Calc.fMC, n, n);
		u&=x;
		int[] index = new int[n];
		MultiF d = new MultiF();
		bool err;
		MultiMD.LUdecomp(u, index, d, out err);
		// A singular x reports an error and stores no new value in zI; NormN below still runs on
		// the entry.
		if (err) MultiMD.ErrSingular();
		else
		{
			MultiM result = new MultiM(Calc.fMC, n, 1);
			result&=y;
			// LUbackSub overwrites result with the solution, using u and index from LUdecomp.
			MultiMD.LUbackSub(u, index, result);
			Calc.SetToN(result, zI);
		}
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}

	// @SolveH(x) -- Return basis for nullspace of matrix x
	public static void SolveH(MultiM x, MultiM z)
	{
		// Nullspace by singular value decomposition: the columns of V whose singular value rounds
		// to zero at the caller's precision span the nullspace.
		int xr = x.Rs;
		int xc = x.Cs;
		if (xr == 0)
		{
			MultiMD.ErrNotMatrix();
			return;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		int i;
		int j;
		int k;
		MultiF s = new MultiF();
		// SVD needs at least as many rows as columns, so a wide x gets extra rows that are never
		// written; 2 x 3 becomes 3 x 3.
		if (xr < xc) xr = xc;
		MultiM u = new MultiM(Calc.fMC, xr, xc);
		MultiM w = new MultiM(Calc.fMC, 1, xc);
		MultiM v = new MultiM(Calc.fMC, xc, xc);
		for (i = 0; i < x.Rs; i++)
			for (j = 0; j < xc; j++)
				MultiFD.SetToF(x.E[i, j], u.E[i, j]);
		SVD(u, w, v);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax=oldmMax;
		// w is rounded at the caller's precision so that the zero test below is exact, and
		// precision is then expanded again for the rest.
		Calc.NormNM(w);
		XPCalLst.Expand();
		// Columns with a nonzero singular value are removed, scanning from the highest index down
		// so that a deletion never shifts a column still to be checked.
		for(i=xc-1;i>=0;i--)
			if(w.E[0,i]!=MultiFD.fZero)
				Del(v,i,v);
		// v.Cs is read after the deletions, so bs is xc x (number of remaining columns).
		MultiM bs=new MultiM(1,xc,v.Cs);
		for(k=0;k<v.Cs;k++)
			for(j=0;j<xc;j++)
				XPCalLst.SetToNM(v.E[j,k],bs.E[j,k]);
		// The columns are normalised with fMC lowered by fGuard, then fMC is put back.
		Calc.fMC-=MultiFD.fGuard;
		Calc.NormNMCol( bs);
		Calc.fMC+=MultiFD.fGuard;
		bool nfFlag=false;
		// Each column is divided by its last nonzero entry so that entry becomes 1, giving every
		// vector a fixed scaling for the duplicate test below.
		for(k=bs.Cs-1;k>=0;k--)
		{
			XPCalLst.SetToNM(MultiFD.fOne,s);   //s=one
			for(j=xc-1;j>=0;j--)
				if(bs.E[j,k]!=MultiFD.fZero)
				{
					XPCalLst.SetToNM(bs.E[j,k],s);
					break;
				}
			if(s==MultiFD.fZero)
			{
				Del(bs,k,bs);
				nfFlag=true;
			}
			else for(j=0;j<xc;j++)
				XPCalLst.SetToNM(bs.E[j,k]/s,bs.E[j,k]);
		}
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax=oldmMax;
		Calc.NormNM(bs);
		// Adjacent columns that match in every row are duplicates. The later one is removed and
		// the message below is triggered.
		for(k=bs.Cs-1;k>0;k--)  //delete identical vectors
		{
			i=0;
			for(j=0;j<xc;j++)
			{
				if(!(bs.E[j,k]==bs.E[j,k-1])) break;
				i++;
			}
			if(i==xc)
			{
				Del(bs,k,bs);
				nfFlag=true;
			}
		}
		Calc.SetToNM(bs, z);
		// The message goes through MultiID.WriteLn and does not set an error.
		if(nfFlag) MultiID.WriteLn("Not all vectors found");
    }

	// @SolveHN(x) -- Return basis for nullspace of matrix x
	public static void SolveHN(MultiM x, int zI)
	{
		if (x.Rs == 0)
		{
			MultiMD.ErrNotMatrix();
			return;
		}
		MultiM z=new MultiM();
		SolveH(x,z);
		Calc.SetToN(z, zI);
    }

	public static int Get1InM(int low, int high, MultiM z)
	{
		// Reads an int from scalar z and clamps it to [low, high]; a non-scalar z gives low. When
		// N + C exceeds 1 the value is not converted but replaced by 100000000 with z's sign S,
		// and the clamp then sends it to high or low. Example: low 1, high 5 and z = 7 give 5.
		if (z.Rs != 0) return low;
		int v;
		if (z.N + z.C > 1)
		{
			v = 100000000;
			if (z.S) v = -v;
		}
		else MultiFD.Get1F(out v, z);

		if (v < low) return low;
		if (v > high) return high;
		return v;
	}

	// @SortC(x) -- Sort columns ascend.
	public static void SortC(MultiM x)
	{
		// Sorts each column over all rows by passing 1 and Rs as the user range.
		MultiM rF = new MultiM(2);
		MultiFD.SetTo1F(x.Rs, rF);
		SortCS(x, MultiMD.mOne, rF);
	}

	// @SortCS(x, leftM, rightM) -- Sort columns ascend from leftM to rightM
	public static void SortCS(MultiM x, MultiM leftM, MultiM rightM)
	{
		// swapped is cleared first so that the message reflects this call only.
		swapped = false;
		if (x.Rs == 0) return;
		// Both bounds are user row numbers clamped to 1..Rs, and a non-scalar rightM selects Rs.
		int left = Get1InM(1, x.Rs, leftM);
		left -= uFirst;
		int right = Get1InM(1, x.Rs, rightM);
		if (rightM.Rs != 0)
			right = x.Rs;
		right -= uFirst;
		// Reversed bounds are swapped instead of rejected, so left 4 and right 2 sort rows 2 to 4.
		if (left > right)
		{
			int t;
			t = left;
			left = right;
			right = t;
		}
		// Every column is sorted on its own over the same row range, so the elements of a row do
		// not stay together.
		for (int col = 0; col < x.Cs; col++)
			QuickSortC(x, left, right, col);
 		// Both messages are suppressed when Common.quiet is set.
 		if(swapped && !Common.quiet) MultiID.WriteLn(
				"SortC: Some elements were swapped");
 		if(!swapped && !Common.quiet) MultiID.WriteLn(
            "SortC: No elements were swapped");
	}

	// @SortR(x) -- Sort rows ascend.
	public static void SortR(MultiM x)
	{
		// Sorts each row over all columns by passing 1 and Cs as the user range.
		MultiM rF = new MultiM(2);
		MultiFD.SetTo1F(x.Cs, rF);
		SortRS(x, MultiMD.mOne, rF);
	}
	
	// @SortRS(x, leftM, rightM) -- Sort rows ascend from leftM to rightM
	public static void SortRS(MultiM x, MultiM leftM, MultiM rightM)
	{
		// Row counterpart of SortCS. The bounds are column numbers clamped to 1..Cs, and each row
		// is sorted on its own.
		swapped = false;
		if (x.Rs == 0) return;
		int left = Get1InM(1, x.Cs, leftM);
		left -= uFirst;
		int right = Get1InM(1, x.Cs, rightM);
		if (rightM.Rs != 0)
			right = x.Cs;
		right -= uFirst;
		if (left > right)
		{
			int t;
			t = left;
			left = right;
			right = t;
		}
		for (int row = 0; row < x.Rs; row++)
			QuickSortR(x, left, right, row);
  		if(swapped && !Common.quiet) MultiID.WriteLn(
				"SortR: Some elements were swapped");
 		if(!swapped && !Common.quiet) MultiID.WriteLn(
            "SortR: No elements were swapped");
    }

	// @Image(x) -- Find image space of matrix x
	public static void Image(MultiM x, MultiM z)
	{
		// Picks the columns of x that hold pivots in RREF(x). In each row the scan looks for the
		// first entry equal to 1 at or right of the previous pivot column, and copies that column
		// of the original x.
		int maR = x.Rs;
		int maC = x.Cs;
		if (maR == 0)
		{
			MultiMD.ErrNotMatrix();
			return;
		}
		MultiM mT = new MultiM();
		MultiM mOut = new MultiM(1,maR,maC);
		RREF(x, mT);
		// c is shared across rows, so each pivot is searched to the right of the last one, and o
		// counts the columns written. Example: an RREF of [[1,2,0],[0,0,1]] selects columns 0 and
		// 2 of x.
		int c = 0, o = 0;
		for (int r = 0; r < maR; r++)
		{
			for (; c < maC; c++)
			{
				if (mT.E[r, c] == MultiFD.fOne)
				{
					for (int rr = 0; rr < maR; rr++)
						XPCalLst.SetToNM(x.E[rr, c], mOut.E[rr, o]);
					o++;
					c++;
					break;
				}
			}
		}
		// mOut was allocated with all Cs columns; setting Cs to o limits it to the columns filled.
		mOut.Cs = o;
		Calc.SetToNM(mOut, z);
		return;
	}

	// @ImageN(x) -- operation nList[zI] = Image(nList[zI])
	public static void ImageN(MultiM x, int zI)
	{
		if (x.Rs == 0)
		{
			MultiMD.ErrNotMatrix();
			return;
		}
		MultiM t = new MultiM();
		Image(x, t);
		Calc.SetToN(t, zI);
		return;
	}

	// @RankN(x) -- operation nList[zI] = rank(nList[zI])
	public static void RankN(MultiM x, int zI)
	{
		// Rank is the row count minus the number of all-zero rows at the bottom of RREF(x).
		// Example: [[1,2],[2,4]] reduces to [[1,2],[0,0]], giving 1.
		int r = x.Rs;
		int c = x.Cs;
		if (r == 0)
		{
			MultiMD.ErrNotMatrix();
			return;
		}
		int rank = r;
		bool allZero = true;
		MultiM rr = new MultiM();
		RREF(x,rr);
		for (int rw = (r - 1); rw >= 0; rw--)
		{
			for (int col = 0; col < c; col++)
				if (rr.E[rw, col] != MultiFD.fZero)
				{
					allZero = false;
					break;
				}
			if (!allZero) break;
			rank--;
		}
		// The rank is returned as a scalar in V[0] after zI is cleared.
		Calc.ClearN(zI);
		Common.nList[zI].V[0] = rank;
	}

	public static MultiF Abs(MultiF x)
	{
		// Returns -x for a negative x and x itself otherwise.
		if (x < MultiFD.fZero) return -x;
		return x;
	}

	public static MultiF Max(MultiF x, MultiF y)
	{
		// Returns x on ties.
		if (x >= y) return x;
		return y;
	}

	public static MultiF Sign(MultiF x, MultiF y)
	{
		// Returns x when x is zero or y is nonnegative, otherwise -x. SVD calls it with x = 1, so
		// Sign(1, -3) gives -1 and Sign(1, 0) gives 1.
		if (x == MultiFD.fZero || y >= MultiFD.fZero)
			return x;
		return -x;
	}

	public static MultiF Pythag(MultiF x, MultiF y)
	{
		// Returns sqrt(x² + y²). A zero argument returns the absolute value of the other without a
		// square root; otherwise the sum is formed at the current fMC.
		if (x == MultiFD.fZero)
			return Abs(y);
		if (y == MultiFD.fZero)
			return Abs(x);
		MultiF t=new MultiF(Calc.fMC);
		t=x*x+y*y;
		MultiFD.SqRootF(t, t);
		return t;
	}

	public static void SortUWV(MultiM u, MultiM w, MultiM v)
	{
		// Insertion sort of the singular values in w into ascending order. Every move of a value
		// carries the matching columns of u (m rows) and v (n rows) with it, so A = U diag(w) V^T
		// still holds.
		int m=u.Rs;
		int n=u.Cs;
		int i, j, k;
		MultiF wTemp=new MultiF(1);
		MultiM col1=new MultiM(1,m,1);
		MultiM col2=new MultiM(1,n,1);
		for(j=1;j<n;j++)
		{
			// The value and both columns at j are held aside in wTemp, col1 and col2 while larger
			// entries shift right.
			XPCalLst.SetToNM(w.E[0,j],wTemp);
			for(k=0;k<m;k++) XPCalLst.SetToNM(u.E[k,j],col1.E[k,0]);
			for(k=0;k<n;k++) XPCalLst.SetToNM(v.E[k,j],col2.E[k,0]);
			i=j-1;
			for(;i>=0;i--)
			{
				// Using <= stops at equal values, so equal singular values keep their order.
				if(w.E[0,i]<=wTemp) break;
				XPCalLst.SetToNM(w.E[0,i],w.E[0,i+1]);
				for(k=0;k<m;k++) XPCalLst.SetToNM(u.E[k,i],u.E[k,i+1]);
				for(k=0;k<n;k++) XPCalLst.SetToNM(v.E[k,i],v.E[k,i+1]);
			}
			XPCalLst.SetToNM(wTemp,w.E[0,i+1]);
			for(k=0;k<m;k++) XPCalLst.SetToNM(col1.E[k,0],u.E[k,i+1]);
			for(k=0;k<n;k++) XPCalLst.SetToNM(col2.E[k,0],v.E[k,i+1]);
		}
	}

	//@SVDN(x) -- singular value decomposition (returns only w (W transpose))
	public static void SVDN(MultiM x, int zI)
	{
		// Returns w to zI and also stores U, W and V in the list entries MatU, MatW and MatV,
		// which LFindAdd creates when needed. A wide x is padded to as many rows as columns, as in
		// SolveH.
		int xr = x.Rs;
		int xc = x.Cs;
		if (xr == 0)
		{
			MultiMD.ErrNotMatrix();
			return;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		int i;
		int j;

		if (xr < xc) xr = xc;
		MultiM u = new MultiM(Calc.fMC, xr, xc);
		MultiM w = new MultiM(Calc.fMC, 1, xc);
		MultiM v = new MultiM(Calc.fMC, xc, xc);
		for (i = 0; i < x.Rs; i++)
			for (j = 0; j < xc; j++)
				MultiFD.SetToF(x.E[i, j], u.E[i, j]);
		SVD(u, w, v);
		// The results are stored at the restored fMC without a NormN step.
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax=oldmMax;
		int uI;
		Common.LFindAdd("MatU", out uI);
		int wI;
		Common.LFindAdd("MatW", out wI);
		int vI;
		Common.LFindAdd("MatV", out vI);
		Calc.SetToN(u, uI);
		Calc.SetToN(w, wI);
		Calc.SetToN(v, vI);
		Calc.SetToN(w, zI);
  }

	public static MultiF FacF(MultiF x)
	{
		// Scalar factorial helper. It runs the stingy factorial into a scratch entry and returns a
		// fresh copy made at the current fMC.
		int tI;
		Common.InitNAdd(1, "FacF-zI", out tI);
		XPCalLst.FacSN(x, tI, false, 0);
		MultiF z=new MultiF(Calc.fMC);
		XPCalLst.SetToNM(Common.nList[tI], z);
		Common.LDelete(tI);
		return z;
	}

	public static MultiF PowNF(MultiF b, MultiF p)
	{
		// Wraps XPCalLst.PowNF so the power can be used inside an expression.
		MultiF z=new MultiF(Calc.fMC);
		XPCalLst.PowNF(b, p, z);
		return z;
	}

	// @Legen(x,z)
	public static void Legen(MultiM x, MultiM z)
	{
		// Builds the coefficients of the degree-n Legendre polynomial as an (n + 1) x 1 column,
		// highest power first, where n is the integer part of x. Rows at odd offsets from the top
		// are not written here.
		if (x.Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}
		MultiF a=new MultiF();
		MultiF b=new MultiF();
		MultiFD.IntF(x,a);
		int maxK;
		MultiFD.Get1F(out maxK, a);
		if (maxK < 0)
		{
			MultiID.MuWriteErr("Legen: argument must be >= 0");
			return;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiF f2 = new MultiF();
		MultiF k = new MultiF();
		MultiM L = new MultiM(1, maxK + 1, 1);
		// The leading coefficient is (2n)!/(2^n (n!)²); n = 2 gives 24/16 = 1.5.
		XPCalLst.SetToNM(FacF(a+a) / (PowNF(MultiFD.fTwo, a) * PowNF(FacF(a),MultiFD.fTwo)),L.E[0,0]);
		// Each step fills the coefficient of x^v from the one of x^(v+2): c_v =
		// -c_(v+2)(v+2)(v+1)/((n - v)(n + v + 1)). For n = 2, v = 0 gives -1.5·2·1/(2·3) = -0.5,
		// so the column is [1.5, 0, -0.5].
		for (int v = maxK - 2; v >= 0; v-=2)
		{
			MultiFD.SetTo1F(v,b);
			XPCalLst.SetToNM(-L.E[maxK-v-2,0] * (b + MultiFD.fTwo) * (b + MultiFD.fOne)/((a - b) * (a + b + MultiFD.fOne)), L.E[maxK - v, 0]);
		}
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.SetToNM(L,z);
	}

	// @LegenN(x,zI)
	public static void LegenN(MultiM x, int zI)
	{
		if (x.Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}
	  MultiM z=new MultiM();
		Legen(x, z);
		Calc.SetToN(z, zI);
	}

	// @Cheby(x, z)
	public static void Cheby(MultiM x, MultiM z)
	{
		// Builds coefficients, highest power first, by the recurrence T_i = 2x·T_(i-1) - T_(i-2),
		// starting from b = T_0 = [1] and c = T_1 = [1, 0], up to degree n = |int(x)|.
		if (x.Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}
		MultiF maxK = new MultiF();
		MultiFD.IntF(x,maxK);
		// Clearing the sign flag makes a negative x use its absolute value.
		maxK.S = false;
		int maxKi;
		MultiFD.Get1F(out maxKi, maxK);
		MultiM a = new MultiM(1, maxKi + 1, 1);
		// For n below 2 only the top row is set to 1, giving [1] for n = 0 and the two-row column
		// for x when n = 1.
		if (maxKi < 2)
		{
			a.E[0, 0] &= MultiFD.fOne;
			Calc.SetToNM(a, z);
			return;
		}
		MultiM b = new MultiM(1, 1, 1);
		MultiM c = new MultiM(1, 2, 1);
		MultiM d = new MultiM(1, 2, 1);
		MultiM tM = new MultiM();
		b.E[0, 0] &= MultiFD.fOne;
		c.E[0, 0] &= MultiFD.fOne;
		d.E[0, 0] &= MultiFD.fTwo;
		for (int i = 2; i <= maxKi; i++)
		{
			// d = [2, 0] is 2x, so tM = 2x·T_(i-1). Adding -b subtracts T_(i-2) aligned at the
			// constant term; for n = 2, [2, 0, 0] - [1] gives [2, 0, -1].
			PolMul(d, c, tM);

			PolAdd(tM, -b, a);

			// The window moves on only while more degrees remain, so a holds T_n after the last
			// step.
			if (i < maxKi)
			{
				Calc.SetToNM(c, b);
				Calc.SetToNM(a, c);
			}
		}
		Calc.SetToNM(a, z);
	}

	// @ChebyN(x, zI)
	public static void ChebyN(MultiM x, int zI)
	{
		if (x.Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}

		MultiM z = new MultiM();
		Cheby(x, z);
		Calc.SetToN(z, zI);
	}

	//@DecompN(x) -- Decompose square matrix in place. (For LU solve)
	public static void DecompN(MultiM x, int zI)
	{
		// Returns the LU-decomposed form of an expanded copy of the square matrix x. The index
		// array, d and the error flag stay local to this call.
		if (x.Rs == 0)
		{
			MultiMD.ErrNotMatrix();
			return;
		}
		if (x.Cs != x.Rs)
		{
			MultiMD.ErrNotSquare();
			return;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		int n = x.Rs;
		MultiM w = new MultiM(Calc.fMC, n, n);
		w&=x;
		int[] index = new int[n];
		MultiF d = new MultiF();
		bool err;
		MultiMD.LUdecomp(w, index, d, out err);
		Calc.SetToN(w, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}

	// @RREF(x) -- Convert x to reduced echelon form
	public static void RREF(MultiM x, int e, MultiM z)
	{
		// Gauss-Jordan elimination with partial pivoting on a copy of x. Only the first Cs - e
		// columns can hold pivots, so the last e columns, an augmented block, are reduced but
		// never chosen as pivot columns.
		int maxR = x.Rs;     //max number of rows
		int maxC = x.Cs;     //max number of cols
		int maxCE = maxC - e; //max number of output cols (for augmentation)
		int pR = 0;    //pivot row - rows above have leading 1
		int cP = 0;    //col containing percieved pivot
		int r, rP, rr, c;
		MultiF max = new MultiF();
		MultiF ftemp = new MultiF();
		MultiF dum = new MultiF();
		MultiM mWork = new MultiM();
		Calc.SetToNM(x, mWork);
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();

		MultiF delta = new MultiF(Calc.fMC-MultiFD.fGuard);
		MultiF delta2 = new MultiF(Calc.fMC-MultiFD.fGuard);

		// preliminary lines -- look for a suitable pivot
		for (; pR < maxR && cP < maxCE; cP++)
		{
			// The pivot candidate is the entry of largest absolute value in column cP at or below
			// row pR; a column [1, -3, 2] with pR = 0 picks row 1.
			XPCalLst.SetToNM(mWork.E[pR, cP], max);   // max abs value in col
			rP = pR;
			for (r = pR + 1; r < maxR; r++)
			{
				XPCalLst.SetToNM(mWork.E[r, cP], ftemp);
				if (Abs(ftemp) > Abs(max))
				{
					XPCalLst.SetToNM(ftemp, max);
					rP = r;
				}
			}
			// A zero maximum means the column has no pivot, so pR stays where it is and the next
			// column is tried.
			if (max != MultiFD.fZero)
			{    // a suitable pivot has been selected
				// One pass swaps rows pR and rP and divides the new row pR by the pivot. The pivot
				// column is left out of the division and set to exactly 1 afterwards.
				for (c = 0; c < maxC; c++)
				{  // i.e., swap rows[pR] and [rP]
					if (c != cP)
					XPCalLst.SetToNM(mWork.E[rP, c], dum);
					XPCalLst.SetToNM(mWork.E[pR, c], mWork.E[rP, c]);
					if (c != cP)
					    XPCalLst.SetToNM(dum/max,mWork.E[pR,c]);
				}
				XPCalLst.SetToNM(MultiFD.fOne,mWork.E[pR,cP]);

				// rows above and below: make all vals in col cP zero
				for(r=0;r<maxR;r++) if(r!=pR)
				{
					for(c=0;c<maxC;c++) if(c!=cP)
					{
						// delta keeps the old value at fMC - fGuard precision. If old minus new
						// equals old at that precision, the new value is negligible against the
						// old one and is set to exact zero, so cancellation noise does not remain
						// as tiny nonzero entries.
						delta &= mWork.E[r,c];  //to test round off error
						XPCalLst.SetToNM(mWork.E[r,c]-mWork.E[r,cP]*mWork.E[pR,c],
				  mWork.E[r,c]);
						delta2 &= delta-mWork.E[r,c];
						if(delta2==delta) XPCalLst.SetToNM(MultiFD.fZero,
						mWork.E[r,c]);
					}  //of rows
					// The pivot column is set to zero in every other row instead of being
					// computed.
					XPCalLst.SetToNM(MultiFD.fZero,mWork.E[r,cP]);  //above & below done
				}  //of row loop
				pR++;   //move down to next pivot row
			}  //of if on pivot value
			// OR'wise continue to next col
		}  //of preliminary passes
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.SetToNM(mWork, z);
	}

	// @RREF(x) -- Convert x to reduced echelon form
	public static void RREF(MultiM x, MultiM z)
	{
		// Plain RREF with no augmented columns.
		RREF(x, 0, z);
	}

	// @RREFN(x) -- operation nList[zI] = RREF(nList[zI])
	public static void RREFN(MultiM x, int zI)
	{
		if (x.Rs == 0)
		{
			MultiMD.ErrNotMatrix();
			return;
		}
		MultiM z=new MultiM();
		RREF(x,z);
		Calc.SetToN(z, zI);
		return;
	}

	// @RREFa(x, y, z) -- z = RREF (x augmented with y)
	public static void RREFa(MultiM x, MultiM y, MultiM z)
	{
		// Reduces x augmented with y, with pivots limited to x's columns, and returns the block
		// right of x. If x is invertible that block is x^-1·y; x = [[2]] and y = [[4]] give [[2]].
		int tI;
		Common.InitNAdd(1, "RREFa-tI", out tI);
		ConcatN(x, y, tI);
		MultiM rr = new MultiM();
		RREF(Common.nList[tI], y.Cs, rr);
		// The warning covers a non-square x or a zero in the last diagonal position of the reduced
		// left block. Because of the short-circuit, the element is read only when x is square, and
		// the result is returned either way.
		if(x.Rs!=x.Cs || rr.E[x.Rs-1,x.Cs-1]==MultiFD.fZero)
	   MultiID.WriteDLn("Matrix is singular");
		// tI is reused to hold the output block once the concatenation is no longer needed.
		MatrixN(y.Rs, y.Cs, tI);
		for (int r = 0; r < y.Rs; r++)
			for (int c = 0; c < y.Cs; c++)
				XPCalLst.SetToNM(rr.E[r, c + x.Cs], Common.nList[tI].E[r, c]);
		Calc.SetToNM(Common.nList[tI], z);
		Common.LDelete(tI);
	}

	// @RREFaN(x, y, zI) -- nList[zI] = RREF (x augmented with y)
	public static void RREFaN(MultiM x, MultiM y, int zI)
	{
		// Both inputs must be matrices with equal row counts before RREFa concatenates them.
		if (x.Rs == 0 || y.Rs == 0)
		{
			MultiMD.ErrNotMatrix();
			return;
		}
		if (x.Rs != y.Rs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		MultiM t = new MultiM();
		RREFa(x, y, t);
		Calc.SetToN(t, zI);
	}

	// @InvN(x) -- function to invert square matrix x
	public static void InvN(MultiM x, int zI)
	{
		// A scalar goes to XPCalLst.InvN; a matrix must be square and is inverted by MultiMD.InvM
		// at expanded precision.
		if (x.Rs == 0)
		{
			XPCalLst.InvN(x, zI);
			return;
		}
		if (x.Cs != x.Rs)
		{
			MultiMD.ErrNotSquare();
			return;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiM z = new MultiM(Calc.fMC, x.Rs, x.Rs);
		MultiMD.InvM(x, z);
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}

	// @RInvN(zI) -- operation nList[zI] = (nList[zI])^(-1)
	public static void RInvN(int zI)
	{
		InvN(Common.nList[zI], zI);
	}

	// @SetFMBN(zI) -- Set fMB avoiding collab. problems.
	public static void SetFMBN(int zI)
	{
		// Copies nList[zI] into the list entry FMB, which LFindAdd creates when needed; when zI
		// already is FMB nothing is copied.
		int fMBI;
		Common.LFindAdd("FMB", out fMBI);
		if (fMBI == zI) return;
		Calc.SetToII(zI, fMBI);
	}

	// @ModFMBN(x) -- Change modulus.
	public static void ModFMBN(MultiM x, int zI)
	{
		int fMBI;
		// Computes nList[zI] mod FMB through RModN. This happens only when FMBIok succeeds and FMB
		// is either a matrix or a scalar that Common.ZTestN does not accept.
		if (Common.FMBIok(zI, out fMBI))
        {
            if (!Common.ZTestN(fMBI) || Common.nList[fMBI].Rs != 0)
                RModN(Common.nList[fMBI], zI);
        }
		return;
    }

	// @RModFMBN() -- Change modulus.
	public static void RModFMBN(int zI)
	{
		ModFMBN(Common.nList[zI], zI);
		return;
    }

	// @SinN(x) -- Sin (x)
	public static void SinN(MultiM x, int zI)
	{
		// Elementwise sine; a scalar goes to XPCalLst.SinN.
		if(x.Rs == 0)
		{
			XPCalLst.SinN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "SinN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.SinN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
  }

	public static void RSinN(int zI)
	{
		SinN(Common.nList[zI], zI);
  }

	// @SignN(x) -- returns -1, 0, or 1 as x is less than, equal to, or greater than 0.
	public static void SignN(MultiM x, int zI)
	{
		// Elementwise sign through scratch entry tI.
		if (x.Rs == 0)
		{
			XPCalLst.SignN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "SignN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.SignN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
	 			}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RSignN(int zI)
	{
		SignN(Common.nList[zI], zI);
  }

	// @CosN(x) -- Cos (x)
	public static void CosN(MultiM x, int zI)
	{
		// Elementwise cosine; RPYMN relies on the scalar branch for its angles.
		if (x.Rs == 0)
		{
			XPCalLst.CosN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "CosN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.CosN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
					}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RCosN(int zI)
	{
		 CosN(Common.nList[zI], zI);
   }

	// @TanN(x) -- Tan (x)
	public static void TanN(MultiM x, int zI)
	{
		// Passes a local flag to the three-argument overload.
		bool junk=false;
		TanN(x, zI, ref junk);
   }

// TanN(x, zI, ref forCot)
	public static void TanN(MultiM x, int zI, ref bool forCot)
	{
		// Elementwise tangent; the loop calls XPCalLst.TanN for each element into tI.
		if (x.Rs == 0)
		{
			 XPCalLst.TanN(x, zI);
			 return;
		}
		int tI;
		Common.InitNAdd(1, "TanN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.TanN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RTanN(int zI)   // tan(nList[zI])
	{
		TanN(Common.nList[zI], zI);
   }

	// @ATanN(x) -- arctan(x)
	public static void ATanN(MultiM x, int zI)
	{
		// Elementwise arctangent.
		if (x.Rs == 0)
		{
			XPCalLst.ATanN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "ATanN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.ATanN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RATanN(int zI)   // arctan(nList[zI])
	{
		ATanN(Common.nList[zI], zI);
   }

	// @ATan2N(y,x) -- arctan(y/x) Result returned in appropriate quadrant.
	// Result is given in units from 0 <= result < 2*pi.
	public static void ATan2N(MultiM y, MultiM x, int zI)
	{
		// The argument order y, x is kept in the element calls, and the two must share a shape
		// unless both are scalars.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.ATan2N(y, x, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "ATan2N-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.ATan2N(y.E[r, c], x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
  }

	// @AbsN(x) -- Absolute Value of x. Sets x.S = false.
	public static void AbsN(MultiM x, int zI)
	{
		// Copies x to zI first, then clears the sign flag S on the scalar or on each element,
		// which gives the absolute value without arithmetic.
		Calc.SetToN(x, zI);
		if (x.Rs == 0)
		{
			Common.nList[zI].S = false;
			return;
		}
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
				Common.nList[zI].E[r, c].S = false;
	}

	// @MagN(x,y) -- returns abs(sqrt(x-sqr + y-sqr))
	public static void MagN(MultiM x, MultiM y, int zI)
	{
		// Elementwise magnitude of the pair x, y.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.MagN(x, y, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "MagN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.MagN(x.E[r, c], y.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @MeanC(x,y) --arithmetic mean of x,y.  Complex nos stored in lists.
	public static void MeanCN(MultiM x, MultiM y, int zI)
	{
		// Elementwise arithmetic mean of matching elements.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.MeanCN(x, y, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "MeanCN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.MeanCN(x.E[r, c], y.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @MaxN(x,y) --maximum of x,y.
	public static void MaxN(MultiM x, MultiM y, int zI)
	{
		// Elementwise maximum of matching elements.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.MaxN(x, y, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "MaxN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.MaxN(x.E[r, c], y.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @MinN(x,y) --minimum of x,y.
	public static void MinN(MultiM x, MultiM y, int zI)
	{
		// Elementwise minimum of matching elements.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.MinN(x, y, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "MinN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.MinN(x.E[r, c], y.E[r, c], tI);
				if (MultiID.muErr){
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// ModN(x,y) -- modulus
	public static void ModN(MultiM x, MultiM y, int zI)
	{
		// Elementwise modulus; the scalar routine gets x and y in that order.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.ModN(x, y, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "ModN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.ModN(x.E[r, c], y.E[r, c], tI);
				if (MultiID.muErr){
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @RModN(x) -- nList[zI] = Mod(nList[zI], x).
	public static void RModN(MultiM x, int zI)
	{
		// nList[zI] is the value reduced and x the modulus.
		ModN(Common.nList[zI], x, zI);
	}

	// @GamPN(x, y)
	public static void GamPN(MultiM x, MultiM y, int zI)
	{
		// Elementwise two-argument GamP.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.GamPN(x, y, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "GamPN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.GamPN(x.E[r, c], y.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
  }

	// @GamQN(x, y)
	public static void GamQN(MultiM x, MultiM y, int zI)
	{
		// Elementwise two-argument GamQ.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.GamQN(x, y, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "GamQN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.GamQN(x.E[r, c], y.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @GamLN(x, y) -- returns log(GamP) - log(GamQ)
	public static void GamLN(MultiM x, MultiM y, int zI)
	{
		// Elementwise GamL; the scratch entry is named "GamLN" without the -tI suffix the others
		// use.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.GamLN(x, y, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "GamLN", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.GamLN(x.E[r, c], y.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
  }

	public static void GamUN(MultiM x, MultiM y, int zI)
	{
		// Elementwise two-argument GamU with the usual shape and error rules.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.GamUN(x, y, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "GamUN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.GamUN(x.E[r, c], y.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @BetaCN(x, y) -- Beta[2](x, y)
	public static void BetaCN(MultiM x, MultiM y, int zI)
	{
		// Elementwise two-argument Beta.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.BetaCN(x, y, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "BetaCN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.BetaCN(x.E[r, c], y.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @BinoGN(x, y) -- Binomial coefficient function [GammaN]
	public static void BinoGN(MultiM x, MultiM y, int zI)
	{
		// Elementwise binomial coefficient through the scalar BinoGN.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.BinoGN(x, y, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "BinoGN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.BinoGN(x.E[r, c],y.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @GCD(a,b) -- returns Greatest Common Divisor of a and b.
	// Components must be nonnegative integers.
	public static void GCD(MultiM a, MultiM b, MultiM z)
	{
		// Writes to the MultiM z instead of a list entry, so z is reshaped with Matrix rather than
		// MatrixN. The per-element routine is XPCalLst.GCDN, which still reports through scratch
		// entry tI.
		if (a.Rs == 0 && b.Rs == 0)
		{
			XPCalLst.GCD(a, b, z);
			return;
		}
		if (a.Rs != b.Rs || a.Cs != b.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "GCD-tI", out tI);
		if (z.Rs != a.Rs || z.Cs != a.Cs)
			Matrix(a.Rs, a.Cs, z);

		for (int r = 0; r < a.Rs; r++)
		for (int c = 0; c < a.Cs; c++)
		{
			XPCalLst.GCDN(a.E[r, c], b.E[r, c],tI);
			if (MultiID.muErr)
			{
				Common.LDelete(tI);
				return;
			}
			XPCalLst.SetToNM(Common.nList[tI], z.E[r, c]);
		}
		Common.LDelete(tI);
  }

	// @GCDN(a,b,zI) where a and b are MultiMs
	public static void GCDN(MultiM a, MultiM b, int zI)
	{
		// The result goes through a local MultiM into zI.
		MultiM c=new MultiM();
		GCD(a, b, c);
		Calc.SetToN(c, zI);
  }

	// @LCM(a, b,zI) -- Returns smallest integer divisible by both a and b
	public static void LCM(MultiM a, MultiM b, MultiM z)
	{
		// Same layout as GCD, using XPCalLst.LCMN per element.
		if (a.Rs == 0 && b.Rs == 0)
		{
			XPCalLst.LCM(a, b, z);
			return;
		}
		if (a.Rs != b.Rs || a.Cs != b.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "LCM-tI", out tI);
		if (z.Rs != a.Rs || z.Cs != a.Cs)
			Matrix(a.Rs, a.Cs, z);

		for (int r = 0; r < a.Rs; r++)
		for (int c = 0; c < a.Cs; c++)
		{
			XPCalLst.LCMN(a.E[r, c], b.E[r, c],tI);
			if (MultiID.muErr)
			{
				Common.LDelete(tI);
				return;
			}
			XPCalLst.SetToNM(Common.nList[tI], z.E[r, c]);
		}
		Common.LDelete(tI);
	}

	// @LCMN(a,b,zI) where a and b are MultiMs
	public static void LCMN(MultiM a, MultiM b, int zI)
	{
		MultiM c=new MultiM();
		LCM(a, b, c);
		Calc.SetToN(c, zI);
	}

	// @ASinN(x) -- arcsin(x)
	public static void ASinN(MultiM x, int zI)
	{
		// Elementwise arcsine.
		if (x.Rs == 0)
		{
			 XPCalLst.ASinN(x, zI);
			 return;
		}
		int tI;
		Common.InitNAdd(1, "ASinN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.ASinN(x.E[r, c], tI);
				if (MultiID.muErr) {
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RASinN(int zI)   // arcsin(nList[zI])
	{
		 ASinN(Common.nList[zI], zI);
   }

	// @ACosN(x) -- arccos(x)
	public static void ACosN(MultiM x, int zI)
	{
		// Elementwise arccosine.
		if (x.Rs == 0)
		{
			 XPCalLst.ACosN(x, zI);
			 return;
		}
		int tI;
		Common.InitNAdd(1, "ACosN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.ACosN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RACosN(int zI)   // arccos(nList[zI])
	{
		 ACosN(Common.nList[zI], zI);
  }

	// @ExpLN(x, bL1) -- exp(x) [bL1 true]  or [bL1 false]
	public static void ExpLN(MultiM x, bool bL1, int zI)
	{
		// bL1 passes to the scalar routine unchanged; RExpLN uses true and ExpN uses false.
		if (x.Rs == 0)
		{
			XPCalLst.ExpLN(x, bL1, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "ExpLN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.ExpLN(x.E[r, c], bL1, tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RExpLN(int zI)
	{
		ExpLN(Common.nList[zI], true, zI);
   }

	// @ExpN(x) --exp
	public static void ExpN(MultiM x, int zI)
	{
		ExpLN(x, false, zI);
   }

	// @RExp() --exp
	public static void RExpN(int zI)
	{
		ExpN(Common.nList[zI], zI);
   }

	// @LnLN(x, bL1) -- ln(x) [bL1 true] or Ln(x) [bL1 false]
	public static void LnLN(MultiM y, bool bL1, int zI)
	{
		// bL1 passes through unchanged; RLnLN uses true and LnN uses false.
		if (y.Rs == 0)
		{
			XPCalLst.LnLN(y, bL1, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "LnLN-tI", out tI);
		if (Common.nList[zI].Rs != y.Rs || Common.nList[zI].Cs != y.Cs)
			MatrixN(y.Rs, y.Cs, zI);
		for (int r = 0; r < y.Rs; r++)
			for (int c = 0; c < y.Cs; c++)
			{
				XPCalLst.LnLN(y.E[r, c], bL1, tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RLnLN(int zI)   // ln(nList[zI]) [bL1 true]
	{
		LnLN(Common.nList[zI], true, zI);
  }

	public static void LnN(MultiM x, int zI)   // Ln(x) [standard]
	{
		LnLN(x, false, zI);
  }

	public static void RLnN(int zI)   // Ln(nList[zI]) [standard]
	{
		LnN(Common.nList[zI], zI);
   }

	// @LogN(x) --log (i.e. log base 10.)
	public static void LogN(MultiM x, int zI)
	{
		// Elementwise base-10 logarithm.
		if (x.Rs == 0)
		{
			XPCalLst.LogN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "LogN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.LogN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @RLog() --log
	public static void RLogN(int zI)
	{
		LogN(Common.nList[zI], zI);
  }

	// @SinHN(x) -- sinh(x)
	public static void SinHN(MultiM x, int zI)
	{
		// Elementwise hyperbolic sine.
		if (x.Rs == 0)
		{
			XPCalLst.SinHN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "SinHN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.SinHN(x.E[r, c], tI);
				if (MultiID.muErr) {
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
  }

	public static void RSinHN(int zI)   // sinh(nList[zI])
	{
		SinHN(Common.nList[zI], zI);
   }

	// @RiN(x) -- riemann Riemann R function [uses LambertW(x)]
	public static void RiN(MultiM x, int zI)
	{
		// Elementwise Riemann R function.
		if (x.Rs == 0)
		{
			XPCalLst.RiN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "RiN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.RiN(x.E[r, c], tI);
				if (MultiID.muErr) {
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @LiN(x) -- Logarithmic Integral Li function
	public static void LiN(MultiM x, int zI)
	{
		// Elementwise logarithmic integral.
		if (x.Rs == 0)
		{
			XPCalLst.LiN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "LiN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.LiN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @EiN(x) -- Exponential Integral Ei function
	public static void EiN(MultiM x, int zI)
	{
		// Elementwise Ei.
		if (x.Rs == 0)
		{
			XPCalLst.EiN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "EiN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.EiN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
  }

	// @EiA(x) -- Exponential Integral Ei function
	public static void EiAN(MultiM x, int zI)
	{
		// Elementwise form of the scalar EiAN.
		if (x.Rs == 0)
		{
			XPCalLst.EiAN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "EiAN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.EiAN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @E1(x) -- Exponential Integral E1 function
	public static void E1N(MultiM x, int zI)
	{
		// Elementwise E1.
		if (x.Rs == 0)
		{
			XPCalLst.E1N(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "E1N-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.E1N(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	// @Dilog(x) -- 2nd order Polylog function
	public static void DilogN(MultiM x, int zI)
	{
		// Order-2 Polylog. A scalar x is paired with the scalar constant two, and a matrix x with
		// a same-shaped matrix of twos, so PolylogN's shape test passes.
		if (x.Rs == 0)
		{
			PolylogN(MultiMD.mTwo, x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "DilogN-tI", out tI);
		MatrixN(x.Rs, x.Cs, tI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
				XPCalLst.SetToNM(MultiFD.fTwo, Common.nList[tI].E[r, c]);
		PolylogN(Common.nList[tI], x, zI);
		Common.LDelete(tI);
  }

	// @PolylogN(x, y)  x-th order Polylog function
	public static void PolylogN(MultiM x, MultiM y, int zI)
	{
		// x is the order and y the argument, paired element by element.
		if (x.Rs == 0 && y.Rs == 0)
		{
			XPCalLst.PolylogN(x, y, zI);
			return;
		}
		if (x.Rs != y.Rs || x.Cs != y.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "PolylogN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.PolylogN(x.E[r, c], y.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
  }

	// @ZetaHN(s, a) -- Hurwitz zeta function
	public static void ZetaHN(MultiM s, MultiM a, int zI)
	{
		// Hurwitz zeta through Lerch with first argument 1 and T false. Matching matrices get a
		// same-shaped matrix of ones. Scalars, or shapes that differ, pass the scalar one, so
		// Lerch either runs its scalar case or reports incompatible shapes.
		if ((s.Rs == 0 && a.Rs == 0) || s.Rs!=a.Rs || s.Cs!=a.Cs)
		{
			Lerch(MultiMD.mOne, s, a, false, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "ZetaHN-tI", out tI);
		MatrixN(s.Rs,s.Cs, tI);
		for (int r = 0; r < s.Rs; r++)
			for (int c = 0; c < s.Cs; c++)
				XPCalLst.SetToNM(MultiFD.fOne, Common.nList[tI].E[r, c]);
		Lerch(Common.nList[tI], s, a, false, zI);
		Common.LDelete(tI);
   }

	// @CosHN(x) -- cosh(x)
	public static void CosHN(MultiM x, int zI)
	{
		// Elementwise hyperbolic cosine.
		if (x.Rs == 0)
		{
			XPCalLst.CosHN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "CosHN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.CosHN(x.E[r, c], tI);
				if (MultiID.muErr) {
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RCosHN(int zI)
	{
		 CosHN(Common.nList[zI], zI);
   }

	// @TanHN(x) -- tanh(x)
	public static void TanHN(MultiM x, int zI)
	{
		// Elementwise hyperbolic tangent.
		if (x.Rs == 0)
		{
			 XPCalLst.TanHN(x, zI);
			 return;
		}
		int tI;
		Common.InitNAdd(1, "TanHN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.TanHN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RTanHN(int zI)   // tanh(nList[zI])
	{
		 TanHN(Common.nList[zI], zI);
   }

	// @ASinHN(x) -- arcsinh(x)
	public static void ASinHN(MultiM x, int zI)
	{
		// Elementwise inverse hyperbolic sine.
		if (x.Rs == 0)
		{
			XPCalLst.ASinHN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "ASinHN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.ASinHN(x.E[r, c], tI);
				if (MultiID.muErr) {
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RASinHN(int zI)
	{
		ASinHN(Common.nList[zI], zI);
   }

	// @ACosHN(x) -- arccosh(x)
	public static void ACosHN(MultiM x, int zI)
	{
		// Elementwise inverse hyperbolic cosine.
		if (x.Rs == 0)
		{
			XPCalLst.ACosHN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "ACosHN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.ACosHN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RACosHN(int zI)   // arccosh(nList[zI])
	{
		 ACosHN(Common.nList[zI], zI);
  }

	public static void RACotN(int zI)    // arccot(nList[zI])
	{
		// In-place form like RCuRtN: each element is copied into tI, transformed there by the
		// scalar routine, then written back.
		int r = Common.nList[zI].Rs;
		if (r == 0)
		{
			XPCalLst.RACotN(zI);
			return;
		}
		int c = Common.nList[zI].Cs;
		int tI;
		Common.InitNAdd(1, "RACotN-tI", out tI);
		for (int rr = 0; rr < r; rr++)
			for (int cc = 0; cc < c; cc++)
			{
				XPCalLst.SetToNM(Common.nList[zI].E[rr, cc], Common.nList[tI]);
				XPCalLst.RACotN(tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[rr, cc]);
			}
		Common.LDelete(tI);
  }

	public static void RACotHN(int zI)    // arccoth(nList[zI])
	{
		// Same in-place scheme as RACotN.
		int r = Common.nList[zI].Rs;
		if (r == 0)
		{
			XPCalLst.RACotHN(zI);
			return;
		}
		int c = Common.nList[zI].Cs;
		int tI;
		Common.InitNAdd(1, "RACotHN-tI", out tI);
		for (int rr = 0; rr < r; rr++)
			for (int cc = 0; cc < c; cc++)
			{
				XPCalLst.SetToNM(Common.nList[zI].E[rr, cc], Common.nList[tI]);
				XPCalLst.RACotHN(tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[rr, cc]);
			}
		Common.LDelete(tI);
  }

	public static void RACscN(int zI)    // arccsc(nList[zI])
	{
		// Same in-place scheme as RACotN.
		int r = Common.nList[zI].Rs;
		if (r == 0)
		{
			XPCalLst.RACscN(zI);
			return;
		}
		int c = Common.nList[zI].Cs;
		int tI;
		Common.InitNAdd(1, "RACscN-tI", out tI);
		for (int rr = 0; rr < r; rr++)
			for (int cc = 0; cc < c; cc++)
			{
				XPCalLst.SetToNM(Common.nList[zI].E[rr, cc], Common.nList[tI]);
				XPCalLst.RACscN(tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[rr, cc]);
			}
		Common.LDelete(tI);
  }

	public static void RACscHN(int zI)    // arccsch(nList[zI])
	{
		// Same in-place scheme as RACotN.
		int r = Common.nList[zI].Rs;
		if (r == 0)
		{
			XPCalLst.RACscHN(zI);
			return;
		}
		int c = Common.nList[zI].Cs;
		int tI;
		Common.InitNAdd(1, "RACscHN-tI", out tI);
		for (int rr = 0; rr < r; rr++)
			for (int cc = 0; cc < c; cc++)
			{
				XPCalLst.SetToNM(Common.nList[zI].E[rr, cc], Common.nList[tI]);
				XPCalLst.RACscHN( tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[rr, cc]);
			}
		Common.LDelete(tI);
  }

	public static void RASecN(int zI)    // arcsec(nList[zI])
	{
		// Same in-place scheme as RACotN.
		int r = Common.nList[zI].Rs;
		if (r == 0)
		{
			XPCalLst.RASecN(zI);
			return;
		}
		int c = Common.nList[zI].Cs;
		int tI;
		Common.InitNAdd(1, "RASecN-tI", out tI);
		for (int rr = 0; rr < r; rr++)
			for (int cc = 0; cc < c; cc++)
			{
				XPCalLst.SetToNM(Common.nList[zI].E[rr, cc], Common.nList[tI]);
				XPCalLst.RASecN(tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[rr, cc]);
			}
		Common.LDelete(tI);
  }

	public static void RASecHN(int zI)    // arcsech(nList[zI])
	{
		// Same in-place scheme as RACotN.
		int r = Common.nList[zI].Rs;
		if (r == 0)
		{
			XPCalLst.RASecHN(zI);
			return;
		}
		int c = Common.nList[zI].Cs;
		int tI;
		Common.InitNAdd(1, "RASecHN-tI", out tI);
		for (int rr = 0; rr < r; rr++)
			for (int cc = 0; cc < c; cc++)
			{
				XPCalLst.SetToNM(Common.nList[zI].E[rr, cc], Common.nList[tI]);
				XPCalLst.RASecHN(tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[rr, cc]);
			}
		Common.LDelete(tI);
  }

	public static void RCotN(int zI)    // cot(nList[zI])
	{
		// Same in-place scheme as RACotN.
		int r = Common.nList[zI].Rs;
		if (r == 0)
		{
			XPCalLst.RCotN(zI);
			return;
		}
		int c = Common.nList[zI].Cs;
		int tI;
		Common.InitNAdd(1, "RCotN-tI", out tI);
		for (int rr = 0; rr < r; rr++)
			for (int cc = 0; cc < c; cc++)
			{
				XPCalLst.SetToNM(Common.nList[zI].E[rr, cc], Common.nList[tI]);
				XPCalLst.RCotN(tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[rr, cc]);
			}
		Common.LDelete(tI);
  }

	public static void RCotHN(int zI)    // coth(nList[zI])
	{
		// Same in-place scheme as RACotN.
		int r = Common.nList[zI].Rs;
		if (r == 0)
		{
			XPCalLst.RCotHN(zI);
			return;
		}
		int c = Common.nList[zI].Cs;
		int tI;
		Common.InitNAdd(1, "RCotHN-tI", out tI);
		for (int rr = 0; rr < r; rr++)
			for (int cc = 0; cc < c; cc++)
			{
				XPCalLst.SetToNM(Common.nList[zI].E[rr, cc], Common.nList[tI]);
				XPCalLst.RCotHN(tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[rr, cc]);
			}
		Common.LDelete(tI);
  }

	public static void RCscN(int zI)    // csc(nList[zI])
	{
		// Same in-place scheme as RACotN.
		int r = Common.nList[zI].Rs;
		if (r == 0)
		{
			XPCalLst.RCscN(zI);
			return;
		}
		int c = Common.nList[zI].Cs;
		int tI;
		Common.InitNAdd(1, "RCscN-tI", out tI);
		for (int rr = 0; rr < r; rr++)
			for (int cc = 0; cc < c; cc++)
			{
				XPCalLst.SetToNM(Common.nList[zI].E[rr, cc], Common.nList[tI]);
				XPCalLst.RCscN( tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[rr, cc]);
			}
		Common.LDelete(tI);
  }

	public static void RCscHN(int zI)    // harccsc(nList[zI])
	{
		// Same in-place scheme as RACotN.
		int r = Common.nList[zI].Rs;
		if (r == 0)
		{
			XPCalLst.RCscHN(zI);
			return;
		}
		int c = Common.nList[zI].Cs;
		int tI;
		Common.InitNAdd(1, "RCscHN-tI", out tI);
		for (int rr = 0; rr < r; rr++)
			for (int cc = 0; cc < c; cc++)
			{
				XPCalLst.SetToNM(Common.nList[zI].E[rr, cc], Common.nList[tI]);
				XPCalLst.RCscHN(tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[rr, cc]);
			}
		Common.LDelete(tI);
  }

	public static void RSecN(int zI)    // sec(nList[zI])
	{
		// Same in-place scheme as RACotN.
		int r = Common.nList[zI].Rs;
		if (r == 0)
		{
			XPCalLst.RSecN(zI);
			return;
		}
		int c = Common.nList[zI].Cs;
		int tI;
		Common.InitNAdd(1, "RSecN-tI", out tI);
		for (int rr = 0; rr < r; rr++)
			for (int cc = 0; cc < c; cc++)
			{
				XPCalLst.SetToNM(Common.nList[zI].E[rr, cc], Common.nList[tI]);
				XPCalLst.RSecN(tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[rr, cc]);
			}
		Common.LDelete(tI);
  }

	public static void RSecHN(int zI)   // sech(nList[zI])
	{
		// Same in-place scheme as RACotN.
		int r = Common.nList[zI].Rs;
		if (r == 0)
		{
			XPCalLst.RSecHN(zI);
			return;
		}
		int c = Common.nList[zI].Cs;
		int tI;
		Common.InitNAdd(1, "RSecHN-tI", out tI);
		for (int rr = 0; rr < r; rr++)
			for (int cc = 0; cc < c; cc++)
			{
				XPCalLst.SetToNM(Common.nList[zI].E[rr, cc], Common.nList[tI]);
				XPCalLst.RSecHN(tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[rr, cc]);
			}
		Common.LDelete(tI);
  }

	// @ATanHN(x) -- arctanh(x)
	public static void ATanHN(MultiM x, int zI)
	{
		// Elementwise inverse hyperbolic tangent.
		if (x.Rs == 0)
		{
			XPCalLst.ATanHN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "ATanHN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.ATanHN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
  }

	public static void RATanHN(int zI)    // arctanh(nList[zI])
	{
		 ATanHN(Common.nList[zI], zI);
  }

	// @CeilingN(x) -- Rounds x to its integer ceiling.
	public static void CeilingN(MultiM x, int zI)
	{
		// Elementwise ceiling.
		if (x.Rs == 0)
		{
			 XPCalLst.CeilingN(x, zI);
			 return;
		}
		int tI;
		Common.InitNAdd(1, "CeilingN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.CeilingN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RCeilingN(int zI)  // nList[zI]= integer ceiling.
	{
		CeilingN(Common.nList[zI], zI);
   }

	// @FloorN(x) -- Rounds x to its integer FloorN.
	public static void FloorN(MultiM x, int zI)
	{
		// Elementwise floor.
		if (x.Rs == 0)
		{
			 XPCalLst.FloorN(x, zI);
			 return;
		}
		int tI;
		Common.InitNAdd(1, "FloorN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.FloorN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RFloorN(int zI)   // nList[zI]= integer FloorN.
	{
		FloorN(Common.nList[zI], zI);
   }

	// @RoundN(x) -- Rounds x to its nearest integer.
	public static void RoundN(MultiM x, int zI)
	{
		// Elementwise rounding to the nearest integer.
		if (x.Rs == 0)
		{
			 XPCalLst.RoundN(x, zI);
			 return;
		}
		int tI;
		Common.InitNAdd(1, "RoundN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.RoundN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
  }

	public static void RRoundN(int zI)   // nList[zI]= integer round.
	{
		RoundN(Common.nList[zI], zI);
   }

	// @IntN(x) -- returns integer part of x.
	public static void IntN(MultiM x, int zI)
	{
		// Elementwise integer part.
		if (x.Rs == 0)
		{
			 XPCalLst.IntN(x, zI);
			 return;
		}
		int tI;
		Common.InitNAdd(1, "IntN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.IntN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RIntN(int zI)   // nList[zI]= integer part.
	{
		IntN(Common.nList[zI], zI);
   }

	// @FracN(x) -- returns sign(x)*fractional part of abs(x).
	public static void FracN(MultiM x, int zI)
	{
		// Elementwise fractional part.
		if (x.Rs == 0)
		{
			 XPCalLst.FracN(x, zI);
			 return;
		}
		int tI;
		Common.InitNAdd(1, "FracN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.FracN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
  }

	public static void RFracN(int zI)   // nList[zI]= fractional part.
	{
		FracN(Common.nList[zI], zI);
   }

	// @LopN(x) -- returns sign(x)*FracN(abs(x)).
	public static void LopN(MultiM x, int zI)
	{
		// Elementwise form of the scalar LopN.
		if (x.Rs == 0)
		{
			XPCalLst.LopN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "LopN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.LopN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RLopN(int zI)
	{
		// Unlike the other R wrappers, this one hands the whole entry to MultiMD.RLopM and
		// normalises afterwards.
		MultiMD.RLopM(Common.nList[zI]);
		Calc.NormN(zI);
   }

	// @ToDegN(x) -- x*180/pi
	public static void ToDegN(MultiM x, int zI)
	{
		// Elementwise radians to degrees.
		if (x.Rs == 0)
		{
			XPCalLst.ToDegN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "ToDegN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.ToDegN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RToDegN(int zI)
	{
		ToDegN(Common.nList[zI], zI);
   }

	// @ToRadN(x) -- x*pi/180
	public static void ToRadN(MultiM x, int zI)
	{
		// Elementwise degrees to radians.
		if (x.Rs == 0)
		{
			XPCalLst.ToRadN(x, zI);
			return;
		}
		int tI;
		Common.InitNAdd(1, "ToRadN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.ToRadN(x.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RToRadN(int zI)   // x*pi/180
	{
		ToRadN(Common.nList[zI], zI);
   }

	public static void CalSFTn(int zI)  // Calibrate SFTn constant
	{
		// Only a scalar entry is accepted.
		if (Common.nList[zI].Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}
		XPCalLst.CalSFTn(zI);
    }

	// @NormM(x,m,s) -- return (x-m)/s componentwise unless m = s = 0
	public static void NormM(MultiM x, MultiM m, MultiM s, int zI)
	{
		// x, m and s must be all scalars or all one shape, and each triple goes to XPCalLst.NormC.
		if (x.Rs == 0 && m.Rs == 0 && s.Rs == 0)
		{
			XPCalLst.NormC(x, m, s, zI);
			return;
		}
		if (x.Rs != m.Rs || x.Rs != s.Rs ||
		  x.Cs != m.Cs || x.Cs != s.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "NormC-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.NormC(x.E[r, c], m.E[r, c], s.E[r, c], tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void NormS(int zI)  // Normalize to zero mean, unit variance.
	{
		// Calls NormM with mean zero and sigma one. A scalar entry gets the scalars mZero and
		// mOne; a matrix gets matrices of zeros and ones of its own shape, built in two scratch
		// entries.
		if (Common.nList[zI].Rs == 0)
		{
			NormM(Common.nList[zI], MultiMD.mZero, MultiMD.mOne, zI);
			return;
		}
		int tIMean;
	  Common.InitNAdd(1, "NormS-t0I", out tIMean);
		int tISig;
	  Common.InitNAdd(1, "NormS-t1I", out tISig);
		MatrixN(Common.nList[zI].Rs, Common.nList[zI].Cs, tIMean);
		MatrixN(Common.nList[zI].Rs, Common.nList[zI].Cs, tISig);
		for (int r = 0; r < Common.nList[zI].Rs; r++)
			for (int c = 0; c < Common.nList[zI].Cs; c++)
			{
				XPCalLst.SetToNM(MultiFD.fZero, Common.nList[tIMean].E[r, c]);
				XPCalLst.SetToNM(MultiFD.fOne, Common.nList[tISig].E[r, c]);
		}
		NormM(Common.nList[zI], Common.nList[tIMean], Common.nList[tISig], zI);
		Common.LDelete(tISig);
		Common.LDelete(tIMean);
   }

	// @QToMN(x,zI) ;converts quaternion to rotation matrix
	public static void QToMN(MultiM x, int zI)
	{
		// The conversions from here to NormVN mostly share one scheme: expand, let the MultiMD
		// routine fill a result of fixed shape, store it in zI, restore and normalise. Matrices
		// are 3 x 3, quaternions and rotation vectors 4 x 1, and rotated vectors 3 x 1.
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiM z = new MultiM(Calc.fMC, 3, 3);
		MultiMD.QToM(x, z);
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}
		//@MToQN(x,zI) converts rotation matrix to quaternion
	public static void MToQN(MultiM x, int zI)
	{
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiM z = new MultiM(Calc.fMC, 4, 1);
		MultiMD.MToQ(x, z);
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}
		//@MToRN(x,zI)converts rotation matrix to rotation vector
	public static void MToRN(MultiM x, int zI)
	{
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiM z=new MultiM(Calc.fMC,4,1);
		MultiMD.MToR(x, z);
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
  }

	// @RToMN(x,zI) converts rotation vector to rotation matrix
	public static void RToMN(MultiM x, int zI)
	{
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiM z=new MultiM(Calc.fMC, 3, 3);
		MultiMD.RToM(x, z);
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}

	// @QToRN(x,zI) converts quaternion to rotation vector
	public static void QToRN(MultiM x, int zI)
	{
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiM z = new MultiM(Calc.fMC, 4, 1);
		MultiMD.QToR(x, z);
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}

	// @RToQN(x,zI) converts rotation vector to quaternion
	public static void RToQN(MultiM x, int zI)
	{
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiM z = new MultiM(Calc.fMC, 4, 1);
		MultiMD.RToQ(x, z);
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}

	// @PrinQN (x,zI) -- converts ecliptic position or velocity to equatorial
	public static void PrinQN(MultiM x, int zI)
	{
		// Unlike most conversions around it, this one runs at the current precision without
		// Expand; the 4 x 1 result is still normalised.
		MultiM z = new MultiM(Calc.fMC, 4, 1);
		MultiMD.PrinQ(x, z);
		Calc.SetToN(z, zI);
		Calc.NormN(zI);
	}

	// @RotateQN (x^, y,zI) (x^ rotates vector y by x where x is a quaternion)
	public static void RotateQN(MultiM x, MultiM y, int zI)
	{
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiM z = new MultiM(Calc.fMC, 3, 1);
		MultiMD.RotateQ(x, y, z);
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}

	// @RotateMN (x^, y,zI) (x^ rotates vector y by x where x is a rotation matrix)
	public static void RotateMN(MultiM x, MultiM y, int zI)
	{
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiM z = new MultiM(Calc.fMC, 3, 1);
		MultiMD.RotateM(x, y, z);
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}

	// @EqQ(x,zI) returns quaternion with eps[0]>=0
	public static void EqQN(MultiM x, int zI)
	{
		// Runs without Expand, like PrinQN.
		MultiM z = new MultiM(Calc.fMC, 4, 1);
		MultiMD.EqQ(x, z);
		Calc.SetToN(z, zI);
		Calc.NormN(zI);
	}

	// @InvQN(x,zI) returns inverse of quaternion
	public static void InvQN(MultiM x, int zI)
	{
		// Runs without Expand, like PrinQN.
		MultiM z = new MultiM(Calc.fMC, 4, 1);
		MultiMD.InvQ(x, z);
		Calc.SetToN(z, zI);
		Calc.NormN(zI);
	}

	// @NormQN(x,zI) normalized quaternion to length 1
	public static void NormQN(MultiM x, int zI)
	{
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiM z = new MultiM(Calc.fMC, 4, 1);
		MultiMD.NormQ(x, z);
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}
	// @NormRN(x,zI) normalized rotation vector to length pi
	public static void NormRN(MultiM x, int zI)
	{
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiM z = new MultiM(Calc.fMC , 4, 1);
		MultiMD.NormR(x, z);
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}

	// @NormV(x,zI) normalized 3-vector x to unit vector
	public static void NormVN(MultiM x, int zI)
	{
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		// Unlike the fixed-shape conversions, no row or column count is given here.
		MultiM z = new MultiM(Calc.fMC);
		MultiMD.NormV(x, z);
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}

	// @VandermondeN(x) -- returns Vanderdmonde matrix out where x is a column or row
	//   vector. out is a square matrix.
	public static void VanderN(MultiM x, int zI)
	{
		// Element [r, c] is the r-th entry of the vector raised to the power c, so row r reads 1,
		// x_r, x_r², and so on. Example: [2, 3] gives [[1, 2], [1, 3]].
		if (x.Rs != 1 && x.Cs != 1)
		{
			MultiMD.ErrNotVector();
			return;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		int len = Math.Max(x.Rs, x.Cs);
		MultiM z = new MultiM(Calc.fMC, len, len);
		MultiF power = new MultiF(1);
		if (x.Rs == 1)
		{
			for (int r = 0; r < len; r++)
			    for (int c = 0; c < len; c++)
				{
					// power is reset to the column number before each call.
					power &= c;
          XPCalLst.PowNF(x.E[0, r], power, z.E[r,c]);
			    }
		}
		else
		{
			for (int r = 0; r < len; r++)
			    for (int c = 0; c < len; c++)
				{
					power &= c;
          XPCalLst.PowNF(x.E[r, 0],power,z.E[r,c]);
			    }
		}
		Calc.SetToN(z, zI);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.NormN(zI);
	}

	// @QuadRoot(a,b,c) --finds roots of quadratic
	public static void QuadRoot(MultiM a, MultiM b, MultiM c, int zI)
	{
		// The scalar routine leaves its two roots in list entries X1 and X2. For each element they
		// are copied into two scratch matrices, and X1 and X2 are replaced by the full root
		// matrices at the end.
		if (a.Rs == 0 && b.Rs == 0 && c.Rs == 0)
		{
			XPCalLst.QuadRoot(a, b, c, zI);
			return;
		}
		if (a.Rs != b.Rs || a.Cs != b.Cs ||
          a.Rs != c.Rs || a.Cs != c.Cs)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int tI;
		Common.InitNAdd(1, "QuadRoot-tI", out tI);
		int tRoot1I;
		Common.InitNAdd(1, "QuadRoot-x1MI", out tRoot1I);
		int tRoot2I;
		Common.InitNAdd(1, "QuadRoot-x2MI", out tRoot2I);
		MatrixN(a.Rs, a.Cs, tRoot1I);
		MatrixN(a.Rs, a.Cs, tRoot2I);
		if (Common.nList[zI].Rs != a.Rs || Common.nList[zI].Cs != a.Cs)
			MatrixN(a.Rs, a.Cs, zI);
		int zRoot1I;
		Common.LFindAdd("X1", out zRoot1I);
		int zRoot2I;
		Common.LFindAdd("X2", out zRoot2I);
		for (int r = 0; r < a.Rs; r++)
			for (int col = 0; col < a.Cs; col++)
			{
				XPCalLst.QuadRoot(a.E[r, col], b.E[r, col], c.E[r, col], tI);
				// On error the scratch entries are freed, and X1 and X2 keep whatever the last
				// scalar call left there.
				if (MultiID.muErr)
				{
					Common.LDelete(tRoot2I);
					Common.LDelete(tRoot1I);
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[zRoot1I], Common.nList[tRoot1I].E[r, col]);
				XPCalLst.SetToNM(Common.nList[zRoot2I], Common.nList[tRoot2I].E[r, col]);
			}
		Calc.SetToII(tRoot1I, zRoot1I);
		Calc.SetToII(tRoot2I, zRoot2I);
		Common.LDelete(tRoot2I);
		Common.LDelete(tRoot1I);
		Common.LDelete(tI);
  }

	// @ChSMN(zI)  Changes MultiFD.fSMTn on line. Zeroes roundoffs in nList[zI].
	public static void ChSMN(int zI)
	{
		MultiMD.ChSM(Common.nList[zI]);
		return;
    }

	// @ZTest(a, x) -- default tests mExtend and mAE vs MyZero, otherwise tests vs x,
	// also checks to see that a is a matrix or scalar.  True if properly small.
	public static bool ZTestN(int zI)
	{
    // True when MultiMD.ZTestM judges the whole entry small.
    return MultiMD.ZTestM(Common.nList[zI]);
    }

// @Matrix(rs,cs,z) -- convenience function to build a matrix
	public static void Matrix(int rs, int cs, MultiM z)
	{
		// Builds an rs x cs matrix with MultiMD.Matrix and copies it into z; MatrixN below does
		// the same into a list entry.
		MultiM m;
		MultiMD.Matrix(0, rs, cs, out m);
		Calc.SetToNM(m, z);
	}

	public static void MatrixN(MultiM rsF, MultiM csF, int zI)
	{
		// Both sizes must be scalars; they are converted to int and passed to the int overload.
		if (rsF.Rs != 0 || csF.Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}
		int rs;
		MultiFD.Get1F(out rs, rsF);
		int cs;
		MultiFD.Get1F(out cs, csF);
		MatrixN(rs, cs, zI);
		return;
  }

	public static void MatrixN(int rs, int cs, int zI)
	{
		MultiM m;
		MultiMD.Matrix(0, rs, cs, out m);
		Calc.SetToN(m, zI);
		}

	// @CharPolyN(x,zI)--function to compute characteristic polynomial of x
	public static void CharPolyN(MultiM x, int zI)
	{
		// Only squareness is checked here; CharPoly itself also rejects a scalar.
		if (x.Cs != x.Rs)
		{
			MultiMD.ErrNotSquare();
			return;
		}
		MultiM res =new MultiM();
		CharPoly(x,res);
		Calc.SetToN(res, zI);
	}

	// @CompM(p,z)--returns comp. matrix of p;if r is a root of p, det(r-out)=0
	public static void CompM(MultiM p, MultiM z)
	{
		int n;

		// Companion matrix of p after PolMonic, which rewrites the caller's p in monic form. The
		// last column holds the negated coefficients from the constant term upward, and the
		// subdiagonal holds ones. Example: p = [1, -3, 2] gives [[0, -2], [1, 3]], whose
		// characteristic polynomial is p again.
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		PolMonic(p);

		n = p.Rs - 1;
		MultiM res = new MultiM(1, n, n);
		for (int rr = 0; rr < n; rr++)
			XPCalLst.SetToNM(-p.E[n - rr, 0], res.E[rr, n - 1]);
		for (int rr = 1; rr < n; rr++)
			XPCalLst.SetToNM(MultiFD.fOne, res.E[rr, rr - 1]);
		Calc.SetToNM(res, z);
	}

	// @CompMN(p,zI)--returns comp. matrix of p;if r is a root of p, det(r-out)=0
	public static void CompMN(MultiM p, int zI)
	{
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		MultiM res = new MultiM();
		CompM(p, res);
		Calc.SetToN(res, zI);
	}

	// @PolMonic(z)--returns polynomial in standard form with first coefficient = 1
	public static void PolMonic(MultiM z)
	{
		// Changes z in place. Leading zeros are stripped, then every coefficient is divided by the
		// leading one, so [2, 4, 6] becomes [1, 2, 3]. A leading coefficient of zero or one leaves
		// z as it is.
		if (z.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		PolNorm(z);
		if (z.E[0, 0] == MultiFD.fZero || z.E[0, 0] == MultiFD.fOne) return;
		// The division starts at row 1 so the leading coefficient is still the divisor for every
		// row; it is set to 1 last.
		for (int r = 1; r < z.Rs; r++)
			XPCalLst.SetToNM(z.E[r, 0] / z.E[0, 0], z.E[r, 0]);   // do in N precision to send size down
		XPCalLst.SetToNM(MultiFD.fOne, z.E[0, 0]);
   }

	// @PolMonicN(x,zI)--returns polynomial in standard form with first coefficient = 1
	public static void PolMonicN(MultiM x, int zI)
	{
		// x itself is changed, then copied into zI.
		if (x.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		PolMonic(x);
		Calc.SetToN(x, zI);
	}

	// @PolNorm(z)--trims off leading coefficients if 0
	public static void PolNorm(MultiM z)
	{
		// Strips zero coefficients from the top but always keeps the last row: [0, 0, 3, 1]
		// becomes [3, 1] and [0, 0] becomes [0]. A nonzero top coefficient returns at once.
		if (z.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		if (z.E[0, 0] != MultiFD.fZero) return;
		int np = 0;
		for (int r = 0; r < z.Rs - 1; r++)
		{
			if (z.E[r, 0] != MultiFD.fZero) break;
			np++;
		}
		MultiM res = new MultiM(1, z.Rs - np, 1);
		for (int r = np; r < z.Rs; r++)
			XPCalLst.SetToNM(z.E[r, 0], res.E[r - np, 0]);
		// The trimmed copy replaces z's contents, so callers see their own MultiM shrink.
		Calc.SetToNM(res, z);
		return;
	}

	// @PolNormN(x,zI)--trims off leading coefficients if 0
	public static void PolNormN(MultiM x, int zI)
	{
		if (x.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		PolNorm(x);
		Calc.SetToN(x, zI);
	}

	// @PolAdd(u,v,z)--computes polynomial sum u+v in out
	public static void PolAdd(MultiM u, MultiM v, MultiM z)
	{
		// Coefficients are aligned at the constant term, the last row, and the longer polynomial's
		// extra leading rows are copied unchanged. Example: [1, 2, 3] + [4, 5] gives [1, 6, 8],
		// and [1, 2] + [-1, 0] gives [0, 2], which PolNorm trims to [2].
		if (u.Cs != 1 || v.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		int nu = u.Rs;
		int nv = v.Rs;
		int n = Math.Max(nu, nv);
		MultiM res = new MultiM(Calc.fMC, n, 1);
		int numu = nu - 1;
		int numv = nv - 1;
		int r = n - 1;
		for (; numu >= 0 && numv >= 0; numu--, numv--, r--)
			XPCalLst.SetToNM(u.E[numu, 0] + v.E[numv, 0], res.E[r, 0]);

		if(nu>=nv)
			for(numu=0;numu<nu-nv;numu++)
				XPCalLst.SetToNM(u.E[numu,0],res.E[numu,0]);
		else for(numv=0;numv<nv-nu;numv++)
			XPCalLst.SetToNM(v.E[numv,0],res.E[numv,0]);
		PolNorm(res);
		Calc.SetToNM(res, z);
		return;
    }

	// @PolAddN(u,v,zI)--computes polynomial sum u+v in out
	public static void PolAddN(MultiM u, MultiM v, int zI)
	{
		if (u.Cs != 1 || v.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		MultiM z = new MultiM();
		PolAdd(u, v, z);
		Calc.SetToN(z, zI);
    }

	// @PolMod(u,v,z) -- u is divided by v, resulting remainder is returned in out
	public static void PolMod(MultiM u, MultiM v, MultiM z)
	{
		// Remainder of u divided by v, through PolDiv with div false.
		PolDiv(u, v, false, z);
    }

	// @PolDisc(p,z)--finds discriminant of polynomial p in out
	public static void PolDisc(MultiM p, MultiM z)
	{
		// Discriminant from the determinant of the Sylvester matrix of p and its derivative.
		// PolNorm trims the caller's p first. A constant gives 0 and a linear polynomial gives 1.
		PolNorm(p);
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		if (p.Rs == 1)
		{
			Calc.SetToNM(MultiMD.mZero, z);
			return;
		}
		if (p.Rs == 2)
		{
			Calc.SetToNM(MultiMD.mOne, z);
			return;
		}
		int i;
		int j;
		int degree = p.Rs - 1;
		int sizeofres = degree + degree - 1;
		MultiM res = new MultiM(1, sizeofres, sizeofres);
		// The first degree - 1 rows hold p's coefficients, each row shifted one column right of
		// the row above.
		for (i = 0; i < degree - 1; i++)
			for (j = i; j <= i + degree; j++)
				XPCalLst.SetToNM(p.E[j - i, 0], res.E[i, j]);
		// The remaining degree rows hold p', whose coefficient from p_k is (degree - k)·p_k, again
		// shifted one column per row.
		for (i = degree - 1; i < sizeofres; i++)
			for (j = i - degree + 1; j <= i; j++)
				XPCalLst.SetToNM((i - j + 1) * p.E[j - i + degree - 1, 0], res.E[i, j]);
		Determinant(res, z);
		// The sign factor is (-1)^(d(d-1)/2), and (d/2) mod 2 has the same parity, so z is negated
		// when that is odd; the result is then divided by the leading coefficient. Example: x² -
		// 3x + 2 gives a Sylvester determinant of -1, negated to 1 and divided by 1, matching 9 -
		// 8 = 1.
		if ((degree / 2) % 2 == 1)
			MultiMD.ChSM(z);
		Calc.SetToNM((MultiF)z / p.E[0, 0], z);
   }

	// @PolDiscN(p,zI)--finds discriminant of polynomial p in nList[zI]
	public static void PolDiscN(MultiM p, int zI)
	{
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		MultiM z = new MultiM();
		PolDisc(p, z);
		Calc.SetToN(z, zI);
   }

	// @PolDiv(u, v, div, z) --  div = true if divide wanted, div = false if remainder wanted
	public static void PolDivN(MultiM u, MultiM v, bool div, int zI)
	{
		if (u.Cs != 1 || v.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		MultiM z = new MultiM();
		PolDiv(u, v, div, z);
		Calc.SetToN(z, zI);
    }

	// @PolEval(p,x,z)--evaluates p(x) in z (x is a constant)
	public static void PolEval(MultiM p, MultiM x, MultiM z)
	{
		// Horner's rule at expanded precision: res starts at the leading coefficient, and each
		// step multiplies by x and adds the next one. Example: [1, -3, 2] at x = 3 runs 1, 0, 2.
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		if (x.Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		int size = p.Rs;
		MultiM res = new MultiM(Calc.fMC);
		res&=p.E[0,0];
		for(int n=1;n<size;n++)
      res&=(MultiF)(res*x) +p.E[n,0];
		// The value is copied into z after the precision is restored, without normalising first.
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.SetToNM(res , z);
   }

	// @PolEvalN(p,x,zI)--evaluates p(x) in nList[zI] (x is a constant)
	public static void PolEvalN(MultiM p, MultiM x, int zI)
	{
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		if (x.Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}
		MultiM z = new MultiM();
		PolEval(p, x, z);
		Calc.SetToN(z, zI);
    }

	// @PolMul(u, v, z) -- u*v are multiplied, result in z
	public static void PolMulN(MultiM u, MultiM v, int zI)
	{
		MultiM z = new MultiM();
		PolMul(u, v, z);
		Calc.SetToN(z, zI);
    }

	// @PolRecip(p,z) --reciprocal of a polynomial: reverses coefficients
	public static void PolRecip(MultiM p, MultiM z)
	{
		// Reverses the coefficient order: [1, 2, 3] becomes [3, 2, 1].
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		int size = p.Rs - 1;
		MultiM r = new MultiM(1, p.Rs, 1);
		for (int n = 0; n <= size; n++)
			XPCalLst.SetToNM(p.E[n, 0], r.E[size - n, 0]);
		Calc.SetToNM(r, z);
   }

	// @PolRecipN(p,zI) --reciprocal of a polynomial: reverses coefficients
	public static void PolRecipN(MultiM p, int zI)
	{
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		MultiM z = new MultiM();
		PolRecip(p, z);
		Calc.SetToN(z, zI);
	}

	// @PolSturm(p,z) -- computes total number of real roots of square-free p in z.
	public static void PolSturm(MultiM p, MultiM z)
	{
		// Counts the real roots of p in [-B, B), with B = 1 + the sum of |coefficients| of the
		// monic p, a bound no root exceeds in absolute value. PolMonic changes the caller's p.
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		PolMonic(p);  //normalize
		MultiM xbndM = new MultiM(Calc.fMC);
		xbndM&= MultiMD.mOne;
		for (int n = 1; n < p.Rs; n++)
			xbndM&=(MultiF)xbndM + Abs(p.E[n,0]);  //an easily calculated bound
		// The bound is rounded to the current precision before it is used as both ends of the
		// interval.
		Calc.NormNM(xbndM);
		PolSturmI(p, -xbndM, xbndM, z);
	}
		// @PolSturmN(p,zI) -- computes total number of real roots of square-free p in nList[zI].
	public static void PolSturmN(MultiM p, int zI)
	{
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		MultiM z = new MultiM();
		PolSturm(p, z);
		Calc.SetToN(z, zI);
	}

	// @PolSturmI(p,a,b,z) -- an interval a,b given. z returns # of roots of p in [a,b)
	public static void PolSturmI(MultiM p, MultiM a, MultiM b, MultiM z)
	{
		// Counts sign changes of the Sturm sequence p, p', -rem(p, p'), ... at a and at b; the
		// absolute difference of the two counts is the number of roots. Example: p = x² - 1 on
		// [-2, 2) has the sequence x² - 1, 2x, 1, with signs +, -, + at -2 and +, +, + at 2,
		// giving 2.
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		if (a.Rs != 0 || b.Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}
		int n;
		int nch = 0;
		PolMonic(p);
		// A constant polynomial has no roots.
		if (p.Rs == 1)
		{
			z&=MultiMD.mZero;
			Calc.NormNM(z);
			return;
		}
		MultiM p0 = new MultiM(1, p.Rs, 1);
		MultiM p1 = new MultiM(1, p.Rs - 1, 1);
		MultiM p2 = new MultiM(1, p.Rs - 2, 1);
    MultiM v0 = new MultiM(2);
    MultiM v1 = new MultiM(2);

		Calc.SetToNM(p, p0);
		// The derivative coefficient for row n is (degree - n)·p_n, with degree = p.Rs - 1.
		for (n = 0; n < p.Rs - 1; n++)      //take derivative
			XPCalLst.SetToNM((p.Rs - 1 - n) * p0.E[n, 0], p1.E[n, 0]);

		PolEval(p0, a, v0);
    if((MultiF)v0==MultiFD.fZero) MultiID.WriteLn("PolSturmI: PolEval(p, a) = 0.0");
		PolEval(p1, a, v1);
		// A sign change is found by comparing the sign flags S of neighbouring values.
		if (v0.S != v1.S) nch++;

		for (; p1.Rs > 1;)
		{
			// PolMod(-p0, p1) returns the negated remainder, the next Sturm polynomial, and the
			// window then moves one step.
			PolMod(-p0, p1, p2);
			Calc.SetToNM(p1, p0);
			Calc.SetToNM(v1, v0);
			Calc.SetToNM(p2, p1);
			PolEval(p1, a, v1);
			if (v0.S != v1.S) nch++;
		}
		// If the last polynomial reached is the zero constant, p and p' share a factor and no
		// count is returned.
		if (p1.E[0, 0] == MultiFD.fZero)
		{
			MultiID.MuWriteErr("PolSturm failed: Polynomial is not square free");
			return;
		}

		// The sequence is rebuilt from the start for b because the first pass overwrote p0 and p1.
		Calc.SetToNM(p, p0);
		p1 = new MultiM(1, p.Rs - 1, 1);
		for (n = 0; n < p.Rs - 1; n++)      //take derivative again
			XPCalLst.SetToNM((p.Rs - 1 - n) * p0.E[n, 0], p1.E[n, 0]);


		PolEval(p0, b, v0);
    if((MultiF)v0==MultiFD.fZero) MultiID.WriteLn("PolSturmI: PolEval(p, b) = 0.0");
		PolEval(p1, b, v1);
		if (v0.S != v1.S) nch--;

		for (; p1.Rs > 1;)
		{
			PolMod(-p0, p1, p2);
			Calc.SetToNM(p1, p0);
			Calc.SetToNM(v1, v0);
			Calc.SetToNM(p2, p1);
			PolEval(p1, b, v1);
			if (v0.S != v1.S) nch--;
    }
    // The absolute value covers a > b, where the difference would come out negative.
    z&=Math.Abs(nch);
		Calc.NormNM(z);
		return;
	}

	// @PolSturmIN(p,a,b,zI) -- an interval a,b given.
	//   nList[zI] returns # of roots of p in [a,b)
	public static void PolSturmIN(MultiM p, MultiM a, MultiM b, int zI)
	{
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		if (a.Rs != 0 || b.Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}
		MultiM z = new MultiM();
		PolSturmI(p, a, b, z);
		Calc.SetToN(z, zI);
		return;
	}

// @SetAll(m,x,zI)
	public static void SetAll(MultiM m, MultiM x, int zI)
	{
		// Overwrites every element of m itself with x, then copies m into zI, so the caller's m is
		// changed too.
		if (x.Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}
		if (m.Rs == 0)
		{
			MultiMD.ErrElementOfScalar();
			return;
		}
		for (int r = 0; r < m.Rs; r++)
			for (int c = 0; c < m.Cs; c++)
				XPCalLst.SetToNM(x, m.E[r, c]);
    Calc.SetToN(m, zI);
   }

	// @SetElement(m) -- Sets element in nList[zR]
	public static void SetElement(MultiM m, MultiM rF, MultiM cF, MultiM x, int zI)
	{
		// m is copied into zI before the range check, so an out-of-range index still leaves zI
		// holding m unchanged and reports ErrOutside. Indices are user numbers shifted by uFirst.
		if (rF.Rs != 0 || cF.Rs != 0 || x.Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}
		if (m.Rs == 0)
		{
			MultiMD.ErrElementOfScalar();
			return;
		}
		int rw;
		MultiFD.Get1F(out rw, rF);
		int c;
		MultiFD.Get1F(out c, cF);
		rw -= uFirst;
		c -= uFirst;
		Calc.SetToN(m, zI);
		if (rw < 0 || c < 0 || rw >= Common.nList[zI].Rs || c >= Common.nList[zI].Cs)
		{
			MultiMD.ErrOutside();
			return;
		}
		XPCalLst.SetToNM(x, Common.nList[zI].E[rw, c]);
		return;
    }

	// @GetElement(x, rf, cf,zI): sets element [rw, c] to nList[zI]
	public static void GetElement(MultiM x, MultiM rF, MultiM cF, int zI)
	{
		// Reads the two scalar indices and passes them, still in user numbering, to the int
		// overload.
		if (rF.Rs != 0 || cF.Rs != 0)
		{
			MultiMD.ErrNotScalar();
			return;
		}
		int rw;
		MultiFD.Get1F(out rw, rF);
		int c;
		MultiFD.Get1F(out c, cF);
    GetElement(x,rw,c,zI);
	}

	// @GetElement(x,ri,ci,zI): sets element [ri, ci] to nList[zI]
	public static void GetElement(MultiM x, int ri, int ci, int zI)
	{
		// Subtracting uFirst makes the indices 0-based, so with uFirst 1, (1, 1) reads E[0, 0].
		// The element is copied into a fresh MultiM before it is stored.
		if (x.Rs == 0)
		{
			MultiMD.ErrNotMatrix();
			return;
		}
		int rw = ri - uFirst;
		int c = ci - uFirst;
		if (rw < 0 || c < 0 || rw >= x.Rs || c >= x.Cs)
		{
			MultiMD.ErrOutside();
			return;
		}
		MultiM t = new MultiM();
		Calc.SetToNM(x.E[rw, c], t);
		Calc.SetToN(t, zI);
		return;
    }

	// @Transpose(x) -- transposes nList[zI]; does out = x^T
	public static MultiM Transpose(MultiM x)
	{
		int i;
		int j;
		// A scalar returns MultiMD.mZero after the error, so callers always receive a MultiM.
		// Example: a 2 x 3 matrix gives 3 x 2 with m[j, i] = x[i, j].
		if (x.Rs == 0)
		{
			MultiMD.ErrNotMatrix();
			return MultiMD.mZero;
		}
		MultiM m = new MultiM(0, x.Cs, x.Rs);
		for (i = 0; i < x.Rs; i++)
			for (j = 0; j < x.Cs; j++)
				XPCalLst.SetToNM(x.E[i, j], m.E[j, i]);
		return m;
    }

	// @TransposeN(zI)
	public static void TransposeN(int zI)
	{
		Calc.SetToN(Transpose(Common.nList[zI]), zI);
		return;
    }

	// @Adjoint(x)  Find adjoint of x
	public static MultiM Adjoint(MultiM x)
	{
		// Classical adjugate: entry [c, r] is the determinant of x without row r and column c,
		// negated when r + c is odd. A 1 x 1 matrix gives [1], and [[a, b], [c, d]] gives [[d,
		// -b], [-c, a]].
		if (x.Rs == 0 || x.Rs != x.Cs)
		{
			MultiMD.ErrNotSquare();
			return MultiMD.mZero;
		}
		if (x.Rs == 1)
		{
			MultiM mOne = new MultiM(1, 1, 1);
			mOne.E[0, 0] = MultiFD.fOne;
			return mOne;
		}
		int maxR = x.Rs;
		int m = maxR - 1;
		int mI;
		Common.InitNAdd(1, "Adjoint-mI", out mI);
		MultiM z = new MultiM(0, maxR, maxR);
		for (int r = 0; r < maxR; r++)
		    for (int c = 0; c < maxR; c++)
		    {
				// mI is reshaped for every minor because DeterminantN left a scalar in it on the
				// previous pass.
				MatrixN(m, m, mI);
				int rr, cc, rw, co;
				for (rr = 0; rr < m; rr++)
			    for (cc = 0; cc < m; cc++)
			    {
					rw = rr;
					co = cc;
					// Row and column indices at or beyond the deleted ones skip one place, so the
					// minor takes the remaining rows and columns in order.
					if(rw>=r) rw++;
					if (co>=c) co++;
					XPCalLst.SetToNM(x.E[rw, co], Common.nList[mI].E[rr, cc]);
			    }
				DeterminantN(Common.nList[mI], mI);
				// Writing at [c, r] transposes the cofactor matrix as it is filled.
				XPCalLst.SetToNM(Common.nList[mI],z.E[c,r]);
				int i;
				System.Math.DivRem(r + c, 2, out i); //odd c+r means S becomes -S
				if (i == 1) MultiFD.ChSF(z.E[c, r]);
		    }
		Common.LDelete(mI);
		return z;
    }

	// @AdjointN(zI)  Find adjoint of nList[zI]
	public static void AdjointN(int zI)
	{
		Calc.SetToN(Adjoint(Common.nList[zI]), zI);
		return;
    }

	// @BalanceN(zI)
	public static void BalanceN(int zI)
	{
		Calc.SetToN(Balance(Common.nList[zI]), zI);
    }

	// @SwapC(x, y) swaps two reals
	public static void SwapC(ref MultiF x, ref MultiF y)
	{
		// Swaps what the two variables hold.
		MultiF t = x;
		x = y;
		y = t;
		return;
    }

	// @HessN(zI)
	public static void HessN(int zI)
	{
		Calc.SetToN(Hess(Common.nList[zI]), zI);
    }

	// @Deriv(p, z) -- Calculate derivative function of polynomial
	//   x^n + a_(n-1)x^(n-1) + ... p(n-1)x + a_0
	//   entered into z.
	public static void Deriv(MultiM p, MultiM z)
	{
		// Row n holds the coefficient of x^(Rs-1-n), so its derivative is (Rs - 1 - n) times it,
		// and the constant row is dropped. Example: [1, -3, 2] gives [2, -3].
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		int size = p.Rs;
		MultiM d = new MultiM(1, p.Rs - 1, 1);
		for (int n = 0; n < size - 1; n++) //take derivative
			XPCalLst.SetToNM((p.Rs - 1 - n) * p.E[n, 0], d.E[n, 0]);
		Calc.SetToNM(d, z);
	}
	// @DerivN(p,zI) -- Calculate derivative function of polynomial
	//   x^n + a_(n-1)x^(n-1) + ... p(n-1)x + a_0
	//   entered into nList[zI].
	public static void DerivN(MultiM p, int zI)
	{
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		MultiM z = new MultiM();
		Deriv(p, z);
    Calc.SetToN(z, zI);
	}

  // @Integ(p,z) -- Calculates indefinite integral of polynomial in z
	public static void Integ(MultiM p, MultiM z)
	{
		// Each row n is divided by its new power, size - n. The result gains one row for the
		// constant term, which is not written here. Example: [3, 2, 1] gives 1, 1, 1 in the first
		// three rows.
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		int size = p.Rs;
		MultiM ans = new MultiM(1, p.Rs + 1, 1);
		for (int n = 0; n < size; n++)  //take integral
			XPCalLst.SetToNM(p.E[n, 0] / (size - n), ans.E[n, 0]);
		Calc.SetToNM(ans, z);
	}

	// @IntegN(p,zI) -- Calculates indefinite integral of polynomial in nList[zI]
	public static void IntegN(MultiM p, int zI)
	{
		if (p.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		MultiM z = new MultiM();
		Integ(p, z);
		Calc.SetToN(z, zI);
	}

	// @Determinant(x) -- Returns Determinant of square matrix x
	public static void Determinant(MultiM x, MultiM z)
	{
		// A 1 x 1 matrix returns its element, a 2 x 2 uses ad - bc, and larger sizes use an LU
		// decomposition of an expanded copy. LUdecomp leaves its d output in res, and the diagonal
		// of the decomposed copy is multiplied into it. A decomposition error gives 0.
		int maxR = x.Rs;
		int maxC = x.Cs;
		if (maxR == 0 || maxR != maxC)
		{
			MultiMD.ErrNotSquare();
			return;
		}
		if (maxR == 1)
		{
			Calc.SetToNM(x.E[0, 0], z);
			return;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		MultiF res = new MultiF(Calc.fMC);
		if (maxR == 2)
			res &= x.E[0, 0] * x.E[1, 1] - x.E[0, 1] * x.E[1, 0];
		else
		{
			int n = maxR;
			MultiM t = new MultiM(Calc.fMC, n, n);
			int[] indx = new int[n];
			t &= x;
			bool bErr;
			MultiMD.LUdecomp(t, indx, res, out bErr);
			if (bErr)
				res &= MultiFD.fZero;
			else
				for (int i = 0; i < n; i++)
					res *= t.E[i, i];
		}
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.SetToNM(res, z);
	}

	// @DeterminantN(zI) -- Returns Determinant of square matrix nList[zI]
	public static void DeterminantN(MultiM x, int zI)
	{
		// Repeats Determinant's checks so the error is reported before a result is stored.
		int maxR = x.Rs;
		int maxC = x.Cs;
		if (maxR == 0 || maxR != maxC)
		{
			MultiMD.ErrNotSquare();
			return;
		}
		MultiM z=new MultiM();
		Determinant(x,z);
		Calc.SetToN(z, zI);
   }

	// @NotN(x,zI) sets not of nList[zI] onto nList(alCl)
	public static void NotN(MultiM x, int zI)
	{
		// Elementwise logical not through scratch entry tI.
		if(x.Rs == 0)
		{
				   XPCalLst.NotN(x, zI);
				      return;
		}
		int tI;
		Common.InitNAdd(1, "NotN-tI", out tI);
		if (Common.nList[zI].Rs != x.Rs || Common.nList[zI].Cs != x.Cs)
			MatrixN(x.Rs, x.Cs, zI);
		for (int r = 0; r < x.Rs; r++)
			for (int c = 0; c < x.Cs; c++)
			{
				XPCalLst.NotN(x.E[r, c],tI);
				if (MultiID.muErr)
				{
					Common.LDelete(tI);
					return;
				}
				XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
			}
		Common.LDelete(tI);
   }

	public static void RNotN(int zI)   // not(nList[zI])
	{
		NotN(Common.nList[zI], zI);
   }

	public static void Primorial(int zI)  // Primorial[x] operates on Calc.nList[Num1]
	{
    // Each value first passes through XPCalLst.RIntSIN in its entry, then XICommon.Primorial
    // replaces it. Matrix elements go through scratch entry tI one at a time and are normalised in
    // place.
    if (Common.nList[zI].Rs == 0)
    {
      XPCalLst.RIntSIN(zI);
      XICommon.Primorial(zI);
      Calc.NormN(zI);
      return;
    }
    int tI;
    Common.InitNAdd(1, "Primorial-tI", out tI);
      for (int r = 0; r < Common.nList[zI].Rs; r++)
        for (int c = 0; c < Common.nList[zI].Cs; c++)
        {
          Calc.SetToN(Common.nList[zI].E[r, c], tI);
          XPCalLst.RIntSIN(tI);
          XICommon.Primorial(tI);
          XPCalLst.SetToNM(Common.nList[tI], Common.nList[zI].E[r, c]);
          XPCalLst.NormNM(Common.nList[zI].E[r, c]);
        }
    Common.LDelete(tI);
    return;
  }

  public static void BinoS(int xI, int zI)
	{
		// Elementwise binomial step over two list entries of equal shape: nList[zI] holds the
		// first operand and receives the result, and nList[xI] holds the second. Both pass through
		// RIntSIN before XICommon.BinoS.
		int maxRX = Common.nList[xI].Rs;
		int maxRZ = Common.nList[zI].Rs;
		int maxCX = Common.nList[xI].Cs;
		int maxCZ = Common.nList[zI].Cs;
		if (maxRX == 0 && maxRZ == 0)
		{
			XPCalLst.RIntSIN(zI);
			XPCalLst.RIntSIN(xI);
			XICommon.BinoS(Common.nList[zI], Common.nList[xI], Common.nList[zI]);
			Calc.NormN(zI);
			return;
		}
		if (maxRX != maxRZ || maxCX != maxCZ)
		{
			MultiMD.ErrIncompatible();
			return;
		}
		int zElemI;
		Common.InitNAdd(1, "BinoS-tI", out zElemI);
		int xElemI;
		Common.InitNAdd(1, "BinoS-t2I", out xElemI);
		for (int r = 0; r < maxRZ; r++)
			for (int c = 0; c < maxCZ; c++)
			{
				// As in the scalar branch, the element of nList[zI] goes first, the element of
				// nList[xI] second.
				Calc.SetToN(Common.nList[zI].E[r, c], zElemI);
				Calc.SetToN(Common.nList[xI].E[r, c], xElemI);
				XPCalLst.RIntSIN( zElemI);
				XPCalLst.RIntSIN(xElemI);
				Common.nList[zI].E[r, c].C = 0;
				XICommon.BinoS(Common.nList[zElemI], Common.nList[xElemI], Common.nList[zI].E[r, c]);
				XPCalLst.NormNM(Common.nList[zI].E[r, c]);
			}
		Common.LDelete(xElemI);
		Common.LDelete(zElemI);
  }

	/// <summary>
	/// Singular value decomposition by one-sided Jacobi rotations (Hestenes). On entry u holds the
	/// m x n matrix with m >= n, w is 1 x n and v is n x n. On exit u holds U (orthonormal columns),
	/// w.E[0,j] the singular values in ascending order and v holds V (not transposed), so that
	/// A = U diag(w) V^T. Works at the current fMC; the callers have already expanded it.
	/// </summary>
	public static void SVD(MultiM u, MultiM w, MultiM v)
	{
		// m and n come from u, which the callers allocate with m >= n.
		int m = u.Rs;
		int n = u.Cs;
		int i, j, k;
		MultiF alpha = new MultiF(Calc.fMC);
		MultiF beta = new MultiF(Calc.fMC);
		MultiF gamma = new MultiF(Calc.fMC);
		MultiF zeta, t, c, s, t1;
		// v starts as the identity and collects the same column rotations as u, so A V = U W.
		for (i = 0; i < n; i++)
			for (j = 0; j < n; j++)
				XPCalLst.SetToNM(i == j ? MultiFD.fOne : MultiFD.fZero, v.E[i, j]);
		// A pair of columns counts as orthogonal when gamma² <= eps2·alpha·beta, with eps2 =
		// baseM^-2(fMC-2): two words above the round-off of the sums, so noise cannot keep a
		// sweep going. Example: fMC 11 gives eps2 = baseM^-18.
		MultiF eps2 = new MultiF(1);
		eps2.V[0] = 1;
		eps2.C = -2 * (Calc.fMC - 2);
		// A column whose norm² is at most eps2 times the squared Frobenius norm holds only
		// round-off, as the surplus columns of a rank-deficient matrix end up. Rotating such
		// columns never settles, so each sweep first sets them to exact zero.
		MultiF small = new MultiF(Calc.fMC);
		// small first accumulates the squared Frobenius norm of the input.
		for (i = 0; i < m; i++)
			for (j = 0; j < n; j++)
				MultiFD.RAddF(u.E[i, j] * u.E[i, j], small);
		// small becomes eps2 times that sum, the threshold for columns that hold only round-off.
		small &= eps2 * small;
		bool rotated = true;
		// Sweeps repeat until a whole pass makes no rotation.
		for (int sweep = 0; rotated; sweep++)
		{
			// After 100 sweeps the routine reports an error and returns, leaving u, w and v as
			// they are.
			if (sweep == 100)
			{
				MultiID.MuWriteErr("SVD: no convergence in 100 sweeps");
				return;
			}
			rotated = false;
			for (j = 0; j < n; j++)
			{
				MultiFD.ClearF(alpha);
				for (i = 0; i < m; i++)
					MultiFD.RAddF(u.E[i, j] * u.E[i, j], alpha);
				// A column that is not already zero but has norm² at most small is cleared.
				if (alpha != MultiFD.fZero && alpha <= small)
					for (i = 0; i < m; i++)
						XPCalLst.SetToNM(MultiFD.fZero, u.E[i, j]);
			}
			for (j = 0; j < n - 1; j++)
				for (k = j + 1; k < n; k++)
				{
					// A pending user interrupt is checked for each column pair, and an abort
					// returns at once.
					MultiID.MuInterrupt();
					if (MultiID.muAbort) return;
					MultiFD.ClearF(alpha);
					MultiFD.ClearF(beta);
					MultiFD.ClearF(gamma);
					for (i = 0; i < m; i++)
					{
						// alpha and beta are the squared norms of columns j and k, and gamma is
						// their dot product.
						MultiFD.RAddF(u.E[i, j] * u.E[i, j], alpha);
						MultiFD.RAddF(u.E[i, k] * u.E[i, k], beta);
						MultiFD.RAddF(u.E[i, j] * u.E[i, k], gamma);
					}
					// A zero column gives gamma exactly 0, so it is never rotated.
					if (gamma == MultiFD.fZero || gamma * gamma <= eps2 * alpha * beta) continue;
					rotated = true;
					// The rotation that makes columns j and k orthogonal: zeta = (beta -
					// alpha)/(2 gamma), t = sign(zeta)/(|zeta| + sqrt(1 + zeta²)), c = 1/sqrt(1 +
					// t²), s = c·t.
					zeta = (beta - alpha) / (gamma + gamma);
					t = Sign(MultiFD.fOne, zeta) / (Abs(zeta) + Pythag(MultiFD.fOne, zeta));
					c = MultiFD.fOne / Pythag(MultiFD.fOne, t);
					s = c * t;
					// The new column j is held in t1 until column k has been updated from the old
					// value.
					for (i = 0; i < m; i++)
					{
						t1 = c * u.E[i, j] - s * u.E[i, k];
						u.E[i, k] = s * u.E[i, j] + c * u.E[i, k];
						u.E[i, j] = t1;
					}
					// The same rotation is applied to v, so that A·V = U keeps holding.
					for (i = 0; i < n; i++)
					{
						t1 = c * v.E[i, j] - s * v.E[i, k];
						v.E[i, k] = s * v.E[i, j] + c * v.E[i, k];
						v.E[i, j] = t1;
					}
				}
		}
		// The singular values are the column norms. A value below smax·baseM^-(fMC-fGuard) is
		// noise at the caller's precision and becomes exactly 0 with a zero column in u, so that
		// SolveH finds its nullspace vectors by an exact test.
		MultiF smax = new MultiF(Calc.fMC);
		for (j = 0; j < n; j++)
		{
			MultiFD.ClearF(alpha);
			for (i = 0; i < m; i++)
				MultiFD.RAddF(u.E[i, j] * u.E[i, j], alpha);
			// alpha becomes the norm of column j, which is the singular value.
			MultiFD.SqRootF(alpha, alpha);
			XPCalLst.SetToNM(alpha, w.E[0, j]);
			if (alpha > smax) smax &= alpha;
		}
		MultiF tiny = new MultiF(Calc.fMC);
		tiny.V[0] = 1;
		tiny.C = -(Calc.fMC - MultiFD.fGuard);
		tiny &= smax * tiny;
		for (j = 0; j < n; j++)
		{
			if (w.E[0, j] <= tiny)
			{
				XPCalLst.SetToNM(MultiFD.fZero, w.E[0, j]);
				for (i = 0; i < m; i++)
					XPCalLst.SetToNM(MultiFD.fZero, u.E[i, j]);
			}
			else for (i = 0; i < m; i++)
				u.E[i, j] = u.E[i, j] / w.E[0, j];
		}
		// Sorting last moves each column of u and v together with its singular value.
		SortUWV(u, w, v);
	}

	/// <summary>
	/// Sorts x.E[left..right, col] ascending (0-based, inclusive bounds). swapped is set only when
	/// the column really changes.
	/// </summary>
	public static void QuickSortC(MultiM x, int left, int right, int col)
	{
		// The column slice is copied into an array, sorted there, and written back.
		MultiF[] a = new MultiF[right - left + 1];
		for (int i = left; i <= right; i++)
			a[i - left] = x.E[i, col];
		QuickSortA(a, 0, right - left);
		// Elements are moved by reference. Equal values trading places do not count as a swap.
		for (int i = left; i <= right; i++)
		{
			if (a[i - left] != x.E[i, col]) swapped = true;
			x.E[i, col] = a[i - left];
		}
	}

	/// <summary>
	/// Sorts x.E[row, left..right] ascending (0-based, inclusive bounds). swapped is set only when
	/// the row really changes.
	/// </summary>
	public static void QuickSortR(MultiM x, int left, int right, int row)
	{
		// Row version of QuickSortC, with the same rule for when swapped is set.
		MultiF[] a = new MultiF[right - left + 1];
		for (int i = left; i <= right; i++)
			a[i - left] = x.E[row, i];
		QuickSortA(a, 0, right - left);
		for (int i = left; i <= right; i++)
		{
			if (a[i - left] != x.E[row, i]) swapped = true;
			x.E[row, i] = a[i - left];
		}
	}

	// Quicksort of a[left..right] ascending, partitioned around the middle value. It recurses on
	// the smaller part and loops on the larger one, so the stack stays O(log n).
	static void QuickSortA(MultiF[] a, int left, int right)
	{
		while (left < right)
		{
			// Hoare partition around the middle element's value: i stops at an element not below
			// p, j at one not above p, and such a pair is swapped. Example: [3, 1, 2] with p = 1
			// swaps 3 and 1 and ends with i = 1, j = 0.
			MultiF p = a[(left + right) / 2];
			int i = left;
			int j = right;
			while (i <= j)
			{
				while (a[i] < p) i++;
				while (a[j] > p) j--;
				if (i <= j)
				{
					SwapC(ref a[i], ref a[j]);
					i++;
					j--;
				}
			}
			if (j - left < right - i)
			{
				QuickSortA(a, left, j);
				left = i;
			}
			else
			{
				QuickSortA(a, i, right);
				right = j;
			}
		}
	}

	// @PolMul(u, v, z) -- z = u*v for polynomials given highest power first
	public static void PolMul(MultiM u, MultiM v, MultiM z)
	{
		if (u.Cs != 1 || v.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		// Row i of u times row j of v adds to row i + j. Example: [2, 0] * [1, 0] = [2, 0, 0].
		MultiM res = new MultiM(Calc.fMC, u.Rs + v.Rs - 1, 1);
		for (int i = 0; i < u.Rs; i++)
			for (int j = 0; j < v.Rs; j++)
				MultiFD.RAddF(u.E[i, 0] * v.E[j, 0], res.E[i + j, 0]);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		// PolNorm trims any leading zeros the product has.
		PolNorm(res);
		Calc.SetToNM(res, z);
	}

	// @PolDiv(u, v, div, z) -- z = quotient (div true) or remainder (div false) of u / v
	public static void PolDiv(MultiM u, MultiM v, bool div, MultiM z)
	{
		if (u.Cs != 1 || v.Cs != 1)
		{
			MultiMD.ErrNotColumn();
			return;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		// Long division on copies with leading zeros stripped, so u and v are unchanged.
		MultiM r = new MultiM(Calc.fMC, u.Rs, 1);
		r &= u;
		MultiM d = new MultiM(Calc.fMC, v.Rs, 1);
		d &= v;
		PolNorm(r);
		PolNorm(d);
		// A divisor that is zero after trimming restores the precision and reports an error,
		// leaving z unchanged.
		if (d.E[0, 0] == MultiFD.fZero)
		{
			MultiFD.expanded = oldExpanded;
			Calc.fMC = oldfMC;
			MultiID.mMax = oldmMax;
			MultiID.MuWriteErr("PolDiv: division by the zero polynomial");
			return;
		}
		int nu = r.Rs;
		int nv = d.Rs;
		// A 1 x 1 matrix, returned as the quotient when deg u < deg v.
		MultiM q = new MultiM(1, 1, 1);
		if (nu >= nv)
		{
			q = new MultiM(Calc.fMC, nu - nv + 1, 1);
			// As in RREF: an update that is negligible against the value it replaces at the
			// caller's precision becomes exact zero, so a remainder that vanishes comes out as [0].
			MultiF delta = new MultiF(Calc.fMC - MultiFD.fGuard);
			MultiF delta2 = new MultiF(Calc.fMC - MultiFD.fGuard);
			for (int k = 0; k <= nu - nv; k++)
			{
				// Quotient coefficient k is the current leading remainder coefficient divided by
				// the divisor's leading one; the following nv - 1 remainder rows then lose q_k
				// times the divisor.
				XPCalLst.SetToNM(r.E[k, 0] / d.E[0, 0], q.E[k, 0]);
				for (int j = 1; j < nv; j++)
				{
					delta &= r.E[k + j, 0];
					XPCalLst.SetToNM(r.E[k + j, 0] - q.E[k, 0] * d.E[j, 0], r.E[k + j, 0]);
					delta2 &= delta - r.E[k + j, 0];
					if (delta2 == delta) XPCalLst.SetToNM(MultiFD.fZero, r.E[k + j, 0]);
				}
				// The eliminated leading coefficient is set, not computed.
				XPCalLst.SetToNM(MultiFD.fZero, r.E[k, 0]);
			}
		}
		// The remainder is the last nv - 1 rows (all of u when deg u < deg v); a constant divisor
		// leaves [0]. Example: [1, 0, -1] / [1, -1] gives quotient [1, 1] and remainder [0].
		MultiM res;
		if (div) res = q;
		else if (nu < nv) res = r;
		else if (nv == 1) res = new MultiM(1, 1, 1);
		else
		{
			res = new MultiM(Calc.fMC, nv - 1, 1);
			for (int i = 0; i < nv - 1; i++)
				XPCalLst.SetToNM(r.E[nu - nv + 1 + i, 0], res.E[i, 0]);
		}
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		PolNorm(res);
		Calc.SetToNM(res, z);
	}

	// @CharPoly(x, z) -- z = coefficients of det(lambda I - x), highest power first
	public static void CharPoly(MultiM x, MultiM z)
	{
		// Berkowitz's division-free method, exact for integer matrices. The polynomial p of the
		// leading r x r block is extended to size r + 1 by the Toeplitz column t = [1, -a_rr,
		// -R·S, -R·A·S, ..., -R·A^(r-1)·S], where R is row r and S column r left of and above the
		// diagonal and A the r x r block: p'_i = sum_j t_(i-j)·p_j. Example: [[0, -2], [1, 3]]
		// gives [1, -3, 2].
		if (x.Rs == 0)
		{
			MultiMD.ErrNotMatrix();
			return;
		}
		if (x.Rs != x.Cs)
		{
			MultiMD.ErrNotSquare();
			return;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		int n = x.Rs;
		// p starts as the polynomial of the 1 x 1 leading block, lambda - x00.
		MultiF[] p = new MultiF[] { MultiFD.fOne, -x.E[0, 0] };
		for (int r = 1; r < n; r++)
		{
			MultiF[] t = new MultiF[r + 2];
			t[0] = MultiFD.fOne;
			// t[1] is -a_rr, and t[k + 2] below is -R·A^k·S for k from 0 to r - 1.
			t[1] = -x.E[r, r];
			MultiF[] s = new MultiF[r];
			for (int i = 0; i < r; i++)
				s[i] = x.E[i, r];
			for (int k = 0; k < r; k++)
			{
				MultiF dot = new MultiF(Calc.fMC);
				for (int i = 0; i < r; i++)
					MultiFD.RAddF(x.E[r, i] * s[i], dot);
				t[k + 2] = -dot;
				// The last power needs no further A·s, so the loop ends before computing it.
				if (k == r - 1) break;
				// s becomes A·s for the next power.
				MultiF[] s2 = new MultiF[r];
				for (int i = 0; i < r; i++)
				{
					s2[i] = new MultiF(Calc.fMC);
					for (int l = 0; l < r; l++)
						MultiFD.RAddF(x.E[i, l] * s[l], s2[i]);
				}
				s = s2;
			}
			MultiF[] p2 = new MultiF[r + 2];
			for (int i = 0; i < r + 2; i++)
			{
				p2[i] = new MultiF(Calc.fMC);
				// p has r + 1 entries, so j stops at min(i, r). Example: for [[0, -2], [1, 3]], p
				// = [1, 0] and t = [1, -3, 2] give [1, -3, 2].
				for (int j = 0; j <= Math.Min(i, r); j++)
					MultiFD.RAddF(t[i - j] * p[j], p2[i]);
			}
			p = p2;
		}
		// res is (n + 1) x 1, highest power first.
		MultiM res = new MultiM(Calc.fMC, n + 1, 1);
		for (int i = 0; i <= n; i++)
			XPCalLst.SetToNM(p[i], res.E[i, 0]);
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		Calc.SetToNM(res, z);
	}

	// @Balance(x) -- returns D^-1·x·D, D diagonal of powers of 10 evening out row and column norms
	public static MultiM Balance(MultiM x)
	{
		if (x.Rs == 0)
		{
			MultiMD.ErrNotMatrix();
			return MultiMD.mZero;
		}
		if (x.Rs != x.Cs)
		{
			MultiMD.ErrNotSquare();
			return MultiMD.mZero;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		int n = x.Rs;
		MultiM a = new MultiM(Calc.fMC, n, n);
		a &= x;
		MultiF f, g, s;
		MultiF c = new MultiF(Calc.fMC);
		MultiF r = new MultiF(Calc.fMC);
		// Each pass compares the off-diagonal norms c of column i and r of row i. f = 10^k is
		// chosen so that c·f and r/f are within a factor 10 of each other; row i is divided by f
		// and column i multiplied by f when that lowers c + r by more than 5%. Scaling by a power
		// of 10 is exact in decimal. Passes repeat until nothing changes. Example: [[1, 100],
		// [0.01, 1]] becomes [[1, 1], [1, 1]].
		bool done = false;
		while (!done)
		{
			done = true;
			for (int i = 0; i < n; i++)
			{
				MultiFD.ClearF(c);
				MultiFD.ClearF(r);
				for (int j = 0; j < n; j++)
					if (j != i)
					{
						MultiFD.RAddF(Abs(a.E[j, i]), c);
						MultiFD.RAddF(Abs(a.E[i, j]), r);
					}
				// A row or column whose off-diagonal norm is zero cannot be balanced and is
				// skipped.
				if (c == MultiFD.fZero || r == MultiFD.fZero) continue;
				g = r / 10;
				f = new MultiF(1);
				f &= 1;
				s = c + r;
				// Raising f by 10 multiplies c by 100, because the new column norm c·f and the new
				// row norm r/f change their ratio by f². The loops stop once c is within a factor
				// 10 of r.
				while (c < g)
				{
					f = f * 10;
					c &= c * 100;
				}
				g = r * 10;
				while (c > g)
				{
					f = f / 10;
					c &= c / 100;
				}
				// c now holds the original c times f², so (c + r)/f equals c·f + r/f, the new sum,
				// and the test asks whether that is under 95% of s. Example: for [[1, 100], [0.01,
				// 1]] at i = 0, c = 0.01 and r = 100 give f = 100 and c = 100, and (100 + 100)/100
				// = 2 is below 0.95·100.01.
				if ((c + r) / f * 100 < s * 95)
				{
					done = false;
					// Row i is divided and column i multiplied by f, so the diagonal element is
					// scaled both ways and keeps its value.
					for (int j = 0; j < n; j++)
						a.E[i, j] = a.E[i, j] / f;
					for (int j = 0; j < n; j++)
						a.E[j, i] = a.E[j, i] * f;
				}
			}
		}
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		MultiM z = new MultiM();
		Calc.SetToNM(a, z);
		return z;
	}

	// @Hess(x) -- returns an upper Hessenberg matrix similar to x
	public static MultiM Hess(MultiM x)
	{
		if (x.Rs == 0)
		{
			MultiMD.ErrNotMatrix();
			return MultiMD.mZero;
		}
		if (x.Rs != x.Cs)
		{
			MultiMD.ErrNotSquare();
			return MultiMD.mZero;
		}
		bool oldExpanded = MultiFD.expanded;
		int oldfMC = Calc.fMC;
		int oldmMax = MultiID.mMax;
		XPCalLst.Expand();
		int n = x.Rs;
		MultiM a = new MultiM(Calc.fMC, n, n);
		a &= x;
		// Stabilised elimination: for each column m-1 the largest entry below the diagonal is
		// brought to row m by swapping rows and columns m and piv (a similarity). Each row i > m
		// then loses y = a[i,m-1]/a[m,m-1] times row m, and column m gains y times column i,
		// which keeps the matrix similar. The eliminated entries are set to exact zero.
		for (int m = 1; m < n - 1; m++)
		{
			// xp holds the pivot value and stays zero when every entry below the diagonal in
			// column m - 1 is zero.
			MultiF xp = MultiFD.fZero;
			int piv = m;
			for (int j = m; j < n; j++)
				if (Abs(a.E[j, m - 1]) > Abs(xp))
				{
					xp = a.E[j, m - 1];
					piv = j;
				}
			if (piv != m)
			{
				// The row swap starts at column m - 1 because both rows are already zero to the
				// left of it.
				for (int j = m - 1; j < n; j++)
					SwapC(ref a.E[piv, j], ref a.E[m, j]);
				for (int j = 0; j < n; j++)
					SwapC(ref a.E[j, piv], ref a.E[j, m]);
			}
			if (xp == MultiFD.fZero) continue;
			for (int i = m + 1; i < n; i++)
			{
				if (a.E[i, m - 1] == MultiFD.fZero) continue;
				// y is the multiplier that clears a[i, m-1] against the pivot xp, which now sits
				// in row m.
				MultiF y = a.E[i, m - 1] / xp;
				a.E[i, m - 1] = new MultiF(1);
				// The row update needs only columns from m on, since column m - 1 is set directly
				// and row m is zero to its left.
				for (int j = m; j < n; j++)
					a.E[i, j] = a.E[i, j] - y * a.E[m, j];
				// The column update over all rows is the inverse half of the similarity, so the
				// eigenvalues are unchanged.
				for (int j = 0; j < n; j++)
					a.E[j, m] = a.E[j, m] + y * a.E[j, i];
			}
		}
		MultiFD.expanded = oldExpanded;
		Calc.fMC = oldfMC;
		MultiID.mMax = oldmMax;
		MultiM z = new MultiM();
		Calc.SetToNM(a, z);
		return z;
	}
} // of XMCalLst class

} //of namespace

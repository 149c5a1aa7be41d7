using MyNamespace;
using Xunit;

namespace Calculator.Tests
{
    /// <summary>
    /// SVD, characteristic polynomial, polynomial product and division, sorting, balancing and
    /// Hessenberg reduction, through XMCalLst's user functions.
    /// </summary>
    public class MatrixAlgTests
    {
        static MultiM Mat(int rs, int cs, params int[] v)
        {
            MultiM m;
            MultiMD.Matrix(Calc.fMC, rs, cs, out m);
            for (int k = 0; k < v.Length; k++)
                MultiFD.SetTo1F(v[k], m.E[k / cs, k % cs]);
            return m;
        }

        static int Slot()
        {
            int zI;
            Common.InitNAdd(1, "MatrixAlgTests", out zI);
            return zI;
        }

        // got must match the decimal digits in expected to within 10^-24.
        static void Near(string expected, MultiF got)
        {
            Near(expected, got, 3);
        }

        // got must match expected to within baseM^-words.
        static void Near(string expected, MultiF got, int words)
        {
            MultiF e = new MultiF(Calc.fMC + 2);
            int i;
            MultiFD.ValueF10(expected, out i, e);
            MultiF tol = new MultiF(1);
            tol.V[0] = 1;
            tol.C = -words;
            Assert.True(XMCalLst.Abs(e - got) < tol, expected);
        }

        static void Exact(MultiM z, params int[] v)
        {
            Assert.Equal(v.Length, z.Rs * z.Cs);
            for (int k = 0; k < v.Length; k++)
                Assert.True(z.E[k / z.Cs, k % z.Cs] == v[k], "element " + k);
        }

        [Fact]
        public void SVDGivesAscendingSingularValues()
        {
            Start.Up();
            // A^T A = [[25, 20], [20, 25]] has eigenvalues 5 and 45.
            int zI = Slot();
            XMCalLst.SVDN(Mat(2, 2, 3, 0, 4, 5), zI);
            Assert.False(MultiID.muErr);
            MultiM w = Common.nList[zI];
            Assert.Equal(1, w.Rs);
            Assert.Equal(2, w.Cs);
            Near("2.23606797749978969640917366873127623544", w.E[0, 0]);
            Near("6.70820393249936908922752100619382870632", w.E[0, 1]);
            Common.LDelete(zI);
        }

        [Fact]
        public void SVDOfSingularMatrixGivesExactZeroAndNullspace()
        {
            Start.Up();
            int zI = Slot();
            XMCalLst.SVDN(Mat(2, 2, 1, 2, 2, 4), zI);
            Assert.True(Common.nList[zI].E[0, 0] == 0);
            Near("5", Common.nList[zI].E[0, 1]);
            // SolveH keeps the column of V whose singular value is zero: [-2, 1].
            XMCalLst.SolveHN(Mat(2, 2, 1, 2, 2, 4), zI);
            Exact(Common.nList[zI], -2, 1);
            Common.LDelete(zI);
        }

        [Fact]
        public void CharPolyOf2x2()
        {
            Start.Up();
            int zI = Slot();
            XMCalLst.CharPolyN(Mat(2, 2, 0, -2, 1, 3), zI);
            Exact(Common.nList[zI], 1, -3, 2);
            Common.LDelete(zI);
        }

        [Fact]
        public void PolMulAndPolDivWithRemainder()
        {
            Start.Up();
            int zI = Slot();
            // (x + 1)(x - 1) = x² - 1
            XMCalLst.PolMulN(Mat(2, 1, 1, 1), Mat(2, 1, 1, -1), zI);
            Exact(Common.nList[zI], 1, 0, -1);
            // 2x³ + 3x² - 5 = (x + 1)(2x² + x - 1) - 4
            XMCalLst.PolDivN(Mat(4, 1, 2, 3, 0, -5), Mat(2, 1, 1, 1), true, zI);
            Exact(Common.nList[zI], 2, 1, -1);
            XMCalLst.PolDivN(Mat(4, 1, 2, 3, 0, -5), Mat(2, 1, 1, 1), false, zI);
            Exact(Common.nList[zI], -4);
            Common.LDelete(zI);
        }

        [Fact]
        public void PolDivByZeroPolynomialIsAnError()
        {
            Start.Up();
            int zI = Slot();
            XMCalLst.PolDivN(Mat(2, 1, 1, 1), Mat(2, 1, 0, 0), true, zI);
            Assert.True(MultiID.muErr);
            Common.LDelete(zI);
        }

        [Fact]
        public void SturmFindsRepeatedRootThroughExactZeroRemainder()
        {
            Start.Up();
            int zI = Slot();
            // x² - 2x + 1 = (x - 1)²: the last Sturm remainder is exactly [0].
            XMCalLst.PolSturmN(Mat(3, 1, 1, -2, 1), zI);
            Assert.True(MultiID.muErr);
            MultiID.muErr = false;
            XMCalLst.PolSturmN(Mat(3, 1, 1, 0, -2), zI);
            Assert.False(MultiID.muErr);
            Assert.True(Common.nList[zI] == 2);
            Common.LDelete(zI);
        }

        [Fact]
        public void SortsColumnsAndRowsAndReportsOnlyRealMoves()
        {
            Start.Up();
            MultiM x = Mat(3, 2, 3, 5, 1, 4, 2, 4);
            XMCalLst.SortC(x);
            Assert.True(XMCalLst.swapped);
            Exact(x, 1, 4, 2, 4, 3, 5);
            // Equal values trading places is not a swap.
            MultiM y = Mat(3, 1, 1, 2, 2);
            XMCalLst.SortC(y);
            Assert.False(XMCalLst.swapped);
            Exact(y, 1, 2, 2);
            // SortR sorts within each row.
            MultiM z = Mat(2, 3, 9, -1, 0, 2, 2, 1);
            XMCalLst.SortR(z);
            Assert.True(XMCalLst.swapped);
            Exact(z, -1, 0, 9, 1, 2, 2);
        }

        [Fact]
        public void BalanceScalesByPowersOfTen()
        {
            Start.Up();
            int zI = Slot();
            MultiM x = Mat(2, 2, 1, 100, 0, 1);
            MultiFD.Div1F(MultiFD.fOne, 100, x.E[1, 0]);
            Calc.SetToN(x, zI);
            XMCalLst.BalanceN(zI);
            Exact(Common.nList[zI], 1, 1, 1, 1);
            Common.LDelete(zI);
        }

        [Fact]
        public void HessIsSimilarAndUpperHessenberg()
        {
            Start.Up();
            int zI = Slot();
            Calc.SetToN(Mat(3, 3, 1, 2, 3, 4, 5, 6, 7, 8, 10), zI);
            XMCalLst.HessN(zI);
            MultiM h = Common.nList[zI];
            Assert.True(h.E[2, 0] == 0);
            Near("4.142857142857142857142857142857", h.E[0, 1]);
            Near("0.530612244897959183673469387755", h.E[2, 1]);
            // The characteristic polynomial is kept up to the rounding of h: x³ - 16x² - 12x + 3.
            XMCalLst.CharPolyN(h, zI);
            MultiM p = Common.nList[zI];
            Near("1", p.E[0, 0]);
            Near("-16", p.E[1, 0], 2);
            Near("-12", p.E[2, 0], 2);
            Near("3", p.E[3, 0], 2);
            Common.LDelete(zI);
        }

        [Fact]
        public void HessOfNonSquareIsAnError()
        {
            Start.Up();
            int zI = Slot();
            Calc.SetToN(Mat(2, 3, 1, 2, 3, 4, 5, 6), zI);
            XMCalLst.HessN(zI);
            Assert.True(MultiID.muErr);
            Assert.Equal(0, Common.nList[zI].Rs);
            Common.LDelete(zI);
        }
    }
}

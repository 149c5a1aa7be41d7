/*
 * Checks several calculator routines against known exact or high-precision values: Lerch's
 * transcendent, the binomial, the random integer and random number generators, and diagonal,
 * product, subtraction and inverse on matrices. Each test writes its arguments into list slots,
 * calls the routine, and reads the result from slot z or the top slot. The constructor saves the
 * precision setting, sets it to 8 and creates slot z; Dispose restores the setting and deletes the
 * slot. Failures show up as MultiID.muErr, which Start.Up clears before each test.
 */
using System;
using System.Windows.Forms;
using MyNamespace;
using Xunit;
using static Calculator.Tests.Digits;

namespace Calculator.Tests
{
    /// <summary>
    /// Lerch's transcendent, the exact binomial, the random integer and the diagonal matrix
    /// product, checked against known digits at 64 digits.
    /// </summary>
    public class SeriesAndCountingTests : IDisposable
    {
        /// <summary>
        /// Precision setting in force before this test, put back by Dispose.
        /// </summary>
        readonly int fMC;
        /// <summary>
        /// Index of the scratch slot "t" in Common.nList where the tested routines leave their
        /// results.
        /// </summary>
        readonly int z;

        public SeriesAndCountingTests()
        {
            Start.Up();
            fMC = Calc.fMC;
            Calc.fMC = 8;
            Common.InitNAdd(1, "t", out z);
        }

        public void Dispose()
        {
            Calc.fMC = fMC;
            Common.LDelete(z);
        }

        [Fact]
        public void LerchAtOneMinusOneAndNearOne()
        {
            // x = 1: zeta(3); x = -1: eta(2) = pi^2/12; x = 0.9: Li2(0.9)/0.9; a < 0 with the T sign.
            XPCalLst.Lerch(F("1"), F("3"), F("1"), false, z);
            Near("1.202056903159594285399738161511449990764986292340498882", Common.nList[z]);
            XPCalLst.Lerch(F("-1"), F("2"), F("1"), false, z);
            Near("0.8224670334241132182362075833230125946094749506033992189", Common.nList[z]);
            XPCalLst.Lerch(F("0.9"), F("2"), F("1"), false, z);
            Near("1.444127470005509694634511660214392665611735870774400533", Common.nList[z]);
            XPCalLst.Lerch(F("0.5"), F("3"), F("-2.5"), true, z);
            Near("-1.19114530738060431898429031880060048985023773064502802", Common.nList[z]);
            // The flag is cleared only by Start.Up in the constructor, so this shows that none of
            // the four calls above set it.
            Assert.False(MultiID.muErr);
            XPCalLst.Lerch(F("1"), F("1"), F("1"), false, z);
            // With x = 1 and s = 1 the series is the harmonic series, which diverges, so the call
            // must flag an error.
            Assert.True(MultiID.muErr);
        }

        [Fact]
        public void ExactBinomial()
        {
            int k;
            Common.InitNAdd(1, "k", out k);
            Calc.SetToN(F("100"), z); Calc.SetToN(F("50"), k);
            // The top argument comes from z and the bottom from k, and the result overwrites z:
            // here C(100, 50).
            XMCalLst.BinoS(k, z);
            Exact("100891344545564193334812497256", Common.nList[z]);
            // 2*10^8 is stored as one word shifted by one: it is shifted back before use.
            Calc.SetToN(F("200000000"), z); Calc.SetToN(F("2"), k);
            XMCalLst.BinoS(k, z);
            Exact("19999999900000000", Common.nList[z]);
            // A negative top gives the generalized binomial: (-5)(-6)(-7)/3! = -210/6 = -35.
            Calc.SetToN(F("-5"), z); Calc.SetToN(F("3"), k);
            XMCalLst.BinoS(k, z);
            Exact("-35", Common.nList[z]);
            Common.LDelete(k);
        }

        [Fact]
        public void RandomIntegerStaysInRange()
        {
            int y;
            Common.InitNAdd(1, "y", out y);
            Calc.SetToN(F("7"), y); Calc.SetToN(F("7"), z);
            // A range of [7, 7] holds only one integer, so the result must be exactly 7.
            XPCalLst.RRIntN(y, z);
            Exact("7", Common.nList[z]);
            for (int i = 0; i < 20; i++)
            {
                // The bounds 0.5 and 3 admit only the integers 1, 2 and 3.
                Calc.SetToN(F("3"), y); Calc.SetToN(F("0.5"), z);
                XPCalLst.RRIntN(y, z);
                MultiF r = Common.nList[z];
                Assert.True(r == F("1") || r == F("2") || r == F("3"), Out(r));
            }
            // No integer lies between 1.5 and 1.7, so the call must flag an error.
            Calc.SetToN(F("1.5"), y); Calc.SetToN(F("1.7"), z);
            XPCalLst.RRIntN(y, z);
            Assert.True(MultiID.muErr);
            Common.LDelete(y);
            // Ran at the default precision takes the zero seed: each call gives a fresh value in [0, 1).
            Calc.fMC = fMC;
            MultiF[] r2 = new MultiF[2];
            for (int i = 0; i < 2; i++)
            {
                XPCalLst.Ran();
                r2[i] = new MultiF(Calc.fMC);
                // Ran leaves its value in the top slot, and it is copied out before the next call.
                MultiFD.SetToF(Common.nList[Common.iTop], r2[i]);
                Assert.True(r2[i] >= F("0") && r2[i] < F("1"), Out(r2[i]));
            }
            Assert.True(r2[0] != r2[1]);
        }

        [Fact]
        public void DiagonalTimesColumnAndSingularInverse()
        {
            MultiM v, c;
            MultiMD.Matrix(Calc.fMC, 1, 3, out v);
            MultiMD.Matrix(Calc.fMC, 3, 1, out c);
            for (int i = 0; i < 3; i++)
            {
                MultiFD.SetTo1F(i + 1, v.E[0, i]);
                MultiFD.SetTo1F(10, c.E[i, 0]);
            }
            // The 1x3 row [1, 2, 3] becomes a 3x3 diagonal matrix, and multiplying by a column of
            // 10s gives [10, 20, 30].
            XMCalLst.DiagonalN(v, z);
            XMCalLst.MulN(Common.nList[z], c, z);
            MultiM p = Common.nList[z];
            Assert.Equal(3, p.Rs);
            Assert.Equal(1, p.Cs);
            for (int i = 0; i < 3; i++)
                Exact((10 * (i + 1)).ToString(), p.E[i, 0]);
            // x - x zeroes the caller's matrix when the same object is passed twice.
            MultiMD.SubM(p, p, c);
            MultiMD.RSubM(p, p);
            for (int i = 0; i < 3; i++)
            {
                Exact("0", c.E[i, 0]); Exact("0", p.E[i, 0]);
            }
            // A fresh 2x2 matrix is expected to have no inverse, so InvN must flag an error.
            MultiMD.Matrix(Calc.fMC, 2, 2, out v);
            XMCalLst.InvN(v, z);
            Assert.True(MultiID.muErr);
        }
    }
}

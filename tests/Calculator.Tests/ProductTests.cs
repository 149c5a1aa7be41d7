using MyNamespace;
using Xunit;

namespace Calculator.Tests
{
    /// <summary>
    /// The fast (Hartley transform) product of MultiFD.MulF against the schoolbook product.
    /// </summary>
    public class ProductTests
    {
        [Fact]
        public void FastProductEqualsSchoolbook()
        {
            Start.Up();
            bool allow = MultiID.allowFHT, force = MultiID.forceFHT;
            int fMC = Calc.fMC, mMax = MultiID.mMax;
            try
            {
                // Room for the whole 650-word product, so neither method rounds.
                MultiID.mMax = 800; Calc.fMC = 700;
                MultiF x = new MultiF(300), y = new MultiF(350), nines = new MultiF(300);
                long r = 12345;
                for (int i = 0; i < 350; i++)
                {
                    r = (r * 1103515245 + 12345) % 2147483648;
                    if (i < 300) x.V[i] = (int)(r % MultiID.baseM);
                    y.V[i] = MultiID.baseM - 1 - (int)(r % 3);
                    if (i < 300) nines.V[i] = MultiID.baseM - 1;
                }
                x.V[299] |= 1; x.N = 300; y.N = 350; nines.N = 300; y.S = true;

                MultiF fast = new MultiF(Calc.fMC), slow = new MultiF(Calc.fMC), sq = new MultiF(Calc.fMC);
                MultiID.allowFHT = true; MultiID.forceFHT = true;
                MultiFD.MulF(x, y, fast);
                MultiFD.MulF(nines, nines, sq);
                MultiID.allowFHT = false; MultiID.forceFHT = false;
                MultiFD.MulF(x, y, slow);

                Assert.False(MultiID.muErr);
                Assert.Equal(650, slow.N + slow.C);
                Assert.True(MultiFD.CompFF(fast, slow) == 0);
                // (10^2400 - 1)^2 = 10^4800 - 2*10^2400 + 1: words 1, 0 x 299, 99999998, 99999999 x 299.
                Assert.Equal(600, sq.N + sq.C);
                Assert.Equal(0, sq.C);
                Assert.Equal(1, sq.V[0]);
                Assert.Equal(0, sq.V[299]);
                Assert.Equal(MultiID.baseM - 2, sq.V[300]);
                Assert.Equal(MultiID.baseM - 1, sq.V[599]);
            }
            finally
            {
                MultiID.allowFHT = allow; MultiID.forceFHT = force;
                Calc.fMC = fMC; MultiID.mMax = mMax;
            }
        }
    }
}

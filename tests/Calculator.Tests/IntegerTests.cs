/*
 * Checks the multiword integer type against BigInteger, used as an independent reference. Values
 * are built from decimal strings, run through the overloaded operators and engine calls, and
 * rebuilt as BigInteger from their raw words. Several tests set shared statics such as the
 * modulus, the input and output bases and the error flag. They restore those statics afterwards,
 * or reset them between checks.
 */
using System.Numerics;
using System.Windows.Forms;
using MyNamespace;
using Xunit;

namespace Calculator.Tests
{
    /// <summary>
    /// The integer engine (MultiID) through MultiSI's operators, checked against BigInteger.
    /// </summary>
    public class IntegerTests
    {
        // Reads decimal digits into a MultiSI of ample capacity.
        static MultiSI SI(string s)
        {
            // One word holds eight decimal digits, so this gives a word per eight characters plus
            // two spare.
            MultiSI z = new MultiSI(s.Length / 8 + 2);
            int i;
            MultiID.ValueSI(s, out i, z);
            return z;
        }

        // The exact value of z from its words.
        static BigInteger Big(MultiSI z)
        {
            BigInteger b = 0;
            // Words are base 10^8, lowest first. For example, V = {5, 3} gives 3·10^8 + 5.
            for (int i = z.N - 1; i >= 0; i--) b = b * 100000000 + z.V[i];
            return z.S ? -b : b;
        }

        [Fact]
        public void ArithmeticOverSeveralWords()
        {
            Start.Up();
            BigInteger ba = BigInteger.Parse("123456789012345678901234567890");
            BigInteger bb = BigInteger.Parse("-98765432109876543210");
            MultiSI a = SI(ba.ToString()), b = SI(bb.ToString());
            Assert.Equal(ba + bb, Big(a + b));
            Assert.Equal(ba - bb, Big(a - b));
            Assert.Equal(bb - ba, Big(b - a));
            Assert.Equal(ba * bb, Big(a * b));
            Assert.Equal(ba * -7, Big(a * -7));
            // Division truncates: the remainder takes the dividend's sign.
            Assert.Equal(BigInteger.Divide(ba, bb), Big(a / b));
            Assert.Equal(BigInteger.Remainder(ba, bb), Big(MultiID.remSI));
            Assert.Equal(BigInteger.Divide(bb, 7), Big(b / 7));
            // After a division by an int, the remainder is left in rem1.
            Assert.Equal((int)BigInteger.Remainder(bb, 7), MultiID.rem1);
            // Carry and borrow through every word.
            Assert.Equal(BigInteger.Pow(10, 24), Big(SI("999999999999999999999999") + 1));
            Assert.Equal(BigInteger.Pow(10, 24) - 1, Big(SI("1000000000000000000000000") - SI("1")));
            // A trial quotient word one too large, taken back by the add-back step.
            MultiSI u = SI("1000000000000000000000000"), v = SI("500000000000000099999999");
            Assert.Equal(1, Big(u / v));
            Assert.Equal(BigInteger.Parse("499999999999999900000001"), Big(MultiID.remSI));
            // Modulo is floored: the result takes the divisor's sign.
            Assert.Equal(2, Big(SI("-7") % SI("3")));
            Assert.Equal(-2, Big(SI("7") % SI("-3")));
            // In place, as SinQuadN divides its integer part.
            MultiSI r = new MultiSI(2);
            // Divides u by 90 in place and puts the remainder in r. Since 10^24 mod 90 = 10, the
            // remainder is 10.
            MultiID.RDivQRSI(SI("90"), r, u);
            Assert.Equal(BigInteger.Divide(BigInteger.Pow(10, 24), 90), Big(u));
            Assert.Equal(10, Big(r));
            Assert.False(MultiID.muErr);
        }

        [Fact]
        public void PowerModulusAndRoot()
        {
            Start.Up();
            MultiSI x = SI("123456789012345"), m = SI("1000000007");
            // While useFMB is set, ^ reduces its result modulo fMB.
            MultiID.fMB = m; MultiID.useFMB = true;
            try
            {
                Assert.Equal(BigInteger.ModPow(123456789012345, 65537, 1000000007), Big(x ^ SI("65537")));
                // The int exponent is passed as the output too.
                Assert.Equal(BigInteger.ModPow(123456789012345, 3, 1000000007), Big(x ^ 3));
                // (-2)^3 = -8, reduced to the nonnegative residue 1000000007 - 8.
                Assert.Equal(1000000007 - 8, Big(SI("-2") ^ 3));
            }
            finally
            {
                MultiID.useFMB = false; MultiID.fMB = new MultiSI(1);
            }
            // With the modulus off, the power is exact, and the odd exponent keeps the sign
            // negative.
            Assert.Equal(-BigInteger.Pow(2, 201), Big(SI("-2") ^ SI("201")));
            MultiSI q = SI("2000000000000000000000000000000");
            MultiID.RSqRtSI(q);
            // The square root of 2·10^30 is about 1414213562373095.05, truncated to an integer.
            Assert.Equal(BigInteger.Parse("1414213562373095"), Big(q));
            Assert.False(MultiID.muErr);
        }

        [Fact]
        public void ComparisonsAndConversions()
        {
            Start.Up();
            MultiSI a = SI("-100000000000000000"), b = SI("-99999999999999999");
            Assert.True(a < b); Assert.True(b > a); Assert.True(b >= SI("-99999999999999999")); Assert.True(a != b);
            // Zero compares equal whatever its sign.
            Assert.True(SI("0") == SI("-0"));
            Assert.False(a.Equals(b)); Assert.True(b.Equals(SI("-99999999999999999")));
            MultiSI z = new MultiSI(MultiID.sdInDbl);
            // The & operator stores the value in z and the result compares equal to it.
            Assert.True((z & int.MinValue) == int.MinValue);
            Assert.True((z & long.MinValue) == long.MinValue);
            Assert.Equal(BigInteger.Parse("-9223372036854775808"), Big(z));
            Assert.Equal(new BigInteger(1e300), Big(z & 1e300));
            // Converting a double truncates toward zero, so -2.75 gives -2.
            Assert.Equal(-2, Big(z & -2.75));
            Assert.Equal(new BigInteger(decimal.MinValue), Big(z & decimal.MinValue));
            decimal de; double db; int d1;
            MultiID.GetDeSI(out de, z);
            Assert.Equal(decimal.MinValue, de);
            MultiID.GetDbSI(out db, SI("-12345678901234567"));
            Assert.Equal(-12345678901234567.0, db);
            MultiID.Get1SI(out d1, SI("-2147483648"));
            Assert.Equal(int.MinValue, d1);
            Assert.False(MultiID.muErr);
            // Out of range: an error, no exception; decimal saturates.
            MultiID.Get1SI(out d1, SI("2147483648"));
            // 2^31 does not fit an int, so 0 comes back and muErr is set.
            Assert.Equal(0, d1);
            MultiID.GetDeSI(out de, SI("1" + new string('0', 40)));
            Assert.Equal(decimal.MaxValue, de);
            Assert.True(MultiID.muErr);
        }

        [Fact]
        public void ReadAndWriteInBases()
        {
            Start.Up();
            int i, tot = 0;
            MultiSI z = new MultiSI(4);
            MultiID.ValueSI("-12,345,678,901,234,567x", out i, z);
            // i is where reading stopped. That is the 'x' at index 23, with the commas accepted as
            // separators.
            Assert.Equal(23, i);
            Assert.Equal(BigInteger.Parse("-12345678901234567"), Big(z));
            RichTextBox box = new RichTextBox();
            try
            {
                MultiID.baseI = 16;
                MultiID.ValueSI("+7fff,FFFFF,fffff,fffffG", out i, z);
                Assert.Equal(23, i);
                // 4 + 15 hex digits, the top one being 7, make 2^75 - 1.
                Assert.Equal(BigInteger.Parse("37778931862957161709567"), Big(z));
                MultiID.baseO = 16;
                MultiID.WriteSI(box, null, -z, ref tot, 0, false);
                Assert.Equal("-7FFF,FFFFF,FFFFF,FFFFF", box.Text);
                // Counts the 19 digits written, not the sign or commas.
                Assert.Equal(19, MultiID.nOutSI);
            }
            finally
            {
                MultiID.baseI = 10; MultiID.baseO = 10;
            }
        }

        [Fact]
        public void DivideByZeroReportsAndGoesOn()
        {
            Start.Up();
            MultiSI a = SI("123456789012345678901");
            MultiSI q = a / SI("0");
            Assert.True(MultiID.muErr);
            Assert.True(q == 0);
            // The flag is cleared so each division's error is checked on its own.
            MultiID.muErr = false;
            Assert.True((a % 0) == 0);
            Assert.True(MultiID.muErr);
            MultiID.muErr = false;
            // 123456789012345678901 = 3·41152263004115226300 + 1.
            Assert.Equal(BigInteger.Parse("41152263004115226300"), Big(a / 3));
            Assert.False(MultiID.muErr);
        }
    }
}

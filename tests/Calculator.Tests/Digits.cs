using System.Windows.Forms;
using MyNamespace;
using Xunit;

namespace Calculator.Tests
{
    /// <summary>
    /// Numbers read from and checked against known digit strings.
    /// </summary>
    public static class Digits
    {
        public static MultiF F(string s)
        {
            MultiF x = new MultiF(Calc.fMC);
            int i;
            MultiFD.ValueF10(s, out i, x);
            return x;
        }

        public static string Out(MultiF x)
        {
            RichTextBox b = new RichTextBox();
            int tot = 0;
            MultiFD.WriteF(b, null, x, ref tot, 0);
            return b.Text;
        }

        /// <summary>
        /// x must agree with the known digits to one unit in the last of them.
        /// </summary>
        public static void Near(string known, MultiF x)
        {
            int digits = known.TrimStart('-').Replace(".", "").TrimStart('0').Length;
            MultiF k = F(known), d = new MultiF(Calc.fMC), tol = F("1E-" + (digits - 1));
            MultiFD.SubF(x, k, d);
            d.S = false; k.S = false;
            MultiFD.MulF(tol, k, tol);
            Assert.True(MultiFD.CompFF(d, tol) >= 0, known + " expected, got " + Out(x));
        }

        public static void Exact(string known, MultiF x)
        {
            Assert.True(MultiFD.CompFF(x, F(known)) == 0, known + " expected, got " + Out(x));
        }
    }
}

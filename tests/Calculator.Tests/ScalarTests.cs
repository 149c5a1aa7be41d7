using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MyNamespace;
using Xunit;
using static Calculator.Tests.Digits;

namespace Calculator.Tests
{
    /// <summary>
    /// The scalar library (XPCalLst, MultiFD, MultiPi) through its N functions, checked against
    /// known digits. xunit builds this class anew for every test, so the constructor starts the
    /// program and Dispose puts back the settings a test changes.
    /// </summary>
    public class ScalarTests : IDisposable
    {
        readonly int fMC, baseO;
        readonly bool degMode;
        readonly int z;

        public ScalarTests()
        {
            Start.Up();
            fMC = Calc.fMC;
            degMode = Calc.degMode;
            baseO = MultiID.baseO;
            Calc.fMC = 8; // 64 digits
            MultiFD.expanded = false; // as between statements, whatever a failed test left
            Common.InitNAdd(1, "t", out z);
        }

        public void Dispose()
        {
            Calc.fMC = fMC;
            Calc.degMode = degMode;
            MultiID.baseO = baseO;
            Common.LDelete(z);
        }

        static MultiF N(int zI) { return Common.nList[zI]; }

        [Fact]
        public void ArithmeticRoundingAndRoots()
        {
            XPCalLst.DivN(F("1"), F("3"), z);
            XPCalLst.RMul1N(3, z);
            Near("1.000000000000000000000000000000000000000000000000000000000000", N(z));
            XPCalLst.IntN(F("-2.5"), z); Exact("-2", N(z));
            XPCalLst.FracN(F("-2.5"), z); Exact("-0.5", N(z));
            XPCalLst.FloorN(F("-2.5"), z); Exact("-3", N(z));
            XPCalLst.CeilingN(F("-2.5"), z); Exact("-2", N(z));
            XPCalLst.RoundN(F("-2.5"), z); Exact("-3", N(z));
            XPCalLst.RoundN(F("2.49"), z); Exact("2", N(z));
            XPCalLst.SqRootN(F("2"), z);
            Near("1.4142135623730950488016887242096980785696718753769", N(z));
            XPCalLst.CuRootN(F("2"), z);
            Near("1.2599210498948731647672106072782283505702514647015", N(z));
            XPCalLst.CuRootN(F("-27"), z);
            Near("-3.0000000000000000000000000000000000000000000000000", N(z));
            // ++ and -- give a new value: another reference keeps the old one, as postfix does.
            MultiF p = F("5"), q = p, r = p++;
            Exact("5", q); Exact("5", r); Exact("6", p);
            r = p--; Exact("6", r); Exact("5", p);
            Assert.True(p.Equals(q)); Assert.False(p.Equals(F("6")));
        }

        [Fact]
        public void PiFromFileAndLn10()
        {
            string pi = "3.1415926535897932384626433832795028841971693993751" +
                "058209749445923078164062862089986280348253421170680";
            string dir = Path.Combine(Path.GetTempPath(), "h6pi" + Guid.NewGuid().ToString("N"));
            string old = Environment.CurrentDirectory, home = Common.homeDir;
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = Common.homeDir = dir;
            try
            {
                Calc.fMC = 14; // 105 digits
                XPCalLst.YankCon();
                Near(pi, N(XPCalLst.GetPiPtr()));
                Assert.True(File.Exists("Pi.XPN"));
                // Pi.XPN holding Pi with its 105th digit changed shows that Pi is now read back.
                string alt = "3.1415926535897932384626433832795028841971693993751" +
                    "0582097494459230781640628620899862803482534211706798219";
                using (StreamWriter w = new StreamWriter("Pi.XPN"))
                    XPCalLst.FormatN(w, "Pi", F(alt));
                XPCalLst.YankCon();
                Exact(alt, N(XPCalLst.GetPiPtr()));
                // A cache holding fewer digits than the precision is refused, and Pi is computed.
                using (StreamWriter w = new StreamWriter("Pi.XPN"))
                    XPCalLst.FormatN(w, "Pi", F("3.14"));
                XPCalLst.YankCon();
                Near(pi, N(XPCalLst.GetPiPtr()));
                XPCalLst.SetToLn10N(z);
                Near("2.3025850929940456840179914546843642076011014886288", N(z));
            }
            finally
            {
                XPCalLst.YankCon();
                Environment.CurrentDirectory = old;
                Common.homeDir = home;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TrigInRadiansAndDegrees()
        {
            XPCalLst.SinN(F("1"), z); Near("0.84147098480789650665250232163029899962256306079837", N(z));
            XPCalLst.CosN(F("1"), z); Near("0.54030230586813971740093660744297660373231042061792", N(z));
            XPCalLst.TanN(F("1"), z); Near("1.5574077246549022305069748074583601730872507723815", N(z));
            XPCalLst.ASinN(F("0.5"), z); Near("0.52359877559829887307710723054658381403286156656252", N(z));
            XPCalLst.ACosN(F("0.5"), z); Near("1.0471975511965977461542144610931676280657231331250", N(z));
            XPCalLst.ATanN(F("1"), z); Near("0.78539816339744830961566084581987572104929234984378", N(z));
            Calc.degMode = true;
            XPCalLst.SinN(F("30"), z); Near("0.5000000000000000000000000000000000000000000000000", N(z));
            XPCalLst.CosN(F("1"), z); Near("0.99984769515639123915701155881391485169274031058319", N(z));
            XPCalLst.TanN(F("45"), z); Near("1.0000000000000000000000000000000000000000000000000", N(z));
            XPCalLst.ASinN(F("0.3"), z); Near("17.457603123722092290246045792444941821663644014652", N(z));
            XPCalLst.ACosN(F("0.5"), z); Near("60.000000000000000000000000000000000000000000000000", N(z));
            XPCalLst.ATanN(F("2"), z); Near("63.434948822922010648427806279546705328795785700355", N(z));
        }

        [Fact]
        public void ExpLnLogAndHyperbolic()
        {
            XPCalLst.ExpN(F("1"), z); Near("2.7182818284590452353602874713526624977572470937000", N(z));
            XPCalLst.LnN(F("2"), z); Near("0.69314718055994530941723212145817656807550013436026", N(z));
            XPCalLst.LogN(F("2"), z); Near("0.30102999566398119521373889472449302676818988146211", N(z));
            XPCalLst.SinHN(F("1"), z); Near("1.1752011936438014568823818505956008151557179813341", N(z));
            XPCalLst.CosHN(F("1"), z); Near("1.5430806348152437784779056207570616826015291123659", N(z));
            XPCalLst.TanHN(F("1"), z); Near("0.76159415595576488811945828260479359041276859725794", N(z));
            XPCalLst.ASinHN(F("1"), z); Near("0.88137358701954302523260932497979230902816032826164", N(z));
            XPCalLst.ACosHN(F("2"), z); Near("1.3169578969248167086250463473079684440269819714675", N(z));
            XPCalLst.ATanHN(F("0.5"), z); Near("0.54930614433405484569762261846126285232374527891137", N(z));
        }

        [Fact]
        public void SpecialFunctions()
        {
            XPCalLst.GamN(F("5"), z); Exact("24", N(z));
            XPCalLst.GamN(F("0.5"), z); Near("1.7724538509055160272981674833411451827975494561224", N(z));
            XPCalLst.ZetaN(F("2"), z); Near("1.6449340668482264364724151666460251892189499012068", N(z));
            XPCalLst.ErfN(F("1"), z); Near("0.84270079294971486934122063508260925929606699796630", N(z));
            XPCalLst.PsiN(F("1"), z); Near("-0.57721566490153286060651209008240243104215933593992", N(z));
            // Dirichlet beta(2) is Catalan's constant.
            XPCalLst.BetaN(F("2"), z); Near("0.91596559417721901505460351493238411077414937428167", N(z));
            XPCalLst.GamPN(F("2"), F("3"), z); Near("0.80085172652854422808263033739975289347320163124631", N(z));
            XPCalLst.Lerch2(F("0.5"), F("2"), F("1"), false, z);
            Near("1.1644810529300250118053126403193602174883969496123", N(z));
            XPCalLst.EiN(F("1"), z); Near("1.8951178163559367554665209343316342690170605817327", N(z));
            // Results that pass through a double's text do not depend on the decimal comma.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                XPCalLst.Lerch1(F("0.5"), F("2"), F("1"), false, z); Near("1.16448105293002", N(z));
                XPCalLst.GamNF1(F("2.5"), z); Near("1.32934038817913", N(z));
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void NumberTheory()
        {
            XPCalLst.FacN(F("30"), z, false, 0); Exact("265252859812191058636308480000000", N(z));
            int fmb;
            Common.LFindAdd("FMB", out fmb);
            Calc.SetToN(F("1000000007"), fmb);
            XPCalLst.FacN(F("20"), z, true, 0); Exact("146326063", N(z));
            Common.LDelete(fmb);
            XPCalLst.BinoN(F("50"), F("25"), z); Exact("126410606437752", N(z));
            XPCalLst.FibN(F("100"), z); Exact("354224848179261915075", N(z));
            XPCalLst.GCDN(F("462"), F("1071"), z); Exact("21", N(z));
            XPCalLst.LCMN(F("4"), F("6"), z); Exact("12", N(z));
            MultiF b = new MultiF(Calc.fMC);
            XPCalLst.BernN(F("10"), b); Exact("5", b);
            XPCalLst.BernD(F("10"), b); Exact("66", b);
            XPCalLst.BernNL(F("10"), b); Exact("5", b);
            XPCalLst.EulerN(F("10"), b); Exact("-50521", b);
        }

        [Fact]
        public void BernoulliDenominatorPastAWordBoundary()
        {
            // 99999999 divides n, and 99999999 + 1 fills a whole word: later candidates must not
            // keep that word shift.
            Calc.fMC = 10;
            MultiF b = new MultiF(Calc.fMC);
            XPCalLst.BernDL(F("199999998"), b);
            Exact("62488103686696942168897686085385544949879326314523620289103314", b);
        }

        [Fact]
        public void WritesBase10GroupedAndBase16()
        {
            XPCalLst.FacN(F("30"), z, false, 0);
            Assert.Equal("2.65252,85981,21910,58636,30848E+32 (26) [26]", Out(N(z)));
            // A one-word number two words below the point: the word after the point is zeros,
            // whatever the array holds past the number's length.
            MultiF s = F("0.0000000000000001");
            s.V[1] = 7;
            Assert.Equal("0.00000,00000,00000,1", Out(s));
            MultiID.baseO = 16;
            Assert.StartsWith("BEBC200.8 (Base 16)", Out(F("200000000.5")).Replace(",", ""));
        }

        [Fact]
        public void ResultsAreRoundedAtFmc()
        {
            // 2/3 keeps fMC words, the last rounded up; at 2 words it is cut again.
            XPCalLst.DivN(F("2"), F("3"), z);
            Assert.Equal(8, N(z).N);
            Assert.Equal(66666667, N(z).V[0]);
            Calc.fMC = 2;
            XPCalLst.Mul1N(N(z), 1, z);
            Assert.Equal(2, N(z).N);
            Assert.Equal(66666667, N(z).V[0]);
        }

        [Fact]
        public void ErrorsReportAndClear()
        {
            XPCalLst.LnN(F("0"), z);
            Assert.True(MultiID.muErr);
            Assert.True(Common.ZTestN(z));
            Assert.Contains("Cannot take Ln of zero", MultiID.outS.Text);
            MultiID.muErr = false;
            XPCalLst.SqRootN(F("-2"), z);
            Assert.True(MultiID.muErr);
            Assert.True(Common.ZTestN(z));
            Assert.Contains("Cannot take square root of negative number", MultiID.outS.Text);
        }
    }
}

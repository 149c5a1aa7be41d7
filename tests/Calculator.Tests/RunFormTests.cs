using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using MyNamespace;
using Xunit;

namespace Calculator.Tests
{
    /// <summary>
    /// The main window: what the user types runs, and Stop ends a long run.
    /// </summary>
    public class RunFormTests
    {
        static Button GetButton(string name)
        {
            return (Button)typeof(RunForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Global.objRunForm);
        }

        [Fact]
        public void RunButtonRunsInputBox()
        {
            Start.Up();
            Global.objRunForm.Show();
            Global.runTextOut.Clear();
            Global.runTextIn.Text = "y = 7*6; y";
            GetButton("buttonRun").PerformClick();

            Assert.Contains("42", Global.runTextOut.Text);
            Assert.Equal("", Global.runTextIn.Text);
        }

        [Fact]
        public void StatusAndStopDuringLongRun()
        {
            Start.Up();
            Global.objRunForm.Show();
            int oldFMC = Calc.fMC;
            // Zeta(3) to 24000 digits takes minutes.
            Calc.fMC = 3000;
            Timer timer = new Timer();
            timer.Interval = 300;
            int ticks = 0;
            // The first tick asks for the progress, the second stops the run.
            timer.Tick += delegate
            {
                ticks++;
                GetButton(ticks == 1 ? "buttonStatus" : "buttonStop").PerformClick();
                if (ticks == 2)
                    timer.Stop();
            };
            timer.Start();
            Stopwatch sw = Stopwatch.StartNew();
            Global.runTextOut.Clear();
            Global.runTextIn.Text = "Zeta(3); 1+1";
            GetButton("buttonRun").PerformClick();
            Calc.fMC = oldFMC;

            Assert.True(sw.Elapsed.TotalSeconds < 30);
            Assert.Contains(" done", Global.runTextOut.Text);
            Assert.Contains("Operator abort", Global.runTextOut.Text);
            Assert.DoesNotContain("= 2", Global.runTextOut.Text);
            Assert.False(Common.running);
        }
    }
}

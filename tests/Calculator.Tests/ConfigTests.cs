/*
 * Runs the settings window against the live calculator engine. Each test opens a fresh form, reads
 * its private controls by reflection, and clicks its buttons. Results are checked in the engine's
 * shared static state or in text produced by running commands. Every setting a test changes is put
 * back in a finally block, because the statics outlast the test.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MyNamespace;
using Xunit;

namespace Calculator.Tests
{
    /// <summary>
    /// The settings window, driven through its own boxes and buttons.
    /// </summary>
    public class ConfigTests
    {
        static ConfigForm Open()
        {
            Start.Up();
            // Cleared before the form is built and Config() is called on it.
            Common.configUp = false;
            ConfigForm form = new ConfigForm();
            form.Config();
            form.Show();
            return form;
        }

        /// <summary>
        /// Reads a private instance field of the form by name, so a renamed control makes GetField
        /// return null and the cast or call fails.
        /// </summary>
        static T Get<T>(ConfigForm form, string name)
        {
            return (T)typeof(ConfigForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Output text is cleared first, so only this command's output is returned.
        /// </summary>
        static string Run(string text)
        {
            Global.runTextOut.Clear();
            Calc.Run(text);
            return Global.runTextOut.Text;
        }

        [Fact]
        public void ShowsSettingsAndPrecisionReachesCalculation()
        {
            ConfigForm form = Open();
            int oldFMC = Calc.fMC;
            try
            {
                Assert.Equal("Decimal digits in mantissa = " + Calc.fMC * MultiID.muDMax, Get<Label>(form, "labelFMC").Text);

                // 80 decimal digits become 10 words, as the next assertion expects.
                Get<TextBox>(form, "textBoxFMC").Text = "80";
                Get<Button>(form, "buttonFMC").PerformClick();
                Assert.Equal(10, Calc.fMC);
                // Commas are stripped because the output may group digits; the known digits of the
                // square root of two confirm the new precision is used.
                Assert.Contains("1.414213562373095048801688724209698078569671875376948073176679", Run("SqRoot(2)").Replace(",", ""));
            }
            finally
            {
                Calc.fMC = oldFMC;
                form.Dispose();
            }
        }

        [Fact]
        public void InvalidEntryLeavesSettingUnchanged()
        {
            ConfigForm form = Open();
            int oldFMC = Calc.fMC;
            try
            {
                Get<TextBox>(form, "textBoxFMC").Text = "abc";
                // The button stays disabled for non-numeric text, so the click that follows has no
                // effect.
                Assert.False(Get<Button>(form, "buttonFMC").Enabled);
                Get<Button>(form, "buttonFMC").PerformClick();
                Assert.Equal(oldFMC, Calc.fMC);
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void SaveThenRestoreBringsSettingsBack()
        {
            ConfigForm form = Open();
            string oldHome = Common.homeDir;
            string oldDir = Environment.CurrentDirectory;
            // Saving and restoring goes through a temporary home folder.
            Common.homeDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "calc-config-test")).FullName;
            try
            {
                Run("% 97");
                Calc.degMode = true;
                MultiID.baseO = 16;
                MultiID.muDpG = 3;
                Get<Button>(form, "buttonSaveConfig").PerformClick();

                Calc.degMode = false;
                MultiID.baseO = 10;
                MultiID.muDpG = 5;
                // Changes the value set by "% 97", so restoring must bring the saved value back.
                Run("% 5");
                Get<Button>(form, "buttonRestoreConfig").PerformClick();

                Assert.True(Calc.degMode);
                Assert.Equal(16, MultiID.baseO);
                Assert.Equal(3, MultiID.muDpG);
                // Output goes back to decimal so that 97 is printed as "97" and not in
                // hexadecimal.
                MultiID.baseO = 10;
                Assert.Contains("97", Run("FMB"));
            }
            finally
            {
                Calc.degMode = false;
                MultiID.baseO = 10;
                MultiID.muDpG = 5;
                Common.homeDir = oldHome;
                Directory.SetCurrentDirectory(oldDir);
                form.Dispose();
            }
        }

        [Fact]
        public void LogButtonWritesSessionToRegisteredLogFile()
        {
            ConfigForm form = Open();
            string log = Path.Combine(Path.GetTempPath(), "calc-log-test.XPL");
            // The log starts empty; File.Delete does nothing if the file does not exist.
            File.Delete(log);
            try
            {
                Run("XMLOut \"" + log + "\"");
                // The first click turns logging on and the second turns it off. Only "6*7" falls
                // between them, so the file should hold 42 but not 123123.
                Get<Button>(form, "buttonLog").PerformClick();
                Assert.True(MultiID.logg);
                Run("6*7");
                Get<Button>(form, "buttonLog").PerformClick();
                Assert.False(MultiID.logg);
                Run("123*1001");
            }
            finally
            {
                form.Dispose();
            }

            string text = File.ReadAllText(log);
            Assert.Contains("6*7", text);
            Assert.Contains("42", text);
            Assert.DoesNotContain("123123", text);
        }
    }
}

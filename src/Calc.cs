using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MyNamespace
{
    /// <summary>
    /// The precision and modes, and the operations on list entries (slots) that the function
    /// library stores its results through. The interpreter is in CalcRun.cs.
    /// </summary>
    public partial class Calc
    {
        public static bool degMode;
        public static int fMC;
        public static int limBern;
        public static int limEuler;
        public static bool listOn;
        public static double ti0;
        public static double ti1;
        public static double ti2;
        public static double tic;
        public static int xMCIn;
        public static int xMLOut;
        public static int xMNIn;
        public static int xMNOut;
        // The generator behind the zero seed of RRanN.
        static readonly Random fresh = new Random();

        /// <summary>
        /// fMC is left alone: MultiFD() sets it.
        /// </summary>
        public Calc()
        {
            degMode = false;
            listOn = false;
            xMCIn = xMLOut = xMNIn = xMNOut = 0;
            ti0 = ti1 = ti2 = 0;
            // The timer's resolution: its smallest step, at least a microsecond.
            tic = 0.016;
            double t0 = MultiID.TimerF(), t1 = t0;
            for (int i = 0; i < 1000000 && t1 == t0; i++)
                t1 = MultiID.TimerF();
            if (t1 > t0)
                tic = Math.Max(t1 - t0, 1e-6);
        }

        //===========================================
        //=============  Slot operations  ===========
        //===========================================

        /// <summary>
        /// The slot becomes scalar +0 with N = 1 and C = 0, so callers may write V[0] directly.
        /// </summary>
        public static void ClearN(int zI)
        {
            MultiN z = Common.nList[zI];
            z.E = new MultiF[0, 0];
            z.Rs = z.Cs = 0;
            MultiFD.ClearF(z);
        }

        /// <summary>
        /// Rounds the slot, and each element of a matrix, to fMC words and trims the storage.
        /// </summary>
        public static void NormN(int zI)
        {
            NormEach(Common.nList[zI]);
        }

        private static void NormEach(MultiM z)
        {
            XPCalLst.NormNM(z);
            for (int r = 0; r < z.Rs; r++)
                for (int c = 0; c < z.Cs; c++)
                    XPCalLst.NormNM(z.E[r, c]);
        }

        /// <summary>
        /// Applies NormN to every entry, after fMC has been lowered.
        /// </summary>
        public static void ListSetM()
        {
            for (int i = 1; i < Common.nList.Length; i++)
                if (!Object.ReferenceEquals(Common.nList[i], null))
                    NormN(i);
        }

        /// <summary>
        /// Rounds a scalar to fMC words. A matrix is rounded as a whole: every element is cut at
        /// fMC words below the top word of the largest element, so an element that is negligible
        /// next to it becomes exactly 0.
        /// </summary>
        public static void NormNM(MultiM z)
        {
            XPCalLst.NormNM(z);
            NormRel(z, 0, z.Cs);
        }

        /// <summary>
        /// As NormNM, but each column is rounded against its own largest element.
        /// </summary>
        public static void NormNMCol(MultiM z)
        {
            XPCalLst.NormNM(z);
            for (int c = 0; c < z.Cs; c++)
                NormRel(z, c, c + 1);
        }

        // Rounds the elements of columns c0 .. c1-1 at word exponent t - fMC, where t is the
        // highest C + N among them.
        private static void NormRel(MultiM z, int c0, int c1)
        {
            long t = long.MinValue;
            int r, c;
            for (r = 0; r < z.Rs; r++)
                for (c = c0; c < c1; c++)
                    if (!MultiFD.ZTestF(z.E[r, c]))
                        t = Math.Max(t, z.E[r, c].C + z.E[r, c].N);
            int fMCSave = fMC;
            for (r = 0; r < z.Rs; r++)
                for (c = c0; c < c1; c++)
                {
                    MultiF e = z.E[r, c];
                    long k = MultiFD.ZTestF(e) ? fMCSave : fMCSave - (t - (e.C + e.N));
                    if (k <= 0)
                        MultiFD.ClearF(e);
                    else
                        fMC = (int)Math.Min(k, fMCSave);
                    XPCalLst.NormNM(e);
                    fMC = fMCSave;
                }
        }

        public static void SetToII(int xI, int zI)
        {
            SetToNM(Common.nList[xI], Common.nList[zI]);
        }

        public static void SetToN(MultiF x, int zI)
        {
            SetToNM(x, Common.nList[zI]);
        }

        /// <summary>
        /// z becomes a copy of x, cut to fMC words, with x's shape: a matrix (a MultiM with
        /// Rs &gt; 0) gets new element objects, a scalar drops z's elements. A matrix with no
        /// columns gives scalar 0.
        /// </summary>
        public static void SetToNM(MultiF x, MultiM z)
        {
            if (Object.ReferenceEquals(x, z))
            {
                NormEach(z);
                return;
            }
            MultiM xm = x as MultiM;
            if (Object.ReferenceEquals(xm, null) || xm.Rs == 0)
            {
                XPCalLst.SetToNM(x, (MultiF)z);
                z.E = new MultiF[0, 0];
                z.Rs = z.Cs = 0;
                return;
            }
            if (xm.Cs < 1)
            {
                z.E = new MultiF[0, 0];
                z.Rs = z.Cs = 0;
                MultiFD.ClearF(z);
                XPCalLst.NormNM(z);
                return;
            }
            int rs = xm.Rs, cs = xm.Cs;
            MultiF[,] e = new MultiF[rs, cs];
            for (int r = 0; r < rs; r++)
                for (int c = 0; c < cs; c++)
                {
                    e[r, c] = new MultiF(1);
                    XPCalLst.SetToNM(xm.E[r, c], e[r, c]);
                }
            XPCalLst.SetToNM(x, (MultiF)z);
            z.E = e;
            z.Rs = rs;
            z.Cs = cs;
        }

        /// <summary>
        /// Reads a base-10 number from st into the slot; i is the number of characters read.
        /// </summary>
        public static void ValueN10(string st, out int i, int zI)
        {
            MultiF t = new MultiF(Math.Max(fMC, 2 + st.Length / MultiID.muDMax));
            MultiFD.ValueF10(st, out i, t);
            SetToN(t, zI);
        }

        /// <summary>
        /// The slot's integer part n becomes the repunit (10^n - 1)/9 = 11...1, 0 for n &lt;= 0.
        /// </summary>
        public static void RepUnitN(int zI)
        {
            int n;
            MultiFD.Get1F(out n, Common.nList[zI]);
            if (n <= 0)
            {
                ClearN(zI);
                return;
            }
            // w words, the top one holding the n - (w-1)m leading ones. Only the top fMC words are
            // kept; the dropped words are below half a word, so this is the rounded value.
            int m = MultiID.muDMax;
            int w = (n - 1) / m + 1;
            int k = Math.Min(w, fMC);
            MultiF t = new MultiF(k);
            for (int i = 0; i < k; i++)
                t.V[i] = (MultiID.baseM - 1) / 9;
            int top = 1;
            for (int i = 0; i < n - (w - 1) * m; i++)
                top *= 10;
            t.V[k - 1] = (top - 1) / 9;
            t.N = k;
            t.C = w - k;
            SetToN(t, zI);
        }

        /// <summary>
        /// The slot becomes a pseudo-random number uniform in [0, 1), fMC words long, drawn from
        /// a generator seeded by the slot's old value (Ran puts a clock seed there). Slot 0, the
        /// "zero seed" Ran passes at low precision, draws a fresh number into Top instead.
        /// </summary>
        public static void RRanN(int zI)
        {
            bool zero = zI <= 0;
            if (zero)
                zI = Common.iTop;
            MultiN z = Common.nList[zI];
            int seed = (int)z.C;
            for (int i = 0; i < z.N; i++)
                seed = unchecked(seed * 31 + z.V[i]);
            Random g = zero ? fresh : new Random(seed);
            MultiF t = new MultiF(fMC);
            for (int i = 0; i < fMC; i++)
                t.V[i] = g.Next(MultiID.baseM);
            t.N = fMC;
            t.C = -fMC;
            MultiFD.NormF(t);
            SetToN(t, zI);
        }

        /// <summary>
        /// The slot becomes B(n): from the tables up to limBern, above it from
        /// B(n) = (-1)^(n/2+1) 2 n! zeta(n) / (2 pi)^n.
        /// </summary>
        public static void Bern(MultiF n, int zI)
        {
            int k;
            MultiFD.Get1F(out k, n);
            MultiF t = new MultiF(fMC);
            if (n.S || k > 1 && k % 2 == 1)
                MultiFD.ClearF(t);
            else if (k == 0)
                MultiFD.SetTo1F(1, t);
            else if (k == 1)
                MultiFD.SetToF(MultiFD.fMHalf, t);
            else if (k <= limBern)
            {
                if (k / 2 > Common.nBern)
                    Common.GenBernI(k);
                if (k / 2 <= Common.nBern)
                {
                    MultiF u = new MultiF(fMC);
                    MultiF d = new MultiF(fMC);
                    MultiFD.SetToSIF(Common.bernN[k / 2], u);
                    MultiFD.SetToSIF(Common.bernD[k / 2], d);
                    MultiFD.DivF(u, d, t);
                }
            }
            else
                BernZeta(k, t);
            SetToN(t, zI);
        }

        // B(k) for even k from 2 k! zeta(k) / (2 pi)^k, at expanded precision.
        private static void BernZeta(int k, MultiF z)
        {
            bool expandedSave = MultiFD.expanded;
            int fMCSave = fMC;
            int mMaxSave = MultiID.mMax;
            XPCalLst.Expand();
            MultiF tp = new MultiF(fMC);
            MultiFD.Mul1F(Common.nList[XPCalLst.GetPiPtr()], 2, tp);
            MultiF t = new MultiF(fMC);
            MultiFD.SetTo1F(2, t);
            for (int j = 1; j <= k && !MultiID.muAbort; j++)
            {
                MultiFD.RMul1F(j, t);
                MultiFD.RDivF(tp, t);
                MultiID.MuInterrupt();
            }
            // zeta(k) = 1 + 2^-k + 3^-k + ... until a term no longer changes the sum.
            int tI;
            Common.InitNAdd(1, "BernZeta-tI", out tI);
            MultiF s = new MultiF(fMC), s2 = new MultiF(fMC), a = new MultiF(1), kF = new MultiF(1);
            MultiFD.SetTo1F(1, s);
            MultiFD.SetTo1F(k, kF);
            for (int j = 2; !MultiID.muAbort && !MultiID.muErr; j++)
            {
                MultiFD.SetTo1F(j, a);
                XPCalLst.PowN(a, kF, tI);
                MultiFD.DivF(MultiFD.fOne, Common.nList[tI], s2);
                MultiFD.RAddF(s, s2);
                if (MultiFD.CompFF(s, s2) == 0)
                    break;
                MultiFD.SetToF(s2, s);
                MultiID.MuInterrupt();
            }
            Common.LDelete(tI);
            MultiFD.RMulF(s, t);
            t.S = (k / 2) % 2 == 0;
            MultiFD.expanded = expandedSave;
            fMC = fMCSave;
            MultiID.mMax = mMaxSave;
            MultiFD.SetToF(t, z);
        }

        /// <summary>
        /// The user's delete: entry 0 and the Top stay, and a deleted file-name entry unsets its
        /// file.
        /// </summary>
        public static void CalDel(int zI)
        {
            if (zI <= 0 || zI == Common.iTop)
            {
                MultiID.MuWriteErr("Cannot delete entry " + zI + ", continuing...");
                return;
            }
            string nm = Common.nList[zI].Nm;
            if (zI == xMCIn) xMCIn = 0;
            if (zI == xMLOut) xMLOut = 0;
            if (zI == xMNIn) xMNIn = 0;
            if (zI == xMNOut) xMNOut = 0;
            Common.LDelete(zI);
            if (!Common.quiet)
                MultiID.WriteLn(nm + " deleted");
        }

        //===========================================
        //============  Output and files  ===========
        //===========================================

        /// <summary>
        /// Writes "name = value": a scalar through MultiFD.WriteF, a matrix through MultiMD.WriteM.
        /// </summary>
        public static void WriteNV(RichTextBox outB, StreamWriter outF, MultiN z, ref int tot, int width)
        {
            MultiID.WriteT(outB, outF, z.Nm + " = ", ref tot, width);
            MultiMD.WriteM(outB, outF, z, ref tot, width);
        }

        /// <summary>
        /// Reads a number block written by XPCalLst.FormatN (base 10) into the slot, rounded to
        /// fMC words. The block named like the slot is used, else the first. A relative name is
        /// looked for in the current folder, then in homeDir. False, with nothing reported and the
        /// slot unchanged, when there is no such file or block, or, when full (a cached constant),
        /// it holds fewer than fMC words. A number that XMNOut wrote is exact however short.
        /// </summary>
        public static bool ReadFile(string fileName, int zI, bool full = true)
        {
            if (ReadBlock(fileName, zI, full))
                return true;
            return !Path.IsPathRooted(fileName) && ReadBlock(Path.Combine(Common.homeDir, fileName), zI, full);
        }

        private static bool ReadBlock(string path, int zI, bool full)
        {
            string[] lines;
            try
            {
                if (!File.Exists(path))
                    return false;
                lines = File.ReadAllLines(path);
            }
            catch (Exception)
            {
                return false;
            }
            Regex head = new Regex(@"^(.*\S)\s*=\s*m\.n\s*E([+-])([0-9,]+),\s*m\.n\s*=$");
            Regex tail = new Regex(@"^E([+-])([0-9,]+)\s*\((\d+)\)$");
            int i, h = -1;
            for (i = 0; i < lines.Length; i++)
            {
                Match mh = head.Match(lines[i].Trim());
                if (!mh.Success)
                    continue;
                if (h < 0)
                    h = i;
                if (String.Compare(mh.Groups[1].Value, Common.nList[zI].Nm, true) == 0)
                {
                    h = i;
                    break;
                }
            }
            if (h < 0)
                return false;
            Match m = head.Match(lines[h].Trim());
            string ex = m.Groups[2].Value + m.Groups[3].Value.Replace(",", "");
            // The lead "[-]d.", then the digits in groups, then the trailer with the digit count;
            // empty lines and page footers are skipped.
            string lead = null;
            StringBuilder dg = new StringBuilder();
            Match mt = null;
            for (i = h + 1; i < lines.Length; i++)
            {
                string s = lines[i].Trim();
                if (s == "" || Regex.IsMatch(s, @"^Page \d+$"))
                    continue;
                if (lead == null)
                {
                    if (!Regex.IsMatch(s, @"^-?[0-9]\.$"))
                        return false;
                    lead = s;
                    continue;
                }
                mt = tail.Match(s);
                if (mt.Success)
                    break;
                if (!Regex.IsMatch(s, @"^[0-9 ]+$"))
                    return false;
                dg.Append(s.Replace(" ", ""));
            }
            if (lead == null || mt == null || !mt.Success
                || mt.Groups[1].Value + mt.Groups[2].Value.Replace(",", "") != ex)
                return false;
            long count, x;
            if (!Int64.TryParse(mt.Groups[3].Value, out count) || count != dg.Length + 1
                || !Int64.TryParse(ex, out x))
                return false;
            // The top word holds t digits; a full number must reach into its fMC-th word.
            int md = MultiID.muDMax;
            long t = ((x % md) + md) % md + 1;
            if (full && count < t + (long)(fMC - 2) * md + 1)
                return false;
            // Converted two words beyond fMC, then rounded to fMC by SetToN.
            int fMCSave = fMC;
            fMC += 2;
            int n = (int)Math.Min(dg.Length, (long)fMC * md);
            MultiF z = new MultiF(fMC + 1);
            int j;
            MultiFD.ValueF10(lead + dg.ToString(0, n) + "E" + ex, out j, z);
            fMC = fMCSave;
            SetToN(z, zI);
            return true;
        }

        /// <summary>
        /// The configuration file: one "Key = Value" line per setting the settings window shows.
        /// </summary>
        static string ConfigFile()
        {
            return Path.Combine(Common.homeDir, "CalcConfig.txt");
        }

        /// <summary>
        /// Registered file name of entry zI, without its "XMCIn: " prefix; "" when none.
        /// </summary>
        static string RegName(int zI)
        {
            string s = Common.nList[zI].Nm;
            int i = s.IndexOf(": ");

            return (zI == 0 || i < 0) ? "" : s.Substring(i + 2);
        }

        static string OnOff(bool b)
        {
            return b ? "On" : "Off";
        }

        /// <summary>
        /// Writes every setting of the settings window to the configuration file.
        /// </summary>
        public static void CalWriteConfig()
        {
            int m = MultiID.muDMax;
            int fI;
            string diag = MultiID.debug ? "Debug" : MultiID.diagOn ? "Diag" : MultiID.timeIt ? "Time" : "Off";
            string fmb = "";

            Common.LFind("FMB", out fI);
            if (fI != 0 && Common.nList[fI].Rs == 0)
            {
                MultiN f = Common.nList[fI];

                fmb = (f.S ? "-" : "") + f.V[f.N - 1];
                for (int j = f.N - 2; j >= 0; j--)
                    fmb += f.V[j].ToString().PadLeft(m, '0');
                fmb += "E" + m * f.C;
            }
            string[] lines = {
                "# " + Global.title + " configuration " + DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
                "MaxDigits = " + MultiID.mMax * m,
                "MantissaDigits = " + fMC * m,
                "TruncateDigits = " + MultiFD.fTn * m,
                "MaxDisplayDigits = " + MultiID.maxDis,
                "GroupDigits = " + MultiID.muDpG,
                "BaseIn = " + MultiID.baseI,
                "BaseOut = " + MultiID.baseO,
                "Rounding = " + OnOff(MultiFD.fRound != 0),
                "Scientific = " + OnOff(MultiFD.scieN),
                "DegreeMode = " + OnOff(degMode),
                "AutoDisplay = " + OnOff(Common.autoD),
                "SaveLastTop = " + OnOff(Common.saveTop),
                "Quiet = " + OnOff(Common.quiet),
                "Diagnostic = " + diag,
                "AllowFHT = " + OnOff(MultiID.allowFHT),
                "ForceFHT = " + OnOff(MultiID.forceFHT),
                "Priority = " + Common.pri,
                "Path = " + Environment.CurrentDirectory,
                "SelectedFile = " + Common.selectFile,
                "SelectFilter = " + Common.selectFilter,
                "LogFile = " + Common.logFile,
                "Log = " + OnOff(MultiID.logg),
                "XMCIn = " + RegName(xMCIn),
                "XMLOut = " + RegName(xMLOut),
                "XMNIn = " + RegName(xMNIn),
                "XMNOut = " + RegName(xMNOut),
                "FMB = " + fmb };
            try
            {
                File.WriteAllLines(ConfigFile(), lines);
                if (!Common.quiet) MultiID.WriteLn("Configuration saved to " + ConfigFile());
            }
            catch (Exception e)
            {
                Common.ReportError("CalWriteConfig", e.Message);
            }
        }

        /// <summary>
        /// Restores the settings from the configuration file, with the limits of the settings
        /// window's own buttons. A missing key leaves its setting as it is.
        /// </summary>
        public static void CalReadConfig()
        {
            var cfg = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int m = MultiID.muDMax;
            int lim = Common.nMax * m;
            string v;

            try
            {
                foreach (string line in File.ReadAllLines(ConfigFile()))
                {
                    int i = line.IndexOf('=');
                    if (line.StartsWith("#") || i < 0) continue;
                    cfg[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                }
            }
            catch (Exception e)
            {
                Common.ReportError("CalReadConfig", e.Message);
                return;
            }
            // Sizes first: everything else depends on fMC. Digits become whole words, rounded up.
            if (CfgInt(cfg, "MaxDigits", 1, lim, out int n)) { MultiID.mMax = 1 + (n - 1) / m; XPCalLst.CheckNMax(); }
            if (CfgInt(cfg, "MantissaDigits", 1, lim, out n))
            {
                int oldFMC = fMC;
                fMC = 1 + (n - 1) / m;
                XPCalLst.CheckNMax();
                if (fMC < oldFMC) ListSetM();
                if (fMC > oldFMC) XPCalLst.YankCon();
            }
            if (CfgInt(cfg, "TruncateDigits", 1, lim, out n)) { MultiFD.fTn = 1 + (n - 1) / m; XPCalLst.CheckNMax(); }
            if (CfgInt(cfg, "MaxDisplayDigits", 14, lim, out n)) MultiID.maxDis = n;
            if (CfgInt(cfg, "GroupDigits", 0, lim, out n)) MultiID.muDpG = n;
            // Bases below 2 become 10, as the window's base buttons do.
            if (CfgInt(cfg, "BaseIn", int.MinValue, 36, out n)) MultiID.baseI = n < 2 ? 10 : n;
            if (CfgInt(cfg, "BaseOut", int.MinValue, 36, out n)) MultiID.baseO = n < 2 ? 10 : n;
            if (cfg.TryGetValue("Rounding", out v)) MultiFD.fRound = IsOn(v) ? MultiID.baseM / 2 : 0;
            if (cfg.TryGetValue("Scientific", out v)) MultiFD.scieN = IsOn(v);
            if (cfg.TryGetValue("DegreeMode", out v)) degMode = IsOn(v);
            if (cfg.TryGetValue("AutoDisplay", out v)) Common.autoD = IsOn(v);
            if (cfg.TryGetValue("SaveLastTop", out v)) Common.saveTop = IsOn(v);
            if (cfg.TryGetValue("Quiet", out v)) Common.quiet = IsOn(v);
            if (cfg.TryGetValue("Diagnostic", out v))
            {
                // Each level includes the ones before it, as the window's button steps them.
                int lvl = Array.IndexOf(new string[] { "off", "time", "diag", "debug" }, v.ToLower());
                MultiID.timeIt = lvl >= 1;
                MultiID.diagOn = lvl >= 2;
                MultiID.debug = lvl >= 3;
            }
            if (cfg.TryGetValue("AllowFHT", out v)) MultiID.allowFHT = IsOn(v);
            if (cfg.TryGetValue("ForceFHT", out v)) MultiID.forceFHT = IsOn(v);
            if (MultiID.forceFHT) MultiID.allowFHT = true;
            if (CfgInt(cfg, "Priority", int.MinValue, int.MaxValue, out n)) Common.SetPriority(n);
            if (cfg.TryGetValue("Path", out v) && Directory.Exists(v))
            {
                Directory.SetCurrentDirectory(v);
                Common.selectPath = v;
            }
            if (cfg.TryGetValue("SelectedFile", out v)) Common.selectFile = v;
            if (CfgInt(cfg, "SelectFilter", 1, 3, out n)) Common.selectFilter = n;
            if (cfg.TryGetValue("LogFile", out v)) Common.logFile = v;
            if (cfg.TryGetValue("Log", out v) && IsOn(v) != MultiID.logg) Common.ToggleLogg();
            CfgFile(cfg, "XMCIn", ref xMCIn);
            CfgFile(cfg, "XMLOut", ref xMLOut);
            CfgFile(cfg, "XMNIn", ref xMNIn);
            CfgFile(cfg, "XMNOut", ref xMNOut);
            if (cfg.TryGetValue("FMB", out v) && v != "")
            {
                int fI, i;
                Common.LFindAdd("FMB", out fI);
                ValueN10(v, out i, fI);
            }
            if (!Common.quiet) MultiID.WriteLn("Configuration restored from " + ConfigFile());
        }

        static bool IsOn(string v)
        {
            v = v.ToLower();
            return v == "on" || v == "true" || v == "1";
        }

        /// <summary>
        /// An integer setting, clamped to [lo, hi]; a malformed value is reported and skipped.
        /// </summary>
        static bool CfgInt(System.Collections.Generic.Dictionary<string, string> cfg, string key, int lo, int hi, out int n)
        {
            string v;

            n = 0;
            if (!cfg.TryGetValue(key, out v)) return false;
            if (!int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out n))
            {
                Common.ReportError("CalReadConfig", key + " = " + v + " is not a whole number");
                return false;
            }
            n = Math.Min(Math.Max(n, lo), hi);
            return true;
        }

        static void CfgFile(System.Collections.Generic.Dictionary<string, string> cfg, string key, ref int zI)
        {
            string v;

            if (cfg.TryGetValue(key, out v) && v != "")
            {
                v = "\"" + v;
                XPCalLst.CalFileNm(key, ref v, ref zI);
            }
        }
    }
}

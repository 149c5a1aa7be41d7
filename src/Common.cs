using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
    /// <summary>
    /// The list of named values, the Bernoulli and Euler tables, and the program-wide flags, file
    /// names and output helpers.
    /// </summary>
    public class Common
    {
        public static bool autoD;
        public static MultiSI[] bernD;
        public static MultiSI[] bernN;
        public static bool configUp;
        public static MultiSI[] euler;
        public static string homeDir;
        public static int iTop;
        public static string logFile;
        public static int maxBern;
        public static int maxEuler;
        public static int nBern;
        public static int nEuler;
        public static MultiN[] nList;
        // Words per number at most; MultiID and MultiFD read it before this constructor runs.
        public static int nMax = 125000;
        public static int pri;
        public static bool quiet;
        public static bool running;
        public static int saveI;
        public static bool saveTop;
        public static string selectFile;
        public static int selectFilter;
        public static string selectPath;

        // nList[0 .. nTop-1] is in use; a deleted entry is null until the top is trimmed past it.
        private static int nTop;
        // The last row of the Seidel triangle and the zigzag numbers E_0 .. E_zRowN at its row ends.
        private static MultiSI[] zRow, zz;
        private static int zRowN;
        private static bool inReport;

        public Common()
        {
            autoD = false;
            saveTop = false;
            configUp = false;
            quiet = false;
            running = false;
            pri = 0;
            logFile = "";
            homeDir = Environment.CurrentDirectory;
            selectFile = "";
            selectPath = Environment.CurrentDirectory;
            selectFilter = 1;

            maxBern = 4000;
            maxEuler = 4000;
            nBern = 0;
            nEuler = 0;
            bernN = new MultiSI[1];
            bernD = new MultiSI[1];
            euler = new MultiSI[1];
            zRow = null;
            zz = null;
            zRowN = -1;

            // Entry 0 has the empty name and means "none"; it is never found, written or deleted.
            nList = new MultiN[16];
            nList[0] = new MultiN(1, "");
            nTop = 1;
            InitNAdd(1, "Top", out iTop);
        }

        //===========================================
        //=============  The list  ==================
        //===========================================

        /// <summary>
        /// Appends a new entry holding scalar 0, even when the name is already in use, and
        /// returns its index. Indexes are never reused while the entries below them live.
        /// </summary>
        public static void InitNAdd(int nMaxI, string nm, out int zI)
        {
            if (nTop == nList.Length)
                Array.Resize(ref nList, 2 * nList.Length);
            zI = nTop;
            nList[nTop] = new MultiN(nMaxI, nm);
            nTop++;
        }

        /// <summary>
        /// Releases one entry; the others keep their indexes.
        /// </summary>
        public static void LDelete(int zI)
        {
            if (zI <= 0 || zI >= nTop || Object.ReferenceEquals(nList[zI], null))
            {
                MultiID.ADiag("LDelete: no entry " + zI);
                return;
            }
            nList[zI] = null;
            while (Object.ReferenceEquals(nList[nTop - 1], null))
                nTop--;
        }

        /// <summary>
        /// The index of the newest entry named nm (exact match), or 0.
        /// </summary>
        public static void LFind(string nm, out int zI)
        {
            for (zI = nTop - 1; zI > 0; zI--)
                if (!Object.ReferenceEquals(nList[zI], null) && nList[zI].Nm == nm)
                    return;
            zI = 0;
        }

        public static void LFindAdd(string nm, out int zI)
        {
            LFind(nm, out zI);
            if (zI == 0)
                InitNAdd(1, nm, out zI);
        }

        /// <summary>
        /// Tests the scalar part only; XMCalLst.ZTestN also tests matrix elements.
        /// </summary>
        public static bool ZTestN(int zI)
        {
            return MultiFD.ZTestF(nList[zI]);
        }

        public static void ChSN(int zI)
        {
            MultiMD.ChSM(nList[zI]);
        }

        /// <summary>
        /// Finds the modulus entry "FMB" set by %. It may hold 0, meaning no modulus, but it may
        /// not be the result slot, which would overwrite the modulus while it is in use.
        /// </summary>
        public static bool FMBIok(int zI, out int fMBI)
        {
            LFind("FMB", out fMBI);
            if (fMBI == 0)
            {
                MultiID.MuWriteErr("FMB not set, use % to set it, continuing...");
                return false;
            }
            if (fMBI == zI)
            {
                MultiID.MuWriteErr("Cannot use FMB as result, continuing...");
                return false;
            }
            return true;
        }

        //===========================================
        //========  Bernoulli and Euler  ============
        //===========================================

        /// <summary>
        /// Fills bernN[k] / bernD[k] = B(2k) in lowest terms for k up to min(n, maxBern)/2, from
        /// the tangent numbers T(k): B(2k) = (-1)^(k-1) 2k T(k) / (4^k (4^k - 1)), and the
        /// denominator is the product of the primes p with (p-1) | 2k (von Staudt-Clausen).
        /// </summary>
        public static void GenBernI(int n)
        {
            int kMax = Math.Min(n, maxBern) / 2;
            if (kMax <= nBern)
                return;
            int mMaxSave = MultiID.mMax;
            MultiID.mMax = MultiID.muNMax;
            ZigTo(2 * kMax - 1);
            if (bernN.Length <= kMax)
            {
                Array.Resize(ref bernN, kMax + 1);
                Array.Resize(ref bernD, kMax + 1);
            }
            MultiSI p4 = new MultiSI(1);
            p4 &= 1;
            for (int k = 1; k <= nBern; k++)
                p4 = p4 * 4;
            // T(k) is the zigzag number E_(2k-1).
            for (int k = nBern + 1; k <= kMax && 2 * k - 1 <= zRowN; k++)
            {
                MultiID.MuInterrupt();
                if (MultiID.muAbort || MultiID.muErr)
                    break;
                p4 = p4 * 4;
                MultiSI d = new MultiSI(1);
                d &= 1;
                for (int p = 2; p <= 2 * k + 1; p++)
                    if ((2 * k) % (p - 1) == 0 && IsPrime(p))
                        d = d * p;
                MultiSI u = zz[2 * k - 1] * (2 * k) * d / (p4 * (p4 - 1));
                if (MultiID.muErr)
                    break;
                u.S = (k % 2 == 0);
                bernN[k] = u;
                bernD[k] = d;
                nBern = k;
            }
            MultiID.mMax = mMaxSave;
        }

        /// <summary>
        /// Fills euler[k] = E(2k) = (-1)^k S(k) for k up to min(n, maxEuler)/2, where the secant
        /// number S(k) is the zigzag number E_(2k): 1, 1, 5, 61, 1385, ...
        /// </summary>
        public static void GenEulerI(int n)
        {
            int kMax = Math.Min(n, maxEuler) / 2;
            if (kMax <= nEuler)
                return;
            int mMaxSave = MultiID.mMax;
            MultiID.mMax = MultiID.muNMax;
            ZigTo(2 * kMax);
            if (euler.Length <= kMax)
                Array.Resize(ref euler, kMax + 1);
            for (int k = nEuler + 1; k <= kMax && 2 * k <= zRowN; k++)
            {
                MultiSI e = new MultiSI(zz[2 * k].N);
                e &= zz[2 * k];
                e.S = (k % 2 == 1);
                euler[k] = e;
                nEuler = k;
            }
            MultiID.mMax = mMaxSave;
        }

        /// <summary>
        /// Extends the Seidel triangle T(0,0) = 1, T(r,0) = 0, T(r,j) = T(r,j-1) + T(r-1,r-j) to
        /// row n; its row ends are the zigzag numbers 1, 1, 1, 2, 5, 16, 61, 272, ... A stop or an
        /// error keeps the rows already complete.
        /// </summary>
        private static void ZigTo(int n)
        {
            if (zRowN < 0)
            {
                zRow = new MultiSI[1];
                zRow[0] = new MultiSI(1);
                zRow[0] &= 1;
                zz = new MultiSI[1];
                zz[0] = zRow[0];
                zRowN = 0;
            }
            if (zz.Length <= n)
                Array.Resize(ref zz, n + 1);
            while (zRowN < n)
            {
                int r = zRowN + 1;
                MultiSI[] b = new MultiSI[r + 1];
                b[0] = new MultiSI(1);
                for (int j = 1; j <= r; j++)
                    b[j] = b[j - 1] + zRow[r - j];
                MultiID.MuInterrupt();
                if (MultiID.muAbort || MultiID.muErr)
                    return;
                zRow = b;
                zz[r] = b[r];
                zRowN = r;
                if (MultiID.statReq2)
                {
                    MultiID.nDone = r;
                    MultiID.nToGo = n - r;
                    MultiID.WritenDone("Bernoulli/Euler table:");
                }
            }
        }

        private static bool IsPrime(int p)
        {
            for (int i = 2; i * i <= p; i++)
                if (p % i == 0)
                    return false;
            return true;
        }

        //===========================================
        //============  Small utilities  ============
        //===========================================

        /// <summary>
        /// a becomes an array of the given length holding the old leading values; new ones are 0.
        /// </summary>
        public static void ReDimPreserve(ref int[] a, int size)
        {
            Array.Resize(ref a, size);
        }

        public static string StringOf(int n, string s)
        {
            string t = "";
            for (int i = 0; i < n; i++)
                t += s;
            return t;
        }

        /// <summary>
        /// Takes a file name off the front of st: a quoted name runs to the next quote, any other
        /// to the first blank, comma or semicolon. st keeps the rest.
        /// </summary>
        public static string FileNm(ref string st)
        {
            string s = st.TrimStart();
            string nm;
            int i;
            if (s.StartsWith("\""))
            {
                i = s.IndexOf('"', 1);
                if (i < 0)
                    i = s.Length;
                nm = s.Substring(1, i - 1);
                st = (i < s.Length) ? s.Substring(i + 1) : "";
            }
            else
            {
                i = s.IndexOfAny(new char[] { ' ', ',', ';' });
                if (i < 0)
                    i = s.Length;
                nm = s.Substring(0, i);
                st = s.Substring(i);
            }
            return nm.Trim();
        }

        /// <summary>
        /// Trims blanks and quotes, and adds "." + ext when the name has no extension.
        /// </summary>
        public static void FixFName(ref string name, string ext)
        {
            name = name.Trim().Trim('"').Trim();
            int dot = name.LastIndexOf('.');
            if (dot <= name.LastIndexOfAny(new char[] { '/', '\\' }))
                name += "." + ext;
        }

        //===========================================
        //=========  Output, log, process  ==========
        //===========================================

        /// <summary>
        /// Ends the output with an empty line, so a block of messages stands apart.
        /// </summary>
        public static void DoubleSpace()
        {
            string t = OutText();
            if (t == "")
                return;
            if (!t.EndsWith("\n"))
                MultiID.WriteLn();
            if (!t.EndsWith("\n\n"))
                MultiID.WriteLn();
        }

        /// <summary>
        /// Ends the output's current line, if it has one.
        /// </summary>
        public static void SingleSpace()
        {
            string t = OutText();
            if (t != "" && !t.EndsWith("\n"))
                MultiID.WriteLn();
        }

        // The text of the output box, "" when there is none.
        private static string OutText()
        {
            RichTextBox b = MultiID.outS;
            if (b == null || b.IsDisposed)
                return "";
            return b.Text.Replace("\r", "");
        }

        /// <summary>
        /// Shows "source: msg" and sets muErr. It never throws and allocates no numbers, since
        /// MultiUI calls it when memory runs out, and a report made while reporting (the log
        /// failing) is dropped.
        /// </summary>
        public static void ReportError(string source, string msg)
        {
            MultiID.muErr = true;
            if (inReport)
                return;
            inReport = true;
            try
            {
                string s = source + ": " + msg;
                if (MultiID.outS == null || MultiID.outS.IsDisposed)
                    Console.Error.WriteLine(s);
                MultiID.WriteLn(s);
            }
            catch (Exception)
            {
            }
            inReport = false;
        }

        /// <summary>
        /// Sets the process priority: -2 Idle, -1 BelowNormal, 0 Normal, 1 AboveNormal, 2 High.
        /// pri keeps the old value when the system refuses.
        /// </summary>
        public static void SetPriority(int p)
        {
            ProcessPriorityClass[] c = { ProcessPriorityClass.Idle, ProcessPriorityClass.BelowNormal,
                ProcessPriorityClass.Normal, ProcessPriorityClass.AboveNormal, ProcessPriorityClass.High };
            p = Math.Max(-2, Math.Min(2, p));
            try
            {
                Process.GetCurrentProcess().PriorityClass = c[p + 2];
                pri = p;
            }
            catch (Exception e)
            {
                ReportError("SetPriority", e.Message);
            }
        }

        /// <summary>
        /// Turns logging on or off. On logs to the registered output log file (XMLOut) if there
        /// is one, otherwise to logFile, which defaults to &lt;code file or NoName&gt;yyMMddHHmm.XPL in
        /// homeDir. MultiID owns the file.
        /// </summary>
        public static void ToggleLogg()
        {
            if (MultiID.logg)
            {
                MultiID.CloseLog();
                MultiID.logg = false;
                return;
            }
            string s;
            if (Calc.xMLOut != 0)
            {
                s = nList[Calc.xMLOut].Nm;
                logFile = s.Substring(s.IndexOf(':') + 1).Trim();
            }
            else if (logFile == "")
            {
                s = "NoName";
                if (Calc.xMCIn != 0)
                {
                    s = nList[Calc.xMCIn].Nm;
                    s = Path.GetFileNameWithoutExtension(s.Substring(s.IndexOf(':') + 1).Trim());
                }
                logFile = Path.Combine(homeDir, s + DateTime.Now.ToString("yyMMddHHmm") + ".XPL");
            }
            MultiID.logg = MultiID.OpenLog(logFile);
        }
    }
}

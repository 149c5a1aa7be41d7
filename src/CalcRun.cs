using System;
using System.Collections.Generic;
using System.IO;

namespace MyNamespace
{
    /// <summary>
    /// The interpreter: runs what the user types and the code files.
    /// </summary>
    public partial class Calc
    {
        /// <summary>
        /// One user function: how many arguments it takes, the call that writes its result into
        /// slot z, and whether the result is a truth value (shown with "(True)" or "(False)").
        /// </summary>
        class Fn
        {
            public int ar;
            public Action<MultiN[], int> f;
            public bool lg;
        }

        static Dictionary<string, Fn> fns;
        // Slots of the arguments of the call being made, for the few functions that take slots.
        static int[] argI;
        // Scratch slots in use by the statement being run; all are freed when it ends.
        static List<int> temps = new List<int>();
        // The statement being parsed and the position in it.
        static string src;
        static int pos;
        // The value of the last operation is a truth value.
        static bool lastBool;
        static bool echoOn = true;
        static bool inFile;

        /// <summary>
        /// Thrown to end a statement after its error has been reported.
        /// </summary>
        class RunErr : Exception { }

        /// <summary>
        /// Runs the typed text: lines, and statements split at ';', one after another.
        /// </summary>
        public static void Run(string text)
        {
            Common.running = true;
            MultiID.muAbort = false;
            MultiID.muErr = false;
            // running is cleared even when a function fails, so the window takes input again.
            try
            {
                RunLines(text, false);
                // The abort is reported once, however deep in code files it was seen.
                if (MultiID.muAbort)
                    MultiID.WriteLn("Operator abort");
            }
            finally
            {
                Common.running = false;
            }
        }

        /// <summary>
        /// Does what the statement XMCIn "fileName" does, without echoing it.
        /// </summary>
        public static void RunFile(string fileName)
        {
            Run("@XMCIn \"" + fileName + "\"");
        }

        /// <summary>
        /// In a code file (inF) a line ending in '-' joins the next one, and lines are echoed
        /// only while echo is on and not in quiet mode; typed statements are always echoed.
        /// </summary>
        static void RunLines(string text, bool inF)
        {
            string[] lines = text.Split('\n');
            for (int l = 0; l < lines.Length && !MultiID.muAbort; l++)
            {
                string line = lines[l].TrimEnd();
                while (inF && line.EndsWith("-") && l + 1 < lines.Length)
                    line = line.Substring(0, line.Length - 1) + lines[++l].TrimEnd();
                int p = 0;
                while (p < line.Length && !MultiID.muAbort)
                {
                    string st = NextStatement(line, ref p).Trim();
                    if (st == "")
                        continue;
                    bool at = st[0] == '@';
                    if (at)
                        st = st.Substring(1).TrimStart();
                    if (st == "")
                        continue;
                    // The echo goes through MultiID so that the log gets it too.
                    if (!at && (!inF || (echoOn && !Common.quiet)))
                        MultiID.WriteLn(Global.runTextOut, null, st);
                    RunStatement(st);
                    MultiID.writeBool = false;
                    for (int i = temps.Count - 1; i >= 0; i--)
                        Common.LDelete(temps[i]);
                    temps.Clear();
                    // An error ends only its own statement.
                    MultiID.muErr = false;
                }
            }
        }

        /// <summary>
        /// Returns the statement starting at p and moves p past its ';'. A ';' inside parentheses
        /// or quotes does not count, and a Rem statement takes the rest of the line.
        /// </summary>
        static string NextStatement(string line, ref int p)
        {
            int s = p;
            int depth = 0;
            bool quote = false;
            string w = line.Substring(p).TrimStart().TrimStart('@').TrimStart();
            if (w.Length >= 3 && w.Substring(0, 3).ToLowerInvariant() == "rem" && (w.Length == 3 || !Char.IsLetterOrDigit(w[3])))
            {
                p = line.Length;
                return line.Substring(s);
            }
            for (; p < line.Length; p++)
            {
                char c = line[p];
                if (c == '"') quote = !quote;
                else if (quote) continue;
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ';' && depth <= 0) break;
            }
            string st = line.Substring(s, p - s);
            p++;
            return st;
        }

        /// <summary>
        /// Runs one statement: Rem, Echo, %, a file statement, an assignment or an expression.
        /// </summary>
        static void RunStatement(string st)
        {
            int n = 0;
            while (n < st.Length && Char.IsLetterOrDigit(st[n])) n++;
            string w = st.Substring(0, n).ToLowerInvariant();
            string rest = st.Substring(n).Trim();
            try
            {
                if (w == "rem")
                    return;
                if (w == "echo" && (rest.ToLowerInvariant() == "off" || rest.ToLowerInvariant() == "on"))
                {
                    echoOn = rest.ToLowerInvariant() == "on";
                    return;
                }
                if (st[0] == '%')
                {
                    // A bare % makes the current top the modulus.
                    if (st.Length > 1)
                        EvalTop(st.Substring(1));
                    XMCalLst.SetFMBN(Common.iTop);
                    return;
                }
                if ((w == "xmcin" || w == "xmlout" || w == "xmnin" || w == "xmnout")
                    && (rest == "" || rest[0] == '"' || Char.IsLetter(rest[0])))
                {
                    FileStatement(w, rest);
                    return;
                }
                // name = expr, where the '=' is not the start of "==".
                int e = n;
                while (e < st.Length && st[e] == ' ') e++;
                if (n > 0 && Char.IsLetter(st[0]) && e < st.Length && st[e] == '='
                    && (e + 1 == st.Length || st[e + 1] != '='))
                {
                    string nm = st.Substring(0, n);
                    EvalTop(st.Substring(e + 1));
                    int xI;
                    Common.LFindAdd(nm, out xI);
                    Calc.SetToII(Common.iTop, xI);
                    if (Common.autoD)
                        Show(xI);
                }
                else
                {
                    EvalTop(st);
                    Show(Common.iTop);
                }
                if (Common.saveTop)
                {
                    int tI;
                    Common.LFindAdd("LastTop", out tI);
                    Calc.SetToII(Common.iTop, tI);
                }
            }
            catch (RunErr)
            {
            }
        }

        /// <summary>
        /// Writes "name = value" on a line of its own; truth values get "(True)" or "(False)".
        /// </summary>
        static void Show(int zI)
        {
            int tot = 0;
            MultiID.writeBool = lastBool;
            Calc.WriteNV(Global.runTextOut, null, Common.nList[zI], ref tot, 0);
            MultiID.WriteLn(Global.runTextOut, null);
            MultiID.writeBool = false;
        }

        /// <summary>
        /// Evaluates the expression text into Common.iTop.
        /// </summary>
        static void EvalTop(string text)
        {
            src = text;
            pos = 0;
            int t = Expr();
            Skip();
            if (pos < src.Length)
                Fail("Cannot read \"" + src.Substring(pos) + "\"");
            Calc.SetToII(t, Common.iTop);
        }

        /// <summary>
        /// XMCIn, XMLOut, XMNIn and XMNOut: a quoted name registers the file as ConfigForm does;
        /// a bare XMCIn runs the registered code file; XMNIn x reads x from the number file and
        /// XMNOut x appends x to it.
        /// </summary>
        static void FileStatement(string w, string rest)
        {
            if (rest != "" && rest[0] == '"')
            {
                int q = rest.IndexOf('"', 1);
                string s = q < 0 ? rest.Substring(1) : rest.Substring(1, q - 1);
                if (w == "xmcin")
                {
                    if (inFile)
                        Fail("A code file cannot run XMCIn");
                    Register("XMCIn", s, "XMC", ref Calc.xMCIn);
                }
                else if (w == "xmlout")
                    Register("XMLOut", s, "XML", ref Calc.xMLOut);
                else if (w == "xmnin")
                    Register("XMNIn", s, "XMN", ref Calc.xMNIn);
                else
                    Register("XMNOut", s, "XMN", ref Calc.xMNOut);
                if (w != "xmcin")
                    return;
            }
            if (w == "xmcin")
            {
                if (inFile)
                    Fail("A code file cannot run XMCIn");
                string text;
                try
                {
                    text = File.ReadAllText(FileOf(Calc.xMCIn, "XMCIn"));
                }
                catch (Exception e)
                {
                    Common.ReportError("XMCIn", e.Message);
                    return;
                }
                inFile = true;
                echoOn = true;
                RunLines(text, true);
                inFile = false;
                echoOn = true;
                return;
            }
            if (w == "xmlout" || rest == "")
                Fail(w == "xmlout" ? "XMLOut needs a file name" : "Missing file or value name");
            int xI;
            Common.LFind(rest, out xI);
            if (w == "xmnout")
            {
                string f = FileOf(Calc.xMNOut, "XMNOut");
                if (xI == 0)
                    Fail("Unknown name " + rest);
                try
                {
                    using (StreamWriter outF = new StreamWriter(f, true))
                        XMCalLst.FormatN(outF, rest, Common.nList[xI]);
                }
                catch (Exception e)
                {
                    Common.ReportError("XMNOut", e.Message);
                }
                return;
            }
            string fI = FileOf(Calc.xMNIn, "XMNIn");
            // A new entry is kept only when the read succeeds.
            bool isNew = xI == 0;
            if (isNew)
                Common.InitNAdd(1, rest, out xI);
            if (!Calc.ReadFile(fI, xI, false))
            {
                if (isNew)
                    Common.LDelete(xI);
                Fail("Cannot read " + rest + " from " + fI);
            }
        }

        /// <summary>
        /// Registers a file the way ConfigForm's file buttons do.
        /// </summary>
        static void Register(string stNm, string s, string ext, ref int zI)
        {
            Common.FixFName(ref s, ext);
            s = "\"" + s;
            XPCalLst.CalFileNm(stNm, ref s, ref zI);
        }

        /// <summary>
        /// The file name registered in entry zI, which is named stNm + ": " + file.
        /// </summary>
        static string FileOf(int zI, string stNm)
        {
            if (zI == 0)
                Fail(stNm + " file is not set");
            return Common.nList[zI].Nm.Substring(stNm.Length + 1).Trim();
        }

        /// <summary>
        /// Reports the error through MuWriteErr and ends the statement.
        /// </summary>
        static void Fail(string s)
        {
            MultiID.MuWriteErr(s + ", continuing...");
            throw new RunErr();
        }

        /// <summary>
        /// Ends the statement when the last call reported an error or the user aborted.
        /// </summary>
        static void Check()
        {
            if (MultiID.muErr || MultiID.muAbort)
                throw new RunErr();
        }

        static int NewT()
        {
            int t;
            Common.InitNAdd(1, "Run-tI", out t);
            temps.Add(t);
            return t;
        }

        static void Free(int t)
        {
            temps.Remove(t);
            Common.LDelete(t);
        }

        static void Skip()
        {
            while (pos < src.Length && (src[pos] == ' ' || src[pos] == '\t' || src[pos] == '\r'))
                pos++;
        }

        /// <summary>
        /// True, and moves past it, when the text at pos is s.
        /// </summary>
        static bool Take(string s)
        {
            Skip();
            if (String.CompareOrdinal(src, pos, s, 0, s.Length) != 0)
                return false;
            pos += s.Length;
            return true;
        }

        /// <summary>
        /// expr := sum [ relop sum ]; the comparison goes to CompN with op its first character and
        /// op2 its first two.
        /// </summary>
        static int Expr()
        {
            int x = Sum();
            foreach (string op in new string[] { "<=", ">=", "<>", "!=", "==", "<", ">", "=" })
                if (Take(op))
                {
                    int y = Sum();
                    int z = NewT();
                    XMCalLst.CompN(Common.nList[x], Common.nList[y], op.Substring(0, 1), op, z);
                    return Done(z, x, y, true);
                }
            return x;
        }

        /// <summary>
        /// Frees the operands, checks for an error and returns the result slot z.
        /// </summary>
        static int Done(int z, int x, int y, bool lg)
        {
            Free(x);
            if (y != 0) Free(y);
            Check();
            lastBool = lg;
            return z;
        }

        static int Sum()
        {
            int x = Term();
            while (true)
            {
                bool add = Take("+");
                if (!add && !Take("-"))
                    return x;
                int y = Term();
                int z = NewT();
                if (add)
                    XMCalLst.AddN(Common.nList[x], Common.nList[y], z);
                else
                    XMCalLst.SubN(Common.nList[x], Common.nList[y], z);
                x = Done(z, x, y, false);
            }
        }

        static int Term()
        {
            int x = Unary();
            while (true)
            {
                bool mul = Take("*");
                if (!mul && !Take("/"))
                    return x;
                int y = Unary();
                int z = NewT();
                if (mul)
                    XMCalLst.MulN(Common.nList[x], Common.nList[y], z);
                else
                    XMCalLst.DivN(Common.nList[x], Common.nList[y], z);
                x = Done(z, x, y, false);
            }
        }

        static int Unary()
        {
            if (Take("+"))
                return Unary();
            if (Take("-"))
            {
                // The operand is a scratch slot, so it is negated in place.
                int x = Unary();
                XMCalLst.ChSMN(x);
                Check();
                lastBool = false;
                return x;
            }
            // power := primary [ '^' unary ], so 2^3^2 is 2^9.
            int b = Primary();
            if (!Take("^"))
                return b;
            int p = Unary();
            int z = NewT();
            XMCalLst.PowN(Common.nList[b], Common.nList[p], z);
            return Done(z, b, p, false);
        }

        /// <summary>
        /// A number, a name, a call or a parenthesised expression, always in a new scratch slot.
        /// </summary>
        static int Primary()
        {
            Skip();
            if (pos < src.Length && src[pos] == '@') pos++;
            if (pos >= src.Length)
                Fail("Missing value at the end of \"" + src + "\"");
            char c = src[pos];
            int z;
            if (Take("("))
            {
                z = Expr();
                if (!Take(")"))
                    Fail("Missing ) in \"" + src + "\"");
                return z;
            }
            if (Char.IsDigit(c) || c == '.')
            {
                // The number runs as far as ValueF reads it, in the input base. As in ReadFile it
                // is read with two more words and then rounded to fMC, so that a value written
                // as d.ddd...E-1 keeps its last word.
                string st = src.Substring(pos);
                int fMCSave = Calc.fMC;
                Calc.fMC += 2;
                MultiF f = new MultiF(Math.Max(Calc.fMC, 2 + st.Length / MultiID.muDMax));
                int n;
                MultiFD.ValueF(st, out n, f);
                Calc.fMC = fMCSave;
                pos += Math.Max(n, 1);
                z = NewT();
                Calc.SetToN(f, z);
                Check();
                lastBool = false;
                return z;
            }
            if (!Char.IsLetter(c))
                Fail("Cannot read \"" + src.Substring(pos) + "\"");
            int s = pos;
            while (pos < src.Length && Char.IsLetterOrDigit(src[pos])) pos++;
            string nm = src.Substring(s, pos - s);
            Fn fn;
            if (fns == null)
                MakeTable();
            fns.TryGetValue(nm, out fn);
            bool call = Take("(");
            if (!call && (fn == null || fn.ar != 0))
            {
                // A value name, copied so that no function can change it.
                int xI;
                Common.LFind(nm, out xI);
                if (xI == 0)
                    Fail("Unknown name " + nm);
                z = NewT();
                Calc.SetToII(xI, z);
                lastBool = false;
                return z;
            }
            if (fn == null)
                Fail("Unknown function " + nm);
            List<int> a = new List<int>();
            if (call && !Take(")"))
            {
                do
                    a.Add(Expr());
                while (Take(","));
                if (!Take(")"))
                    Fail("Missing ) after the arguments of " + nm);
            }
            if (a.Count != fn.ar)
                Fail(nm + " takes " + fn.ar + " argument(s), not " + a.Count);
            argI = a.ToArray();
            MultiN[] av = new MultiN[a.Count];
            for (int i = 0; i < a.Count; i++)
                av[i] = Common.nList[a[i]];
            z = NewT();
            fn.f(av, z);
            foreach (int t in a)
                Free(t);
            Check();
            lastBool = fn.lg;
            return z;
        }

        static void F(string nm, int ar, Action<MultiN[], int> f)
        {
            Fn e = new Fn();
            e.ar = ar;
            e.f = f;
            fns[nm] = e;
        }

        /// <summary>
        /// A function whose result is a truth value.
        /// </summary>
        static void FL(string nm, int ar, Action<MultiN[], int> f)
        {
            F(nm, ar, f);
            fns[nm].lg = true;
        }

        /// <summary>
        /// An in-place form: the argument is copied into z and r works on z.
        /// </summary>
        static Action<MultiN[], int> R(Action<int> r)
        {
            return (a, z) => { Calc.SetToN(a[0], z); r(z); };
        }

        /// <summary>
        /// A scalar-only XPCalLst form f(n, z).
        /// </summary>
        static Action<MultiN[], int> XP(Action<MultiF, MultiF> f)
        {
            return (a, z) =>
            {
                if (a[0].Rs != 0)
                    MultiMD.ErrNotScalar();
                else
                    f(a[0], Common.nList[z]);
            };
        }

        /// <summary>
        /// One of MultiPi's methods, run with guard words as SetToPiN runs GetPiPtr, so that it
        /// converges; the result is cut to the current precision.
        /// </summary>
        static Action<MultiN[], int> PiBy(Action<MultiF, bool> method)
        {
            return (a, z) =>
            {
                bool expandedSave = MultiFD.expanded;
                int fMCSave = fMC;
                int mMaxSave = MultiID.mMax;
                MultiF x = new MultiF(1);
                XPCalLst.Expand();
                method(x, a.Length > 0 && !MultiFD.ZTestF(a[0]));
                MultiFD.expanded = expandedSave;
                fMC = fMCSave;
                MultiID.mMax = mMaxSave;
                SetToN(x, z);
            };
        }

        /// <summary>
        /// The user functions, by name without regard to case.
        /// </summary>
        static void MakeTable()
        {
            fns = new Dictionary<string, Fn>(StringComparer.OrdinalIgnoreCase);
            // Arithmetic
            F("Sq", 1, (a, z) => XMCalLst.SqN(a[0], z));
            F("DivInt", 2, (a, z) => XMCalLst.DivIntN(a[0], a[1], z));
            F("DivRem", 2, (a, z) => XMCalLst.DivRemN(a[0], a[1], z));
            F("Mod", 2, (a, z) => XMCalLst.ModN(a[0], a[1], z));
            F("PowM", 2, (a, z) => XMCalLst.PowMN(a[0], a[1], z));
            F("Abs", 1, (a, z) => XMCalLst.AbsN(a[0], z));
            F("Sign", 1, (a, z) => XMCalLst.SignN(a[0], z));
            F("Max", 2, (a, z) => XMCalLst.MaxN(a[0], a[1], z));
            F("Min", 2, (a, z) => XMCalLst.MinN(a[0], a[1], z));
            F("Mag", 2, (a, z) => XMCalLst.MagN(a[0], a[1], z));
            F("MeanC", 2, (a, z) => XMCalLst.MeanCN(a[0], a[1], z));
            F("SqRoot", 1, (a, z) => XMCalLst.SqRootN(a[0], z));
            F("CuRt", 1, R(XMCalLst.RCuRtN));
            F("SqRtRem", 1, R(XMCalLst.RSqRtRemN));
            // Comparison and logic
            FL("And", 2, (a, z) => XMCalLst.AndN(a[0], a[1], z));
            FL("Or", 2, (a, z) => XMCalLst.OrN(a[0], a[1], z));
            FL("Not", 1, (a, z) => XMCalLst.NotN(a[0], z));
            FL("ZTest", 1, (a, z) =>
            {
                Calc.SetToN(a[0], z);
                MultiF b = new MultiF(1);
                MultiFD.SetTo1F(XMCalLst.ZTestN(z) ? 1 : 0, b);
                Calc.SetToN(b, z);
            });
            FL("IsDiag", 1, (a, z) => XMCalLst.IsDiagN(a[0], z));
            FL("IsFib", 1, R(XMCalLst.RIsFibN));
            FL("IsFib2", 1, R(XMCalLst.RIsFib2N));
            // Elementary
            F("Exp", 1, (a, z) => XMCalLst.ExpN(a[0], z));
            F("ExpL", 1, (a, z) => XMCalLst.ExpLN(a[0], true, z));
            F("Ln", 1, (a, z) => XMCalLst.LnN(a[0], z));
            F("LnL", 1, (a, z) => XMCalLst.LnLN(a[0], true, z));
            F("Log", 1, (a, z) => XMCalLst.LogN(a[0], z));
            F("Sin", 1, (a, z) => XMCalLst.SinN(a[0], z));
            F("Cos", 1, (a, z) => XMCalLst.CosN(a[0], z));
            F("Tan", 1, (a, z) => XMCalLst.TanN(a[0], z));
            F("Cot", 1, R(XMCalLst.RCotN));
            F("Sec", 1, R(XMCalLst.RSecN));
            F("Csc", 1, R(XMCalLst.RCscN));
            F("ASin", 1, (a, z) => XMCalLst.ASinN(a[0], z));
            F("ACos", 1, (a, z) => XMCalLst.ACosN(a[0], z));
            F("ATan", 1, (a, z) => XMCalLst.ATanN(a[0], z));
            F("ATan2", 2, (a, z) => XMCalLst.ATan2N(a[0], a[1], z));
            F("ACot", 1, R(XMCalLst.RACotN));
            F("ASec", 1, R(XMCalLst.RASecN));
            F("ACsc", 1, R(XMCalLst.RACscN));
            F("ToDeg", 1, (a, z) => XMCalLst.ToDegN(a[0], z));
            F("ToRad", 1, (a, z) => XMCalLst.ToRadN(a[0], z));
            // Hyperbolic
            F("SinH", 1, (a, z) => XMCalLst.SinHN(a[0], z));
            F("CosH", 1, (a, z) => XMCalLst.CosHN(a[0], z));
            F("TanH", 1, (a, z) => XMCalLst.TanHN(a[0], z));
            F("CotH", 1, R(XMCalLst.RCotHN));
            F("SecH", 1, R(XMCalLst.RSecHN));
            F("CscH", 1, R(XMCalLst.RCscHN));
            F("ASinH", 1, (a, z) => XMCalLst.ASinHN(a[0], z));
            F("ACosH", 1, (a, z) => XMCalLst.ACosHN(a[0], z));
            F("ATanH", 1, (a, z) => XMCalLst.ATanHN(a[0], z));
            F("ACotH", 1, R(XMCalLst.RACotHN));
            F("ASecH", 1, R(XMCalLst.RASecHN));
            F("ACscH", 1, R(XMCalLst.RACscHN));
            // Special functions
            F("Gam", 1, (a, z) => XMCalLst.GamN(a[0], z));
            F("GamN1", 1, (a, z) => XMCalLst.GamN1(a[0], z));
            F("Psi", 1, (a, z) => XMCalLst.PsiN(a[0], z));
            F("Beta", 1, (a, z) => XMCalLst.BetaN(a[0], z));
            F("BetaL", 1, (a, z) => XMCalLst.BetaL(a[0], z));
            F("BetaC", 2, (a, z) => XMCalLst.BetaCN(a[0], a[1], z));
            F("Erf", 1, (a, z) => XMCalLst.ErfN(a[0], z));
            F("ErfC", 1, (a, z) => XMCalLst.ErfCN(a[0], z));
            F("Eta", 1, (a, z) => XMCalLst.EtaN(a[0], z));
            F("Lambda", 1, (a, z) => XMCalLst.LambdaN(a[0], z));
            F("Zeta", 1, (a, z) => XMCalLst.ZetaN(a[0], z));
            F("ZetaH", 2, (a, z) => XMCalLst.ZetaHN(a[0], a[1], z));
            F("GamP", 2, (a, z) => XMCalLst.GamPN(a[0], a[1], z));
            F("GamQ", 2, (a, z) => XMCalLst.GamQN(a[0], a[1], z));
            F("GamL", 2, (a, z) => XMCalLst.GamLN(a[0], a[1], z));
            F("GamU", 2, (a, z) => XMCalLst.GamUN(a[0], a[1], z));
            F("Ri", 1, (a, z) => XMCalLst.RiN(a[0], z));
            F("Li", 1, (a, z) => XMCalLst.LiN(a[0], z));
            F("Ei", 1, (a, z) => XMCalLst.EiN(a[0], z));
            F("EiA", 1, (a, z) => XMCalLst.EiAN(a[0], z));
            F("E1", 1, (a, z) => XMCalLst.E1N(a[0], z));
            F("Dilog", 1, (a, z) => XMCalLst.DilogN(a[0], z));
            F("Polylog", 2, (a, z) => XMCalLst.PolylogN(a[0], a[1], z));
            F("Lerch", 3, (a, z) => XMCalLst.Lerch(a[0], a[1], a[2], false, z));
            F("LerchT", 3, (a, z) => XMCalLst.Lerch(a[0], a[1], a[2], true, z));
            F("Lerch1", 3, (a, z) => XMCalLst.Lerch1(a[0], a[1], a[2], false, z));
            F("LerchT1", 3, (a, z) => XMCalLst.Lerch1(a[0], a[1], a[2], true, z));
            F("Lerch2", 3, (a, z) => XMCalLst.Lerch2(a[0], a[1], a[2], false, z));
            F("LerchT2", 3, (a, z) => XMCalLst.Lerch2(a[0], a[1], a[2], true, z));
            F("Euler", 1, XP(XPCalLst.EulerN));
            F("EulerL", 1, XP(XPCalLst.EulerL));
            F("BernN", 1, XP(XPCalLst.BernN));
            F("BernD", 1, XP(XPCalLst.BernD));
            F("BernNL", 1, XP(XPCalLst.BernNL));
            F("BernDL", 1, XP(XPCalLst.BernDL));
            // Number theory and combinatorics
            F("Fac", 1, (a, z) => XMCalLst.FacN(a[0], z, false, 0));
            F("FacS", 1, (a, z) => XMCalLst.FacSN(a[0], z, false, 0));
            F("FacMB", 1, (a, z) => XMCalLst.FacN(a[0], z, true, 0));
            F("FacMBS", 1, (a, z) => XMCalLst.FacSN(a[0], z, true, 0));
            F("Fac2", 2, (a, z) => XMCalLst.Fac2N(a[0], a[1], z, false));
            F("FacM2", 2, (a, z) => XMCalLst.Fac2N(a[0], a[1], z, true));
            F("Fib", 1, (a, z) => XMCalLst.FibN(a[0], z));
            F("AFib", 1, (a, z) => XMCalLst.AFibN(a[0], z));
            F("Bino", 2, (a, z) =>
            {
                if (a[0].Rs != 0 || a[1].Rs != 0)
                    MultiMD.ErrNotScalar();
                else
                    XPCalLst.BinoN(a[0], a[1], z);
            });
            F("BinoG", 2, (a, z) => XMCalLst.BinoGN(a[0], a[1], z));
            F("BinoS", 2, (a, z) => { Calc.SetToN(a[0], z); XMCalLst.BinoS(argI[1], z); });
            F("GCD", 2, (a, z) => XMCalLst.GCDN(a[0], a[1], z));
            F("LCM", 2, (a, z) => XMCalLst.LCMN(a[0], a[1], z));
            F("Primorial", 1, R(XMCalLst.Primorial));
            F("RepUnitT", 2, (a, z) => XMCalLst.RepUnitTN(a[0], a[1], z));
            F("ContFracV", 1, (a, z) => XMCalLst.ContFracVN(a[0], z));
            F("RRInt", 2, (a, z) => { Calc.SetToN(a[1], z); XMCalLst.RRIntN(argI[0], z); });
            // Rounding
            F("Int", 1, (a, z) => XMCalLst.IntN(a[0], z));
            F("Frac", 1, (a, z) => XMCalLst.FracN(a[0], z));
            F("Floor", 1, (a, z) => XMCalLst.FloorN(a[0], z));
            F("Ceiling", 1, (a, z) => XMCalLst.CeilingN(a[0], z));
            F("Round", 1, (a, z) => XMCalLst.RoundN(a[0], z));
            F("Lop", 1, (a, z) => XMCalLst.LopN(a[0], z));
            // Matrix construction and editing; indices count from XMCalLst.uFirst
            F("Mat", 2, (a, z) => XMCalLst.MatrixN(a[0], a[1], z));
            F("Set", 4, (a, z) => XMCalLst.SetElement(a[0], a[1], a[2], a[3], z));
            F("SetAll", 2, (a, z) => XMCalLst.SetAll(a[0], a[1], z));
            F("GetElement", 3, (a, z) => XMCalLst.GetElement(a[0], a[1], a[2], z));
            F("Size", 1, R(XMCalLst.RSizeN));
            F("Diagonal", 1, (a, z) => XMCalLst.DiagonalN(a[0], z));
            F("Hilbert", 1, (a, z) => XMCalLst.HilbertN(a[0], z));
            F("Pascal", 1, (a, z) => XMCalLst.PascalN(a[0], z));
            F("Vandermonde", 1, (a, z) => XMCalLst.VanderN(a[0], z));
            F("Del", 2, (a, z) => XMCalLst.DelN(a[0], a[1], z));
            F("DelR", 2, (a, z) => XMCalLst.DelRN(a[0], a[1], z));
            F("Extract", 2, (a, z) => XMCalLst.ExtractN(a[0], a[1], z));
            F("ExtractR", 2, (a, z) => XMCalLst.ExtractRN(a[0], a[1], z));
            F("Insert", 3, (a, z) => XMCalLst.InsertN(a[0], a[1], a[2], z));
            F("InsertR", 3, (a, z) => XMCalLst.InsertRN(a[0], a[1], a[2], z));
            F("Concat", 2, (a, z) => XMCalLst.ConcatN(a[0], a[1], z));
            F("ConcatR", 2, (a, z) => XMCalLst.ConcatRN(a[0], a[1], z));
            F("Transpose", 1, R(XMCalLst.TransposeN));
            F("SortC", 1, R(z => XMCalLst.SortC(Common.nList[z])));
            F("SortR", 1, R(z => XMCalLst.SortR(Common.nList[z])));
            F("SortCS", 3, (a, z) => { Calc.SetToN(a[0], z); XMCalLst.SortCS(Common.nList[z], a[1], a[2]); });
            F("SortRS", 3, (a, z) => { Calc.SetToN(a[0], z); XMCalLst.SortRS(Common.nList[z], a[1], a[2]); });
            // Linear algebra
            F("Inv", 1, (a, z) => XMCalLst.InvN(a[0], z));
            F("Trace", 1, (a, z) => XMCalLst.TraceN(a[0], z));
            F("Determinant", 1, (a, z) => XMCalLst.DeterminantN(a[0], z));
            F("Adjoint", 1, R(XMCalLst.AdjointN));
            F("Solve", 2, (a, z) => XMCalLst.SolveN(a[0], a[1], z));
            F("SolveH", 1, (a, z) => XMCalLst.SolveHN(a[0], z));
            F("Image", 1, (a, z) => XMCalLst.ImageN(a[0], z));
            F("Rank", 1, (a, z) => XMCalLst.RankN(a[0], z));
            F("RREF", 1, (a, z) => XMCalLst.RREFN(a[0], z));
            F("RREFa", 2, (a, z) => XMCalLst.RREFaN(a[0], a[1], z));
            F("Decomp", 1, (a, z) => XMCalLst.DecompN(a[0], z));
            F("SVD", 1, (a, z) => XMCalLst.SVDN(a[0], z));
            F("CharPoly", 1, (a, z) => XMCalLst.CharPolyN(a[0], z));
            F("Balance", 1, R(XMCalLst.BalanceN));
            F("Hess", 1, R(XMCalLst.HessN));
            // Polynomials: columns of coefficients, highest power first
            F("PolAdd", 2, (a, z) => XMCalLst.PolAddN(a[0], a[1], z));
            F("PolMul", 2, (a, z) => XMCalLst.PolMulN(a[0], a[1], z));
            F("PolDiv", 2, (a, z) => XMCalLst.PolDivN(a[0], a[1], true, z));
            F("PolMod", 2, (a, z) => XMCalLst.PolDivN(a[0], a[1], false, z));
            F("PolEval", 2, (a, z) => XMCalLst.PolEvalN(a[0], a[1], z));
            F("PolMonic", 1, (a, z) => XMCalLst.PolMonicN(a[0], z));
            F("PolNorm", 1, (a, z) => XMCalLst.PolNormN(a[0], z));
            F("PolDisc", 1, (a, z) => XMCalLst.PolDiscN(a[0], z));
            F("PolRecip", 1, (a, z) => XMCalLst.PolRecipN(a[0], z));
            F("PolSturm", 1, (a, z) => XMCalLst.PolSturmN(a[0], z));
            F("PolSturmI", 3, (a, z) => XMCalLst.PolSturmIN(a[0], a[1], a[2], z));
            F("Deriv", 1, (a, z) => XMCalLst.DerivN(a[0], z));
            F("Integ", 1, (a, z) => XMCalLst.IntegN(a[0], z));
            F("CompM", 1, (a, z) => XMCalLst.CompMN(a[0], z));
            F("Legen", 1, (a, z) => XMCalLst.LegenN(a[0], z));
            F("Cheby", 1, (a, z) => XMCalLst.ChebyN(a[0], z));
            F("QuadRoot", 3, (a, z) => XMCalLst.QuadRoot(a[0], a[1], a[2], z));
            // Quaternions and rotations
            F("MulQ", 2, (a, z) => XMCalLst.MulQN(a[0], a[1], z));
            F("QToM", 1, (a, z) => XMCalLst.QToMN(a[0], z));
            F("MToQ", 1, (a, z) => XMCalLst.MToQN(a[0], z));
            F("MToR", 1, (a, z) => XMCalLst.MToRN(a[0], z));
            F("RToM", 1, (a, z) => XMCalLst.RToMN(a[0], z));
            F("QToR", 1, (a, z) => XMCalLst.QToRN(a[0], z));
            F("RToQ", 1, (a, z) => XMCalLst.RToQN(a[0], z));
            F("PrinQ", 1, (a, z) => XMCalLst.PrinQN(a[0], z));
            F("RotateQ", 2, (a, z) => XMCalLst.RotateQN(a[0], a[1], z));
            F("RotateM", 2, (a, z) => XMCalLst.RotateMN(a[0], a[1], z));
            F("EqQ", 1, (a, z) => XMCalLst.EqQN(a[0], z));
            F("InvQ", 1, (a, z) => XMCalLst.InvQN(a[0], z));
            F("NormQ", 1, (a, z) => XMCalLst.NormQN(a[0], z));
            F("NormR", 1, (a, z) => XMCalLst.NormRN(a[0], z));
            F("NormV", 1, (a, z) => XMCalLst.NormVN(a[0], z));
            F("RPYM", 3, (a, z) => XMCalLst.RPYMN(a[0], a[1], a[2], z));
            // Statistics
            F("NormM", 3, (a, z) => XMCalLst.NormM(a[0], a[1], a[2], z));
            F("NormS", 1, R(XMCalLst.NormS));
            // Constants; Ran leaves its value in the top slot
            F("Pi", 0, (a, z) => XPCalLst.SetToPiN(z));
            F("Ln10", 0, (a, z) => XPCalLst.SetToLn10N(z));
            F("Ran", 0, (a, z) => { XPCalLst.Ran(); Calc.SetToII(Common.iTop, z); });
            F("PiAa", 0, PiBy((x, s) => MultiPi.PiAa(x)));
            F("PiAb", 0, PiBy((x, s) => MultiPi.PiAb(x)));
            F("PiGL", 1, PiBy(MultiPi.PiGL));
            F("PiAGM", 1, PiBy(MultiPi.PiAGM));
            F("PiCh", 0, PiBy((x, s) => MultiPi.PiCh(x)));
            // Settings
            F("ModFMB", 1, R(XMCalLst.RModFMBN));
            F("CalSFTn", 1, R(XMCalLst.CalSFTn));
        }
    }
}

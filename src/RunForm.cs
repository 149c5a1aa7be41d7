using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyNamespace
{
	/// <summary>
	/// The main window: the input box the user types in and the output box every result goes to.
	/// </summary>
	public class RunForm : System.Windows.Forms.Form
	{
		private RichTextBox textIn;
		private RichTextBox textOut;
		private Button buttonRun;
		private Button buttonStop;
		private Button buttonStatus;
		private Button buttonConfig;
		// The code file named on the command line, run once when the window is first shown.
		private static string codeFile;

		public RunForm()
		{
			textIn = new RichTextBox();
			textOut = new RichTextBox();
			buttonRun = new Button();
			buttonStop = new Button();
			buttonStatus = new Button();
			buttonConfig = new Button();
			Panel panel = new Panel();

			textIn.Dock = DockStyle.Top;
			textIn.Height = 80;
			textIn.AcceptsTab = true;
			textIn.KeyDown += new KeyEventHandler(textIn_KeyDown);
			textOut.Dock = DockStyle.Fill;
			textOut.ReadOnly = true;
			textOut.Font = new Font(FontFamily.GenericMonospace, 9);
			panel.Dock = DockStyle.Top;
			panel.Height = 30;

			SetButton(panel, buttonRun, "Run", 0, new EventHandler(buttonRun_Click));
			SetButton(panel, buttonStop, "Stop", 1, new EventHandler(buttonStop_Click));
			SetButton(panel, buttonStatus, "Status", 2, new EventHandler(buttonStatus_Click));
			SetButton(panel, buttonConfig, "Config", 3, new EventHandler(buttonConfig_Click));

			// Added in reverse order of docking: the output fills what the input and buttons leave.
			Controls.Add(textOut);
			Controls.Add(panel);
			Controls.Add(textIn);
			ClientSize = new Size(800, 600);
			Text = Global.title;
			Load += new EventHandler(RunForm_Load);
			Shown += new EventHandler(RunForm_Shown);
			FormClosed += new FormClosedEventHandler(RunForm_FormClosed);

			Global.runTextIn = textIn;
			Global.runTextOut = textOut;
			Global.objRunForm = this;
		}

		private static void SetButton(Panel panel, Button b, string text, int i, EventHandler click)
		{
			b.Text = text;
			b.SetBounds(4 + 84 * i, 3, 80, 24);
			b.Click += click;
			panel.Controls.Add(b);
		}

		/// <summary>
		/// Creates the program's classes in the order their constructors need, and the main
		/// window; Main and the tests both start here.
		/// </summary>
		public static void StartUp()
		{
			new Global();
			new RunForm();
			new MultiID();
			new Common();
			new Calc();
			new MultiFD();
			new MultiMD();
			new MultiPi();
			new XPCalLst();
			new XMCalLst();
			XPCalLst.CheckNMax();
		}

		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			StartUp();
			if (args.Length > 0)
				codeFile = args[0];
			Application.Run(Global.objRunForm);
		}

		/// <summary>
		/// Brings the main window and its input box to the front.
		/// </summary>
		public static void FocusBothUs()
		{
			if (!Global.runFormUp)
				return;
			Global.objRunForm.Activate();
			Global.runTextIn.Focus();
		}

		private void RunForm_Load(object sender, EventArgs e)
		{
			Global.runFormUp = true;
		}

		private void RunForm_Shown(object sender, EventArgs e)
		{
			// A code file named on the command line runs once.
			if (Global.parmsDone)
				return;
			Global.parmsDone = true;
			if (codeFile != null)
				Calc.RunFile(codeFile);
		}

		private void RunForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			Global.runFormUp = false;
			MultiID.muAbort = true;
		}

		/// <summary>
		/// Enter runs the input; Shift+Enter starts a new line in it.
		/// </summary>
		private void textIn_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && !e.Shift)
			{
				e.SuppressKeyPress = true;
				RunInput();
			}
		}

		private void buttonRun_Click(object sender, EventArgs e)
		{
			RunInput();
		}

		private void RunInput()
		{
			// A run already going handles its own input through MultiID.MuInterrupt.
			if (Common.running)
				return;
			Calc.Run(textIn.Text);
			textIn.Clear();
			textIn.Focus();
		}

		/// <summary>
		/// Asks a long run to stop at its next MultiID.MuInterrupt.
		/// </summary>
		private void buttonStop_Click(object sender, EventArgs e)
		{
			if (Common.running)
				MultiID.muAbort = true;
		}

		/// <summary>
		/// Asks a long run for its progress at all three levels.
		/// </summary>
		private void buttonStatus_Click(object sender, EventArgs e)
		{
			MultiID.statReq = true;
			MultiID.statReq2 = true;
			MultiID.statReq3 = true;
		}

		/// <summary>
		/// Opens the settings window; Config refuses a second one itself.
		/// </summary>
		private void buttonConfig_Click(object sender, EventArgs e)
		{
			ConfigForm configForm = new ConfigForm();

			configForm.Config();
			if (!configForm.IsDisposed)
				configForm.Show();
		}
	}
}

/*
 * Shows and edits program-wide settings that live in static fields of other classes (MultiID,
 * MultiFD, Calc, Common), so this form holds almost no state of its own. Config() claims the
 * single-window flag Common.configUp and fills every control. A 500 ms timer then re-reads all
 * shared settings and redraws labels and button states, so changes made elsewhere appear here.
 * Each numeric box enables its "Change It" button only for acceptable text, and a trailing space
 * or Enter applies the value through a worker that clamps or rounds it, stores it, redraws, and
 * writes the stored value back into the box. Common.running serves as a busy flag: save and
 * restore set it, and while it is set the timer disables the buttons that would alter
 * configuration or files.
 */
using System;
using System.Windows.Forms;

namespace MyNamespace
{
  /// <summary>
  /// Summary description for ConfigForm.
  /// </summary>
  public class ConfigForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// Ticks every 500 ms once InitializeComponent enables it. Each tick closes the form after the
    /// run window is gone, or otherwise refreshes every display from shared state.
    /// </summary>
    private System.Windows.Forms.Timer timerConfig;
    private System.Windows.Forms.Label labelMMax;
    private System.Windows.Forms.Label labelMaxDis;
    private System.Windows.Forms.Label labelMuDpG;
    private System.Windows.Forms.Label labelBaseI;
    private System.Windows.Forms.Label labelBaseO;
    private System.Windows.Forms.Label labelDiagOn;
    private System.Windows.Forms.Label labelAutoD;
    private System.Windows.Forms.Label labelSaveTop;
    private System.Windows.Forms.Label labelQuiet;
    private System.Windows.Forms.Label labelLog;
    private System.Windows.Forms.Label labelHomeDir;
    private System.Windows.Forms.Label labelFilePath;
    private System.Windows.Forms.Label labelXMCIn;
    private System.Windows.Forms.Label labelXMLOut;
    private System.Windows.Forms.Label labelXMNIn;
    private System.Windows.Forms.Label labelXMNOut;
    private System.Windows.Forms.Label labelFMB;
    private System.Windows.Forms.Label labelLogName;
    /// <summary>
    /// Read-only box filled by DisplayFMB from the list entry named "FMB".
    /// </summary>
    private System.Windows.Forms.RichTextBox richTextBoxFMB;
    private System.Windows.Forms.TextBox textBoxMaxDis;
    private System.Windows.Forms.TextBox textBoxMuDpG;
    private System.Windows.Forms.TextBox textBoxBaseI;
    private System.Windows.Forms.TextBox textBoxBaseO;
    private System.Windows.Forms.Button buttonMMax;
    private System.Windows.Forms.Button buttonMaxDis;
    private System.Windows.Forms.Button buttonMuDpG;
    private System.Windows.Forms.Button buttonBaseI;
    private System.Windows.Forms.Button buttonBaseO;
    private System.Windows.Forms.Button buttonXMCIn;
    private System.Windows.Forms.Button buttonXMLOut;
    private System.Windows.Forms.Button buttonXMNIn;
    private System.Windows.Forms.Button buttonXMNOut;
    private System.Windows.Forms.Button buttonSaveConfig;
    private System.Windows.Forms.Button buttonRestoreConfig;
    private System.Windows.Forms.Button buttonChangeDir;
    private System.Windows.Forms.Button buttonExit;
    private System.Windows.Forms.TextBox textBoxXMCIn;
    private System.Windows.Forms.TextBox textBoxXMLOut;
    private System.Windows.Forms.TextBox textBoxXMNIn;
    private System.Windows.Forms.TextBox textBoxXMNOut;
    private System.Windows.Forms.Button buttonDiagOn;
    private System.Windows.Forms.Button buttonAutoD;
    private System.Windows.Forms.Button buttonSaveTop;
    private System.Windows.Forms.Button buttonQuiet;
    private System.Windows.Forms.Button buttonLog;
    private System.Windows.Forms.TextBox textBoxMMax;
    /// <summary>
    /// Holds short names of files in the current directory that match the filter in
    /// Common.selectFilter. Selecting one sets Common.selectFile, which the file-name buttons can
    /// copy into their boxes.
    /// </summary>
    private System.Windows.Forms.ListBox listBoxFile;
    private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogConfig;
    private System.Windows.Forms.OpenFileDialog openFileDialogConfig;
    private System.Windows.Forms.Label labelSelectedFile;
    private System.Windows.Forms.Label labelFMC;
    private System.Windows.Forms.TextBox textBoxFMC;
    private System.Windows.Forms.Button buttonFMC;
    private System.Windows.Forms.TextBox textBoxFTn;
    private System.Windows.Forms.Label labelFTn;
    private System.Windows.Forms.Button buttonFTn;
    private System.Windows.Forms.Label labelScieN;
    private System.Windows.Forms.Label labelFRound;
    private System.Windows.Forms.Label labelDegMode;
    private System.Windows.Forms.Button buttonScieN;
    private System.Windows.Forms.Button buttonFRound;
    private System.Windows.Forms.Button buttonDegMode;
    private System.Windows.Forms.Button buttonAllowFHT;
    private System.Windows.Forms.Label labelAllowFHT;
    private System.Windows.Forms.Button buttonForceFHT;
    private System.Windows.Forms.Label labelForceFHT;
    private System.Windows.Forms.Label labelPri;
    private System.Windows.Forms.TextBox textBoxPri;
    private System.Windows.Forms.Button buttonPri;
    private System.Windows.Forms.Button buttonSelectFile;
    /// <summary>
    /// Container that owns the timer, so disposing it in Dispose also stops the ticks.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Builds the controls only. Config() must be called afterwards to claim the window flag and
    /// load the current settings.
    /// </summary>
    public ConfigForm()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Owned components are released only on an explicit Dispose, not during finalization.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigForm));
      this.buttonAllowFHT = new System.Windows.Forms.Button();
      this.buttonAutoD = new System.Windows.Forms.Button();
      this.buttonBaseI = new System.Windows.Forms.Button();
      this.buttonBaseO = new System.Windows.Forms.Button();
      this.buttonChangeDir = new System.Windows.Forms.Button();
      this.buttonDegMode = new System.Windows.Forms.Button();
      this.buttonDiagOn = new System.Windows.Forms.Button();
      this.buttonExit = new System.Windows.Forms.Button();
      this.buttonFMC = new System.Windows.Forms.Button();
      this.buttonForceFHT = new System.Windows.Forms.Button();
      this.buttonFRound = new System.Windows.Forms.Button();
      this.buttonFTn = new System.Windows.Forms.Button();
      this.buttonLog = new System.Windows.Forms.Button();
      this.buttonMaxDis = new System.Windows.Forms.Button();
      this.buttonMMax = new System.Windows.Forms.Button();
      this.buttonMuDpG = new System.Windows.Forms.Button();
      this.buttonPri = new System.Windows.Forms.Button();
      this.buttonQuiet = new System.Windows.Forms.Button();
      this.buttonRestoreConfig = new System.Windows.Forms.Button();
      this.buttonSaveConfig = new System.Windows.Forms.Button();
      this.buttonSaveTop = new System.Windows.Forms.Button();
      this.buttonScieN = new System.Windows.Forms.Button();
      this.buttonSelectFile = new System.Windows.Forms.Button();
      this.buttonXMCIn = new System.Windows.Forms.Button();
      this.buttonXMLOut = new System.Windows.Forms.Button();
      this.buttonXMNIn = new System.Windows.Forms.Button();
      this.buttonXMNOut = new System.Windows.Forms.Button();
      this.folderBrowserDialogConfig = new System.Windows.Forms.FolderBrowserDialog();
      this.labelAllowFHT = new System.Windows.Forms.Label();
      this.labelAutoD = new System.Windows.Forms.Label();
      this.labelBaseI = new System.Windows.Forms.Label();
      this.labelBaseO = new System.Windows.Forms.Label();
      this.labelDegMode = new System.Windows.Forms.Label();
      this.labelDiagOn = new System.Windows.Forms.Label();
      this.labelFilePath = new System.Windows.Forms.Label();
      this.labelFMB = new System.Windows.Forms.Label();
      this.labelFMC = new System.Windows.Forms.Label();
      this.labelForceFHT = new System.Windows.Forms.Label();
      this.labelFRound = new System.Windows.Forms.Label();
      this.labelFTn = new System.Windows.Forms.Label();
      this.labelHomeDir = new System.Windows.Forms.Label();
      this.labelLog = new System.Windows.Forms.Label();
      this.labelLogName = new System.Windows.Forms.Label();
      this.labelMaxDis = new System.Windows.Forms.Label();
      this.labelMMax = new System.Windows.Forms.Label();
      this.labelMuDpG = new System.Windows.Forms.Label();
      this.labelPri = new System.Windows.Forms.Label();
      this.labelQuiet = new System.Windows.Forms.Label();
      this.labelSaveTop = new System.Windows.Forms.Label();
      this.labelScieN = new System.Windows.Forms.Label();
      this.labelSelectedFile = new System.Windows.Forms.Label();
      this.labelXMCIn = new System.Windows.Forms.Label();
      this.labelXMLOut = new System.Windows.Forms.Label();
      this.labelXMNIn = new System.Windows.Forms.Label();
      this.labelXMNOut = new System.Windows.Forms.Label();
      this.listBoxFile = new System.Windows.Forms.ListBox();
      this.openFileDialogConfig = new System.Windows.Forms.OpenFileDialog();
      this.richTextBoxFMB = new System.Windows.Forms.RichTextBox();
      this.textBoxBaseI = new System.Windows.Forms.TextBox();
      this.textBoxBaseO = new System.Windows.Forms.TextBox();
      this.textBoxFMC = new System.Windows.Forms.TextBox();
      this.textBoxFTn = new System.Windows.Forms.TextBox();
      this.textBoxMaxDis = new System.Windows.Forms.TextBox();
      this.textBoxMMax = new System.Windows.Forms.TextBox();
      this.textBoxMuDpG = new System.Windows.Forms.TextBox();
      this.textBoxPri = new System.Windows.Forms.TextBox();
      this.textBoxXMCIn = new System.Windows.Forms.TextBox();
      this.textBoxXMLOut = new System.Windows.Forms.TextBox();
      this.textBoxXMNIn = new System.Windows.Forms.TextBox();
      this.textBoxXMNOut = new System.Windows.Forms.TextBox();
      this.timerConfig = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // buttonAllowFHT
      // 
      this.buttonAllowFHT.Location = new System.Drawing.Point(432, 208);
      this.buttonAllowFHT.Name = "buttonAllowFHT";
      this.buttonAllowFHT.Size = new System.Drawing.Size(48, 21);
      this.buttonAllowFHT.TabIndex = 119;
      this.buttonAllowFHT.Text = "Off";
      this.buttonAllowFHT.Click += new System.EventHandler(this.buttonAllowFHT_Click);
      // 
      // buttonAutoD
      // 
      this.buttonAutoD.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonAutoD.Location = new System.Drawing.Point(240, 232);
      this.buttonAutoD.Name = "buttonAutoD";
      this.buttonAutoD.Size = new System.Drawing.Size(88, 21);
      this.buttonAutoD.TabIndex = 115;
      this.buttonAutoD.Text = "Is Off";
      this.buttonAutoD.Click += new System.EventHandler(this.buttonAutoD_Click);
      // 
      // buttonBaseI
      // 
      this.buttonBaseI.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonBaseI.Location = new System.Drawing.Point(428, 126);
      this.buttonBaseI.Name = "buttonBaseI";
      this.buttonBaseI.Size = new System.Drawing.Size(88, 21);
      this.buttonBaseI.TabIndex = 111;
      this.buttonBaseI.Text = "Change It";
      this.buttonBaseI.Click += new System.EventHandler(this.buttonBaseI_Click);
      // 
      // buttonBaseO
      // 
      this.buttonBaseO.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonBaseO.Location = new System.Drawing.Point(428, 150);
      this.buttonBaseO.Name = "buttonBaseO";
      this.buttonBaseO.Size = new System.Drawing.Size(88, 21);
      this.buttonBaseO.TabIndex = 112;
      this.buttonBaseO.Text = "Change It";
      this.buttonBaseO.Click += new System.EventHandler(this.buttonBaseO_Click);
      // 
      // buttonChangeDir
      // 
      this.buttonChangeDir.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonChangeDir.Location = new System.Drawing.Point(522, 104);
      this.buttonChangeDir.Name = "buttonChangeDir";
      this.buttonChangeDir.Size = new System.Drawing.Size(72, 48);
      this.buttonChangeDir.TabIndex = 136;
      this.buttonChangeDir.Text = "Change File Path";
      this.buttonChangeDir.Click += new System.EventHandler(this.buttonChangeDir_Click);
      // 
      // buttonDegMode
      // 
      this.buttonDegMode.Location = new System.Drawing.Point(560, 232);
      this.buttonDegMode.Name = "buttonDegMode";
      this.buttonDegMode.Size = new System.Drawing.Size(88, 21);
      this.buttonDegMode.TabIndex = 121;
      this.buttonDegMode.Text = "Is Off";
      this.buttonDegMode.Click += new System.EventHandler(this.buttonDegMode_Click);
      // 
      // buttonDiagOn
      // 
      this.buttonDiagOn.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonDiagOn.Location = new System.Drawing.Point(240, 208);
      this.buttonDiagOn.Name = "buttonDiagOn";
      this.buttonDiagOn.Size = new System.Drawing.Size(88, 21);
      this.buttonDiagOn.TabIndex = 114;
      this.buttonDiagOn.Text = "Is Off";
      this.buttonDiagOn.Click += new System.EventHandler(this.buttonDiagOn_Click);
      // 
      // buttonExit
      // 
      this.buttonExit.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonExit.Location = new System.Drawing.Point(600, 64);
      this.buttonExit.Name = "buttonExit";
      this.buttonExit.Size = new System.Drawing.Size(72, 24);
      this.buttonExit.TabIndex = 138;
      this.buttonExit.Text = "Exit";
      this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
      // 
      // buttonFMC
      // 
      this.buttonFMC.Location = new System.Drawing.Point(428, 30);
      this.buttonFMC.Name = "buttonFMC";
      this.buttonFMC.Size = new System.Drawing.Size(88, 21);
      this.buttonFMC.TabIndex = 107;
      this.buttonFMC.Text = "Change It";
      this.buttonFMC.Click += new System.EventHandler(this.buttonFMC_Click);
      // 
      // buttonForceFHT
      // 
      this.buttonForceFHT.Location = new System.Drawing.Point(600, 208);
      this.buttonForceFHT.Name = "buttonForceFHT";
      this.buttonForceFHT.Size = new System.Drawing.Size(48, 21);
      this.buttonForceFHT.TabIndex = 120;
      this.buttonForceFHT.Text = "Off";
      this.buttonForceFHT.Click += new System.EventHandler(this.buttonForceFHT_Click);
      // 
      // buttonFRound
      // 
      this.buttonFRound.Location = new System.Drawing.Point(560, 256);
      this.buttonFRound.Name = "buttonFRound";
      this.buttonFRound.Size = new System.Drawing.Size(88, 21);
      this.buttonFRound.TabIndex = 122;
      this.buttonFRound.Text = "Is Off";
      this.buttonFRound.Click += new System.EventHandler(this.buttonFRound_Click);
      // 
      // buttonFTn
      // 
      this.buttonFTn.Location = new System.Drawing.Point(428, 77);
      this.buttonFTn.Name = "buttonFTn";
      this.buttonFTn.Size = new System.Drawing.Size(88, 22);
      this.buttonFTn.TabIndex = 109;
      this.buttonFTn.Text = "Change It";
      this.buttonFTn.Click += new System.EventHandler(this.buttonFTn_Click);
      // 
      // buttonLog
      // 
      this.buttonLog.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonLog.Location = new System.Drawing.Point(240, 304);
      this.buttonLog.Name = "buttonLog";
      this.buttonLog.Size = new System.Drawing.Size(88, 21);
      this.buttonLog.TabIndex = 118;
      this.buttonLog.Text = "Is Off";
      this.buttonLog.Click += new System.EventHandler(this.buttonLog_Click);
      // 
      // buttonMaxDis
      // 
      this.buttonMaxDis.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonMaxDis.Location = new System.Drawing.Point(428, 54);
      this.buttonMaxDis.Name = "buttonMaxDis";
      this.buttonMaxDis.Size = new System.Drawing.Size(88, 21);
      this.buttonMaxDis.TabIndex = 108;
      this.buttonMaxDis.Text = "Change It";
      this.buttonMaxDis.Click += new System.EventHandler(this.buttonMaxDis_Click);
      // 
      // buttonMMax
      // 
      this.buttonMMax.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonMMax.Location = new System.Drawing.Point(428, 6);
      this.buttonMMax.Name = "buttonMMax";
      this.buttonMMax.Size = new System.Drawing.Size(88, 21);
      this.buttonMMax.TabIndex = 106;
      this.buttonMMax.Text = "Change It";
      this.buttonMMax.Click += new System.EventHandler(this.buttonMMax_Click);
      // 
      // buttonMuDpG
      // 
      this.buttonMuDpG.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonMuDpG.Location = new System.Drawing.Point(428, 102);
      this.buttonMuDpG.Name = "buttonMuDpG";
      this.buttonMuDpG.Size = new System.Drawing.Size(88, 21);
      this.buttonMuDpG.TabIndex = 110;
      this.buttonMuDpG.Text = "Change It";
      this.buttonMuDpG.Click += new System.EventHandler(this.buttonMuDpG_Click);
      // 
      // buttonPri
      // 
      this.buttonPri.Location = new System.Drawing.Point(428, 174);
      this.buttonPri.Name = "buttonPri";
      this.buttonPri.Size = new System.Drawing.Size(88, 21);
      this.buttonPri.TabIndex = 113;
      this.buttonPri.Text = "Change It";
      this.buttonPri.Click += new System.EventHandler(this.buttonPri_Click);
      // 
      // buttonQuiet
      // 
      this.buttonQuiet.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonQuiet.Location = new System.Drawing.Point(240, 280);
      this.buttonQuiet.Name = "buttonQuiet";
      this.buttonQuiet.Size = new System.Drawing.Size(88, 21);
      this.buttonQuiet.TabIndex = 117;
      this.buttonQuiet.Text = "Is Off";
      this.buttonQuiet.Click += new System.EventHandler(this.buttonQuiet_Click);
      // 
      // buttonRestoreConfig
      // 
      this.buttonRestoreConfig.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonRestoreConfig.Location = new System.Drawing.Point(522, 56);
      this.buttonRestoreConfig.Name = "buttonRestoreConfig";
      this.buttonRestoreConfig.Size = new System.Drawing.Size(72, 40);
      this.buttonRestoreConfig.TabIndex = 135;
      this.buttonRestoreConfig.Text = "Restore Config";
      this.buttonRestoreConfig.Click += new System.EventHandler(this.buttonRestoreConfig_Click);
      // 
      // buttonSaveConfig
      // 
      this.buttonSaveConfig.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonSaveConfig.Location = new System.Drawing.Point(522, 10);
      this.buttonSaveConfig.Name = "buttonSaveConfig";
      this.buttonSaveConfig.Size = new System.Drawing.Size(72, 40);
      this.buttonSaveConfig.TabIndex = 134;
      this.buttonSaveConfig.Text = "Save Config";
      this.buttonSaveConfig.Click += new System.EventHandler(this.buttonSaveConfig_Click);
      // 
      // buttonSaveTop
      // 
      this.buttonSaveTop.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonSaveTop.Location = new System.Drawing.Point(240, 256);
      this.buttonSaveTop.Name = "buttonSaveTop";
      this.buttonSaveTop.Size = new System.Drawing.Size(88, 21);
      this.buttonSaveTop.TabIndex = 116;
      this.buttonSaveTop.Text = "Is Off";
      this.buttonSaveTop.Click += new System.EventHandler(this.buttonSaveTop_Click);
      // 
      // buttonScieN
      // 
      this.buttonScieN.Location = new System.Drawing.Point(560, 280);
      this.buttonScieN.Name = "buttonScieN";
      this.buttonScieN.Size = new System.Drawing.Size(88, 21);
      this.buttonScieN.TabIndex = 123;
      this.buttonScieN.Text = "Is Off";
      this.buttonScieN.Click += new System.EventHandler(this.buttonScieN_Click);
      // 
      // buttonSelectFile
      // 
      this.buttonSelectFile.Location = new System.Drawing.Point(600, 103);
      this.buttonSelectFile.Name = "buttonSelectFile";
      this.buttonSelectFile.Size = new System.Drawing.Size(72, 48);
      this.buttonSelectFile.TabIndex = 137;
      this.buttonSelectFile.Text = "Select a File";
      this.buttonSelectFile.Click += new System.EventHandler(this.buttonSelectFile_Click);
      // 
      // buttonXMCIn
      // 
      this.buttonXMCIn.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonXMCIn.Location = new System.Drawing.Point(120, 424);
      this.buttonXMCIn.Name = "buttonXMCIn";
      this.buttonXMCIn.Size = new System.Drawing.Size(112, 21);
      this.buttonXMCIn.TabIndex = 124;
      this.buttonXMCIn.Text = "Change It";
      this.buttonXMCIn.Click += new System.EventHandler(this.buttonXMCIn_Click);
      // 
      // buttonXMLOut
      // 
      this.buttonXMLOut.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonXMLOut.Location = new System.Drawing.Point(128, 464);
      this.buttonXMLOut.Name = "buttonXMLOut";
      this.buttonXMLOut.Size = new System.Drawing.Size(104, 21);
      this.buttonXMLOut.TabIndex = 125;
      this.buttonXMLOut.Text = "Change It";
      this.buttonXMLOut.Click += new System.EventHandler(this.buttonXMLOut_Click);
      // 
      // buttonXMNIn
      // 
      this.buttonXMNIn.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonXMNIn.Location = new System.Drawing.Point(128, 504);
      this.buttonXMNIn.Name = "buttonXMNIn";
      this.buttonXMNIn.Size = new System.Drawing.Size(104, 21);
      this.buttonXMNIn.TabIndex = 126;
      this.buttonXMNIn.Text = "Change It";
      this.buttonXMNIn.Click += new System.EventHandler(this.buttonXMNIn_Click);
      // 
      // buttonXMNOut
      // 
      this.buttonXMNOut.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonXMNOut.Location = new System.Drawing.Point(128, 544);
      this.buttonXMNOut.Name = "buttonXMNOut";
      this.buttonXMNOut.Size = new System.Drawing.Size(104, 21);
      this.buttonXMNOut.TabIndex = 127;
      this.buttonXMNOut.Text = "Change It";
      this.buttonXMNOut.Click += new System.EventHandler(this.buttonXMNOut_Click);
      // 
      // labelAllowFHT
      // 
      this.labelAllowFHT.Location = new System.Drawing.Point(344, 208);
      this.labelAllowFHT.Name = "labelAllowFHT";
      this.labelAllowFHT.Size = new System.Drawing.Size(88, 23);
      this.labelAllowFHT.TabIndex = 63;
      this.labelAllowFHT.Text = "Allow FHT:";
      // 
      // labelAutoD
      // 
      this.labelAutoD.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelAutoD.Location = new System.Drawing.Point(96, 232);
      this.labelAutoD.Name = "labelAutoD";
      this.labelAutoD.Size = new System.Drawing.Size(144, 16);
      this.labelAutoD.TabIndex = 6;
      this.labelAutoD.Text = "AutoDisplay mode:";
      // 
      // labelBaseI
      // 
      this.labelBaseI.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelBaseI.Location = new System.Drawing.Point(72, 128);
      this.labelBaseI.Name = "labelBaseI";
      this.labelBaseI.Size = new System.Drawing.Size(256, 23);
      this.labelBaseI.TabIndex = 3;
      this.labelBaseI.Text = "Input base = 36 (max digit = z)";
      // 
      // labelBaseO
      // 
      this.labelBaseO.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelBaseO.Location = new System.Drawing.Point(64, 152);
      this.labelBaseO.Name = "labelBaseO";
      this.labelBaseO.Size = new System.Drawing.Size(264, 23);
      this.labelBaseO.TabIndex = 4;
      this.labelBaseO.Text = "Output base = 36 (max digit = z)";
      // 
      // labelDegMode
      // 
      this.labelDegMode.Location = new System.Drawing.Point(456, 232);
      this.labelDegMode.Name = "labelDegMode";
      this.labelDegMode.Size = new System.Drawing.Size(104, 16);
      this.labelDegMode.TabIndex = 57;
      this.labelDegMode.Text = "Degree Mode:";
      // 
      // labelDiagOn
      // 
      this.labelDiagOn.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelDiagOn.Location = new System.Drawing.Point(104, 208);
      this.labelDiagOn.Name = "labelDiagOn";
      this.labelDiagOn.Size = new System.Drawing.Size(136, 23);
      this.labelDiagOn.TabIndex = 5;
      this.labelDiagOn.Text = "Diagnostic mode:";
      // 
      // labelFilePath
      // 
      this.labelFilePath.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelFilePath.Location = new System.Drawing.Point(24, 360);
      this.labelFilePath.Name = "labelFilePath";
      this.labelFilePath.Size = new System.Drawing.Size(632, 16);
      this.labelFilePath.TabIndex = 11;
      this.labelFilePath.Text = "File path: C:\\MMMMMMMMMMMM\\MMMMMMMMMM\\MMMMMMMMMMM\\MMMMMMMMM\\MMMMMM\\MMMMM";
      // 
      // labelFMB
      // 
      this.labelFMB.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelFMB.Location = new System.Drawing.Point(8, 552);
      this.labelFMB.Name = "labelFMB";
      this.labelFMB.Size = new System.Drawing.Size(104, 16);
      this.labelFMB.TabIndex = 16;
      this.labelFMB.Text = "Modulo base:";
      // 
      // labelFMC
      // 
      this.labelFMC.Location = new System.Drawing.Point(24, 32);
      this.labelFMC.Name = "labelFMC";
      this.labelFMC.Size = new System.Drawing.Size(314, 16);
      this.labelFMC.TabIndex = 49;
      this.labelFMC.Text = "Decimal digits in mantissa = XXXXXXXXX";
      // 
      // labelForceFHT
      // 
      this.labelForceFHT.Location = new System.Drawing.Point(512, 208);
      this.labelForceFHT.Name = "labelForceFHT";
      this.labelForceFHT.Size = new System.Drawing.Size(88, 23);
      this.labelForceFHT.TabIndex = 64;
      this.labelForceFHT.Text = "Force FHT:";
      // 
      // labelFRound
      // 
      this.labelFRound.Location = new System.Drawing.Point(440, 256);
      this.labelFRound.Name = "labelFRound";
      this.labelFRound.Size = new System.Drawing.Size(120, 16);
      this.labelFRound.TabIndex = 56;
      this.labelFRound.Text = "Rounding mode:";
      // 
      // labelFTn
      // 
      this.labelFTn.Location = new System.Drawing.Point(0, 80);
      this.labelFTn.Name = "labelFTn";
      this.labelFTn.Size = new System.Drawing.Size(338, 16);
      this.labelFTn.TabIndex = 52;
      this.labelFTn.Text = "Digits to truncate in display = XXXXXXXXX";
      // 
      // labelHomeDir
      // 
      this.labelHomeDir.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelHomeDir.Location = new System.Drawing.Point(32, 336);
      this.labelHomeDir.Name = "labelHomeDir";
      this.labelHomeDir.Size = new System.Drawing.Size(624, 16);
      this.labelHomeDir.TabIndex = 10;
      this.labelHomeDir.Text = "Home Dir: C:\\MMMMMMMMMMMM\\MMMMMMMMMM\\MMMMMMMMMMM\\MMMMMMMMM\\MMMMMM\\MMMMM";
      // 
      // labelLog
      // 
      this.labelLog.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelLog.Location = new System.Drawing.Point(96, 304);
      this.labelLog.Name = "labelLog";
      this.labelLog.Size = new System.Drawing.Size(144, 16);
      this.labelLog.TabIndex = 9;
      this.labelLog.Text = "Log to file mode:";
      // 
      // labelLogName
      // 
      this.labelLogName.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelLogName.Location = new System.Drawing.Point(336, 304);
      this.labelLogName.Name = "labelLogName";
      this.labelLogName.Size = new System.Drawing.Size(320, 16);
      this.labelLogName.TabIndex = 17;
      this.labelLogName.Text = "Log: NoNameXXXXXXXXXX.XPL";
      // 
      // labelMaxDis
      // 
      this.labelMaxDis.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelMaxDis.Location = new System.Drawing.Point(64, 56);
      this.labelMaxDis.Name = "labelMaxDis";
      this.labelMaxDis.Size = new System.Drawing.Size(274, 16);
      this.labelMaxDis.TabIndex = 1;
      this.labelMaxDis.Text = "Max digits in display = XXXXXXXXX";
      // 
      // labelMMax
      // 
      this.labelMMax.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelMMax.Location = new System.Drawing.Point(24, 8);
      this.labelMMax.Name = "labelMMax";
      this.labelMMax.Size = new System.Drawing.Size(314, 16);
      this.labelMMax.TabIndex = 0;
      this.labelMMax.Text = "Max decimal digits allowed = XXXXXXXXX";
      // 
      // labelMuDpG
      // 
      this.labelMuDpG.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelMuDpG.Location = new System.Drawing.Point(16, 104);
      this.labelMuDpG.Name = "labelMuDpG";
      this.labelMuDpG.Size = new System.Drawing.Size(322, 19);
      this.labelMuDpG.TabIndex = 2;
      this.labelMuDpG.Text = "Digits per group in display = XXXXXXXXX";
      // 
      // labelPri
      // 
      this.labelPri.Location = new System.Drawing.Point(72, 176);
      this.labelPri.Name = "labelPri";
      this.labelPri.Size = new System.Drawing.Size(256, 23);
      this.labelPri.TabIndex = 139;
      this.labelPri.Text = "Execution Priority [-2, 2] = -2";
      // 
      // labelQuiet
      // 
      this.labelQuiet.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelQuiet.Location = new System.Drawing.Point(144, 280);
      this.labelQuiet.Name = "labelQuiet";
      this.labelQuiet.Size = new System.Drawing.Size(96, 16);
      this.labelQuiet.TabIndex = 8;
      this.labelQuiet.Text = "Quiet mode:";
      // 
      // labelSaveTop
      // 
      this.labelSaveTop.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelSaveTop.Location = new System.Drawing.Point(88, 256);
      this.labelSaveTop.Name = "labelSaveTop";
      this.labelSaveTop.Size = new System.Drawing.Size(152, 16);
      this.labelSaveTop.TabIndex = 7;
      this.labelSaveTop.Text = "Save LastTop mode:";
      // 
      // labelScieN
      // 
      this.labelScieN.Location = new System.Drawing.Point(392, 280);
      this.labelScieN.Name = "labelScieN";
      this.labelScieN.Size = new System.Drawing.Size(168, 16);
      this.labelScieN.TabIndex = 55;
      this.labelScieN.Text = "Scientific notation:";
      // 
      // labelSelectedFile
      // 
      this.labelSelectedFile.Location = new System.Drawing.Point(120, 384);
      this.labelSelectedFile.Name = "labelSelectedFile";
      this.labelSelectedFile.Size = new System.Drawing.Size(352, 16);
      this.labelSelectedFile.TabIndex = 48;
      this.labelSelectedFile.Text = "Selected file: NoName.XPL";
      // 
      // labelXMCIn
      // 
      this.labelXMCIn.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelXMCIn.Location = new System.Drawing.Point(16, 408);
      this.labelXMCIn.Name = "labelXMCIn";
      this.labelXMCIn.Size = new System.Drawing.Size(456, 16);
      this.labelXMCIn.TabIndex = 12;
      this.labelXMCIn.Text = "Calculator code file XMCIn: <Not set>";
      // 
      // labelXMLOut
      // 
      this.labelXMLOut.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelXMLOut.Location = new System.Drawing.Point(48, 448);
      this.labelXMLOut.Name = "labelXMLOut";
      this.labelXMLOut.Size = new System.Drawing.Size(424, 16);
      this.labelXMLOut.TabIndex = 13;
      this.labelXMLOut.Text = "Output log file XMLOut: <Not set>";
      // 
      // labelXMNIn
      // 
      this.labelXMNIn.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelXMNIn.Location = new System.Drawing.Point(40, 488);
      this.labelXMNIn.Name = "labelXMNIn";
      this.labelXMNIn.Size = new System.Drawing.Size(432, 16);
      this.labelXMNIn.TabIndex = 14;
      this.labelXMNIn.Text = "Input number file XMNIn: <Not set>";
      // 
      // labelXMNOut
      // 
      this.labelXMNOut.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelXMNOut.Location = new System.Drawing.Point(24, 528);
      this.labelXMNOut.Name = "labelXMNOut";
      this.labelXMNOut.Size = new System.Drawing.Size(448, 16);
      this.labelXMNOut.TabIndex = 15;
      this.labelXMNOut.Text = "Output number file XMNOut: <Not set>";
      // 
      // listBoxFile
      // 
      this.listBoxFile.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.listBoxFile.ItemHeight = 16;
      this.listBoxFile.Location = new System.Drawing.Point(480, 384);
      this.listBoxFile.Name = "listBoxFile";
      this.listBoxFile.ScrollAlwaysVisible = true;
      this.listBoxFile.Size = new System.Drawing.Size(200, 212);
      this.listBoxFile.TabIndex = 132;
      this.listBoxFile.SelectedIndexChanged += new System.EventHandler(this.listBoxFile_SelectedIndexChanged);
      // 
      // openFileDialogConfig
      // 
      this.openFileDialogConfig.Title = "<Title ?>";
      // 
      // richTextBoxFMB
      // 
      this.richTextBoxFMB.BackColor = System.Drawing.SystemColors.Window;
      this.richTextBoxFMB.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.richTextBoxFMB.Location = new System.Drawing.Point(16, 568);
      this.richTextBoxFMB.Name = "richTextBoxFMB";
      this.richTextBoxFMB.ReadOnly = true;
      this.richTextBoxFMB.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
      this.richTextBoxFMB.Size = new System.Drawing.Size(456, 37);
      this.richTextBoxFMB.TabIndex = 133;
      this.richTextBoxFMB.Text = "111111111111111111111111111111111111111111111111111111111111";
      // 
      // textBoxBaseI
      // 
      this.textBoxBaseI.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.textBoxBaseI.Location = new System.Drawing.Point(335, 129);
      this.textBoxBaseI.Name = "textBoxBaseI";
      this.textBoxBaseI.Size = new System.Drawing.Size(87, 22);
      this.textBoxBaseI.TabIndex = 103;
      this.textBoxBaseI.TextChanged += new System.EventHandler(this.textBoxBaseI_TextChanged);
      this.textBoxBaseI.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxBaseI_KeyDown);
      // 
      // textBoxBaseO
      // 
      this.textBoxBaseO.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.textBoxBaseO.Location = new System.Drawing.Point(335, 152);
      this.textBoxBaseO.Name = "textBoxBaseO";
      this.textBoxBaseO.Size = new System.Drawing.Size(87, 22);
      this.textBoxBaseO.TabIndex = 104;
      this.textBoxBaseO.TextChanged += new System.EventHandler(this.textBoxBaseO_TextChanged);
      this.textBoxBaseO.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxBaseO_KeyDown);
      // 
      // textBoxFMC
      // 
      this.textBoxFMC.Location = new System.Drawing.Point(334, 32);
      this.textBoxFMC.Name = "textBoxFMC";
      this.textBoxFMC.Size = new System.Drawing.Size(87, 22);
      this.textBoxFMC.TabIndex = 99;
      this.textBoxFMC.TextChanged += new System.EventHandler(this.textBoxFMC_TextChanged);
      this.textBoxFMC.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxFMC_KeyDown);
      // 
      // textBoxFTn
      // 
      this.textBoxFTn.Location = new System.Drawing.Point(334, 80);
      this.textBoxFTn.Name = "textBoxFTn";
      this.textBoxFTn.Size = new System.Drawing.Size(87, 22);
      this.textBoxFTn.TabIndex = 101;
      this.textBoxFTn.TextChanged += new System.EventHandler(this.textBoxFTn_TextChanged);
      this.textBoxFTn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxFTn_KeyDown);
      // 
      // textBoxMaxDis
      // 
      this.textBoxMaxDis.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.textBoxMaxDis.Location = new System.Drawing.Point(334, 56);
      this.textBoxMaxDis.Name = "textBoxMaxDis";
      this.textBoxMaxDis.Size = new System.Drawing.Size(87, 22);
      this.textBoxMaxDis.TabIndex = 100;
      this.textBoxMaxDis.TextChanged += new System.EventHandler(this.textBoxMaxDis_TextChanged);
      this.textBoxMaxDis.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMaxDis_KeyDown);
      // 
      // textBoxMMax
      // 
      this.textBoxMMax.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.textBoxMMax.Location = new System.Drawing.Point(335, 8);
      this.textBoxMMax.Name = "textBoxMMax";
      this.textBoxMMax.Size = new System.Drawing.Size(87, 22);
      this.textBoxMMax.TabIndex = 98;
      this.textBoxMMax.TextChanged += new System.EventHandler(this.textBoxMMax_TextChanged);
      this.textBoxMMax.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMMax_KeyDown);
      // 
      // textBoxMuDpG
      // 
      this.textBoxMuDpG.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.textBoxMuDpG.Location = new System.Drawing.Point(335, 104);
      this.textBoxMuDpG.Name = "textBoxMuDpG";
      this.textBoxMuDpG.Size = new System.Drawing.Size(87, 22);
      this.textBoxMuDpG.TabIndex = 102;
      this.textBoxMuDpG.TextChanged += new System.EventHandler(this.textBoxMuDpG_TextChanged);
      this.textBoxMuDpG.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMuDpG_KeyDown);
      // 
      // textBoxPri
      // 
      this.textBoxPri.Location = new System.Drawing.Point(335, 176);
      this.textBoxPri.Name = "textBoxPri";
      this.textBoxPri.Size = new System.Drawing.Size(87, 22);
      this.textBoxPri.TabIndex = 105;
      this.textBoxPri.TextChanged += new System.EventHandler(this.textBoxPri_TextChanged);
      this.textBoxPri.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxPri_KeyDown);
      // 
      // textBoxXMCIn
      // 
      this.textBoxXMCIn.Location = new System.Drawing.Point(240, 424);
      this.textBoxXMCIn.Name = "textBoxXMCIn";
      this.textBoxXMCIn.Size = new System.Drawing.Size(232, 22);
      this.textBoxXMCIn.TabIndex = 128;
      this.textBoxXMCIn.TextChanged += new System.EventHandler(this.textBoxXMCIn_TextChanged);
      this.textBoxXMCIn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxXMCIn_KeyDown);
      // 
      // textBoxXMLOut
      // 
      this.textBoxXMLOut.Location = new System.Drawing.Point(240, 464);
      this.textBoxXMLOut.Name = "textBoxXMLOut";
      this.textBoxXMLOut.Size = new System.Drawing.Size(232, 22);
      this.textBoxXMLOut.TabIndex = 129;
      this.textBoxXMLOut.TextChanged += new System.EventHandler(this.textBoxXMLOut_TextChanged);
      this.textBoxXMLOut.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxXMLOut_KeyDown);
      // 
      // textBoxXMNIn
      // 
      this.textBoxXMNIn.Location = new System.Drawing.Point(240, 504);
      this.textBoxXMNIn.Name = "textBoxXMNIn";
      this.textBoxXMNIn.Size = new System.Drawing.Size(232, 22);
      this.textBoxXMNIn.TabIndex = 130;
      this.textBoxXMNIn.TextChanged += new System.EventHandler(this.textBoxXMNIn_TextChanged);
      this.textBoxXMNIn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxXMNIn_KeyDown);
      // 
      // textBoxXMNOut
      // 
      this.textBoxXMNOut.Location = new System.Drawing.Point(240, 544);
      this.textBoxXMNOut.Name = "textBoxXMNOut";
      this.textBoxXMNOut.Size = new System.Drawing.Size(232, 22);
      this.textBoxXMNOut.TabIndex = 131;
      this.textBoxXMNOut.TextChanged += new System.EventHandler(this.textBoxXMNOut_TextChanged);
      this.textBoxXMNOut.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxXMNOut_KeyDown);
      // 
      // timerConfig
      // 
      this.timerConfig.Enabled = true;
      this.timerConfig.Interval = 500;
      this.timerConfig.Tick += new System.EventHandler(this.timerConfig_Tick);
      // 
      // ConfigForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(8, 15);
      this.ClientSize = new System.Drawing.Size(679, 606);
      this.Controls.Add(this.buttonPri);
      this.Controls.Add(this.textBoxPri);
      this.Controls.Add(this.labelPri);
      this.Controls.Add(this.labelForceFHT);
      this.Controls.Add(this.labelAllowFHT);
      this.Controls.Add(this.buttonForceFHT);
      this.Controls.Add(this.buttonAllowFHT);
      this.Controls.Add(this.buttonDegMode);
      this.Controls.Add(this.buttonFRound);
      this.Controls.Add(this.buttonScieN);
      this.Controls.Add(this.labelDegMode);
      this.Controls.Add(this.labelFRound);
      this.Controls.Add(this.labelScieN);
      this.Controls.Add(this.buttonFTn);
      this.Controls.Add(this.textBoxFTn);
      this.Controls.Add(this.textBoxFMC);
      this.Controls.Add(this.textBoxXMNOut);
      this.Controls.Add(this.textBoxXMNIn);
      this.Controls.Add(this.textBoxXMLOut);
      this.Controls.Add(this.textBoxXMCIn);
      this.Controls.Add(this.textBoxBaseO);
      this.Controls.Add(this.textBoxBaseI);
      this.Controls.Add(this.textBoxMuDpG);
      this.Controls.Add(this.textBoxMaxDis);
      this.Controls.Add(this.textBoxMMax);
      this.Controls.Add(this.labelFTn);
      this.Controls.Add(this.buttonFMC);
      this.Controls.Add(this.labelFMC);
      this.Controls.Add(this.labelSelectedFile);
      this.Controls.Add(this.buttonSelectFile);
      this.Controls.Add(this.buttonExit);
      this.Controls.Add(this.buttonChangeDir);
      this.Controls.Add(this.buttonRestoreConfig);
      this.Controls.Add(this.buttonSaveConfig);
      this.Controls.Add(this.buttonXMNOut);
      this.Controls.Add(this.buttonXMNIn);
      this.Controls.Add(this.buttonXMLOut);
      this.Controls.Add(this.buttonXMCIn);
      this.Controls.Add(this.buttonLog);
      this.Controls.Add(this.buttonQuiet);
      this.Controls.Add(this.buttonSaveTop);
      this.Controls.Add(this.buttonAutoD);
      this.Controls.Add(this.buttonDiagOn);
      this.Controls.Add(this.buttonBaseO);
      this.Controls.Add(this.buttonBaseI);
      this.Controls.Add(this.buttonMuDpG);
      this.Controls.Add(this.buttonMaxDis);
      this.Controls.Add(this.buttonMMax);
      this.Controls.Add(this.listBoxFile);
      this.Controls.Add(this.richTextBoxFMB);
      this.Controls.Add(this.labelLogName);
      this.Controls.Add(this.labelFMB);
      this.Controls.Add(this.labelXMNOut);
      this.Controls.Add(this.labelXMNIn);
      this.Controls.Add(this.labelXMLOut);
      this.Controls.Add(this.labelXMCIn);
      this.Controls.Add(this.labelFilePath);
      this.Controls.Add(this.labelHomeDir);
      this.Controls.Add(this.labelLog);
      this.Controls.Add(this.labelQuiet);
      this.Controls.Add(this.labelSaveTop);
      this.Controls.Add(this.labelAutoD);
      this.Controls.Add(this.labelDiagOn);
      this.Controls.Add(this.labelBaseO);
      this.Controls.Add(this.labelBaseI);
      this.Controls.Add(this.labelMuDpG);
      this.Controls.Add(this.labelMaxDis);
      this.Controls.Add(this.labelMMax);
      this.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "ConfigForm";
      this.Text = "ConfigForm";
      this.Closing += new System.ComponentModel.CancelEventHandler(this.ConfigForm_Closing);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Entry point after construction. It must run before the form is used, because it sets the
    /// shared open flag that the exit, escape, close and timer paths later clear.
    /// </summary>
    public void Config()
	  {
			// A second Config call while a configuration window is marked open disposes this new
			// instance instead of showing a duplicate.
			if ( Common.configUp ) 
				{
				Dispose();
				return;
				}

			Common.configUp = true;

			Text = Global.title + " - Configuration";

			labelHomeDir.Text = "Home Dir: " + Common.homeDir;

			// Calls the refresh directly so the labels are correct before the first timer tick,
			// which could come up to 500 ms later.
			timerConfig_Tick();

			DisplayFMB();

			textBoxMMax.Focus();

			// Loads the file list last, after the current directory has been shown in the path
			// label.
			GetFileNames();
		}

    /// <summary>
    /// Fills the list with file names in the current process directory. Filter 1 (and any value
    /// below 2) matches "*.XM?", 2 matches "*.txt", and 3 or higher matches every file.
    /// </summary>
    private void GetFileNames()
    {
      try
      {
        System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(System.Environment.CurrentDirectory);
        // The list is cleared before enumeration. If GetFiles throws, the list stays empty and the
        // error is reported.
        listBoxFile.Items.Clear();

        // Filter 1 = "XMCalc files", 2 = "txt files", 3 = "All files"
        string patt = "*.XM?";
        if ( Common.selectFilter == 2 )
          patt = "*.txt";
        if ( Common.selectFilter > 2 )
          patt = "*.*";

        foreach(System.IO.FileInfo fileInfo in dirInfo.GetFiles(patt))
        {
          listBoxFile.Items.Add(fileInfo.Name);
        }
      }
      catch (Exception e)
      {
        Common.ReportError("GetFileNames:", e.Message);
      }
    }

    /// <summary>
    /// Allow and force are coupled: turning allow off also turns force off, and
    /// buttonForceFHT_Click turning force on also turns allow on. Force is therefore never left on
    /// while allow is off through these buttons, and both labels are redrawn.
    /// </summary>
    private void buttonAllowFHT_Click(object sender, EventArgs e)
    {
      MultiID.allowFHT = !MultiID.allowFHT;
      if ( !MultiID.allowFHT )
        MultiID.forceFHT = false;

      DisplayAllowFHT();
      DisplayForceFHT();
    }

    private void buttonAutoD_Click(object sender, System.EventArgs e)
    {
      Common.autoD = !Common.autoD;
      DisplayAutoD();
    }

    /// <summary>
    /// Thin event wrapper, so Enter and space handlers can call the worker without event arguments.
    /// </summary>
    private void buttonBaseI_Click(object sender, System.EventArgs e)
    {
      buttonBaseI_Click();
    }
    /// <summary>
    /// Applies the input base. An empty box is first refilled with the current base, so applying an
    /// empty box keeps the setting unchanged.
    /// </summary>
    private void buttonBaseI_Click()
    {
      if (textBoxBaseI.Text == "")
      {
        textBoxBaseI.Text = MultiID.baseI.ToString();
      }
      // Throws on non-numeric text. The button is normally enabled only after
      // textBoxBaseI_TextChanged accepted the text as an Int32.
      int v = System.Convert.ToInt32(textBoxBaseI.Text);
      // Values below 2 fall back to 10 rather than to 2, and values above 36 are capped: 0 or 1
      // becomes 10, and 40 becomes 36.
      if (v < 2)
      {
        v = 10;
      }
      if (v > 36)
      {
        v = 36;
      }
      MultiID.baseI = v;
      DisplayBaseI();
      // Writes the clamped value back, so the user sees what was stored. The new text has no
      // trailing space, so the TextChanged handler only re-checks the button and does not apply
      // again.
      textBoxBaseI.Text = MultiID.baseI.ToString();
      textBoxBaseI.Focus();
      textBoxBaseI.SelectionStart = textBoxBaseI.Text.Length;
    }

    private void buttonBaseO_Click(object sender, System.EventArgs e)
    {
      buttonBaseO_Click();
    }
    /// <summary>
    /// Same clamping as buttonBaseI_Click, 2 to 36 with anything below 2 set to 10. In addition,
    /// the FMB box is redrawn after the change.
    /// </summary>
    private void buttonBaseO_Click()
    {
      if (textBoxBaseO.Text == "")
      {
        textBoxBaseO.Text = MultiID.baseO.ToString();
      }
      int v = System.Convert.ToInt32(textBoxBaseO.Text);
      if (v < 2)
      {
        v = 10;
      }
      if (v > 36)
      {
        v = 36;
      }
      MultiID.baseO = v;
      DisplayBaseO();
      textBoxBaseO.Text = MultiID.baseO.ToString();
      textBoxBaseO.Focus();
      textBoxBaseO.SelectionStart = textBoxBaseO.Text.Length;
      DisplayFMB();
    }

    /// <summary>
    /// Lets the user pick a folder and makes it the process current directory. The dialog result is
    /// not checked, but SelectedPath starts at the current directory, so a cancelled dialog
    /// normally sets the same folder again.
    /// </summary>
    private void buttonChangeDir_Click(object sender, System.EventArgs e)
    {
      folderBrowserDialogConfig.SelectedPath = System.Environment.CurrentDirectory;
      folderBrowserDialogConfig.Description = Global.title + " - Select a file path";
      folderBrowserDialogConfig.ShowDialog();
      System.IO.Directory.SetCurrentDirectory( folderBrowserDialogConfig.SelectedPath );
      // Both selectPath and the file list follow the new current directory.
      Common.selectPath = System.Environment.CurrentDirectory;
      this.GetFileNames();
    }

    private void buttonDegMode_Click(object sender, System.EventArgs e)
    {
      Calc.degMode = !Calc.degMode;
      DisplayDegMode();
    }

    /// <summary>
    /// Each click turns on the first flag still off, in the order timeIt, diagOn, debug. When all
    /// three are on, the click clears them all. From all off, four clicks go Time, Diag, Debug, Is
    /// Off, matching the label chosen by DisplayDiagOn.
    /// </summary>
    private void buttonDiagOn_Click(object sender, System.EventArgs e)
    {
      if ( !MultiID.timeIt )
        {
        MultiID.timeIt = true;
        }
      else
      if ( !MultiID.diagOn )
        {
        MultiID.diagOn = true;
        }
      else
      if ( !MultiID.debug )
        {
          MultiID.debug = true;
        }
      else
        {
          MultiID.debug = false;
          MultiID.diagOn = false;
          MultiID.timeIt = false;
        }
     DisplayDiagOn();
    }

    /// <summary>
    /// Clears the open flag before disposing, so a later Config call can open a new window.
    /// </summary>
    private void buttonExit_Click(object sender, EventArgs e)
    {
      Common.configUp = false;
      Dispose();
    }
		
	  private void buttonFMC_Click(object sender, System.EventArgs e)
	  {
		  buttonFMC_Click();
	  }
	  /// <summary>
	  /// Applies the mantissa size, entered in digits but stored in Calc.fMC as whole units of
	  /// MultiID.muDMax digits. The old value is kept to decide below which list update to run.
	  /// </summary>
	  private void buttonFMC_Click()
    {
		  int oldFMC = Calc.fMC;
		  double v;
		  if ( textBoxFMC.Text == "" )
			  textBoxFMC.Text = (Calc.fMC * MultiID.muDMax).ToString();
		  v = System.Convert.ToDouble(textBoxFMC.Text);
		  // Converts a digit count into whole units of muDMax digits and rounds up: 1 + floor((v -
		  // 1) / muDMax). With muDMax = 8, entering 20 gives 1 + floor(19 / 8) = 3 units, and the
		  // box is rewritten as 24. Entering 1 gives 1 unit and entering 0 gives 0 units.
		  v = 1 + System.Math.Floor((v-1) / MultiID.muDMax);
		  Calc.fMC = (int)v;
		  // The digit limit is re-checked after every change to fMC.
		  XPCalLst.CheckNMax();
		  // A smaller size calls Calc.ListSetM, a larger one calls XPCalLst.YankCon, and an
		  // unchanged size calls neither.
		  if ( Calc.fMC < oldFMC ) Calc.ListSetM();
		  if ( Calc.fMC > oldFMC ) XPCalLst.YankCon();
		  DisplayFMC();
		  // The truncation label is redrawn as well as the mantissa label.
		  DisplayFTn();
		  textBoxFMC.Text = (Calc.fMC * MultiID.muDMax).ToString();
		  textBoxFMC.Focus();
		  textBoxFMC.SelectionStart = textBoxFMC.Text.Length;
	  }

    private void buttonForceFHT_Click(object sender, EventArgs e)
    {
      MultiID.forceFHT = !MultiID.forceFHT;

      if ( MultiID.forceFHT )
        MultiID.allowFHT = true;

      DisplayAllowFHT();
      DisplayForceFHT();
    }

    /// <summary>
    /// Toggles between 0 (off) and half of MultiID.baseM using integer division. For example, a
    /// baseM of 7 stores 3. DisplayFRound treats any nonzero value as on.
    /// </summary>
    private void buttonFRound_Click(object sender, System.EventArgs e)
    {
      if ( MultiFD.fRound == 0 )
        {
        MultiFD.fRound = MultiID.baseM / 2;
        }
      else
        {
        MultiFD.fRound = 0;
        }
      DisplayFRound();
    }

    private void buttonFTn_Click(object sender, System.EventArgs e)
    {
      buttonFTn_Click();
    }
    /// <summary>
    /// Applies the number of display digits to truncate, stored in MultiFD.fTn as whole muDMax
    /// units. No upper or lower clamp is applied here, apart from CheckNMax afterwards.
    /// </summary>
    private void buttonFTn_Click()
    {
      if (textBoxFTn.Text == "")
      {
        textBoxFTn.Text = (MultiFD.fTn * MultiID.muDMax).ToString();
      }
      double v;
      v = System.Convert.ToDouble(textBoxFTn.Text);
      // Uses the same rounding up to whole muDMax units as buttonFMC_Click. For example, with
      // muDMax = 8, entering 10 stores 2 units and the box shows 16.
      v = 1 + System.Math.Floor( (v - 1) / MultiID.muDMax);
      MultiFD.fTn = (int)v;
      // Unlike buttonFMC_Click, changing the truncation count triggers no list update beyond
      // CheckNMax.
      XPCalLst.CheckNMax();
      DisplayFTn();
      textBoxFTn.Text = (MultiFD.fTn * MultiID.muDMax).ToString();
      textBoxFTn.Focus();
      textBoxFTn.SelectionStart = textBoxFTn.Text.Length;
    }

    private void buttonLog_Click(object sender, System.EventArgs e)
    {
      // The button text comes from MultiID.logg. The log-name label is only updated by
      // DisplayLogName on the next timer tick.
      Common.ToggleLogg();
      this.DisplayLog();

      this.buttonLog.Focus();
    }
		
	  private void buttonMaxDis_Click(object sender, System.EventArgs e)
	  {
		  buttonMaxDis_Click();
	  }
	  /// <summary>
	  /// Applies the display width in digits (not units). The lower bound 14 is applied first, then
	  /// the cap of Common.nMax × MultiID.muDMax. With nMax = 100 and muDMax = 8, entering 5 stores
	  /// 14 and 900 stores 800. If the cap is below 14, the cap wins.
	  /// </summary>
	  private void buttonMaxDis_Click()
	  {
		  if (textBoxMaxDis.Text == "")
		  {
			  textBoxMaxDis.Text = MultiID.maxDis.ToString();
		  }
		  int maxDis = System.Convert.ToInt32(textBoxMaxDis.Text);
		  if (maxDis < 14)
		  {
			  maxDis = 14;
		  }
		  if (maxDis > Common.nMax * MultiID.muDMax)
		  {
			  maxDis = Common.nMax * MultiID.muDMax;
		  }
		  MultiID.maxDis = maxDis;
		  DisplayMaxDis();
		  textBoxMaxDis.Text = MultiID.maxDis.ToString();
		  textBoxMaxDis.Focus();
		  textBoxMaxDis.SelectionStart = textBoxMaxDis.Text.Length;
	}
		
    private void buttonMMax_Click(object sender, System.EventArgs e)
    {
		buttonMMax_Click();
	}
	/// <summary>
	/// Applies the maximum digit count using the same round-up to whole muDMax units as
	/// buttonFMC_Click. It clamps nothing itself and leaves any limit to XPCalLst.CheckNMax.
	/// </summary>
	private void buttonMMax_Click()
    {
      if (textBoxMMax.Text == "")
      {
        textBoxMMax.Text = (MultiID.mMax * MultiID.muDMax).ToString();
      }
      double v;
      v = System.Convert.ToDouble(textBoxMMax.Text);
      v = 1 + System.Math.Floor( (v - 1) / MultiID.muDMax);
      MultiID.mMax = (int)v;
      XPCalLst.CheckNMax();
      // Redraws the maximum, mantissa and truncation labels together after the check.
      DisplayMMax();
      DisplayFMC();
      DisplayFTn();
      textBoxMMax.Text = (MultiID.mMax * MultiID.muDMax).ToString();
      textBoxMMax.Focus();
      textBoxMMax.SelectionStart = textBoxMMax.Text.Length;
    }

    private void buttonMuDpG_Click(object sender, System.EventArgs e)
    {
		buttonMuDpG_Click();
	}
	/// <summary>
	/// Applies the display group size in plain digits, clamped to 0 through Common.nMax ×
	/// MultiID.muDMax.
	/// </summary>
	private void buttonMuDpG_Click()
    {
      if (textBoxMuDpG.Text == "")
      {
        textBoxMuDpG.Text = MultiID.muDpG.ToString();
      }
      int v = System.Convert.ToInt32(textBoxMuDpG.Text);
      if (v < 0)
      {
        v = 0;
      }
      if (v > Common.nMax * MultiID.muDMax)
      {
        v = Common.nMax * MultiID.muDMax;
      }
      MultiID.muDpG = v;
      DisplayMuDpG();
      textBoxMuDpG.Text = MultiID.muDpG.ToString();
      textBoxMuDpG.Focus();
      textBoxMuDpG.SelectionStart = textBoxMuDpG.Text.Length;
    }

    private void buttonPri_Click(object sender, System.EventArgs e)
    {
	  buttonPri_Click();
    }

    /// <summary>
    /// Passes the raw integer to Common.SetPriority without clamping. The box and label are then
    /// refreshed from Common.pri, so they show whatever value SetPriority actually kept.
    /// </summary>
    private void buttonPri_Click()
    {
      if (textBoxPri.Text == "")
      {
        textBoxPri.Text = Common.pri.ToString();
      }
      int v = System.Convert.ToInt32(textBoxPri.Text);
      Common.SetPriority(v);
      textBoxPri.Text = Common.pri.ToString();
      DisplayPri();
      textBoxPri.Focus();
      textBoxPri.SelectionStart = textBoxPri.Text.Length;
    }

    private void buttonQuiet_Click(object sender, System.EventArgs e)
    {
      Common.quiet = !Common.quiet;
      DisplayQuiet();
    }

    /// <summary>
    /// Reloads configuration through Calc.CalReadConfig. Common.running is set for the duration, so
    /// TextChanged handlers that check it ignore the box rewrites, and the timer keeps the file and
    /// config buttons disabled. Unlike save, there is no early return when running is already set.
    /// </summary>
    private void buttonRestoreConfig_Click(object sender, System.EventArgs e)
    {
      Common.DoubleSpace();
      Common.running = true;
      // Save and restore are both disabled while the read runs and re-enabled afterwards.
      buttonRestoreConfig.Enabled = false;
      buttonSaveConfig.Enabled = false;
      Calc.CalReadConfig();
      DisplayFMB();
      buttonRestoreConfig.Enabled = true;
      buttonSaveConfig.Enabled = true;
	  Common.running = false;
	  
RunForm.FocusBothUs();

      this.buttonRestoreConfig.Focus();
    }

    /// <summary>
    /// Writes configuration through Calc.CalWriteConfig. It returns early if another operation
    /// already set Common.running.
    /// </summary>
    private void buttonSaveConfig_Click(object sender, System.EventArgs e)
    {
      Common.DoubleSpace();

      if( Common.running )
        return;

      Common.running = true;
      this.buttonRestoreConfig.Enabled = false;
      this.buttonSaveConfig.Enabled = false;
      // The FMB box is refreshed before the write.
      DisplayFMB();
      Calc.CalWriteConfig();
      this.buttonRestoreConfig.Enabled = true;
      this.buttonSaveConfig.Enabled = true;
      Common.running = false;
      
RunForm.FocusBothUs();

	  this.buttonSaveConfig.Focus();
    }

    private void buttonSaveTop_Click(object sender, System.EventArgs e)
    {
      Common.saveTop = !Common.saveTop;
      DisplaySaveTop();
    }

    private void buttonScieN_Click(object sender, System.EventArgs e)
    {
      MultiFD.scieN = !MultiFD.scieN;
      DisplayScieN();
    }

    /// <summary>
    /// Opens a file dialog in the current directory, starting on the filter last used. On OK, it
    /// records the chosen folder and short name and makes the folder current.
    /// </summary>
    private void buttonSelectFile_Click(object sender, System.EventArgs e)
    {
      string path = System.Environment.CurrentDirectory;

      // Reset clears title, filter and other settings left from the previous use before they are
      // set again.
      openFileDialogConfig.Reset();
      openFileDialogConfig.InitialDirectory = path;
      // The three filter entries are in the same order as the selectFilter values 1 to 3 that
      // GetFileNames uses.
      openFileDialogConfig.Filter = "XMCalc files (*.XM?)|*.XM?|txt files (*.txt)|*.txt|All files(*.*)|*.*";
      openFileDialogConfig.FilterIndex = Common.selectFilter;
      openFileDialogConfig.RestoreDirectory = false;
      openFileDialogConfig.Title = Global.title + " - Select a file";

      if ( openFileDialogConfig.ShowDialog() == DialogResult.OK ) 
      {
        path = openFileDialogConfig.FileName; // Full file name
        // Splits the full name at the last backslash (or slash, on Linux) into folder and short
        // name. For example, C:\A\B\n.XMC gives C:\A\B and n.XMC.
        int i = path.LastIndexOfAny(new char[] {'\\', '/'});
        Common.selectPath = path.Substring(0, i);
        Common.selectFile = path.Substring(i+1);         // Short file name
        System.IO.Directory.SetCurrentDirectory(Common.selectPath);
        labelSelectedFile.Text = "Selected file: " + Common.selectFile;
        }
        
      // The filter index is saved even when the dialog is cancelled, and the list is rebuilt with
      // it.
      Common.selectFilter = openFileDialogConfig.FilterIndex;
      GetFileNames();
    }

    private void buttonXMCIn_Click(object sender, System.EventArgs e)
    {
      buttonXMCIn_Click();
    }
    /// <summary>
    /// Handles three cases. A typed name is normalized by Common.FixFName with the extension XMC
    /// and registered through XPCalLst.CalFileNm. An empty box with a file selected only copies
    /// that name into the box, to be applied on the next Enter or click. Otherwise a nonzero
    /// Calc.xMCIn puts the current registered name back into the box.
    /// </summary>
    private void buttonXMCIn_Click()
    {
      Common.DoubleSpace();
      string s = textBoxXMCIn.Text;
      string t;

      if( s != "" )
      {
        Common.FixFName(ref s, "XMC");
        textBoxXMCIn.Text = s;
        // The name passed to CalFileNm carries a leading double quote.
        s = "\"" + s;
        XPCalLst.CalFileNm("XMCIn", ref s, ref Calc.xMCIn);
      }
      else
      if( Common.selectFile != "" )
        textBoxXMCIn.Text = Common.selectFile;
      else
        if( Calc.xMCIn != 0 )
        {
          t = Common.nList[Calc.xMCIn].Nm;
          // Drops as many leading characters as "XMCIn" has, plus one, before showing the stored
          // name in the box.
          t = t.Substring(6);
          textBoxXMCIn.Text = t;
        }
      DisplayXMCIn();

RunForm.FocusBothUs();

		  textBoxXMCIn.Focus();
		  textBoxXMCIn.SelectionStart = textBoxXMCIn.Text.Length;
    }

    private void buttonXMLOut_Click(object sender, System.EventArgs e)
    {
      buttonXMLOut_Click();
    }
    /// <summary>
    /// Same three-way logic as buttonXMCIn_Click, for the output log file with the extension XML
    /// and Calc.xMLOut.
    /// </summary>
    private void buttonXMLOut_Click()
    {
      Common.DoubleSpace();
      string s = textBoxXMLOut.Text;
      string t;
      if( s != "" )
      {
        Common.FixFName(ref s, "XML");
        textBoxXMLOut.Text = s;
        s = "\"" + s;
        XPCalLst.CalFileNm("XMLOut", ref s, ref Calc.xMLOut);
      }
      else
      if( Common.selectFile != "" )
        textBoxXMLOut.Text = Common.selectFile;
      else
        if( Calc.xMLOut != 0 )
        {
          t = Common.nList[Calc.xMLOut].Nm;
          // Seven characters are dropped here, matching the longer name "XMLOut" plus one.
          t = t.Substring(7);
          textBoxXMLOut.Text = t;
        }
      DisplayXMLOut();
      RunForm.FocusBothUs();
      textBoxXMLOut.Focus();
      textBoxXMLOut.SelectionStart = textBoxXMLOut.Text.Length;
    }

    private void buttonXMNIn_Click(object sender, System.EventArgs e)
    {
      buttonXMNIn_Click();
    }
    /// <summary>
    /// Same three-way logic for the input number file, using the extension XMN and Calc.xMNIn, with
    /// six characters dropped for the name "XMNIn".
    /// </summary>
    private void buttonXMNIn_Click()
    {
      Common.DoubleSpace();
      string s = textBoxXMNIn.Text;
      string t;
      if( s != "" )
      {
        Common.FixFName(ref s, "XMN");
        textBoxXMNIn.Text = s;
        s = "\"" + s;
        XPCalLst.CalFileNm("XMNIn", ref s, ref Calc.xMNIn);
      }
      else
      if( Common.selectFile != "" )
        textBoxXMNIn.Text = Common.selectFile;
      else
        if( Calc.xMNIn != 0 ) 
        {
          t = Common.nList[Calc.xMNIn].Nm;
          t = t.Substring(6);
          textBoxXMNIn.Text = t;
        }
      DisplayXMNIn();
      RunForm.FocusBothUs();
      textBoxXMNIn.Focus();
      textBoxXMNIn.SelectionStart = textBoxXMNIn.Text.Length;
    }

    private void buttonXMNOut_Click(object sender, System.EventArgs e)
    {
      buttonXMNOut_Click();
    }
    /// <summary>
    /// Same three-way logic for the output number file. It also uses the extension XMN, stores into
    /// Calc.xMNOut, and drops seven characters for "XMNOut".
    /// </summary>
    private void buttonXMNOut_Click()
    {
      Common.DoubleSpace();
      string s = textBoxXMNOut.Text;
      string t;
      if( s != "" )
      {
        Common.FixFName(ref s, "XMN");
        textBoxXMNOut.Text = s;
        s = "\"" + s;
        XPCalLst.CalFileNm("XMNOut", ref s, ref Calc.xMNOut);
      }
      else
      if( Common.selectFile != "" )
        textBoxXMNOut.Text = Common.selectFile;
      else
        if( Calc.xMNOut != 0 ) 
        {
          t = Common.nList[Calc.xMNOut].Nm;
          t = t.Substring(7);
          textBoxXMNOut.Text = t;
        }
      DisplayXMNOut();
      RunForm.FocusBothUs();
      textBoxXMNOut.Focus();
      textBoxXMNOut.SelectionStart = textBoxXMNOut.Text.Length;
    }

    private void DisplayAllowFHT()
    {
      if ( MultiID.allowFHT )
        buttonAllowFHT.Text = "On";
      else
        buttonAllowFHT.Text = "Off";
    }

    private void DisplayAutoD()
    {
      if ( Common.autoD )
        {
        buttonAutoD.Text = "Is On";
        }
      else
        {
        buttonAutoD.Text = "Is Off";
        }
    }

    private void DisplayBaseI()
    {
      string sMD;
      // Bases below 10 get a leading space so the label keeps its width. For example, base 8 shows
      // " 8".
      string sBase = MultiID.baseI.ToString();
      if ( MultiID.baseI < 10) sBase = " " + sBase;
      sMD = MultiID.MaxDig(MultiID.baseI);
      labelBaseI.Text = "Input base = " + sBase + " (max digit = " + sMD + ")";
    }

    private void DisplayBaseO()
    {
      string sMD;
      string sBase = MultiID.baseO.ToString();
      if ( MultiID.baseO < 10) sBase = " " + sBase;
      sMD = MultiID.MaxDig(MultiID.baseO);
      labelBaseO.Text = "Output base = " + sBase + " (max digit = " + sMD + ")";
    }

    private void  DisplayDegMode()
    {
      if ( Calc.degMode)
        {
        buttonDegMode.Text = "Is On";
        }
      else
        {
        buttonDegMode.Text = "Is Off";
        }
    }

    /// <summary>
    /// Shows the highest flag that is set, checking debug first, then diagnostics, then timing.
    /// Debug alone therefore reads "Debug" even if the other two flags are off.
    /// </summary>
    private void DisplayDiagOn()
    {
      if ( MultiID.debug )
        {
        buttonDiagOn.Text = "Debug";
        }
      else
      if ( MultiID.diagOn )
        {
        buttonDiagOn.Text = "Diag";
        }
      else
      if ( MultiID.timeIt )
        {
        buttonDiagOn.Text = "Time";
        }
      else
        {
        buttonDiagOn.Text = "Is Off";
        }
    }

    private void DisplayForceFHT()
    {
      if ( MultiID.forceFHT )
        buttonForceFHT.Text = "On";
      else
        buttonForceFHT.Text = "Off";
    }

	/// <summary>
	/// Looks up the list entry named "FMB". Index 0 means it was not found, and the box then shows
	/// a hint. Otherwise Calc.WriteNV writes the value into the box, starting from a zero position
	/// counter.
	/// </summary>
	private void DisplayFMB()
	{
		int fMBI;
		Common.LFind("FMB", out fMBI);
		if (fMBI == 0)
		{
			richTextBoxFMB.Text = "<Not set, use % to set it.>";
		}
		else
		{
			int t=0;
			richTextBoxFMB.Text = "";
			Calc.WriteNV(richTextBoxFMB, null, Common.nList[fMBI], ref t, 54);
		}
	}
		
	  private void DisplayFMC()
	  {
        // Shows the stored unit count times muDMax. For example, 3 units of 8 shows 24.
        labelFMC.Text = "Decimal digits in mantissa = " + Calc.fMC * MultiID.muDMax;
		}

    private void DisplayFRound()
    {
      if ( MultiFD.fRound == 0 )
        buttonFRound.Text = "Is Off";
      else
        buttonFRound.Text = "Is On";
    }

	  private void DisplayFTn()
	  {
        labelFTn.Text = "Digits to truncate in display = " + ( MultiFD.fTn * MultiID.muDMax );
	  }

    private void DisplayLog()
    {
      if ( MultiID.logg )
        buttonLog.Text = "Is On";
      else
        buttonLog.Text = "Is Off";
    }

    /// <summary>
    /// Shows the log file name only while MultiID.logg is on. Otherwise it blanks the label.
    /// </summary>
    private void DisplayLogName()
    {
      if( MultiID.logg )
      {
        labelLogName.Text = "To log file: " + Common.logFile;
      }
      else
      {
        labelLogName.Text = "";
      }
    }

		private void DisplayMaxDis()
		{
        labelMaxDis.Text = "Max digits in display = " + MultiID.maxDis;
		}
		
	  private void DisplayMMax()
	  {
        labelMMax.Text = "Max decimal digits allowed = " + ( MultiID.mMax * MultiID.muDMax );
	  }

    private void DisplayMuDpG()
    {
      labelMuDpG.Text = "Digits per group in display = " + MultiID.muDpG;
    }

    private void DisplayPri()
    {
      labelPri.Text = "Execution Priority [-2, 2] = " + Common.pri;
    }

    private void DisplayQuiet()
    {
      if ( Common.quiet )
        buttonQuiet.Text = "Is On";
      else
        buttonQuiet.Text = "Is Off";
    }

    private void DisplaySaveTop()
    {
      if ( Common.saveTop )
        buttonSaveTop.Text = "Is On";
      else
        buttonSaveTop.Text = "Is Off";
    }

    private void DisplayScieN()
    {
      if ( MultiFD.scieN )
        buttonScieN.Text = "Is On";
      else
        buttonScieN.Text = "Is Off";
    }

    /// <summary>
    /// An empty stored name shows the "not set" text. Otherwise the full stored name, including its
    /// prefix, follows the caption.
    /// </summary>
    private void DisplayXMCIn()
    {
      string s = ( Common.nList[Calc.xMCIn].Nm );
	  if( s == "" )
        s = "XMCIn: <Not set>";
      labelXMCIn.Text = "Calculator code file " + s;
    }

    private void DisplayXMLOut()
    {
      string s = ( Common.nList[Calc.xMLOut].Nm );
	  if( s == "" )
        s = "XMLOut: <Not set>";
      labelXMLOut.Text = "Output log file " + s;
    }

    private void DisplayXMNIn()
    {
      string s = ( Common.nList[Calc.xMNIn].Nm );
	  if( s == "" )
        s = "XMNIn: <Not set>";
      labelXMNIn.Text = "Input number file " + s;
    }

    private void DisplayXMNOut()
    {
      string s = ( Common.nList[Calc.xMNOut].Nm );
	  if( s == "" )
        s = "XMNOut: <Not set>";
      labelXMNOut.Text = "Output number file " + s;
    }

    /// <summary>
    /// SelectedIndex is -1 when nothing is selected, and that case is ignored.
    /// </summary>
    private void listBoxFile_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      int i = listBoxFile.SelectedIndex;
      if (i < 0) return;
      Common.selectFile = listBoxFile.Items[i].ToString();
    }

    private void textBoxBaseI_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        if (buttonBaseI.Enabled) buttonBaseI_Click();
      }
    }

    /// <summary>
    /// Validates the base box on each edit. Leading spaces are stripped. An empty box enables the
    /// button, since the worker refills it. An Int32 enables the button only when it is zero or
    /// more, and anything else disables it. A trailing space then trims the box and applies the
    /// value, so typing "16 " works like pressing Enter.
    /// </summary>
    private void textBoxBaseI_TextChanged(object sender, System.EventArgs e)
    {
      // Skipped while Common.running is set, so boxes rewritten during save or restore do not
      // apply values.
      if (Common.running) return;

      textBoxBaseI.Text = textBoxBaseI.Text.TrimStart(' ');
      if (textBoxBaseI.Text == "")
      {
        buttonBaseI.Enabled = true;
        return;
      }

      string text = textBoxBaseI.Text;
      if ( Global.IsInt32(text) )
      {
        int x = System.Convert.ToInt32(text);
        buttonBaseI.Enabled = 0 <= x;
      }
      else
      {
        buttonBaseI.Enabled = false;
      }
      int isp = text.Length;
      if (0 < isp && text[isp-1] == ' ')
      {
        textBoxBaseI.Text = textBoxBaseI.Text.Trim(' ');
        textBoxBaseI.SelectionStart = textBoxBaseI.Text.Length;
        if (buttonBaseI.Enabled) buttonBaseI_Click();
      }
    }

    private void textBoxBaseO_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        if (buttonBaseO.Enabled) buttonBaseO_Click();
      }
    }

    /// <summary>
    /// Same validation and trailing-space apply as textBoxBaseI_TextChanged, for the output base.
    /// </summary>
    private void textBoxBaseO_TextChanged(object sender, System.EventArgs e)
    {
      if (Common.running) return;

      textBoxBaseO.Text = textBoxBaseO.Text.TrimStart(' ');
      if (textBoxBaseO.Text == "")
      {
        buttonBaseO.Enabled = true;
        return;
      }

      string txt = textBoxBaseO.Text;
      if ( Global.IsInt32(txt) )
      {
        int x = System.Convert.ToInt32(txt);
        buttonBaseO.Enabled = 0 <= x;
      }
      else
      {
        buttonBaseO.Enabled = false;
      }
      int isp = txt.Length;
      if (0 < isp && txt[isp-1] == ' ')
      {
        textBoxBaseO.Text = textBoxBaseO.Text.Trim(' ');
        textBoxBaseO.SelectionStart = textBoxBaseO.Text.Length;
        if (buttonBaseO.Enabled) buttonBaseO_Click();
      }
    }

    private void textBoxFMC_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        if (buttonFMC.Enabled) buttonFMC_Click();
      }
    }

    private void textBoxFMC_TextChanged(object sender, System.EventArgs e)
    {
			textBoxFMC_TextChanged();
	}
		
	  /// <summary>
	  /// Same validation pattern for the mantissa box. The timer also calls this worker whenever
	  /// nothing is running, so it is what re-enables buttonFMC after the timer disabled it.
	  /// </summary>
	  private void textBoxFMC_TextChanged()
	  {
		  if (Common.running) return;

		  textBoxFMC.Text = textBoxFMC.Text.TrimStart(' ');
		  if (textBoxFMC.Text == "")
		  {
			  buttonFMC.Enabled = true;
			  return;
		  }
 
		  string s = textBoxFMC.Text;
		  if (Global.IsInt32(s))
		  {
			  int x = System.Convert.ToInt32(s);
			  buttonFMC.Enabled = 0 <= x;
		  }
		  else
		  {
			  buttonFMC.Enabled = false;
		  }
		  int p = s.Length;
		  if (0 < p && s[p-1] == ' ')
		  {
			  textBoxFMC.Text = textBoxFMC.Text.Trim(' ');
			  textBoxFMC.SelectionStart = textBoxFMC.Text.Length;
			  if (buttonFMC.Enabled) buttonFMC_Click();
			}
		}

    private void textBoxFTn_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        if (buttonFTn.Enabled) buttonFTn_Click();
      }
    }

    private void textBoxFTn_TextChanged(object sender, System.EventArgs e)
    {
      textBoxFTn_TextChanged();
    }

    /// <summary>
    /// Same validation pattern for the truncation box, but without the Common.running check.
    /// </summary>
    private void textBoxFTn_TextChanged()
    {
      textBoxFTn.Text = textBoxFTn.Text.TrimStart(' ');
      if (textBoxFTn.Text == "")
      {
        buttonFTn.Enabled = true;
        return;
      }
 
      string s = textBoxFTn.Text;
      if (Global.IsInt32(s))
      {
        int x = System.Convert.ToInt32(s);
        buttonFTn.Enabled = 0 <= x;
      }
      else
      {
        buttonFTn.Enabled = false;
      }
      int p = s.Length;
      if (0 < p && s[p-1] == ' ')
      {
        textBoxFTn.Text = textBoxFTn.Text.Trim(' ');
        textBoxFTn.SelectionStart = textBoxFTn.Text.Length;
        if (buttonFTn.Enabled) buttonFTn_Click();
      }
    }

    private void textBoxMaxDis_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        if (buttonMaxDis.Enabled) buttonMaxDis_Click();
      }
    }
 
    /// <summary>
    /// Same validation pattern for the display-width box, with no Common.running check.
    /// </summary>
    private void textBoxMaxDis_TextChanged(object sender, System.EventArgs e)
    {
	  textBoxMaxDis.Text = textBoxMaxDis.Text.TrimStart(' ');
	  if (textBoxMaxDis.Text == "")
	  {
		  buttonMaxDis.Enabled = true;
		  return;
	  }
 
	  string text = textBoxMaxDis.Text;
	  if (Global.IsInt32(text))
	  {
		  int x = System.Convert.ToInt32(text);
		  buttonMaxDis.Enabled = 0 <= x;
	  }
	  else
	  {
		  buttonMaxDis.Enabled = false;
	  }
	  int isp = text.Length;
	  if (0 < isp && text[isp-1] == ' ')
	  {
		  textBoxMaxDis.Text = textBoxMaxDis.Text.Trim(' ');
		  textBoxMaxDis.SelectionStart = textBoxMaxDis.Text.Length;
		  if (buttonMaxDis.Enabled) buttonMaxDis_Click();
		}
	}
 
		/// <summary>
		/// Enter applies the maximum-digits value. Escape clears the open flag and closes the
		/// window. Escape is handled only in this box, which Config focuses first.
		/// </summary>
		private void textBoxMMax_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				if (buttonMMax.Enabled) buttonMMax_Click();
			}
			if (e.KeyCode == Keys.Escape)
			{
				Common.configUp = false;
				Dispose();
				return;
			}
        }

    private void textBoxMMax_TextChanged(object sender, System.EventArgs e)
    {
      textBoxMMax_TextChanged();
    }

    /// <summary>
    /// Same validation pattern for the maximum-digits box. The timer calls it whenever nothing is
    /// running, to recompute whether buttonMMax is enabled.
    /// </summary>
    private void textBoxMMax_TextChanged()
    {
      if (Common.running) return;

      textBoxMMax.Text = textBoxMMax.Text.TrimStart(' ');
      if (textBoxMMax.Text == "")
      {
        buttonMMax.Enabled = true;
        return;
      }
 
      string s = textBoxMMax.Text;
      if (Global.IsInt32(s))
      {
        int x = System.Convert.ToInt32(s);
        buttonMMax.Enabled = 0 <= x;
      }
      else
      {
        buttonMMax.Enabled = false;
      }
      int p = s.Length;
      if (0 < p && s[p-1] == ' ')
      {
        textBoxMMax.Text = textBoxMMax.Text.Trim(' ');
        textBoxMMax.SelectionStart = textBoxMMax.Text.Length;
        if (buttonMMax.Enabled) buttonMMax_Click();
      }
    }

    private void textBoxMuDpG_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        if (buttonMuDpG.Enabled) buttonMuDpG_Click();
      }
    }

    /// <summary>
    /// Same validation pattern for the group-size box, with no Common.running check.
    /// </summary>
    private void textBoxMuDpG_TextChanged(object sender, System.EventArgs e)
    {
		textBoxMuDpG.Text = textBoxMuDpG.Text.TrimStart(' ');
		if (textBoxMuDpG.Text == "")
		{
			buttonMuDpG.Enabled = true;
			return;
		}

		string s = textBoxMuDpG.Text;
		if (Global.IsInt32(s))
		{
			int x = System.Convert.ToInt32(s);
			buttonMuDpG.Enabled = 0 <= x;
		}
		else
		{
			buttonMuDpG.Enabled = false;
		}
		int p = s.Length;
		if (0 < p && s[p-1] == ' ')
		{
			textBoxMuDpG.Text = textBoxMuDpG.Text.Trim(' ');
			textBoxMuDpG.SelectionStart = textBoxMuDpG.Text.Length;
			if (buttonMuDpG.Enabled) buttonMuDpG_Click();
		}
	}

    private void textBoxPri_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        if (buttonPri.Enabled) buttonPri_Click();
      }
    }
    private void textBoxPri_TextChanged(object sender, System.EventArgs e)
    {
      textBoxPri_TextChanged();
    }

    /// <summary>
    /// Unlike the other numeric boxes, any Int32 enables the button, negative values included,
    /// since the priority label shows a range starting at -2. Range handling is left to
    /// Common.SetPriority.
    /// </summary>
    private void textBoxPri_TextChanged()
    {
      textBoxPri.Text = textBoxPri.Text.TrimStart(' ');
      if (textBoxPri.Text == "")
      {
        buttonPri.Enabled = true;
        return;
      }

      string text = textBoxPri.Text;
      if ( Global.IsInt32(text) )
      {
        buttonPri.Enabled = true;
        int x = System.Convert.ToInt32(text);
      }
      else
      {
        buttonPri.Enabled = false;
      }
      int isp = text.Length;
      if (0 < isp && text[isp-1] == ' ')
      {
        textBoxPri.Text = textBoxPri.Text.Trim(' ');
        textBoxPri.SelectionStart = textBoxPri.Text.Length;
        if (buttonPri.Enabled) buttonPri_Click();
      }
    }

    private void textBoxXMCIn_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        if (buttonXMCIn.Enabled) buttonXMCIn_Click();
      }
    }

    /// <summary>
    /// File-name boxes get no numeric check. Leading spaces are stripped, and a trailing space
    /// trims the box and applies the name if the button is enabled. While the timer has the button
    /// disabled, the space is trimmed only.
    /// </summary>
    private void textBoxXMCIn_TextChanged(object sender, System.EventArgs e)
    {
      if (Common.running) return;

      textBoxXMCIn.Text = textBoxXMCIn.Text.TrimStart(' ');
      int isp;
      string text;
      text = textBoxXMCIn.Text;
      isp = text.Length;
      if (isp == 0)
      {
        buttonXMCIn.Enabled = true;
        return;
      }
      if (text[isp-1] == ' ')
      {
        textBoxXMCIn.Text = textBoxXMCIn.Text.Trim(' ');
        textBoxXMCIn.SelectionStart = textBoxXMCIn.Text.Length;
        if (buttonXMCIn.Enabled) buttonXMCIn_Click();
      }
    }

    private void textBoxXMLOut_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        if (buttonXMLOut.Enabled) buttonXMLOut_Click();
      }
    }

    /// <summary>
    /// Same trailing-space apply as textBoxXMCIn_TextChanged, for the output log box.
    /// </summary>
    private void textBoxXMLOut_TextChanged(object sender, System.EventArgs e)
    {
      if (Common.running) return;

      textBoxXMLOut.Text = textBoxXMLOut.Text.TrimStart(' ');
      int isp;
      string text;
      text = textBoxXMLOut.Text;
      isp = text.Length;
      if (isp == 0)
      {
        buttonXMLOut.Enabled = true;
        return;
      }
      if (text[isp-1] == ' ')
      {
        textBoxXMLOut.Text = textBoxXMLOut.Text.Trim(' ');
        textBoxXMLOut.SelectionStart = textBoxXMLOut.Text.Length;
        if (buttonXMLOut.Enabled) buttonXMLOut_Click();
      }
    }

    private void textBoxXMNIn_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        if (buttonXMNIn.Enabled) buttonXMNIn_Click();
      }
    }

    /// <summary>
    /// Same trailing-space apply for the input number box.
    /// </summary>
    private void textBoxXMNIn_TextChanged(object sender, System.EventArgs e)
    {
      if (Common.running) return;

      textBoxXMNIn.Text = textBoxXMNIn.Text.TrimStart(' ');
      int isp;
      string text;
      text = textBoxXMNIn.Text;
      isp = text.Length;
      if (isp == 0)
      {
        buttonXMNIn.Enabled = true;
        return;
      }
      if (text[isp-1] == ' ')
      {
        textBoxXMNIn.Text = textBoxXMNIn.Text.Trim(' ');
        textBoxXMNIn.SelectionStart = textBoxXMNIn.Text.Length;
        if (buttonXMNIn.Enabled) buttonXMNIn_Click();
      }
    }

    private void textBoxXMNOut_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        if (buttonXMNOut.Enabled) buttonXMNOut_Click();
      }
    }

    /// <summary>
    /// Same trailing-space apply for the output number box.
    /// </summary>
    private void textBoxXMNOut_TextChanged(object sender, System.EventArgs e)
    {
      if (Common.running) return;

      textBoxXMNOut.Text = textBoxXMNOut.Text.TrimStart(' ');
      int isp;
      string text;
      text = textBoxXMNOut.Text;
      isp = text.Length;
      if (isp == 0)
      {
        buttonXMNOut.Enabled = true;
        return;
      }
      if (text[isp-1] == ' ')
      {
        textBoxXMNOut.Text = textBoxXMNOut.Text.Trim(' ');
        textBoxXMNOut.SelectionStart = textBoxXMNOut.Text.Length;
        if (buttonXMNOut.Enabled) buttonXMNOut_Click();
      }
    }

    /// <summary>
    /// When the run window is no longer up, this window clears the open flag and closes itself.
    /// Otherwise it refreshes.
    /// </summary>
    private void timerConfig_Tick(object sender, System.EventArgs e)
    {
      if (!Global.runFormUp)
      {
        Common.configUp = false;
        Dispose();
        return;
      }
      timerConfig_Tick();
    }

    /// <summary>
    /// Redraws every label and toggle from shared state on each tick, so values changed by other
    /// code show within about half a second.
    /// </summary>
    private void timerConfig_Tick()
    {
      labelSelectedFile.Text = "Selected file: " + Common.selectFile;
      labelFilePath.Text = "File path: " + System.Environment.CurrentDirectory;

      DisplayAllowFHT();
      DisplayAutoD();
      DisplayBaseI();
      DisplayBaseO();
      DisplayDegMode();
      DisplayDiagOn();
      DisplayFMB();
      DisplayFMC();
      DisplayForceFHT();
      DisplayFRound();
      DisplayFTn();
      DisplayLog();
      DisplayLogName();
      DisplayMaxDis();
      DisplayMMax();
      DisplayMuDpG();
      DisplayPri();
      DisplayQuiet();
      DisplaySaveTop();
      DisplayScieN();
      DisplayXMCIn();
      DisplayXMLOut();
      DisplayXMNIn();
      DisplayXMNOut();

      // While an operation runs, buttons that change directories, sizes, files or configuration
      // are disabled.
      if ( Common.running)
        {
        this.buttonChangeDir.Enabled = false;
        this.buttonFMC.Enabled = false;
        this.buttonMMax.Enabled = false;
        this.buttonRestoreConfig.Enabled = false;
        this.buttonSaveConfig.Enabled = false;
        this.buttonXMCIn.Enabled = false;
        this.buttonXMLOut.Enabled = false;
        this.buttonXMNIn.Enabled = false;
        this.buttonXMNOut.Enabled = false;
        }
      else
        {
        // When idle, all of those buttons except FMC and MMax are re-enabled unconditionally.
        // Those two are left to the calls below, which enable them only if their box text is
        // valid.
        this.buttonChangeDir.Enabled = true;
        this.buttonRestoreConfig.Enabled = true;
        this.buttonSaveConfig.Enabled = true;
        this.buttonXMCIn.Enabled = true;
        this.buttonXMLOut.Enabled = true;
        this.buttonXMNIn.Enabled = true;
        this.buttonXMNOut.Enabled = true;
        }

      if( !Common.running )
      {
        this.textBoxFMC_TextChanged();
	    this.textBoxMMax_TextChanged();
        }
    }

		/// <summary>
		/// Covers closing by the title bar or system menu, so the flag is cleared on every way out
		/// and Config can open a new window.
		/// </summary>
		private void ConfigForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Common.configUp = false;
		}
	}
}

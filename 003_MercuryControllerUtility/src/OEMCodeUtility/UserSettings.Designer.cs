namespace OEMCodeUtility
{
  partial class UserSettings
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserSettings));
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.TextCmdDir = new System.Windows.Forms.Button();
      this.label8 = new System.Windows.Forms.Label();
      this.scpSysDir = new System.Windows.Forms.Button();
      this.label4 = new System.Windows.Forms.Label();
      this.SIODir = new System.Windows.Forms.Button();
      this.PanelDir = new System.Windows.Forms.Button();
      this.CmdExeDir = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.CommandModeGroup = new System.Windows.Forms.GroupBox();
      this.ModecfgCmnd = new System.Windows.Forms.RadioButton();
      this.ModeStringCmd = new System.Windows.Forms.RadioButton();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.label6 = new System.Windows.Forms.Label();
      this.ComboDebugLevel = new System.Windows.Forms.ComboBox();
      this.label5 = new System.Windows.Forms.Label();
      this.panel1 = new System.Windows.Forms.Panel();
      this.groupBox4 = new System.Windows.Forms.GroupBox();
      this.ChooseFont = new System.Windows.Forms.Button();
      this.label9 = new System.Windows.Forms.Label();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.label7 = new System.Windows.Forms.Label();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.fontDialog1 = new System.Windows.Forms.FontDialog();
      this.FontText = new System.Windows.Forms.TextBox();
      this.textLinuxServer = new System.Windows.Forms.TextBox();
      this.chkLinuxTester = new System.Windows.Forms.CheckBox();
      this.chkAlwaysDebugOnStart = new System.Windows.Forms.CheckBox();
      this.TextBoxDebugFile = new System.Windows.Forms.TextBox();
      this.TextCmdDirectory = new System.Windows.Forms.TextBox();
      this.SIOFWDirectory = new System.Windows.Forms.TextBox();
      this.PanelFWDirectory = new System.Windows.Forms.TextBox();
      this.CmdDirectory = new System.Windows.Forms.TextBox();
      this.scpSys = new System.Windows.Forms.TextBox();
      this.groupBox1.SuspendLayout();
      this.CommandModeGroup.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.panel1.SuspendLayout();
      this.groupBox4.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.TextCmdDirectory);
      this.groupBox1.Controls.Add(this.TextCmdDir);
      this.groupBox1.Controls.Add(this.label8);
      this.groupBox1.Controls.Add(this.SIOFWDirectory);
      this.groupBox1.Controls.Add(this.PanelFWDirectory);
      this.groupBox1.Controls.Add(this.CmdDirectory);
      this.groupBox1.Controls.Add(this.scpSys);
      this.groupBox1.Controls.Add(this.scpSysDir);
      this.groupBox1.Controls.Add(this.label4);
      this.groupBox1.Controls.Add(this.SIODir);
      this.groupBox1.Controls.Add(this.PanelDir);
      this.groupBox1.Controls.Add(this.CmdExeDir);
      this.groupBox1.Controls.Add(this.label3);
      this.groupBox1.Controls.Add(this.label2);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Location = new System.Drawing.Point(7, 145);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(534, 183);
      this.groupBox1.TabIndex = 0;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Default Directories";
      // 
      // TextCmdDir
      // 
      this.TextCmdDir.Location = new System.Drawing.Point(458, 79);
      this.TextCmdDir.Name = "TextCmdDir";
      this.TextCmdDir.Size = new System.Drawing.Size(63, 25);
      this.TextCmdDir.TabIndex = 16;
      this.TextCmdDir.Text = "Browse...";
      this.toolTip1.SetToolTip(this.TextCmdDir, "Set Default Directory for loading executable command files.");
      this.TextCmdDir.UseVisualStyleBackColor = true;
      this.TextCmdDir.Click += new System.EventHandler(this.TextCmdDir_Click);
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(14, 85);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(121, 13);
      this.label8.TabIndex = 14;
      this.label8.Text = "Command File Directory:";
      this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // scpSysDir
      // 
      this.scpSysDir.Location = new System.Drawing.Point(460, 18);
      this.scpSysDir.Name = "scpSysDir";
      this.scpSysDir.Size = new System.Drawing.Size(62, 25);
      this.scpSysDir.TabIndex = 7;
      this.scpSysDir.Text = "Browse...";
      this.toolTip1.SetToolTip(this.scpSysDir, "Select Directory to Load scp_sys.ini from");
      this.scpSysDir.UseVisualStyleBackColor = true;
      this.scpSysDir.Click += new System.EventHandler(this.scpSysDir_Click);
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(15, 24);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(120, 13);
      this.label4.TabIndex = 9;
      this.label4.Text = "SCP_SYS.INI Directory:";
      this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // SIODir
      // 
      this.SIODir.Location = new System.Drawing.Point(459, 144);
      this.SIODir.Name = "SIODir";
      this.SIODir.Size = new System.Drawing.Size(63, 23);
      this.SIODir.TabIndex = 13;
      this.SIODir.Text = "Browse...";
      this.toolTip1.SetToolTip(this.SIODir, "Select Default Directory to load SIO firmware files.");
      this.SIODir.UseVisualStyleBackColor = true;
      this.SIODir.Click += new System.EventHandler(this.SIODir_Click);
      // 
      // PanelDir
      // 
      this.PanelDir.Location = new System.Drawing.Point(459, 113);
      this.PanelDir.Name = "PanelDir";
      this.PanelDir.Size = new System.Drawing.Size(63, 25);
      this.PanelDir.TabIndex = 11;
      this.PanelDir.Text = "Browse...";
      this.toolTip1.SetToolTip(this.PanelDir, "Select Default Directory to load firmware files.");
      this.PanelDir.UseVisualStyleBackColor = true;
      this.PanelDir.Click += new System.EventHandler(this.PanelDir_Click);
      // 
      // CmdExeDir
      // 
      this.CmdExeDir.Location = new System.Drawing.Point(459, 48);
      this.CmdExeDir.Name = "CmdExeDir";
      this.CmdExeDir.Size = new System.Drawing.Size(63, 25);
      this.CmdExeDir.TabIndex = 9;
      this.CmdExeDir.Text = "Browse...";
      this.toolTip1.SetToolTip(this.CmdExeDir, "Set Default Directory for loading executable command files.");
      this.CmdExeDir.UseVisualStyleBackColor = true;
      this.CmdExeDir.Click += new System.EventHandler(this.CmdExeDir_Click);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(15, 149);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(118, 13);
      this.label3.TabIndex = 2;
      this.label3.Text = "SIO Firmware Directory:";
      this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(15, 119);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(127, 13);
      this.label2.TabIndex = 1;
      this.label2.Text = "Panel Firmware Directory:";
      this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(15, 54);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(85, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Ini File Directory:";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // CommandModeGroup
      // 
      this.CommandModeGroup.Controls.Add(this.ModecfgCmnd);
      this.CommandModeGroup.Controls.Add(this.ModeStringCmd);
      this.CommandModeGroup.Location = new System.Drawing.Point(7, 5);
      this.CommandModeGroup.Name = "CommandModeGroup";
      this.CommandModeGroup.Size = new System.Drawing.Size(216, 70);
      this.CommandModeGroup.TabIndex = 3;
      this.CommandModeGroup.TabStop = false;
      this.CommandModeGroup.Text = "Command Mode";
      this.toolTip1.SetToolTip(this.CommandModeGroup, "Selects which internal mode to use for sending commands to panel.\r\nThis is for internal use only.");
      // 
      // ModecfgCmnd
      // 
      this.ModecfgCmnd.AutoSize = true;
      this.ModecfgCmnd.Location = new System.Drawing.Point(18, 41);
      this.ModecfgCmnd.Name = "ModecfgCmnd";
      this.ModecfgCmnd.Size = new System.Drawing.Size(137, 17);
      this.ModecfgCmnd.TabIndex = 1;
      this.ModecfgCmnd.TabStop = true;
      this.ModecfgCmnd.Text = "Use scpCfgCmnd Mode";
      this.ModecfgCmnd.UseVisualStyleBackColor = true;
      // 
      // ModeStringCmd
      // 
      this.ModeStringCmd.AutoSize = true;
      this.ModeStringCmd.Location = new System.Drawing.Point(18, 19);
      this.ModeStringCmd.Name = "ModeStringCmd";
      this.ModeStringCmd.Size = new System.Drawing.Size(129, 17);
      this.ModeStringCmd.TabIndex = 0;
      this.ModeStringCmd.TabStop = true;
      this.ModeStringCmd.Text = "Use String Commands";
      this.ModeStringCmd.UseVisualStyleBackColor = true;
      this.ModeStringCmd.CheckedChanged += new System.EventHandler(this.cmdModeString_CheckChanged);
      // 
      // groupBox3
      // 
      this.groupBox3.Controls.Add(this.chkAlwaysDebugOnStart);
      this.groupBox3.Controls.Add(this.TextBoxDebugFile);
      this.groupBox3.Controls.Add(this.label6);
      this.groupBox3.Controls.Add(this.ComboDebugLevel);
      this.groupBox3.Controls.Add(this.label5);
      this.groupBox3.Location = new System.Drawing.Point(229, 5);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new System.Drawing.Size(312, 92);
      this.groupBox3.TabIndex = 4;
      this.groupBox3.TabStop = false;
      this.groupBox3.Text = "Debug Options";
      this.toolTip1.SetToolTip(this.groupBox3, "Select Debug Levels and file name.\r\nCurrently only Debug On and Debug Off are supported.");
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(8, 19);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(68, 13);
      this.label6.TabIndex = 3;
      this.label6.Text = "Debug Level";
      // 
      // ComboDebugLevel
      // 
      this.ComboDebugLevel.DisplayMember = "1";
      this.ComboDebugLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ComboDebugLevel.DropDownWidth = 195;
      this.ComboDebugLevel.FormattingEnabled = true;
      this.ComboDebugLevel.Items.AddRange(new object[] {
        "Debug Off",
        "Debug On",
        "Debug On with Command File",
        "Debug To Debugger"});
      this.ComboDebugLevel.Location = new System.Drawing.Point(107, 15);
      this.ComboDebugLevel.Name = "ComboDebugLevel";
      this.ComboDebugLevel.Size = new System.Drawing.Size(195, 21);
      this.ComboDebugLevel.TabIndex = 2;
      this.ComboDebugLevel.ValueMember = "1";
      this.ComboDebugLevel.SelectedIndexChanged += new System.EventHandler(this.ComboDebugLevel_SelectedIndexChanged);
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(8, 46);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(92, 13);
      this.label5.TabIndex = 1;
      this.label5.Text = "Debug File Name:";
      this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panel1
      // 
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panel1.Controls.Add(this.groupBox4);
      this.panel1.Controls.Add(this.groupBox2);
      this.panel1.Controls.Add(this.groupBox3);
      this.panel1.Controls.Add(this.CommandModeGroup);
      this.panel1.Controls.Add(this.groupBox1);
      this.panel1.Location = new System.Drawing.Point(4, 6);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(550, 381);
      this.panel1.TabIndex = 5;
      // 
      // groupBox4
      // 
      this.groupBox4.Controls.Add(this.ChooseFont);
      this.groupBox4.Controls.Add(this.FontText);
      this.groupBox4.Controls.Add(this.label9);
      this.groupBox4.Location = new System.Drawing.Point(11, 334);
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.Size = new System.Drawing.Size(534, 39);
      this.groupBox4.TabIndex = 6;
      this.groupBox4.TabStop = false;
      this.groupBox4.Text = "Display Font";
      // 
      // ChooseFont
      // 
      this.ChooseFont.Location = new System.Drawing.Point(454, 10);
      this.ChooseFont.Name = "ChooseFont";
      this.ChooseFont.Size = new System.Drawing.Size(63, 23);
      this.ChooseFont.TabIndex = 14;
      this.ChooseFont.Text = "Font...";
      this.toolTip1.SetToolTip(this.ChooseFont, "Change the font used in the display grid");
      this.ChooseFont.UseVisualStyleBackColor = true;
      this.ChooseFont.Click += new System.EventHandler(this.ChooseFont_Click);
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Location = new System.Drawing.Point(8, 16);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(68, 13);
      this.label9.TabIndex = 0;
      this.label9.Text = "Display Font:";
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.textLinuxServer);
      this.groupBox2.Controls.Add(this.label7);
      this.groupBox2.Controls.Add(this.chkLinuxTester);
      this.groupBox2.Location = new System.Drawing.Point(7, 103);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(534, 38);
      this.groupBox2.TabIndex = 5;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "Linux Test Mode";
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(224, 18);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(100, 13);
      this.label7.TabIndex = 1;
      this.label7.Text = "Linux Server Name:";
      this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // toolTip1
      // 
      this.toolTip1.IsBalloon = true;
      this.toolTip1.ToolTipTitle = "Customize User Settings";
      // 
      // FontText
      // 
      this.FontText.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::OEMCodeUtility.Properties.Settings.Default, "DisplayFont", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.FontText.Location = new System.Drawing.Point(140, 14);
      this.FontText.Name = "FontText";
      this.FontText.Size = new System.Drawing.Size(307, 20);
      this.FontText.TabIndex = 1;
      this.FontText.Text = global::OEMCodeUtility.Properties.Settings.Default.DisplayFont;
      // 
      // textLinuxServer
      // 
      this.textLinuxServer.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::OEMCodeUtility.Properties.Settings.Default, "LinuxServerName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.textLinuxServer.Location = new System.Drawing.Point(327, 13);
      this.textLinuxServer.Name = "textLinuxServer";
      this.textLinuxServer.Size = new System.Drawing.Size(195, 20);
      this.textLinuxServer.TabIndex = 5;
      this.textLinuxServer.Text = global::OEMCodeUtility.Properties.Settings.Default.LinuxServerName;
      this.toolTip1.SetToolTip(this.textLinuxServer, "Enter Linux Server Name");
      // 
      // chkLinuxTester
      // 
      this.chkLinuxTester.AutoSize = true;
      this.chkLinuxTester.Checked = global::OEMCodeUtility.Properties.Settings.Default.EnableLinuxTester;
      this.chkLinuxTester.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::OEMCodeUtility.Properties.Settings.Default, "EnableLinuxTester", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.chkLinuxTester.Location = new System.Drawing.Point(18, 16);
      this.chkLinuxTester.Name = "chkLinuxTester";
      this.chkLinuxTester.Size = new System.Drawing.Size(120, 17);
      this.chkLinuxTester.TabIndex = 4;
      this.chkLinuxTester.Text = "Enable Linux Tester";
      this.toolTip1.SetToolTip(this.chkLinuxTester, "Check to Enable Linux Tester (factory only)");
      this.chkLinuxTester.UseVisualStyleBackColor = true;
      this.chkLinuxTester.CheckedChanged += new System.EventHandler(this.EnableLinuxTest_CheckedChanged);
      // 
      // chkAlwaysDebugOnStart
      // 
      this.chkAlwaysDebugOnStart.AutoSize = true;
      this.chkAlwaysDebugOnStart.Checked = global::OEMCodeUtility.Properties.Settings.Default.AlwaysLogOnStartup;
      this.chkAlwaysDebugOnStart.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::OEMCodeUtility.Properties.Settings.Default, "AlwaysLogOnStartup", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.chkAlwaysDebugOnStart.Location = new System.Drawing.Point(13, 68);
      this.chkAlwaysDebugOnStart.Name = "chkAlwaysDebugOnStart";
      this.chkAlwaysDebugOnStart.Size = new System.Drawing.Size(198, 17);
      this.chkAlwaysDebugOnStart.TabIndex = 4;
      this.chkAlwaysDebugOnStart.Text = "Always Log to Debug File on Startup";
      this.toolTip1.SetToolTip(this.chkAlwaysDebugOnStart, "Log to Debug File on Startup Regardless of Previous Settings");
      this.chkAlwaysDebugOnStart.UseVisualStyleBackColor = true;
      // 
      // TextBoxDebugFile
      // 
      this.TextBoxDebugFile.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::OEMCodeUtility.Properties.Settings.Default, "DebugFileName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.TextBoxDebugFile.Location = new System.Drawing.Point(107, 42);
      this.TextBoxDebugFile.Name = "TextBoxDebugFile";
      this.TextBoxDebugFile.Size = new System.Drawing.Size(195, 20);
      this.TextBoxDebugFile.TabIndex = 3;
      this.TextBoxDebugFile.Text = global::OEMCodeUtility.Properties.Settings.Default.DebugFileName;
      // 
      // TextCmdDirectory
      // 
      this.TextCmdDirectory.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::OEMCodeUtility.Properties.Settings.Default, "TextCommandDirectory", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.TextCmdDirectory.Location = new System.Drawing.Point(144, 81);
      this.TextCmdDirectory.Name = "TextCmdDirectory";
      this.TextCmdDirectory.Size = new System.Drawing.Size(306, 20);
      this.TextCmdDirectory.TabIndex = 17;
      this.TextCmdDirectory.Text = global::OEMCodeUtility.Properties.Settings.Default.TextCommandDirectory;
      // 
      // SIOFWDirectory
      // 
      this.SIOFWDirectory.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::OEMCodeUtility.Properties.Settings.Default, "SIOFWDirectory", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.SIOFWDirectory.Location = new System.Drawing.Point(144, 145);
      this.SIOFWDirectory.Name = "SIOFWDirectory";
      this.SIOFWDirectory.Size = new System.Drawing.Size(307, 20);
      this.SIOFWDirectory.TabIndex = 12;
      this.SIOFWDirectory.Text = global::OEMCodeUtility.Properties.Settings.Default.SIOFWDirectory;
      // 
      // PanelFWDirectory
      // 
      this.PanelFWDirectory.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::OEMCodeUtility.Properties.Settings.Default, "FirmwareDirectory", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.PanelFWDirectory.Location = new System.Drawing.Point(144, 115);
      this.PanelFWDirectory.Name = "PanelFWDirectory";
      this.PanelFWDirectory.Size = new System.Drawing.Size(307, 20);
      this.PanelFWDirectory.TabIndex = 10;
      this.PanelFWDirectory.Text = global::OEMCodeUtility.Properties.Settings.Default.FirmwareDirectory;
      // 
      // CmdDirectory
      // 
      this.CmdDirectory.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::OEMCodeUtility.Properties.Settings.Default, "ExeFileDirectory", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.CmdDirectory.Location = new System.Drawing.Point(144, 50);
      this.CmdDirectory.Name = "CmdDirectory";
      this.CmdDirectory.Size = new System.Drawing.Size(307, 20);
      this.CmdDirectory.TabIndex = 8;
      this.CmdDirectory.Text = global::OEMCodeUtility.Properties.Settings.Default.ExeFileDirectory;
      // 
      // scpSys
      // 
      this.scpSys.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::OEMCodeUtility.Properties.Settings.Default, "SCP_SYSDirectory", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this.scpSys.Location = new System.Drawing.Point(144, 20);
      this.scpSys.Name = "scpSys";
      this.scpSys.ShortcutsEnabled = false;
      this.scpSys.Size = new System.Drawing.Size(307, 20);
      this.scpSys.TabIndex = 6;
      this.scpSys.Text = global::OEMCodeUtility.Properties.Settings.Default.SCP_SYSDirectory;
      // 
      // UserSettings
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(557, 399);
      this.Controls.Add(this.panel1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "UserSettings";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Modify User Settings";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UserSettings_FormClosing);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.CommandModeGroup.ResumeLayout(false);
      this.CommandModeGroup.PerformLayout();
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.groupBox4.ResumeLayout(false);
      this.groupBox4.PerformLayout();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Button SIODir;
    private System.Windows.Forms.Button PanelDir;
    private System.Windows.Forms.Button CmdExeDir;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button scpSysDir;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.GroupBox CommandModeGroup;
    private System.Windows.Forms.RadioButton ModecfgCmnd;
    private System.Windows.Forms.RadioButton ModeStringCmd;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.ComboBox ComboDebugLevel;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.CheckBox chkLinuxTester;
    private System.Windows.Forms.TextBox textLinuxServer;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.TextBox TextBoxDebugFile;
    private System.Windows.Forms.TextBox scpSys;
    private System.Windows.Forms.TextBox CmdDirectory;
    private System.Windows.Forms.TextBox SIOFWDirectory;
    private System.Windows.Forms.TextBox PanelFWDirectory;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Button TextCmdDir;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.TextBox TextCmdDirectory;
    private System.Windows.Forms.GroupBox groupBox4;
    private System.Windows.Forms.Button ChooseFont;
    private System.Windows.Forms.TextBox FontText;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.FontDialog fontDialog1;
    private System.Windows.Forms.CheckBox chkAlwaysDebugOnStart;
  }
}

namespace OEMCodeUtility
{
    partial class Form1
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
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.executeFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scpFirmwareMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sioFirmwareMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.autoStartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.autoStopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkScpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pauseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.linuxMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.linuxStartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.linuxStopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.linuxLocalMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.linuxGameUnitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.linuxFlorenceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commandPanel = new System.Windows.Forms.Panel();
            this.commandText = new System.Windows.Forms.TextBox();
            this.intervalLabel = new System.Windows.Forms.Label();
            this.autoInterval = new System.Windows.Forms.NumericUpDown();
            this.sendButton = new System.Windows.Forms.Button();
            this.gridMessages = new System.Windows.Forms.DataGridView();
            this.timeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.messageColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.commStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.scpIdStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tickStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tagStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.reportingStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.menuStrip1.SuspendLayout();
            this.commandPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.autoInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridMessages)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu,
            this.toolsMenu,
            this.linuxMenu});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(800, 24);
            // 
            // fileMenu
            // 
            this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.executeFileMenuItem,
            this.scpFirmwareMenuItem,
            this.sioFirmwareMenuItem,
            this.settingsMenuItem,
            this.exitMenuItem});
            this.fileMenu.Name = "fileMenu";
            this.fileMenu.Text = "&File";
            // 
            // executeFileMenuItem
            // 
            this.executeFileMenuItem.Image = global::OEMCodeUtility.Properties.Resources.Execute;
            this.executeFileMenuItem.Name = "executeFileMenuItem";
            this.executeFileMenuItem.Text = "&Execute Command File...";
            this.executeFileMenuItem.Click += new System.EventHandler(this.executeFileMenuItem_Click);
            // 
            // scpFirmwareMenuItem
            // 
            this.scpFirmwareMenuItem.Name = "scpFirmwareMenuItem";
            this.scpFirmwareMenuItem.Text = "SCP &Firmware...";
            this.scpFirmwareMenuItem.Click += new System.EventHandler(this.scpFirmwareMenuItem_Click);
            // 
            // sioFirmwareMenuItem
            // 
            this.sioFirmwareMenuItem.Name = "sioFirmwareMenuItem";
            this.sioFirmwareMenuItem.Text = "SI&O Firmware...";
            this.sioFirmwareMenuItem.Click += new System.EventHandler(this.sioFirmwareMenuItem_Click);
            // 
            // settingsMenuItem
            // 
            this.settingsMenuItem.Name = "settingsMenuItem";
            this.settingsMenuItem.Text = "&Settings...";
            this.settingsMenuItem.Click += new System.EventHandler(this.settingsMenuItem_Click);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // toolsMenu
            // 
            this.toolsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.autoStartMenuItem,
            this.autoStopMenuItem,
            this.checkScpMenuItem,
            this.pauseMenuItem});
            this.toolsMenu.Name = "toolsMenu";
            this.toolsMenu.Text = "&Tools";
            // 
            // autoStartMenuItem
            // 
            this.autoStartMenuItem.Image = global::OEMCodeUtility.Properties.Resources.Clock;
            this.autoStartMenuItem.Name = "autoStartMenuItem";
            this.autoStartMenuItem.Text = "Start &Auto Command";
            this.autoStartMenuItem.Click += new System.EventHandler(this.autoStartMenuItem_Click);
            // 
            // autoStopMenuItem
            // 
            this.autoStopMenuItem.Enabled = false;
            this.autoStopMenuItem.Name = "autoStopMenuItem";
            this.autoStopMenuItem.Text = "St&op Auto Command";
            this.autoStopMenuItem.Click += new System.EventHandler(this.autoStopMenuItem_Click);
            // 
            // checkScpMenuItem
            // 
            this.checkScpMenuItem.Name = "checkScpMenuItem";
            this.checkScpMenuItem.Text = "&Check SCP";
            this.checkScpMenuItem.Click += new System.EventHandler(this.checkScpMenuItem_Click);
            // 
            // pauseMenuItem
            // 
            this.pauseMenuItem.CheckOnClick = true;
            this.pauseMenuItem.Name = "pauseMenuItem";
            this.pauseMenuItem.Text = "&Pause Reporting";
            this.pauseMenuItem.Click += new System.EventHandler(this.pauseMenuItem_Click);
            // 
            // linuxMenu
            // 
            this.linuxMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.linuxStartMenuItem,
            this.linuxStopMenuItem,
            this.linuxLocalMenuItem,
            this.linuxGameUnitMenuItem,
            this.linuxFlorenceMenuItem});
            this.linuxMenu.Name = "linuxMenu";
            this.linuxMenu.Text = "&Linux Test";
            // 
            // linuxStartMenuItem
            // 
            this.linuxStartMenuItem.Name = "linuxStartMenuItem";
            this.linuxStartMenuItem.Text = "&Start Linux Test";
            this.linuxStartMenuItem.Click += new System.EventHandler(this.linuxStartMenuItem_Click);
            // 
            // linuxStopMenuItem
            // 
            this.linuxStopMenuItem.Enabled = false;
            this.linuxStopMenuItem.Name = "linuxStopMenuItem";
            this.linuxStopMenuItem.Text = "S&top Linux Test";
            this.linuxStopMenuItem.Click += new System.EventHandler(this.linuxStopMenuItem_Click);
            // 
            // linuxLocalMenuItem
            // 
            this.linuxLocalMenuItem.Name = "linuxLocalMenuItem";
            this.linuxLocalMenuItem.Tag = OEMCodeUtility.commandTestCodes.localTest;
            this.linuxLocalMenuItem.Text = "Local Connection Test (200)";
            this.linuxLocalMenuItem.Click += new System.EventHandler(this.linuxTestMenuItem_Click);
            // 
            // linuxGameUnitMenuItem
            // 
            this.linuxGameUnitMenuItem.Name = "linuxGameUnitMenuItem";
            this.linuxGameUnitMenuItem.Tag = OEMCodeUtility.commandTestCodes.gameUnitTest;
            this.linuxGameUnitMenuItem.Text = "Game Unit Connection Test (201)";
            this.linuxGameUnitMenuItem.Click += new System.EventHandler(this.linuxTestMenuItem_Click);
            // 
            // linuxFlorenceMenuItem
            // 
            this.linuxFlorenceMenuItem.Name = "linuxFlorenceMenuItem";
            this.linuxFlorenceMenuItem.Tag = OEMCodeUtility.commandTestCodes.florenceTest;
            this.linuxFlorenceMenuItem.Text = "Florence Connection Test (202)";
            this.linuxFlorenceMenuItem.Click += new System.EventHandler(this.linuxTestMenuItem_Click);
            // 
            // commandPanel
            // 
            this.commandPanel.Controls.Add(this.commandText);
            this.commandPanel.Controls.Add(this.intervalLabel);
            this.commandPanel.Controls.Add(this.autoInterval);
            this.commandPanel.Controls.Add(this.sendButton);
            this.commandPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.commandPanel.Name = "commandPanel";
            this.commandPanel.Size = new System.Drawing.Size(800, 30);
            // 
            // commandText
            // 
            this.commandText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.commandText.Location = new System.Drawing.Point(4, 5);
            this.commandText.Name = "commandText";
            this.commandText.Size = new System.Drawing.Size(520, 20);
            this.commandText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.commandText_KeyDown);
            // 
            // intervalLabel
            // 
            this.intervalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.intervalLabel.Location = new System.Drawing.Point(530, 8);
            this.intervalLabel.Name = "intervalLabel";
            this.intervalLabel.Size = new System.Drawing.Size(90, 16);
            this.intervalLabel.Text = "Auto every (ms):";
            // 
            // autoInterval
            // 
            this.autoInterval.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.autoInterval.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            this.autoInterval.Location = new System.Drawing.Point(622, 5);
            this.autoInterval.Maximum = new decimal(new int[] { 3600000, 0, 0, 0 });
            this.autoInterval.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.autoInterval.Name = "autoInterval";
            this.autoInterval.Size = new System.Drawing.Size(80, 20);
            this.autoInterval.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            // 
            // sendButton
            // 
            this.sendButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sendButton.Location = new System.Drawing.Point(710, 4);
            this.sendButton.Name = "sendButton";
            this.sendButton.Size = new System.Drawing.Size(84, 22);
            this.sendButton.Text = "Send";
            this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
            // 
            // gridMessages
            // 
            this.gridMessages.AllowUserToAddRows = false;
            this.gridMessages.AllowUserToDeleteRows = false;
            this.gridMessages.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.timeColumn,
            this.messageColumn});
            this.gridMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridMessages.Name = "gridMessages";
            this.gridMessages.ReadOnly = true;
            this.gridMessages.RowHeadersVisible = false;
            this.gridMessages.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // timeColumn
            // 
            this.timeColumn.HeaderText = "Time";
            this.timeColumn.Name = "timeColumn";
            this.timeColumn.Width = 100;
            // 
            // messageColumn
            // 
            this.messageColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.messageColumn.HeaderText = "Message";
            this.messageColumn.Name = "messageColumn";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.commStatus,
            this.scpIdStatus,
            this.tickStatus,
            this.tagStatus,
            this.reportingStatus,
            this.progressBar});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // commStatus
            // 
            this.commStatus.Image = global::OEMCodeUtility.Properties.Resources.NoComm;
            this.commStatus.Name = "commStatus";
            this.commStatus.Text = "No Comm";
            // 
            // scpIdStatus
            // 
            this.scpIdStatus.Name = "scpIdStatus";
            this.scpIdStatus.Text = "SCP: -";
            // 
            // tickStatus
            // 
            this.tickStatus.Name = "tickStatus";
            this.tickStatus.Text = "Tick: -";
            // 
            // tagStatus
            // 
            this.tagStatus.Name = "tagStatus";
            this.tagStatus.Text = "Tag: -";
            // 
            // reportingStatus
            // 
            this.reportingStatus.Name = "reportingStatus";
            this.reportingStatus.Text = "Reporting";
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            this.progressBar.Step = 1;
            this.progressBar.Visible = false;
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.gridMessages);
            this.Controls.Add(this.commandPanel);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "OEM Code Utility";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.commandPanel.ResumeLayout(false);
            this.commandPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.autoInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridMessages)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileMenu;
        private System.Windows.Forms.ToolStripMenuItem executeFileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scpFirmwareMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sioFirmwareMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsMenu;
        private System.Windows.Forms.ToolStripMenuItem autoStartMenuItem;
        private System.Windows.Forms.ToolStripMenuItem autoStopMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkScpMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pauseMenuItem;
        private System.Windows.Forms.ToolStripMenuItem linuxMenu;
        private System.Windows.Forms.ToolStripMenuItem linuxStartMenuItem;
        private System.Windows.Forms.ToolStripMenuItem linuxStopMenuItem;
        private System.Windows.Forms.ToolStripMenuItem linuxLocalMenuItem;
        private System.Windows.Forms.ToolStripMenuItem linuxGameUnitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem linuxFlorenceMenuItem;
        private System.Windows.Forms.Panel commandPanel;
        private System.Windows.Forms.TextBox commandText;
        private System.Windows.Forms.Label intervalLabel;
        private System.Windows.Forms.NumericUpDown autoInterval;
        private System.Windows.Forms.Button sendButton;
        private System.Windows.Forms.DataGridView gridMessages;
        private System.Windows.Forms.DataGridViewTextBoxColumn timeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn messageColumn;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel commStatus;
        private System.Windows.Forms.ToolStripStatusLabel scpIdStatus;
        private System.Windows.Forms.ToolStripStatusLabel tickStatus;
        private System.Windows.Forms.ToolStripStatusLabel tagStatus;
        private System.Windows.Forms.ToolStripStatusLabel reportingStatus;
        private System.Windows.Forms.ToolStripProgressBar progressBar;
    }
}

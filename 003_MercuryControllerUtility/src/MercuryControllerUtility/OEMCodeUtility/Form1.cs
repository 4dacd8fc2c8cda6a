/*
 * Runs the utility's window. It subscribes to ServiceSCP's events on the UI thread, loads
 * scpd_net.dll, starts ServiceSCP.DoWork on a background thread and, if a directory is configured,
 * executes its scp_sys.ini. Commands from the text box and from command files go through
 * SendCommand, and the menus drive the service directly. On closing, the service is stopped, the
 * worker is joined while messages are pumped, command 203 is sent, the driver is freed and the
 * window placement is saved.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Mercury.ScpdNet.Wrapper;
using OEMCodeUtility.Properties;

namespace OEMCodeUtility
{
    /// <summary>
    /// Main window: shows what ServiceSCP reports, sends commands typed or read from a command file
    /// (string or struct mode, Settings.CommandModeString), and runs the driver's reply loop on a worker thread.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// Once the grid holds 5000 rows, each new message first removes row 0, so the grid never
        /// grows past this count.
        /// </summary>
        private const int MaxGridRows = 5000;

        /// <summary>
        /// Created on the UI thread and shared: DoWork runs on worker, while the form's handlers
        /// call its command methods.
        /// </summary>
        internal readonly ServiceSCP service;
        private Thread worker;
        /// <summary>
        /// Handle from SCPConfig.LoadLibrary; it is IntPtr.Zero when scpd_net.dll was not found,
        /// and it is passed to FreeLibrary on closing either way.
        /// </summary>
        private IntPtr driver;
        /// <summary>
        /// Last SCP number reported by changeScpId, "0" until then; the firmware menu items put it
        /// into the command lines they build.
        /// </summary>
        private string scpId = "0";

        public Form1(string[] cmdLineArgs)
        {
            InitializeComponent();
            // Mono saves a setting that still holds its default as an empty value: give each one its value
            foreach (SettingsProperty property in Settings.Default.Properties)
                Settings.Default[property.Name] = Settings.Default[property.Name];
            Icon = Resources.MercuryLogo;
            gridMessages.Font = DisplayFont(Settings.Default.DisplayFont);
            linuxMenu.Visible = Settings.Default.EnableLinuxTester;
            // A saved size with zero width or height keeps the designer's start position and size;
            // otherwise the saved location and size are restored.
            if (Settings.Default.FormSize.Width > 0 && Settings.Default.FormSize.Height > 0)
            {
                StartPosition = FormStartPosition.Manual;
                Location = Settings.Default.FormLocation;
                Size = Settings.Default.FormSize;
            }
            WindowState = Settings.Default.FormState;

            service = new ServiceSCP();     // here, on the UI thread: its events are marshalled to this thread
            service.NewMessage += (s, e) => AddMessage(e.Time, e.Message, Color.Empty);
            service.NAKMessage += (s, e) => AddMessage(e.Time, e.Message, Color.Red);
            service.changeTitle += (s, e) => Text = "OEM Code Utility - " + e.Message.Trim();
            service.changeScpId += (s, e) => { scpId = e.Message; scpIdStatus.Text = "SCP: " + e.Message; };
            service.TickCount += (s, e) => tickStatus.Text = String.Format("Tick: {0} ms", e.lValue);
            service.ReportingStatusChanged += (s, e) => { pauseMenuItem.Checked = !e.Value; reportingStatus.Text = e.Value ? "Reporting" : "Paused"; };
            service.CommStatusChanged += service_CommStatusChanged;
            service.CommandTag += (s, e) => tagStatus.Text = String.Format("Tag: {0} {1}", e.Tag, e.Status == SCPDLL.SEQ_STS_OK ? "ok" : e.Status == SCPDLL.SEQ_STS_NAK ? "NAK" : "discarded");
            // Wraps back to Minimum when the bar is already full, so the steps keep showing for
            // any number of increments.
            service.IncrementProgressBar += (s, e) => { if (progressBar.Value >= progressBar.Maximum) progressBar.Value = progressBar.Minimum; progressBar.PerformStep(); };
            service.ShowProgressBar += (s, e) => { progressBar.Value = progressBar.Minimum; progressBar.Visible = e.Value; };
            service.SIOCommOffline += (s, e) => { progressBar.Visible = false; AddMessage(null, "SIO communication offline", Color.Red); };
        }

        /// <summary>
        /// Splits at the last comma: "Microsoft Sans Serif, 8.25" gives the family "Microsoft Sans
        /// Serif" and size 8.25, with '.' as the decimal point in any locale. No comma, a leading
        /// comma, or an unparsable or non-positive size falls back to SystemFonts.DefaultFont.
        /// </summary>
        private static Font DisplayFont(string setting)
        {
            // "Microsoft Sans Serif, 8.25" (default) or "Name,8.25" (as UserSettings writes it)
            int comma = setting.LastIndexOf(',');
            float size;
            if (comma > 0 && float.TryParse(setting.Substring(comma + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out size) && size > 0)
                return new Font(setting.Substring(0, comma).Trim(), size);
            return SystemFonts.DefaultFont;
        }

        /// <summary>
        /// The driver is loaded and debug logging is set up before the reply thread starts, and
        /// scp_sys.ini runs last, once that thread is running.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // A missing library is only reported in the grid; startup goes on.
            driver = SCPConfig.LoadLibrary(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "scpd_net.dll"));
            if (driver == IntPtr.Zero)
                AddMessage(null, "Mercury driver not found (scpd_net.dll)", Color.Red);
            if (Settings.Default.AlwaysLogOnStartup)
                SCPDLL.scpDebugSetFile(Settings.Default.DebugLevel, Settings.Default.DebugFileName);

            worker = new Thread(service.DoWork) { IsBackground = true, Name = "SCP replies" };
            worker.Start();

            // An empty SCP_SYSDirectory skips the file even if scp_sys.ini exists in the working
            // directory, because Path.Combine("", name) is just the name.
            string scpSysIni = Path.Combine(Settings.Default.SCP_SYSDirectory, "scp_sys.ini");
            if (Settings.Default.SCP_SYSDirectory.Length > 0 && File.Exists(scpSysIni))
                ExecuteFile(scpSysIni);
        }

        /// <summary>
        /// Autocommand and the Linux test stop before the worker is asked to stop; StopLinux is
        /// called only while the Stop item is enabled, which linuxStartMenuItem_Click sets after a
        /// successful start.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            service.StopAutoCommand();
            if (linuxStopMenuItem.Enabled)
                service.StopLinux();
            service.RequestStop();
            while (worker != null && !worker.Join(20))
                Application.DoEvents();     // the worker may be waiting in DelegateMarshaler.Invoke for this thread
            // The 203 command goes out after the worker has ended, and FreeLibrary comes after it.
            service.SendSCPCfgCommandEx(203);
            SCPConfig.FreeLibrary(driver);

            // A minimized window is saved as Normal so it does not reopen minimized; when the
            // window is not Normal, RestoreBounds supplies its normal-state location and size.
            Settings.Default.FormState = WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState;
            Settings.Default.FormLocation = WindowState == FormWindowState.Normal ? Location : RestoreBounds.Location;
            Settings.Default.FormSize = WindowState == FormWindowState.Normal ? Size : RestoreBounds.Size;
            Settings.Default.Save();
        }

        /// <summary>
        /// A null time becomes the local time in the same "MM/dd HH:mm:ss" form as controller
        /// times, and Color.Empty keeps the grid's default color.
        /// </summary>
        private void AddMessage(string time, string message, Color color)
        {
            if (gridMessages.Rows.Count >= MaxGridRows)
                gridMessages.Rows.RemoveAt(0);
            int row = gridMessages.Rows.Add(time ?? DateTime.Now.ToString("MM/dd HH:mm:ss"), message);
            if (!color.IsEmpty)
                gridMessages.Rows[row].DefaultCellStyle.ForeColor = color;
            gridMessages.CurrentCell = gridMessages.Rows[row].Cells[0];     // scrolls to the newest line
        }

        /// <summary>
        /// Any status other than COMM_ONLINE shows as offline; for example, SCP 3 offline gives
        /// "SCP-3 Offline" with the NoComm image.
        /// </summary>
        private void service_CommStatusChanged(object sender, CommStatusEventArgs e)
        {
            bool online = e.Status == SCPDLL.COMM_ONLINE;
            commStatus.Image = online ? Resources.Comm : Resources.NoComm;
            commStatus.Text = String.Format("SCP-{0} {1}", e.ScpId, online ? "Online" : "Offline");
        }

        /// <summary>Sends one command line the way the settings say: text to the driver's parser, or parsed here into a command structure.</summary>
        private bool SendCommand(string command)
        {
            // In string mode the driver parses the text and its result is returned as it is, with
            // no failure line added here.
            if (Settings.Default.CommandModeString)
                return service.SendSCPConfigCommand(command);
            bool sent = new ParseCommand().scpParseCommand(command);
            if (!sent)
                AddMessage(null, "Command failed: " + command, Color.Red);
            return sent;
        }

        /// <summary>
        /// Reads the whole file at once and sends each trimmed, non-empty line that does not start
        /// with # in order; a failed line does not stop the rest.
        /// </summary>
        internal void ExecuteFile(string fileName)
        {
            AddMessage(null, "Executing command file " + fileName, Color.Empty);
            foreach (string line in File.ReadAllLines(fileName))
            {
                string command = line.Trim();
                if (command.Length > 0 && !command.StartsWith("#"))
                    SendCommand(command);
            }
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            if (commandText.Text.Trim().Length > 0)
                SendCommand(commandText.Text.Trim());
        }

        private void commandText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                sendButton_Click(sender, e);
            }
        }

        private void executeFileMenuItem_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Title = "Execute Command File", InitialDirectory = Settings.Default.ExeFileDirectory })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    ExecuteFile(dialog.FileName);
            }
        }

        private void scpFirmwareMenuItem_Click(object sender, EventArgs e)
        {
            // CC_FIRMWARE: 206 scp_number file_name; put in the command box to be checked and sent
            using (var dialog = new OpenFileDialog { Title = "SCP Firmware File", InitialDirectory = Settings.Default.FirmwareDirectory })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    commandText.Text = String.Format("206 {0} {1}", scpId, dialog.FileName);
            }
        }

        private void sioFirmwareMenuItem_Click(object sender, EventArgs e)
        {
            // CC_SIOHEX: 328 scp_number sio_number file_name
            using (var dialog = new OpenFileDialog { Title = "SIO Firmware File", InitialDirectory = Settings.Default.SIOFWDirectory })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    commandText.Text = String.Format("328 {0} 0 {1}", scpId, dialog.FileName);
            }
        }

        private void settingsMenuItem_Click(object sender, EventArgs e)
        {
            using (var dialog = new UserSettings())
                dialog.ShowDialog(this);
            // Read again after the dialog closes, so a change to EnableLinuxTester shows or hides
            // the Linux menu at once.
            linuxMenu.Visible = Settings.Default.EnableLinuxTester;
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// An empty command box starts nothing; otherwise the autoInterval value is passed as a
        /// double and only the Stop item is left enabled.
        /// </summary>
        private void autoStartMenuItem_Click(object sender, EventArgs e)
        {
            if (commandText.Text.Trim().Length == 0)
                return;
            service.StartAutoCommand(commandText.Text.Trim(), (double)autoInterval.Value);
            autoStartMenuItem.Enabled = false;
            autoStopMenuItem.Enabled = true;
        }

        private void autoStopMenuItem_Click(object sender, EventArgs e)
        {
            service.StopAutoCommand();
            AddMessage(null, "Autocommand stopped", Color.Empty);
            autoStartMenuItem.Enabled = true;
            autoStopMenuItem.Enabled = false;
        }

        private void checkScpMenuItem_Click(object sender, EventArgs e)
        {
            service.RequestCheckSCP();
        }

        private void pauseMenuItem_Click(object sender, EventArgs e)
        {
            // Asks for the opposite of the checked state: a checked (paused) item requests
            // reporting on, and the check mark then follows ReportingStatusChanged.
            service.SetReportingMode(!pauseMenuItem.Checked);
        }

        private void linuxStartMenuItem_Click(object sender, EventArgs e)
        {
            bool started = service.StartLinux();
            AddMessage(null, started ? "Linux test connected to " + Settings.Default.LinuxServerName : "Linux test not started", Color.Empty);
            linuxStartMenuItem.Enabled = !started;
            linuxStopMenuItem.Enabled = started;
        }

        private void linuxStopMenuItem_Click(object sender, EventArgs e)
        {
            service.StopLinux();
            AddMessage(null, "Linux test stopped", Color.Empty);
            linuxStartMenuItem.Enabled = true;
            linuxStopMenuItem.Enabled = false;
        }

        private void linuxTestMenuItem_Click(object sender, EventArgs e)
        {
            // Each Linux test menu item carries its commandTestCodes value in Tag, which is sent
            // as an int.
            var code = (commandTestCodes)((ToolStripMenuItem)sender).Tag;
            if (!service.SendSCPConfigCommand((int)code))
                AddMessage(null, "Linux test " + (int)code + " not sent", Color.Red);
        }
    }
}

/*
 * Runs main-window tests on one dedicated STA thread that drains a shared work queue, so the
 * windows, timers and event handlers of every test share a single thread. Each test instance
 * creates its own temporary folder with a one-controller file, points SCPD_SIM_DIR at it and sends
 * config command 203 to the driver, and Dispose reverses this. While a test waits, Pump keeps that
 * thread's message loop running, because the service's events wait for this thread and would stall
 * if it simply blocked.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Mercury.ScpdNet.Wrapper;
using OEMCodeUtility;
using OEMCodeUtility.Properties;
using Xunit;

namespace Program.Tests.OemCodeUtility
{
    // The jobs that live in the main window itself (Form1), under Xvfb.
    [Collection("Mercury driver stand-in")]
    public class MainWindowTests : IDisposable
    {
        // Mono marshals every WindowsFormsSynchronizationContext call to the one thread that made the first control:
        // all window tests run on this one thread, as a program has one UI thread.
        private static readonly BlockingCollection<Action> uiWork = new BlockingCollection<Action>();
        /// <summary>
        /// Static initializers run in textual order, so uiWork already exists when this starts the
        /// thread; if the two fields were swapped, the thread could enumerate a null queue.
        /// </summary>
        private static readonly Thread uiThread = StartUiThread();

        private static Thread StartUiThread()
        {
            // Background thread, so the process can exit while it is still blocked in
            // GetConsumingEnumerable. Nothing calls CompleteAdding, so the loop lasts as long as
            // the process.
            var thread = new Thread(() => { foreach (Action work in uiWork.GetConsumingEnumerable()) work(); }) { IsBackground = true, Name = "window tests" };
            // Windows Forms controls and modal dialogs need a single-threaded apartment, and it
            // must be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return thread;
        }

        private static void OnUiThread(Action test)
        {
            // The exception is captured on the UI thread and rethrown here, so xUnit reports it on
            // the test thread with its original stack trace.
            ExceptionDispatchInfo error = null;
            var done = new ManualResetEventSlim();
            uiWork.Add(() =>
            {
                try { test(); }
                catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                finally { done.Set(); }
            });
            // Waits at most 120000 ms, which is two minutes. On timeout the work may still be
            // running and will hold up every later queued test.
            Assert.True(done.Wait(120000), "window test did not finish on " + uiThread.Name);
            if (error != null)
                error.Throw();
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "oemcodeutility-" + Guid.NewGuid().ToString("N"));

        public MainWindowTests()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "scpd_sim_controllers.txt"), "1 123456 2 7 11264 1.29.120\n");
            Environment.SetEnvironmentVariable("SCPD_SIM_DIR", folder);
            // The environment variable is set first, so the command sent here sees the new folder.
            SCPDLL.scpConfigCommand("203");
        }

        public void Dispose()
        {
            SCPDLL.scpConfigCommand("203");
            Environment.SetEnvironmentVariable("SCPD_SIM_DIR", null);
            // A locked or vanished file must not fail a test that has already passed, so
            // IOException is ignored.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        // ServiceSCP's events wait for this thread: run its message loop until the condition holds
        private static void Pump(Func<bool> done, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(15);
            // Polls every 10 ms for up to 15 seconds.
            while (!done() && DateTime.Now < end)
            {
                // Runs the queued messages, so handlers marshalled to this thread can execute
                // while it waits.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // Checks once more after the loop, so a condition that turns true on the last pass
            // still counts.
            Assert.True(done(), what);
        }

        [Fact]
        public void CommandFileRunsAndRepliesArriveOnTheWindowThread()
        {
            OnUiThread(() =>
            {
                string commandFile = Path.Combine(folder, "online.txt");
                // The file contains a comment line and a blank line, and the command log is
                // checked at the end to confirm the comment was never sent.
                File.WriteAllText(commandFile, "# driver, channel, SCP 1\n11 1 32 255 255\n12 1 4 0 0 2000\n1013 1 0 0 5\n207 1 1\n\n401 1\n");
                var messages = new List<string>();
                var threads = new HashSet<int>();
                var form = new Form1(new string[0]);
                form.service.NewMessage += (s, e) => { messages.Add(e.Message); threads.Add(Thread.CurrentThread.ManagedThreadId); };
                // Every handler records its thread id, so the test can confirm all of them ran on
                // the window thread.
                form.service.ReportingStatusChanged += (s, e) => threads.Add(Thread.CurrentThread.ManagedThreadId);
                try
                {
                    form.Show();
                    form.ExecuteFile(commandFile);
                    // The expected acknowledgement uses the tag of the 401 posted from the file,
                    // read through SCPDLL.
                    Pump(() => messages.Any(m => m.Contains("Command delivery: SCP-1, tag = " + SCPDLL.scpGetTagLastPosted(1) + ", ok")), "401 acknowledged");
                    Assert.Contains(messages, m => m.StartsWith("SCP-1, ID=2"));
                    Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, threads);
                    Assert.DoesNotContain("#", File.ReadAllText(Path.Combine(folder, "scpd_sim_commands.log")));
                }
                finally
                {
                    form.Close();
                }
            });
        }

        [Fact]
        public void SettingsDialogSavesAndTheWindowReadsThemBack()
        {
            OnUiThread(() =>
            {
                var settings = Settings.Default;
                // These values are kept so that finally can restore and save them, because the
                // dialog writes to the persisted settings.
                bool commandModeString = settings.CommandModeString, linuxTester = settings.EnableLinuxTester;
                string linuxServer = settings.LinuxServerName;
                // Starting with the Linux tester disabled means the Linux menu is hidden at first,
                // and that hidden state is asserted before the dialog opens.
                settings.EnableLinuxTester = false;
                var form = new Form1(new string[0]);
                bool edited = false;
                // A Windows Forms timer fires on this thread, including while the settings
                // dialog's modal loop is running, which is how it reaches the dialog.
                var closer = new System.Windows.Forms.Timer { Interval = 200 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        if (open is UserSettings && !edited)
                        {
                            // The flag makes the edit happen only once, even if the dialog is
                            // still open on a later tick.
                            edited = true;
                            ((RadioButton)open.Controls.Find("ModecfgCmnd", true)[0]).Checked = true;
                            ((CheckBox)open.Controls.Find("chkLinuxTester", true)[0]).Checked = true;
                            open.Controls.Find("textLinuxServer", true)[0].Text = "127.0.0.1";
                            // Closing is deferred until after this tick, because the dialog then
                            // shows a message box whose modal loop would otherwise run inside the
                            // tick.
                            open.BeginInvoke(new Action(open.Close));       // its message box comes up outside this tick
                        }
                        else if (open != form && !(open is UserSettings))
                            open.BeginInvoke(new Action(open.Close));       // "Personal Settings Saved"
                    }
                };
                try
                {
                    form.Show();
                    var linuxMenu = (ToolStripMenuItem)form.MainMenuStrip.Items["linuxMenu"];
                    Assert.False(linuxMenu.Available);
                    closer.Start();
                    ((ToolStripMenuItem)form.MainMenuStrip.Items["fileMenu"]).DropDownItems["settingsMenuItem"].PerformClick();
                    // The assertions below depend on the click returning only after the dialog and
                    // its message box have closed.
                    closer.Stop();
                    Assert.True(edited);
                    Assert.True(linuxMenu.Available);
                    // Reload reads the stored values back, so the checks confirm that the dialog
                    // saved them rather than only changing them in memory.
                    settings.Reload();
                    Assert.False(settings.CommandModeString);
                    Assert.True(settings.EnableLinuxTester);
                    Assert.Equal("127.0.0.1", settings.LinuxServerName);
                }
                finally
                {
                    closer.Dispose();
                    form.Close();
                    // The original settings are restored and saved even if an assertion failed.
                    settings.CommandModeString = commandModeString;
                    settings.EnableLinuxTester = linuxTester;
                    settings.LinuxServerName = linuxServer;
                    settings.Save();
                }
            });
        }
    }
}

/*
 * Hosts the Mercury CIM as a Windows service, or in the foreground with RunConsole, and calls
 * Lifecycle.Startup on a separate thread and Lifecycle.ShutDown on stop. A failed startup stops
 * the host by itself. Every log line is appended to a .log file beside the executable. It is also
 * echoed to the console in console mode; otherwise only warnings also go to the event log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;

namespace MercuryCim
{
    public class MercuryCimService : ServiceBase
    {
        /// <summary>
        /// Static, so that log writes from the start thread, the stop path and the signal thread
        /// never interleave in the file.
        /// </summary>
        private static readonly object _logLock = new object();
        private Thread _startThread;
        private bool _console;
        /// <summary>
        /// Written on the start thread and read by OnStop on another thread.
        /// </summary>
        private volatile bool _started;
        /// <summary>
        /// In console mode, setting this event is the only way RunConsole goes on to OnStop.
        /// </summary>
        private readonly ManualResetEvent _stopRequested = new ManualResetEvent(false);

        public MercuryCimService()
        {
            ServiceName = "SMS_Mercury_CIM_Service";
            CanShutdown = true;
        }

        /// <summary>
        /// For example, X.exe gives X.log in the same folder.
        /// </summary>
        public static string LogFileName => Path.ChangeExtension(Application.ExecutablePath, "log");

        private void AppendLog(string text, bool isWarning, bool isEmphasis = false)
        {
            lock (_logLock)
            {
                // Warnings are marked with ">" and emphasised text with "*** ". The event log gets
                // the text without these marks.
                string line = string.Format("{0:G}: {1}{2}", DateTime.Now, isWarning ? ">" : "", isEmphasis ? "*** " + text : text);
                File.AppendAllText(LogFileName, line + Environment.NewLine);
                if (_console)
                    Console.WriteLine(line);
                else if (isWarning)
                    EventLog.WriteEntry(text, EventLogEntryType.Warning);
            }
        }

        private void ShowException(Exception except, string methodName = "", bool isWarning = false, bool isEmphasis = false)
        {
            AppendLog(methodName + " Exception: " + except.Message, isWarning, isEmphasis);
            // The first line already holds the outer message, so only inner messages are added.
            // The stack trace of every level is indented below it.
            for (Exception inner = except; inner != null; inner = inner.InnerException)
            {
                if (inner != except)
                    AppendLog("  " + inner.Message, isWarning);
                if (inner.StackTrace != null)
                    AppendLog("   " + inner.StackTrace.Replace("\n", "\n   "), isWarning);
            }
        }

        // Lifecycle first, then the start (on its own thread: it waits for the SMS System Processor)
        protected override void OnStart(string[] args)
        {
            Lifecycle.Initialize(AppendLog, ShowException);
            _startThread = new Thread(() =>
            {
                try
                {
                    AppendLog("Service Start - Version " + Application.ProductVersion, true);
                    _started = Lifecycle.Startup(Properties.Settings.Default.LogEventsAndUpdates);
                }
                catch (Exception ex)
                {
                    ShowException(ex, "Startup", true);
                }
                // When a stop is already under way (ShuttingDown), nothing more is done; otherwise
                // console mode wakes RunConsole and service mode requests a stop.
                if (!_started && !Lifecycle.ShuttingDown)
                {
                    AppendLog("Start-up failed: the service stops", true);
                    if (_console) _stopRequested.Set(); else Stop();
                }
            });
            _startThread.Start();
        }

        protected override void OnStop()
        {
            Lifecycle.ShuttingDown = true;
            // When Stop() is called from the start thread, OnStop runs on that thread, and joining
            // it would wait forever.
            if (_startThread != null && _startThread != Thread.CurrentThread)
                _startThread.Join();
            AppendLog("Service Stopping", true);
            // ShutDown is called only after Startup has reported success.
            if (_started)
                Lifecycle.ShutDown();
            AppendLog("Service Stopped", true);
        }

        protected override void OnShutdown()
        {
            OnStop();
        }

        // -console: OnStart, then OnStop on Enter, Ctrl-C or (under Mono) SIGTERM
        public void RunConsole()
        {
            _console = true;
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; _stopRequested.Set(); };
            const string monoPosix = ", Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756";
            // This is null when the Mono.Posix assembly cannot be loaded, and then there is no
            // SIGTERM handling.
            Type unixSignal = Type.GetType("Mono.Unix.UnixSignal" + monoPosix);
            if (unixSignal != null)
            {
                // UnixSignal is a WaitHandle that becomes signalled when SIGTERM arrives.
                var sigterm = (WaitHandle)Activator.CreateInstance(unixSignal, Enum.Parse(Type.GetType("Mono.Unix.Native.Signum" + monoPosix), "SIGTERM"));
                new Thread(() => { sigterm.WaitOne(); _stopRequested.Set(); }) { IsBackground = true }.Start();
            }
            OnStart(new string[0]);
            // A null ReadLine, at the end of redirected input, does not stop the host; only Ctrl-C
            // or SIGTERM can then stop it.
            new Thread(() => { if (Console.ReadLine() != null) _stopRequested.Set(); }) { IsBackground = true }.Start();
            _stopRequested.WaitOne();
            OnStop();
        }
    }
}

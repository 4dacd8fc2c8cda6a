/*
 * Hosts the bridge as a Windows service. OnStart turns first-letter flags into static options and
 * creates a ServiceClass. ServiceClass checks the settings and starts a worker thread, which hands
 * logging callbacks to Lifecycle, calls Lifecycle.Startup, polls a volatile flag until Stop sets
 * it, then calls Lifecycle.ShutDown. Log text goes under one shared lock to a .log file beside the
 * executable, and optionally to the Windows event log. OnStop and OnShutdown set Stopping while
 * they stop the ServiceClass, and the worker's final step checks that flag before it stops the
 * service itself. RunConsole drives the same OnStart and OnStop when no service manager is
 * present.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ServiceProcess;
using System.IO;
using System.Threading;
using System.Net;

namespace DSRBridge
{
    public class SMS_DSR_Bridge_Service : ServiceBase
    {
        /// <summary>
        /// One static lock serializes every file append and event-log write. Monitor locks are
        /// re-entrant, so the exception overload can call the string overload while it already
        /// holds the lock.
        /// </summary>
        private static readonly Object _eventLock = new object();
        /// <summary>
        /// Volatile because the worker thread reads it. It stays false until OnStart sets it, and
        /// any message logged before then is dropped.
        /// </summary>
        private volatile bool _messageLogging;
        protected bool MessageLogging
        {
            get => this._messageLogging;
            set => this._messageLogging = value;
        }
        private ServiceClass _serviceClass;

        private bool _stopping = false;
        protected bool Stopping
        {
            get => this._stopping;
            set => this._stopping = value;
        }

        /// <summary>
        /// Writes the context line, then each exception in the InnerException chain from the
        /// outermost inwards. Messages are indented two spaces and stack-trace lines three. Holding
        /// the lock across the loop keeps one exception's lines together in the file. Stop runs
        /// only after the lock is released.
        /// </summary>
        public void LogMessage(Exception ex, string context = "", bool logToWindows = false, bool terminateService = false)
        {
            lock (_eventLock)
            {
                LogMessage(context + " Exception: ", logToWindows);
                for (Exception innerException = ex; innerException != null; innerException = innerException.InnerException)
                {
                    LogMessage("  " + innerException.Message, logToWindows);
                    if (innerException.StackTrace != null)
                    {
                        LogMultiLineMessage(innerException.StackTrace, logToWindows);
                    }
                }
            }

            if (terminateService)
            {
                Stop();
            }
        }

        /// <summary>
        /// Splits on '\n' only, so a trailing '\r' stays on each piece. Pieces that are blank after
        /// trimming are then skipped by LogMessage.
        /// </summary>
        private void LogMultiLineMessage(string multiLineMessage, bool logToWindows)
        {
            foreach (string message in multiLineMessage.Split(new char[] { '\n' }))
            {
                LogMessage("   " + message, logToWindows);
            }
        }

        protected void LogMessage(string message, bool logToWindows = false)
        {
            lock (_eventLock)
            {
                if (this.MessageLogging == false || message.Trim() == "")
                {
                    return;
                }
                // Lines also sent to the event log get a leading '>' in the file. For example,
                // "Service Stopping" appears as "<time>: >Service Stopping".
                if (logToWindows)
                {
                    vi_EventLog.WriteEntry(message);
                    message = message.Insert(0, ">");
                }
                // Replaces the executable's extension: C:\Svc\Bridge.exe logs to
                // C:\Svc\Bridge.log. The file is opened and closed for each message, so no handle
                // is held between writes.
                string filePath = Path.ChangeExtension(Application.ExecutablePath, "log");
                StreamWriter textFile = File.AppendText(filePath);
                try
                {
                    string dataString = string.Format("{0:G}: {1}", DateTime.Now, message);
                    textFile.WriteLine(dataString);
                }
                finally
                {
                    textFile.Close();
                }
            }
        }

        private static string GetAssemblyAttribute<T>(Func<T, string> value) where T : Attribute
        {
            T attribute = (T)Attribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(T));
            return value.Invoke(attribute);
        }

        /// <summary>
        /// Registers the source under a log named after the assembly's Company attribute if the
        /// source does not exist yet. It returns an EventLog for the local machine (".").
        /// </summary>
        private static EventLog SetupEventLog()
        {
            string assemblyCompany = GetAssemblyAttribute<System.Reflection.AssemblyCompanyAttribute>(a => a.Company);
            string vi_Source = "DSR Bridge Service";
            if (!EventLog.SourceExists(vi_Source))
            {
                EventLog.CreateEventSource(vi_Source, assemblyCompany);
            }
            return new EventLog(assemblyCompany, ".", vi_Source);
        }
        private static EventLog vi_EventLog;

        /// <summary>
        /// Static options that OnStart sets from its arguments and the worker passes to
        /// Lifecycle.Startup. OnStart only ever sets them to true.
        /// </summary>
        static bool clearAllOnStart = false;
        static bool logEventsAndUpdates = true;
        static bool noContinueIfExceptionDuringRemove = false;
        private System.ComponentModel.IContainer components = null;

        public SMS_DSR_Bridge_Service()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the first start builds a ServiceClass; a later OnStart while one exists does
        /// nothing. Flags are matched on their first letter in any case, so "clear" and "c" both
        /// set clearAllOnStart.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            base.OnStart(args);
            if (_serviceClass is null)
            {
                _serviceClass = new ServiceClass(this);
                MessageLogging = true;
                foreach (string s in args)
                {
                    if (s.ToUpper().StartsWith("C"))
                    {
                        clearAllOnStart = true;
                    }
                    if (s.ToUpper().StartsWith("L"))
                    {
                        logEventsAndUpdates = true;
                    }
                    if (s.ToUpper().StartsWith("N"))
                    {
                        noContinueIfExceptionDuringRemove = true;
                    }
                }
                // Start returns false if a thread already exists or the settings check fails; Stop
                // then ends the service.
                if (!_serviceClass.Start())
                {
                    Stop();
                }
            }
        }

        // Console start: stops on Enter, on SIGTERM (Mono's UnixSignal, where there is one) or when the service stops itself
        public void RunConsole(string[] args)
        {
            // Enter is read on a background thread so the loop can also watch the other exit
            // conditions. If ReadLine returns null because input is closed, the event is never
            // set.
            OnStart(args);
            var enter = new ManualResetEvent(false);
            new Thread(() => { if (Console.ReadLine() != null) enter.Set(); }) { IsBackground = true }.Start();
            // UnixSignal is found by reflection so the assembly loads without Mono.Posix. When the
            // type is missing, an unset ManualResetEvent is used, which never fires.
            Type unixSignal = Type.GetType("Mono.Unix.UnixSignal, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            WaitHandle sigterm = unixSignal == null ? new ManualResetEvent(false)
                : (WaitHandle)Activator.CreateInstance(unixSignal, Enum.Parse(unixSignal.Assembly.GetType("Mono.Unix.Native.Signum"), "SIGTERM"));
            // Polls about every 200 ms through the signal wait. It ends when StopServiceClass has
            // cleared _serviceClass, when Enter is pressed, or on SIGTERM.
            while (_serviceClass != null && !enter.WaitOne(0) && !sigterm.WaitOne(200)) { }
            OnStop();
            // This timer thread is a background thread, so it does not keep the process alive. If
            // a foreground thread such as the worker is still running, it forces exit code 1 after
            // 20 seconds.
            new Thread(() => { Thread.Sleep(20000); Environment.Exit(1); }) { IsBackground = true }.Start(); // a start still retrying SQL
        }

        /// <summary>
        /// Stopping is true only while this call runs; the worker reads it in its finally block.
        /// </summary>
        private void StopServiceClass()
        {
            if (!(_serviceClass is null))
            {
                try
                {
                    this.Stopping = true;
                    _serviceClass.Stop();
                    _serviceClass = null;
                }
                finally
                {
                    this.Stopping = false;
                }
            }
        }

        protected override void OnStop()
        {
            StopServiceClass();
            base.OnStop();
        }

        protected override void OnShutdown()
        {
            StopServiceClass();
            base.OnShutdown();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Service Class

        protected class ServiceClass
        {
            readonly SMS_DSR_Bridge_Service _service;
            protected SMS_DSR_Bridge_Service Service
            {
                get => this._service;
            }

            /// <summary>
            /// Needs the "&lt;exe&gt;.config" file to exist and every setting to be non-empty. Each
            /// blank setting is logged before refusing, so all of them are reported at once.
            /// </summary>
            protected bool CanStart()
            {
                // Check Settings
                String settingsFile = Application.ExecutablePath + ".config";
                if (!File.Exists(settingsFile))
                {
                    Service.LogMessage($"Settings File '{settingsFile}' missing", true);
                    return false;
                }
                bool blankSetting = false;
                foreach (System.Configuration.SettingsProperty sp in Properties.Settings.Default.Properties)
                {
                    if (Properties.Settings.Default[sp.Name].ToString() == "")
                    {
                        blankSetting = true;
                        Service.LogMessage($"Setting '{ sp.Name}' cannot be blank", true);
                    }
                }
                if (blankSetting)
                {
                    Service.LogMessage("Settings file error. Cannot start service.", true);
                }
                return !blankSetting;
            }

            Thread _serviceThread = null;
            /// <summary>
            /// Volatile because Stop sets it on the service-control thread while the worker polls
            /// it.
            /// </summary>
            volatile bool _terminated = false;

            public ServiceClass(SMS_DSR_Bridge_Service service)
            {
                _service = service;
            }

            /// <summary>
            /// The event log is set up before CanStart because CanStart logs with logToWindows set
            /// to true.
            /// </summary>
            public bool Start()
            {
                if (_service is null || _serviceThread != null)
                {
                    return false;
                }
                vi_EventLog = SetupEventLog();
                if (!CanStart())
                {
                    return false;
                }
                Service.LogMessage("Service Start - Version " + Application.ProductVersion, true);
                _terminated = false;
                _serviceThread = new Thread(new ThreadStart(Execute));
                _serviceThread.Start();
                return true;
            }

            /// <summary>
            /// Only raises flags and does not wait for the worker. Lifecycle.ShuttingDown is set
            /// even when no thread was started.
            /// </summary>
            public void Stop()
            {
                Lifecycle.ShuttingDown = true;
                Service.LogMessage("Service Stopping", true);
                if (_serviceThread != null)
                {
                    _terminated = true;
                }
            }

            /// <summary>
            /// Lifecycle must be initialized with the callbacks before Startup. ShutDown runs only
            /// if Startup succeeded. The stop flag is checked every 200 ms, so a stop request is
            /// noticed within about that time.
            /// </summary>
            public void Execute()
            {
                try
                {
                    Lifecycle.Initialize(new AppendLogCallbackType(this.Service.LogMessage), new ShowExceptionCallbackType(this.Service.LogMessage), null, null);
                    if (!Lifecycle.Startup(clearAllOnStart, noContinueIfExceptionDuringRemove, logEventsAndUpdates))
                    {
                        return;
                    }
                    try
                    {
                        while (!_terminated)
                        {
                            Application.DoEvents();
                            Thread.Sleep(200);
                        }
                    }
                    finally
                    {
                        Lifecycle.ShutDown();
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is logged, to both the file and the event log; the stack
                    // trace is not.
                    Service.LogMessage("Execute Exception = " + ex.Message, true);
                }
                finally
                {
                    // If the worker ends by itself (Startup failed or an exception occurred), it
                    // stops the service, unless StopServiceClass is in progress.
                    if (!Service.Stopping)
                    {
                        Service.Stop();
                    }
                }
            }

            /// <summary>
            /// Set once when the ServiceClass is built, and lower-cased.
            /// </summary>
            protected string gHostName = Dns.GetHostName().ToLower();
        }

        #endregion

        #region ComponentDesigner generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "SMS_DSR_Bridge_Service";
            this.CanShutdown = true;
        }
        #endregion
    }
}

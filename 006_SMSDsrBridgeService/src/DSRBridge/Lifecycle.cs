/*
 * Holds the bridge's process-wide state as static fields: logging, exception and UI callbacks,
 * web-service clients, timers, lock objects, the database connection string, and the concurrent
 * queues that hand callback data to the processing side. Initialize must run first to install the
 * callbacks, since Startup logs straight away. Startup then builds the timers wired to
 * DsrInteractions handlers, reads the connection string, connects to the database and System
 * Processor, initializes the DSR side, optionally schedules the daily cleanup, and finally enables
 * queue polling and auto-sync. ShutDown unregisters the callback and disconnects both the System
 * Processor and the database.
 */
using DSRBridge.AccessControlWS;
using DSRBridge.ManagementWS;
using SMS;
using SmsRegistry;
using System;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace DSRBridge
{
    internal static class Lifecycle
    {
        /// <summary>
        /// These stay null until Initialize assigns them, so any member that logs or reports an
        /// exception needs Initialize to have run.
        /// </summary>
        public static AppendLogCallbackType AppendLog = null;
        public static ShowExceptionCallbackType ShowException = null;
        public static UpdateVisibleDoorListCallbackType UpdateVisibleDoorList = null;
        public static EventToVisibleLogCallbackType AddEventToVisibleLog = null;
        public static ManagementWS.ManagementInterfaceClient MgmtClient;
        public static AccessControlWS.AccessControlInterfaceClient AcClient;
        public static string CallbackUrl = null;
        public static bool ShuttingDown = false;
        public static Timer AutoSyncCountdown;
        public static Timer InboundQueuePolling;
        public static Timer SPConnectionRetryCountdown;
        public static System.Timers.Timer timerGrowingTablesCleanup;
        /// <summary>
        /// Null leaves the cleanup timer uncreated in Startup; otherwise it is a time of day,
        /// measured from midnight, read by SecondsToNextCleanups.
        /// </summary>
        public static TimeSpan? GrowingTablesCleanupDailyTime = null;
        public static bool NoContinueIfExceptionDuringRemove = false;
        public static bool LogEventsAndUpdates = false;
        /// <summary>
        /// Readonly, so every caller locks on the same instance.
        /// </summary>
        public static readonly object DSREventMutex = new object();
        public static readonly object DBChangeMutex = new object();
        public static string DbConnectionString;
        public static int AdoTimeoutCommandSeconds = 120;
        /// <summary>
        /// Filled from callback threads and drained elsewhere; ConcurrentQueue allows this without
        /// extra locking.
        /// </summary>
        public static ConcurrentQueue<notifyUpdated> DSR_notifyUpdatedQueue = new ConcurrentQueue<notifyUpdated>();
        public static ConcurrentQueue<newEvent> DSR_newEventQueue = new ConcurrentQueue<newEvent>();
        public static ConcurrentQueue<SMS.Transaction> SPCOMM_TransactionQueue = new ConcurrentQueue<SMS.Transaction>();
        public static ConcurrentQueue<bool> Internal_ResyncQueue = new ConcurrentQueue<bool>();

        /// <summary>
        /// Reads the attribute from the executing assembly and passes it to the selector; if the
        /// attribute is absent, the selector receives null.
        /// </summary>
        public static string GetAssemblyAttribute<T>(Func<T, string> value) where T : Attribute
        {
            T attribute = (T)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(T));
            return value(attribute);
        }

        /// <summary>
        /// Each call creates a new connection and returns it already open; the caller owns it and
        /// must dispose it, as DoGrowingTableCleanup does with using.
        /// </summary>
        public static SqlConnection SmsDbConnection()
        {
            SqlConnection conn = new SqlConnection(DbConnectionString);
            conn.Open();
            return conn;
        }

        public static bool Startup(bool clearAllOnStart = false, bool noContinueIfExceptionDuringRemove = false, bool logEventsAndUpdates = false)
        {
            // The interval is 3*60*60*1000 = 10,800,000 ms, which is three hours. These are
            // WinForms timers created disabled, so their Tick handlers run on the message-loop
            // thread.
            AutoSyncCountdown = new Timer() { Enabled = false, Interval = 3 * 60 * 60 * 1000 };
            AutoSyncCountdown.Tick += DsrInteractions.AutoSyncEventProcessor;
            InboundQueuePolling = new Timer() { Enabled = false, Interval = 100 }; // 100ms
            InboundQueuePolling.Tick += DsrInteractions.CheckInboundQueues;
            SPConnectionRetryCountdown = new Timer() { Enabled = false, Interval = 15000 }; // 15s - initial wait after service is restarted
            SPConnectionRetryCountdown.Tick += DsrInteractions.SPConnectionRetryEventProcessor;

            bool okToStart = false;

            NoContinueIfExceptionDuringRemove = noContinueIfExceptionDuringRemove;
            LogEventsAndUpdates = logEventsAndUpdates;
            AppendLog($"*** NoContinueIfExceptionDuringRemove = {NoContinueIfExceptionDuringRemove}", false);
            AppendLog($"*** LogEventsAndUpdates = {LogEventsAndUpdates}", false);
            AppendLog($"Version {Assembly.GetExecutingAssembly().GetName().Version.ToString()} - {GetAssemblyAttribute<AssemblyCopyrightAttribute>((AssemblyCopyrightAttribute a) => a.Copyright)} {GetAssemblyAttribute<AssemblyCompanyAttribute>((AssemblyCompanyAttribute a) => a.Company)} Zenbebex Industries", false);
            AppendLog($"   Managed thread id {Thread.CurrentThread.ManagedThreadId}", false);
            // If reading the connection string fails, the exception is only reported and startup
            // continues with DbConnectionString unchanged.
            try
            {
                String AssemblyName = GetAssemblyAttribute<AssemblyTitleAttribute>((AssemblyTitleAttribute a) => a.Title);
                DbConnectionString = SMSRegistryUtils.SmsDbConnectionString(AssemblyName, AdoTimeoutCommandSeconds, true);
            }
            catch (System.Exception e) { ShowException(e, "", false, false); }


            DsrInteractions.ConnectToSMSDatabase();

            // Any false result starts the retry countdown; the message shows 15000 / 1000 = 15
            // seconds.
            if (!SMSSystemProcessor.Initialize(out bool initializeException))
            {
                AppendLog($"SP API Initialization unable to connect to System Processor - is VI_SP32 Service started? - will retry in {SPConnectionRetryCountdown.Interval / 1000} seconds", true);
                SPConnectionRetryCountdown.Start();
            }

            // Because a false result always enables the countdown, DSR initialization still runs
            // when the SP is unreachable; it is skipped only when SP initialization returned true
            // while flagging an exception.
            if (!initializeException || SPConnectionRetryCountdown.Enabled) // the SP may come later: the DSR need not wait
                okToStart = DsrInteractions.Initialize(clearAllOnStart);

            if (GrowingTablesCleanupDailyTime != null)
            {
                double interval = SecondsToNextCleanups();
                // The interval is in milliseconds, hence the factor of 1000. Elapsed on this
                // System.Timers.Timer is raised on a thread-pool thread, not on the message-loop
                // thread.
                timerGrowingTablesCleanup = new System.Timers.Timer() { Interval = interval * 1000 };
                timerGrowingTablesCleanup.Elapsed += DsrInteractions.GrowingTablesCleanupEventProcessor;
                timerGrowingTablesCleanup.Start();
                AppendLog($"Next Growing Tables Cleanup: {DateTime.Now.AddSeconds(interval)}", true);
            }
            else
                AppendLog("Growing Tables Cleanup is disabled in the DSR Bridge, so Database Maintenance will handle it.  To enable, assign a value to LMSetting AssaR3/GrowingTablesCleanupDailyTime", false);


            // Polling and auto-sync are enabled last, after database and DSR setup, and regardless
            // of okToStart.
            InboundQueuePolling.Enabled = true;
            AutoSyncCountdown.Enabled = true;

            return okToStart;
        }

        /// <summary>
        /// Only stores the callbacks; Startup depends on AppendLog and ShowException being set
        /// here.
        /// </summary>
        public static void Initialize(AppendLogCallbackType appendLog, ShowExceptionCallbackType showException, UpdateVisibleDoorListCallbackType updateVisibleDoorList = null, EventToVisibleLogCallbackType addEventToVisibleLog = null)
        {
            try
            {
                AppendLog = appendLog;
                ShowException = showException;
                UpdateVisibleDoorList = updateVisibleDoorList;
                AddEventToVisibleLog = addEventToVisibleLog;
            }
            catch (System.Exception e) { ShowException(e, "", false, false); }
        }

        public static void ShutDown()
        {
            ShuttingDown = true;
            // The unregister call and the service-host release share one try block, so if
            // unregistering throws, the hosts are not released.
            if (CallbackUrl != null)
            {
                try
                {
                    MgmtClient.unRegisterCallback(CallbackUrl);
                    DsrInteractions.ReleaseServiceHosts(ref DsrInteractions.gServiceHost);
                }
                catch (Exception e) { ShowException(e, "", false, false); }
            }
            // These run even if the unregister block failed, because its exception is caught
            // above.
            SMSSystemProcessor.Disconnect(out _);
            DsrInteractions.DisconnectFromSMSDatabase();
        }

        /// <summary>
        /// Runs the cleanup stored procedure on a fresh connection that is disposed afterwards;
        /// failures are reported, not rethrown.
        /// </summary>
        internal static void DoGrowingTableCleanup()
        {
            string ME = System.Reflection.MethodBase.GetCurrentMethod().Name;
            try
            {
                string SPName = "gsp_AssaGrowingTablesCleanup";
                using (SqlConnection newConn = Lifecycle.SmsDbConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(SPName, newConn))
                    {
                        AppendLog($"{ME}: {SPName} started", false);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.ExecuteNonQuery();
                        AppendLog($"{ME}: {SPName} finished", false);
                    }
                }
            }
            catch (Exception e) { ShowException(e, ME, false, false); }
        }

        /// <summary>
        /// Makes one web call to list the access points, then one call per access point; there is
        /// no catch, so the first failure stops the loop and propagates to the caller.
        /// </summary>
        public static void EnableAllAccessPoints()
        {
            ManagementWS.AccessPoint[] ap = MgmtClient.listAllAccessPoints();
            foreach (ManagementWS.AccessPoint a in ap)
                MgmtClient.enableAccessPoint(a.id);
        }

        /// <summary>
        /// Requires GrowingTablesCleanupDailyTime to be set, because .Value throws on null.
        /// Example: a daily time of 02:00 with the time now 14:30 gives a past time today, so
        /// tomorrow 02:00 is used, which is 11.5 h = 41400 s away. Ceiling rounds fractional
        /// seconds up, so the timer never fires early.
        /// </summary>
        internal static double SecondsToNextCleanups()
        {
            TimeSpan dailyTimeToStart = GrowingTablesCleanupDailyTime.Value; ;
            DateTime nextCleanup = DateTime.Today.Add(dailyTimeToStart);
            if (nextCleanup < DateTime.Now)
                nextCleanup = nextCleanup.AddDays(1);
            return Math.Ceiling(nextCleanup.Subtract(DateTime.Now).TotalSeconds);
        }
    }
}

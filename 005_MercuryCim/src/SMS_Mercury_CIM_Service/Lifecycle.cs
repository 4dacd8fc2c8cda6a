/*
 * Holds the service's shared static state and drives its start and stop. Initialize must run
 * first, because it sets the two logging callbacks and the database connection string that
 * everything else uses. Startup then builds the timers and the settings-file watcher, waits for
 * the SMS API to connect, loads the Mercury driver, sends driver and channel setup, refreshes the
 * assigned SCPs, starts the timers and launches four background tasks. ShutDown sets ShuttingDown,
 * closes the listener, detaches SCPs, drains or resends pending SP transactions, and always
 * disconnects and disposes the SMS API in its finally block.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace MercuryCim {

    /// <summary>
    /// Signature for the host-supplied logger; the flags mark a line as a warning or as emphasised.
    /// </summary>
    public delegate void AppendLogCallbackType(string text, bool isWarning = false, bool isEmphasis = false);
    public delegate void ShowExceptionCallbackType(Exception except, string methodName = "", bool isWarning = false, bool isEmphasis = false);

    static class Lifecycle {

        /// <summary>
        /// Both callbacks stay null until Initialize assigns them, and Startup, the settings
        /// handler and ShutDown invoke them directly, so Initialize has to be called before any of
        /// these.
        /// </summary>
        public static AppendLogCallbackType AppendLog = null;
        public static ShowExceptionCallbackType ShowException = null;

        /// <summary>
        /// Marked volatile so a flag set by ShutDown on another thread is seen by Startup's connect
        /// loop, which stops retrying once it becomes true.
        /// </summary>
        public static volatile bool ShuttingDown = false;

        public static DateTime ServiceStartTime = DateTime.Now;
        /// <summary>
        /// While null, Startup creates no cleanup timer. SecondsToNextCleanups reads Value, so call
        /// it only when this is set.
        /// </summary>
        public static TimeSpan? GrowingTablesCleanupDailyTime = null;

        /// <summary>
        /// Starts from the settings file and is re-read whenever the settings-file watcher reloads
        /// the settings.
        /// </summary>
        public static bool LogEventsAndUpdates = Properties.Settings.Default.LogEventsAndUpdates;

        public static bool LogRowsForDebugPurposes = false;

        public static volatile bool TransactionLogReportingThrottled = false;

        /// <summary>
        /// This name is passed to SendDriverDefinition during Startup.
        /// </summary>
        public static string HostName = Properties.Settings.Default.UseHostAlias ? Properties.Settings.Default.HostAlias
                                        : Dns.GetHostName();

        public static readonly object mCIMEventMutex = new object();
        public static readonly object DBChangeMutex = new object();

        /// <summary>
        /// Used as the command timeout by SmsSqlCommand and passed to the connection string builder
        /// in Initialize.
        /// </summary>
        public static int AdoTimeoutCommandSeconds = 120;

        /// <summary>
        /// Both queues are drained by CheckInboundQueues, which the one-second InboundQueuePolling
        /// timer raises.
        /// </summary>
        public static System.Collections.Concurrent.ConcurrentQueue<SMS.DatabaseChangeTables>
                                  SPCOMM_DbChangeQueue = new System.Collections.Concurrent.ConcurrentQueue<SMS.DatabaseChangeTables>();
        public static System.Collections.Concurrent.ConcurrentQueue<bool>
                                  Internal_ResyncQueue = new System.Collections.Concurrent.ConcurrentQueue<bool>();

        public static Timer AutoSyncCountdown;          // for processing AutoSyncs of connected SCPs
        /// <summary>
        /// Startup sets this to three hours; zero or less leaves AutoSyncCountdown stopped.
        /// </summary>
        public static int AutoSyncTimerSeconds;

        public static Timer HeartbeatCountdown;          // for processing HeartbeatRequests to connected SCPs
        public static Task ReplyMessageTask;            // for processing RMQs received from SCPs
        public static Task DeferredReplyMessageDigestTask;  // for processing deferred RMQs once the transactions they're awaiting are confirmed to be archived

        public static Task PreDBTranTask;               // for digesting the pre-DB-Tran queue 
                                                        // the queue holds transactions that are waiting for corresponding logging to be read & acknowledged via SMS SP

        public static Task AsyncListenerTask;

        /// <summary>
        /// Created only when GrowingTablesCleanupDailyTime has a value at startup.
        /// </summary>
        public static Timer timerGrowingTablesCleanup;
        public static int HeartbeatTimerSeconds;

        public static FileSystemWatcher SettingsFileWatcher;

        public static Timer InboundQueuePolling;

        public static Timer SPConnectionRetryCountdown;

        public static bool OemCodeRelax;
        public static MercurySCP MercuryScp = new MercurySCP();
        /// <summary>
        /// Both IDs are filled by ref during Startup. HostDeviceID from the driver definition feeds
        /// the channel config call, which returns HostPortDeviceID.
        /// </summary>
        public static int HostDeviceID = 0;
        public static int HostPortDeviceID = 0;

        /// <summary>
        /// Time of the last processed settings reload; the watcher handler uses it to drop repeat
        /// events.
        /// </summary>
        private static DateTime previousSettingsReload = DateTime.Now;
        /// <summary>
        /// Set by Initialize; stays null if the registry lookup there throws.
        /// </summary>
        private static string smsDbConnectionString;

        /// <summary>
        /// Opens a new connection on every call. The caller owns it and must dispose it, as
        /// DoGrowingTableCleanup does with using.
        /// </summary>
        public static SqlConnection SmsDbConnection() {
            SqlConnection conn = new SqlConnection(smsDbConnectionString);
            conn.Open();

            return conn;
        }

        /// <summary>
        /// Applies AdoTimeoutCommandSeconds so every command built here shares the same timeout.
        /// </summary>
        public static SqlCommand SmsSqlCommand(string cmdText, SqlConnection connection) {
            return new SqlCommand(cmdText, connection) { CommandTimeout = AdoTimeoutCommandSeconds };
        }

        /// <summary>
        /// Looks up one attribute of type T on the executing assembly and hands whatever
        /// GetCustomAttribute returns to the selector, which picks the string to return.
        /// </summary>
        public static string GetAssemblyAttribute<T>(Func<T, string> value) where T : Attribute {
            T attribute = (T)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(T));
            return value(attribute);
        }

        /// <summary>
        /// Returns true only when the API connects, every driver and SCP setup step succeeds and
        /// the timers and tasks are started. A false return leaves the polling, autosync and
        /// heartbeat timers stopped.
        /// </summary>
        public static bool Startup(bool logEventsAndUpdates = false, bool oemCodeRelax = false, short oemCodeToUse = 0x2C00) {
            // 3 * 60 * 60 = 10,800 seconds; converted to milliseconds once setup succeeds.
            AutoSyncTimerSeconds = (3 * 60 * 60); // default is 3 hours, 10,800 seconds
            AutoSyncCountdown = new Timer();
            AutoSyncCountdown.Elapsed += new ElapsedEventHandler(MscDriverInteractions.AutoSyncEventProcessor);

            HeartbeatTimerSeconds = (15 * 60); // default is 15 minutes, 900 seconds
            // 15 * 60 = 900 seconds, so the timer starts with 900,000 ms; the interval is set
            // again just before the timer is started.
            HeartbeatCountdown = new Timer(HeartbeatTimerSeconds * 1000);
            HeartbeatCountdown.Elapsed += new ElapsedEventHandler(MscDriverInteractions.HeartbeatEventProcessor);

            // Watches only the application's own config file, and only for last-write changes, so
            // edits to it trigger a settings reload.
            SettingsFileWatcher = new FileSystemWatcher {
                Path = Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile),
                Filter = Path.GetFileName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile),
                NotifyFilter = NotifyFilters.LastWrite
            };
            SettingsFileWatcher.Changed += new FileSystemEventHandler(CheckIfSettingsFileHasChanged);

            SettingsFileWatcher.EnableRaisingEvents = true;
            
            // this timer runs continuously (when the service is Started) and regularly
            // checks the Internal_ResyncQueue and the SPCOMM_DbChangeQueue
            InboundQueuePolling = new Timer(1000);
            InboundQueuePolling.Elapsed += new ElapsedEventHandler(MscDriverInteractions.CheckInboundQueues);

            // Created with a 15,000 ms interval but not started in this method.
            SPConnectionRetryCountdown = new Timer(15 * 1000); // retry SP connection every 15 seconds until connected
            SPConnectionRetryCountdown.Elapsed += new ElapsedEventHandler(MscDriverInteractions.SPConnectionRetryEventProcessor);

            bool okToStart = false;
            bool exceptionOccurred = false;

            OemCodeRelax = oemCodeRelax;
            MercuryScp.scpIdList.OemCodeToUse = oemCodeToUse;

            AppendLog.Invoke("*** LogEventsAndUpdates = " + LogEventsAndUpdates.ToString(), false);

            AppendLog.Invoke(string.Format("Version {0} - {1} {2} Zenbebex Industries", Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                                           GetAssemblyAttribute((AssemblyCopyrightAttribute a) => a.Copyright),
                                           GetAssemblyAttribute((AssemblyCompanyAttribute a) => a.Company)), false);

            #region Initialize access to the SMS API connection
            // If the API cannot be initialised, Startup returns before connecting or starting
            // anything.
            if (!SMSSystemProcessor.Initialize()) {
                AppendLog.Invoke(string.Format("SMS API Initialization Failed: {0} Seconds",
                                               SPConnectionRetryCountdown.Interval / 1000), true);
                return false;
            }
            // Tracks the previous failure code so only changes are logged; a connect that fails
            // with the same code every second is logged once.
            SMS.SMSAPIReturnCode lastReturnCode = SMS.SMSAPIReturnCode.API_RETCODE_SUCCESS; ;
            // Keeps retrying until both the SP and DB links are up, sleeping one second after each
            // failed attempt, or until ShutDown sets ShuttingDown.
            while (!(SMSSystemProcessor._smsAPI.ConnectedToSP && SMSSystemProcessor._smsAPI.ConnectedToDB) && !ShuttingDown) {
                SMS.SMSAPIReturnCode returnCode = SMSSystemProcessor._smsAPI.Connect();
                if ((returnCode != SMS.SMSAPIReturnCode.API_RETCODE_SUCCESS) 
                    && (returnCode != lastReturnCode)) {
                    AppendLog.Invoke("SMSAPIReturnCode: " + returnCode.ToString(), false);
                    lastReturnCode = returnCode;
                }
                if (returnCode != SMS.SMSAPIReturnCode.API_RETCODE_SUCCESS) Thread.Sleep(1000);
            }
            #endregion
            // A shutdown during the connect wait aborts startup before the driver is touched.
            if (ShuttingDown) {
                return false;
            }

            SMSSystemProcessor.FetchLMSettings();

            // Receives error text from each setup call and is logged when that call fails.
            string wRet = null;
            if (!exceptionOccurred) {
                MscDriverInteractions.LoadMercuryDriver(out exceptionOccurred);
                //-------------------------------------------------------------
                if (!exceptionOccurred && !MercuryScp.SendDriverDefinition(HostName, ref wRet, ref HostDeviceID)) {
                    MercuryScp.LogMsg(wRet);
                    exceptionOccurred = true;
                }
                //--------------------------------------------------------------
                if (!exceptionOccurred && !MercuryScp.SendChannelConfig(HostDeviceID, ref wRet, ref HostPortDeviceID)) {
                    MercuryScp.LogMsg(wRet);
                    exceptionOccurred = true;
                }
            }
            //--------------------------------------------------------------
            // Update local data structures
            //-------------------------------------------------------------
            if (!exceptionOccurred && !MercuryScp.RefreshAssignedSCPs(ref wRet)) {
                MercuryScp.LogMsg(wRet);
                exceptionOccurred = true;
            }

            // Timers start only when every prior step succeeded.
            if (!exceptionOccurred) {   // all okay so far, therefore start autosync and checking queues for SCP instructions & DB Changes
                okToStart = true;

                InboundQueuePolling.Start();    // continue to pull instructions & requests from SMS queues
                                                // continues with FALSE param (only process incremental DB changes) until module exit
                AppendLog.Invoke("Inbound Queue Polling Started", false);

                // Interval is in milliseconds; for example 10,800 seconds becomes 10,800,000 ms.
                if (AutoSyncTimerSeconds > 0) {
                    AutoSyncCountdown.Interval = AutoSyncTimerSeconds * 1000;
                    AutoSyncCountdown.Start();
                    AppendLog.Invoke(string.Format(" Autosync Timer Period: {0} seconds", AutoSyncTimerSeconds), false);
                } else {
                    AppendLog.Invoke(string.Format(" Autosync Timer is disabled"), false);
                }

                if (HeartbeatTimerSeconds > 0) {
                    HeartbeatCountdown.Interval = HeartbeatTimerSeconds * 1000;
                    HeartbeatCountdown.Start();
                    AppendLog.Invoke(string.Format(" Heartbeat Timer Period: {0} seconds", HeartbeatTimerSeconds), false);
                } else {
                    AppendLog.Invoke(string.Format(" Heartbeat Timer is disabled"), false);
                }

                // The first interval is the number of seconds until the next daily cleanup time,
                // and the logged time is now plus that delay.
                if (GrowingTablesCleanupDailyTime != null) {
                    double nextCleanupSeconds = SecondsToNextCleanups();
                    timerGrowingTablesCleanup = new Timer { Interval = nextCleanupSeconds * 1000 };
                    timerGrowingTablesCleanup.Elapsed += new ElapsedEventHandler(MscDriverInteractions.GrowingTablesCleanupEventProcessor);
                    timerGrowingTablesCleanup.Start();
                    AppendLog.Invoke(string.Format("Next Growing Tables Cleanup: {0}", (DateTime.Now).AddSeconds(nextCleanupSeconds)), true);
                } else
                    AppendLog.Invoke("Growing Tables Cleanup is disabled in the mCIM, so Database Maintenance will handle it."
                                     + "  To enable, assign a value to LMSetting mCIM/GrowingTablesCleanupDailyTime", false);
            }

            if (!okToStart) {
                return false;
            }

            // Each task is started with Task.Run and then handed to the matching MercurySCP
            // method.
            ReplyMessageTask = Task.Run(() => MercuryScp.ProcessScpRMQueues());  // spawned thread for digesting the RMQs based on a separate queue
                                                                                 // ->this task is a placeholder even when the thread has been started
            MercurySCP.AsynchronouslyProcessRawReplyMessageQueues(ReplyMessageTask);

            DeferredReplyMessageDigestTask = Task.Run(() => MercuryScp.DigestDeferredReplyMessages());
            MercurySCP.AsynchronouslyDigestDeferredReplyMessages(DeferredReplyMessageDigestTask);

            PreDBTranTask = Task.Run(() => MercuryScp.ProcessPreDBTranQueue());     // spawned thread for digesting the PreDBTran queue
            MercurySCP.AsynchronouslyProcessPreDBTranQueue(PreDBTranTask);

            // Runs the MRO socket listener on its own task so Startup can return.
            AsyncListenerTask = Task.Run(() => SetUpAndListenforMRO());
            MercurySCP.AsynchronouslyProcessSocketListener(AsyncListenerTask);

            // Status code 1 marks startup; ShutDown sends code 2.
            MercuryScp.SendStatusTransaction("* mCIM Started Transaction Sent *", 1);

            return okToStart;
        }

        /// <summary>
        /// Schedules for the daily time today, or tomorrow if it has already passed today. For
        /// example, with the time 02:00 and now 14:30, the next run is tomorrow at 02:00, which is
        /// 41,400 seconds away. Ceiling rounds any fraction of a second up.
        /// </summary>
        public static double SecondsToNextCleanups() {
            TimeSpan dailyTime = GrowingTablesCleanupDailyTime.Value;
            DateTime nextOccurrence = DateTime.Today.Add(dailyTime);

            if (nextOccurrence < DateTime.Now)
                nextOccurrence = nextOccurrence.AddDays(1);

            return Math.Ceiling(nextOccurrence.Subtract(DateTime.Now).TotalSeconds);
        }

        /// <summary>
        /// The watcher can fire several Changed events for one save. Any event within one second
        /// after the last processed reload is dropped. Because previousSettingsReload starts at
        /// class load, a change in the first second is also ignored.
        /// </summary>
        private static void CheckIfSettingsFileHasChanged(object sender, FileSystemEventArgs e) {
            try {
                Properties.Settings settings = Properties.Settings.Default;
                DateTime thisEventTime = DateTime.Now;
                // File Watch event can fire multiple times. We only want to process the 1st firing of the event.
                if (thisEventTime.AddSeconds(-1) < previousSettingsReload) {
                    return;    // Ignore repeat firings of this event
                }

                bool previousZenbebexLogging = settings.ZenbebexLogging;
                settings.Reload();
                AppendLog.Invoke(string.Format("Settings file reloaded: {0}", e.FullPath), false);
                try {
                    // Waits 250 ms before reading the value, and on an exception waits 500 ms more
                    // and reads it again.
                    Thread.Sleep(250);
                    LogEventsAndUpdates = Properties.Settings.Default.LogEventsAndUpdates;
                } catch {
                    Thread.Sleep(500);
                    LogEventsAndUpdates = Properties.Settings.Default.LogEventsAndUpdates;
                }
                // Logs only when the reload actually flipped the flag.
                if (settings.ZenbebexLogging != previousZenbebexLogging) {
                    AppendLog.Invoke(string.Format("ZenbebexLogging.value set to {0} in settings file", settings.ZenbebexLogging), false, true);
                }
                // Updated only after a reload completes, so a reload that throws does not restart
                // the debounce window.
                previousSettingsReload = thisEventTime;
            } catch (Exception exc) {
                // Errors are logged as warnings and not rethrown, so the watcher keeps raising
                // events.
                ShowException(exc, "CheckIfSettingsFileHasChanged", true);
            }
        }

        public static AsyncListener MroListener;
        // listen on port used by Legacy's SCPCOMM32H to receive messages from PICLASS MRO
        public static void SetUpAndListenforMRO() {
            string serviceName = "geo_cm_am";
            string serviceFileName = Environment.SystemDirectory + "\\drivers\\etc\\services";
            int? serviceListenPort = GetServicesPortByName(serviceName, serviceFileName);

            if (serviceListenPort == null) {
                // Used when the file is missing or has no entry for the service.
                serviceListenPort = 5370;
                AppendLog.Invoke(string.Format("{0} not found in {1}, so default port no. used",
                                               serviceName, serviceFileName), false);
            }

            // These are static events subscribed with +=, so each call adds another set of
            // handlers.
            AsyncListener.LogMethod += AppendLog;
            AsyncListener.ExceptionLogMethod += ShowException;
            AsyncListener.URLCallBack += MercuryScp.HandleURLMRO;

            MroListener = new AsyncListener((int)serviceListenPort);     // port for MRO

            // MroListener is kept so ShutDown can close its socket.
            MroListener.RunSocket();
        }

        /// <summary>
        /// Skips lines starting with '#' and blank lines, then splits on spaces, tabs and '/'. For
        /// example "name  1234/tcp" gives [name, 1234, tcp] and returns 1234. The first matching
        /// line wins, and int.Parse throws if the port field is not a number.
        /// </summary>
        private static int? GetServicesPortByName(string serviceName, string serviceFileName) {
            const byte svcNameField = 0;
            const byte portNumberField = 1;
            if (!File.Exists(serviceFileName)) return null;
            var lines = File.ReadAllLines(serviceFileName);

            char[] fieldDelims = { ' ', '\t', '/' };
            foreach (var line in lines) {
                if (!line.StartsWith("#") && !line.Trim().Equals(string.Empty)) {
                    string[] fields = line.Split(fieldDelims, StringSplitOptions.RemoveEmptyEntries);
                    if (fields[svcNameField] == serviceName) {
                        return int.Parse(fields[portNumberField]);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Passing true, false and null to Dump lists the acknowledged, rejected and
        /// still-unanswered commands in turn.
        /// </summary>
        internal static void DumpCommandTrack() {
            AppendLog.Invoke("", false);
            AppendLog.Invoke("--- ACKed Commands ---", false);
            MercuryScp.commandTrack.Dump(true);
            AppendLog.Invoke("", false);
            AppendLog.Invoke("--- NAKed Commands ---", false);
            MercuryScp.commandTrack.Dump(false);
            AppendLog.Invoke("", false);
            AppendLog.Invoke("--- Unacknowledged Commands ---", false);
            MercuryScp.commandTrack.Dump(null);
            AppendLog.Invoke("", false);
        }

        /// <summary>
        /// Must be called before Startup. A failure building the connection string is logged with
        /// emphasis and not rethrown, leaving the string null.
        /// </summary>
        public static void Initialize(AppendLogCallbackType appendLog, ShowExceptionCallbackType showException) {
            AppendLog = appendLog;
            ShowException = showException;

            try {
                smsDbConnectionString = SmsRegistry.SMSRegistryUtils.SmsDbConnectionString(
                    GetAssemblyAttribute((AssemblyTitleAttribute a) => a.Title),
                    AdoTimeoutCommandSeconds);
            } catch (Exception except) {
                ShowException(except, "SmsDbConnectionString", isEmphasis: true);
            }
        }

        /// <summary>
        /// Setting ShuttingDown first stops a Startup still waiting on the connect loop.
        /// </summary>
        public static void ShutDown() {
            ShuttingDown = true;
            try {
                MroListener?.CloseSocket();
                SettingsFileWatcher.EnableRaisingEvents = false;
                // Messages are gathered before detaching and gathered and processed after, so
                // replies produced by the detach are also handled.
                MercuryScp.GetMercuryMessages("ShutDown - Gather Only");
                MercuryScp.DetachAllSCPs();
                MercuryScp.GetMercuryMessages("ShutDown - Gather & Process");
                MercuryScp.SendStatusTransaction("* mCIM Shutdown Transaction Sent *", 2);
                Thread.Sleep(2000);     // wait for things to settle out

                // Sends what is queued for the SP, logs what could not be sent, then counts
                // transactions the SP has not acknowledged.
                MercurySCP.ProcessSPBoundTransactionQueue();
                MercurySCP.LogAbandonedSPBoundTransactionQueue();
                int unacknowledgedCount = MercurySCP.UnacknowledgedSpCommTransactionCount();
                // After a 2 second pause, unacknowledged transactions are resent once; any still
                // unacknowledged after a further pause are written to the log.
                if (unacknowledgedCount > 0) {
                    Thread.Sleep(2000);     // wait for things to settle out
                    unacknowledgedCount = MercurySCP.ResendUnacknowledgedSpCommTransactions();
                }
                if (unacknowledgedCount > 0) {
                    Thread.Sleep(2000);     // wait for things to settle out
                    MercurySCP.LogUnacknowledgedTrnHis();
                }

                MscDriverInteractions.UnloadMercuryDriver();
            } finally {
                // Runs even if an earlier step throws, so the SMS API connection is always
                // released.
                SMSSystemProcessor.Disconnect(out bool _);
                SMSSystemProcessor._smsAPI.Dispose();
            }
        }

        /// <summary>
        /// Reloads the SCP list on demand and logs the error text if it fails.
        /// </summary>
        internal static void RefreshSCPs() {
            string wRet = null;
            if (!MercuryScp.RefreshAssignedSCPs(ref wRet)) {
                MercuryScp.LogMsg(wRet);
            }
        }

        /// <summary>
        /// Runs the cleanup stored procedure on a fresh connection with the shared command timeout.
        /// Errors are logged and not rethrown, so the timer handler calling it is not broken by a
        /// database failure.
        /// </summary>
        internal static void DoGrowingTableCleanup() {
            var thisMethod = MethodBase.GetCurrentMethod().Name;
            try {
                const string sp = "gsp_mGrowingTablesCleanup";
                using (var connection = SmsDbConnection()) {
                    using (var command = SmsSqlCommand(sp, connection)) {
                        AppendLog.Invoke(string.Format("{0}: {1} started", thisMethod, sp), false);
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        command.ExecuteNonQuery();
                        AppendLog.Invoke(string.Format("{0}: {1} finished", thisMethod, sp), false);
                    }
                }
            } catch (Exception except) {
                ShowException(except, thisMethod);
            }
        }
    }
}

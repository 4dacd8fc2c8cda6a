/*
 * Links the mCIM to the SMS System Processor through one shared SMS_API instance. Initialize
 * creates that instance once and hooks its four events. Connect, Disconnect and SendTransaction
 * then forward to it, and return API_RETCODE_ERROR_UNKNOWN while it is still null. Events from the
 * API either queue work for Lifecycle's consumers or pass the transaction on for acknowledgement.
 * FetchLMSettings reads the 'mCIM' rows of LMSettings into Lifecycle. ProcessNewReplyMessages is
 * the long-running loop that drains driver replies until shutdown.
 */
using System;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;
using SMS;
using SmsRegistry;

namespace MercuryCim
{
    // SP transactions and database changes are received here; transactions for the SP are sent from here.
    static class SMSSystemProcessor
    {
        /// <summary>
        /// Null until Initialize succeeds. Every member below checks it before use.
        /// </summary>
        public static SMS_API _smsAPI = null;
        /// <summary>
        /// Starts false, so a first event that reports "disconnected" is ignored and the first
        /// "connected" event goes through.
        /// </summary>
        private static bool _prevConnectedToSP = false;

        /// <summary>
        /// False both before Initialize and while the API reports no SP link.
        /// </summary>
        public static bool ConnectedToSP => _smsAPI != null && _smsAPI.ConnectedToSP;

        public static bool ConnectedToDB => _smsAPI != null && _smsAPI.ConnectedToDB;

        // Binds this processor to the SMS Application Processing Interface; Lifecycle.Startup connects it.
        public static bool Initialize()
        {
            try
            {
                // The null check makes repeated calls do nothing and return true, so the event
                // handlers are hooked only once.
                if (_smsAPI == null)
                {
                    // Host names, database name and credentials come from SMSRegistryUtils.
                    // Application.ProductName is passed in two positions.
                    _smsAPI = new SMS_API(SMSRegistryUtils.SpHostName,
                        SMSRegistryUtils.SqlServerHostName, SMSRegistryUtils.DbName, SMSRegistryUtils.DbUserName,
                        SMSRegistryUtils.DbPassword, "", false,
                        Application.ProductName,
                        SMSRegistryUtils.UseADServiceAccount, Application.ProductName);

                    _smsAPI.OnConnectionStatusChange += HandleConnectionChanged;
                    _smsAPI.OnException += HandleException;
                    _smsAPI.OnTransaction += HandleTransaction;
                    _smsAPI.OnDatabaseChange += HandleSPDatabaseChange;
                }
                return true;
            }
            catch (Exception ex)
            {
                Lifecycle.ShowException(ex, "SMSSystemProcessor.Initialize", true);
                return false;
            }
        }

        public static SMSAPIReturnCode Connect(out bool exceptionOccurred)
        {
            exceptionOccurred = false;
            // Without Initialize there is nothing to connect, and exceptionOccurred stays false,
            // so callers can tell this case from a thrown error.
            if (_smsAPI == null)
                return SMSAPIReturnCode.API_RETCODE_ERROR_UNKNOWN;
            try
            {
                return _smsAPI.Connect();
            }
            catch (Exception ex)
            {
                // Set before logging, so the caller sees that an exception (not a return code from
                // the API) caused the failure.
                exceptionOccurred = true;
                Lifecycle.ShowException(ex, "SMSSystemProcessor.Connect");
                return SMSAPIReturnCode.API_RETCODE_ERROR_UNKNOWN;
            }
        }

        public static SMSAPIReturnCode Disconnect(out bool exceptionOccurred)
        {
            exceptionOccurred = false;
            if (_smsAPI == null)
                return SMSAPIReturnCode.API_RETCODE_ERROR_UNKNOWN;
            try
            {
                return _smsAPI.Disconnect();
            }
            catch (Exception ex)
            {
                exceptionOccurred = true;
                Lifecycle.ShowException(ex, "SMSSystemProcessor.Disconnect");
                return SMSAPIReturnCode.API_RETCODE_ERROR_UNKNOWN;
            }
        }

        public static SMSAPIReturnCode SendTransaction(int trnHisID, int transactionCodeID, int systemID, int areaID,
                                                       int controllerID, int deviceID, int cardholderID, int issueCode,
                                                       int cardReadData, int keyboardData, int floorNumber,
                                                       int workstationID, uint encodedID, DateTime systemTime)
        {
            // Unlike Connect and Disconnect, there is no try here, so an exception from the API
            // reaches the caller.
            if (_smsAPI == null)
                return SMSAPIReturnCode.API_RETCODE_ERROR_UNKNOWN;
            return _smsAPI.SendTransaction(trnHisID, transactionCodeID, systemID, areaID, controllerID, deviceID, cardholderID,
                                           issueCode, cardReadData, keyboardData, floorNumber, workstationID, encodedID, systemTime);
        }

        // The mCIM's LMSettings (Section 'mCIM'): AutoSyncTimerSeconds, HeartbeatTimerSeconds, ADOCommandTimeout,
        // GrowingTablesCleanupDailyTime, DateTimeFormatStr; what is not set keeps its default.
        public static void FetchLMSettings()
        {
            // The default format is set before the query. If reading the table fails, or no
            // DateTimeFormatStr row exists, this value stays.
            Lifecycle.MercuryScp.DateTimeFormatStr = "yyyy-MM-dd HH:mm:ss";
            try
            {
                using (var conn = Lifecycle.SmsDbConnection())
                using (var cmd = Lifecycle.SmsSqlCommand("SELECT Ident, Value FROM LMSettings WHERE Section = 'mCIM'", conn))
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string ident = reader.GetString(0);
                        // Value is trimmed, and null or blank values skip the row, so a blank row
                        // never overwrites a default.
                        string value = reader.IsDBNull(1) ? null : reader.GetString(1).Trim();
                        if (string.IsNullOrEmpty(value))
                            continue;
                        switch (ident)
                        {
                            // A value that is not an integer makes int.Parse throw. That ends the
                            // read loop, so rows after it are not applied, and the catch below
                            // logs it.
                            case "AutoSyncTimerSeconds": Lifecycle.AutoSyncTimerSeconds = int.Parse(value); break;
                            case "HeartbeatTimerSeconds": Lifecycle.HeartbeatTimerSeconds = int.Parse(value); break;
                            case "ADOCommandTimeout": Lifecycle.AdoTimeoutCommandSeconds = int.Parse(value); break;
                            // Only the time of day is kept. For example, "02:30" parses to today
                            // at 02:30 and keeps 02:30:00.
                            case "GrowingTablesCleanupDailyTime": Lifecycle.GrowingTablesCleanupDailyTime = DateTime.Parse(value).TimeOfDay; break;
                            case "DateTimeFormatStr": Lifecycle.MercuryScp.DateTimeFormatStr = value; break;
                        }
                        // Unknown idents also reach this line, so they are logged even though
                        // nothing uses them.
                        Lifecycle.AppendLog($"LMSetting mCIM/{ident} = {value}", false);
                    }
                }
            }
            catch (Exception ex)
            {
                Lifecycle.ShowException(ex, "FetchLMSettings");
            }
        }

        // The driver poll loop: moves the driver's reply messages into the reply queues until shutdown; paused while throttled.
        public static void ProcessNewReplyMessages()
        {
            while (!Lifecycle.ShuttingDown)
            {
                // While throttled, the loop checks again every 100 ms. Otherwise it calls
                // GetMercuryMessages again at once, with no wait between passes.
                if (Lifecycle.TransactionLogReportingThrottled)
                    Thread.Sleep(100);
                else
                    Lifecycle.MercuryScp.GetMercuryMessages("ProcessNewReplyMessages");
            }
        }

        public static void HandleConnectionChanged(ConnectionChangeArgs args)
        {
            // The lock makes the check and the update of _prevConnectedToSP one step, so if two
            // threads report the same state, only the first goes on.
            lock (Lifecycle.mCIMEventMutex)
            {
                // A repeated report of the same state is dropped, so the queue work below runs
                // only on a real change.
                if (_prevConnectedToSP == args.ConnectedToSP)
                    return;
                _prevConnectedToSP = args.ConnectedToSP;
            }
            Lifecycle.AppendLog($"SMS System Processor: {(args.ConnectedToSP ? "Connected" : "Disconnected")}: Managed thread id {Thread.CurrentThread.ManagedThreadId}", true);
            // Work that follows a connect: the transactions queued for the SP go out first, and a
            // resync is queued only when inbound polling is running.
            if (args.ConnectedToSP)
            {
                MercurySCP.ProcessSPBoundTransactionQueue();
                if (Lifecycle.InboundQueuePolling != null && Lifecycle.InboundQueuePolling.Enabled)
                    Lifecycle.Internal_ResyncQueue.Enqueue(false);
            }
            else if (!Lifecycle.ShuttingDown && Lifecycle.SPConnectionRetryCountdown != null)
            {
                Lifecycle.SPConnectionRetryCountdown.Start();
            }
        }

        public static void HandleException(ExceptionArgs args)
        {
            // The API passes only a message string, so it is wrapped in a new Exception to fit
            // ShowException.
            Lifecycle.ShowException(new Exception("SMS System Process API Exception: " + args.ExceptionMessage), "SMSSystemProcessor");
        }

        // SP changes (inserts and deletes) fire this event
        public static void HandleSPDatabaseChange(DatabaseChangeTables dbChangeTables)
        {
            if (Lifecycle.LogEventsAndUpdates)
                Lifecycle.AppendLog($"-> SPMessage DBChangeEvent on managed thread id {Thread.CurrentThread.ManagedThreadId}", false);
            // The change is only queued, and its consumer elsewhere processes it, so this handler
            // returns to the API's thread at once.
            Lifecycle.SPCOMM_DbChangeQueue.Enqueue(dbChangeTables);
        }

        // SP transactions fire this event: the SP has the transaction the mCIM sent
        public static void HandleTransaction(Transaction transaction)
        {
            // The transaction the SP returns is handed over as is for acknowledgement.
            MercurySCP.AcknowledgeSpCommTransaction(transaction);
        }
    }
}

/*
 * Wraps one SMS_API instance that links the bridge to the SP. It creates and connects the API,
 * tracks connection changes, and places incoming SP transactions and database-change notices on
 * Lifecycle.SPCOMM_TransactionQueue. Initialize must run first. Until it does, Connect, Disconnect
 * and the send wrappers return an unknown-error code and do nothing. Connection-change handling
 * runs under Lifecycle.DSREventMutex. Any reconnection after the first connection puts a resync
 * request on Lifecycle.Internal_ResyncQueue.
 */
using System;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DSRBridge;
using DSRBridge.ManagementWS;
using SMS;
using SmsRegistry;

namespace DSRBridge
{
    //SP transactions and database changes are received here and queued
    //for forwarding to DSR.
    static class SMSSystemProcessor
    {
        /// <summary>
        /// Stays true until the first Connected notice or the first API exception, so only later
        /// Connected notices trigger a resync.
        /// </summary>
        private static bool _firstConnectionAttempt = true;
        /// <summary>
        /// The last connection state HandleConnectionChanged accepted, used to drop repeated
        /// notices.
        /// </summary>
        private static bool _prevConnectedToSP = false;
        private static SMS_API _smsAPI = null;

        public static bool ConnectedToSP
        {
            get
            {
                // Takes the mutex that HandleConnectionChanged holds, so the state is not read
                // while a connection change is being handled.
                lock (Lifecycle.DSREventMutex)
                {
                    if (_smsAPI != null)
                        return _smsAPI.ConnectedToSP;

                    return false;
                }
            }
        }

        //Init API configuration parameters (binds this event processor to the SMS Application Processing Interface)
        public static bool Initialize(out bool exceptionOccurred)
        {
            exceptionOccurred = false;
            var success = false;
            try
            {
                // Handlers are subscribed only when the API is first created. A second Initialize
                // call just retries Connect without adding duplicate subscriptions.
                if (_smsAPI == null)
                {
                    _smsAPI = new SMS_API(SMSRegistryUtils.SpHostName,
                        SMSRegistryUtils.SqlServerHostName, SMSRegistryUtils.DbName, SMSRegistryUtils.DbUserName,
                        SMSRegistryUtils.DbPassword, "", false,
                        Application.ProductName,
                        SMSRegistryUtils.UseADServiceAccount,  Application.ProductName);

                    _smsAPI.OnConnectionStatusChange += HandleConnectionChanged;
                    _smsAPI.OnException += HandleException;
                    _smsAPI.OnTransaction += HandleTransaction;
                    _smsAPI.OnDatabaseChange += HandleSPDatabaseChange;
                }

                // Success also covers the case where Connect finds the API already connected.
                success = Connect(out exceptionOccurred) == SMSAPIReturnCode.API_RETCODE_SUCCESS;
            }
            catch (Exception ex)
            {
                exceptionOccurred = true;
                // Exceptions are reported and swallowed. The caller learns of them only through
                // exceptionOccurred and a false result.
                Lifecycle.ShowException(ex, "", false, false);
            }

            return success;
        }

        public static SMSAPIReturnCode Connect(out bool exceptionOccurred)
        {
            exceptionOccurred = false;
            var iReturn = SMSAPIReturnCode.API_RETCODE_ERROR_UNKNOWN;

            if (_smsAPI == null)
                return iReturn;

            // skip reconnecting when already connected
            if (ConnectedToSP)
                return SMSAPIReturnCode.API_RETCODE_SUCCESS;

            try
            {
                //Connect to SP
                iReturn = _smsAPI.Connect();
            }
            catch (Exception exp)
            {
                exceptionOccurred = true;
                Lifecycle.ShowException(exp, "", false, false);
            }
            return iReturn;
        }

        public static SMSAPIReturnCode Disconnect(out bool exceptionOccurred)
        {
            exceptionOccurred = false;
            var iReturn = SMSAPIReturnCode.API_RETCODE_ERROR_UNKNOWN;

            if (_smsAPI == null)
                return iReturn;

            try
            {
                //Disconnect from SP
                iReturn = _smsAPI.Disconnect();
            }
            catch (Exception exp)
            {
                exceptionOccurred = true;
                Lifecycle.ShowException(exp, "", false, false);
            }
            return iReturn;
        }

        public static void HandleConnectionChanged(ConnectionChangeArgs args)
        {
            lock (Lifecycle.DSREventMutex)
            {
                /* Ignore redundant messages */
                if (_prevConnectedToSP == args.ConnectedToSP)
                    return;

                if (args.ConnectedToSP)
                {
                    //Resync.  If we have just connect for the first time, skip.
                    LogConnectionChange("Connected");

                    if (!_firstConnectionAttempt)
                        Lifecycle.Internal_ResyncQueue.Enqueue(false);
                    _firstConnectionAttempt = false;
                }
                else
                {
                    LogConnectionChange("Disconnected");
                }

                // Recorded only after a real change of state, so the next notice with the same
                // state is ignored.
                _prevConnectedToSP = args.ConnectedToSP;
            }
        }

        private static void LogConnectionChange(string status)
        {
            var message = String.Format("SMS System Processor: {0}: Managed thread id {1}", status,
                                        Thread.CurrentThread.ManagedThreadId);
            Lifecycle.AppendLog(message, true);
        }

        public static void HandleException(ExceptionArgs args)
        {
            Lifecycle.ShowException(new Exception(string.Format("SMS System Process API Exception: {0}",
                                                                args.ExceptionMessage)), "", false, false);
            // After an API exception, the next Connected notice counts as a reconnection and
            // queues a resync, even if no connection was made before.
            _firstConnectionAttempt = false;
        }

        //SP changes (inserts and deletes) fire this event
        public static void HandleSPDatabaseChange(DatabaseChangeTables dbChangeTables)
        {
            if (Lifecycle.LogEventsAndUpdates)
                Lifecycle.AppendLog(
                    string.Format("-> SPMessage DBChangeEvent on managed thread id {0}",
                    Thread.CurrentThread.ManagedThreadId), false);

            // A database-change notice is wrapped as a Transaction with the database-change
            // message type, so it shares the queue and its consumer with real SP transactions.
            var transaction = new Transaction(_smsAPI, null)
                                  {
                                      SPMessageType = SPMessageType.SPMT_DATABASE_CHANGE_NOTICE
                                  };
            Lifecycle.SPCOMM_TransactionQueue.Enqueue(transaction);
        }

        //SP transactions fire this event
        public static void HandleTransaction(Transaction transaction)
        {
            if (Lifecycle.LogEventsAndUpdates)
                Lifecycle.AppendLog(
                        string.Format("-> SPMessage {0}: TrnHisID = {1} on managed thread id {2}", transaction.SPMessageType.ToString(), transaction.trnHisID, Thread.CurrentThread.ManagedThreadId), 
                        false);

            // The handlers only enqueue and return, so the processing happens wherever the queue
            // is drained.
            Lifecycle.SPCOMM_TransactionQueue.Enqueue(transaction);
        }

        public static void ReSync()
        {
            // Nothing is sent when the SMS database connection check fails, and the
            // doorListChanged result is not used here.
            if (DsrInteractions.ConfirmSMSDBConnection("ReSync"))
            {
                bool doorListChanged;
                DsrInteractions.SendSMSDeltasIntoDSR(out doorListChanged);
            }
        }

        #region API Method Wrappers

        //Miscellaneous SMS Database change notification.  Allow DB Changes go through the SMS API for consistency.
        public static SMSAPIReturnCode SendDatabaseChange(DatabaseChangeTables.DatabaseChangeTable databaseChangeTable)
        {
            // Both wrappers return API_RETCODE_ERROR_UNKNOWN without calling anything if
            // Initialize has not created the API.
            var iReturn = SMSAPIReturnCode.API_RETCODE_ERROR_UNKNOWN;
            if (_smsAPI != null)
                iReturn = _smsAPI.SendDatabaseChange(databaseChangeTable);
            return iReturn;
        }

        public static SMSAPIReturnCode SendTransaction(int trnHisID, int transactionCodeID, int systemID, int areaID,
                                                       int controllerID, int deviceID, int cardholderID, int issueCode,
                                                       int cardReadData, int keyboardData, int floorNumber,
                                                       int workstationID, uint encodedID, DateTime systemTime)
        {
            var iReturn = SMSAPIReturnCode.API_RETCODE_ERROR_UNKNOWN;
            if (_smsAPI != null)
                iReturn = _smsAPI.SendTransaction(trnHisID, transactionCodeID, systemID, areaID, controllerID, deviceID,
                                                  cardholderID, issueCode, cardReadData, keyboardData, floorNumber,
                                                  workstationID, encodedID, systemTime);
            return iReturn;
        }

        #endregion
    }
}

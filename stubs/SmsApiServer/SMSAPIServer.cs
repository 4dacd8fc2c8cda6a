// Stand-in for the SMS API server (COM class SMS_API_SERVER.SMSAPIIntfClass) and the System Processor behind it, which do not run here.
// SMS.SMS_API creates it when the appSettings key "SMS_API.ServerType" is "SmsApiServer.SMSAPIServer, SmsApiServer".
using System;
using System.Threading;
using System.Threading.Tasks;
using SMS;
using SMS_API_SERVER;

namespace SmsApiServer
{
    /// <summary>
    /// A System Processor on this machine: Connect succeeds for this machine's names (localhost, ".", 127.0.0.1, the host name)
    /// and times out for any other System Processor. While connected it broadcasts back what its client sends: each
    /// transaction with its TrnHisID, each database change, each alarm acknowledgement; it answers RequestStatus with
    /// a device status and ExecuteOverride* with a completion. Events are raised in order on a pool thread, after the call returns.
    /// </summary>
    public class SMSAPIServer : SMSAPIIntf
    {
        private readonly object _eventsLock = new object();
        private Task _events = Task.FromResult(0);
        private volatile bool _connected;
        private int _lastTrnHisID;

        public event ISMSAPIIntfEvents_OnConnectionStatusChangeEventHandler OnConnectionStatusChange;
        public event ISMSAPIIntfEvents_OnSPMessageEventHandler OnSPMessage;
        public event ISMSAPIIntfEvents_OnDatabaseChangeEventHandler OnDatabaseChange;
        public event ISMSAPIIntfEvents_OnDeviceStatusEventHandler OnDeviceStatus;
        // Nothing in this server fails on its own.
        public event ISMSAPIIntfEvents_OnExceptionEventHandler OnException { add { } remove { } }
        public event ISMSAPIIntfEvents_OnMROExecutionCompleteEventHandler OnMROExecutionComplete;

        public int Connect(string ASPName, string ADBServerName, string ADBName, string ADBLoginName, string ADBPassword, bool AUseVerboseDebugging,
            string AEventLogSource, int ADBConnectionLostNotifyKind, bool ATrustedConnection, string AApplicationName)
        {
            string name = (ASPName ?? "").Trim();
            if (!(name == "." || name == "127.0.0.1" || name.Equals("localhost", StringComparison.OrdinalIgnoreCase)
                  || name.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                  || name.Equals(System.Net.Dns.GetHostName(), StringComparison.OrdinalIgnoreCase)))
                return (int)SMSAPIReturnCode.API_RETCODE_ERROR_TIMEOUT_CONNECTION_SP;
            _connected = true;
            Raise(() => OnConnectionStatusChange?.Invoke(true));
            return (int)SMSAPIReturnCode.API_RETCODE_SUCCESS;
        }

        public int Disconnect()
        {
            if (!_connected)
                return (int)SMSAPIReturnCode.API_RETCODE_ERROR_NOT_CONNECTED;
            _connected = false;
            Raise(() => OnConnectionStatusChange?.Invoke(false));
            return (int)SMSAPIReturnCode.API_RETCODE_SUCCESS;
        }

        public int AcknowledgeAlarm(int ATrnHisID, string AAcknowledgerName)
        {
            return Broadcast(() => OnSPMessage?.Invoke((int)SPMessageType.SPMT_ACKNOWLEDGE_ALARM, ATrnHisID, AAcknowledgerName));
        }

        public int ExecuteOverrideSet(int AOverrideSetID, int ADuration, string AOperatorName, out int ATrnHisID)
        {
            return ExecuteOverride(out ATrnHisID);
        }

        public int ExecuteOverrideTask(int AOverrideTaskID, int ADuration, string AOperatorName, out int ATrnHisID)
        {
            return ExecuteOverride(out ATrnHisID);
        }

        // The override's transaction gets the next TrnHisID of this server.
        private int ExecuteOverride(out int ATrnHisID)
        {
            int trnHisID = ATrnHisID = _connected ? Interlocked.Increment(ref _lastTrnHisID) : 0;
            return Broadcast(() => OnMROExecutionComplete?.Invoke(trnHisID, (int)SMSAPIReturnCode.API_RETCODE_SUCCESS));
        }

        // No controller is attached: every device reports the status bitmap 0.
        public int RequestStatus(int ADeviceID, int AStatusRequestType, int AControllerID)
        {
            return Broadcast(() => OnDeviceStatus?.Invoke(ADeviceID, AStatusRequestType, 0));
        }

        public int SendAntipassbackChange(uint AEncodedID, int AState)
        {
            return Broadcast(() => { });
        }

        public int SendDatabaseChange(uint ADownloadTable)
        {
            return Broadcast(() => OnDatabaseChange?.Invoke(ADownloadTable));
        }

        public int SendTransaction(int ATrnHisID, int ATransactionCodeID, int ASystemID, int AAreaID, int AControllerID, int ADeviceID, int ACardholderID,
            int AIssueCode, int ACardReadData, int AKeyboardData, int AFloorNumber, int AWorkstationID, uint AEncodedID, DateTime ASystemTime)
        {
            return Broadcast(() => OnSPMessage?.Invoke((int)SPMessageType.SPMT_TRANSACTION, ATrnHisID, null));
        }

        public string ReturnCodeToString(int AReturnCode)
        {
            return SMSAPIReturnCodeExtensions.ToString((SMSAPIReturnCode)AReturnCode);
        }

        private int Broadcast(Action raise)
        {
            if (!_connected)
                return (int)SMSAPIReturnCode.API_RETCODE_ERROR_SP_NOT_CONNECTED;
            Raise(raise);
            return (int)SMSAPIReturnCode.API_RETCODE_SUCCESS;
        }

        private void Raise(Action raise)
        {
            lock (_eventsLock)
                _events = _events.ContinueWith(t => raise());
        }
    }
}

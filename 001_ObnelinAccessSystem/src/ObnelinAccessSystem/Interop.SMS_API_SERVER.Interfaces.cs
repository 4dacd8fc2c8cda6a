// The interfaces of the SMS API server's type library that Interop.SMS_API_SERVER.cs names, in the tlbimp pattern.
// Their IIDs and the source interface's members are not known: the events are the ones SMS.SMS_API needs from the server.
namespace SMS_API_SERVER
{
    public interface ISMSAPIIntf
    {
        int Connect(string ASPName, string ADBServerName, string ADBName, string ADBLoginName, string ADBPassword, bool AUseVerboseDebugging, string AEventLogSource, int ADBConnectionLostNotifyKind, bool ATrustedConnection, string AApplicationName);
        int Disconnect();
        int AcknowledgeAlarm(int ATrnHisID, string AAcknowledgerName);
        int ExecuteOverrideSet(int AOverrideSetID, int ADuration, string AOperatorName, out int ATrnHisID);
        int ExecuteOverrideTask(int AOverrideTaskID, int ADuration, string AOperatorName, out int ATrnHisID);
        int RequestStatus(int ADeviceID, int AStatusRequestType, int AControllerID);
        int SendAntipassbackChange(uint AEncodedID, int AState);
        int SendDatabaseChange(uint ADownloadTable);
        int SendTransaction(int ATrnHisID, int ATransactionCodeID, int ASystemID, int AAreaID, int AControllerID, int ADeviceID, int ACardholderID, int AIssueCode, int ACardReadData, int AKeyboardData, int AFloorNumber, int AWorkstationID, uint AEncodedID, System.DateTime ASystemTime);
        string ReturnCodeToString(int AReturnCode);
    }

    /// <summary>The System Processor connection came up (true) or went down (false).</summary>
    public delegate void ISMSAPIIntfEvents_OnConnectionStatusChangeEventHandler(bool AConnectedToSP);
    /// <summary>A System Processor message (SMS.SPMessageType) about a TrnHis row; AOperatorName is the acknowledger for SPMT_ACKNOWLEDGE_ALARM.</summary>
    public delegate void ISMSAPIIntfEvents_OnSPMessageEventHandler(int AMessageType, int ATrnHisID, string AOperatorName);
    /// <summary>SPMT_DATABASE_CHANGE_NOTICE: the changed tables as a mask of SMS.DatabaseChangeTables.DatabaseChangeTable.</summary>
    public delegate void ISMSAPIIntfEvents_OnDatabaseChangeEventHandler(uint ADownloadTables);
    /// <summary>SPMT_DEVICE_STATUS: a device's status, as asked for by RequestStatus or on a change.</summary>
    public delegate void ISMSAPIIntfEvents_OnDeviceStatusEventHandler(int ADeviceID, int AStatusRequestType, uint AStatusBitmap);
    public delegate void ISMSAPIIntfEvents_OnExceptionEventHandler(string AMessage);
    /// <summary>A manual override started by ExecuteOverrideSet/Task has finished.</summary>
    public delegate void ISMSAPIIntfEvents_OnMROExecutionCompleteEventHandler(int ATrnHisID, int AReturnCode);

    public interface ISMSAPIIntfEvents_Event
    {
        event ISMSAPIIntfEvents_OnConnectionStatusChangeEventHandler OnConnectionStatusChange;
        event ISMSAPIIntfEvents_OnSPMessageEventHandler OnSPMessage;
        event ISMSAPIIntfEvents_OnDatabaseChangeEventHandler OnDatabaseChange;
        event ISMSAPIIntfEvents_OnDeviceStatusEventHandler OnDeviceStatus;
        event ISMSAPIIntfEvents_OnExceptionEventHandler OnException;
        event ISMSAPIIntfEvents_OnMROExecutionCompleteEventHandler OnMROExecutionComplete;
    }

    public interface SMSAPIIntf : ISMSAPIIntf, ISMSAPIIntfEvents_Event
    {
    }

    public partial class SMSAPIIntfClass
    {
        public virtual extern event ISMSAPIIntfEvents_OnConnectionStatusChangeEventHandler OnConnectionStatusChange;
        public virtual extern event ISMSAPIIntfEvents_OnSPMessageEventHandler OnSPMessage;
        public virtual extern event ISMSAPIIntfEvents_OnDatabaseChangeEventHandler OnDatabaseChange;
        public virtual extern event ISMSAPIIntfEvents_OnDeviceStatusEventHandler OnDeviceStatus;
        public virtual extern event ISMSAPIIntfEvents_OnExceptionEventHandler OnException;
        public virtual extern event ISMSAPIIntfEvents_OnMROExecutionCompleteEventHandler OnMROExecutionComplete;
    }
}

/*
 * Wraps a COM class, identified by its class GUID, so managed code can create it with new and call
 * it like an ordinary object. Every method is extern with InternalCall, so the runtime forwards
 * each call to the COM object's member with the matching DispId, from 201 to 210. Every operation
 * except ReturnCodeToString returns an int code, and passing that code to ReturnCodeToString gives
 * its text. Events raised by the COM object reach managed handlers through the event interface
 * named in ComSourceInterfaces, whose name list ends in a double null. The wrapper holds no state
 * of its own and enforces no call order; any such rules belong to the COM server.
 */
namespace SMS_API_SERVER
{
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("372FE06D-B1EB-4316-AF2F-EDA22F08907B")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("SMS_API_SERVER.ISMSAPIIntfEvents\0\0")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public partial class SMSAPIIntfClass : ISMSAPIIntf, SMSAPIIntf, ISMSAPIIntfEvents_Event
    {
        /// <summary>
        /// All ten arguments pass through unchanged, and each string goes across as a BSTR. The
        /// shown code gives no meaning to any particular result value, so callers should turn a
        /// code into text with ReturnCodeToString rather than assume one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        public virtual extern int Connect([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ASPName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ADBServerName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ADBName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ADBLoginName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ADBPassword, [System.Runtime.InteropServices.InAttribute()] bool AUseVerboseDebugging, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string AEventLogSource, [System.Runtime.InteropServices.InAttribute()] int ADBConnectionLostNotifyKind, [System.Runtime.InteropServices.InAttribute()] bool ATrustedConnection, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string AApplicationName);
        
        /// <summary>
        /// Takes no arguments and returns the server's int code. Nothing on the managed side
        /// records whether a connection is open, so repeated or unmatched calls are handled
        /// entirely by the server.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        public virtual extern int Disconnect();
        
        /// <summary>
        /// The int identifier and the BSTR name go to the server as given. No check on either value
        /// happens before the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(203)]
        public virtual extern int AcknowledgeAlarm([System.Runtime.InteropServices.InAttribute()] int ATrnHisID, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string AAcknowledgerName);
        
        /// <summary>
        /// ATrnHisID is an out parameter, so the server hands back a second value alongside the int
        /// code. Whether that value means anything when the code reports a problem is decided by
        /// the server, not by this wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(204)]
        public virtual extern int ExecuteOverrideSet([System.Runtime.InteropServices.InAttribute()] int AOverrideSetID, [System.Runtime.InteropServices.InAttribute()] int ADuration, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string AOperatorName, out int ATrnHisID);
        
        /// <summary>
        /// This has the same shape as ExecuteOverrideSet, with an out ATrnHisID returned next to
        /// the int code. Only the DispId and the meaning of the first argument differ.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(205)]
        public virtual extern int ExecuteOverrideTask([System.Runtime.InteropServices.InAttribute()] int AOverrideTaskID, [System.Runtime.InteropServices.InAttribute()] int ADuration, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string AOperatorName, out int ATrnHisID);
        
        /// <summary>
        /// Three ints pass through unchanged, and their order matters. Swapping ADeviceID and
        /// AControllerID would still compile.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(206)]
        public virtual extern int RequestStatus([System.Runtime.InteropServices.InAttribute()] int ADeviceID, [System.Runtime.InteropServices.InAttribute()] int AStatusRequestType, [System.Runtime.InteropServices.InAttribute()] int AControllerID);
        
        /// <summary>
        /// AEncodedID is unsigned, so values above int.MaxValue fit. Casting a negative int into it
        /// yields a large value rather than an error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(207)]
        public virtual extern int SendAntipassbackChange([System.Runtime.InteropServices.InAttribute()] uint AEncodedID, [System.Runtime.InteropServices.InAttribute()] int AState);
        
        /// <summary>
        /// ADownloadTable is a uint that is passed straight to the server without checking.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(208)]
        public virtual extern int SendDatabaseChange([System.Runtime.InteropServices.InAttribute()] uint ADownloadTable);
        
        /// <summary>
        /// Of the fourteen positional arguments, eleven are int. Any two of them can be swapped
        /// without a compile error, so match arguments by name when editing a call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(209)]
        public virtual extern int SendTransaction([System.Runtime.InteropServices.InAttribute()] int ATrnHisID, [System.Runtime.InteropServices.InAttribute()] int ATransactionCodeID, [System.Runtime.InteropServices.InAttribute()] int ASystemID, [System.Runtime.InteropServices.InAttribute()] int AAreaID, [System.Runtime.InteropServices.InAttribute()] int AControllerID, [System.Runtime.InteropServices.InAttribute()] int ADeviceID, [System.Runtime.InteropServices.InAttribute()] int ACardholderID, [System.Runtime.InteropServices.InAttribute()] int AIssueCode, [System.Runtime.InteropServices.InAttribute()] int ACardReadData, [System.Runtime.InteropServices.InAttribute()] int AKeyboardData, [System.Runtime.InteropServices.InAttribute()] int AFloorNumber, [System.Runtime.InteropServices.InAttribute()] int AWorkstationID, [System.Runtime.InteropServices.InAttribute()] uint AEncodedID, [System.Runtime.InteropServices.InAttribute()] System.DateTime ASystemTime);
        
        /// <summary>
        /// This is the only member that returns text rather than a code. The BSTR from the server
        /// arrives as a managed string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(210)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string ReturnCodeToString([System.Runtime.InteropServices.InAttribute()] int AReturnCode);
    }
}

/*
 * Declares the shared vocabulary of the SMS API: numeric codes for system processor message types
 * and API return values, status enums for readers, relays and contacts, a date-time struct, and
 * the delegate signatures used for callbacks. The enums carry fixed integer values, so changing
 * them changes what any stored or exchanged number means.
 */
using System;
using SMS_API_SERVER;

namespace SMS
{
    #region Enums
    /// <summary>
    /// Values are explicit and have gaps (0, 1, 5, 6, 13, 15, 19), so an int cast to this type can
    /// hold a value with no named member.
    /// </summary>
    public enum SPMessageType
    {
        SPMT_TRANSACTION = 0,
        SPMT_ALARM_TRANSACTION = 1,
        SPMT_KILL_ALARM = 5,
        SPMT_ACKNOWLEDGE_ALARM = 6,
        SPMT_DATABASE_CHANGE_NOTICE = 13,
        SPMT_ANTI_PASSBACK = 15,
        SPMT_DEVICE_STATUS = 19
    }

    /// <summary>
    /// Success is zero and every error is negative; -6 and -18 have no member.
    /// </summary>
    public enum SMSAPIReturnCode
    {
        API_RETCODE_SUCCESS = 0,
        API_RETCODE_ERROR_UNKNOWN = -1,
        BufferFull = -2, // the System Processor cannot take more transactions now (MercuryCim keeps them queued)
        API_RETCODE_ERROR_DB = -3,
        API_RETCODE_ERROR_CIM = -4,
        API_RETCODE_ERROR_SP_NOT_CONNECTED = -5,
        API_RETCODE_ERROR_CONTROLLER = -7,
        API_RETCODE_ERROR_LOAD_LIBRARY = -8,
        API_RETCODE_ERROR_LICENSE_COUNT_EXCEEDED = -9,
        API_RETCODE_ERROR_INVALID_PARAMETER = -10,
        API_RETCODE_ERROR_MEMORY_ALLOC = -11,
        API_RETCODE_ERROR_MEMORY_DEALLOC = -12,
        API_RETCODE_ERROR_LICENSE_COUNT_NOT_RETRIEVED = -13,
        API_RETCODE_ERROR_TIMEOUT_LOGIN_SP = -14,
        API_RETCODE_ERROR_DATA_NOT_SUCCESSFULLY_LOADED = -15,
        API_RETCODE_ERROR_TIMEOUT_CONNECTION_SP = -16,
        API_RETCODE_ERROR_LICENSE_INVALID = -17,
        API_RETCODE_ERROR_CONNECTING_TO_CIMS = -19,
        API_RETCODE_ERROR_NOT_CONNECTED = -20,
        API_RETCODE_ERROR_MRO_EXECUTION = -21,
    }

    /// <summary>
    /// Numbering is implicit: Neutral 0, In 1, Out 2, Master 3, so inserting a member shifts every
    /// later value.
    /// </summary>
    public enum AntiPassbackState
    {
        Neutral = 0,
        In,
        Out,
        Master
    }

    public enum StatusRequestType
    {
        Reader = 0,
        Relay,
        Contact
    }

    public enum StatusReason
    {
        Normal = 0,
        EventTrigger,
        ScheduledOverride,
        ManualOverride
    }

    public enum StatusDuration
    {
        Timed = 0,
        Indefinite
    }

    /// <summary>
    /// As with the other implicitly numbered enums, the zero member is the default, so an unset
    /// RelayStatusType reads as Energized and an unset ContactStatusType as Closed.
    /// </summary>
    public enum RelayStatusType
    {
        Energized = 0,
        Released
    }

    public enum ContactStatusType
    {
        Closed = 0,
        Open,
        SupervisedShorted,
        SupervisedOpen
    }

    public enum ShuntStatusType
    {
        Normal = 0,
        Shunted
    }

    public enum KeypadStatusType
    {
        ReaderOnly = 0,
        ReaderPlusKeypad
    }
    #endregion

    #region Structs
    /// <summary>
    /// Eight 16-bit fields in the same order as the Win32 SYSTEMTIME structure; reordering them
    /// changes the layout.
    /// </summary>
    public struct SystemTime
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }
    #endregion

    #region CallBack Method Declarations
    public delegate void TransactionHandler(Transaction transaction);
    public delegate void AlarmHandler(Alarm alarm);
    /// <summary>
    /// A kill notification carries only the integer id, not an Alarm object.
    /// </summary>
    public delegate void AlarmKillHandler(int trnHisID);
    public delegate void AlarmAcknowledgementHandler(AlarmAcknowledgementArgs args);
    public delegate void DatabaseChangeHandler(DatabaseChangeTables dbChangeTables);
    public delegate void DeviceStatusChangeHandler(DeviceStatusMessage deviceStatusMessage);
    public delegate void ConnectionStatusChangedHandler(ConnectionChangeArgs args);
    public delegate void ExceptionHandler(ExceptionArgs args);
    public delegate void MROExecutionCompleteHandler(MROCompleteArgs args);
    #endregion

    #region AutomationController Declarations
    namespace AutomationController
    {
        /// <summary>
        /// Inside SMS.AutomationController this name refers to the delegate, not the Transaction
        /// type used by TransactionHandler.
        /// </summary>
        public delegate void Transaction(TransactionArgs args);

        public delegate void ConnectionChanged(ConnectionChangeArgs args);

        /// <summary>
        /// Inside this namespace an unqualified Exception means this delegate, so System.Exception
        /// must be written in full.
        /// </summary>
        public delegate void Exception(ExceptionArgs args);

        public delegate void MROComplete(MROCompleteArgs args);
    }
    #endregion
}

/*
 * Wraps one SMS API server object and turns its callbacks into this class's events. The server is
 * either the COM class SMSAPIIntfClass or a type named in appSettings, and the database connection
 * is an SMS_DB. Constructing an instance claims the process-wide SMSAPILock flag, and only Dispose
 * releases it. Connect creates the server and subscribes the handlers once, then connects the
 * database and then the System Processor. Until a server exists, each command method returns
 * API_RETCODE_ERROR_NOT_CONNECTED. _connectedToSP is written by Connect, Disconnect, Dispose and
 * the server's connection-status callback, and the Handle* methods route server messages to the
 * events.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

using SMS_API_SERVER;

namespace SMS
{
    /// <summary>
    /// Extension methods for the SMS API return codes.
    /// </summary>
    public static class SMSAPIReturnCodeExtensions
    {
        /// <summary>
        /// Returns the description of the specified API return code.
        /// </summary>
        /// <param name="returnCode">The return code to describe.</param>
        /// <returns>The description of the return code, or "Unknown".</returns>
        public static String ToString( this SMSAPIReturnCode returnCode )
        {
            // Each listed code maps to fixed text. Because an enum's own ToString instance method
            // takes precedence over an extension method, returnCode.ToString() never reaches this
            // switch; it is reached only by a static call such as ReturnCodeToString.
            switch ( returnCode )
            {
                case SMSAPIReturnCode.API_RETCODE_ERROR_CIM:                          return "Unable to connect to CIM";
                case SMSAPIReturnCode.API_RETCODE_ERROR_CONNECTING_TO_CIMS:           return "Error connecting to CIM(s)";
                case SMSAPIReturnCode.API_RETCODE_ERROR_CONTROLLER:                   return "Unable to establish communication channel with controller";
                case SMSAPIReturnCode.API_RETCODE_ERROR_DATA_NOT_SUCCESSFULLY_LOADED: return "Error loading required internal reference data";
                case SMSAPIReturnCode.API_RETCODE_ERROR_DB:                           return "Unable to connect to database or database connection does not exist";
                case SMSAPIReturnCode.API_RETCODE_ERROR_INVALID_PARAMETER:            return "Invalid Parameter";
                case SMSAPIReturnCode.API_RETCODE_ERROR_LICENSE_COUNT_EXCEEDED:       return "Authorized Client License Count exceeded";
                case SMSAPIReturnCode.API_RETCODE_ERROR_LICENSE_COUNT_NOT_RETRIEVED:  return "Unable To retrieve Authorized Client License Count from System Processor";
                case SMSAPIReturnCode.API_RETCODE_ERROR_LICENSE_INVALID:              return "SMS API not licensed for use";
                case SMSAPIReturnCode.API_RETCODE_ERROR_LOAD_LIBRARY:                 return "Library loading error";
                case SMSAPIReturnCode.API_RETCODE_ERROR_MEMORY_ALLOC:                 return "Error allocating memory";
                case SMSAPIReturnCode.API_RETCODE_ERROR_MEMORY_DEALLOC:               return "Error deallocating memory";
                case SMSAPIReturnCode.API_RETCODE_ERROR_MRO_EXECUTION:                return "Error executing Manual Override";
                case SMSAPIReturnCode.API_RETCODE_ERROR_NOT_CONNECTED:                return "A connection to the SMS API does not exist";
                case SMSAPIReturnCode.API_RETCODE_ERROR_SP_NOT_CONNECTED:             return "A connection to the System Processor does not exist";
                case SMSAPIReturnCode.API_RETCODE_ERROR_TIMEOUT_CONNECTION_SP:        return "Timeout waiting for connection to System Processor";
                case SMSAPIReturnCode.API_RETCODE_ERROR_TIMEOUT_LOGIN_SP:             return "Timeout attempting login to System Processor";
                case SMSAPIReturnCode.API_RETCODE_ERROR_UNKNOWN:                      return "An unknown error has occurred";
                case SMSAPIReturnCode.API_RETCODE_SUCCESS:                            return "Success";
            }

            // Reached for any value outside the listed cases, such as an integer from the server
            // that has no matching enum member.
            return "Unknown";
        }
    }

    /// <summary>
    /// The SMS API: connects to the System Processor through the SMS API server and to the SMS database (DB),
    /// and turns the server's live messages into SDK objects. One instance per application.
    /// </summary>
    public class SMS_API : IDisposable
    {
        /// <summary>
        /// appSettings key naming the class ("Namespace.Type, Assembly") that implements SMSAPIIntf in place of the
        /// COM server; without it the COM class SMSAPIIntfClass is created.
        /// </summary>
        public const string ServerTypeSetting = "SMS_API.ServerType";

        /// <summary>
        /// Passed unchanged to _server.Connect as its connection-lost notification argument.
        /// </summary>
        private const int DBConnectionLostNotifyKind = 0;

        /// <summary>
        /// Connection settings are captured once in the constructor and reused by every Connect.
        /// Changing them needs a new instance, which in turn requires disposing this one first.
        /// </summary>
        private readonly string _spHostName;
        private readonly string _sqlServerHostName;
        private readonly string _dbName;
        private readonly string _dbLoginName;
        private readonly string _dbPassword;
        private readonly bool _verboseDebugging;
        private readonly string _eventLogSource;
        private readonly bool _trustedConnection;
        private readonly string _applicationName;
        /// <summary>
        /// Created by the first Connect that succeeds in building it, and released by Dispose.
        /// While it is null, every command method returns API_RETCODE_ERROR_NOT_CONNECTED.
        /// </summary>
        private SMSAPIIntf _server;
        /// <summary>
        /// Marked volatile so that a write from the server's status callback is seen by readers of
        /// ConnectedToSP without a lock.
        /// </summary>
        private volatile bool _connectedToSP;
        /// <summary>
        /// Makes Dispose run its teardown only once.
        /// </summary>
        private bool _disposed;

        public SMS_API(string spHostName, string sqlServerHostName, string dbName, string dbLoginName, string dbPassword,
            string dataDirectoryPath, bool verboseDebugging, string eventLogSource, bool trustedConnection, string applicationName)
        {
            // The flag is cleared only by Dispose. An instance dropped without being disposed
            // therefore makes every later construction throw.
            if (SMSAPILock.InstanceExists)
                throw new InvalidOperationException("Only one instance of SMS_API may exist per application.");
            // The constructor only stores settings; no connection is attempted until Connect.
            SMSAPILock.InstanceExists = true;

            _spHostName = spHostName;
            _sqlServerHostName = sqlServerHostName;
            _dbName = dbName;
            _dbLoginName = dbLoginName;
            _dbPassword = dbPassword;
            DataDirectoryPath = dataDirectoryPath;
            _verboseDebugging = verboseDebugging;
            _eventLogSource = eventLogSource;
            _trustedConnection = trustedConnection;
            _applicationName = applicationName;
        }

        /// <summary>
        /// Each event is raised by one of the private Handle* methods. With no subscriber, the
        /// null-conditional invoke silently drops the message.
        /// </summary>
        public event TransactionHandler OnTransaction;
        public event AlarmHandler OnAlarm;
        public event AlarmKillHandler OnAlarmKill;
        public event AlarmAcknowledgementHandler OnAlarmAcknowledgement;
        public event DatabaseChangeHandler OnDatabaseChange;
        public event DeviceStatusChangeHandler OnDeviceStatusChange;
        public event ConnectionStatusChangedHandler OnConnectionStatusChange;
        public event ExceptionHandler OnException;
        public event MROExecutionCompleteHandler OnMROExecutionComplete;

        public string DataDirectoryPath { get; private set; }

        /// <summary>
        /// Null until the first Connect creates it, passing this instance to SMS_DB.
        /// </summary>
        public SMS_DB DB { get; private set; }

        public bool ConnectedToSP
        {
            get { return _connectedToSP; }
        }

        public bool ConnectedToDB
        {
            // Only an Open connection counts, so a DB object whose connection is closed or broken
            // reports false here.
            get { return DB != null && DB.SQLConnection.State == System.Data.ConnectionState.Open; }
        }

        /// <summary>
        /// Connects to the database, then to the System Processor. Returns API_RETCODE_ERROR_LOAD_LIBRARY when the
        /// server cannot be created, the server's code when it refuses, and API_RETCODE_ERROR_DB when the System
        /// Processor is connected but the database is not (a later Connect tries the database again).
        /// </summary>
        public SMSAPIReturnCode Connect()
        {
            // Creation and subscription happen once. If creation fails, _server stays null and the
            // next Connect tries again.
            if (_server == null)
            {
                try
                {
                    // A missing or empty setting selects the COM class. Type.GetType with
                    // throwOnError true throws for a type that cannot be loaded, and a type not
                    // implementing SMSAPIIntf fails the cast; both are caught below.
                    string serverType = System.Configuration.ConfigurationManager.AppSettings[ServerTypeSetting];
                    _server = String.IsNullOrEmpty(serverType)
                        ? new SMSAPIIntfClass()
                        : (SMSAPIIntf)Activator.CreateInstance(Type.GetType(serverType, true));
                }
                catch (Exception)
                {
                    return SMSAPIReturnCode.API_RETCODE_ERROR_LOAD_LIBRARY;
                }
                // Handlers are attached only after creation succeeded, and Dispose detaches
                // exactly this set.
                _server.OnConnectionStatusChange += HandleConnectionStatusChange;
                _server.OnSPMessage += HandleSPMessage;
                _server.OnDatabaseChange += HandleDatabaseChange;
                _server.OnDeviceStatus += HandleDeviceStatus;
                _server.OnException += HandleException;
                _server.OnMROExecutionComplete += HandleMROExecutionComplete;
            }

            // the database first: the connection event of the System Processor tells both states
            try
            {
                // Database errors are swallowed here; their outcome shows only through
                // ConnectedToDB in the final return.
                if (DB == null)
                    DB = new SMS_DB(this, _sqlServerHostName, _dbName, _dbLoginName, _dbPassword, true, _trustedConnection, _applicationName);
                else
                    DB.Connect();
            }
            catch (Exception)
            {
            }

            // Once the System Processor is connected, a repeated Connect skips it and only retries
            // the database. For example, if the first call returns API_RETCODE_ERROR_DB, a second
            // call runs DB.Connect and returns API_RETCODE_SUCCESS if the connection is then open.
            if (!_connectedToSP)
            {
                SMSAPIReturnCode returnCode = (SMSAPIReturnCode)_server.Connect(_spHostName, _sqlServerHostName, _dbName, _dbLoginName, _dbPassword,
                    _verboseDebugging, _eventLogSource, DBConnectionLostNotifyKind, _trustedConnection, _applicationName);
                // A refused System Processor connection returns the server's code even when the
                // database connected, and _connectedToSP stays false.
                if (returnCode != SMSAPIReturnCode.API_RETCODE_SUCCESS)
                    return returnCode;
                // The server's connection-status callback may later overwrite this value.
                _connectedToSP = true;
            }
            return ConnectedToDB ? SMSAPIReturnCode.API_RETCODE_SUCCESS : SMSAPIReturnCode.API_RETCODE_ERROR_DB;
        }

        public SMSAPIReturnCode Disconnect()
        {
            // Reached when Disconnect is called before any Connect has created the server.
            if (_server == null)
                return SMSAPIReturnCode.API_RETCODE_ERROR_NOT_CONNECTED;
            // Local state is cleared whatever code the server returns.
            SMSAPIReturnCode returnCode = (SMSAPIReturnCode)_server.Disconnect();
            _connectedToSP = false;
            if (DB != null)
                DB.Disconnect();
            return returnCode;
        }

        /// <summary>
        /// Teardown order: disconnect the System Processor if connected, then detach handlers so no
        /// events follow. Next, release the COM reference only when the server is a COM object,
        /// since a type from appSettings may not be. Finally close the database and free the
        /// instance flag.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            if (_server != null)
            {
                if (_connectedToSP)
                    _server.Disconnect();
                _server.OnConnectionStatusChange -= HandleConnectionStatusChange;
                _server.OnSPMessage -= HandleSPMessage;
                _server.OnDatabaseChange -= HandleDatabaseChange;
                _server.OnDeviceStatus -= HandleDeviceStatus;
                _server.OnException -= HandleException;
                _server.OnMROExecutionComplete -= HandleMROExecutionComplete;
                if (System.Runtime.InteropServices.Marshal.IsComObject(_server))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(_server);
                _server = null;
            }
            _connectedToSP = false;
            if (DB != null)
                DB.Disconnect();
            // After this, a new SMS_API may be constructed.
            SMSAPILock.InstanceExists = false;
        }

        public static String ReturnCodeToString(SMSAPIReturnCode returnCode)
        {
            // Called statically because returnCode.ToString() would bind to the enum's instance
            // method instead of the extension.
            return SMSAPIReturnCodeExtensions.ToString(returnCode);
        }

        public SMSAPIReturnCode AcknowledgeAlarm(int trnHisID, string acknowledgerName)
        {
            // The server's integer result is cast straight to SMSAPIReturnCode, so codes it does
            // not list describe as "Unknown".
            return _server == null ? SMSAPIReturnCode.API_RETCODE_ERROR_NOT_CONNECTED : (SMSAPIReturnCode)_server.AcknowledgeAlarm(trnHisID, acknowledgerName);
        }

        public SMSAPIReturnCode ExecuteOverrideSet(int overrideSetID, int duration, string operatorName, out int trnHisID)
        {
            // The out value must be assigned before the NOT_CONNECTED branch returns; on the
            // server path the server's value replaces it.
            trnHisID = 0;
            return _server == null ? SMSAPIReturnCode.API_RETCODE_ERROR_NOT_CONNECTED : (SMSAPIReturnCode)_server.ExecuteOverrideSet(overrideSetID, duration, operatorName, out trnHisID);
        }

        public SMSAPIReturnCode ExecuteOverrideTask(int overrideTaskID, int duration, string operatorName, out int trnHisID)
        {
            trnHisID = 0;
            return _server == null ? SMSAPIReturnCode.API_RETCODE_ERROR_NOT_CONNECTED : (SMSAPIReturnCode)_server.ExecuteOverrideTask(overrideTaskID, duration, operatorName, out trnHisID);
        }

        public SMSAPIReturnCode RequestStatus(int deviceID, StatusRequestType statusRequestType, int controllerID)
        {
            // The enum is passed to the server as its underlying int.
            return _server == null ? SMSAPIReturnCode.API_RETCODE_ERROR_NOT_CONNECTED : (SMSAPIReturnCode)_server.RequestStatus(deviceID, (int)statusRequestType, controllerID);
        }

        public SMSAPIReturnCode SendAntipassbackChange(uint encodedID, AntiPassbackState state)
        {
            // The antipassback state is passed as its underlying int, together with the encoded
            // ID.
            return _server == null ? SMSAPIReturnCode.API_RETCODE_ERROR_NOT_CONNECTED : (SMSAPIReturnCode)_server.SendAntipassbackChange(encodedID, (int)state);
        }

        public SMSAPIReturnCode SendDatabaseChange(DatabaseChangeTables.DatabaseChangeTable databaseChangeTable)
        {
            // The table value is passed as a uint, the same type HandleDatabaseChange receives
            // from the server.
            return _server == null ? SMSAPIReturnCode.API_RETCODE_ERROR_NOT_CONNECTED : (SMSAPIReturnCode)_server.SendDatabaseChange((uint)databaseChangeTable);
        }

        public SMSAPIReturnCode SendTransaction(int trnHisID, int transactionCodeID, int systemID, int areaID, int controllerID, int deviceID,
            int cardholderID, int issueCode, int cardReadData, int keyboardData, int floorNumber, int workstationID, uint encodedID, DateTime systemTime)
        {
            return _server == null ? SMSAPIReturnCode.API_RETCODE_ERROR_NOT_CONNECTED : (SMSAPIReturnCode)_server.SendTransaction(trnHisID, transactionCodeID, systemID, areaID,
                controllerID, deviceID, cardholderID, issueCode, cardReadData, keyboardData, floorNumber, workstationID, encodedID, systemTime);
        }

        private void HandleConnectionStatusChange(bool connectedToSP)
        {
            // Stored before raising, so handlers reading ConnectedToSP see the new value.
            // ConnectedToDB is computed at the moment of the event.
            _connectedToSP = connectedToSP;
            OnConnectionStatusChange?.Invoke(new ConnectionChangeArgs { ConnectedToSP = connectedToSP, ConnectedToDB = ConnectedToDB });
        }

        private void HandleSPMessage(int messageType, int trnHisID, string operatorName)
        {
            // Alarms become a loaded Alarm, kills pass only the ID, acknowledgements pass the ID
            // and name, and every other type becomes a Transaction.
            switch ((SPMessageType)messageType)
            {
                case SPMessageType.SPMT_ALARM_TRANSACTION:
                    OnAlarm?.Invoke(LoadTransaction(new Alarm(this) { trnHisID = trnHisID, SPMessageType = SPMessageType.SPMT_ALARM_TRANSACTION, operatorName = operatorName }));
                    break;
                case SPMessageType.SPMT_KILL_ALARM:
                    OnAlarmKill?.Invoke(trnHisID);
                    break;
                case SPMessageType.SPMT_ACKNOWLEDGE_ALARM:
                    OnAlarmAcknowledgement?.Invoke(new AlarmAcknowledgementArgs { trnHisID = trnHisID, acknowledgerName = operatorName });
                    break;
                default:
                    Transaction transaction = new Transaction(this) { trnHisID = trnHisID, SPMessageType = (SPMessageType)messageType, operatorName = operatorName };
                    // Only SPMT_TRANSACTION messages are loaded from the database. Other types are
                    // raised with just their ID, type and operator name set.
                    OnTransaction?.Invoke(transaction.SPMessageType == SPMessageType.SPMT_TRANSACTION ? LoadTransaction(transaction) : transaction);
                    break;
            }
        }

        // A live message names its TrnHis row; with the database connected the row is loaded (SPDLL_GetOneTransaction).
        private T LoadTransaction<T>(T transaction) where T : Transaction
        {
            // Without a database connection, the object is returned with only the fields taken
            // from the message.
            if (ConnectedToDB)
            {
                try
                {
                    transaction.Load(transaction.trnHisID);
                }
                catch (Exception ex)
                {
                    // A load failure is reported through OnException, and the partly filled object
                    // is still returned and raised.
                    HandleException(ex.Message);
                }
            }
            return transaction;
        }

        private void HandleDatabaseChange(uint downloadTables)
        {
            // The raw value from the server is wrapped in DatabaseChangeTables unchanged.
            OnDatabaseChange?.Invoke(new DatabaseChangeTables(downloadTables));
        }

        private void HandleDeviceStatus(int deviceID, int statusRequestType, uint statusBitmap)
        {
            DeviceStatusMessage message;
            // An unrecognised type yields the base DeviceStatusMessage, and its type field still
            // holds the raw value cast to the enum.
            switch ((StatusRequestType)statusRequestType)
            {
                case StatusRequestType.Reader: message = new ReaderStatusMessage(); break;
                case StatusRequestType.Relay: message = new RelayStatusMessage(); break;
                case StatusRequestType.Contact: message = new ContactStatusMessage(); break;
                default: message = new DeviceStatusMessage(); break;
            }
            // These fields are set after the subclass is chosen, so every message kind carries
            // them.
            message.deviceID = deviceID;
            message.type = (StatusRequestType)statusRequestType;
            message.statusBitmap = statusBitmap;
            OnDeviceStatusChange?.Invoke(message);
        }

        private void HandleException(string message)
        {
            // Also reports database load errors from LoadTransaction, not only exceptions from the
            // server.
            OnException?.Invoke(new ExceptionArgs { ExceptionMessage = message });
        }

        private void HandleMROExecutionComplete(int trnHisID, int returnCode)
        {
            // The completion code is cast to SMSAPIReturnCode in the same way as the command
            // results.
            OnMROExecutionComplete?.Invoke(new MROCompleteArgs { trnHisID = trnHisID, returnCode = (SMSAPIReturnCode)returnCode });
        }
    }
}

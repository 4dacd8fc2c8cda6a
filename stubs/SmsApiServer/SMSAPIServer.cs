// Stand-in for the SMS API server (COM class SMS_API_SERVER.SMSAPIIntfClass) and the System Processor behind it, which do not run here.
// SMS.SMS_API creates it when the appSettings key "SMS_API.ServerType" is "SmsApiServer.SMSAPIServer, SmsApiServer".
// One System Processor for every program on this machine: the file sms_sp_events.txt in the folder SMS_SP_DIR (without it, a folder
// of this process's own). A connected client appends what it sends as a line; every client follows the file and raises each line as
// its event, in order, the sender included. Lines (by hand too): transaction|alarm|alarmkill <TrnHisID>, acknowledge <TrnHisID> <name>,
// dbchange <DatabaseChangeTable mask or names>, status <DeviceID> <StatusRequestType> <bitmap>, mrocomplete <TrnHisID> <return code>,
// exception <text>, down (the link is lost: connected clients get the connection event, calls and Connect fail), up (the link is back:
// the clients that were connected get the connection event again).
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SMS;
using SMS_API_SERVER;

namespace SmsApiServer
{
    /// <summary>
    /// A client of the System Processor: Connect succeeds for this machine's names (localhost, ".", 127.0.0.1, the host name) while the
    /// link is up and times out for any other. Events are raised in order on a pool thread, after the call returns.
    /// </summary>
    public class SMSAPIServer : SMSAPIIntf
    {
        private static readonly object FileLock = new object();
        private static readonly string EventsFile = Path.Combine(Folder(), "sms_sp_events.txt");
        private readonly object _eventsLock = new object();
        private Task _events = Task.FromResult(0);
        private readonly Timer _follow;
        private long _read;
        private volatile bool _connected;
        private volatile bool _linkUp = true;
        private int _lastTrnHisID;

        public event ISMSAPIIntfEvents_OnConnectionStatusChangeEventHandler OnConnectionStatusChange;
        public event ISMSAPIIntfEvents_OnSPMessageEventHandler OnSPMessage;
        public event ISMSAPIIntfEvents_OnDatabaseChangeEventHandler OnDatabaseChange;
        public event ISMSAPIIntfEvents_OnDeviceStatusEventHandler OnDeviceStatus;
        public event ISMSAPIIntfEvents_OnExceptionEventHandler OnException;
        public event ISMSAPIIntfEvents_OnMROExecutionCompleteEventHandler OnMROExecutionComplete;

        private static string Folder()
        {
            string folder = Environment.GetEnvironmentVariable("SMS_SP_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Path.GetTempPath(), "sms_sp_" + Process.GetCurrentProcess().Id);
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(folder, true); } catch (IOException) { } };
            }
            Directory.CreateDirectory(folder);
            return folder;
        }

        // The link's state is the last down/up line so far; what comes after is followed from here on.
        public SMSAPIServer()
        {
            foreach (string line in NewLines())
            {
                if (line == "down" || line == "up")
                    _linkUp = line == "up";
            }
            _follow = new Timer(_ => Follow(), null, 100, Timeout.Infinite);
        }

        public int Connect(string ASPName, string ADBServerName, string ADBName, string ADBLoginName, string ADBPassword, bool AUseVerboseDebugging,
            string AEventLogSource, int ADBConnectionLostNotifyKind, bool ATrustedConnection, string AApplicationName)
        {
            string name = (ASPName ?? "").Trim();
            if (!_linkUp || !(name == "." || name == "127.0.0.1" || name.Equals("localhost", StringComparison.OrdinalIgnoreCase)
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
            return Broadcast("acknowledge " + ATrnHisID + " " + AAcknowledgerName);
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
            ATrnHisID = Connected ? Interlocked.Increment(ref _lastTrnHisID) : 0;
            return Broadcast("mrocomplete " + ATrnHisID + " " + (int)SMSAPIReturnCode.API_RETCODE_SUCCESS);
        }

        // No controller is attached: every device reports the status bitmap 0.
        public int RequestStatus(int ADeviceID, int AStatusRequestType, int AControllerID)
        {
            return Broadcast("status " + ADeviceID + " " + AStatusRequestType + " 0");
        }

        public int SendAntipassbackChange(uint AEncodedID, int AState)
        {
            return Broadcast(null);
        }

        public int SendDatabaseChange(uint ADownloadTable)
        {
            return Broadcast("dbchange " + ADownloadTable);
        }

        public int SendTransaction(int ATrnHisID, int ATransactionCodeID, int ASystemID, int AAreaID, int AControllerID, int ADeviceID, int ACardholderID,
            int AIssueCode, int ACardReadData, int AKeyboardData, int AFloorNumber, int AWorkstationID, uint AEncodedID, DateTime ASystemTime)
        {
            return Broadcast("transaction " + ATrnHisID);
        }

        public string ReturnCodeToString(int AReturnCode)
        {
            return SMSAPIReturnCodeExtensions.ToString((SMSAPIReturnCode)AReturnCode);
        }

        private bool Connected => _connected && _linkUp;

        private int Broadcast(string line)
        {
            if (!Connected)
                return (int)SMSAPIReturnCode.API_RETCODE_ERROR_SP_NOT_CONNECTED;
            if (line != null)
            {
                lock (FileLock)
                    using (var file = new FileStream(EventsFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
                        file.Write(bytes, 0, bytes.Length);
                    }
            }
            return (int)SMSAPIReturnCode.API_RETCODE_SUCCESS;
        }

        // The whole lines appended since the last call
        private string[] NewLines()
        {
            if (!File.Exists(EventsFile) || new FileInfo(EventsFile).Length <= _read)
                return new string[0];
            byte[] bytes;
            using (var file = new FileStream(EventsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                file.Seek(_read, SeekOrigin.Begin);
                bytes = new BinaryReader(file).ReadBytes((int)(file.Length - _read));
            }
            int end = Array.LastIndexOf(bytes, (byte)'\n') + 1;
            _read += end;
            return Encoding.UTF8.GetString(bytes, 0, end).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private void Follow()
        {
            string[] lines = new string[0];
            try
            {
                lines = NewLines();
            }
            catch (IOException e)
            {
                Console.Error.WriteLine("SMS API server stand-in: " + e.Message);
            }
            foreach (string line in lines)
            {
                try
                {
                    Apply(line.Trim());
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is IndexOutOfRangeException)
                {
                    Console.Error.WriteLine("SMS API server stand-in: line not understood: " + line);
                }
            }
            _follow.Change(100, Timeout.Infinite);
        }

        private void Apply(string line)
        {
            string[] t = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (line == "down" || line == "up")
            {
                bool up = line == "up";
                if (_linkUp != up && _connected)
                    Raise(() => OnConnectionStatusChange?.Invoke(up));
                _linkUp = up;
            }
            else if (Connected && t.Length > 1)
            {
                string rest = line.Substring(t[0].Length).Trim();
                switch (t[0])
                {
                    case "transaction": SPMessage(SPMessageType.SPMT_TRANSACTION, t); break;
                    case "alarm": SPMessage(SPMessageType.SPMT_ALARM_TRANSACTION, t); break;
                    case "alarmkill": SPMessage(SPMessageType.SPMT_KILL_ALARM, t); break;
                    case "acknowledge": SPMessage(SPMessageType.SPMT_ACKNOWLEDGE_ALARM, t); break;
                    case "dbchange":
                        uint tables = (uint)Enum.Parse(typeof(DatabaseChangeTables.DatabaseChangeTable), rest, true);
                        Raise(() => OnDatabaseChange?.Invoke(tables));
                        break;
                    case "status":
                        string[] s = rest.Split(' ');
                        int deviceID = int.Parse(s[0]), requestType = int.Parse(s[1]);
                        uint bitmap = uint.Parse(s[2]);
                        Raise(() => OnDeviceStatus?.Invoke(deviceID, requestType, bitmap));
                        break;
                    case "mrocomplete":
                        string[] m = rest.Split(' ');
                        int trnHisID = int.Parse(m[0]), returnCode = int.Parse(m[1]);
                        Raise(() => OnMROExecutionComplete?.Invoke(trnHisID, returnCode));
                        break;
                    case "exception": Raise(() => OnException?.Invoke(rest)); break;
                }
            }
        }

        private void SPMessage(SPMessageType type, string[] t)
        {
            int trnHisID = int.Parse(t[1]);
            string name = t.Length > 2 ? t[2] : null;
            Raise(() => OnSPMessage?.Invoke((int)type, trnHisID, name));
        }

        private void Raise(Action raise)
        {
            lock (_eventsLock)
                _events = _events.ContinueWith(t => raise());
        }
    }
}

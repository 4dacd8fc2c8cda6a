// Stand-in for the Mercury SCP driver .NET wrapper (Mercury.ScpdNet.Wrapper): a simulated driver and controllers behind SCPDLL,
// SCPConfig and SCPReplyMessage. Not the vendor's driver; it does what the callers (003 OEMCodeUtility, 005 MercuryCim) need.
//
// Files, in the folder named by the environment variable SCPD_SIM_DIR, else the folder of this assembly (read when the driver starts):
//   scpd_sim_controllers.txt  the simulated controllers, one a line: scp_number serial_number device_id device_ver oem_code [major.minor.build]
//   scpd_sim_events.txt       watched: each line appended while the driver runs is fed in:
//                               <scp> card <reader> <cardholder_id> [tran_code [unix_time]]  card read (TRAN_TYPE_C_ID, default
//                                 CARD_ID_SCCD_U; unix_time: when it happened, default now)
//                               <scp> input <monitor_point> <status>                input change (TRAN_TYPE_COS, status COS_IP_*)
//                               <scp> tran <source_type> <source_number> <tran_type> <tran_code>
//                               <scp> offline | <scp> online                       controller drops / comes back
//   scpd_sim_commands.log     every command the driver received (text, or an object written as the same text) and its outcome
// Commands "N arg ..." (scpConfigCommand) or objects (scpCfgCmndEx, read as the same text). System commands: 11 driver setup,
// 12 channel, 17 IP-client setup (controllers of the file then connect by themselves), 13/1013 create SCP, 207 attach (a controller
// of the file then comes online: comm-status reply, then the driver's own 401 as the SCP's tag 1: ID report and its command status),
// 208 detach, 1 batch file, 203 shutdown. Any other known command for a
// created SCP gets the next tag of that SCP and a command-status reply: SEQ_STS_OK, or NAK when the SCP is offline, the command unknown
// or its file missing. Replies after the ACK: 401 ID report; 301 reset and 206 firmware reconnect the controller half a second later (an OEM code set by
// 330 with arg type 13 takes effect then); 405/406/407/404 status (407: the ACR's mode, as 115 configured it or a 308 temporary mode set it,
// else card only); 1852/1851 remote memory write/read; 328 SIO firmware progress.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Mercury.ScpdNet.Wrapper
{
    /// <summary>
    /// Runs the whole driver in managed code under one lock, with no controller hardware or network
    /// behind it, unlike the real driver, which talks to its controllers over the configured
    /// channels. Which SCPs answer, and with what identity, comes only from the controllers file
    /// read on the first Post. Each posted command is split into tokens and executed. An accepted
    /// command to a created SCP takes that SCP's next tag, and its command-status reply is queued
    /// before the replies its effects produce. Replies wait as type-plus-fill entries until
    /// NextReply hands them out one at a time. Before doing so, NextReply reads newly appended
    /// event lines and brings restarted controllers back online. All state is static and
    /// process-wide: command 203 clears it, and the next Post reads the files again.
    /// </summary>
    internal static class ScpdSimulator
    {
        internal class Controller
        {
            public short Scp, DeviceId, DeviceVer, Oem;
            public int Serial, Major = 1, Minor = 0, Build = 1;
        }

        internal class ScpState
        {
            public short Id, Channel;
            public bool Attached, Online, ConfigNeeded = true;
            public int TagLastPosted, TagLastSent, TranSerial;
            public short? PendingOem;
            public DateTime? Rebooting;   // a controller that restarts (206, 301) comes back online then, half a second later
            public byte[] Rms = new byte[0];
            public Dictionary<int, int> MpStatus = new Dictionary<int, int>();
            public Dictionary<int, int> AcrMode = new Dictionary<int, int>();     // ACR -> its default mode (115)
            public Dictionary<int, Tuple<int, DateTime?>> AcrTempMode = new Dictionary<int, Tuple<int, DateTime?>>();   // ACR -> 308 mode, until
        }

        class Reply
        {
            public int Type;
            public short Scp;
            public Action<SCPReplyMessage> Fill;
        }

        // command number -> token of its text that holds the SCP number (0: a command to the driver itself)
        static readonly Dictionary<int, int> ScpToken = new Dictionary<int, int>();
        static ScpdSimulator()
        {
            foreach (int c in new[] { 1, 11, 12, 14, 16, 17, 101, 102, 103, 104, 105, 107, 203, 210 }) ScpToken[c] = 0;
            foreach (int c in new[] { 13, 15, 123, 124, 125, 127, 128, 151, 206, 207, 208, 211, 212, 213, 214, 301, 302, 303, 305,
                306, 307, 308, 309, 310, 311, 312, 313, 314, 315, 316, 317, 318, 319, 320, 321, 322, 323, 324, 325, 326, 327, 328, 329, 330,
                331, 332, 333, 334, 401, 402, 403, 404, 405, 406, 407, 408, 409, 410, 411, 412, 413, 414, 415, 416, 601, 1013, 1115, 1116,
                1142, 1143, 1144, 1703, 1705, 1707, 1708, 1709, 1811, 1812, 1813, 1814, 1815, 1851, 1852, 1853, 2220, 2221, 2222, 2223,
                2305, 2319, 2323, 3305, 3319, 3323 }) ScpToken[c] = 1;
            foreach (int c in new[] { 106, 108, 109, 110, 111, 112, 113, 114, 115, 116, 117, 118, 119, 120, 121, 122, 501, 502, 1101,
                1102, 1103, 1104, 1105, 1107, 1117, 1121, 1123, 1124, 1125, 1126, 1131, 1132, 1141, 304, 1304, 2304, 3124, 3132, 3304, 4304,
                5304, 6304, 7304, 8304 }) ScpToken[c] = 2;
            ScpToken[209] = 3;
        }

        static readonly object Lock = new object();
        static bool started, ipClients;
        static string dir, debugFile;
        static int debugLevel;
        static long eventsRead;
        static List<Controller> controllers = new List<Controller>();
        static readonly Dictionary<short, ScpState> scps = new Dictionary<short, ScpState>();
        static readonly HashSet<short> channels = new HashSet<short>();
        static readonly List<Reply> replies = new List<Reply>();
        public static bool DriverUp;
        public static int PostError;

        public static T[] Array<T>(int n) where T : new() => Enumerable.Range(0, n).Select(i => new T()).ToArray();

        public static ScpState Scp(short id)
        {
            lock (Lock) return scps.TryGetValue(id, out var s) ? s : null;
        }

        static string FilePath(string name) => Path.Combine(dir, name);

        static void Start()
        {
            if (started) return;
            started = true;
            dir = Environment.GetEnvironmentVariable("SCPD_SIM_DIR");
            if (string.IsNullOrEmpty(dir)) dir = Path.GetDirectoryName(typeof(ScpdSimulator).Assembly.Location);
            controllers = new List<Controller>();
            try
            {
                foreach (var line in File.ReadAllLines(FilePath("scpd_sim_controllers.txt")))
                {
                    var t = line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (t.Length < 5 || t[0].StartsWith("#")) continue;
                    var c = new Controller { Scp = short.Parse(t[0]), Serial = int.Parse(t[1]), DeviceId = short.Parse(t[2]), DeviceVer = short.Parse(t[3]), Oem = short.Parse(t[4]) };
                    if (t.Length > 5)
                    {
                        var v = t[5].Split('.');
                        c.Major = int.Parse(v[0]); c.Minor = v.Length > 1 ? int.Parse(v[1]) : 0; c.Build = v.Length > 2 ? int.Parse(v[2]) : 0;
                    }
                    controllers.Add(c);
                }
            }
            catch (Exception e) { Log("controllers file: " + e.Message); }
            var events = FilePath("scpd_sim_events.txt");
            try
            {
                if (!File.Exists(events)) File.WriteAllText(events, "");
                eventsRead = new FileInfo(events).Length;
            }
            catch (Exception) { eventsRead = 0; }
            Log("driver started, " + controllers.Count + " simulated controller(s) from " + FilePath("scpd_sim_controllers.txt"));
        }

        static void Log(string text)
        {
            try { File.AppendAllText(FilePath("scpd_sim_commands.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + text + Environment.NewLine); }
            catch (Exception) { }
        }

        public static void SetDebug(int level, string fileName)
        {
            lock (Lock)
            {
                debugLevel = level;
                if (fileName != null) debugFile = fileName;
            }
        }

        public static void Debug(string text)
        {
            lock (Lock)
            {
                if (debugLevel <= 0 || string.IsNullOrEmpty(debugFile)) return;
                try { File.AppendAllText(debugFile, DateTime.Now.ToString("HH:mm:ss.fff ") + ((text ?? "").EndsWith("\n") ? text : text + "\n")); }
                catch (Exception) { }
            }
        }

        // An object command as its text form: fields in declaration order, char[] quoted, byte[] as hex, other arrays element by element.
        public static string Flatten(object o)
        {
            var sb = new StringBuilder();
            foreach (var f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var v = f.GetValue(o);
                if (v is char[] || v is char) sb.Append(" \"").Append(new string(v as char[] ?? new[] { (char)v }).Split('\0')[0]).Append('"');
                else if (v is byte[] bytes) sb.Append(' ').Append(BitConverter.ToString(bytes, 0, Math.Max(1, System.Array.FindLastIndex(bytes, b => b != 0) + 1)).Replace("-", ""));
                else if (v is System.Array a) foreach (var e in a) sb.Append(' ').Append(e is IConvertible ? Convert.ToString(e, CultureInfo.InvariantCulture) : Flatten(e).Trim());
                else if (v is IConvertible) sb.Append(' ').Append(Convert.ToString(v, CultureInfo.InvariantCulture));
                else if (v != null) sb.Append(' ').Append(Flatten(v).Trim());
            }
            return sb.ToString().Trim();
        }

        static string[] Tokens(string text) =>
            Regex.Matches(text, "\"[^\"]*\"|[^ ,;\t\n\0\"]+").Cast<Match>().Select(m => m.Value.Trim('"')).ToArray();

        static short Num(string[] t, int i, short dflt = 0) => i < t.Length && short.TryParse(t[i], out var v) ? v : dflt;

        public static bool Post(string text)
        {
            lock (Lock)
            {
                Start();
                var t = Tokens(text ?? "");
                if (t.Length == 0 || !short.TryParse(t[0], out short cmd))
                {
                    PostError = 1;
                    Log(text + " -> refused: no command number");
                    return false;
                }
                bool ok = Execute(cmd, t, out string outcome);
                PostError = ok ? 0 : 1;
                Log(text + " -> " + outcome);
                return ok;
            }
        }

        static bool Execute(short cmd, string[] t, out string outcome)
        {
            outcome = "ok";
            short id = Num(t, 1);
            switch (cmd)
            {
                case 203:
                    started = DriverUp = ipClients = false;
                    scps.Clear(); channels.Clear(); replies.Clear();
                    outcome = "driver shut down";
                    return true;
                case 11:
                    DriverUp = true;
                    return true;
                case 1:
                    if (t.Length < 2 || !File.Exists(t[1])) { outcome = "refused: no batch file"; return false; }
                    foreach (var line in File.ReadAllLines(t[1]).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
                    {
                        var bt = Tokens(line);
                        if (bt.Length > 0 && short.TryParse(bt[0], out short bc)) { Execute(bc, bt, out string o); Log("  batch: " + line + " -> " + o); }
                    }
                    return true;
            }
            if (!DriverUp) { outcome = "refused: driver not set up (command 11)"; return false; }
            switch (cmd)
            {
                case 12:
                    channels.Add(id);
                    ConnectIpClients();
                    return true;
                case 14:
                    channels.Remove(id);
                    return true;
                case 17:
                    ipClients = true;
                    ConnectIpClients();
                    return true;
                case 13:
                case 15:
                case 1013:
                    if (!scps.ContainsKey(id)) scps[id] = new ScpState { Id = id };
                    outcome = "SCP " + id + " created";
                    return true;
                case 207:
                    if (!scps.TryGetValue(id, out var a) || !channels.Contains(Num(t, 2))) { outcome = "refused: SCP or channel not created"; return false; }
                    a.Attached = true;
                    a.Channel = Num(t, 2);
                    Connect(a);
                    outcome = "SCP " + id + " attached, " + (a.Online ? "online" : "no controller answers");
                    return true;
                case 208:
                    if (!scps.TryGetValue(id, out var d)) { outcome = "refused: no SCP " + id; return false; }
                    d.Attached = d.Online = false;
                    Enqueue(SCPDLL.SCPD_REPLY_COMM, d, r => r.comm = new SCPReplyMessage.SCPReplyCommStatus { status = SCPDLL.COMM_OFFLINE, error_code = enSCPCommErr.COMM_DETACHED });
                    outcome = "SCP " + id + " detached";
                    return true;
            }
            if (ScpToken.TryGetValue(cmd, out int tok) && tok == 0) return true;
            short scpId = Num(t, tok == 0 ? 1 : tok, -1);
            if (!scps.TryGetValue(scpId, out var scp)) { outcome = "refused: no SCP " + scpId; return false; }
            int tag = scp.TagLastPosted = scp.TagLastSent = scp.TagLastPosted + 1;
            int? nak = !scp.Online ? SCPDLL.NAKC_HdrErr : !ScpToken.ContainsKey(cmd) ? SCPDLL.NAKC_CfgErr : (int?)null;
            List<Action> after = new List<Action>();
            if (nak == null) nak = Apply(scp, cmd, t, after);
            var sts = new SCPReplyMessage.SCPReplyCmndStatus { sequence_number = tag, status = nak == null ? SCPDLL.SEQ_STS_OK : SCPDLL.SEQ_STS_NAK };
            sts.nak.reason = (short)(nak ?? 0);
            sts.nak.command[0] = (byte)cmd;
            sts.nak.command[1] = (byte)(cmd >> 8);
            Enqueue(SCPDLL.SCPD_REPLY_CMND_STS, scp, r => r.cmnd_sts = sts);
            after.ForEach(x => x());
            outcome = "SCP " + scpId + " tag " + tag + (nak == null ? " ACK" : " NAK " + nak);
            return true;
        }

        // what a controller does with a command it accepted; returns a NAK reason or null
        static int? Apply(ScpState scp, short cmd, string[] t, List<Action> after)
        {
            short first = Num(t, 2), count = Math.Min(Num(t, 3, 1), (short)8);
            switch (cmd)
            {
                case 401:
                    after.Add(() => IdReport(scp));
                    break;
                case 206:
                case 301:
                    if (cmd == 206 && !File.Exists(t.Length > 2 ? t[2] : "")) return SCPDLL.NAKC_DatErr;
                    after.Add(() =>
                    {
                        Enqueue(SCPDLL.SCPD_REPLY_COMM, scp, r => r.comm = new SCPReplyMessage.SCPReplyCommStatus { status = SCPDLL.COMM_OFFLINE, error_code = enSCPCommErr.COMM_ERR_TIMEOUT });
                        var c = controllers.FirstOrDefault(x => x.Scp == scp.Id);
                        if (c != null && scp.PendingOem != null) c.Oem = scp.PendingOem.Value;
                        scp.PendingOem = null;
                        scp.Rms = new byte[0];
                        scp.ConfigNeeded = true;
                        scp.Online = false;
                        scp.Rebooting = DateTime.UtcNow.AddMilliseconds(500);
                    });
                    break;
                case 330:
                    if (Num(t, 2) == 13) scp.PendingOem = Num(t, 4);
                    break;
                case 1107:
                    scp.ConfigNeeded = false;
                    break;
                case 115:
                    scp.AcrMode[Num(t, 3)] = Num(t, 32, SCPDLL.ACR_MODE_CARD);
                    break;
                case 308:   // a temporary mode for a number of seconds (0: until cleared); mode 0 clears it
                    int seconds = t.Length > 4 && int.TryParse(t[4], out int secs) ? secs : 0;
                    if (Num(t, 3) == 0) scp.AcrTempMode.Remove(first);
                    else scp.AcrTempMode[first] = Tuple.Create((int)Num(t, 3), seconds == 0 ? (DateTime?)null : DateTime.UtcNow.AddSeconds(seconds));
                    break;
                case 328:
                    if (!File.Exists(t.Length > 3 ? t[3] : "")) return SCPDLL.NAKC_DatErr;
                    int records = File.ReadLines(t[3]).Count();
                    for (int n = 0; n <= records; n += 100)
                    {
                        int sn = n;
                        after.Add(() => Tran(scp, SCPDLL.TRAN_SRC_SIO, first, SCPDLL.TRAN_TYPE_S_COMM, SCPDLL.SIO_LOADED, x => x.s_comm.ser_num = sn));
                    }
                    after.Add(() => Tran(scp, SCPDLL.TRAN_SRC_SIO, first, SCPDLL.TRAN_TYPE_S_COMM, SCPDLL.SIO_LOADED, x => x.s_comm.ser_num = -1));
                    break;
                case 1852:
                    if (Num(t, 2) != 0) { if (scp.Rms.Length < Num(t, 2)) System.Array.Resize(ref scp.Rms, Num(t, 2)); break; }
                    string hex = t.Length > 5 ? t[5] : "";
                    for (int i = 0, at = Num(t, 3); i + 1 < hex.Length && at < scp.Rms.Length; i += 2, at++)
                        scp.Rms[at] = byte.Parse(hex.Substring(i, 2), NumberStyles.HexNumber);
                    break;
                case 1851:
                    var mem = new SCPReplyMessage.SCPReplyMemRead { nSize = scp.Rms.Length };
                    System.Array.Copy(scp.Rms, mem.nData, Math.Min(scp.Rms.Length, mem.nData.Length));
                    after.Add(() => Enqueue(SCPDLL.SCPD_REPLY_MEM_READ, scp, r => r.mem_read = mem));
                    break;
                case 404:
                case 415:
                    after.Add(() => Enqueue(SCPDLL.SCPD_REPLY_SR_SIO, scp, r => r.sts_sio = new SCPReplyMessage.SCPReplySrSio { number = first, com_status = (int)enCommStatus.CF_COM_STS_SYNCED }));
                    break;
                case 405:
                    var mps = new SCPReplyMessage.SCPReplySrMp { first = first, count = count };
                    for (int i = 0; i < count; i++) mps.status[i] = (short)(scp.MpStatus.TryGetValue(first + i, out int s) ? s : SCPDLL.COS_IP_SECURE);
                    after.Add(() => Enqueue(SCPDLL.SCPD_REPLY_SR_MP, scp, r => r.sts_mp = mps));
                    break;
                case 406:
                    after.Add(() => Enqueue(SCPDLL.SCPD_REPLY_SR_CP, scp, r => r.sts_cp = new SCPReplyMessage.SCPReplySrCp { first = first, count = count }));
                    break;
                case 407:
                    short acrMode = (short)(scp.AcrTempMode.TryGetValue(first, out var temp) && !(temp.Item2 < DateTime.UtcNow) ? temp.Item1
                        : scp.AcrMode.TryGetValue(first, out int configured) ? configured : SCPDLL.ACR_MODE_CARD);
                    after.Add(() => Enqueue(SCPDLL.SCPD_REPLY_SR_ACR, scp, r => r.sts_acr = new SCPReplyMessage.SCPReplySrAcr { number = first, mode = acrMode }));
                    break;
                case 416:
                    after.Add(() => Enqueue((int)enSCPReplyType.ELEVATOR_RELAY_INFO, scp, r => r.elev_relay_info = new SCPReplyMessage.SCPReplyElevRelayInfo { acr_number = first }));
                    break;
            }
            return null;
        }

        static void ConnectIpClients()
        {
            if (!ipClients || channels.Count == 0) return;
            foreach (var c in controllers.Where(c => !scps.ContainsKey(c.Scp)))
            {
                var s = scps[c.Scp] = new ScpState { Id = c.Scp, Attached = true, Channel = channels.First() };
                Connect(s);
            }
        }

        static void Connect(ScpState scp)
        {
            scp.Online = controllers.Any(c => c.Scp == scp.Id);
            var comm = new SCPReplyMessage.SCPReplyCommStatus
            {
                status = scp.Online ? SCPDLL.COMM_ONLINE : SCPDLL.COMM_OFFLINE,
                error_code = scp.Online ? enSCPCommErr.COMM_ERR_NONE : enSCPCommErr.COMM_ERR_TIMEOUT,
                current_primary_comm = scp.Online ? SCPDLL.COMM_ONLINE : SCPDLL.COMM_OFFLINE,
            };
            Enqueue(SCPDLL.SCPD_REPLY_COMM, scp, r => r.comm = comm);
            if (!scp.Online) return;
            // on each connection the driver itself asks for the ID report, as the SCP's tag 1 (005 tracks "401" under tag 1)
            scp.TagLastPosted = scp.TagLastSent = 1;
            IdReport(scp);
            Enqueue(SCPDLL.SCPD_REPLY_CMND_STS, scp, r => r.cmnd_sts = new SCPReplyMessage.SCPReplyCmndStatus { sequence_number = 1, status = SCPDLL.SEQ_STS_OK });
            Log("SCP " + scp.Id + " online, driver sent 401 " + scp.Id + " as tag 1");
        }

        static void IdReport(ScpState scp)
        {
            var c = controllers.First(x => x.Scp == scp.Id);
            // ram_size, ram_free and db_max are the same fixed numbers for every simulated
            // controller and never change, whereas a real controller reports its own memory and
            // database figures in its ID report.
            var id = new SCPReplyMessage.SCPReplyIDReport
            {
                device_id = c.DeviceId, device_ver = c.DeviceVer, serial_number = c.Serial, nOemCode = c.Oem, scp_id = scp.Id,
                sft_rev_major = c.Major, sft_rev_minor = c.Minor, cumulative_bld_cnt = c.Build, config_flags = scp.ConfigNeeded ? 1 : 0,
                e_sec = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ram_size = 16384, ram_free = 12288, db_max = 10000,
            };
            id.mac_addr[4] = 0x0F; id.mac_addr[3] = 0xE5;   // MAC 00:0F:E5 and the serial number's low 3 bytes, written last byte first
            id.mac_addr[2] = (byte)(c.Serial >> 16); id.mac_addr[1] = (byte)(c.Serial >> 8); id.mac_addr[0] = (byte)c.Serial;
            Enqueue(SCPDLL.SCPD_REPLY_ID, scp, r => r.id = id);
        }

        static void Tran(ScpState scp, int sourceType, int sourceNumber, int tranType, int tranCode, Action<SCPReplyMessage.SCPReplyTransaction> set)
        {
            var tran = new SCPReplyMessage.SCPReplyTransaction
            {
                ser_num = ++scp.TranSerial, time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), source_type = (short)sourceType,
                source_number = (short)sourceNumber, tran_type = (short)tranType, tran_code = (short)tranCode,
            };
            set?.Invoke(tran);
            Enqueue(SCPDLL.SCPD_REPLY_TRAN, scp, r => r.tran = tran);
        }

        static void Enqueue(int type, ScpState scp, Action<SCPReplyMessage> fill) =>
            replies.Add(new Reply { Type = type, Scp = scp.Id, Fill = fill });

        static void ReadEvents()
        {
            string text;
            try
            {
                var path = FilePath("scpd_sim_events.txt");
                if (!File.Exists(path) || new FileInfo(path).Length <= eventsRead) return;
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    fs.Seek(eventsRead, SeekOrigin.Begin);
                    text = new StreamReader(fs).ReadToEnd();
                }
            }
            catch (IOException) { return; }
            int end = text.LastIndexOf('\n') + 1;
            eventsRead += Encoding.UTF8.GetByteCount(text.Substring(0, end));
            foreach (var line in text.Substring(0, end).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var t = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                bool known = t.Length > 1 && scps.TryGetValue(Num(t, 0, -1), out var scp) && (scp.Online || t[1] == "online" && scp.Attached);
                Log("event: " + line + (known ? "" : " -> ignored: SCP not online"));
                if (!known) continue;
                scp = scps[Num(t, 0)];
                switch (t[1])
                {
                    case "card":
                        int id = t.Length > 3 && int.TryParse(t[3], out int n) ? n : 0;
                        Tran(scp, SCPDLL.TRAN_SRC_ACR, Num(t, 2), SCPDLL.TRAN_TYPE_C_ID, Num(t, 4, SCPDLL.CARD_ID_SCCD_U), x => { x.c_id.cardholder_id = id; if (t.Length > 5) x.time = int.Parse(t[5]); });
                        break;
                    case "input":
                        short mp = Num(t, 2), sts = Num(t, 3);
                        int old = scp.MpStatus.TryGetValue(mp, out int o) ? o : SCPDLL.COS_IP_SECURE;
                        scp.MpStatus[mp] = sts;
                        Tran(scp, SCPDLL.TRAN_SRC_MP, mp, SCPDLL.TRAN_TYPE_COS, sts, x => { x.cos.status = (byte)sts; x.cos.old_sts = (byte)old; });
                        break;
                    case "tran":
                        Tran(scp, Num(t, 2), Num(t, 3), Num(t, 4), Num(t, 5), null);
                        break;
                    case "offline":
                        scp.Online = false;
                        Enqueue(SCPDLL.SCPD_REPLY_COMM, scp, r => r.comm = new SCPReplyMessage.SCPReplyCommStatus { status = SCPDLL.COMM_OFFLINE, error_code = enSCPCommErr.COMM_ERR_TIMEOUT });
                        break;
                    case "online":
                        Connect(scp);
                        break;
                }
            }
        }

        static readonly FieldInfo[] Parts = typeof(SCPReplyMessage).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(f => f.FieldType.IsClass).ToArray();

        public static bool NextReply(SCPReplyMessage message, short? scpId)
        {
            lock (Lock)
            {
                message.ReplyType = 0;
                if (!started) return false;
                ReadEvents();
                foreach (var r in scps.Values.Where(x => x.Rebooting < DateTime.UtcNow).ToList()) { r.Rebooting = null; Connect(r); }
                var reply = replies.FirstOrDefault(r => scpId == null || r.Scp == scpId);
                if (reply == null) return false;
                replies.Remove(reply);
                foreach (var f in Parts) f.SetValue(message, null);
                message.ReplyType = reply.Type;
                message.SCPId = reply.Scp;
                message.ChannelNo = scps.TryGetValue(reply.Scp, out var s) ? s.Channel : 0;
                reply.Fill(message);
                return true;
            }
        }
    }
}

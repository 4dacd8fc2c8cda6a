using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Program.Tests.Support;
using Xunit;
using static Program.Tests.MercuryCimService.MercuryCimRun;

namespace Program.Tests.DsrBridge
{
    // One bridge run as README starts it (registry seeded, the SQL, SMS API and DSR stand-ins), with a clearing full load (C) into a DSR
    // that already knows the site's two locks. LMSettings make its timers short: AutoSync every 2 s, the daily cleanup 45 s after the
    // start. The jobs run in name order; J12 stops the bridge, J13 starts it again without an SP.
    public sealed class DsrBridgeRun : IDisposable
    {
        public readonly SqlServerFixture Sql = new SqlServerFixture();
        public readonly string Registry = Path.Combine(Path.GetTempPath(), "dsrbridge-registry-" + Guid.NewGuid().ToString("N"));
        public readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SMSDsrBridgeService.exe");
        public readonly string Root = SqlServerFixture.Root;
        readonly Process _dsr;
        readonly List<string> _said = new List<string>();
        public Process Bridge;

        public DsrBridgeRun()
        {
            Sql.Execute("INSERT INTO LMSettings VALUES ('AssaR3', 'AutoSyncTimerSeconds', '2');" +
                    "UPDATE LMSettings SET Value = '" + DateTime.Now.AddSeconds(45).ToString("HH:mm:ss") + "' WHERE Section = 'AssaR3' AND Ident = 'GrowingTablesCleanupDailyTime'");
            string dsr = Directory.GetFiles(Path.Combine(Root, "stubs", "Dsr", "bin"), "Dsr.exe", SearchOption.AllDirectories).OrderByDescending(File.GetLastWriteTimeUtc).First();
            _dsr = Start("mono", "\"" + dsr + "\"");
            _dsr.OutputDataReceived += (s, e) => { lock (_said) if (e.Data != null) _said.Add(e.Data); };
            _dsr.BeginOutputReadLine();
            Assert.True(WaitFor(() => Said().Contains("listening on")));
            Dsr("lock SN-EAST-0001");
            Dsr("lock SN-STORE-0002");
            Sql.SeedRegistry(Registry);
            StartBridge("C");
            Assert.True(WaitFor(() => Log().Contains("DSR Entities 23 Added")), Log());
        }

        public void StartBridge(string flags)
        {
            File.Delete(Path.ChangeExtension(Exe, "log"));
            Bridge = Start("mono", "\"" + Exe + "\" -console " + flags);
        }

        public string Log() => File.Exists(Path.ChangeExtension(Exe, "log")) ? File.ReadAllText(Path.ChangeExtension(Exe, "log")) : "";

        // What the DSR stand-in has written (one line a call it served or a command it ran), and a command for it.
        public string Said()
        {
            lock (_said) return string.Join("\n", _said);
        }

        public void Dsr(string command) => _dsr.StandardInput.WriteLine(command);

        // A line of the System Processor (the SMS API server stand-in's events file)
        public void Sp(string line) => File.AppendAllText(Path.Combine(Registry, "sms_sp_events.txt"), line + "\n");

        // The DSR stand-in's store: its "dump" lines.
        public string[] Dump()
        {
            int from;
            lock (_said) from = _said.Count;
            Dsr("dump");
            Assert.True(WaitFor(() => { lock (_said) return _said.Skip(from).Any(l => l.StartsWith("callbacks ")); }));
            lock (_said) return _said.Skip(from).ToArray();
        }

        Process Start(string file, string arguments)
        {
            var start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Registry;
            start.EnvironmentVariables["SMS_SP_DIR"] = Registry;
            return Process.Start(start);
        }

        public void Dispose()
        {
            if (!Bridge.HasExited)
            {
                Bridge.StandardInput.WriteLine();
                if (!Bridge.WaitForExit(30000)) Bridge.Kill();
            }
            _dsr.StandardInput.Close();
            if (!_dsr.WaitForExit(5000)) _dsr.Kill();
            Sql.Dispose();
            Directory.Delete(Registry, true);
        }
    }

    // The bridge's jobs, and a start without the SP, through the running service: SMS rows and DSR stand-in
    // commands in, the DSR stand-in's calls, SQL rows and the log out.
    [Collection("DsrBridge"), TestCaseOrderer("Program.Tests.MercuryCimService.ByName", "Program.Tests")]
    public class JobTests : IClassFixture<DsrBridgeRun>
    {
        readonly DsrBridgeRun _run;
        public JobTests(DsrBridgeRun run) { _run = run; }

        int Count(string sql) => Convert.ToInt32(_run.Sql.Scalar(sql));
        string Id(string sql) => _run.Sql.Scalar(sql).ToString().ToLowerInvariant();
        const string East = "SELECT AccessPointID FROM Assa_Sync_AssaIPLock WHERE DeviceID = 3001 AND Retired IS NULL";

        [Fact]
        public void J04_FullLoadClearsTheDsrAndLoadsItFromSms()
        {
            string east = Id(East), said = _run.Said();
            Assert.True(said.IndexOf("disableAccessPoint " + east) < said.IndexOf("clearAll"));
            Assert.True(said.IndexOf("clearAll") < said.IndexOf("confirmAccessPoint " + east + " True"));
            Assert.True(WaitFor(() => _run.Said().Contains("enableAccessPoint " + east)));
            string[] dump = _run.Dump();
            Assert.Equal(new[] { 1, 6, 2, 1, 2, 2, 3, 2, 3, 3 }, new[] { "AccessPointMode ", "Authorization ", "DayException ", "DayExceptionGroup ",
                "DayExceptionGroupDayException ", "Schedule ", "ScheduleDayPeriod ", "AccessPoint ", "DayPeriod ", "User " }.Select(k => dump.Count(l => l.StartsWith(k))));
            string erin = Id("SELECT UserID FROM Assa_Sync_Badge WHERE BadgeID = 3000");
            Assert.Contains(dump, l => l.StartsWith("User " + erin) && l.Contains("<format>PROX_RAW</format><value><stringValue>0000003d0901</stringValue>")
                && l.Contains("<format>PIN_CODE</format><value><stringValue>4321</stringValue></value><ordinal>1</ordinal>"));
            Assert.Equal(0, Count("SELECT count(*) FROM Assa_Sync_Badge WHERE BadgeID = 3003"));   // Wiegand 26: no DSR format
            Assert.Contains(dump, l => l.StartsWith("AccessPointMode ") && l.Contains("<accessPointModeType>UNLOCKED</accessPointModeType><accessPointIds><string>" + east));
        }

        [Fact]
        public void J05_DeltaSendsWhatChangedInSms()
        {
            string saturday = Id("SELECT DayPeriodID FROM Assa_Sync_TimezoneInterval WHERE TimezoneIntervalID = 3001 AND Retired IS NULL");
            _run.Sql.Execute("INSERT INTO Holidays VALUES (3002, 3000, '2026-07-04 00:00:00', '1900-01-01 00:00:00', '1900-01-01 23:59:00');" +
                         "DELETE FROM TimezoneIntervals WHERE TimezoneIntervalID = 3001");
            Assert.True(WaitFor(() => _run.Log().Contains("DSR Entities Synchronized to SMS - 2 Removed & 2 Added")), _run.Log());
            string added = Id("SELECT DayExceptionID FROM Assa_Sync_Holiday WHERE HolidayID = 3002"), said = _run.Said();
            Assert.Contains("remove DayPeriod " + saturday, said);
            Assert.Matches("remove ScheduleDayPeriod [0-9a-f-]{36} " + saturday, said);
            Assert.Contains("add DayException " + added + " <DayException><id>" + added + "</id><localDate><year>2026</year><month>7</month><dayOfMonth>4</dayOfMonth>", said);
            Assert.Matches("add DayExceptionGroupDayException [0-9a-f-]{36} " + added, said);
            Assert.Single(said.Split('\n'), l => l == "clearAll");
        }

        [Fact]
        public void J06_LocksAreAddedToSmsClaimedWhenInstalledAndRetiredWhenDeleted()
        {
            _run.Dsr("lock SN-NEW-0003");
            Assert.True(WaitFor(() => _run.Log().Contains("SerialNo. SN-NEW-0003 added to System Manager")), _run.Log());
            Assert.Equal(3003, Count("SELECT DeviceID FROM vw_AssaIPLock WHERE SerialNumber = 'SN-NEW-0003' AND Installed = 0 AND ParentID = 3000"));
            string store = Id("SELECT AccessPointID FROM Assa_Sync_AssaIPLock WHERE DeviceID = 3002 AND Retired IS NULL");
            _run.Dsr("log SN-STORE-0002 ACCESS_DENIED");
            _run.Sql.Execute("UPDATE AssaIPLock SET Installed = 1 WHERE DeviceID = 3003; UPDATE Devices SET DeleteFlag = 1, DeletedDateTime = GETDATE() WHERE DeviceID = 3002");
            Assert.True(WaitFor(() => _run.Log().Contains("SerialNo. SN-STORE-0002 removed from DSR")
                && _run.Log().Contains("SerialNo. SN-NEW-0003 installed on SMS and confirmed on DSR")), _run.Log());
            Assert.Contains("SerialNo. SN-NEW-0003 claimed", _run.Log());
            string added = Id("SELECT AccessPointID FROM Assa_Sync_AssaIPLock WHERE DeviceID = 3003 AND Retired IS NULL");
            Assert.True(WaitFor(() => _run.Said().Contains("confirmAccessPoint " + added + " True")));
            Assert.True(WaitFor(() => _run.Said().Contains("removeAccessPoint " + store)));
            Assert.True(_run.Said().IndexOf("getNewLogs " + store + " 1") < _run.Said().IndexOf("removeAccessPoint " + store));
            Assert.Equal(1, Count("SELECT count(*) FROM TrnHis WHERE DeviceID = 3002 AND TransactionCodeID = 2"));   // its last log, sent to SMS
            Func<string[], bool> authorizations = dump => dump.Count(l => l.StartsWith("Authorization ") && l.Contains(added)) == 3
                && dump.Count(l => l.StartsWith("Authorization ")) == 6;    // the Store Room's went, the new lock's came
            Assert.True(WaitFor(() => authorizations(_run.Dump())), _run.Said());
        }

        [Fact]
        public void J07_ChangedLockSettingsArePushedToTheLock()
        {
            string east = Id(East);
            _run.Sql.Execute("UPDATE AssaIPLock SET RelockDelaySeconds = 7 WHERE DeviceID = 3001; UPDATE Devices SET ModifiedDateTime = GETDATE() WHERE DeviceID = 3001");
            Assert.True(WaitFor(() => _run.Said().Contains("deviceSpecificCommand " + east + " SETCONFIGPARAM")), _run.Log());
            string command = _run.Said().Split('\n').Last(l => l.StartsWith("deviceSpecificCommand " + east));
            Assert.Contains("<paramvalue paramtype=\"STRING\">East Door (DeviceID 3001)</paramvalue>", command);
            Assert.Contains("<paramname>2</paramname><paramvalue paramtype=\"U8\">7</paramvalue>", command);      // unlock time
            Assert.Contains("<paramname>7</paramname><paramvalue paramtype=\"U8\">62</paramvalue>", command);     // WiFi call-ins Monday-Friday
            Assert.Contains("<paramname>8</paramname><paramvalue paramtype=\"U16\">1536</paramvalue>", command);  // at 06:00
            Assert.True(WaitFor(() => _run.Log().Contains("SerialNo. SN-EAST-0001 settings updated on DSR")), _run.Log());
        }

        [Fact]
        public void J08_LockEventsBecomeSmsTransactions()
        {
            string erin = Id("SELECT UserID FROM Assa_Sync_Badge WHERE BadgeID = 3000 AND Retired IS NULL");
            string frank = Id("SELECT UserID FROM Assa_Sync_Badge WHERE BadgeID = 3001 AND Retired IS NULL");
            _run.Dsr("event SN-EAST-0001 ACCESS_GRANTED USER_ID=" + erin + " READER=1 NOTE");
            const string granted = "SELECT max(TrnHisID) FROM TrnHis WHERE DeviceID = 3001 AND CardholderID = 3000 AND TransactionCodeID = 1 AND EncodedID = '4000001' AND TrnHisID > 4000";
            Assert.True(WaitFor(() => !(_run.Sql.Scalar(granted) is DBNull)), _run.Log());
            Assert.True(WaitFor(() => _run.Log().Contains("-> SPMessage SPMT_TRANSACTION: TrnHisID = " + _run.Sql.Scalar(granted))));
            Assert.Equal(1, Count("SELECT count(*) FROM AssaLogDetail WHERE Name = 'NOTE' AND IntValueSpecified = 0 AND IntValue IS NULL AND StringValue IS NULL"));
            Assert.Equal(1, Count("SELECT count(*) FROM AssaLogDetail WHERE Name = 'READER' AND IntValueSpecified = 1 AND IntValue = 1"));
            _run.Dsr("log SN-EAST-0001 ACCESS_DENIED USER_ID=" + frank);
            _run.Dsr("event SN-EAST-0001 LOG_RETRIEVED");
            Assert.True(WaitFor(() => Count("SELECT count(*) FROM TrnHis WHERE DeviceID = 3001 AND CardholderID = 3001 AND TransactionCodeID = 2") == 1), _run.Log());
            Assert.True(WaitFor(() => _run.Log().Contains("1 DSR log entries pushed to SMS")));
        }

        [Fact]
        public void J09_DoorUpdatesAreStoredAndOnlineChangesBecomeTransactions()
        {
            _run.Dsr("update SN-EAST-0001 offline BATTERY_STATUS=42 FIRMWARE_VERSION=3.1.7");
            const string offline = "SELECT count(*) FROM TrnHis WHERE DeviceID = 3001 AND TransactionCodeID = 6";
            Assert.True(WaitFor(() => Count(offline) == 1), _run.Log());
            Assert.Equal(1, Count("SELECT count(*) FROM AssaDoorUpdate u JOIN AssaDoorAttribute a ON a.AssaDoorUpdateID = u.AssaDoorUpdateID " +
                                  "WHERE u.SerialNumber = 'SN-EAST-0001' AND u.Online = 0 AND a.Name = 'BATTERY_STATUS' AND a.Value = '42'"));
            _run.Dsr("update SN-EAST-0001 offline BATTERY_STATUS=41");
            _run.Dsr("lock SN-ODD-0009");     // a lock SMS does not know: its update is stored, and refused as a transaction
            Assert.True(WaitFor(() => _run.Log().Contains("gsp_AssaCheckDoorUpdateForTransaction called: returnValue=1, errorMessage='SerialNo. SN-ODD-0009")), _run.Log());
            Assert.Equal(1, Count(offline));   // still offline: no new transaction
        }

        [Fact]
        public void J10_SmsDatabaseChangeLeadsToAResync()
        {
            // J06's new lock was inserted into SMS, and SMS announced the change (SendDatabaseChange): a delta sync follows at once.
            string log = _run.Log();
            string after = log.Substring(log.IndexOf("SerialNo. SN-NEW-0003 added to System Manager"));
            Assert.Contains("-> SPMessage DBChangeEvent", after);
            after = after.Substring(after.IndexOf("-> SPMessage DBChangeEvent"));
            int resync = after.IndexOf("DSR Entities are in agreement with SMS"), timer = after.IndexOf("* AutoSync by Timer *");
            Assert.True(resync > 0 && (timer < 0 || resync < timer));
        }

        [Fact]
        public void J11_DailyCleanupRunsAtItsTime()
        {
            Assert.True(WaitFor(() => _run.Log().Contains("gsp_AssaGrowingTablesCleanup finished"), 60), _run.Log());
            Assert.Equal(0, Count("SELECT count(*) FROM AssaLogEntry WHERE AssaLogEntryID = 3000") + Count("SELECT count(*) FROM AssaDoorUpdate WHERE AssaDoorUpdateID = 3000")
                            + Count("SELECT count(*) FROM Assa_Sync_AssaIPLock WHERE DsrHostName = 'dsr-2023'"));
            Assert.Equal(1, Count("SELECT count(*) FROM Assa_Sync_AssaIPLock WHERE DeviceID = 3002 AND Retired IS NOT NULL"));   // retired today: kept
            Assert.Contains("Next Growing Tables Cleanup: ", _run.Log().Substring(_run.Log().IndexOf("gsp_AssaGrowingTablesCleanup finished")));   // re-armed
        }

        [Fact]
        public void J11_SpLinkLostAndRestoredLeadsToAResync()
        {
            // AutoSync every 10 minutes from the next delta sync on, which reads the setting: then only the reconnect resyncs
            _run.Sql.Execute("UPDATE LMSettings SET Value = '600' WHERE Section = 'AssaR3' AND Ident = 'AutoSyncTimerSeconds'");
            Func<string, string> after = text => { string log = _run.Log(); int at = log.LastIndexOf(text); return at < 0 ? "" : log.Substring(at); };
            int autoSync = _run.Log().LastIndexOf("* AutoSync by Timer *");
            Assert.True(WaitFor(() => _run.Log().LastIndexOf("* AutoSync by Timer *") > autoSync && after("* AutoSync by Timer *").Contains("DSR Entities are in agreement with SMS")), _run.Log());

            _run.Sp("down");
            Assert.True(WaitFor(() => after("SMS System Processor: Disconnected") != ""), _run.Log());
            _run.Sp("up");
            Assert.True(WaitFor(() => after("SMS System Processor: Disconnected").Contains("SMS System Processor: Connected")), _run.Log());
            Assert.True(WaitFor(() => after("SMS System Processor: Connected").Contains("DSR Entities are in agreement with SMS")), _run.Log());
            Assert.DoesNotContain("* AutoSync by Timer *", after("SMS System Processor: Connected"));
        }

        [Fact]
        public void J12_ShutdownUnregistersClosesTheCallbackHostAndDisconnects()
        {
            _run.Bridge.StandardInput.WriteLine();
            Assert.True(_run.Bridge.WaitForExit(30000));
            Assert.Contains("unRegisterCallback http://127.0.0.1:18063/DsrCallback", _run.Said());
            Assert.Contains("SMS System Processor: Disconnected", _run.Log());
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", 18063));
        }

        [Fact]
        public void J13_StartWithoutTheSpStillSetsUpTheDsrAndRetriesTheSp()
        {
            File.Delete(Path.Combine(_run.Registry, "LocalMachine", "software", "wow6432node", "velvofen", "accesscontrol", "v5", "system", "values.xml"));
            _run.StartBridge("");
            Assert.True(WaitFor(() => _run.Log().Contains("Callback Registered") && _run.Log().Contains("DSR Entities are in agreement with SMS")), _run.Log());
            Assert.Contains("Required registry value 'SPname' missing", _run.Log());
            Assert.Contains("will retry in 15 seconds", _run.Log());
        }
    }
}

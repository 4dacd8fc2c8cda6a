using System;
using System.Collections.Concurrent;
using System.Linq;
using Program.Tests.Support;
using SMS;
using Xunit;

namespace Program.Tests.Sms
{
    // SMS_DB's queries as SMS_API joins them (api.DB after Connect), against the SQL Server stand-in and its seed site (stubs/SqlServer/sql/004).
    [Collection("SMS_API")]
    public class SmsDbTests : IClassFixture<SqlServerFixture>
    {
        readonly SqlServerFixture _sql;

        public SmsDbTests(SqlServerFixture sql)
        {
            _sql = sql;
        }

        SMS_API Connect(Action<SMS_API> subscribe = null)
        {
            var api = new SMS_API("localhost", _sql.Host, _sql.Database, _sql.User, _sql.Password, "", false, "Program.Tests", false, "Program.Tests");
            // With no subscribe delegate given, nothing is invoked.
            subscribe?.Invoke(api);
            Assert.Equal(SMSAPIReturnCode.API_RETCODE_SUCCESS, api.Connect());
            Assert.True(api.ConnectedToDB);
            return api;
        }

        [Fact]
        public void CardholdersComeWithTheirCredentialsAndUserDefinedFields()
        {
            using (var api = Connect())
            {
                // Single fails unless exactly one cardholder has the encoded ID "2000001".
                Cardholder bob = api.DB.GetCardholders(badgeEncodedID: "2000001").Single();
                // Comparing object arrays checks several fields in one assertion, element by
                // element in the listed order.
                Assert.Equal(new object[] { 2, "Bob", "Brown", true, false, new DateTime(2024, 1, 1) },
                    new object[] { bob.cardholderID, bob.firstname, bob.lastname, bob.blocked, bob.APControlled, bob.activation });

                Cardholder alice = api.DB.GetCardholders(cardholderID: 1).Single();
                // First only takes Alice's first credential; the count of 2 is checked separately
                // below.
                Credential badge = alice.GetCredentials().First();
                Assert.Equal(new object[] { 1, "1000001", 101, 1234, 3, "Proximity", 1 },
                    new object[] { badge.badgeID, badge.encodedID, badge.stampedID, badge.keypadID, badge.badgeTechnologyID, badge.badgeTechnologyCaption, badge.cardholderID });
                Assert.Equal(2, alice.GetCredentials().Count);
                // User-defined fields come back keyed by field name, as the lookup on "Department"
                // shows.
                var fields = alice.GetUserDefinedFields();
                Assert.Equal(3, fields.Count);
                Assert.Equal("Engineering", fields["Department"]);
            }
        }

        [Fact]
        public void AreasAreaSetsAndAreaAccesses()
        {
            using (var api = Connect())
            {
                Assert.Contains(api.DB.GetAreas(), a => a.caption == "Server Room");
                // The caption prefix "Ware" matches exactly one area set, and that set has ID 2.
                AreaSet set = api.DB.GetAreaSets(captionPrefix: "Ware").Single();
                Assert.Equal(2, set.areaSetID);

                // Both filters are applied together, so exactly one access must join area 1 with
                // cardholder 2.
                AreaAccess access = api.DB.GetAreaAccesses(areaID: 1, cardholderID: 2).Single();
                Assert.Equal(new object[] { 3, true, "Main Lobby", "Bob", "Brown", 2, "Business Hours", new DateTime(2030, 12, 31, 23, 59, 59) },
                    new object[] { access.areaAccessID, access.blocked, access.areaCaption, access.firstname, access.lastname, access.timezoneID, access.timezoneCaption, access.expiration });
            }
        }

        [Fact]
        public void DevicesDeletedDevicesAndDeviceTypes()
        {
            using (var api = Connect())
            {
                Assert.Equal("Workstation", api.DB.GetDeviceTypes().Single(t => t.deviceTypeID == 5).caption);

                // Device type IDs are passed as one comma-separated string, space included; First
                // takes the first of the matching contact and relay-type devices.
                Device contact = api.DB.GetDevices(deviceTypeIDs: "3, 4").First();
                Assert.Equal(new object[] { 3, "Lobby Door Contact", 1, 3, "Contact", 2, 1, "Door Contact", new DateTime(2024, 3, 1, 12, 0, 0) },
                    new object[] { contact.deviceID, contact.caption, contact.areaID, contact.deviceTypeID, contact.deviceTypeCaption, contact.parentID, contact.contactTypeID, contact.contactTypeCaption, contact.modifiedDateTime });

                // The deletion window runs from 1 April to 1 May 2024, and exactly one deleted
                // device falls in it.
                Assert.Equal("Parking Reader", api.DB.GetDeletedDevices(deleteStart: new DateTime(2024, 4, 1), deleteEnd: new DateTime(2024, 5, 1)).Single().caption);
            }
        }

        [Fact]
        public void TransactionCodesAndGroups()
        {
            using (var api = Connect())
            {
                // The high code 2 selects two codes, and the expected array also fixes their
                // order.
                Assert.Equal(new[] { "Door Forced Open", "Door Held Open" }, api.DB.GetTransactionCodes(transactionCodeHi: 2).Select(c => c.caption));
                TransactionCode code = api.DB.GetTransactionCodes(transactionCodeID: 6).Single();
                // Transaction code 6 splits into high 512 and low 2; filtering groups by 512 then
                // yields exactly one group.
                Assert.Equal(new[] { 512, 2 }, new[] { code.transactionCodeHi, code.transactionCodeLo });
                Assert.Equal(3, api.DB.GetTransactionGroups().Count);
                Assert.Equal("Device Status", api.DB.GetTransactionGroups(512).Single().caption);
            }
        }

        [Fact]
        public void TransactionsAndAlarmsAreComposedFromTheirRowsWithTheirInstructions()
        {
            using (var api = Connect())
            {
                // The window runs from midnight to 23:00 on 1 May 2024 and returns history rows
                // 1001 to 1003 in that order.
                var transactions = api.DB.GetTransactions(new DateTime(2024, 5, 1), new DateTime(2024, 5, 1, 23, 0, 0));
                Assert.Equal(new[] { 1001, 1002, 1003 }, transactions.Select(t => t.trnHisID));
                Transaction t1 = transactions[0];
                // Each nested object is filled from the rows it refers to, and the stored name
                // "Alice Anders" is kept apart from the cardholder's first name.
                Assert.Equal(new object[] { "Access Granted", "Main Lobby", "Controller 1", "Controller", "Lobby Reader", "Reader", "Alice", "Alice Anders", "1000001", new DateTime(2024, 5, 1, 8, 0, 0), 0 },
                    new object[] { t1.transactionCode.caption, t1.area.caption, t1.controller.caption, t1.controller.deviceTypeCaption, t1.device.caption, t1.device.deviceTypeCaption, t1.cardholder.firstname, t1.originalCardholderName, t1.encodedID, t1.transactionDateTime, t1.workstation.deviceID });

                var alarms = api.DB.GetAlarms();
                // With no arguments, alarms 1003 and 1004 come back, so 1003 appears both as a
                // transaction and as an alarm.
                Assert.Equal(new[] { 1003, 1004 }, alarms.Select(a => a.trnHisID));
                // Instructions are looked up through the alarm's criteria ID, and their order is
                // part of the assertion.
                Assert.Equal(new[] { "Dispatch a guard to the door.", "Check the lobby camera." }, api.DB.GetAlarmInstructions(alarms[0].alarmCriteriaID).Select(i => i.description));
                Alarm forced = alarms[0];
                Assert.True(forced.isSecured && forced.isAcknowledged);
                Assert.Equal(new object[] { "Dave Dawson", new DateTime(2024, 5, 1, 9, 2, 0), "Guard Workstation", "Door Contact", 0 },
                    new object[] { forced.acknowledgerName, forced.acknowledgedDateTime, forced.workstation.caption, forced.device.contactTypeCaption, forced.cardholder.cardholderID });
                // The second alarm is neither secured nor acknowledged, so both flags are shown to
                // vary per row.
                Assert.False(alarms[1].isSecured || alarms[1].isAcknowledged);
            }
        }

        [Fact]
        public void AlarmCommentsAreInsertedAndRead()
        {
            using (var api = Connect())
            {
                // A fixed whole-minute time, instead of DateTime.Now, gives a value that the
                // read-back can be compared against exactly.
                var when = new DateTime(2024, 5, 2, 10, 15, 0);
                Assert.True(api.DB.InsertAlarmComment(1004, "Carol's badge checked", "Dave Dawson", when));
                // Single holds only while this insert is the only comment on alarm 1004 in the
                // database the fixture started for this class.
                AlarmComment comment = api.DB.GetAlarmComments(1004).Single();
                Assert.Equal(new object[] { 1004, "Carol's badge checked", "Dave Dawson", when },
                    new object[] { comment.trnHisID, comment.description, comment.operatorName, comment.CommentDateTime });
            }
        }

        [Fact]
        public void ManualOverridesAndSets()
        {
            using (var api = Connect())
            {
                // The filter on device ID 4 can return more than one override, so First takes the
                // first one.
                ManualOverride unlock = api.DB.GetManualOverrides(deviceID: 4).First();
                Assert.Equal(new object[] { 1, "Unlock Lobby", "Lobby Strike Relay" }, new object[] { unlock.manualOverrideID, unlock.caption, unlock.deviceCaption });
                // Both sets are expected, in this order.
                Assert.Equal(new[] { "Lockdown", "Open House" }, api.DB.GetManualOverrideSets().Select(s => s.caption));
            }
        }

        [Fact]
        public void VideoServersAndCameras()
        {
            using (var api = Connect())
            {
                VideoServer server = api.DB.GetVideoServers().Single();
                Assert.Equal(new object[] { 10, "NVR 4000" }, new object[] { server.ModelID, server.VideoServerModel });

                // Only the dock camera is tied to transaction code 3.
                VideoCamera dock = api.DB.GetVideoCameras(transCodeID: 3).Single();
                Assert.Equal(new object[] { 2, "Dock Camera", "Alarms", "Business Hours", "Public Holidays", 6, 10, 0 },
                    new object[] { dock.controlID, dock.controlCaption, dock.transactionGroup, dock.timezone, dock.holidaySet, dock.deviceID, dock.videoServerModelID, dock.cameraPosition });
                // The camera on device 2 sits at position 3, unlike the dock camera at position 0.
                Assert.Equal(3, api.DB.GetVideoCameras(deviceID: 2).Single().cameraPosition);
            }
        }

        [Fact]
        public void LiveTransactionIsLoadedFromItsHistoryRow()
        {
            var events = new BlockingCollection<Transaction>();
            var connection = new BlockingCollection<ConnectionChangeArgs>();
            // Subscribing inside Connect catches the connection event that Connect itself raises.
            using (var api = Connect(a => { a.OnTransaction += events.Add; a.OnConnectionStatusChange += connection.Add; }))
            {
                // Waits up to 5 s for that first event, which must report both the System
                // Processor and the database as connected.
                Assert.True(connection.TryTake(out ConnectionChangeArgs connected, 5000) && connected.ConnectedToSP && connected.ConnectedToDB);
                // Sends history ID 1004; the echoed Transaction is then filled from that history
                // row in the database.
                api.SendTransaction(1004, 4, 1, 3, 1, 6, 3, 0, 0, 0, 0, 0, 3000001, DateTime.Now);
                Assert.True(events.TryTake(out Transaction echoed, 5000), "no event within 5 s");
                // The captions and last name asserted here come from seed row 1004, not from the
                // sent arguments.
                Assert.Equal(new object[] { 1004, "Door Held Open", "Loading Dock", "Dock Reader", "Clark" },
                    new object[] { echoed.trnHisID, echoed.transactionCode.caption, echoed.area.caption, echoed.device.caption, echoed.cardholder.lastname });
            }
        }
    }
}

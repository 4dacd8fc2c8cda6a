using System;
using System.Collections.Concurrent;
using System.Linq;
using Program.Tests.Support;
using SMS;
using Xunit;

namespace Program.Tests.Sms
{
    // SMS_API allows one instance per process: every test class that makes one joins this collection.
    [CollectionDefinition("SMS_API")]
    public class SmsApiCollection { }

    // Through SMS_API as 005/006 join it, with the SMS API server stand-in that App.config's "SMS_API.ServerType" names.
    [Collection("SMS_API")]
    public class SmsApiTests : IClassFixture<SqlServerFixture>
    {
        readonly SqlServerFixture _sql;
        public SmsApiTests(SqlServerFixture sql) { _sql = sql; }

        // No SQL Server named: Connect reaches the System Processor and reports the database as not connected at once.
        static SMS_API NewApi(string sqlServerHostName = "", string dbName = "SMS")
        {
            return new SMS_API("localhost", sqlServerHostName, dbName, "sa", "", "", false, "Program.Tests", false, "Program.Tests");
        }

        /// <summary>
        /// Events arrive on another thread; this waits up to 5 s for the next one and fails the
        /// test if none comes.
        /// </summary>
        static T Next<T>(BlockingCollection<T> events)
        {
            Assert.True(events.TryTake(out T item, 5000), "no event within 5 s");
            return item;
        }

        // A database that the SQL Server does not hold: the login fails, the System Processor connects.
        [Fact]
        public void ConnectReachesTheSystemProcessorReportsTheDatabaseAndDisconnectEndsIt()
        {
            var events = new BlockingCollection<ConnectionChangeArgs>();
            using (var api = NewApi(_sql.Host, "NoSuchDatabase"))
            {
                // Subscribed before Connect, so the connect event is not missed.
                api.OnConnectionStatusChange += events.Add;

                // A failed database login yields ERROR_DB even though the System Processor link is
                // up.
                Assert.Equal(SMSAPIReturnCode.API_RETCODE_ERROR_DB, api.Connect());
                Assert.True(api.ConnectedToSP);
                Assert.False(api.ConnectedToDB);
                ConnectionChangeArgs connected = Next(events);
                Assert.True(connected.ConnectedToSP && !connected.ConnectedToDB);

                Assert.Equal(SMSAPIReturnCode.API_RETCODE_SUCCESS, api.Disconnect());
                Assert.False(api.ConnectedToSP);
                // Disconnect raises a second event, which reports the System Processor link as
                // down.
                Assert.False(Next(events).ConnectedToSP);
            }
        }

        [Fact]
        public void SentTransactionComesBackAsATransactionWithItsTrnHisID()
        {
            var events = new BlockingCollection<Transaction>();
            using (var api = NewApi())
            {
                api.OnTransaction += events.Add;
                api.Connect();

                // Only 4711 is checked on the way back: it must return as the echoed trnHisID.
                Assert.Equal(SMSAPIReturnCode.API_RETCODE_SUCCESS, api.SendTransaction(4711, 1, 1, 2, 3, 4, 5, 0, 0, 0, 0, 0, 123456, DateTime.Now));
                Transaction echoed = Next(events);
                Assert.Equal(4711, echoed.trnHisID);
                Assert.Equal(SPMessageType.SPMT_TRANSACTION, echoed.SPMessageType);
            }
        }

        [Fact]
        public void ReturnCodeTextComesFromTheTableAndAnUnknownCodeIsUnknown()
        {
            Assert.Equal("Unable to connect to database or database connection does not exist", SMS_API.ReturnCodeToString(SMSAPIReturnCode.API_RETCODE_ERROR_DB));
            // -6 has no entry in the table, so its text falls back to "Unknown".
            Assert.Equal("Unknown", SMS_API.ReturnCodeToString((SMSAPIReturnCode)(-6)));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using DSRBridge;
using Program.Tests.Support;
using SMS;
using Xunit;
using static Program.Tests.MercuryCimService.MercuryCimRun;

namespace Program.Tests.DsrBridge
{
    // SMSSystemProcessor as the bridge joins it to the SMS API (its stand-in) and to the queues the bridge's poller empties: after the
    // first connection, a reconnect to the SP asks for a delta sync, and an SMS database change is queued as one. In this process, so in
    // the SMS_API collection (one SMS_API at a time); the registry of this process is seeded first.
    [Collection("SMS_API")]
    public class SpReconnectTests : IClassFixture<SqlServerFixture>
    {
        readonly SqlServerFixture _sql;
        public SpReconnectTests(SqlServerFixture sql) { _sql = sql; }

        [Fact]
        public void SpReconnectAndSmsDatabaseChangeEachAskForADeltaSync()
        {
            string registry = Path.Combine(Path.GetTempPath(), "dsrbridge-registry-" + Guid.NewGuid().ToString("N"));
            _sql.SeedRegistry(registry);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            var log = new List<string>();
            Func<string, int> logged = text => { lock (log) return log.Count(l => l.Contains(text)); };
            Lifecycle.Initialize((message, toWindows) => { lock (log) log.Add(message); }, (e, context, toWindows, terminate) => { lock (log) log.Add(e.Message); });
            try
            {
                Assert.True(SMSSystemProcessor.Initialize(out bool exception));
                Assert.True(WaitFor(() => logged("SMS System Processor: Connected") == 1));
                SMSSystemProcessor.Disconnect(out exception);
                Assert.True(WaitFor(() => logged("SMS System Processor: Disconnected") == 1));
                Assert.True(Lifecycle.Internal_ResyncQueue.IsEmpty);    // none for the first connection

                SMSSystemProcessor.Connect(out exception);
                Assert.True(WaitFor(() => logged("SMS System Processor: Connected") == 2));
                Assert.True(Lifecycle.Internal_ResyncQueue.TryDequeue(out bool full) && !full);

                SMSSystemProcessor.SendDatabaseChange(DatabaseChangeTables.DatabaseChangeTable.Device);
                Assert.True(WaitFor(() => Lifecycle.SPCOMM_TransactionQueue.Any(t => t.SPMessageType == SPMessageType.SPMT_DATABASE_CHANGE_NOTICE)));
            }
            finally
            {
                FieldInfo api = typeof(SMSSystemProcessor).GetField("_smsAPI", BindingFlags.NonPublic | BindingFlags.Static);
                ((IDisposable)api.GetValue(null))?.Dispose();
                api.SetValue(null, null);
                Directory.Delete(registry, true);
            }
        }
    }
}

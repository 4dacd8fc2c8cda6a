using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Program.Tests.Support;
using Xunit;

namespace Program.Tests.DsrBridge
{
    // The bridge started as README starts it (registry seeded by stubs/seed-sms-registry.csx, SMSDsrBridgeService.exe -console),
    // read through its log. No DSR runs here, so the start ends at registerCallback and the service stops itself.
    [Collection("DsrBridge")]
    public class ServiceStartTests : IClassFixture<SqlServerFixture>
    {
        readonly SqlServerFixture _sql;
        public ServiceStartTests(SqlServerFixture sql) { _sql = sql; }

        [Fact]
        public void StartConnectsToSqlAndSpOpensTheCallbackHostAndStopsWhenTheDsrCannotBeReached()
        {
            string registry = Path.Combine(Path.GetTempPath(), "dsrbridge-registry-" + Guid.NewGuid().ToString("N"));
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SMSDsrBridgeService.exe");
            string logFile = Path.ChangeExtension(exe, "log");
            File.Delete(logFile);
            string log = "";
            try
            {
                _sql.SeedRegistry(registry);
                using (Process service = Start("mono", "\"" + exe + "\" -console", registry))
                {
                    for (int i = 0; i < 600 && !log.Contains("Service Stopping"); i++)
                    {
                        Thread.Sleep(100);
                        log = File.Exists(logFile) ? File.ReadAllText(logFile) : "";
                    }
                    if (!service.HasExited)
                        service.Kill();
                }
            }
            finally
            {
                Directory.Delete(registry, true);
            }

            Assert.Contains("Version 1.0.0.0 - Copyright", log);
            Assert.DoesNotContain("Connection Broken", log);
            Assert.Contains("SMS System Processor: Connected", log);
            Assert.Contains("Listening on: http://127.0.0.1:18063/DsrCallback", log);
            Assert.Contains("registerCallback", log);
            Assert.DoesNotContain("Callback Registered", log);
        }

        static Process Start(string file, string arguments, string registry)
        {
            var start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardInput = true };
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            return Process.Start(start);
        }
    }
}

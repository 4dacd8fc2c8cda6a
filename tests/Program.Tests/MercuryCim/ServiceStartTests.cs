using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Program.Tests.Support;
using Xunit;

namespace Program.Tests.MercuryCimService
{
    // The mCIM started as README starts it (MercuryCim.exe -console from its bin folder, registry seeded by stubs/seed-sms-registry.csx), against the SQL,
    // SMS API and Mercury driver stand-ins, and stopped with Enter: read through its log, the SQL tables, the driver's command log and the MRO port.
    [Collection("MercuryCim")]   // one mCIM at a time: the MRO port and the log file beside the exe are shared
    public class ServiceStartTests : IClassFixture<SqlServerFixture>
    {
        readonly SqlServerFixture _sql;
        public ServiceStartTests(SqlServerFixture sql) { _sql = sql; }

        [Fact]
        public void StartRegistersTheHostConfiguresTheDriverListensAndStopsCleanly()
        {
            string temp = Path.Combine(Path.GetTempPath(), "mercurycim-" + Guid.NewGuid().ToString("N"));
            string registry = Path.Combine(temp, "registry"), sim = Path.Combine(temp, "sim");
            Directory.CreateDirectory(sim);
            string exe = Directory.GetFiles(Path.Combine(SqlServerFixture.Root, "005_MercuryCim", "bin"), "MercuryCim.exe", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
            File.Copy(Path.Combine(Path.GetDirectoryName(exe), "scpd_sim_controllers.txt"), Path.Combine(sim, "scpd_sim_controllers.txt"));
            string logFile = Path.ChangeExtension(exe, "log");
            File.Delete(logFile);
            try
            {
                _sql.SeedRegistry(registry);
                using (Process service = Start("mono", "\"" + exe + "\" -console", registry, sim))
                {
                    string log = WaitForLog(logFile, "MRO listener started on port 5370", "-> SPMessage SPMT_TRANSACTION");
                    Assert.Contains("SMS System Processor: Connected", log);
                    Assert.Contains("Mercury Driver Started", log);
                    Assert.Contains("scpIdList (Add: ( MUDI     2    7   123456 ))", log);
                    Assert.Contains("* mCIM Started Transaction Sent *", log);
                    Assert.Contains("-> SPMessage SPMT_TRANSACTION", log);
                    string commands = File.ReadAllText(Path.Combine(sim, "scpd_sim_commands.log"));
                    Assert.Contains("11 1 32 0 0 1 0", commands);
                    Assert.Contains("17 32 100 15000", commands);
                    Assert.Contains("12 0 7 3001 0 3000", commands);
                    Assert.Contains("SMS System Processor: True", Request("StatusRequestDeviceID=1000&vDeviceTypeID=4"));
                    Assert.Equal(1, Convert.ToInt32(Scalar("SELECT count(*) FROM mCIM WHERE ComputerName = 'localhost' AND LastRegistered IS NOT NULL")));

                    service.StandardInput.WriteLine();
                    Assert.True(service.WaitForExit(60000));
                    Assert.Equal(0, service.ExitCode);
                    log = File.ReadAllText(logFile);
                    Assert.Contains("SCP-1 detached via DetachAllSCPs", log);
                    Assert.Contains("* mCIM Shutdown Transaction Sent *", log);
                    Assert.Contains("Service Stopped", log);
                    Assert.Equal(2, Convert.ToInt32(Scalar("SELECT count(*) FROM TrnHis t JOIN TransactionCodes c ON c.TransactionCodeID = t.TransactionCodeID " +
                                            "WHERE t.DeviceID = 1000 AND c.TransactionCodeHi = 512 AND c.TransactionCodeLo IN (1, 2)")));
                }
            }
            finally
            {
                Directory.Delete(temp, true);
            }
        }

        internal static string WaitForLog(string logFile, params string[] until)
        {
            string log = "";
            for (int i = 0; i < 600 && !until.All(log.Contains); i++)
            {
                Thread.Sleep(100);
                log = File.Exists(logFile) ? File.ReadAllText(logFile) : "";
            }
            return log;
        }

        internal static string Request(string request)
        {
            using (var client = new TcpClient("127.0.0.1", 5370))
            {
                NetworkStream stream = client.GetStream();
                byte[] bytes = Encoding.ASCII.GetBytes(request);
                stream.Write(bytes, 0, bytes.Length);
                return new StreamReader(stream).ReadToEnd();
            }
        }

        object Scalar(string sql)
        {
            using (var connection = new SqlConnection(_sql.ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        internal static Process Start(string file, string arguments, string registry, string sim)
        {
            var start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            start.EnvironmentVariables["SCPD_SIM_DIR"] = sim;
            var process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            return process;
        }
    }
}

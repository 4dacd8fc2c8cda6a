using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Program.Tests.Support
{
    // Starts the SQL Server stand-in (stubs/SqlServer, built with the solution, run with dotnet) on a free loopback port with a
    // fresh database from its sql/ files, and stops it on Dispose. Use as IClassFixture<SqlServerFixture>.
    public sealed class SqlServerFixture : IDisposable
    {
        readonly Process _process;

        // The checkout's top folder: the one that holds stubs/.
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>
        /// Climbs from the test binaries' folder. At the filesystem root GetDirectoryName gives
        /// null, which throws instead of looping forever.
        /// </summary>
        static string FindRoot(string dir)
        {
            while (!Directory.Exists(Path.Combine(dir, "stubs", "SqlServer")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar)) ?? throw new DirectoryNotFoundException("stubs/SqlServer");
            return dir;
        }

        public SqlServerFixture()
        {
            // When several builds exist under bin, the newest SqlServer.dll is used.
            string dll = Directory.GetFiles(Path.Combine(Root, "stubs", "SqlServer", "bin"), "SqlServer.dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
            _process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" 127.0.0.1,0 --until-stdin-closes")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            // Blocks until the first output line. It is null if the process exits without printing
            // one.
            string line = _process.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("listening on "))
                throw new InvalidOperationException("The SQL Server stand-in did not start: " + line);
            Host = line.Substring("listening on ".Length);
        }

        public string Host { get; }
        public string Database => "SMS";
        public string User => "sa";
        public string Password => "stand-in";
        // Writes the SMS registry values (this stand-in as the database, SP host localhost) into the registry folder given, as
        // README does with stubs/seed-sms-registry.csx; programs started with MONO_REGISTRY_PATH = that folder read them.
        public void SeedRegistry(string registry, string dataPath = null)
        {
            var seed = new ProcessStartInfo("csharp", "-s \"" + Path.Combine(Root, "stubs", "seed-sms-registry.csx") + "\" " + Host + " SMS sa pw localhost" +
                (dataPath == null ? "" : " \"" + dataPath + "\"")) { UseShellExecute = false };
            seed.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            using (Process process = Process.Start(seed))
                process.WaitForExit();
        }

        public string ConnectionString => "Data Source=" + Host + ";Initial Catalog=" + Database + ";User ID=" + User + ";Password=" + Password;

        public object Scalar(string sql)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// The scalar result is discarded.
        /// </summary>
        public void Execute(string sql) => Scalar(sql);

        public void Dispose()
        {
            // Closing stdin is the stop signal. Kill is used only if the process is still running
            // after 5 s.
            _process.StandardInput.Close();
            if (!_process.WaitForExit(5000))
                _process.Kill();
            _process.Dispose();
        }
    }
}

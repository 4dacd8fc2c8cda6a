using System;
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

        public SqlServerFixture()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "SqlServer")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar)) ?? throw new DirectoryNotFoundException("stubs/SqlServer");
            string dll = Directory.GetFiles(Path.Combine(dir, "stubs", "SqlServer", "bin"), "SqlServer.dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
            _process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" 127.0.0.1,0 --until-stdin-closes")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            string line = _process.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("listening on "))
                throw new InvalidOperationException("The SQL Server stand-in did not start: " + line);
            Host = line.Substring("listening on ".Length);
        }

        public string Host { get; }
        public string Database => "SMS";
        public string User => "sa";
        public string Password => "stand-in";
        public string ConnectionString => "Data Source=" + Host + ";Initial Catalog=" + Database + ";User ID=" + User + ";Password=" + Password;

        public void Dispose()
        {
            _process.StandardInput.Close();
            if (!_process.WaitForExit(5000))
                _process.Kill();
            _process.Dispose();
        }
    }
}

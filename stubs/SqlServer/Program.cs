// Stand-in for Microsoft SQL Server (the SMS database), for running and testing 004, 005 and 006 where no SQL Server can be had.
// It speaks as much TDS 7.4 on loopback as System.Data.SqlClient needs (pre-login without encryption, MARS when asked for, login
// with any user/password to the database SMS (or master), SQL batches, RPC calls with output parameters and return value, several result sets, errors) and hands
// the SQL work to SQLite (Microsoft.Data.Sqlite). It is not SQL Server: the tables and stored procedures that the callers use are
// written for it as SQLite files under sql/, and only the T-SQL forms those callers send as text are translated (Sql.cs, Translations).
//
// Start:  dotnet SqlServer.dll <address,port> [database-file]     e.g. dotnet SqlServer.dll 127.0.0.1,14330 /tmp/sms.sqlite
//   Port 0 takes a free port. When ready it prints "listening on <address>,<port>". Without a database file the database is in
//   memory; with one, the file is created anew from the .sql files at each start (inspect it with sqlite3 afterwards).
//   --until-stdin-closes: stop when standard input reaches its end (the test fixture uses it, so no stand-in outlives its tests).
//
// SQL files (copied beside the dll): sql/<part>/schema.sql (tables and views, with T-SQL type names), sql/<part>/seed.sql (rows),
// sql/<part>/procs/<Name>.sql (one stored procedure or function a file). Load order: every schema.sql in folder-name order, then
// every seed.sql, then the procs (names unique over all parts).
//
// Conventions of a procedure file:
// - Its statements (SQLite dialect) run in order. A statement with columns is a result set, sent in that order; any other statement
//   reports its row count (DONEINPROC), which SqlCommand.ExecuteNonQuery adds up.
// - Parameters are bound by name as @name (case-insensitive); a parameter the caller does not pass is NULL.
//   `exec Name v1, v2` (positional) binds the values in the order in which the @names first appear in the file, so a file may
//   begin with a comment that lists them. `SELECT dbo.udf_Name(a, b)` runs procs/udf_Name.sql the same way.
// - A SELECT whose columns are all named @... is an assignment, not a result set (as `SELECT @x = ...` in T-SQL): its first row
//   sets those parameters, later statements see the new values, output parameters return them to the caller, and the column
//   [@RETURN_VALUE] sets the return value (0 if never set). So a procedure ends with e.g.
//   `SELECT last_insert_rowid() AS [@AssaLogEntryID], 0 AS [@RETURN_VALUE];`. Output parameters never set return their input value.
// - While the parameter @SKIP_RESULT_SETS is non-zero (set like any other, e.g. `SELECT @Flag AS [@SKIP_RESULT_SETS];`), statements
//   with columns run but send no result set (as T-SQL `IF @Flag = 0 BEGIN SELECT ... END`). NEWID() gives a new upper-case GUID text.
// - RAISERROR('text') (an SQLite function here) fails the statement, as does any SQLite error: the caller gets a SqlException
//   (number 50000, class 16, the text as message), e.g. `SELECT RAISERROR('no such row') AS [@e] WHERE NOT EXISTS (...);`.
// Column types sent to the reader: the declared type of the table column a result column comes from (int, smallint, tinyint,
// bigint, bit, datetime, uniqueidentifier, nvarchar/varchar/nchar/char, float, decimal/money, varbinary); for an expression, the
// type written after a colon in its alias: `count(*) AS [Total:int]`, `NULL AS [SecuredDateTime:datetime]`; else by value:
// INTEGER -> int (bigint when a value does not fit), REAL -> float, TEXT or NULL -> nvarchar, BLOB -> varbinary.
// Values are stored as SQLite values: datetime as text 'yyyy-MM-dd HH:mm:ss.fff', uniqueidentifier as upper-case text, bit as 0/1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn {
	static class Program {
		static int Main(string[] args) {
			string[] plain = Array.FindAll(args, a => !a.StartsWith("--"));
			if (plain.Length < 1) {
				Console.Error.WriteLine("usage: dotnet SqlServer.dll <address,port> [database-file] [--until-stdin-closes]");
				return 2;
			}
			string[] hostPort = plain[0].Split(',');
			IPAddress address = IPAddress.Parse(hostPort[0]);
			int port = hostPort.Length > 1 ? int.Parse(hostPort[1]) : 1433;
			Database db = new Database(plain.Length > 1 ? plain[1] : null, Path.Combine(AppContext.BaseDirectory, "sql"));
			TcpListener listener = new TcpListener(address, port);
			listener.Start();
			Console.WriteLine("listening on " + address + "," + ((IPEndPoint)listener.LocalEndpoint).Port);
			if (Array.IndexOf(args, "--until-stdin-closes") >= 0) {
				new Thread(() => { Console.In.ReadToEnd(); Environment.Exit(0); }) { IsBackground = true }.Start();
			}
			while (true) {
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => new TdsSession(client, db).Run()) { IsBackground = true }.Start();
			}
		}
	}
}

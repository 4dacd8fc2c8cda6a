// SQL Server stand-in: the SQL side. Runs batches and stored procedures (sql/<part>/procs/*.sql) on one SQLite database,
// following the conventions described at the top of Program.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn {
	sealed class Database {
		const RegexOptions IC = RegexOptions.IgnoreCase | RegexOptions.Singleline;

		// The T-SQL forms that the callers send as text, and their SQLite form. Add a line for a new form.
		static readonly (Regex, string)[] Translations = {
			(new Regex(@"^(\s*SET\s[^;]*;)+", IC), ""),
			(new Regex(@"\bdbo\.", IC), ""),
			(new Regex(@"\bWITH\s*\(\s*NOLOCK\s*\)", IC), ""),
			(new Regex(@"^\s*SELECT\s+GETDATE\(\)\s*$", IC), "SELECT GETDATE() AS [:datetime]"),
			(new Regex(@"\bCast\((\w+)\s+as\s+(\w+)\s*(?:/\*.*?\*/)?\s*\)\s*(?:AS\s*)?\[(\w+)\]", IC), "CAST($1 AS $2) AS [$3:$2]"),
			(new Regex(@"\bCONVERT\s*\(\s*DateTime\s*,\s*([^()]*)\)", IC), "datetime($1)"),
			(new Regex(@"\bCONVERT\s*\(\s*(\w+)\s*,\s*([^()]*)\)", IC), "CAST($2 AS $1)"),
			(new Regex(@"\bISNULL\s*\(", IC), "IFNULL("),
		};
		static readonly Regex Exec = new Regex(@"^\s*exec(?:ute)?\s+\[?(\w+)\]?(.*)$", IC);
		static readonly Regex Function = new Regex(@"^\s*SELECT\s+(udf_\w+)\s*\((.*)\)\s*;?\s*$", IC);
		static readonly Regex Argument = new Regex(@"\G\s*(?:(@\w+)\s*=\s*)?(null|N?'(?:[^']|'')*'|[-+]?\d+(?:\.\d+)?)\s*(?:,|$)", IC);
		static readonly Regex DateTimeText = new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d+)?$");
		static readonly Regex Dml = new Regex(@"^(\s|--[^\n]*|/\*.*?\*/)*(INSERT|UPDATE|DELETE|REPLACE)\b", IC);

		readonly SqliteConnection _connection;
		readonly sqlite3 _db;
		readonly Dictionary<string, string> _procs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		string _hostName = "";

		public Database(string file, string sqlFolder) {
			if (file != null && File.Exists(file)) File.Delete(file);
			_connection = new SqliteConnection("Data Source=" + (file ?? ":memory:"));
			_connection.Open();
			_db = _connection.Handle;
			_connection.CreateFunction("GETDATE", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
			_connection.CreateFunction("HOST_NAME", () => _hostName);
			// Here RAISERROR is a one-argument function whose call throws its message, and that
			// ends the batch. In SQL Server it is a statement with a severity and a state, and
			// even a severity-16 error lets the batch go on with its next statement.
			_connection.CreateFunction<string, object>("RAISERROR", message => throw new Exception(message));
			_connection.CreateFunction("NEWID", () => Guid.NewGuid().ToString().ToUpperInvariant());
			string[] parts = Directory.GetDirectories(sqlFolder).OrderBy(p => p, StringComparer.Ordinal).ToArray();
			foreach (string name in new[] { "schema.sql", "seed.sql" }) {
				foreach (string part in parts.Where(p => File.Exists(Path.Combine(p, name)))) {
					using (SqliteCommand command = new SqliteCommand(File.ReadAllText(Path.Combine(part, name)), _connection)) command.ExecuteNonQuery();
				}
			}
			foreach (string part in parts.Where(p => Directory.Exists(Path.Combine(p, "procs")))) {
				foreach (string procFile in Directory.GetFiles(Path.Combine(part, "procs"), "*.sql")) {
					_procs.Add(Path.GetFileNameWithoutExtension(procFile), File.ReadAllText(procFile));
				}
			}
		}

		// A SQL batch, or the text of sp_executesql with its parameters.
		public void Batch(string sql, Dictionary<string, object> parameters, string hostName, Tokens response) {
			lock (this) {
				_hostName = hostName;
				try {
					foreach ((Regex from, string to) in Translations) sql = from.Replace(sql, to);
					Match exec = Exec.Match(sql), function = Function.Match(sql);
					if (exec.Success || function.Success) {
						Match m = exec.Success ? exec : function;
						RunProcedure(m.Groups[1].Value, Arguments(m.Groups[1].Value, m.Groups[2].Value), response);
						response.Done(Tokens.DONEPROC, Tokens.DoneMore, 0, 0);
					} else {
						Run(sql, parameters ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), Tokens.DONE, response);
					}
					response.Done(Tokens.DONE, 0, 0, 0);
				} catch (Exception e) {
					// Any failure ends the whole batch and comes back as error 50000 with the
					// exception's text. SQL Server gives each error its own number (2812 for a
					// missing procedure), and after many statement errors it goes on with the next
					// statement.
					response.Error(50000, e.Message);
					response.Done(Tokens.DONE, Tokens.DoneError, 0, 0);
				}
			}
		}

		// An RPC request: a stored procedure with its parameters, or sp_executesql.
		public void Rpc(string name, List<RpcParam> parameters, string hostName, Tokens response) {
			if (name == "sp_executesql") {
				// The second parameter, the declaration list, is dropped. Values keep the types
				// the client sent instead of being converted to the declared types, as SQL Server
				// does.
				Batch((string)parameters[0].Value, parameters.Skip(2).ToDictionary(p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase), hostName, response);
				return;
			}
			lock (this) {
				_hostName = hostName;
				try {
					Dictionary<string, object> values = parameters.ToDictionary(p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase);
					int returnValue = RunProcedure(Regex.Replace(name, @"^(\[?dbo\]?\.)?\[?(\w+)\]?$", "$2", IC), values, response);
					response.ReturnStatus(returnValue);
					for (int i = 0; i < parameters.Count; i++) {
						if (parameters[i].Output) response.ReturnValue(i, parameters[i].Name, parameters[i].Type, parameters[i].Type.Encode(values[parameters[i].Name]));
					}
					response.Done(Tokens.DONEPROC, 0, 0, 0);
				} catch (Exception e) {
					response.Error(50000, e.Message);
					response.Done(Tokens.DONEPROC, Tokens.DoneError, 0, 0);
				}
			}
		}

		int RunProcedure(string name, Dictionary<string, object> values, Tokens response) {
			string text;
			if (!_procs.TryGetValue(name, out text)) throw new Exception("Could not find stored procedure '" + name + "'.");
			Run(text, values, Tokens.DONEINPROC, response);
			object returnValue;
			return values.TryGetValue("@RETURN_VALUE", out returnValue) && returnValue != null ? Convert.ToInt32(returnValue, CultureInfo.InvariantCulture) : 0;
		}

		// The arguments of `exec Name @a = 1, @b = 'x'` or `exec Name 1, 'x'` (positional: in the order the @names appear in the procedure).
		Dictionary<string, object> Arguments(string name, string text) {
			Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			List<string> order = null;
			int position = 0, end = 0;
			text = text.Trim().TrimEnd(';');
			for (Match m = Argument.Match(text); m.Success && m.Length > 0; m = m.NextMatch()) {
				end = m.Index + m.Length;
				string literal = m.Groups[2].Value;
				object value = literal.Equals("null", StringComparison.OrdinalIgnoreCase) ? null
					: literal.EndsWith("'") ? literal.Substring(literal.IndexOf('\'') + 1, literal.Length - literal.IndexOf('\'') - 2).Replace("''", "'")
					: literal.Contains(".") ? (object)double.Parse(literal, CultureInfo.InvariantCulture) : long.Parse(literal, CultureInfo.InvariantCulture);
				string parameter = m.Groups[1].Value;
				if (parameter == "") {
					if (order == null && _procs.ContainsKey(name)) order = Regex.Matches(_procs[name], @"@\w+").Select(p => p.Value).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
					if (order == null || position >= order.Count) throw new Exception("Procedure " + name + " has too many arguments specified.");
					parameter = order[position++];
				}
				values[parameter] = value;
			}
			if (end < text.Length) throw new Exception("Incorrect syntax near '" + text.Substring(end) + "'.");
			return values;
		}

		// Runs the statements of a batch or procedure one by one: result sets, row counts and @-assignments.
		void Run(string sql, Dictionary<string, object> values, byte doneToken, Tokens response) {
			while (sql.Trim().Length > 0) {
				sqlite3_stmt statement;
				string tail;
				if (raw.sqlite3_prepare_v2(_db, sql, out statement, out tail) != raw.SQLITE_OK) throw new Exception(raw.sqlite3_errmsg(_db).utf8_to_string());
				using (statement) {
					string text = sql.Substring(0, sql.Length - tail.Length);
					sql = tail;
					if (statement == null || statement.IsInvalid) continue; // only comments
					for (int i = 1; i <= raw.sqlite3_bind_parameter_count(statement); i++) {
						string name = raw.sqlite3_bind_parameter_name(statement, i).utf8_to_string();
						object v;
						Bind(statement, i, name != null && values.TryGetValue(name, out v) ? v : null);
					}
					int columns = raw.sqlite3_column_count(statement);
					string[] names = Enumerable.Range(0, columns).Select(c => raw.sqlite3_column_name(statement, c).utf8_to_string()).ToArray();
					List<object[]> rows = new List<object[]>();
					int rc;
					while ((rc = raw.sqlite3_step(statement)) == raw.SQLITE_ROW) {
						rows.Add(Enumerable.Range(0, columns).Select(c => Value(statement, c)).ToArray());
					}
					if (rc != raw.SQLITE_DONE) throw new Exception(raw.sqlite3_errmsg(_db).utf8_to_string());
					if (columns == 0) {
						bool dml = Dml.IsMatch(text);
						// Every row count from INSERT, UPDATE, DELETE or REPLACE is tagged as an
						// insert, where SQL Server's DONE token names the actual kind of
						// statement.
						response.Done(doneToken, (ushort)(Tokens.DoneMore | (dml ? Tokens.DoneCount : 0)), Tokens.CmdInsert, dml ? raw.sqlite3_changes(_db) : 0);
					} else if (names.All(n => n.StartsWith("@"))) {
						// The first row's values are assigned, where SQL Server assigns from the
						// last row returned. With no rows the variables keep their old values, as
						// in SQL Server.
						for (int c = 0; c < columns && rows.Count > 0; c++) values[names[c]] = rows[0][c];
					} else if (!(values.TryGetValue("@SKIP_RESULT_SETS", out object skip) && Convert.ToInt64(skip ?? 0L) != 0)) {
						SendResultSet(statement, names, rows, response);
						response.Done(doneToken, Tokens.DoneMore | Tokens.DoneCount, Tokens.CmdSelect, rows.Count);
					}
				}
			}
		}

		static void Bind(sqlite3_stmt statement, int i, object v) {
			if (v == null) raw.sqlite3_bind_null(statement, i);
			else if (v is string) raw.sqlite3_bind_text(statement, i, (string)v);
			else if (v is byte[]) raw.sqlite3_bind_blob(statement, i, (byte[])v);
			else if (v is bool) raw.sqlite3_bind_int64(statement, i, (bool)v ? 1 : 0);
			else if (v is DateTime) raw.sqlite3_bind_text(statement, i, ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
			else if (v is Guid) raw.sqlite3_bind_text(statement, i, v.ToString().ToUpperInvariant());
			else if (v is float || v is double || v is decimal) raw.sqlite3_bind_double(statement, i, Convert.ToDouble(v, CultureInfo.InvariantCulture));
			else raw.sqlite3_bind_int64(statement, i, Convert.ToInt64(v, CultureInfo.InvariantCulture));
		}

		static object Value(sqlite3_stmt statement, int c) {
			switch (raw.sqlite3_column_type(statement, c)) {
				case raw.SQLITE_INTEGER: return raw.sqlite3_column_int64(statement, c);
				case raw.SQLITE_FLOAT: return raw.sqlite3_column_double(statement, c);
				case raw.SQLITE_TEXT: return raw.sqlite3_column_text(statement, c).utf8_to_string();
				case raw.SQLITE_BLOB: return raw.sqlite3_column_blob(statement, c).ToArray();
				default: return null;
			}
		}

		static void SendResultSet(sqlite3_stmt statement, string[] names, List<object[]> rows, Tokens response) {
			TdsType[] types = new TdsType[names.Length];
			for (int c = 0; c < names.Length; c++) {
				int colon = names[c].LastIndexOf(':');
				string declared = colon >= 0 ? names[c].Substring(colon + 1) : raw.sqlite3_column_decltype(statement, c).utf8_to_string();
				if (colon >= 0) names[c] = names[c].Substring(0, colon);
				if (names[c].Length > 128) names[c] = ""; // an expression's own text: SQL Server leaves such a column unnamed
				types[c] = declared != null ? TypeOf(declared) : TypeOf(rows.Select(r => r[c]).Where(v => v != null).ToList());
			}
			List<byte[][]> encoded = rows.Select(r => r.Select((v, c) => types[c].Encode(v)).ToArray()).ToList(); // may throw: nothing sent yet
			response.Columns(names, types);
			foreach (byte[][] row in encoded) response.Row(row);
		}

		// The TDS type of a declared (T-SQL) type name.
		static TdsType TypeOf(string declared) {
			switch (Regex.Replace(declared, @"\(.*", "").Trim().ToLowerInvariant()) {
				case "int": case "integer": return TdsType.Int(4);
				case "smallint": return TdsType.Int(2);
				case "tinyint": return TdsType.Int(1);
				case "bigint": return TdsType.Int(8);
				case "bit": return TdsType.Bit;
				case "float": case "real": return TdsType.Float;
				case "datetime": case "smalldatetime": case "date": case "datetime2": return TdsType.DateTime;
				case "uniqueidentifier": return TdsType.Guid;
				case "decimal": case "numeric": case "money": return TdsType.Decimal;
				case "varbinary": case "binary": case "image": case "blob": return TdsType.VarBinaryMax;
				default: return TdsType.NVarCharMax;
			}
		}

		// The TDS type of an expression column without a declared type, from its values.
		static TdsType TypeOf(List<object> values) {
			if (values.Count > 0 && values.All(v => v is long)) return TdsType.Int(values.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? 4 : 8);
			if (values.Count > 0 && values.All(v => v is long || v is double)) return TdsType.Float;
			if (values.Count > 0 && values.All(v => v is byte[])) return TdsType.VarBinaryMax;
			if (values.Count > 0 && values.All(v => v is string && DateTimeText.IsMatch((string)v))) return TdsType.DateTime;
			return TdsType.NVarCharMax;
		}
	}
}

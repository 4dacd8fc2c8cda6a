/*
 * Wraps one SQL Server connection and exposes query methods that each run a stored procedure by
 * filling an "exec" text template with literal argument text. The constructor checks its inputs,
 * builds the connection string and can open the shared connection at once. Each query method
 * renders its arguments with the GetSQLSafe helpers, so a missing value becomes the keyword null
 * and a string becomes a quoted literal, then formats the matching constant and runs it on the
 * shared connection with commandTimeoutInSeconds. Rows are turned into a list, mostly by handing
 * the reader and the owning SMS_API to an entity constructor, a few by reading named columns
 * inline. All methods share one connection, so it must be open (Connect) before any query, and
 * each reader is closed before its method returns.
 */
using System;

namespace SMS {
public sealed class SMS_DB {
	
	/// <summary>
	/// Each {n} placeholder is filled by string.Format with text that one of the GetSQLSafe helpers
	/// has already rendered, so every argument arrives quoted or as the word null; the \n breaks
	/// only lay out the command text.
	/// </summary>
	internal const string GET_AREA_ACCESS_SQL = "exec SPDLL_GetAreaAccesses @aAreaAccessID = {0},\n  @aAreaID = {1},\n  @aCardholderID = {2}";
	internal const string GET_AREA_SET_SQL = "exec SPDLL_GetAreaSets @aAreaSetID = {0},\n  @aCaptionPrefix = {1}";
	internal const string GET_AREA_SQL = "exec SPDLL_GetAreas @aAreaID = {0},\n  @aCaptionPrefix = {1},\n  @aAreaSetID = {2}";
	internal const string GET_CARDHOLDER_SQL = "exec SPDLL_GetCardholders @aCardholderID = {0},\n  @aFirstnamePrefix = {1},\n  @aLastnamePrefix = {2},\n  @aBadgeEncodedID = {3},\n  @aBlocked = {4},\n  @aAreaID = {5}";
	internal const string GET_CREDENTIALS_SQL = "exec SPDLL_GetCredentials @aBadgeID = {0},\n  @aEncodedID = {1},\n  @aStampedID = {2},\n  @aCardholderID = {3}";
	internal const string GET_DELETED_DEVICES_SQL = "exec SPDLL_GetDeletedDevices @aDeviceID = {0},\n  @aCaptionPrefix = {1},\n  @aAreaID = {2},\n  @aDeviceTypeID = {3},\n  @aDeleteStart = {4},\n  @aDeleteEnd = {5}";
	internal const string GET_DEVICE_SQL = "exec SPDLL_GetDevices @aDeviceID = {0},\n  @aCaptionPrefix = {1},\n  @aAreaID = {2},\n  @aDeviceTypeID = {3},\n  @aModifiedDateTime = {4},\n  @aDeviceTypeIDs = {5}";
	internal const string GET_DEVICE_TYPE_SQL = "exec SPDLL_GetDeviceTypes";
	internal const string GET_MRO_SETS_SQL = "exec SPDLL_GetManualOverrideSets";
	internal const string GET_MRO_SQL = "exec SPDLL_GetManualOverrides @aDeviceID = {0},\n  @aModifiedDateTime = {1}";
	internal const string GET_TRANSACTION_CODES_SQL = "exec SPDLL_GetTransactionCodes @aTransactionCodeID = {0},\n  @aTransactionCodeHi = {1}";
	internal const string GET_TRANSACTION_GROUPS_SQL = "exec SPDLL_GetTransactionGroups @aTransactionCodeHi = {0}";
	internal const string GET_TRANSACTION_SQL = "exec SPDLL_GetTransactions @aStartTime = {0},\n  @aEndTime = {1},\n  @aCardholderID = {2},\n  @aAreaID = {3},\n  @aDeviceID = {4},\n  @aOnlyReturnAlarms = {5}";
	internal const string GET_UDFS_SQL = "exec SPDLL_GetUserDefinedFields @aCardholderID = {0}";
	internal const string GET_ALARM_COMMENT_SQL = "exec SPDLL_GetAlarmComments @TrnHisID = {0}";
	internal const string GET_ALARM_INSTRUCTIONS_SQL = "exec SPDLL_GetAlarmInstructions @AlarmLabelID = {0}";
	internal const string INSERT_ALARM_COMMENT_SQL = "exec SPDLL_InsertAlarmComment @AlarmCommentID = null,\n  @TrnHisID = {0},\n  @Description = {1},\n  @OperatorName = {2},\n  @CommentDateTime = {3}";
	internal const string GET_VIDEO_CAMERAS_SQL = "exec SPDLL_GetVideoCameras \n  @VideoServerID = {0},\n  @DeviceID = {1},\n  @TranCodeHi = {2},\n  @TranCodeLo = {3},\n  @TranCodeID = {4}";
	internal const string GET_VIDEO_SERVERS_SQL = "exec SPDLL_GetVideoServers";
	
	/// <summary>
	/// Set once by the constructor from the builder and read through ConnectionString; it stays
	/// empty only before construction finishes.
	/// </summary>
	private string _connectionString = "";
	
	/// <summary>
	/// The owning API object, passed to every entity constructor so each built object carries a
	/// reference back to it.
	/// </summary>
	private SMS_API _api;
	
	private SMS_API API {
		get { return _api; }
	}
	
	/// <summary>
	/// The single connection every query method runs on; it is created in the constructor and
	/// opened only by Connect.
	/// </summary>
	internal System.Data.SqlClient.SqlConnection _sqlConnection;
	
	public System.Data.SqlClient.SqlConnection SQLConnection {
		get { return _sqlConnection; }
	}
	
	internal string ConnectionString {
		get { return _connectionString; }
	}
	
	/// <summary>
	/// Applied as CommandTimeout by each query method at call time. The constructor also copies it
	/// into ConnectTimeout while the connection string is built, so changing it later alters query
	/// timeouts but not the connect timeout.
	/// </summary>
	public int commandTimeoutInSeconds {get;set;}
	
	/// <summary>
	/// A null api throws ArgumentNullException, and a host or database name that is empty or only
	/// whitespace throws ArgumentException. A null host, database or, without a trusted connection,
	/// login name reaches Trim and throws NullReferenceException instead.
	/// </summary>
	public SMS_DB(SMS_API api, string sqlServerHostName, string dbName, string dbLoginName, string password, bool openConnection = true, bool dbTrustedConnection = false, string applicationName = "") {
		if (api == null) {
			throw new System.ArgumentNullException("api", "Parameter value required.");
		}
		if (sqlServerHostName.Trim() == "") {
			throw new System.ArgumentException("Parameter value required.", "sqlServerHostName");
		}
		if (dbName.Trim() == "") {
			throw new System.ArgumentException("Parameter value required.", "dbName");
		}
		// The login name is required only for SQL authentication; with a trusted connection no
		// user or password is written into the connection string.
		if (!dbTrustedConnection && dbLoginName.Trim() == "") {
			throw new System.ArgumentException("Parameter value required.", "dbLoginName");
		}
		
		_api = api;
		// Set before the builder is created because its ConnectTimeout reads this value, so the
		// connect timeout is 30 seconds.
		commandTimeoutInSeconds = 30;
		System.Data.SqlClient.SqlConnectionStringBuilder builder = new System.Data.SqlClient.SqlConnectionStringBuilder() {
			DataSource = sqlServerHostName,
			InitialCatalog = dbName,
			ConnectTimeout = commandTimeoutInSeconds,
			ApplicationName = applicationName + " (via SMS_API)"
		};
		// Integrated security and a user/password pair are exclusive here, so the password
		// parameter is ignored on a trusted connection.
		if (dbTrustedConnection) {
			builder.IntegratedSecurity = true;
		} else {
			builder.UserID = dbLoginName;
			builder.Password = password;
		}
		_connectionString = builder.ConnectionString;
		// The connection object is created even when openConnection is false, so Connect and every
		// query method can rely on it being non-null.
		_sqlConnection = new System.Data.SqlClient.SqlConnection(_connectionString);
		if (openConnection) {
			Connect();
		}
	}
	
	/// <summary>
	/// Open is called only from the Closed state, so calling Connect again on an open connection
	/// does nothing. The result reports whether the connection ended up Open, so a Broken
	/// connection returns false without a retry. A failed Open throws rather than returning false.
	/// </summary>
	public bool Connect() {
		if (_sqlConnection.State == System.Data.ConnectionState.Closed) {
			_sqlConnection.Open();
		}
		return _sqlConnection.State == System.Data.ConnectionState.Open;
	}
	
	/// <summary>
	/// Closes the shared connection; later queries fail until Connect is called again.
	/// </summary>
	public void Disconnect() {
		_sqlConnection.Close();
	}
	
	/// <summary>
	/// Renders a nullable int as literal SQL text: null becomes the bare word null and a value
	/// becomes its digits, so 42 becomes 42.
	/// </summary>
	internal string GetSQLSafeParamString(int? value) {
		if (value == null) {
			return "null";
		} else {
			return Convert.ToString(value);
		}
	}
	
	/// <summary>
	/// Renders a nullable bool as the bit literals 1 or 0, or null; GetTransactions and GetAlarms
	/// use this to pass the alarm-only flag.
	/// </summary>
	internal string GetSQLSafeParamString(bool? value) {
		if (value == null) {
			return "null";
		}
		if (value == true) {
			return "1";
		} else {
			return "0";
		}
	}
	
	/// <summary>
	/// Wraps a string in single quotes and doubles any embedded quote, so O'Neil becomes 'O''Neil'.
	/// An empty string becomes '' and null becomes the unquoted word null, which the procedure
	/// receives as a missing argument.
	/// </summary>
	internal string GetSQLSafeParamQuotedString(string value) {
		if (value == null) {
			return "null";
		} else {
			return "'" + value.Replace("'", "''") + "'";
		}
	}
	
	/// <summary>
	/// Writes the date as a quoted literal with year, month, day, 24-hour time and milliseconds.
	/// The value is written as it stands, with no time zone or kind conversion, and null becomes
	/// the bare word null.
	/// </summary>
	internal string GetSQLSafeQuotedDateParamString(DateTime? value) {
		if (value == null) {
			return "null";
		} else {
			return "'" + value.Value.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";
		}
	}
	
	/// <summary>
	/// Reads only the first row the procedure returns and turns every column except CardholderID
	/// into a table entry keyed by column name. DBNull values become null and other values become
	/// strings through Convert.ToString. No rows gives an empty table, and two columns with the
	/// same name would make Hashtable.Add throw.
	/// </summary>
	public System.Collections.Hashtable GetUserDefinedFields(int cardholderID) {
		// The int is formatted directly into the template without a helper; for an int this gives
		// the same digits GetSQLSafeParamString would produce.
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_UDFS_SQL, cardholderID))) {
			command.CommandTimeout = commandTimeoutInSeconds;
			command.Connection = SQLConnection;
			System.Collections.Hashtable results = new System.Collections.Hashtable();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					if (dr.Read()) {
						for (int colIdx = 0; colIdx < dr.FieldCount; colIdx++) {
							// The key column is skipped because the caller already passed it in,
							// so the table holds only the field values.
							if (dr.GetName(colIdx) != "CardholderID") {
								results.Add(dr.GetName(colIdx), dr.IsDBNull(colIdx) ? null : Convert.ToString(dr.GetValue(colIdx)));
							}
						}
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// Builds a command of type StoredProcedure on the given connection, or on the shared one when
	/// none is passed. Its timeout is fixed at 120 seconds, independent of commandTimeoutInSeconds.
	/// The caller adds any parameters, runs the command and disposes it.
	/// </summary>
	internal System.Data.SqlClient.SqlCommand CreateStoredProcedureSQLCommand(string storedProcedureName, System.Data.SqlClient.SqlConnection connection = null) {
		System.Data.SqlClient.SqlConnection c;
		if (connection == null) {
			c = SQLConnection;
		} else {
			c = connection;
		}
		System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(storedProcedureName, c);
		command.CommandType = System.Data.CommandType.StoredProcedure;
		command.CommandTimeout = 120; // 2 minutes
		return command;
	}
	
	/// <summary>
	/// Both filters are optional: a null argument is sent as null to the procedure. Each row
	/// becomes a TransactionCode built from the reader positioned on that row, and no rows gives an
	/// empty list.
	/// </summary>
	public System.Collections.Generic.List<TransactionCode> GetTransactionCodes(Nullable<int> transactionCodeID = default(Nullable<int>), Nullable<int> transactionCodeHi = default(Nullable<int>)) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_TRANSACTION_CODES_SQL, GetSQLSafeParamString(transactionCodeID), GetSQLSafeParamString(transactionCodeHi)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<TransactionCode> results = new System.Collections.Generic.List<TransactionCode>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						// The entity constructor reads from the current row only; the reader
						// advances solely through this loop's Read call.
						results.Add(new TransactionCode(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// Sends the optional group filter as a number or null and builds one TransactionGroup per
	/// returned row.
	/// </summary>
	public System.Collections.Generic.List<TransactionGroup> GetTransactionGroups(Nullable<int> transactionCodeHi = default(Nullable<int>)) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_TRANSACTION_GROUPS_SQL, GetSQLSafeParamString(transactionCodeHi)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<TransactionGroup> results = new System.Collections.Generic.List<TransactionGroup>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new TransactionGroup(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// The badge, stamped and cardholder IDs go as numbers, while encodedID goes as a quoted string
	/// literal; any filter left null is sent as null.
	/// </summary>
	public System.Collections.Generic.List<Credential> GetCredentials(Nullable<int> badgeID = default(Nullable<int>), string encodedID = null, Nullable<int> stampedID = default(Nullable<int>), Nullable<int> cardholderID = default(Nullable<int>)) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_CREDENTIALS_SQL, GetSQLSafeParamString(badgeID), GetSQLSafeParamQuotedString(encodedID), GetSQLSafeParamString(stampedID), GetSQLSafeParamString(cardholderID)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<Credential> results = new System.Collections.Generic.List<Credential>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new Credential(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// captionPrefix is sent as a quoted string; the area and area set IDs are sent as numbers, or
	/// null when not given.
	/// </summary>
	public System.Collections.Generic.List<Area> GetAreas(Nullable<int> areaID = default(Nullable<int>), string captionPrefix = null, Nullable<int> areaSetID = default(Nullable<int>)) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_AREA_SQL, GetSQLSafeParamString(areaID), GetSQLSafeParamQuotedString(captionPrefix), GetSQLSafeParamString(areaSetID)))) {
			command.CommandTimeout = commandTimeoutInSeconds;
			command.Connection = SQLConnection;
			System.Collections.Generic.List<Area> results = new System.Collections.Generic.List<Area>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new Area(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// Returns one AreaSet per row, filtered by optional ID and caption prefix in the same way as
	/// GetAreas.
	/// </summary>
	public System.Collections.Generic.List<AreaSet> GetAreaSets(Nullable<int> areaSetID = default(Nullable<int>), string captionPrefix = null) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_AREA_SET_SQL, GetSQLSafeParamString(areaSetID), GetSQLSafeParamQuotedString(captionPrefix)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<AreaSet> results = new System.Collections.Generic.List<AreaSet>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new AreaSet(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// All three filters are numeric and optional, and each row becomes an AreaAccess.
	/// </summary>
	public System.Collections.Generic.List<AreaAccess> GetAreaAccesses(Nullable<int> areaAccessID = default(Nullable<int>), Nullable<int> areaID = default(Nullable<int>), Nullable<int> cardholderID = default(Nullable<int>)) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_AREA_ACCESS_SQL, GetSQLSafeParamString(areaAccessID), GetSQLSafeParamString(areaID), GetSQLSafeParamString(cardholderID)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<AreaAccess> results = new System.Collections.Generic.List<AreaAccess>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new AreaAccess(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	public System.Collections.Generic.List<Cardholder> GetCardholders(Nullable<int> cardholderID = default(Nullable<int>), string firstNamePrefix = null, string lastNamePrefix = null, string badgeEncodedID = null, Nullable<bool> blocked = default(Nullable<bool>), Nullable<int> areaID = default(Nullable<int>)) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_CARDHOLDER_SQL, GetSQLSafeParamString(cardholderID), GetSQLSafeParamQuotedString(firstNamePrefix), GetSQLSafeParamQuotedString(lastNamePrefix), GetSQLSafeParamQuotedString(badgeEncodedID), GetSQLSafeParamString(blocked), GetSQLSafeParamString(areaID)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<Cardholder> results = new System.Collections.Generic.List<Cardholder>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new Cardholder(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// The template has no placeholders, so it is used as the command text directly, without
	/// string.Format.
	/// </summary>
	public System.Collections.Generic.List<DeviceType> GetDeviceTypes() {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(GET_DEVICE_TYPE_SQL)) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<DeviceType> results = new System.Collections.Generic.List<DeviceType>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new DeviceType(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// modifiedDateTime goes through the date helper, and deviceTypeIDs is passed as one quoted
	/// string, so its contents reach the procedure as a single text value.
	/// </summary>
	public System.Collections.Generic.List<Device> GetDevices(Nullable<int> deviceID = default(Nullable<int>), string captionPrefix = null, Nullable<int> areaID = default(Nullable<int>), Nullable<int> deviceTypeID = default(Nullable<int>), Nullable<DateTime> modifiedDateTime = default(Nullable<DateTime>), string deviceTypeIDs = null) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_DEVICE_SQL, GetSQLSafeParamString(deviceID), GetSQLSafeParamQuotedString(captionPrefix), GetSQLSafeParamString(areaID), GetSQLSafeParamString(deviceTypeID), GetSQLSafeQuotedDateParamString(modifiedDateTime), GetSQLSafeParamQuotedString(deviceTypeIDs)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<Device> results = new System.Collections.Generic.List<Device>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new Device(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// Builds the same Device type as GetDevices, but from the deleted-devices procedure, with an
	/// optional deletion start and end instead of a modified time.
	/// </summary>
	public System.Collections.Generic.List<Device> GetDeletedDevices(Nullable<int> deviceID = default(Nullable<int>), string captionPrefix = null, Nullable<int> areaID = default(Nullable<int>), Nullable<int> deviceTypeID = default(Nullable<int>), Nullable<DateTime> deleteStart = default(Nullable<DateTime>), Nullable<DateTime> deleteEnd = default(Nullable<DateTime>)) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_DELETED_DEVICES_SQL, GetSQLSafeParamString(deviceID), GetSQLSafeParamQuotedString(captionPrefix), GetSQLSafeParamString(areaID), GetSQLSafeParamString(deviceTypeID), GetSQLSafeQuotedDateParamString(deleteStart), GetSQLSafeQuotedDateParamString(deleteEnd)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<Device> results = new System.Collections.Generic.List<Device>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new Device(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// Shares its template with GetAlarms and fixes the final flag to false, which renders as 0.
	/// </summary>
	public System.Collections.Generic.List<Transaction> GetTransactions(Nullable<DateTime> startTime = default(Nullable<DateTime>), Nullable<DateTime> endTime = default(Nullable<DateTime>), Nullable<int> cardholderID = default(Nullable<int>), Nullable<int> areaID = default(Nullable<int>), Nullable<int> deviceID = default(Nullable<int>)) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_TRANSACTION_SQL, GetSQLSafeQuotedDateParamString(startTime), GetSQLSafeQuotedDateParamString(endTime), GetSQLSafeParamString(cardholderID), GetSQLSafeParamString(areaID), GetSQLSafeParamString(deviceID), GetSQLSafeParamString(false)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<Transaction> results = new System.Collections.Generic.List<Transaction>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new Transaction(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// Same template and argument order as GetTransactions, with the final flag rendered as 1; each
	/// row becomes an Alarm.
	/// </summary>
	public System.Collections.Generic.List<Alarm> GetAlarms(Nullable<DateTime> startTime = default(Nullable<DateTime>), Nullable<DateTime> endTime = default(Nullable<DateTime>), Nullable<int> cardholderID = default(Nullable<int>), Nullable<int> areaID = default(Nullable<int>), Nullable<int> deviceID = default(Nullable<int>)) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_TRANSACTION_SQL, GetSQLSafeQuotedDateParamString(startTime), GetSQLSafeQuotedDateParamString(endTime), GetSQLSafeParamString(cardholderID), GetSQLSafeParamString(areaID), GetSQLSafeParamString(deviceID), GetSQLSafeParamString(true)))) {
			// true is for returning ONLY alarms, which are a subset of transactions
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<Alarm> results = new System.Collections.Generic.List<Alarm>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new Alarm(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// Maps the columns inline by name. GetOrdinal throws if a column name is missing, and
	/// GetInt32, GetString and GetDateTime throw on DBNull, so every mapped column must be present
	/// and non-null in every row.
	/// </summary>
	public System.Collections.Generic.List<AlarmComment> GetAlarmComments(int trnHisID) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_ALARM_COMMENT_SQL, GetSQLSafeParamString(trnHisID)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<AlarmComment> results = new System.Collections.Generic.List<AlarmComment>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						AlarmComment c = new AlarmComment();
						c.alarmCommentID = dr.GetInt32(dr.GetOrdinal("alarmCommentID"));
						c.trnHisID = dr.GetInt32(dr.GetOrdinal("trnHisID"));
						c.description = dr.GetString(dr.GetOrdinal("description"));
						c.operatorName = dr.GetString(dr.GetOrdinal("OperatorName"));
						c.CommentDateTime = dr.GetDateTime(dr.GetOrdinal("CommentDateTime"));
						results.Add(c);
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// Returns true only when ExecuteNonQuery reports exactly one affected row. Any other count
	/// gives false, including the -1 reported when the procedure suppresses row counts. The comment
	/// and operator name are sent as quoted strings, and the template always passes null for the
	/// comment ID.
	/// </summary>
	public bool InsertAlarmComment(int trnHisID, string comment, string operatorName, DateTime commentDateTime) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(INSERT_ALARM_COMMENT_SQL, GetSQLSafeParamString(trnHisID), GetSQLSafeParamQuotedString(comment), GetSQLSafeParamQuotedString(operatorName), GetSQLSafeQuotedDateParamString(commentDateTime)))) {
			int rowsAffected = 0;
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			rowsAffected = command.ExecuteNonQuery();
			if (rowsAffected == 1) {
				return true;
			} else {
				return false;
			}
		}
	}
	
	public System.Collections.Generic.List<AlarmInstruction> GetAlarmInstructions(int alarmCriteriaID) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_ALARM_INSTRUCTIONS_SQL, GetSQLSafeParamString(alarmCriteriaID)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<AlarmInstruction> results = new System.Collections.Generic.List<AlarmInstruction>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						AlarmInstruction c = new AlarmInstruction();
						c.alarmCriteriaID= dr.GetInt32(dr.GetOrdinal("alarmLabelID"));
						c.alarmInstructionID = dr.GetInt32(dr.GetOrdinal("alarmInstructionID"));
						c.description = dr.GetString(dr.GetOrdinal("description"));
						results.Add(c);
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// Both filters are optional; modifiedDateTime is rendered with the date helper. Each row
	/// becomes a ManualOverride.
	/// </summary>
	public System.Collections.Generic.List<ManualOverride> GetManualOverrides(Nullable<int> deviceID = default(Nullable<int>), Nullable<DateTime> modifiedDateTime = default(Nullable<DateTime>)) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_MRO_SQL, GetSQLSafeParamString(deviceID), GetSQLSafeQuotedDateParamString(modifiedDateTime)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<ManualOverride> results = new System.Collections.Generic.List<ManualOverride>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new ManualOverride(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// The template has no placeholders, so every set is returned unfiltered.
	/// </summary>
	public System.Collections.Generic.List<ManualOverrideSet> GetManualOverrideSets() {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(GET_MRO_SETS_SQL)) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<ManualOverrideSet> results = new System.Collections.Generic.List<ManualOverrideSet>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						results.Add(new ManualOverrideSet(API, dr));
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// Maps columns inline; the column named VideoServer fills VideoServerModel. All four columns
	/// must be non-null, because the typed getters throw on DBNull.
	/// </summary>
	public System.Collections.Generic.List<VideoServer> GetVideoServers() {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(GET_VIDEO_SERVERS_SQL)) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<VideoServer> results = new System.Collections.Generic.List<VideoServer>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						VideoServer c = new VideoServer();
						c.ModelID = dr.GetInt32(dr.GetOrdinal("ModelID"));
						c.VideoServerModel = dr.GetString(dr.GetOrdinal("VideoServer"));
						c.Description = dr.GetString(dr.GetOrdinal("Description"));
						c.NetworkAddress = dr.GetString(dr.GetOrdinal("NetworkAddress"));
						results.Add(c);
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
	
	/// <summary>
	/// All five filters are optional numbers sent as null when absent. Every mapped column except
	/// CameraPosition must be non-null, because each typed getter throws on DBNull.
	/// </summary>
	public System.Collections.Generic.List<VideoCamera> GetVideoCameras(Nullable<int> videoServerID = default(Nullable<int>), Nullable<int> deviceID = default(Nullable<int>), Nullable<int> transCodeHi = default(Nullable<int>), Nullable<int> transCodeLo = default(Nullable<int>), Nullable<int> transCodeID = default(Nullable<int>)) {
		using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Format(GET_VIDEO_CAMERAS_SQL, GetSQLSafeParamString(videoServerID), GetSQLSafeParamString(deviceID), GetSQLSafeParamString(transCodeHi), GetSQLSafeParamString(transCodeLo), GetSQLSafeParamString(transCodeID)))) {
			command.Connection = SQLConnection;
			command.CommandTimeout = commandTimeoutInSeconds;
			System.Collections.Generic.List<VideoCamera> results = new System.Collections.Generic.List<VideoCamera>();
			using (System.Data.SqlClient.SqlDataReader dr = command.ExecuteReader()) {
				try {
					while (dr.Read()) {
						VideoCamera c = new VideoCamera();
						c.controlID = dr.GetInt32(dr.GetOrdinal("ControlID"));
						c.controlCaption = dr.GetString(dr.GetOrdinal("ControlCaption"));
						c.controlDescription = dr.GetString(dr.GetOrdinal("ControlDescription"));
						c.cameraNumber = dr.GetInt32(dr.GetOrdinal("CameraNumber"));
						c.transactionCodeHi = dr.GetInt32(dr.GetOrdinal("TransactionCodeHi"));
						
						c.transactionGroup = dr.GetString(dr.GetOrdinal("TransactionGroup"));
						c.selectedTransactionsSum = dr.GetInt32(dr.GetOrdinal("SelectedTransactionsSum"));
						c.selectedTransactions = dr.GetString(dr.GetOrdinal("SelectedTransactions"));
						
						c.timezoneID = dr.GetInt32(dr.GetOrdinal("TimezoneID"));
						c.timezone = dr.GetString(dr.GetOrdinal("TimeZone"));
						
						c.holidaySetID = dr.GetInt32(dr.GetOrdinal("HolidaySetID"));
						c.holidaySet = dr.GetString(dr.GetOrdinal("HolidaySet"));
						
						c.deviceID = dr.GetInt32(dr.GetOrdinal("DeviceID"));
						c.networkAddress = dr.GetString(dr.GetOrdinal("NetworkAddress"));
						c.videoServerModelID = dr.GetInt32(dr.GetOrdinal("VideoServerModelID"));
						
						c.videoPreEvent = dr.GetInt32(dr.GetOrdinal("VideoPreEvent"));
						c.videoPostEvent = dr.GetInt32(dr.GetOrdinal("VideoPostEvent"));
						
						// CameraPosition is the only column checked for DBNull; when it is null
						// the field keeps whatever value the new VideoCamera object was created
						// with.
						if (dr["CameraPosition"] != DBNull.Value) {
							c.cameraPosition = dr.GetInt32(dr.GetOrdinal("CameraPosition"));
						}
						
						results.Add(c);
					}
				} finally {
					dr.Close();
				}
				return results;
			}
		}
	}
}
}

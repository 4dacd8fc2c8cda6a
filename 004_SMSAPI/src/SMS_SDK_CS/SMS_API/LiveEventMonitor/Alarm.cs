/*
 * Extends Transaction with alarm state read from the same row: when the alarm was secured and
 * acknowledged, who acknowledged it, and its alarm criteria ID. Initialize runs the transaction
 * initializer first and then overrides the message type, so SPMT_ALARM_TRANSACTION replaces the
 * SPMT_TRANSACTION value that the base sets.
 */
using System;
using System.Data.SqlClient;

namespace SMS {
	/// <summary>
	/// Alarm. The C++ indirectly uses CAlarmTransaction and CTransaction instead.
	/// </summary>
	public class Alarm : Transaction {

        public Alarm(SMS_API api, SqlDataReader sqlDataReader = null)
			: base(api, sqlDataReader)
		{
		}

		public DateTime acknowledgedDateTime { get; set; }
		public Operator acknowledger { get; set; }
		public string acknowledgerName { get; set; }
		public int alarmCriteriaID { get; set; }
		public override string debugString
		{
			get
			{
				return "Alarm for " + base.debugString + " (Acknowledged: " + isAcknowledged + ", Secured: " + isSecured + ", AlarmCriteriaID: " + alarmCriteriaID + ")";
			}
		}
		public bool isAcknowledged { get; set; }
		public bool isSecured { get; set; }
		public DateTime securedDateTime { get; set; }

		internal override void Initialize(SqlDataReader sqlDataReader)
		{
            base.Initialize(sqlDataReader);
            SPMessageType = SMS.SPMessageType.SPMT_ALARM_TRANSACTION;
            // The secured and acknowledged flags depend on whether the timestamp column is NULL,
            // and when it is, the matching DateTime keeps its default value.
            isSecured = !sqlDataReader.IsDBNull(sqlDataReader.GetOrdinal("SecuredDateTime"));
            if (!sqlDataReader.IsDBNull(sqlDataReader.GetOrdinal("SecuredDateTime")))
                securedDateTime = sqlDataReader.GetDateTime(sqlDataReader.GetOrdinal("SecuredDateTime"));
            isAcknowledged = !sqlDataReader.IsDBNull(sqlDataReader.GetOrdinal("AcknowledgeDateTime"));
            if (!sqlDataReader.IsDBNull(sqlDataReader.GetOrdinal("AcknowledgeDateTime"))) 
                acknowledgedDateTime = sqlDataReader.GetDateTime(sqlDataReader.GetOrdinal("AcknowledgeDateTime"));
            acknowledgerName = sqlDataReader.GetString(sqlDataReader.GetOrdinal("AcknowledgerName"));
            // The criteria ID is read from the AlarmLabelID column and stays 0 when that column is
            // NULL.
            if (!sqlDataReader.IsDBNull(sqlDataReader.GetOrdinal("AlarmLabelID")))
                alarmCriteriaID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("AlarmLabelID"));
            // The acknowledger is built from this same reader row through InitializeFromAlarm.
            acknowledger = new Operator(API, null);
            acknowledger.InitializeFromAlarm(sqlDataReader);
		}
	}
}

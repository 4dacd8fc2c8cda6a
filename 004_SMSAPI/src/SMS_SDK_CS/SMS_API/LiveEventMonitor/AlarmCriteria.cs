/*
 * Holds the settings of one alarm criteria record: caption and description, handling flags,
 * display colors and font, and a sound and interval for each of three acknowledged or secured
 * states. Initialize copies every column from a SPDLL_GetAlarmCriteria row, and the ID accessors
 * read and write alarmCriteriaID.
 */
using System;
using System.Data.SqlClient;

namespace SMS
{
    /// <summary>
    /// Settings that decide how an alarm is shown and handled.
    /// </summary>
    public class AlarmCriteria : DBObject
    {
        public AlarmCriteria(SMS_API api, SqlDataReader sqlDataReader = null)
            : base(api, sqlDataReader) { }

        /// <summary>
        /// Each prefix pairs a sound with an interval, and only the UnackUnsec, UnackSec and
        /// AckUnsec combinations exist, with no pair for the fourth.
        /// </summary>
        public int AckUnsecInterval { get; set; }
        public string AckUnsecSound { get; set; }
        public int alarmCriteriaID { get; set; }
        /// <summary>
        /// Colors are kept as raw integers, exactly as stored in the row, and no conversion happens
        /// here.
        /// </summary>
        public int backgroundColor { get; set; }
        public string caption { get; set; }
        /// <summary>
        /// deleteFlag is read as an int rather than a bool, so any stored integer passes through
        /// unchanged.
        /// </summary>
        public int deleteFlag { get; set; }
        public bool deleteOnReroute { get; set; }
        public string description { get; set; }
        public string fontName { get; set; }
        public int fontSize { get; set; }
        public string fontStyle { get; set; }
        public bool forceLogin { get; set; }
        public DateTime modifiedDateTime { get; set; }
        public bool requiresComments { get; set; }
        public bool rerouteToDefault { get; set; }
        public int textColor { get; set; }
        public int UnackSecInterval { get; set; }
        public string UnackSecSound { get; set; }
        public int UnackUnsecInterval { get; set; }
        public string UnackUnsecSound { get; set; }

        internal override string GetDefaultLoadSQL()
        {
            // The ID is passed by position, unlike the named @a parameters of the other load
            // queries in this document.
            return "exec SPDLL_GetAlarmCriteria {0}";
        }

        internal override int GetUniqueID()
        {
            return alarmCriteriaID;
        }

        internal override void Initialize(SqlDataReader sqlDataReader)
        {
            // The key is read from the alarmLabelID column, the same name Alarm reads into its
            // alarmCriteriaID, which is what links an alarm to its criteria.
            alarmCriteriaID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("alarmLabelID"));
            modifiedDateTime = sqlDataReader.GetDateTime(sqlDataReader.GetOrdinal("modifiedDateTime"));
            deleteFlag = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("deleteFlag"));
            rerouteToDefault = sqlDataReader.GetBoolean(sqlDataReader.GetOrdinal("rerouteToDefault"));
            caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("caption"));
            description = sqlDataReader.GetString(sqlDataReader.GetOrdinal("description"));
            // requiresComments comes from the ForceComments column, so the property name and the
            // column name differ.
            requiresComments = sqlDataReader.GetBoolean(sqlDataReader.GetOrdinal("ForceComments"));
            forceLogin = sqlDataReader.GetBoolean(sqlDataReader.GetOrdinal("forceLogin"));
            deleteOnReroute = sqlDataReader.GetBoolean(sqlDataReader.GetOrdinal("deleteOnReroute"));

            textColor = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("textColor"));
            backgroundColor = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("backgroundColor"));
            fontName = sqlDataReader.GetString(sqlDataReader.GetOrdinal("fontName"));
            fontStyle = sqlDataReader.GetString(sqlDataReader.GetOrdinal("fontStyle"));
            fontSize = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("fontSize"));

            UnackUnsecSound = sqlDataReader.GetString(sqlDataReader.GetOrdinal("UnackUnsecSound"));
            UnackSecSound = sqlDataReader.GetString(sqlDataReader.GetOrdinal("UnackSecSound"));
            AckUnsecSound = sqlDataReader.GetString(sqlDataReader.GetOrdinal("AckUnsecSound"));
            UnackUnsecInterval = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("UnackUnsecInterval"));
            UnackSecInterval = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("UnackSecInterval"));
            AckUnsecInterval = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("AckUnsecInterval"));
        }

        internal override void SetUniqueID(int uniqueID)
        {
            alarmCriteriaID = uniqueID;
        }
    }
}

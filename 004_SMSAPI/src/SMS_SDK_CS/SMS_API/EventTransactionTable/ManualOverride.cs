/*
 * Holds one manual override row from SPDLL_GetManualOverrides: its caption, description, owning
 * device and last modification time. Initialize fills the fields from an open reader, and the ID
 * accessors read and write manualOverrideID.
 */
using System;
using System.Data.SqlClient;
using System.Data;


namespace SMS
{
	public class ManualOverride : DBObject
	{
		public ManualOverride(SMS_API api, SqlDataReader sqlDataReader = null)
			: base(api, sqlDataReader)
		{
		}

		public string caption { get; set; }
		public string description { get; set; }
		public string deviceCaption { get; set; }
		public int deviceID { get; set; }
		public int manualOverrideID { get; set; }
		public DateTime modifiedDateTime { get; set; }


		internal override string GetDefaultLoadSQL()
		{
			return "exec SPDLL_GetManualOverrides @aManualOverrideID = {0}";
		}

		internal override int GetUniqueID()
		{
			return manualOverrideID;
		}

		internal override void Initialize(SqlDataReader aOpenQuery)
		{
			// The key comes from the overrideTaskID column, not from a column named after the
			// property, so a query that renames that column breaks loading.
			manualOverrideID = aOpenQuery.GetInt32(aOpenQuery.GetOrdinal("overrideTaskID"));
			caption = aOpenQuery.GetString(aOpenQuery.GetOrdinal("Caption"));
			description = aOpenQuery.GetString(aOpenQuery.GetOrdinal("Description"));
			deviceID = aOpenQuery.GetInt32(aOpenQuery.GetOrdinal("deviceID"));
			deviceCaption = aOpenQuery.GetString(aOpenQuery.GetOrdinal("DeviceCaption"));
			modifiedDateTime = aOpenQuery.GetDateTime(aOpenQuery.GetOrdinal("ModifiedDateTime"));
		}
	
		internal override void SetUniqueID(int uniqueID)
		{
			manualOverrideID = uniqueID;
		}
	}
}

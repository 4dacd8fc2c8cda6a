/*
 * Holds one override set row from SPDLL_GetManualOverrideSets, with only an ID, a caption and a
 * description, and loads it the same way ManualOverride does.
 */
using System.Data.SqlClient;
using System.Data;


namespace SMS
{
	public class ManualOverrideSet : DBObject
	{

		public ManualOverrideSet(SMS_API api, SqlDataReader sqlDataReader = null)
			: base(api, sqlDataReader)
		{
		}

		public string caption { get; set; }
		public string description { get; set; }
		public int manualOverrideSetID { get; set; }

		internal override string GetDefaultLoadSQL()
		{
			return "exec SPDLL_GetManualOverrideSets @aManualOverrideSetID = {0}";
		}

		internal override int GetUniqueID()
		{
			return manualOverrideSetID;
		}

		internal override void Initialize(SqlDataReader sqlDataReader)
		{
			// The ID is read from the overrideSetID column; Caption and Description must be
			// non-null, because GetString throws on NULL.
			manualOverrideSetID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("overrideSetID"));
			caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("Caption"));
			description = sqlDataReader.GetString(sqlDataReader.GetOrdinal("Description"));
		}
	
		internal override void SetUniqueID(int uniqueID)
		{
			manualOverrideSetID = uniqueID;
		}
	}
}

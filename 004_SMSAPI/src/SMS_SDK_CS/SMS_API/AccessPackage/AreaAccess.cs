/*
 * Maps one row of the SPDLL_GetAreaAccesses result onto an object that links a cardholder, an area
 * and a timezone, with activation, expiration and blocked settings. The constructor passes the API
 * and an optional reader to DBObject. Initialize copies the columns by name, and GetUniqueID and
 * SetUniqueID read and write areaAccessID.
 */
using System;
using System.Data.SqlClient;
using System.Data;


namespace SMS
{
	public class AreaAccess : DBObject
	{
		public AreaAccess(SMS_API api, SqlDataReader sqlDataReader = null)
			: base(api, sqlDataReader)
		{
		}

		public DateTime activation { get; set; }
		public int areaAccessID { get; set; }
		public string areaCaption { get; set; }
		public int areaID { get; set; }
		public bool blocked { get; set; }
		public int cardholderID { get; set; }
		public DateTime expiration { get; set; }
		public string firstname { get; set; }
		public string lastname { get; set; }
		public string timezoneCaption { get; set; }
		public int timezoneID { get; set; }

		internal override string GetDefaultLoadSQL()
		{
			// The {0} placeholder is left open for the area access ID, and the string is returned
			// without formatting.
			return "exec SPDLL_GetAreaAccesses @aAreaAccessID = {0}";
 		}

		internal override int GetUniqueID()
		{
			return areaAccessID;
		}

		internal override void Initialize(SqlDataReader sqlDataReader)
		{
			// GetOrdinal throws if the result set lacks the named column, and the typed getters
			// throw on a NULL value, so every column read here must be present and non-null.
			areaAccessID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("areaAccessID"));
			blocked = sqlDataReader.GetBoolean(sqlDataReader.GetOrdinal("Blocked"));
			activation = sqlDataReader.GetDateTime(sqlDataReader.GetOrdinal("Activation"));
			expiration = sqlDataReader.GetDateTime(sqlDataReader.GetOrdinal("expiration"));

			areaID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("areaID"));
			areaCaption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("areaCaption"));
			
			cardholderID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("cardholderID"));
			firstname = sqlDataReader.GetString(sqlDataReader.GetOrdinal("firstname"));
			lastname = sqlDataReader.GetString(sqlDataReader.GetOrdinal("lastname"));

			timezoneID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("timezoneID"));
			timezoneCaption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("timezoneCaption"));
		}

		internal override void SetUniqueID(int uniqueID)
		{
			areaAccessID = uniqueID;
		}
	}
}

/*
 * Declares DeviceType, a lookup entry that pairs a device type ID with its caption and is loaded
 * through the same DBObject overrides as the other records.
 */
using System.Data.SqlClient;
using System.Data;

namespace SMS
{
	/// <summary>
	/// Device Properties.
	/// </summary>
	/// <remarks>Immutable.</remarks>

	public class DeviceType : DBObject {

		public DeviceType(SMS_API api, SqlDataReader sqlDataReader = null)
			: base(api, sqlDataReader)
		{
		}

		public string caption{ get; set; }
		public int deviceTypeID { get; set; }

		internal override string GetDefaultLoadSQL()
		{
			// Unlike the other load queries here, this one has no {0} placeholder, so it does not
			// select a single device type.
			return "exec SPDLL_GetDeviceTypes";
		}

		internal override int GetUniqueID()
		{
			return deviceTypeID;
		}

		internal override void Initialize(SqlDataReader sqlDataReader)
		{
			deviceTypeID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("DeviceTypeID"));
			caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("Caption"));
		}

		internal override void SetUniqueID(int uniqueID)
		{
			deviceTypeID = uniqueID;
		}
	}
}

/*
 * Represents a device and can be filled from four row shapes: a device row from SPDLL_GetDevices,
 * or the controller, device or workstation columns of a transaction row. Transaction.Initialize
 * builds three Device objects from one reader by calling InitializeAsController,
 * InitializeFromTransaction and InitializeAsWorkstation, and each of these reads its own set of
 * columns. Fields that an initializer does not read keep their defaults, so a controller or
 * workstation Device has no areaID, parentID, contact type or modifiedDateTime.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace SMS {
	/// <summary>
	/// Device object.
	/// </summary>

	public class Device : DBObject {

		public Device(SMS_API api, SqlDataReader sqlDataReader = null)
			: base(api, sqlDataReader)
		{
		}

		public int areaID { get; set; }
		public string caption { get; set; }
		public string contactTypeCaption { get; set; }
		public int contactTypeID { get; set; }
		public int deviceID { get; set; }
		public string deviceTypeCaption { get; set; }
		public int deviceTypeID { get; set; }
		public DateTime modifiedDateTime { get; set; }
		public int parentID { get; set; }

		internal override string GetDefaultLoadSQL()
		{
			return "exec SPDLL_GetDevices @aDeviceID = {0}";
		}

		internal override int GetUniqueID()
		{
			return deviceID;
		}

		/// <summary>
		/// This is the full initializer and the only one that sets areaID and modifiedDateTime.
		/// </summary>
		internal override void Initialize(SqlDataReader sqlDataReader)
		{
			deviceID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("DeviceID"));
			caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("Caption"));
			areaID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("AreaID"));
			deviceTypeID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("DeviceTypeID"));
			deviceTypeCaption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("deviceTypeCaption"));
			parentID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("parentID"));
			contactTypeID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ContactTypeID"));
			contactTypeCaption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("ContactTypeCaption"));
			modifiedDateTime = sqlDataReader.GetDateTime(sqlDataReader.GetOrdinal("ModifiedDateTime"));
		}

		internal void InitializeAsController(SqlDataReader sqlDataReader)
		{
			// Reads only the Controller-prefixed columns and sets just four fields.
			deviceID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ControllerID"));
			deviceTypeID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ControllerDeviceTypeID"));
			caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("ControllerCaption"));
			deviceTypeCaption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("ControllerDeviceTypeCaption"));
		}
	
		internal void InitializeFromTransaction(SqlDataReader sqlDataReader)
		{
			// Reads the unprefixed DeviceID and DeviceTypeID but takes the caption from
			// DeviceCaption, and leaves areaID and modifiedDateTime untouched.
			deviceID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("DeviceID"));
			deviceTypeID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("DeviceTypeID"));
			caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("DeviceCaption"));
			deviceTypeCaption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("DeviceTypeCaption"));
			parentID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("parentID"));
			contactTypeID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ContactTypeID"));
			contactTypeCaption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("ContactTypeCaption"));
		}

		internal void InitializeAsWorkstation(SqlDataReader sqlDataReader)
		{
			// Sets the same four fields as the controller form, taken from the
			// Workstation-prefixed columns.
			deviceID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("WorkstationID"));
			deviceTypeID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("WorkstationDeviceTypeID"));
			caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("WorkstationCaption"));
			deviceTypeCaption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("WorkstationDeviceTypeCaption"));
		}
	
		internal override void SetUniqueID(int uniqueID)
		{
			deviceID = uniqueID;
		}
	}
}

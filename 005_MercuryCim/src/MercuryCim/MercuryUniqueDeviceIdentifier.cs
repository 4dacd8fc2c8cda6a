using System;

namespace MercuryCim
{
	/// <summary>
	/// This structure has everything needed to uniquely identify a mercury device available through the SDDL interface
	/// The identifier is unique within RALBETO rules for a site, and the alpha part of the name is the facility code.
	/// 
	/// There is a code that recognizes the list of compatible DeviceId (right now, 65); Source: SCP-SDK, tab 1.7
	/// </summary>
	public class MercuryUniqueDeviceIdentifier : IEquatable<MercuryUniqueDeviceIdentifier>, IComparable<MercuryUniqueDeviceIdentifier>
	{
		public short DeviceId { get; set; }
		public short DeviceVersion { get; set; }
		public int SerialNo   { get; set; }

		/// <summary>
		/// Two identifiers are equal only when all three fields match; a null other is never equal.
		/// </summary>
		public bool Equals(MercuryUniqueDeviceIdentifier other)
		{
			if (other == null)
				return false;
			return DeviceId == other.DeviceId && DeviceVersion == other.DeviceVersion && SerialNo == other.SerialNo;
		}

		/// <summary>
		/// Orders by DeviceId, then DeviceVersion, then SerialNo; a null other sorts before any
		/// instance.
		/// </summary>
		public int CompareTo(MercuryUniqueDeviceIdentifier other)
		{
			if (other == null)
				return 1;

			int result;
			result = DeviceId.CompareTo(other.DeviceId);
			if (result != 0)
				return result;

			result = DeviceVersion.CompareTo(other.DeviceVersion);
			if (result != 0)
				return result;

			result = SerialNo.CompareTo(other.SerialNo);
			return result;
		}

		/// <summary>
		/// Create a unique device identifier using the SDDL wrapper
		/// </summary>
		/// <param name="deviceId"></param>
		/// <param name="deviceVersion"></param>
		/// <param name="serialNo"></param>
		public MercuryUniqueDeviceIdentifier(short deviceId, short deviceVersion, int serialNo)
		{
			DeviceId = deviceId;
			DeviceVersion = deviceVersion;
			SerialNo = serialNo;
		}

		public override string ToString()
		{
			// Right-aligned widths 5, 5 and 9 keep fields in columns, e.g. 12, 3, 4567 gives "(
			// MUDI    12    3     4567 )".
			return $"( MUDI {DeviceId,5}{DeviceVersion,5}{SerialNo,9} )";
		}
	}

}

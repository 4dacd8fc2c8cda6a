/*
 * Carries a driver reply message plus the facts the mCIM works out about it, gives status replies
 * a value-type key for dictionary lookups, and turns a raw reply type number into readable text
 * for logs. SCPReplyMessagePlus only adds settable properties to SCPReplyMessage.
 * SCPReplyMessageKey compares all three of its fields in Equals and mixes the same three in
 * GetHashCode, so equal keys always hash alike.
 */
using System;
using Mercury.ScpdNet.Wrapper;

namespace MercuryCim
{
    /// <summary>
    /// A driver reply message with what the mCIM learns about it on the way (controller DeviceID, local time, queue priority).
    /// </summary>
    public class SCPReplyMessagePlus : SCPReplyMessage
    {
        public int? ContDeviceID { get; set; }
        public DateTime LocalTime { get; set; }
        public short? RequestedFromScpID { get; set; }
        public bool Priority { get; set; }
        public int? ReaderTypeID { get; set; }
        public bool Deferred { get; set; }
        public int DeviceID { get; set; }

        /// <summary>
        /// The parameterless constructor leaves every added property at its default: nulls, false,
        /// 0 and DateTime.MinValue.
        /// </summary>
        public SCPReplyMessagePlus() { }

        /// <summary>
        /// Deferred and DeviceID are not parameters, so they stay false and 0 until set; ChannelNo
        /// is inherited from SCPReplyMessage.
        /// </summary>
        public SCPReplyMessagePlus(int channelNo, int? contDeviceID, DateTime localTime, short? requestedFromScpID = null, bool priority = false, int? readerTypeID = null)
        {
            ChannelNo = channelNo;
            ContDeviceID = contDeviceID;
            LocalTime = localTime;
            RequestedFromScpID = requestedFromScpID;
            Priority = priority;
            ReaderTypeID = readerTypeID;
        }
    }

    /// <summary>
    /// Key of a status reply awaited by a status request: controller, reply type and entity number.
    /// </summary>
    public struct SCPReplyMessageKey : IEquatable<SCPReplyMessageKey>
    {
        public readonly int ContDeviceID;
        public readonly enSCPReplyType ReplyType;
        public readonly int Number;

        public SCPReplyMessageKey(int contDeviceID, enSCPReplyType replyType, int number)
        {
            ContDeviceID = contDeviceID;
            ReplyType = replyType;
            Number = number;
        }

        public bool Equals(SCPReplyMessageKey other) => ContDeviceID == other.ContDeviceID && ReplyType == other.ReplyType && Number == other.Number;
        public override bool Equals(object obj) => obj is SCPReplyMessageKey other && Equals(other);
        /// <summary>
        /// Example with ContDeviceID 1, a reply type whose value is 2, and Number 3: 1*397 is 397,
        /// 397^2 gives 399, 399*397 gives 158403, and 158403^3 gives 158400.
        /// </summary>
        public override int GetHashCode() => (ContDeviceID * 397 ^ (int)ReplyType) * 397 ^ Number;
        public override string ToString() => $"SCPReplyMessageKey: ContDeviceID {ContDeviceID}, ReplyType {(int)ReplyType} ({ReplyType}), Number {Number}";
    }

    public static class ReplyType
    {
        /// <summary>
        /// A value defined in enSCPReplyType comes back as its enum name. Any other value comes
        /// back as its decimal digits, so logging never throws on an unknown type.
        /// </summary>
        public static string ScpReplyTypeStr(int replyType) => Enum.IsDefined(typeof(enSCPReplyType), replyType) ? ((enSCPReplyType)replyType).ToString() : replyType.ToString();
    }
}

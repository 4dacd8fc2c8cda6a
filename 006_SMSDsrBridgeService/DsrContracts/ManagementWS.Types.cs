// DSR ManagementWS data types, recreated from what the bridge and its callback read and set (the WSDL is the DSR's own).
// Types that only the proxy names are left empty. Enum names: see README (the SQL stand-in stores them as text).
using System;
using System.Xml.Serialization;

namespace DSRBridge.ManagementWS
{
    public abstract class Entity { public string id; }
    public class DoorServiceRouterException { }
    public class AccessPoint : Entity
    {
        public string serialNumber;
        public bool confirmed;
        public bool online;
        public AccessPointSynchronizationStatus syncStatus;
        public DateTime lastSeen;
        public DateTime timeOfLastCommunicationError;
        public AccessPointAttributeValue[] accessPointAttributes;
    }
    public class AccessPointAttributeValue
    {
        [XmlAttribute] public AccessPointAttribute name;
        [XmlText] public string Value;
    }
    public enum AccessPointAttribute { BATTERY_STATUS, FIRMWARE_VERSION }
    public enum AccessPointSynchronizationStatus { SYNCHRONIZED, PENDING }
    public class OnlineSince
    {
        public DateTime lastTimeDsrGotOnline;
        [XmlIgnore] public bool lastTimeDsrGotOnlineSpecified;
    }
    public class versionInfo { public string serverVersion; }
    public class LogEntry
    {
        public LogOrigin origin;
        public LogFamily family;
        public LogCode code;
        public DateTime timeStamp;
        public LogData[] logData;
    }
    public class LogOrigin
    {
        public LogOriginType logOriginType;
        public string originId;
    }
    public enum LogOriginType { ACCESS_POINT }
    public enum LogFamily { ACCESS, ALARM, SYSTEM }
    public enum LogCode { ACCESS_GRANTED, ACCESS_DENIED, LOG_RETRIEVED }
    public class LogData
    {
        public string name;
        public LogDataValue value;
    }
    public class LogDataValue
    {
        public long intValue;
        [XmlIgnore] public bool intValueSpecified;
        public string stringValue;
    }
    public class AccessPointType { }
    public class CallbackEndpoint { }
    public class CredentialFormat { }
    public class EndpointParam { }
    public class accessPointBySerialNumber { }
    public class accessPointStatus { }
}

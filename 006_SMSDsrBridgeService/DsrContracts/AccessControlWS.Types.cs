// DSR AccessControlWS data types, recreated from what the bridge sets and reads (the WSDL is the DSR's own).
// Types that only the proxy names are left empty. AccessPointModeType and WeekDay names are the text the SMS SQL returns;
// LogEntry shares its parts with ManagementWS.
using System;
using System.Xml;

namespace DSRBridge.AccessControlWS
{
    /// <summary>
    /// Entity is the base for AccessPointMode, Authorization, User, DayException,
    /// DayExceptionGroup, DayPeriod and Schedule, so each of these carries a string id. The types
    /// point to each other through such id strings (scheduleId, accessPointIds, userId,
    /// dayExceptionGroupIds), not through object references.
    /// </summary>
    public abstract class Entity { public string id; }
    public class DoorServiceRouterException { }
    public class DsrUUID { public string requestId; }
    /// <summary>
    /// AccessPointMode links one mode type and one schedule id to any number of access point ids.
    /// The ids are plain strings, so nothing here checks that they match existing entities.
    /// </summary>
    public class AccessPointMode : Entity
    {
        public string scheduleId;
        public AccessPointModeType accessPointModeType;
        public string[] accessPointIds;
    }
    public enum AccessPointModeType { UNLOCKED, LOCKED }
    /// <summary>
    /// Authorization holds arrays of types, user ids and access point ids but only one scheduleId.
    /// One record can therefore pair several users with several access points under a single
    /// schedule.
    /// </summary>
    public class Authorization : Entity
    {
        public AuthorizationType[] authorizationType;
        public string[] userId;
        public string[] accessPointId;
        public string scheduleId;
    }
    public enum AuthorizationType { ACCESS, ACCESS_OVERRIDE_DEADBOLT, WAKEUP, UAPM }
    public class User : Entity
    {
        public DateTimePeriod validity;
        public UserFlag[] userFlags;
        public Credential[] credentials;
    }
    public enum UserFlag { EXTENDED }
    /// <summary>
    /// Credential keeps its text in CredentialValue.stringValue, whatever the format.
    /// </summary>
    public class Credential
    {
        public CredentialFormat format;
        public CredentialValue value;
        public int ordinal;
    }
    public class CredentialValue { public string stringValue; }
    public enum CredentialFormat { PIN_CODE, PROX_RAW, MAGNETIC_TRACK_2 }
    /// <summary>
    /// The start and end of a period are LocalDateTime values built from plain int fields. These
    /// types do no range or time-zone checks.
    /// </summary>
    public class DateTimePeriod { public LocalDateTime start, end; }
    public class LocalDateTime
    {
        public LocalDate localDate;
        public LocalTime localTime;
    }
    public class LocalDate { public int year, month, dayOfMonth; }
    public class LocalTime { public int hour, minute, second, millisecond; }
    public class TimePeriod { public LocalTime start, end; }
    public class DayException : Entity
    {
        public LocalDate localDate;
        public TimePeriod[] timePeriods;
    }
    public class DayExceptionGroup : Entity { }
    public class DayPeriod : Entity
    {
        public TimePeriod[] timePeriods;
        public WeekDay[] weekDays;
    }
    /// <summary>
    /// The members run from SUNDAY = 0 to SATURDAY = 6, the same numbering as System.DayOfWeek, so
    /// a cast between the two keeps the day. Reordering them would break that.
    /// </summary>
    public enum WeekDay { SUNDAY, MONDAY, TUESDAY, WEDNESDAY, THURSDAY, FRIDAY, SATURDAY }
    public class Schedule : Entity { public string[] dayExceptionGroupIds; }
    public class DeviceSpecificCommandType
    {
        public string commandName;
        /// <summary>
        /// commandPayload is an XmlElement, so the command body can be any XML fragment.
        /// </summary>
        public XmlElement commandPayload;
    }
    /// <summary>
    /// LogEntry uses ManagementWS's origin, family, code and data types, so a log value read from
    /// either service has the same types.
    /// </summary>
    public class LogEntry
    {
        public ManagementWS.LogOrigin origin;
        public ManagementWS.LogFamily family;
        public ManagementWS.LogCode code;
        public DateTime timeStamp;
        public ManagementWS.LogData[] logData;
    }
    public class Cardholder { }
    public class DsrEntityEventType { }
    public class EntityType { }
    public class orphanedEntities { }
    public class bulkImportType { }
}

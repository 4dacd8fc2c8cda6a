// DSR AccessControlWS message contracts: one wrapped request and response per operation, as the client wrappers beside them
// fill and read them (recreated from those wrappers; the WSDL is the DSR's own).
using System.ServiceModel;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DSRBridge.AccessControlWS
{
    /// <summary>
    /// This first pair sets the shape that every pair in this file follows. IsWrapped puts the body
    /// parts inside one element named by WrapperName in WrapperNamespace. MessageBodyMember gives
    /// each part that namespace and a position through Order. With no Name set, each part's element
    /// takes the member's name, so renaming a field changes what goes on the wire. This request
    /// sends a whole DayExceptionGroup object at Order 0 and the DsrUUID requestId after it.
    /// </summary>
    [MessageContract(WrapperName = "modifyDayExceptionGroup", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyDayExceptionGroup
    {
        /// <summary>
        /// XmlElement Form Unqualified is read by the XmlSerializer, which then writes the part as
        /// a local element without a namespace. A member without it would be written in the
        /// namespace MessageBodyMember gives.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public DayExceptionGroup dayExceptionGroup;
        /// <summary>
        /// requestId comes after the payload here, as in every add, modify, remove and set request
        /// and in clearAll, deleteAllOrphanEntities, reloadAccessPointProvisioningData and
        /// addOrUpdateCardholder. The find and get requests, lock, unlock, reset, pulseOpen,
        /// setDateTime, deviceSpecificCommand and uploadBulkProvisioningDataFile carry no
        /// requestId.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    /// <summary>
    /// An empty class still gives the wrapper element, so a reply made of
    /// modifyDayExceptionGroupResponse alone maps onto it. Every operation whose reply carries no
    /// value uses this shape.
    /// </summary>
    [MessageContract(WrapperName = "modifyDayExceptionGroupResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyDayExceptionGroupResponse { }
    /// <summary>
    /// The only part is an id array. XmlElement on an array writes one scheduleIds element per
    /// entry with no enclosing element, so a null or empty array sends the bare wrapper.
    /// </summary>
    [MessageContract(WrapperName = "findSchedules", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findSchedules
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] scheduleIds;
    }
    [MessageContract(WrapperName = "findSchedulesResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findSchedulesResponse
    {
        /// <summary>
        /// Schedules return flattened the same way. Unlike the get…Ids replies further down, this
        /// array has no empty fallback, so callers read whatever the serializer assigned.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public Schedule[] schedules;
    }
    /// <summary>
    /// A removal sends the id and the requestId, never the Schedule object itself.
    /// </summary>
    [MessageContract(WrapperName = "removeSchedule", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeSchedule
    {
        /// <summary>
        /// The part is named schedule although it holds an id string. Since the element takes the
        /// member's name, renaming it would change the element that is sent.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string schedule;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeScheduleResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeScheduleResponse { }
    /// <summary>
    /// Three parts in Order 0 to 2: the schedule id, the day period id, then requestId.
    /// addDayPeriodToSchedule sends the same three under a different wrapper.
    /// </summary>
    [MessageContract(WrapperName = "removeDayPeriodFromSchedule", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeDayPeriodFromSchedule
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string scheduleId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string dayPeriodId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeDayPeriodFromScheduleResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeDayPeriodFromScheduleResponse { }
    /// <summary>
    /// Like the other single-entity removals, this sends only the id string (accessPointModeId)
    /// followed by requestId.
    /// </summary>
    [MessageContract(WrapperName = "removeAccessPointMode", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeAccessPointMode
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointModeId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeAccessPointModeResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeAccessPointModeResponse { }
    /// <summary>
    /// Two parts and no requestId. The empty pulseOpenResponse means the caller gets no value back.
    /// </summary>
    [MessageContract(WrapperName = "pulseOpen", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class pulseOpen
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
        /// <summary>
        /// A 64-bit long sent at Order 1. The member name becomes the element name, so it goes out
        /// with exactly this spelling.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public long miliseconds;
    }
    [MessageContract(WrapperName = "pulseOpenResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class pulseOpenResponse { }
    /// <summary>
    /// The body matches addDayPeriod's (a full DayPeriod and then requestId), so only the wrapper
    /// name tells the service which operation is meant.
    /// </summary>
    [MessageContract(WrapperName = "modifyDayPeriod", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyDayPeriod
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public DayPeriod dayPeriod;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    /// <summary>
    /// Unlike addDayPeriodResponse, which returns a string, this reply has no part to read.
    /// </summary>
    [MessageContract(WrapperName = "modifyDayPeriodResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyDayPeriodResponse { }
    /// <summary>
    /// Sends an access point id and a date, with no requestId.
    /// </summary>
    [MessageContract(WrapperName = "setDateTime", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class setDateTime
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
        /// <summary>
        /// The XmlSerializer writes a DateTime as xs:dateTime text. A Utc value is marked with Z
        /// and a Local one with its offset, while an Unspecified value has no zone marker, so the
        /// Kind of the value set here shapes what is sent.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public System.DateTime date;
    }
    [MessageContract(WrapperName = "setDateTimeResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class setDateTimeResponse { }
    /// <summary>
    /// The only part is an id array, flattened as in findSchedules.
    /// </summary>
    [MessageContract(WrapperName = "findAuthorizations", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findAuthorizations
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] authorizationIds;
    }
    [MessageContract(WrapperName = "findAuthorizationsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findAuthorizationsResponse
    {
        /// <summary>
        /// The Authorization objects return as repeated elements, with no empty-array fallback.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public Authorization[] authorizations;
    }
    /// <summary>
    /// Three parts: the access point ids, the authorization id, then requestId.
    /// </summary>
    [MessageContract(WrapperName = "removeAccessPointsFromAuthorization", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeAccessPointsFromAuthorization
    {
        /// <summary>
        /// An array despite the singular name. Each entry becomes its own accessPointId element,
        /// and all of them come before the single authorizationId.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] accessPointId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string authorizationId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeAccessPointsFromAuthorizationResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeAccessPointsFromAuthorizationResponse { }
    /// <summary>
    /// A removal by id with requestId, like removeSchedule.
    /// </summary>
    [MessageContract(WrapperName = "removeAuthorization", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeAuthorization
    {
        /// <summary>
        /// Here authorization holds an id string, while in addAuthorization the same element name
        /// carries the Authorization object. The two sit under different wrappers.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string authorization;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeAuthorizationResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeAuthorizationResponse { }
    /// <summary>
    /// Sends the full Authorization object and then requestId. The reply gives one string back.
    /// </summary>
    [MessageContract(WrapperName = "addAuthorization", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addAuthorization
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public Authorization authorization;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addAuthorizationResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addAuthorizationResponse
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string @return;
    }
    /// <summary>
    /// Links an existing day exception to a group by two id strings plus requestId. The reply is
    /// empty.
    /// </summary>
    [MessageContract(WrapperName = "addDayExceptionToDayExceptionGroup", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addDayExceptionToDayExceptionGroup
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string dayExceptionGroupId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string dayExceptionId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addDayExceptionToDayExceptionGroupResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addDayExceptionToDayExceptionGroupResponse { }
    /// <summary>
    /// Three parts with no requestId: the access point id and then the start and end bounds, in
    /// that order.
    /// </summary>
    [MessageContract(WrapperName = "getLogsByDate", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getLogsByDate
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
        /// <summary>
        /// Both bounds are value types, so both are always written. A bound that is not set goes
        /// out as DateTime.MinValue.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public System.DateTime logEntryStartDate;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public System.DateTime logEntryEndDate;
    }
    [MessageContract(WrapperName = "getLogsByDateResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getLogsByDateResponse
    {
        /// <summary>
        /// The entries return as repeated logEntry elements. Unlike getNewLogsResponse, there is no
        /// fallback, so no entries can leave this field unset.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public LogEntry[] logEntry;
    }
    /// <summary>
    /// Only an access point id is sent.
    /// </summary>
    [MessageContract(WrapperName = "getNewLogs", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getNewLogs
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
    }
    [MessageContract(WrapperName = "getNewLogsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getNewLogsResponse
    {
        /// <summary>
        /// The getter turns a missing list into a fresh empty array on each read, so a reply with
        /// no logEntry elements gives Length 0 rather than null. The backing field stays null until
        /// the serializer or a caller sets it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public LogEntry[] logEntry { get => _logEntry ?? new LogEntry[0]; set => _logEntry = value; }
        /// <summary>
        /// Not part of the message: only the attributed property belongs to the contract, and the
        /// XmlSerializer skips private fields.
        /// </summary>
        LogEntry[] _logEntry;
    }
    /// <summary>
    /// Sends the whole AccessPointMode object and then requestId, the same body as
    /// addAccessPointMode. Only the wrapper name differs.
    /// </summary>
    [MessageContract(WrapperName = "modifyAccessPointMode", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyAccessPointMode
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public AccessPointMode accessPointMode;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "modifyAccessPointModeResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyAccessPointModeResponse { }
    /// <summary>
    /// Sends the group ids as repeated dayExceptionGroupIds elements.
    /// </summary>
    [MessageContract(WrapperName = "findDayExceptionGroups", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findDayExceptionGroups
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] dayExceptionGroupIds;
    }
    [MessageContract(WrapperName = "findDayExceptionGroupsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findDayExceptionGroupsResponse
    {
        /// <summary>
        /// Groups return flattened, with no empty-array fallback.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public DayExceptionGroup[] dayExceptionGroups;
    }
    /// <summary>
    /// Removal by dayExceptionId plus requestId.
    /// </summary>
    [MessageContract(WrapperName = "removeDayException", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeDayException
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string dayExceptionId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeDayExceptionResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeDayExceptionResponse { }
    /// <summary>
    /// Sends day period ids as repeated elements.
    /// </summary>
    [MessageContract(WrapperName = "findDayPeriods", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findDayPeriods
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] dayPeriodIds;
    }
    [MessageContract(WrapperName = "findDayPeriodsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findDayPeriodsResponse
    {
        /// <summary>
        /// The DayPeriod objects return flattened and may be left unset when none are returned.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public DayPeriod[] dayPeriods;
    }
    /// <summary>
    /// Sends access point mode ids as repeated elements.
    /// </summary>
    [MessageContract(WrapperName = "findAccessPointModes", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findAccessPointModes
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] accessPointModeIds;
    }
    [MessageContract(WrapperName = "findAccessPointModesResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findAccessPointModesResponse
    {
        /// <summary>
        /// Modes return flattened, with no empty-array fallback.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public AccessPointMode[] accessPointModes;
    }
    /// <summary>
    /// requestId is the only part, as in clearAll.
    /// </summary>
    [MessageContract(WrapperName = "deleteAllOrphanEntities", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class deleteAllOrphanEntities
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "deleteAllOrphanEntitiesResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class deleteAllOrphanEntitiesResponse
    {
        /// <summary>
        /// The reply is an array under the escaped name, so each orphanedEntities item is written
        /// as its own return element.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public orphanedEntities[] @return;
    }
    /// <summary>
    /// Three parts: the authorization id, the AuthorizationType value, then requestId.
    /// </summary>
    [MessageContract(WrapperName = "setAuthorizationTypeForAuthorization", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class setAuthorizationTypeForAuthorization
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string authorizationId;
        /// <summary>
        /// An enum part. It is a value type, so it is always written, and its first member is sent
        /// when the field is not set.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public AuthorizationType authorizationType;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "setAuthorizationTypeForAuthorizationResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class setAuthorizationTypeForAuthorizationResponse { }
    /// <summary>
    /// Sends the schedule id before the authorization id, then requestId. The reply is empty.
    /// </summary>
    [MessageContract(WrapperName = "setNewScheduleInAuthorization", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class setNewScheduleInAuthorization
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string scheduleId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string authorizationId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "setNewScheduleInAuthorizationResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class setNewScheduleInAuthorizationResponse { }
    /// <summary>
    /// Same three parts in the same order as findEntityIdsForAccessPoint. This one asks for a
    /// count, the other for the id strings.
    /// </summary>
    [MessageContract(WrapperName = "getEntityIdCountForAccessPoint", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getEntityIdCountForAccessPoint
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public EntityType entityType;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
        /// <summary>
        /// A bool is always sent, and it goes out as false unless a caller sets it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public bool allowDuplicates;
    }
    [MessageContract(WrapperName = "getEntityIdCountForAccessPointResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getEntityIdCountForAccessPointResponse
    {
        /// <summary>
        /// A 64-bit count. A reply without the element leaves 0.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public long count;
    }
    /// <summary>
    /// Sends user ids as repeated elements.
    /// </summary>
    [MessageContract(WrapperName = "findUsers", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findUsers
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] userIds;
    }
    [MessageContract(WrapperName = "findUsersResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findUsersResponse
    {
        /// <summary>
        /// Users return flattened, with no empty-array fallback.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public User[] users;
    }
    /// <summary>
    /// The access point id and a DeviceSpecificCommandType value, with no requestId. The reply is
    /// empty.
    /// </summary>
    [MessageContract(WrapperName = "deviceSpecificCommand", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class deviceSpecificCommand
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DeviceSpecificCommandType deviceSpecificCommandType;
    }
    [MessageContract(WrapperName = "deviceSpecificCommandResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class deviceSpecificCommandResponse { }
    /// <summary>
    /// Sends one access point id plus requestId. The reply is empty.
    /// </summary>
    [MessageContract(WrapperName = "reloadAccessPointProvisioningData", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class reloadAccessPointProvisioningData
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "reloadAccessPointProvisioningDataResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class reloadAccessPointProvisioningDataResponse { }
    /// <summary>
    /// Three parts: the user ids, the authorization id, then requestId. The body matches
    /// addUsersToAuthorization's.
    /// </summary>
    [MessageContract(WrapperName = "removeUsersFromAuthorization", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeUsersFromAuthorization
    {
        /// <summary>
        /// Each user id becomes its own userId element ahead of authorizationId.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] userId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string authorizationId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeUsersFromAuthorizationResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeUsersFromAuthorizationResponse { }
    /// <summary>
    /// Removal by dayPeriodId plus requestId.
    /// </summary>
    [MessageContract(WrapperName = "removeDayPeriod", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeDayPeriod
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string dayPeriodId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeDayPeriodResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeDayPeriodResponse { }
    /// <summary>
    /// One access point id and an empty reply. lock and reset have the same body under their own
    /// wrappers.
    /// </summary>
    [MessageContract(WrapperName = "unlock", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class unlock
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
    }
    [MessageContract(WrapperName = "unlockResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class unlockResponse { }
    /// <summary>
    /// Three parts: the schedule id, the group id, then requestId. addDayExceptionGroupToSchedule
    /// shares this body.
    /// </summary>
    [MessageContract(WrapperName = "removeDayExceptionGroupFromSchedule", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeDayExceptionGroupFromSchedule
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string scheduleId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string dayExceptionGroupId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeDayExceptionGroupFromScheduleResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeDayExceptionGroupFromScheduleResponse { }
    /// <summary>
    /// Only an access point id is sent.
    /// </summary>
    [MessageContract(WrapperName = "getDateTime", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getDateTime
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
    }
    [MessageContract(WrapperName = "getDateTimeResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getDateTimeResponse
    {
        /// <summary>
        /// A DateTime under the escaped return name. A reply without it leaves DateTime.MinValue.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public System.DateTime @return;
    }
    /// <summary>
    /// The entity type, the access point id and the duplicates flag in Order 0 to 2.
    /// </summary>
    [MessageContract(WrapperName = "findEntityIdsForAccessPoint", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findEntityIdsForAccessPoint
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public EntityType entityType;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public bool allowDuplicates;
    }
    [MessageContract(WrapperName = "findEntityIdsForAccessPointResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findEntityIdsForAccessPointResponse
    {
        /// <summary>
        /// The ids return as repeated entity elements, with no empty-array fallback, unlike the
        /// get…Ids replies that use the same element name.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] entity;
    }
    /// <summary>
    /// No parts: the wrapper alone is the request, as in every get…Ids operation here.
    /// </summary>
    [MessageContract(WrapperName = "getAuthorizationIds", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getAuthorizationIds { }
    [MessageContract(WrapperName = "getAuthorizationIdsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getAuthorizationIdsResponse
    {
        /// <summary>
        /// Same fallback as getNewLogsResponse: a missing list reads as a new empty array, never as
        /// null.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] entity { get => _entity ?? new string[0]; set => _entity = value; }
        /// <summary>
        /// The backing store behind entity. It is private and has no contract attributes, so it
        /// never appears in the message.
        /// </summary>
        string[] _entity;
    }
    /// <summary>
    /// Three parts in the same order as removeDayPeriodFromSchedule: schedule id, day period id,
    /// requestId.
    /// </summary>
    [MessageContract(WrapperName = "addDayPeriodToSchedule", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addDayPeriodToSchedule
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string scheduleId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string dayPeriodId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addDayPeriodToScheduleResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addDayPeriodToScheduleResponse { }
    /// <summary>
    /// Sends the user ids, then the authorization id, then requestId. The reply is empty.
    /// </summary>
    [MessageContract(WrapperName = "addUsersToAuthorization", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addUsersToAuthorization
    {
        /// <summary>
        /// Each entry becomes its own userId element. A null array sends none of them.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] userId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string authorizationId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addUsersToAuthorizationResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addUsersToAuthorizationResponse { }
    /// <summary>
    /// Sends the full AccessPointMode and then requestId. The reply has one string under return.
    /// </summary>
    [MessageContract(WrapperName = "addAccessPointMode", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addAccessPointMode
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public AccessPointMode accessPointMode;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addAccessPointModeResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addAccessPointModeResponse
    {
        /// <summary>
        /// One string back, carried in the element named return.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string @return;
    }
    /// <summary>
    /// Sends a full DayPeriod and then requestId.
    /// </summary>
    [MessageContract(WrapperName = "addDayPeriod", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addDayPeriod
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public DayPeriod dayPeriod;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addDayPeriodResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addDayPeriodResponse
    {
        /// <summary>
        /// One string back, like the other creating add operations.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string @return;
    }
    /// <summary>
    /// A request with no parts.
    /// </summary>
    [MessageContract(WrapperName = "getDayExceptionIds", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getDayExceptionIds { }
    [MessageContract(WrapperName = "getDayExceptionIdsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getDayExceptionIdsResponse
    {
        /// <summary>
        /// A missing id list reads as an empty array.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] entity { get => _entity ?? new string[0]; set => _entity = value; }
        string[] _entity;
    }
    /// <summary>
    /// Sends a full DayExceptionGroup and then requestId, the same body as modifyDayExceptionGroup
    /// above.
    /// </summary>
    [MessageContract(WrapperName = "addDayExceptionGroup", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addDayExceptionGroup
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public DayExceptionGroup dayExceptionGroup;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addDayExceptionGroupResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addDayExceptionGroupResponse
    {
        /// <summary>
        /// One string back under return.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string @return;
    }
    /// <summary>
    /// A request with no parts.
    /// </summary>
    [MessageContract(WrapperName = "getUserIds", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getUserIds { }
    [MessageContract(WrapperName = "getUserIdsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getUserIdsResponse
    {
        /// <summary>
        /// A missing id list reads as an empty array.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] entity { get => _entity ?? new string[0]; set => _entity = value; }
        string[] _entity;
    }
    /// <summary>
    /// Sends a full DayException and then requestId, matching addDayException's body.
    /// </summary>
    [MessageContract(WrapperName = "modifyDayException", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyDayException
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public DayException dayException;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "modifyDayExceptionResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyDayExceptionResponse { }
    /// <summary>
    /// One access point id with no requestId. The reply is empty.
    /// </summary>
    [MessageContract(WrapperName = "reset", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class reset
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
    }
    [MessageContract(WrapperName = "resetResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class resetResponse { }
    /// <summary>
    /// A request with no parts.
    /// </summary>
    [MessageContract(WrapperName = "getScheduleIds", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getScheduleIds { }
    [MessageContract(WrapperName = "getScheduleIdsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getScheduleIdsResponse
    {
        /// <summary>
        /// A missing id list reads as an empty array.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] entity { get => _entity ?? new string[0]; set => _entity = value; }
        string[] _entity;
    }
    /// <summary>
    /// Sends the access point id and then requestId.
    /// </summary>
    [MessageContract(WrapperName = "removeAllAuthorizationsFromAccessPoint", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeAllAuthorizationsFromAccessPoint
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeAllAuthorizationsFromAccessPointResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeAllAuthorizationsFromAccessPointResponse
    {
        /// <summary>
        /// The strings return as repeated return elements. There is no fallback here, so an empty
        /// reply can leave this unset.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] @return;
    }
    /// <summary>
    /// Group id, day exception id, then requestId: the same body as
    /// addDayExceptionToDayExceptionGroup under another wrapper.
    /// </summary>
    [MessageContract(WrapperName = "removeDayExceptionFromDayExceptionGroup", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeDayExceptionFromDayExceptionGroup
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string dayExceptionGroupId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string dayExceptionId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeDayExceptionFromDayExceptionGroupResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeDayExceptionFromDayExceptionGroupResponse { }
    /// <summary>
    /// A request with no parts.
    /// </summary>
    [MessageContract(WrapperName = "getAccessPointModeIds", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getAccessPointModeIds { }
    [MessageContract(WrapperName = "getAccessPointModeIdsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getAccessPointModeIdsResponse
    {
        /// <summary>
        /// A missing id list reads as an empty array.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] entity { get => _entity ?? new string[0]; set => _entity = value; }
        string[] _entity;
    }
    /// <summary>
    /// The same body as removeAccessPointsFromAuthorization: access point ids, authorization id,
    /// requestId.
    /// </summary>
    [MessageContract(WrapperName = "addAccessPointsToAuthorization", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addAccessPointsToAuthorization
    {
        /// <summary>
        /// Each access point id becomes its own element ahead of authorizationId.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] accessPointId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string authorizationId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addAccessPointsToAuthorizationResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addAccessPointsToAuthorizationResponse { }
    /// <summary>
    /// Sends a full Schedule and then requestId, the same body as addSchedule.
    /// </summary>
    [MessageContract(WrapperName = "modifySchedule", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifySchedule
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public Schedule schedule;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "modifyScheduleResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyScheduleResponse { }
    /// <summary>
    /// The same body as removeUser: only the wrapper name tells the two apart.
    /// </summary>
    [MessageContract(WrapperName = "removeUserCascading", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeUserCascading
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string userId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeUserCascadingResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeUserCascadingResponse { }
    /// <summary>
    /// Sends a full User and then requestId. The reply has one string.
    /// </summary>
    [MessageContract(WrapperName = "addUser", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addUser
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public User user;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addUserResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addUserResponse
    {
        /// <summary>
        /// One string back under return.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string @return;
    }
    /// <summary>
    /// Three parts: schedule id, group id, requestId. The reply is empty.
    /// </summary>
    [MessageContract(WrapperName = "addDayExceptionGroupToSchedule", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addDayExceptionGroupToSchedule
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string scheduleId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string dayExceptionGroupId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addDayExceptionGroupToScheduleResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addDayExceptionGroupToScheduleResponse { }
    /// <summary>
    /// requestId is the only part. The reply is empty.
    /// </summary>
    [MessageContract(WrapperName = "clearAll", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class clearAll
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "clearAllResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class clearAllResponse { }
    /// <summary>
    /// Sends a full Schedule and then requestId.
    /// </summary>
    [MessageContract(WrapperName = "addSchedule", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addSchedule
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public Schedule schedule;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addScheduleResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addScheduleResponse
    {
        /// <summary>
        /// One string back under return.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string @return;
    }
    /// <summary>
    /// A request with no parts.
    /// </summary>
    [MessageContract(WrapperName = "getDayExceptionGroupIds", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getDayExceptionGroupIds { }
    [MessageContract(WrapperName = "getDayExceptionGroupIdsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getDayExceptionGroupIdsResponse
    {
        /// <summary>
        /// A missing id list reads as an empty array.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] entity { get => _entity ?? new string[0]; set => _entity = value; }
        string[] _entity;
    }
    /// <summary>
    /// Removal by dayExceptionGroupId plus requestId.
    /// </summary>
    [MessageContract(WrapperName = "removeDayExceptionGroup", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeDayExceptionGroup
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string dayExceptionGroupId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeDayExceptionGroupResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeDayExceptionGroupResponse { }
    /// <summary>
    /// Sends a full User and then requestId, the same body as addUser, but the reply here is empty.
    /// </summary>
    [MessageContract(WrapperName = "modifyUser", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyUser
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public User user;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "modifyUserResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyUserResponse { }
    /// <summary>
    /// Sends a full DayException and then requestId.
    /// </summary>
    [MessageContract(WrapperName = "addDayException", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addDayException
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public DayException dayException;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addDayExceptionResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addDayExceptionResponse
    {
        /// <summary>
        /// One string back under return.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string @return;
    }
    /// <summary>
    /// Removal by userId plus requestId.
    /// </summary>
    [MessageContract(WrapperName = "removeUser", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeUser
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string userId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "removeUserResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeUserResponse { }
    /// <summary>
    /// Two parts with no requestId: the file bytes and a bulkImportType value.
    /// </summary>
    [MessageContract(WrapperName = "uploadBulkProvisioningDataFile", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class uploadBulkProvisioningDataFile
    {
        /// <summary>
        /// The XmlSerializer writes a byte array as base64 text. The element is named arg0 after
        /// the member, so that name is what goes on the wire.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public byte[] arg0;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public bulkImportType bulkImportType;
    }
    [MessageContract(WrapperName = "uploadBulkProvisioningDataFileResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class uploadBulkProvisioningDataFileResponse
    {
        /// <summary>
        /// A bool under return. A reply without it leaves false.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public bool @return;
    }
    /// <summary>
    /// Sends a full Authorization and then requestId, the same body as addAuthorization. The reply
    /// here is empty.
    /// </summary>
    [MessageContract(WrapperName = "modifyAuthorization", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyAuthorization
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public Authorization authorization;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "modifyAuthorizationResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class modifyAuthorizationResponse { }
    /// <summary>
    /// Sends day exception ids as repeated elements.
    /// </summary>
    [MessageContract(WrapperName = "findDayExceptions", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findDayExceptions
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] dayExceptionIds;
    }
    [MessageContract(WrapperName = "findDayExceptionsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findDayExceptionsResponse
    {
        /// <summary>
        /// The DayException objects return flattened, with no empty-array fallback.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public DayException[] dayExceptions;
    }
    [MessageContract(WrapperName = "lock", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class @lock
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
    }
    [MessageContract(WrapperName = "lockResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class lockResponse { }
    /// <summary>
    /// Three parts: the Cardholder object, a DsrEntityEventType value, then requestId.
    /// </summary>
    [MessageContract(WrapperName = "addOrUpdateCardholder", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addOrUpdateCardholder
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public Cardholder cardholder;
        /// <summary>
        /// An enum part, always written because it is a value type. It sits between the cardholder
        /// and requestId at Order 1.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrEntityEventType cardholderEvent;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 2), XmlElement(Form = XmlSchemaForm.Unqualified)] public DsrUUID requestId;
    }
    [MessageContract(WrapperName = "addOrUpdateCardholderResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addOrUpdateCardholderResponse { }
    /// <summary>
    /// A request with no parts.
    /// </summary>
    [MessageContract(WrapperName = "getDayPeriodIds", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getDayPeriodIds { }
    [MessageContract(WrapperName = "getDayPeriodIdsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getDayPeriodIdsResponse
    {
        /// <summary>
        /// A missing id list reads as an empty array, as in the other get…Ids replies.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] entity { get => _entity ?? new string[0]; set => _entity = value; }
        string[] _entity;
    }
}

// Stand-in for the DSR (door service router), the server that commands the Assa locks: the operations of its ManagementWS and
// AccessControlWS web services that the SMS DSR Bridge (006) calls, over an in-memory store of what it was sent. Entities are kept by
// kind and id (ids compared in lower case) with the ids they refer to: an add whose id exists or whose references are unknown, and a
// remove of an unknown or still referenced entity, fail with a DoorServiceRouterException fault. The schedule ffffffff-… (always) is
// built in. Locks (access points) come from the hardware: here from the console commands (Program.cs), which also make it call the
// registered DsrCallbackInterface. Every call it serves is written to standard output as one line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using System.Xml.Serialization;
using DSRBridge.ManagementWS;
using A = DSRBridge.AccessControlWS;

namespace DsrStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class DsrService : ManagementInterface, A.AccessControlInterface
    {
        const string AlwaysScheduleId = "ffffffff-ffff-ffff-ffff-ffffffffffff";

        // An access control entity as it was sent, and the keys ("Kind id") of the entities it refers to.
        class Stored { public object Entity; public string[] Refs; }

        // A lock: its access point, whether it is enabled, the last device-specific command it got and its logs not yet fetched.
        class Lock { public AccessPoint Point; public bool Enabled = true; public string Command = ""; public readonly List<A.LogEntry> Logs = new List<A.LogEntry>(); }

        readonly object _store = new object();
        readonly SortedDictionary<string, Stored> _entities = new SortedDictionary<string, Stored>();
        readonly List<Lock> _locks = new List<Lock>();
        readonly List<string> _callbacks = new List<string>();
        readonly DateTime _online = DateTime.Now;
        Task _callbackCalls = Task.FromResult(0);

        // ManagementWS

        registerCallbackResponse ManagementInterface.registerCallback(registerCallback r)
        {
            lock (_store)
            {
                _callbacks.Remove(r.callbackURL);
                _callbacks.Add(r.callbackURL);
            }
            Say("registerCallback " + r.callbackURL);
            return new registerCallbackResponse();
        }

        unRegisterCallbackResponse ManagementInterface.unRegisterCallback(unRegisterCallback r)
        {
            lock (_store)
            {
                if (!_callbacks.Remove(r.callbackURL))
                    throw Fault("no callback " + r.callbackURL);
            }
            Say("unRegisterCallback " + r.callbackURL);
            return new unRegisterCallbackResponse();
        }

        getVersionInfoResponse ManagementInterface.getVersionInfo(getVersionInfo r)
        {
            return new getVersionInfoResponse { versionInfo = new versionInfo { serverVersion = "DSR stand-in " + GetType().Assembly.GetName().Version } };
        }

        getStatusResponse ManagementInterface.getStatus(getStatus r)
        {
            return new getStatusResponse { onlineSince = new OnlineSince { lastTimeDsrGotOnline = _online, lastTimeDsrGotOnlineSpecified = true } };
        }

        listAllAccessPointsResponse ManagementInterface.listAllAccessPoints(listAllAccessPoints r)
        {
            lock (_store)
                return new listAllAccessPointsResponse { accessPoints = _locks.Select(l => l.Point).ToArray() };
        }

        confirmAccessPointResponse ManagementInterface.confirmAccessPoint(confirmAccessPoint r)
        {
            lock (_store)
                Find(r.accessPointId).Point.confirmed = r.confirmed;
            Say("confirmAccessPoint " + r.accessPointId + " " + r.confirmed);
            return new confirmAccessPointResponse();
        }

        removeAccessPointResponse ManagementInterface.removeAccessPoint(removeAccessPoint r)
        {
            lock (_store)
                _locks.Remove(Find(r.accessPointId));
            Say("removeAccessPoint " + r.accessPointId);
            return new removeAccessPointResponse();
        }

        disableAccessPointResponse ManagementInterface.disableAccessPoint(disableAccessPoint r)
        {
            lock (_store)
                Find(r.accessPointId).Enabled = false;
            Say("disableAccessPoint " + r.accessPointId);
            return new disableAccessPointResponse();
        }

        enableAccessPointResponse ManagementInterface.enableAccessPoint(enableAccessPoint r)
        {
            lock (_store)
                Find(r.accessPointId).Enabled = true;
            Say("enableAccessPoint " + r.accessPointId);
            return new enableAccessPointResponse();
        }

        // AccessControlWS: ids, adds, removes

        A.getAccessPointModeIdsResponse A.AccessControlInterface.getAccessPointModeIds(A.getAccessPointModeIds r) => new A.getAccessPointModeIdsResponse { entity = Ids("AccessPointMode") };
        A.getAuthorizationIdsResponse A.AccessControlInterface.getAuthorizationIds(A.getAuthorizationIds r) => new A.getAuthorizationIdsResponse { entity = Ids("Authorization") };
        A.getUserIdsResponse A.AccessControlInterface.getUserIds(A.getUserIds r) => new A.getUserIdsResponse { entity = Ids("User") };
        A.getScheduleIdsResponse A.AccessControlInterface.getScheduleIds(A.getScheduleIds r) => new A.getScheduleIdsResponse { entity = new[] { AlwaysScheduleId }.Concat(Ids("Schedule")).ToArray() };
        A.getDayPeriodIdsResponse A.AccessControlInterface.getDayPeriodIds(A.getDayPeriodIds r) => new A.getDayPeriodIdsResponse { entity = Ids("DayPeriod") };
        A.getDayExceptionGroupIdsResponse A.AccessControlInterface.getDayExceptionGroupIds(A.getDayExceptionGroupIds r) => new A.getDayExceptionGroupIdsResponse { entity = Ids("DayExceptionGroup") };
        A.getDayExceptionIdsResponse A.AccessControlInterface.getDayExceptionIds(A.getDayExceptionIds r) => new A.getDayExceptionIdsResponse { entity = Ids("DayException") };

        A.addAccessPointModeResponse A.AccessControlInterface.addAccessPointMode(A.addAccessPointMode r) => new A.addAccessPointModeResponse
        {
            @return = Add("AccessPointMode", r.accessPointMode.id, r.accessPointMode, Refs("Schedule", r.accessPointMode.scheduleId).Concat(Refs("AccessPoint", r.accessPointMode.accessPointIds)))
        };
        A.addAuthorizationResponse A.AccessControlInterface.addAuthorization(A.addAuthorization r) => new A.addAuthorizationResponse
        {
            @return = Add("Authorization", r.authorization.id, r.authorization, Refs("Schedule", r.authorization.scheduleId)
                .Concat(Refs("User", r.authorization.userId)).Concat(Refs("AccessPoint", r.authorization.accessPointId)))
        };
        A.addUserResponse A.AccessControlInterface.addUser(A.addUser r) => new A.addUserResponse { @return = Add("User", r.user.id, r.user, new string[0]) };
        A.addScheduleResponse A.AccessControlInterface.addSchedule(A.addSchedule r) => new A.addScheduleResponse { @return = Add("Schedule", r.schedule.id, r.schedule, Refs("DayExceptionGroup", r.schedule.dayExceptionGroupIds)) };
        A.addDayPeriodResponse A.AccessControlInterface.addDayPeriod(A.addDayPeriod r) => new A.addDayPeriodResponse { @return = Add("DayPeriod", r.dayPeriod.id, r.dayPeriod, new string[0]) };
        A.addDayExceptionGroupResponse A.AccessControlInterface.addDayExceptionGroup(A.addDayExceptionGroup r) => new A.addDayExceptionGroupResponse { @return = Add("DayExceptionGroup", r.dayExceptionGroup.id, r.dayExceptionGroup, new string[0]) };
        A.addDayExceptionResponse A.AccessControlInterface.addDayException(A.addDayException r) => new A.addDayExceptionResponse { @return = Add("DayException", r.dayException.id, r.dayException, new string[0]) };

        A.addDayPeriodToScheduleResponse A.AccessControlInterface.addDayPeriodToSchedule(A.addDayPeriodToSchedule r)
        {
            Add("ScheduleDayPeriod", r.scheduleId + " " + r.dayPeriodId, null, Refs("Schedule", r.scheduleId).Concat(Refs("DayPeriod", r.dayPeriodId)));
            return new A.addDayPeriodToScheduleResponse();
        }

        A.addDayExceptionToDayExceptionGroupResponse A.AccessControlInterface.addDayExceptionToDayExceptionGroup(A.addDayExceptionToDayExceptionGroup r)
        {
            Add("DayExceptionGroupDayException", r.dayExceptionGroupId + " " + r.dayExceptionId, null,
                Refs("DayExceptionGroup", r.dayExceptionGroupId).Concat(Refs("DayException", r.dayExceptionId)));
            return new A.addDayExceptionToDayExceptionGroupResponse();
        }

        A.removeAccessPointModeResponse A.AccessControlInterface.removeAccessPointMode(A.removeAccessPointMode r) { Remove("AccessPointMode", r.accessPointModeId); return new A.removeAccessPointModeResponse(); }
        A.removeAuthorizationResponse A.AccessControlInterface.removeAuthorization(A.removeAuthorization r) { Remove("Authorization", r.authorization); return new A.removeAuthorizationResponse(); }
        A.removeUserResponse A.AccessControlInterface.removeUser(A.removeUser r) { Remove("User", r.userId); return new A.removeUserResponse(); }
        A.removeScheduleResponse A.AccessControlInterface.removeSchedule(A.removeSchedule r) { Remove("Schedule", r.schedule); return new A.removeScheduleResponse(); }
        A.removeDayPeriodResponse A.AccessControlInterface.removeDayPeriod(A.removeDayPeriod r) { Remove("DayPeriod", r.dayPeriodId); return new A.removeDayPeriodResponse(); }
        A.removeDayExceptionGroupResponse A.AccessControlInterface.removeDayExceptionGroup(A.removeDayExceptionGroup r) { Remove("DayExceptionGroup", r.dayExceptionGroupId); return new A.removeDayExceptionGroupResponse(); }
        A.removeDayExceptionResponse A.AccessControlInterface.removeDayException(A.removeDayException r) { Remove("DayException", r.dayExceptionId); return new A.removeDayExceptionResponse(); }
        A.removeDayPeriodFromScheduleResponse A.AccessControlInterface.removeDayPeriodFromSchedule(A.removeDayPeriodFromSchedule r)
        {
            Remove("ScheduleDayPeriod", r.scheduleId + " " + r.dayPeriodId);
            return new A.removeDayPeriodFromScheduleResponse();
        }
        A.removeDayExceptionFromDayExceptionGroupResponse A.AccessControlInterface.removeDayExceptionFromDayExceptionGroup(A.removeDayExceptionFromDayExceptionGroup r)
        {
            Remove("DayExceptionGroupDayException", r.dayExceptionGroupId + " " + r.dayExceptionId);
            return new A.removeDayExceptionFromDayExceptionGroupResponse();
        }

        // AccessControlWS: the whole store, the locks

        A.clearAllResponse A.AccessControlInterface.clearAll(A.clearAll r)
        {
            lock (_store)
                _entities.Clear();
            Say("clearAll");
            return new A.clearAllResponse();
        }

        A.deviceSpecificCommandResponse A.AccessControlInterface.deviceSpecificCommand(A.deviceSpecificCommand r)
        {
            string command = r.deviceSpecificCommandType.commandName + " " + r.deviceSpecificCommandType.commandPayload?.OuterXml;
            lock (_store)
                Find(r.accessPointId).Command = command;
            Say("deviceSpecificCommand " + r.accessPointId + " " + command);
            return new A.deviceSpecificCommandResponse();
        }

        A.getNewLogsResponse A.AccessControlInterface.getNewLogs(A.getNewLogs r)
        {
            A.LogEntry[] logs;
            lock (_store)
            {
                Lock l = Find(r.accessPointId);
                logs = l.Logs.ToArray();
                l.Logs.Clear();
            }
            Say("getNewLogs " + r.accessPointId + " " + logs.Length);
            return new A.getNewLogsResponse { logEntry = logs };
        }

        // The console commands (see Program.cs).
        public void Command(string line)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            try
            {
                lock (_store)
                {
                    Lock l = words.Length > 1 && words[0] != "lock" ? Find(words[1]) : null;
                    switch (words[0].ToLowerInvariant() + " " + words.Length)
                    {
                        case "lock 2":
                            l = new Lock { Point = new AccessPoint { id = Guid.NewGuid().ToString(), serialNumber = words[1], online = true, lastSeen = DateTime.Now,
                                timeOfLastCommunicationError = DateTime.Now, syncStatus = AccessPointSynchronizationStatus.PENDING, accessPointAttributes = new AccessPointAttributeValue[0] } };
                            _locks.Add(l);
                            Say("lock " + l.Point.serialNumber + " " + l.Point.id);
                            Callback("notifyUpdated", c => c.notifyUpdated(new notifyUpdated(l.Point)));
                            return;
                        case "dump 1":
                            foreach (Lock each in _locks)
                                Say("AccessPoint " + each.Point.id + (each.Enabled ? " enabled " : " disabled ") + each.Logs.Count + " logs " + Xml(each.Point) + " " + each.Command);
                            foreach (KeyValuePair<string, Stored> e in _entities)
                                Say(e.Key + " " + Xml(e.Value.Entity));
                            Say("callbacks " + string.Join(" ", _callbacks));
                            return;
                    }
                    if (words.Length > 2 && words[0] == "update")
                    {
                        l.Point.online = words[2] != "offline";
                        if (l.Point.online)
                            l.Point.lastSeen = DateTime.Now;
                        else
                            l.Point.timeOfLastCommunicationError = DateTime.Now;
                        foreach (string[] attribute in words.Skip(3).Select(w => w.Split(new[] { '=' }, 2)))
                        {
                            var name = (AccessPointAttribute)Enum.Parse(typeof(AccessPointAttribute), attribute[0], true);
                            l.Point.accessPointAttributes = l.Point.accessPointAttributes.Where(a => a.name != name)
                                .Concat(new[] { new AccessPointAttributeValue { name = name, Value = attribute[1] } }).ToArray();
                        }
                        l.Point.syncStatus = Entities(l.Point.id) ? AccessPointSynchronizationStatus.SYNCHRONIZED : AccessPointSynchronizationStatus.PENDING;
                        Say("update " + Xml(l.Point));
                        Callback("notifyUpdated", c => c.notifyUpdated(new notifyUpdated(l.Point)));
                        return;
                    }
                    if (words.Length > 2 && (words[0] == "event" || words[0] == "log"))
                    {
                        var code = (LogCode)Enum.Parse(typeof(LogCode), words[2], true);
                        var family = code == LogCode.LOG_RETRIEVED ? LogFamily.SYSTEM : LogFamily.ACCESS;
                        var origin = new LogOrigin { logOriginType = LogOriginType.ACCESS_POINT, originId = l.Point.id };
                        LogData[] data = words.Skip(3).Select(w => w.Split(new[] { '=' }, 2)).Select(d => new LogData { name = d[0], value = d.Length < 2 ? null
                            : long.TryParse(d[1], out long n) ? new LogDataValue { intValue = n, intValueSpecified = true } : new LogDataValue { stringValue = d[1] } }).ToArray();
                        if (words[0] == "log")
                        {
                            l.Logs.Add(new A.LogEntry { origin = origin, family = family, code = code, timeStamp = DateTime.Now, logData = data });
                            Say("log " + l.Point.id + " " + code + " kept");
                            return;
                        }
                        var entry = new LogEntry { origin = origin, family = family, code = code, timeStamp = DateTime.Now, logData = data };
                        Say("event " + Xml(entry));
                        Callback("newEvent", c => c.newEvent(new newEvent(entry)));
                        return;
                    }
                    Say("usage: lock SERIAL | update LOCK online|offline [BATTERY_STATUS=v] [FIRMWARE_VERSION=v] | event LOCK CODE [name[=value]...] | log LOCK CODE [name[=value]...] | dump");
                }
            }
            catch (Exception e)
            {
                Say("error: " + e.Message);
            }
        }

        // Helpers

        string Add(string kind, string id, object entity, IEnumerable<string> refs)
        {
            string key = kind + " " + Id(id);
            lock (_store)
            {
                if (_entities.ContainsKey(key))
                    throw Fault(key + " exists");
                string[] refers = refs.ToArray();
                string unknown = refers.FirstOrDefault(k => !_entities.ContainsKey(k) && k != "Schedule " + AlwaysScheduleId
                    && !(k.StartsWith("AccessPoint ") && _locks.Any(l => Id(l.Point.id) == k.Substring(12))));
                if (unknown != null)
                    throw Fault(key + " refers to unknown " + unknown);
                _entities.Add(key, new Stored { Entity = entity, Refs = refers });
            }
            Say("add " + key + " " + Xml(entity));
            return id;
        }

        void Remove(string kind, string id)
        {
            string key = kind + " " + Id(id);
            lock (_store)
            {
                if (!_entities.ContainsKey(key))
                    throw Fault("no " + key);
                string user = _entities.Where(e => e.Value.Refs.Contains(key)).Select(e => e.Key).FirstOrDefault();
                if (user != null)
                    throw Fault(key + " is used by " + user);
                _entities.Remove(key);
            }
            Say("remove " + key);
        }

        string[] Ids(string kind)
        {
            lock (_store)
                return _entities.Keys.Where(k => k.StartsWith(kind + " ")).Select(k => k.Substring(kind.Length + 1)).ToArray();
        }

        // Whether any entity refers to the access point.
        bool Entities(string accessPointId) => _entities.Values.Any(e => e.Refs.Contains("AccessPoint " + Id(accessPointId)));

        static IEnumerable<string> Refs(string kind, params string[] ids) => (ids ?? new string[0]).Where(i => !string.IsNullOrEmpty(i)).Select(i => kind + " " + Id(i));

        static string Id(string id) => (id ?? "").Trim().ToLowerInvariant();

        // A lock by its access point id or serial number.
        Lock Find(string idOrSerial)
        {
            return _locks.FirstOrDefault(l => Id(l.Point.id) == Id(idOrSerial) || l.Point.serialNumber == idOrSerial) ?? throw Fault("no access point " + idOrSerial);
        }

        static FaultException Fault(string text)
        {
            Say("fault: " + text);
            return new FaultException<A.DoorServiceRouterException>(new A.DoorServiceRouterException(), text);
        }

        static FaultException NotHere(string operation) => Fault(operation + " is not served by the DSR stand-in");

        // Calls every registered callback, one call after the other, after the caller has returned.
        void Callback(string operation, Action<DsrCallbackInterface> call)
        {
            foreach (string url in _callbacks)
            {
                _callbackCalls = _callbackCalls.ContinueWith(t =>
                {
                    var factory = new ChannelFactory<DsrCallbackInterface>(new CustomBinding(new HttpTransportBindingElement()), url);
                    try
                    {
                        call(factory.CreateChannel());
                        Say(operation + " sent to " + url);
                    }
                    catch (Exception e)
                    {
                        Say(operation + " to " + url + " failed: " + e.Message);
                    }
                    finally
                    {
                        factory.Abort();
                    }
                });
            }
        }

        static string Xml(object entity)
        {
            if (entity == null)
                return "";
            var text = new StringWriter();
            new XmlSerializer(entity.GetType()).Serialize(text, entity, new XmlSerializerNamespaces(new[] { new System.Xml.XmlQualifiedName("", "") }));
            return string.Join("", text.ToString().Split('\n').Skip(1).Select(s => s.Trim()));
        }

        static readonly object _console = new object();

        public static void Say(string line)
        {
            lock (_console)
                Console.WriteLine(line);
        }
    }
}

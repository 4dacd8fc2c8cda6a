using System;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace DSRBridge.AccessControlWS
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://xml.assaabloy.com/dsr/2.0", ConfigurationName = "AccessControlWS.AccessControlInterface")]
    public interface AccessControlInterface
    {

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionGroupRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionGroup/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        modifyDayExceptionGroupResponse modifyDayExceptionGroup(modifyDayExceptionGroup request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionGroupRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionGroupResponse")]
        System.Threading.Tasks.Task<modifyDayExceptionGroupResponse> modifyDayExceptionGroupAsync(modifyDayExceptionGroup request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findSchedulesRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findSchedulesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findSchedules/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "schedules")]
        findSchedulesResponse findSchedules(findSchedules request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findSchedulesRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findSchedulesResponse")]
        System.Threading.Tasks.Task<findSchedulesResponse> findSchedulesAsync(findSchedules request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeSchedule/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeScheduleResponse removeSchedule(removeSchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeScheduleResponse")]
        System.Threading.Tasks.Task<removeScheduleResponse> removeScheduleAsync(removeSchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodFromScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodFromScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodFromSchedule/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeDayPeriodFromScheduleResponse removeDayPeriodFromSchedule(removeDayPeriodFromSchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodFromScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodFromScheduleResponse")]
        System.Threading.Tasks.Task<removeDayPeriodFromScheduleResponse> removeDayPeriodFromScheduleAsync(removeDayPeriodFromSchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointModeRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointModeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointMode/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeAccessPointModeResponse removeAccessPointMode(removeAccessPointMode request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointModeRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointModeResponse")]
        System.Threading.Tasks.Task<removeAccessPointModeResponse> removeAccessPointModeAsync(removeAccessPointMode request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/pulseOpenRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/pulseOpenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/pulseOpen/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        pulseOpenResponse pulseOpen(pulseOpen request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/pulseOpenRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/pulseOpenResponse")]
        System.Threading.Tasks.Task<pulseOpenResponse> pulseOpenAsync(pulseOpen request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayPeriodRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayPeriodResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayPeriod/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        modifyDayPeriodResponse modifyDayPeriod(modifyDayPeriod request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayPeriodRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayPeriodResponse")]
        System.Threading.Tasks.Task<modifyDayPeriodResponse> modifyDayPeriodAsync(modifyDayPeriod request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setDateTimeRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setDateTimeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setDateTime/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        setDateTimeResponse setDateTime(setDateTime request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setDateTimeRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setDateTimeResponse")]
        System.Threading.Tasks.Task<setDateTimeResponse> setDateTimeAsync(setDateTime request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAuthorizationsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAuthorizationsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAuthorizations/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "authorizations")]
        findAuthorizationsResponse findAuthorizations(findAuthorizations request);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAuthorizationsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAuthorizationsResponse")]
        System.Threading.Tasks.Task<findAuthorizationsResponse> findAuthorizationsAsync(findAuthorizations request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointsFromAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointsFromAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointsFromAuthorization/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeAccessPointsFromAuthorizationResponse removeAccessPointsFromAuthorization(removeAccessPointsFromAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointsFromAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAccessPointsFromAuthorizationResponse")]
        System.Threading.Tasks.Task<removeAccessPointsFromAuthorizationResponse> removeAccessPointsFromAuthorizationAsync(removeAccessPointsFromAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAuthorization/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeAuthorizationResponse removeAuthorization(removeAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAuthorizationResponse")]
        System.Threading.Tasks.Task<removeAuthorizationResponse> removeAuthorizationAsync(removeAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAuthorization/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        addAuthorizationResponse addAuthorization(addAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAuthorizationResponse")]
        System.Threading.Tasks.Task<addAuthorizationResponse> addAuthorizationAsync(addAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionToDayExceptionGroupRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionToDayExceptionGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionToDayExceptionGroup/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        addDayExceptionToDayExceptionGroupResponse addDayExceptionToDayExceptionGroup(addDayExceptionToDayExceptionGroup request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionToDayExceptionGroupRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionToDayExceptionGroupResponse")]
        System.Threading.Tasks.Task<addDayExceptionToDayExceptionGroupResponse> addDayExceptionToDayExceptionGroupAsync(addDayExceptionToDayExceptionGroup request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getLogsByDateRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getLogsByDateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getLogsByDate/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "logEntry")]
        getLogsByDateResponse getLogsByDate(getLogsByDate request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getLogsByDateRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getLogsByDateResponse")]
        System.Threading.Tasks.Task<getLogsByDateResponse> getLogsByDateAsync(getLogsByDate request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getNewLogsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getNewLogsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getNewLogs/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "logEntry")]
        getNewLogsResponse getNewLogs(getNewLogs request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getNewLogsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getNewLogsResponse")]
        System.Threading.Tasks.Task<getNewLogsResponse> getNewLogsAsync(getNewLogs request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAccessPointModeRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAccessPointModeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAccessPointMode/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        modifyAccessPointModeResponse modifyAccessPointMode(modifyAccessPointMode request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAccessPointModeRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAccessPointModeResponse")]
        System.Threading.Tasks.Task<modifyAccessPointModeResponse> modifyAccessPointModeAsync(modifyAccessPointMode request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionGroupsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionGroupsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionGroups/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "dayExceptionGroups")]
        findDayExceptionGroupsResponse findDayExceptionGroups(findDayExceptionGroups request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionGroupsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionGroupsResponse")]
        System.Threading.Tasks.Task<findDayExceptionGroupsResponse> findDayExceptionGroupsAsync(findDayExceptionGroups request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayException/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeDayExceptionResponse removeDayException(removeDayException request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionResponse")]
        System.Threading.Tasks.Task<removeDayExceptionResponse> removeDayExceptionAsync(removeDayException request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayPeriodsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayPeriodsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayPeriods/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "dayPeriods")]
        findDayPeriodsResponse findDayPeriods(findDayPeriods request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayPeriodsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayPeriodsResponse")]
        System.Threading.Tasks.Task<findDayPeriodsResponse> findDayPeriodsAsync(findDayPeriods request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAccessPointModesRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAccessPointModesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAccessPointModes/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "accessPointModes")]
        findAccessPointModesResponse findAccessPointModes(findAccessPointModes request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAccessPointModesRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findAccessPointModesResponse")]
        System.Threading.Tasks.Task<findAccessPointModesResponse> findAccessPointModesAsync(findAccessPointModes request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deleteAllOrphanEntitiesRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deleteAllOrphanEntitiesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deleteAllOrphanEntities/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        deleteAllOrphanEntitiesResponse deleteAllOrphanEntities(deleteAllOrphanEntities request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deleteAllOrphanEntitiesRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deleteAllOrphanEntitiesResponse")]
        System.Threading.Tasks.Task<deleteAllOrphanEntitiesResponse> deleteAllOrphanEntitiesAsync(deleteAllOrphanEntities request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setAuthorizationTypeForAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setAuthorizationTypeForAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setAuthorizationTypeForAuthorization/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        setAuthorizationTypeForAuthorizationResponse setAuthorizationTypeForAuthorization(setAuthorizationTypeForAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setAuthorizationTypeForAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setAuthorizationTypeForAuthorizationResponse")]
        System.Threading.Tasks.Task<setAuthorizationTypeForAuthorizationResponse> setAuthorizationTypeForAuthorizationAsync(setAuthorizationTypeForAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setNewScheduleInAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setNewScheduleInAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setNewScheduleInAuthorization/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        setNewScheduleInAuthorizationResponse setNewScheduleInAuthorization(setNewScheduleInAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setNewScheduleInAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/setNewScheduleInAuthorizationResponse")]
        System.Threading.Tasks.Task<setNewScheduleInAuthorizationResponse> setNewScheduleInAuthorizationAsync(setNewScheduleInAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getEntityIdCountForAccessPointRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getEntityIdCountForAccessPointResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getEntityIdCountForAccessPoint/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "count")]
        getEntityIdCountForAccessPointResponse getEntityIdCountForAccessPoint(getEntityIdCountForAccessPoint request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getEntityIdCountForAccessPointRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getEntityIdCountForAccessPointResponse")]
        System.Threading.Tasks.Task<getEntityIdCountForAccessPointResponse> getEntityIdCountForAccessPointAsync(getEntityIdCountForAccessPoint request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findUsersRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findUsers/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "users")]
        findUsersResponse findUsers(findUsers request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findUsersRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findUsersResponse")]
        System.Threading.Tasks.Task<findUsersResponse> findUsersAsync(findUsers request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deviceSpecificCommandRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deviceSpecificCommandResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deviceSpecificCommand/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        deviceSpecificCommandResponse deviceSpecificCommand(deviceSpecificCommand request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deviceSpecificCommandRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/deviceSpecificCommandResponse")]
        System.Threading.Tasks.Task<deviceSpecificCommandResponse> deviceSpecificCommandAsync(deviceSpecificCommand request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/reloadAccessPointProvisioningDataRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/reloadAccessPointProvisioningDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/reloadAccessPointProvisioningData/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        reloadAccessPointProvisioningDataResponse reloadAccessPointProvisioningData(reloadAccessPointProvisioningData request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/reloadAccessPointProvisioningDataRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/reloadAccessPointProvisioningDataResponse")]
        System.Threading.Tasks.Task<reloadAccessPointProvisioningDataResponse> reloadAccessPointProvisioningDataAsync(reloadAccessPointProvisioningData request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUsersFromAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUsersFromAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUsersFromAuthorization/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeUsersFromAuthorizationResponse removeUsersFromAuthorization(removeUsersFromAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUsersFromAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUsersFromAuthorizationResponse")]
        System.Threading.Tasks.Task<removeUsersFromAuthorizationResponse> removeUsersFromAuthorizationAsync(removeUsersFromAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriod/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeDayPeriodResponse removeDayPeriod(removeDayPeriod request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayPeriodResponse")]
        System.Threading.Tasks.Task<removeDayPeriodResponse> removeDayPeriodAsync(removeDayPeriod request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/unlockRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/unlockResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/unlock/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        unlockResponse unlock(unlock request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/unlockRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/unlockResponse")]
        System.Threading.Tasks.Task<unlockResponse> unlockAsync(unlock request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGroupFromScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGroupFromScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGroupFromSchedule/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeDayExceptionGroupFromScheduleResponse removeDayExceptionGroupFromSchedule(removeDayExceptionGroupFromSchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGroupFromScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGroupFromScheduleResponse")]
        System.Threading.Tasks.Task<removeDayExceptionGroupFromScheduleResponse> removeDayExceptionGroupFromScheduleAsync(removeDayExceptionGroupFromSchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDateTimeRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDateTimeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDateTime/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        getDateTimeResponse getDateTime(getDateTime request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDateTimeRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDateTimeResponse")]
        System.Threading.Tasks.Task<getDateTimeResponse> getDateTimeAsync(getDateTime request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findEntityIdsForAccessPointRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findEntityIdsForAccessPointResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findEntityIdsForAccessPoint/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "entity")]
        findEntityIdsForAccessPointResponse findEntityIdsForAccessPoint(findEntityIdsForAccessPoint request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findEntityIdsForAccessPointRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findEntityIdsForAccessPointResponse")]
        System.Threading.Tasks.Task<findEntityIdsForAccessPointResponse> findEntityIdsForAccessPointAsync(findEntityIdsForAccessPoint request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAuthorizationIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAuthorizationIdsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAuthorizationIds/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "entity")]
        getAuthorizationIdsResponse getAuthorizationIds(getAuthorizationIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAuthorizationIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAuthorizationIdsResponse")]
        System.Threading.Tasks.Task<getAuthorizationIdsResponse> getAuthorizationIdsAsync(getAuthorizationIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodToScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodToScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodToSchedule/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        addDayPeriodToScheduleResponse addDayPeriodToSchedule(addDayPeriodToSchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodToScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodToScheduleResponse")]
        System.Threading.Tasks.Task<addDayPeriodToScheduleResponse> addDayPeriodToScheduleAsync(addDayPeriodToSchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUsersToAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUsersToAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUsersToAuthorization/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        addUsersToAuthorizationResponse addUsersToAuthorization(addUsersToAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUsersToAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUsersToAuthorizationResponse")]
        System.Threading.Tasks.Task<addUsersToAuthorizationResponse> addUsersToAuthorizationAsync(addUsersToAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointModeRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointModeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointMode/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        addAccessPointModeResponse addAccessPointMode(addAccessPointMode request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointModeRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointModeResponse")]
        System.Threading.Tasks.Task<addAccessPointModeResponse> addAccessPointModeAsync(addAccessPointMode request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriod/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        addDayPeriodResponse addDayPeriod(addDayPeriod request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayPeriodResponse")]
        System.Threading.Tasks.Task<addDayPeriodResponse> addDayPeriodAsync(addDayPeriod request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionIdsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionIds/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "entity")]
        getDayExceptionIdsResponse getDayExceptionIds(getDayExceptionIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionIdsResponse")]
        System.Threading.Tasks.Task<getDayExceptionIdsResponse> getDayExceptionIdsAsync(getDayExceptionIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroupRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroup/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        addDayExceptionGroupResponse addDayExceptionGroup(addDayExceptionGroup request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroupRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroupResponse")]
        System.Threading.Tasks.Task<addDayExceptionGroupResponse> addDayExceptionGroupAsync(addDayExceptionGroup request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getUserIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getUserIdsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getUserIds/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "entity")]
        getUserIdsResponse getUserIds(getUserIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getUserIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getUserIdsResponse")]
        System.Threading.Tasks.Task<getUserIdsResponse> getUserIdsAsync(getUserIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayException/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        modifyDayExceptionResponse modifyDayException(modifyDayException request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyDayExceptionResponse")]
        System.Threading.Tasks.Task<modifyDayExceptionResponse> modifyDayExceptionAsync(modifyDayException request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/resetRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/resetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/reset/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        resetResponse reset(reset request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/resetRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/resetResponse")]
        System.Threading.Tasks.Task<resetResponse> resetAsync(reset request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getScheduleIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getScheduleIdsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getScheduleIds/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "entity")]
        getScheduleIdsResponse getScheduleIds(getScheduleIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getScheduleIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getScheduleIdsResponse")]
        System.Threading.Tasks.Task<getScheduleIdsResponse> getScheduleIdsAsync(getScheduleIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAllAuthorizationsFromAccessPointRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAllAuthorizationsFromAccessPointResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAllAuthorizationsFromAccessPoint/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        removeAllAuthorizationsFromAccessPointResponse removeAllAuthorizationsFromAccessPoint(removeAllAuthorizationsFromAccessPoint request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAllAuthorizationsFromAccessPointRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeAllAuthorizationsFromAccessPointResponse")]
        System.Threading.Tasks.Task<removeAllAuthorizationsFromAccessPointResponse> removeAllAuthorizationsFromAccessPointAsync(removeAllAuthorizationsFromAccessPoint request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionFromDayExceptionGroupRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionFromDayExceptionGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionFromDayExceptionGroup/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeDayExceptionFromDayExceptionGroupResponse removeDayExceptionFromDayExceptionGroup(removeDayExceptionFromDayExceptionGroup request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionFromDayExceptionGroupRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionFromDayExceptionGroupResponse")]
        System.Threading.Tasks.Task<removeDayExceptionFromDayExceptionGroupResponse> removeDayExceptionFromDayExceptionGroupAsync(removeDayExceptionFromDayExceptionGroup request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAccessPointModeIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAccessPointModeIdsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAccessPointModeIds/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "entity")]
        getAccessPointModeIdsResponse getAccessPointModeIds(getAccessPointModeIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAccessPointModeIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getAccessPointModeIdsResponse")]
        System.Threading.Tasks.Task<getAccessPointModeIdsResponse> getAccessPointModeIdsAsync(getAccessPointModeIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointsToAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointsToAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointsToAuthorization/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        addAccessPointsToAuthorizationResponse addAccessPointsToAuthorization(addAccessPointsToAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointsToAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addAccessPointsToAuthorizationResponse")]
        System.Threading.Tasks.Task<addAccessPointsToAuthorizationResponse> addAccessPointsToAuthorizationAsync(addAccessPointsToAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifySchedule/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        modifyScheduleResponse modifySchedule(modifySchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyScheduleResponse")]
        System.Threading.Tasks.Task<modifyScheduleResponse> modifyScheduleAsync(modifySchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserCascadingRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserCascadingResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserCascading/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeUserCascadingResponse removeUserCascading(removeUserCascading request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserCascadingRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserCascadingResponse")]
        System.Threading.Tasks.Task<removeUserCascadingResponse> removeUserCascadingAsync(removeUserCascading request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUserRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUser/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        addUserResponse addUser(addUser request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUserRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addUserResponse")]
        System.Threading.Tasks.Task<addUserResponse> addUserAsync(addUser request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroupToScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroupToScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroupToSchedule/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        addDayExceptionGroupToScheduleResponse addDayExceptionGroupToSchedule(addDayExceptionGroupToSchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroupToScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionGroupToScheduleResponse")]
        System.Threading.Tasks.Task<addDayExceptionGroupToScheduleResponse> addDayExceptionGroupToScheduleAsync(addDayExceptionGroupToSchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/clearAllRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/clearAllResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        clearAllResponse clearAll(clearAll request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/clearAllRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/clearAllResponse")]
        System.Threading.Tasks.Task<clearAllResponse> clearAllAsync(clearAll request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addScheduleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addSchedule/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        addScheduleResponse addSchedule(addSchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addScheduleRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addScheduleResponse")]
        System.Threading.Tasks.Task<addScheduleResponse> addScheduleAsync(addSchedule request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionGroupIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionGroupIdsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionGroupIds/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "entity")]
        getDayExceptionGroupIdsResponse getDayExceptionGroupIds(getDayExceptionGroupIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionGroupIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayExceptionGroupIdsResponse")]
        System.Threading.Tasks.Task<getDayExceptionGroupIdsResponse> getDayExceptionGroupIdsAsync(getDayExceptionGroupIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGroupRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGroup/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeDayExceptionGroupResponse removeDayExceptionGroup(removeDayExceptionGroup request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGroupRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeDayExceptionGroupResponse")]
        System.Threading.Tasks.Task<removeDayExceptionGroupResponse> removeDayExceptionGroupAsync(removeDayExceptionGroup request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyUserRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyUser/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        modifyUserResponse modifyUser(modifyUser request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyUserRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyUserResponse")]
        System.Threading.Tasks.Task<modifyUserResponse> modifyUserAsync(modifyUser request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayException/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        addDayExceptionResponse addDayException(addDayException request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addDayExceptionResponse")]
        System.Threading.Tasks.Task<addDayExceptionResponse> addDayExceptionAsync(addDayException request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUser/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        removeUserResponse removeUser(removeUser request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/removeUserResponse")]
        System.Threading.Tasks.Task<removeUserResponse> removeUserAsync(removeUser request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/uploadBulkProvisioningDataFileRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/uploadBulkProvisioningDataFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/uploadBulkProvisioningDataFile/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        uploadBulkProvisioningDataFileResponse uploadBulkProvisioningDataFile(uploadBulkProvisioningDataFile request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/uploadBulkProvisioningDataFileRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/uploadBulkProvisioningDataFileResponse")]
        System.Threading.Tasks.Task<uploadBulkProvisioningDataFileResponse> uploadBulkProvisioningDataFileAsync(uploadBulkProvisioningDataFile request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAuthorizationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAuthorization/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        modifyAuthorizationResponse modifyAuthorization(modifyAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAuthorizationRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/modifyAuthorizationResponse")]
        System.Threading.Tasks.Task<modifyAuthorizationResponse> modifyAuthorizationAsync(modifyAuthorization request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptions/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "dayExceptions")]
        findDayExceptionsResponse findDayExceptions(findDayExceptions request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/findDayExceptionsResponse")]
        System.Threading.Tasks.Task<findDayExceptionsResponse> findDayExceptionsAsync(findDayExceptions request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/lockRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/lockResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/lock/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        lockResponse @lock(@lock request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/lockRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/lockResponse")]
        System.Threading.Tasks.Task<lockResponse> lockAsync(@lock request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addOrUpdateCardholderRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addOrUpdateCardholderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addOrUpdateCardholder/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        addOrUpdateCardholderResponse addOrUpdateCardholder(addOrUpdateCardholder request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addOrUpdateCardholderRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/addOrUpdateCardholderResponse")]
        System.Threading.Tasks.Task<addOrUpdateCardholderResponse> addOrUpdateCardholderAsync(addOrUpdateCardholder request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayPeriodIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayPeriodIdsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DoorServiceRouterException), Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayPeriodIds/Fault/DoorServiceRouterException", Name = "DoorServiceRouterException")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Entity))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "entity")]
        getDayPeriodIdsResponse getDayPeriodIds(getDayPeriodIds request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayPeriodIdsRequest", ReplyAction = "http://xml.assaabloy.com/dsr/2.0/AccessControlInterface/getDayPeriodIdsResponse")]
        System.Threading.Tasks.Task<getDayPeriodIdsResponse> getDayPeriodIdsAsync(getDayPeriodIds request);
    }
}

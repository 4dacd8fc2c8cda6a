using System;
using System.ServiceModel;

[ServiceContract(Namespace="http://xml.assaabloy.com/dsr/2.0", ConfigurationName="DsrCallbackInterface")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public interface DsrCallbackInterface
{
    [ServiceKnownType(typeof(DSRBridge.ManagementWS.Entity))]
    [OperationContract(Action="http://xml.assaabloy.com/dsr/2.0/DsrCallbackInterface/notifyUpdated", ReplyAction="http://xml.assaabloy.com/dsr/2.0/DsrCallbackInterface/notifyUpdatedResponse")]
    [XmlSerializerFormatAttribute()]
    notifyUpdatedResponse notifyUpdated(notifyUpdated request);
    
    // CODEGEN: Generating message contract since the wrapper name (newEvent) of message newEvent does not match the default value (newEventRequest)
    [XmlSerializerFormatAttribute()]
    [ServiceKnownType(typeof(DSRBridge.ManagementWS.Entity))]
    [OperationContract(Action="http://xml.assaabloy.com/dsr/2.0/DsrCallbackInterface/newEvent", ReplyAction="http://xml.assaabloy.com/dsr/2.0/DsrCallbackInterface/newEventResponse")]
    newEventResponse newEvent(newEvent request);
}

using System.Diagnostics;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ComponentModel;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName="newEvent", WrapperNamespace="http://xml.assaabloy.com/dsr/2.0", IsWrapped=true)]
public class newEvent {
    
    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public DSRBridge.ManagementWS.LogEntry logEntry;
    
    /// <remarks/>
    public newEvent() {
    }
    
    /// <remarks/>
    public newEvent(DSRBridge.ManagementWS.LogEntry logEntry) {
        this.logEntry = logEntry;
    }
}

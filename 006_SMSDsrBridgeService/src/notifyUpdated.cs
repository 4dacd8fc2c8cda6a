using System.Diagnostics;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ComponentModel;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ServiceModel.MessageContractAttribute(WrapperName = "notifyUpdated", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
public class notifyUpdated {
    
    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public DSRBridge.ManagementWS.AccessPoint accessPoint;
    
    /// <remarks/>
    public notifyUpdated() {
    }
    
    /// <remarks/>
    public notifyUpdated(DSRBridge.ManagementWS.AccessPoint accessPoint) {
        this.accessPoint = accessPoint;
    }
}

// DSR ManagementWS message contracts: one wrapped request and response per operation, as the client wrappers beside them
// fill and read them (recreated from those wrappers; the WSDL is the DSR's own).
using System.ServiceModel;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DSRBridge.ManagementWS
{
    /// <summary>
    /// Each operation has a request class and a response class. With IsWrapped true, the body
    /// members go inside one element named by WrapperName in the WrapperNamespace. Changing either
    /// name or namespace changes the XML the service expects.
    /// </summary>
    [MessageContract(WrapperName = "getSupportedCredentialFormats", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getSupportedCredentialFormats
    {
        /// <summary>
        /// Form Unqualified writes this child element with no namespace when XmlSerializer is used,
        /// even though MessageBodyMember names one. Order fixes its place inside the wrapper.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointTypeId;
    }
    [MessageContract(WrapperName = "getSupportedCredentialFormatsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getSupportedCredentialFormatsResponse
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public CredentialFormat[] @return;
    }
    [MessageContract(WrapperName = "listAccessPointsOnline", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class listAccessPointsOnline
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointType;
    }
    [MessageContract(WrapperName = "listAccessPointsOnlineResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class listAccessPointsOnlineResponse
    {
        /// <summary>
        /// Unlike listAllAccessPointsResponse, this member has no empty-array fallback. It can be
        /// null when the reply holds no access point elements, so callers must check it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public AccessPoint[] accessPoints;
    }
    [MessageContract(WrapperName = "removeAccessPoint", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeAccessPoint
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
    }
    [MessageContract(WrapperName = "removeAccessPointResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class removeAccessPointResponse { }
    [MessageContract(WrapperName = "disableAccessPoint", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class disableAccessPoint
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
    }
    [MessageContract(WrapperName = "disableAccessPointResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class disableAccessPointResponse { }
    [MessageContract(WrapperName = "unRegisterCallback", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class unRegisterCallback
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string callbackURL;
    }
    [MessageContract(WrapperName = "unRegisterCallbackResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class unRegisterCallbackResponse { }
    [MessageContract(WrapperName = "findAccessPointBySerialNumber", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findAccessPointBySerialNumber
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string serialNumber;
    }
    [MessageContract(WrapperName = "findAccessPointBySerialNumberResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class findAccessPointBySerialNumberResponse
    {
        /// <summary>
        /// The reply's single member is an accessPointBySerialNumber, a type with no fields, so no
        /// data from the reply can be read through it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public accessPointBySerialNumber accessPointBySerialNumber;
    }
    [MessageContract(WrapperName = "getAccessPointTypes", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getAccessPointTypes { }
    [MessageContract(WrapperName = "getAccessPointTypesResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getAccessPointTypesResponse
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public AccessPointType[] @return;
    }
    [MessageContract(WrapperName = "listAllAccessPoints", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class listAllAccessPoints { }
    [MessageContract(WrapperName = "listAllAccessPointsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class listAllAccessPointsResponse
    {
        /// <summary>
        /// The getter turns a null field into a new empty array, so a reply with no accessPoints
        /// elements can be looped over without a null check. Each call on an empty response
        /// allocates a fresh array, and writing through it changes nothing stored. The setter
        /// stores any value, null included.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public AccessPoint[] accessPoints { get => _accessPoints ?? new AccessPoint[0]; set => _accessPoints = value; }
        AccessPoint[] _accessPoints;
    }
    [MessageContract(WrapperName = "listCallbackEndpoints", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class listCallbackEndpoints { }
    [MessageContract(WrapperName = "listCallbackEndpointsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class listCallbackEndpointsResponse
    {
        /// <summary>
        /// The member is named accessPoints but holds CallbackEndpoint items. The element name
        /// comes from the member name, so renaming it would change which element is read.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public CallbackEndpoint[] accessPoints;
    }
    [MessageContract(WrapperName = "disableEnhancedMode", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class disableEnhancedMode
    {
        /// <summary>
        /// applyToAll and accessPointIds are written in Order 0 then 1, the sequence the wrapper
        /// needs.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public bool applyToAll;
        /// <summary>
        /// As a string[], accessPointIds is written as repeated accessPointIds elements, one per
        /// id. With applyToAll the array may still be sent.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] accessPointIds;
    }
    [MessageContract(WrapperName = "disableEnhancedModeResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class disableEnhancedModeResponse { }
    [MessageContract(WrapperName = "enableAccessPoint", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class enableAccessPoint
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
    }
    [MessageContract(WrapperName = "enableAccessPointResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class enableAccessPointResponse { }
    [MessageContract(WrapperName = "clearAccessPoint", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class clearAccessPoint
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
    }
    [MessageContract(WrapperName = "clearAccessPointResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class clearAccessPointResponse { }
    [MessageContract(WrapperName = "registerCallback", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class registerCallback
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string callbackURL;
    }
    [MessageContract(WrapperName = "registerCallbackResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class registerCallbackResponse { }
    [MessageContract(WrapperName = "verifyAccessPointOnline", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class verifyAccessPointOnline
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
    }
    [MessageContract(WrapperName = "verifyAccessPointOnlineResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class verifyAccessPointOnlineResponse
    {
        /// <summary>
        /// The reply carries one bool. A missing element leaves it false, so that case reads the
        /// same as an explicit false.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public bool @return;
    }
    [MessageContract(WrapperName = "confirmAccessPoint", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class confirmAccessPoint
    {
        /// <summary>
        /// confirmAccessPoint sends the id first, then the confirmed flag, in Order 0 then 1.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public bool confirmed;
    }
    [MessageContract(WrapperName = "confirmAccessPointResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class confirmAccessPointResponse { }
    [MessageContract(WrapperName = "listAccessPoints", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class listAccessPoints
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointType;
    }
    [MessageContract(WrapperName = "listAccessPointsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class listAccessPointsResponse
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public AccessPoint[] accessPoints;
    }
    [MessageContract(WrapperName = "replaceAccessPoint", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class replaceAccessPoint
    {
        /// <summary>
        /// replaceAccessPoint takes the existing access point id and the serial number of the new
        /// unit, in that order.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string newSerialNumber;
    }
    [MessageContract(WrapperName = "replaceAccessPointResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class replaceAccessPointResponse { }
    [MessageContract(WrapperName = "setAccessPointEndpointParams", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class setAccessPointEndpointParams
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
        /// <summary>
        /// endpointParam is of type EndpointParam, which has no fields, so the request sends an
        /// empty element or none for it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public EndpointParam endpointParam;
    }
    [MessageContract(WrapperName = "setAccessPointEndpointParamsResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class setAccessPointEndpointParamsResponse { }
    [MessageContract(WrapperName = "getAccessPointStatus", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getAccessPointStatus
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
    }
    [MessageContract(WrapperName = "getAccessPointStatusResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getAccessPointStatusResponse
    {
        /// <summary>
        /// Like the serial-number lookup, this reply maps to a type with no fields, so only the
        /// call's success can be observed.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public accessPointStatus accessPointStatus;
    }
    [MessageContract(WrapperName = "getStatus", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getStatus { }
    [MessageContract(WrapperName = "getStatusResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getStatusResponse
    {
        /// <summary>
        /// OnlineSince pairs lastTimeDsrGotOnline with lastTimeDsrGotOnlineSpecified. The flag, not
        /// the DateTime's value, tells whether the element was present.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public OnlineSince onlineSince;
    }
    [MessageContract(WrapperName = "addAndConfirmAccessPoint", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addAndConfirmAccessPoint
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string doorTypeId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string serialNumber;
    }
    [MessageContract(WrapperName = "addAndConfirmAccessPointResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addAndConfirmAccessPointResponse
    {
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string @return;
    }
    [MessageContract(WrapperName = "getVersionInfo", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getVersionInfo { }
    [MessageContract(WrapperName = "getVersionInfoResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class getVersionInfoResponse
    {
        /// <summary>
        /// versionInfo holds only serverVersion as a string. Nothing parses it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public versionInfo versionInfo;
    }
    [MessageContract(WrapperName = "enableEnhancedMode", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class enableEnhancedMode
    {
        /// <summary>
        /// This matches disableEnhancedMode member for member, so the same arguments work for both
        /// calls.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public bool applyToAll;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string[] accessPointIds;
    }
    [MessageContract(WrapperName = "enableEnhancedModeResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class enableEnhancedModeResponse { }
    [MessageContract(WrapperName = "addReaderDescription", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addReaderDescription
    {
        /// <summary>
        /// addReaderDescription pairs an access point id with the reader name, in that order.
        /// </summary>
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 0), XmlElement(Form = XmlSchemaForm.Unqualified)] public string accessPointId;
        [MessageBodyMember(Namespace = "http://xml.assaabloy.com/dsr/2.0", Order = 1), XmlElement(Form = XmlSchemaForm.Unqualified)] public string readerName;
    }
    [MessageContract(WrapperName = "addReaderDescriptionResponse", WrapperNamespace = "http://xml.assaabloy.com/dsr/2.0", IsWrapped = true)]
    public class addReaderDescriptionResponse { }
}

#pragma warning disable 1591

namespace DSRBridge.ManagementWS {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ManagementInterfaceClient : System.ServiceModel.ClientBase<DSRBridge.ManagementWS.ManagementInterface>, DSRBridge.ManagementWS.ManagementInterface {
        
        public ManagementInterfaceClient() {
        }
        
        public ManagementInterfaceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ManagementInterfaceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ManagementInterfaceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ManagementInterfaceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.getSupportedCredentialFormatsResponse DSRBridge.ManagementWS.ManagementInterface.getSupportedCredentialFormats(DSRBridge.ManagementWS.getSupportedCredentialFormats request) {
            return base.Channel.getSupportedCredentialFormats(request);
        }
        
        public DSRBridge.ManagementWS.CredentialFormat[] getSupportedCredentialFormats(string accessPointTypeId) {
            DSRBridge.ManagementWS.getSupportedCredentialFormats inValue = new DSRBridge.ManagementWS.getSupportedCredentialFormats();
            inValue.accessPointTypeId = accessPointTypeId;
            DSRBridge.ManagementWS.getSupportedCredentialFormatsResponse retVal = ((DSRBridge.ManagementWS.ManagementInterface)(this)).getSupportedCredentialFormats(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.getSupportedCredentialFormatsResponse> DSRBridge.ManagementWS.ManagementInterface.getSupportedCredentialFormatsAsync(DSRBridge.ManagementWS.getSupportedCredentialFormats request) {
            return base.Channel.getSupportedCredentialFormatsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.getSupportedCredentialFormatsResponse> getSupportedCredentialFormatsAsync(string accessPointTypeId) {
            DSRBridge.ManagementWS.getSupportedCredentialFormats inValue = new DSRBridge.ManagementWS.getSupportedCredentialFormats();
            inValue.accessPointTypeId = accessPointTypeId;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).getSupportedCredentialFormatsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.listAccessPointsOnlineResponse DSRBridge.ManagementWS.ManagementInterface.listAccessPointsOnline(DSRBridge.ManagementWS.listAccessPointsOnline request) {
            return base.Channel.listAccessPointsOnline(request);
        }
        
        public DSRBridge.ManagementWS.AccessPoint[] listAccessPointsOnline(string accessPointType) {
            DSRBridge.ManagementWS.listAccessPointsOnline inValue = new DSRBridge.ManagementWS.listAccessPointsOnline();
            inValue.accessPointType = accessPointType;
            DSRBridge.ManagementWS.listAccessPointsOnlineResponse retVal = ((DSRBridge.ManagementWS.ManagementInterface)(this)).listAccessPointsOnline(inValue);
            return retVal.accessPoints;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.listAccessPointsOnlineResponse> DSRBridge.ManagementWS.ManagementInterface.listAccessPointsOnlineAsync(DSRBridge.ManagementWS.listAccessPointsOnline request) {
            return base.Channel.listAccessPointsOnlineAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.listAccessPointsOnlineResponse> listAccessPointsOnlineAsync(string accessPointType) {
            DSRBridge.ManagementWS.listAccessPointsOnline inValue = new DSRBridge.ManagementWS.listAccessPointsOnline();
            inValue.accessPointType = accessPointType;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).listAccessPointsOnlineAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.removeAccessPointResponse DSRBridge.ManagementWS.ManagementInterface.removeAccessPoint(DSRBridge.ManagementWS.removeAccessPoint request) {
            return base.Channel.removeAccessPoint(request);
        }
        
        public void removeAccessPoint(string accessPointId) {
            DSRBridge.ManagementWS.removeAccessPoint inValue = new DSRBridge.ManagementWS.removeAccessPoint();
            inValue.accessPointId = accessPointId;
            ((DSRBridge.ManagementWS.ManagementInterface)(this)).removeAccessPoint(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.removeAccessPointResponse> DSRBridge.ManagementWS.ManagementInterface.removeAccessPointAsync(DSRBridge.ManagementWS.removeAccessPoint request) {
            return base.Channel.removeAccessPointAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.removeAccessPointResponse> removeAccessPointAsync(string accessPointId) {
            DSRBridge.ManagementWS.removeAccessPoint inValue = new DSRBridge.ManagementWS.removeAccessPoint();
            inValue.accessPointId = accessPointId;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).removeAccessPointAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.disableAccessPointResponse DSRBridge.ManagementWS.ManagementInterface.disableAccessPoint(DSRBridge.ManagementWS.disableAccessPoint request) {
            return base.Channel.disableAccessPoint(request);
        }
        
        public void disableAccessPoint(string accessPointId) {
            DSRBridge.ManagementWS.disableAccessPoint inValue = new DSRBridge.ManagementWS.disableAccessPoint();
            inValue.accessPointId = accessPointId;
            ((DSRBridge.ManagementWS.ManagementInterface)(this)).disableAccessPoint(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.disableAccessPointResponse> DSRBridge.ManagementWS.ManagementInterface.disableAccessPointAsync(DSRBridge.ManagementWS.disableAccessPoint request) {
            return base.Channel.disableAccessPointAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.disableAccessPointResponse> disableAccessPointAsync(string accessPointId) {
            DSRBridge.ManagementWS.disableAccessPoint inValue = new DSRBridge.ManagementWS.disableAccessPoint();
            inValue.accessPointId = accessPointId;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).disableAccessPointAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.unRegisterCallbackResponse DSRBridge.ManagementWS.ManagementInterface.unRegisterCallback(DSRBridge.ManagementWS.unRegisterCallback request) {
            return base.Channel.unRegisterCallback(request);
        }
        
        public void unRegisterCallback(string callbackURL) {
            DSRBridge.ManagementWS.unRegisterCallback inValue = new DSRBridge.ManagementWS.unRegisterCallback();
            inValue.callbackURL = callbackURL;
            ((DSRBridge.ManagementWS.ManagementInterface)(this)).unRegisterCallback(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.unRegisterCallbackResponse> DSRBridge.ManagementWS.ManagementInterface.unRegisterCallbackAsync(DSRBridge.ManagementWS.unRegisterCallback request) {
            return base.Channel.unRegisterCallbackAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.unRegisterCallbackResponse> unRegisterCallbackAsync(string callbackURL) {
            DSRBridge.ManagementWS.unRegisterCallback inValue = new DSRBridge.ManagementWS.unRegisterCallback();
            inValue.callbackURL = callbackURL;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).unRegisterCallbackAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.findAccessPointBySerialNumberResponse DSRBridge.ManagementWS.ManagementInterface.findAccessPointBySerialNumber(DSRBridge.ManagementWS.findAccessPointBySerialNumber request) {
            return base.Channel.findAccessPointBySerialNumber(request);
        }
        
        public DSRBridge.ManagementWS.accessPointBySerialNumber findAccessPointBySerialNumber(string serialNumber) {
            DSRBridge.ManagementWS.findAccessPointBySerialNumber inValue = new DSRBridge.ManagementWS.findAccessPointBySerialNumber();
            inValue.serialNumber = serialNumber;
            DSRBridge.ManagementWS.findAccessPointBySerialNumberResponse retVal = ((DSRBridge.ManagementWS.ManagementInterface)(this)).findAccessPointBySerialNumber(inValue);
            return retVal.accessPointBySerialNumber;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.findAccessPointBySerialNumberResponse> DSRBridge.ManagementWS.ManagementInterface.findAccessPointBySerialNumberAsync(DSRBridge.ManagementWS.findAccessPointBySerialNumber request) {
            return base.Channel.findAccessPointBySerialNumberAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.findAccessPointBySerialNumberResponse> findAccessPointBySerialNumberAsync(string serialNumber) {
            DSRBridge.ManagementWS.findAccessPointBySerialNumber inValue = new DSRBridge.ManagementWS.findAccessPointBySerialNumber();
            inValue.serialNumber = serialNumber;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).findAccessPointBySerialNumberAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.getAccessPointTypesResponse DSRBridge.ManagementWS.ManagementInterface.getAccessPointTypes(DSRBridge.ManagementWS.getAccessPointTypes request) {
            return base.Channel.getAccessPointTypes(request);
        }
        
        public DSRBridge.ManagementWS.AccessPointType[] getAccessPointTypes() {
            DSRBridge.ManagementWS.getAccessPointTypes inValue = new DSRBridge.ManagementWS.getAccessPointTypes();
            DSRBridge.ManagementWS.getAccessPointTypesResponse retVal = ((DSRBridge.ManagementWS.ManagementInterface)(this)).getAccessPointTypes(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.getAccessPointTypesResponse> DSRBridge.ManagementWS.ManagementInterface.getAccessPointTypesAsync(DSRBridge.ManagementWS.getAccessPointTypes request) {
            return base.Channel.getAccessPointTypesAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.getAccessPointTypesResponse> getAccessPointTypesAsync() {
            DSRBridge.ManagementWS.getAccessPointTypes inValue = new DSRBridge.ManagementWS.getAccessPointTypes();
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).getAccessPointTypesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.listAllAccessPointsResponse DSRBridge.ManagementWS.ManagementInterface.listAllAccessPoints(DSRBridge.ManagementWS.listAllAccessPoints request) {
            return base.Channel.listAllAccessPoints(request);
        }
        
        public DSRBridge.ManagementWS.AccessPoint[] listAllAccessPoints() {
            DSRBridge.ManagementWS.listAllAccessPoints inValue = new DSRBridge.ManagementWS.listAllAccessPoints();
            DSRBridge.ManagementWS.listAllAccessPointsResponse retVal = ((DSRBridge.ManagementWS.ManagementInterface)(this)).listAllAccessPoints(inValue);
            return retVal.accessPoints;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.listAllAccessPointsResponse> DSRBridge.ManagementWS.ManagementInterface.listAllAccessPointsAsync(DSRBridge.ManagementWS.listAllAccessPoints request) {
            return base.Channel.listAllAccessPointsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.listAllAccessPointsResponse> listAllAccessPointsAsync() {
            DSRBridge.ManagementWS.listAllAccessPoints inValue = new DSRBridge.ManagementWS.listAllAccessPoints();
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).listAllAccessPointsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.listCallbackEndpointsResponse DSRBridge.ManagementWS.ManagementInterface.listCallbackEndpoints(DSRBridge.ManagementWS.listCallbackEndpoints request) {
            return base.Channel.listCallbackEndpoints(request);
        }
        
        public DSRBridge.ManagementWS.CallbackEndpoint[] listCallbackEndpoints() {
            DSRBridge.ManagementWS.listCallbackEndpoints inValue = new DSRBridge.ManagementWS.listCallbackEndpoints();
            DSRBridge.ManagementWS.listCallbackEndpointsResponse retVal = ((DSRBridge.ManagementWS.ManagementInterface)(this)).listCallbackEndpoints(inValue);
            return retVal.accessPoints;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.listCallbackEndpointsResponse> DSRBridge.ManagementWS.ManagementInterface.listCallbackEndpointsAsync(DSRBridge.ManagementWS.listCallbackEndpoints request) {
            return base.Channel.listCallbackEndpointsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.listCallbackEndpointsResponse> listCallbackEndpointsAsync() {
            DSRBridge.ManagementWS.listCallbackEndpoints inValue = new DSRBridge.ManagementWS.listCallbackEndpoints();
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).listCallbackEndpointsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.disableEnhancedModeResponse DSRBridge.ManagementWS.ManagementInterface.disableEnhancedMode(DSRBridge.ManagementWS.disableEnhancedMode request) {
            return base.Channel.disableEnhancedMode(request);
        }
        
        public void disableEnhancedMode(bool applyToAll, string[] accessPointIds) {
            DSRBridge.ManagementWS.disableEnhancedMode inValue = new DSRBridge.ManagementWS.disableEnhancedMode();
            inValue.applyToAll = applyToAll;
            inValue.accessPointIds = accessPointIds;
            ((DSRBridge.ManagementWS.ManagementInterface)(this)).disableEnhancedMode(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.disableEnhancedModeResponse> DSRBridge.ManagementWS.ManagementInterface.disableEnhancedModeAsync(DSRBridge.ManagementWS.disableEnhancedMode request) {
            return base.Channel.disableEnhancedModeAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.disableEnhancedModeResponse> disableEnhancedModeAsync(bool applyToAll, string[] accessPointIds) {
            DSRBridge.ManagementWS.disableEnhancedMode inValue = new DSRBridge.ManagementWS.disableEnhancedMode();
            inValue.applyToAll = applyToAll;
            inValue.accessPointIds = accessPointIds;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).disableEnhancedModeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.enableAccessPointResponse DSRBridge.ManagementWS.ManagementInterface.enableAccessPoint(DSRBridge.ManagementWS.enableAccessPoint request) {
            return base.Channel.enableAccessPoint(request);
        }
        
        public void enableAccessPoint(string accessPointId) {
            DSRBridge.ManagementWS.enableAccessPoint inValue = new DSRBridge.ManagementWS.enableAccessPoint();
            inValue.accessPointId = accessPointId;
            ((DSRBridge.ManagementWS.ManagementInterface)(this)).enableAccessPoint(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.enableAccessPointResponse> DSRBridge.ManagementWS.ManagementInterface.enableAccessPointAsync(DSRBridge.ManagementWS.enableAccessPoint request) {
            return base.Channel.enableAccessPointAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.enableAccessPointResponse> enableAccessPointAsync(string accessPointId) {
            DSRBridge.ManagementWS.enableAccessPoint inValue = new DSRBridge.ManagementWS.enableAccessPoint();
            inValue.accessPointId = accessPointId;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).enableAccessPointAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.clearAccessPointResponse DSRBridge.ManagementWS.ManagementInterface.clearAccessPoint(DSRBridge.ManagementWS.clearAccessPoint request) {
            return base.Channel.clearAccessPoint(request);
        }
        
        public void clearAccessPoint(string accessPointId) {
            DSRBridge.ManagementWS.clearAccessPoint inValue = new DSRBridge.ManagementWS.clearAccessPoint();
            inValue.accessPointId = accessPointId;
            ((DSRBridge.ManagementWS.ManagementInterface)(this)).clearAccessPoint(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.clearAccessPointResponse> DSRBridge.ManagementWS.ManagementInterface.clearAccessPointAsync(DSRBridge.ManagementWS.clearAccessPoint request) {
            return base.Channel.clearAccessPointAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.clearAccessPointResponse> clearAccessPointAsync(string accessPointId) {
            DSRBridge.ManagementWS.clearAccessPoint inValue = new DSRBridge.ManagementWS.clearAccessPoint();
            inValue.accessPointId = accessPointId;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).clearAccessPointAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.registerCallbackResponse DSRBridge.ManagementWS.ManagementInterface.registerCallback(DSRBridge.ManagementWS.registerCallback request) {
            return base.Channel.registerCallback(request);
        }
        
        public void registerCallback(string callbackURL) {
            DSRBridge.ManagementWS.registerCallback inValue = new DSRBridge.ManagementWS.registerCallback();
            inValue.callbackURL = callbackURL;
            ((DSRBridge.ManagementWS.ManagementInterface)(this)).registerCallback(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.registerCallbackResponse> DSRBridge.ManagementWS.ManagementInterface.registerCallbackAsync(DSRBridge.ManagementWS.registerCallback request) {
            return base.Channel.registerCallbackAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.registerCallbackResponse> registerCallbackAsync(string callbackURL) {
            DSRBridge.ManagementWS.registerCallback inValue = new DSRBridge.ManagementWS.registerCallback();
            inValue.callbackURL = callbackURL;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).registerCallbackAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.verifyAccessPointOnlineResponse DSRBridge.ManagementWS.ManagementInterface.verifyAccessPointOnline(DSRBridge.ManagementWS.verifyAccessPointOnline request) {
            return base.Channel.verifyAccessPointOnline(request);
        }
        
        public bool verifyAccessPointOnline(string accessPointId) {
            DSRBridge.ManagementWS.verifyAccessPointOnline inValue = new DSRBridge.ManagementWS.verifyAccessPointOnline();
            inValue.accessPointId = accessPointId;
            DSRBridge.ManagementWS.verifyAccessPointOnlineResponse retVal = ((DSRBridge.ManagementWS.ManagementInterface)(this)).verifyAccessPointOnline(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.verifyAccessPointOnlineResponse> DSRBridge.ManagementWS.ManagementInterface.verifyAccessPointOnlineAsync(DSRBridge.ManagementWS.verifyAccessPointOnline request) {
            return base.Channel.verifyAccessPointOnlineAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.verifyAccessPointOnlineResponse> verifyAccessPointOnlineAsync(string accessPointId) {
            DSRBridge.ManagementWS.verifyAccessPointOnline inValue = new DSRBridge.ManagementWS.verifyAccessPointOnline();
            inValue.accessPointId = accessPointId;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).verifyAccessPointOnlineAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.confirmAccessPointResponse DSRBridge.ManagementWS.ManagementInterface.confirmAccessPoint(DSRBridge.ManagementWS.confirmAccessPoint request) {
            return base.Channel.confirmAccessPoint(request);
        }
        
        public void confirmAccessPoint(string accessPointId, bool confirmed) {
            DSRBridge.ManagementWS.confirmAccessPoint inValue = new DSRBridge.ManagementWS.confirmAccessPoint();
            inValue.accessPointId = accessPointId;
            inValue.confirmed = confirmed;
            ((DSRBridge.ManagementWS.ManagementInterface)(this)).confirmAccessPoint(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.confirmAccessPointResponse> DSRBridge.ManagementWS.ManagementInterface.confirmAccessPointAsync(DSRBridge.ManagementWS.confirmAccessPoint request) {
            return base.Channel.confirmAccessPointAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.confirmAccessPointResponse> confirmAccessPointAsync(string accessPointId, bool confirmed) {
            DSRBridge.ManagementWS.confirmAccessPoint inValue = new DSRBridge.ManagementWS.confirmAccessPoint();
            inValue.accessPointId = accessPointId;
            inValue.confirmed = confirmed;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).confirmAccessPointAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.listAccessPointsResponse DSRBridge.ManagementWS.ManagementInterface.listAccessPoints(DSRBridge.ManagementWS.listAccessPoints request) {
            return base.Channel.listAccessPoints(request);
        }
        
        public DSRBridge.ManagementWS.AccessPoint[] listAccessPoints(string accessPointType) {
            DSRBridge.ManagementWS.listAccessPoints inValue = new DSRBridge.ManagementWS.listAccessPoints();
            inValue.accessPointType = accessPointType;
            DSRBridge.ManagementWS.listAccessPointsResponse retVal = ((DSRBridge.ManagementWS.ManagementInterface)(this)).listAccessPoints(inValue);
            return retVal.accessPoints;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.listAccessPointsResponse> DSRBridge.ManagementWS.ManagementInterface.listAccessPointsAsync(DSRBridge.ManagementWS.listAccessPoints request) {
            return base.Channel.listAccessPointsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.listAccessPointsResponse> listAccessPointsAsync(string accessPointType) {
            DSRBridge.ManagementWS.listAccessPoints inValue = new DSRBridge.ManagementWS.listAccessPoints();
            inValue.accessPointType = accessPointType;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).listAccessPointsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.replaceAccessPointResponse DSRBridge.ManagementWS.ManagementInterface.replaceAccessPoint(DSRBridge.ManagementWS.replaceAccessPoint request) {
            return base.Channel.replaceAccessPoint(request);
        }
        
        public void replaceAccessPoint(string accessPointId, string newSerialNumber) {
            DSRBridge.ManagementWS.replaceAccessPoint inValue = new DSRBridge.ManagementWS.replaceAccessPoint();
            inValue.accessPointId = accessPointId;
            inValue.newSerialNumber = newSerialNumber;
            ((DSRBridge.ManagementWS.ManagementInterface)(this)).replaceAccessPoint(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.replaceAccessPointResponse> DSRBridge.ManagementWS.ManagementInterface.replaceAccessPointAsync(DSRBridge.ManagementWS.replaceAccessPoint request) {
            return base.Channel.replaceAccessPointAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.replaceAccessPointResponse> replaceAccessPointAsync(string accessPointId, string newSerialNumber) {
            DSRBridge.ManagementWS.replaceAccessPoint inValue = new DSRBridge.ManagementWS.replaceAccessPoint();
            inValue.accessPointId = accessPointId;
            inValue.newSerialNumber = newSerialNumber;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).replaceAccessPointAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.setAccessPointEndpointParamsResponse DSRBridge.ManagementWS.ManagementInterface.setAccessPointEndpointParams(DSRBridge.ManagementWS.setAccessPointEndpointParams request) {
            return base.Channel.setAccessPointEndpointParams(request);
        }
        
        public void setAccessPointEndpointParams(string accessPointId, DSRBridge.ManagementWS.EndpointParam endpointParam) {
            DSRBridge.ManagementWS.setAccessPointEndpointParams inValue = new DSRBridge.ManagementWS.setAccessPointEndpointParams();
            inValue.accessPointId = accessPointId;
            inValue.endpointParam = endpointParam;
            ((DSRBridge.ManagementWS.ManagementInterface)(this)).setAccessPointEndpointParams(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.setAccessPointEndpointParamsResponse> DSRBridge.ManagementWS.ManagementInterface.setAccessPointEndpointParamsAsync(DSRBridge.ManagementWS.setAccessPointEndpointParams request) {
            return base.Channel.setAccessPointEndpointParamsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.setAccessPointEndpointParamsResponse> setAccessPointEndpointParamsAsync(string accessPointId, DSRBridge.ManagementWS.EndpointParam endpointParam) {
            DSRBridge.ManagementWS.setAccessPointEndpointParams inValue = new DSRBridge.ManagementWS.setAccessPointEndpointParams();
            inValue.accessPointId = accessPointId;
            inValue.endpointParam = endpointParam;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).setAccessPointEndpointParamsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.getAccessPointStatusResponse DSRBridge.ManagementWS.ManagementInterface.getAccessPointStatus(DSRBridge.ManagementWS.getAccessPointStatus request) {
            return base.Channel.getAccessPointStatus(request);
        }
        
        public DSRBridge.ManagementWS.accessPointStatus getAccessPointStatus(string accessPointId) {
            DSRBridge.ManagementWS.getAccessPointStatus inValue = new DSRBridge.ManagementWS.getAccessPointStatus();
            inValue.accessPointId = accessPointId;
            DSRBridge.ManagementWS.getAccessPointStatusResponse retVal = ((DSRBridge.ManagementWS.ManagementInterface)(this)).getAccessPointStatus(inValue);
            return retVal.accessPointStatus;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.getAccessPointStatusResponse> DSRBridge.ManagementWS.ManagementInterface.getAccessPointStatusAsync(DSRBridge.ManagementWS.getAccessPointStatus request) {
            return base.Channel.getAccessPointStatusAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.getAccessPointStatusResponse> getAccessPointStatusAsync(string accessPointId) {
            DSRBridge.ManagementWS.getAccessPointStatus inValue = new DSRBridge.ManagementWS.getAccessPointStatus();
            inValue.accessPointId = accessPointId;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).getAccessPointStatusAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.getStatusResponse DSRBridge.ManagementWS.ManagementInterface.getStatus(DSRBridge.ManagementWS.getStatus request) {
            return base.Channel.getStatus(request);
        }
        
        public DSRBridge.ManagementWS.OnlineSince getStatus() {
            DSRBridge.ManagementWS.getStatus inValue = new DSRBridge.ManagementWS.getStatus();
            DSRBridge.ManagementWS.getStatusResponse retVal = ((DSRBridge.ManagementWS.ManagementInterface)(this)).getStatus(inValue);
            return retVal.onlineSince;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.getStatusResponse> DSRBridge.ManagementWS.ManagementInterface.getStatusAsync(DSRBridge.ManagementWS.getStatus request) {
            return base.Channel.getStatusAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.getStatusResponse> getStatusAsync() {
            DSRBridge.ManagementWS.getStatus inValue = new DSRBridge.ManagementWS.getStatus();
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).getStatusAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.addAndConfirmAccessPointResponse DSRBridge.ManagementWS.ManagementInterface.addAndConfirmAccessPoint(DSRBridge.ManagementWS.addAndConfirmAccessPoint request) {
            return base.Channel.addAndConfirmAccessPoint(request);
        }
        
        public string addAndConfirmAccessPoint(string doorTypeId, string serialNumber) {
            DSRBridge.ManagementWS.addAndConfirmAccessPoint inValue = new DSRBridge.ManagementWS.addAndConfirmAccessPoint();
            inValue.doorTypeId = doorTypeId;
            inValue.serialNumber = serialNumber;
            DSRBridge.ManagementWS.addAndConfirmAccessPointResponse retVal = ((DSRBridge.ManagementWS.ManagementInterface)(this)).addAndConfirmAccessPoint(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.addAndConfirmAccessPointResponse> DSRBridge.ManagementWS.ManagementInterface.addAndConfirmAccessPointAsync(DSRBridge.ManagementWS.addAndConfirmAccessPoint request) {
            return base.Channel.addAndConfirmAccessPointAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.addAndConfirmAccessPointResponse> addAndConfirmAccessPointAsync(string doorTypeId, string serialNumber) {
            DSRBridge.ManagementWS.addAndConfirmAccessPoint inValue = new DSRBridge.ManagementWS.addAndConfirmAccessPoint();
            inValue.doorTypeId = doorTypeId;
            inValue.serialNumber = serialNumber;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).addAndConfirmAccessPointAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.getVersionInfoResponse DSRBridge.ManagementWS.ManagementInterface.getVersionInfo(DSRBridge.ManagementWS.getVersionInfo request) {
            return base.Channel.getVersionInfo(request);
        }
        
        public DSRBridge.ManagementWS.versionInfo getVersionInfo() {
            DSRBridge.ManagementWS.getVersionInfo inValue = new DSRBridge.ManagementWS.getVersionInfo();
            DSRBridge.ManagementWS.getVersionInfoResponse retVal = ((DSRBridge.ManagementWS.ManagementInterface)(this)).getVersionInfo(inValue);
            return retVal.versionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.getVersionInfoResponse> DSRBridge.ManagementWS.ManagementInterface.getVersionInfoAsync(DSRBridge.ManagementWS.getVersionInfo request) {
            return base.Channel.getVersionInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.getVersionInfoResponse> getVersionInfoAsync() {
            DSRBridge.ManagementWS.getVersionInfo inValue = new DSRBridge.ManagementWS.getVersionInfo();
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).getVersionInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.enableEnhancedModeResponse DSRBridge.ManagementWS.ManagementInterface.enableEnhancedMode(DSRBridge.ManagementWS.enableEnhancedMode request) {
            return base.Channel.enableEnhancedMode(request);
        }
        
        public void enableEnhancedMode(bool applyToAll, string[] accessPointIds) {
            DSRBridge.ManagementWS.enableEnhancedMode inValue = new DSRBridge.ManagementWS.enableEnhancedMode();
            inValue.applyToAll = applyToAll;
            inValue.accessPointIds = accessPointIds;
            ((DSRBridge.ManagementWS.ManagementInterface)(this)).enableEnhancedMode(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.enableEnhancedModeResponse> DSRBridge.ManagementWS.ManagementInterface.enableEnhancedModeAsync(DSRBridge.ManagementWS.enableEnhancedMode request) {
            return base.Channel.enableEnhancedModeAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.enableEnhancedModeResponse> enableEnhancedModeAsync(bool applyToAll, string[] accessPointIds) {
            DSRBridge.ManagementWS.enableEnhancedMode inValue = new DSRBridge.ManagementWS.enableEnhancedMode();
            inValue.applyToAll = applyToAll;
            inValue.accessPointIds = accessPointIds;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).enableEnhancedModeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DSRBridge.ManagementWS.addReaderDescriptionResponse DSRBridge.ManagementWS.ManagementInterface.addReaderDescription(DSRBridge.ManagementWS.addReaderDescription request) {
            return base.Channel.addReaderDescription(request);
        }
        
        public void addReaderDescription(string accessPointId, string readerName) {
            DSRBridge.ManagementWS.addReaderDescription inValue = new DSRBridge.ManagementWS.addReaderDescription();
            inValue.accessPointId = accessPointId;
            inValue.readerName = readerName;
            ((DSRBridge.ManagementWS.ManagementInterface)(this)).addReaderDescription(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.addReaderDescriptionResponse> DSRBridge.ManagementWS.ManagementInterface.addReaderDescriptionAsync(DSRBridge.ManagementWS.addReaderDescription request) {
            return base.Channel.addReaderDescriptionAsync(request);
        }
        
        public System.Threading.Tasks.Task<DSRBridge.ManagementWS.addReaderDescriptionResponse> addReaderDescriptionAsync(string accessPointId, string readerName) {
            DSRBridge.ManagementWS.addReaderDescription inValue = new DSRBridge.ManagementWS.addReaderDescription();
            inValue.accessPointId = accessPointId;
            inValue.readerName = readerName;
            return ((DSRBridge.ManagementWS.ManagementInterface)(this)).addReaderDescriptionAsync(inValue);
        }
    }
}

#pragma warning restore 1591

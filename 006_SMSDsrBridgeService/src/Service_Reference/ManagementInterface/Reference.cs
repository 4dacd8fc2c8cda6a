namespace DSRBridge.ManagementWS {
    
    
    /// <remarks/>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://xml.assaabloy.com/dsr/2.0", ConfigurationName="ManagementWS.ManagementInterface")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ManagementInterface {
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getSupportedCredentialFo" +
            "rmatsRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getSupportedCredentialFormatsRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getSupportedCredentialFo" +
            "rmats/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        DSRBridge.ManagementWS.getSupportedCredentialFormatsResponse getSupportedCredentialFormats(DSRBridge.ManagementWS.getSupportedCredentialFormats request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getSupportedCredentialFo" +
            "rmatsRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getSupportedCredentialFormatsRespon" +
            "se")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.getSupportedCredentialFormatsResponse> getSupportedCredentialFormatsAsync(DSRBridge.ManagementWS.getSupportedCredentialFormats request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsOnlineRe" +
            "quest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsOnlineRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsOnline" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPoints")]
        DSRBridge.ManagementWS.listAccessPointsOnlineResponse listAccessPointsOnline(DSRBridge.ManagementWS.listAccessPointsOnline request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsOnlineRe" +
            "quest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsOnlineRespon" +
            "se")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.listAccessPointsOnlineResponse> listAccessPointsOnlineAsync(DSRBridge.ManagementWS.listAccessPointsOnline request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/removeAccessPointRequest" +
            "", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/removeAccessPointRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/removeAccessPoint/Fau" +
            "lt/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DSRBridge.ManagementWS.removeAccessPointResponse removeAccessPoint(DSRBridge.ManagementWS.removeAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/removeAccessPointRequest" +
            "", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/removeAccessPointRespon" +
            "se")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.removeAccessPointResponse> removeAccessPointAsync(DSRBridge.ManagementWS.removeAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/disableAccessPointReques" +
            "t", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/disableAccessPointRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DSRBridge.ManagementWS.disableAccessPointResponse disableAccessPoint(DSRBridge.ManagementWS.disableAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/disableAccessPointReques" +
            "t", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/disableAccessPointRespon" +
            "se")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.disableAccessPointResponse> disableAccessPointAsync(DSRBridge.ManagementWS.disableAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/unRegisterCallbackReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/unRegisterCallbackRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/unRegisterCallback/" +
            "Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DSRBridge.ManagementWS.unRegisterCallbackResponse unRegisterCallback(DSRBridge.ManagementWS.unRegisterCallback request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/unRegisterCallbackReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/unRegisterCallbackRespon" +
            "se")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.unRegisterCallbackResponse> unRegisterCallbackAsync(DSRBridge.ManagementWS.unRegisterCallback request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/findAccessPointBySerial" +
            "NumberRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/findAccessPointBySerialNumberResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/findAccessPointBySer" +
            "ialNumber/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPointBySerialNumber")]
        DSRBridge.ManagementWS.findAccessPointBySerialNumberResponse findAccessPointBySerialNumber(DSRBridge.ManagementWS.findAccessPointBySerialNumber request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/findAccessPointBySerial" +
            "NumberRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/findAccessPointBySerialNumberResponse" +
            "")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.findAccessPointBySerialNumberResponse> findAccessPointBySerialNumberAsync(DSRBridge.ManagementWS.findAccessPointBySerialNumber request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointTypesReq" +
            "uest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointTypesRespo" +
            "nse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        DSRBridge.ManagementWS.getAccessPointTypesResponse getAccessPointTypes(DSRBridge.ManagementWS.getAccessPointTypes request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointTypesReq" +
            "uest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointTypesRespo" +
            "nse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.getAccessPointTypesResponse> getAccessPointTypesAsync(DSRBridge.ManagementWS.getAccessPointTypes request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAllAccessPointsRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAllAccessPointsResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPoints")]
        DSRBridge.ManagementWS.listAllAccessPointsResponse listAllAccessPoints(DSRBridge.ManagementWS.listAllAccessPoints request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAllAccessPointsRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAllAccessPointsResp" +
            "onse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.listAllAccessPointsResponse> listAllAccessPointsAsync(DSRBridge.ManagementWS.listAllAccessPoints request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listCallbackEndpointsR" +
            "equest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listCallbackEndpointsR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listCallbackEndpoints" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPoints")]
        DSRBridge.ManagementWS.listCallbackEndpointsResponse listCallbackEndpoints(DSRBridge.ManagementWS.listCallbackEndpoints request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listCallbackEndpointsR" +
            "equest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listCallbackEndpointsR" +
            "esponse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.listCallbackEndpointsResponse> listCallbackEndpointsAsync(DSRBridge.ManagementWS.listCallbackEndpoints request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/disableEnhancedModeRe" +
            "quest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/disableEnhancedModeRes" +
            "ponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DSRBridge.ManagementWS.disableEnhancedModeResponse disableEnhancedMode(DSRBridge.ManagementWS.disableEnhancedMode request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/disableEnhancedModeRe" +
            "quest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/disableEnhancedModeRes" +
            "ponse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.disableEnhancedModeResponse> disableEnhancedModeAsync(DSRBridge.ManagementWS.disableEnhancedMode request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/enableAccessPointReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/enableAccessPointResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DSRBridge.ManagementWS.enableAccessPointResponse enableAccessPoint(DSRBridge.ManagementWS.enableAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/enableAccessPointReque" +
            "st", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/enableAccessPointResp" +
            "onse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.enableAccessPointResponse> enableAccessPointAsync(DSRBridge.ManagementWS.enableAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/clearAccessPointReques" +
            "t", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/clearAccessPointRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/clearAccessPoint/Fau" +
            "lt/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DSRBridge.ManagementWS.clearAccessPointResponse clearAccessPoint(DSRBridge.ManagementWS.clearAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/clearAccessPointReques" +
            "t", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/clearAccessPointRespon" +
            "se")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.clearAccessPointResponse> clearAccessPointAsync(DSRBridge.ManagementWS.clearAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/registerCallbackReques" +
            "t", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/registerCallbackRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DSRBridge.ManagementWS.registerCallbackResponse registerCallback(DSRBridge.ManagementWS.registerCallback request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/registerCallbackReques" +
            "t", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/registerCallbackRespon" +
            "se")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.registerCallbackResponse> registerCallbackAsync(DSRBridge.ManagementWS.registerCallback request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/verifyAccessPointOnlin" +
            "eRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/verifyAccessPointOnlin" +
            "eResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/verifyAccessPointOn" +
            "line/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        DSRBridge.ManagementWS.verifyAccessPointOnlineResponse verifyAccessPointOnline(DSRBridge.ManagementWS.verifyAccessPointOnline request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/verifyAccessPointOnlin" +
            "eRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/verifyAccessPointOnlin" +
            "eResponse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.verifyAccessPointOnlineResponse> verifyAccessPointOnlineAsync(DSRBridge.ManagementWS.verifyAccessPointOnline request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/confirmAccessPointReq" +
            "uest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/confirmAccessPointRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/confirmAccessPoint/F" +
            "ault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DSRBridge.ManagementWS.confirmAccessPointResponse confirmAccessPoint(DSRBridge.ManagementWS.confirmAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/confirmAccessPointReq" +
            "uest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/confirmAccessPointRes" +
            "ponse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.confirmAccessPointResponse> confirmAccessPointAsync(DSRBridge.ManagementWS.confirmAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsReques" +
            "t", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPoints/" +
            "Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPoints")]
        DSRBridge.ManagementWS.listAccessPointsResponse listAccessPoints(DSRBridge.ManagementWS.listAccessPoints request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsReques" +
            "t", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/listAccessPointsRespon" +
            "se")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.listAccessPointsResponse> listAccessPointsAsync(DSRBridge.ManagementWS.listAccessPoints request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/replaceAccessPointRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/replaceAccessPointResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DSRBridge.ManagementWS.replaceAccessPointResponse replaceAccessPoint(DSRBridge.ManagementWS.replaceAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/replaceAccessPointRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/replaceAccessPointResp" +
            "onse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.replaceAccessPointResponse> replaceAccessPointAsync(DSRBridge.ManagementWS.replaceAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/setAccessPointEndpoint" +
            "ParamsRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/setAccessPointEndpointParamsRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/setAccessPointEnd" +
            "pointParams/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DSRBridge.ManagementWS.setAccessPointEndpointParamsResponse setAccessPointEndpointParams(DSRBridge.ManagementWS.setAccessPointEndpointParams request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/setAccessPointEndpoint" +
            "ParamsRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/setAccessPointEndpointParamsRes" +
            "ponse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.setAccessPointEndpointParamsResponse> setAccessPointEndpointParamsAsync(DSRBridge.ManagementWS.setAccessPointEndpointParams request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointStatusR" +
            "equest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointStatusR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointStatus" +
            "/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="accessPointStatus")]
        DSRBridge.ManagementWS.getAccessPointStatusResponse getAccessPointStatus(DSRBridge.ManagementWS.getAccessPointStatus request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointStatusR" +
            "equest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getAccessPointStatusR" +
            "esponse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.getAccessPointStatusResponse> getAccessPointStatusAsync(DSRBridge.ManagementWS.getAccessPointStatus request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getStatusRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getStatusRespo" +
            "nse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="onlineSince")]
        DSRBridge.ManagementWS.getStatusResponse getStatus(DSRBridge.ManagementWS.getStatus request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getStatusRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getStatusRespo" +
            "nse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.getStatusResponse> getStatusAsync(DSRBridge.ManagementWS.getStatus request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addAndConfirmAccessPoi" +
            "ntRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addAndConfirmAccessPointResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addAndConfirmAccessP" +
            "oint/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        DSRBridge.ManagementWS.addAndConfirmAccessPointResponse addAndConfirmAccessPoint(DSRBridge.ManagementWS.addAndConfirmAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addAndConfirmAccessPoi" +
            "ntRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addAndConfirmAccessPointResponse" +
            "")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.addAndConfirmAccessPointResponse> addAndConfirmAccessPointAsync(DSRBridge.ManagementWS.addAndConfirmAccessPoint request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getVersionInfoRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getVersionInfoRespon" +
            "se")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="versionInfo")]
        DSRBridge.ManagementWS.getVersionInfoResponse getVersionInfo(DSRBridge.ManagementWS.getVersionInfo request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getVersionInfoRequest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/getVersionInfoRespon" +
            "se")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.getVersionInfoResponse> getVersionInfoAsync(DSRBridge.ManagementWS.getVersionInfo request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/enableEnhancedModeRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/enableEnhancedModeResp" +
            "onse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DSRBridge.ManagementWS.enableEnhancedModeResponse enableEnhancedMode(DSRBridge.ManagementWS.enableEnhancedMode request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/enableEnhancedModeRequ" +
            "est", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/enableEnhancedModeResp" +
            "onse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.enableEnhancedModeResponse> enableEnhancedModeAsync(DSRBridge.ManagementWS.enableEnhancedMode request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addReaderDescriptionR" +
            "equest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addReaderDescriptio" +
            "nResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DSRBridge.ManagementWS.DoorServiceRouterException), Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addReaderDescripti" +
            "on/Fault/DoorServiceRouterException", Name="DoorServiceRouterException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DSRBridge.ManagementWS.addReaderDescriptionResponse addReaderDescription(DSRBridge.ManagementWS.addReaderDescription request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addReaderDescriptionR" +
            "equest", ReplyAction="http://xml.assaabloy.com/dsr/2.0/ManagementInterface/addReaderDescriptio" +
            "nResponse")]
        System.Threading.Tasks.Task<DSRBridge.ManagementWS.addReaderDescriptionResponse> addReaderDescriptionAsync(DSRBridge.ManagementWS.addReaderDescription request);
    }
}

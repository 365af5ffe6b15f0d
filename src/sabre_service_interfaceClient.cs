namespace ixraLix.sabre_ws;
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public partial class sabre_service_interfaceClient : System.ServiceModel.ClientBase<sabre_service_interface>, sabre_service_interface {
    
    public sabre_service_interfaceClient() {
    }
    
    public sabre_service_interfaceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public string sab_nodeRegistration(sabre_ws.sabws_NODERegistrationClass registrationData) {
        return base.Channel.sab_nodeRegistration(registrationData);
    }
    
    public System.Threading.Tasks.Task<string> sab_nodeRegistrationAsync(sabre_ws.sabws_NODERegistrationClass registrationData) {
        return base.Channel.sab_nodeRegistrationAsync(registrationData);
    }
    
    public sabre_ws.cl_node_remoteCommandsrcmd_nodeRegisterRemoteAccessResponseClass sab_nodeRegisterRemoteAccess(sabre_ws.cl_node_remoteCommandsrcmd_nodeRegisterRemoteAccessClass registrationData) {
        return base.Channel.sab_nodeRegisterRemoteAccess(registrationData);
    }
    
    public System.Threading.Tasks.Task<sabre_ws.cl_node_remoteCommandsrcmd_nodeRegisterRemoteAccessResponseClass> sab_nodeRegisterRemoteAccessAsync(sabre_ws.cl_node_remoteCommandsrcmd_nodeRegisterRemoteAccessClass registrationData) {
        return base.Channel.sab_nodeRegisterRemoteAccessAsync(registrationData);
    }
    
    public string sab_node_conf_new(sabre_ws.sabws_NODE_configDataClass nodeConfData) {
        return base.Channel.sab_node_conf_new(nodeConfData);
    }
    
    public System.Threading.Tasks.Task<string> sab_node_conf_newAsync(sabre_ws.sabws_NODE_configDataClass nodeConfData) {
        return base.Channel.sab_node_conf_newAsync(nodeConfData);
    }
    
    public string sab_node_conf_delete(sabre_ws.sabws_NODE_configDataClass nodeConfData) {
        return base.Channel.sab_node_conf_delete(nodeConfData);
    }
    
    public System.Threading.Tasks.Task<string> sab_node_conf_deleteAsync(sabre_ws.sabws_NODE_configDataClass nodeConfData) {
        return base.Channel.sab_node_conf_deleteAsync(nodeConfData);
    }
    
    public string sab_node_conf_change(sabre_ws.sabws_NODE_configDataClass nodeConfData) {
        return base.Channel.sab_node_conf_change(nodeConfData);
    }
    
    public System.Threading.Tasks.Task<string> sab_node_conf_changeAsync(sabre_ws.sabws_NODE_configDataClass nodeConfData) {
        return base.Channel.sab_node_conf_changeAsync(nodeConfData);
    }
    
    public string sab_node_conf_get(sabre_ws.sabws_NODE_configDataClass nodeConfData) {
        return base.Channel.sab_node_conf_get(nodeConfData);
    }
    
    public System.Threading.Tasks.Task<string> sab_node_conf_getAsync(sabre_ws.sabws_NODE_configDataClass nodeConfData) {
        return base.Channel.sab_node_conf_getAsync(nodeConfData);
    }

    public string sab_gpsDataLogger(sabre_ws.sabws_GPSDataLoggerClass gpsData) {
        return base.Channel.sab_gpsDataLogger(gpsData);
    }
    
    public System.Threading.Tasks.Task<string> sab_gpsDataLoggerAsync(sabre_ws.sabws_GPSDataLoggerClass gpsData) {
        return base.Channel.sab_gpsDataLoggerAsync(gpsData);
    }
    
    public string sab_tempDataLogger(sabre_ws.sabws_TEMPDataLoggerClass tempData) {
        return base.Channel.sab_tempDataLogger(tempData);
    }
    
    public System.Threading.Tasks.Task<string> sab_tempDataLoggerAsync(sabre_ws.sabws_TEMPDataLoggerClass tempData) {
        return base.Channel.sab_tempDataLoggerAsync(tempData);
    }
    
    public string sab_node_getLastTEMP(sabre_ws.sabws_NODE_getLastTEMPClass tempRequest) {
        return base.Channel.sab_node_getLastTEMP(tempRequest);
    }
    
    public System.Threading.Tasks.Task<string> sab_node_getLastTEMPAsync(sabre_ws.sabws_NODE_getLastTEMPClass tempRequest) {
        return base.Channel.sab_node_getLastTEMPAsync(tempRequest);
    }
    
    public string sab_node_getLastGPS(sabre_ws.sabws_NODE_getLastGPSClass gpsRequest) {
        return base.Channel.sab_node_getLastGPS(gpsRequest);
    }
    
    public System.Threading.Tasks.Task<string> sab_node_getLastGPSAsync(sabre_ws.sabws_NODE_getLastGPSClass gpsRequest) {
        return base.Channel.sab_node_getLastGPSAsync(gpsRequest);
    }
    
    public sabre_ws.cl_node_remoteCommandsrcmd_nodeCheckRemoteCommandsResponseClass sab_nodeCheckForRemoteCommands(sabre_ws.cl_node_remoteCommandsrcmd_nodeCheckRemoteCommandsClass remoteRequest) {
        return base.Channel.sab_nodeCheckForRemoteCommands(remoteRequest);
    }
    
    public System.Threading.Tasks.Task<sabre_ws.cl_node_remoteCommandsrcmd_nodeCheckRemoteCommandsResponseClass> sab_nodeCheckForRemoteCommandsAsync(sabre_ws.cl_node_remoteCommandsrcmd_nodeCheckRemoteCommandsClass remoteRequest) {
        return base.Channel.sab_nodeCheckForRemoteCommandsAsync(remoteRequest);
    }
    
    public sabre_ws.cl_node_remoteCommandsrcmd_nodePostRemoteCommandStatusResponseClass sab_nodePostRemoteCommandStatus(sabre_ws.cl_node_remoteCommandsrcmd_nodePostRemoteCommandStatusClass remoteCommandResult) {
        return base.Channel.sab_nodePostRemoteCommandStatus(remoteCommandResult);
    }
    
    public System.Threading.Tasks.Task<sabre_ws.cl_node_remoteCommandsrcmd_nodePostRemoteCommandStatusResponseClass> sab_nodePostRemoteCommandStatusAsync(sabre_ws.cl_node_remoteCommandsrcmd_nodePostRemoteCommandStatusClass remoteCommandResult) {
        return base.Channel.sab_nodePostRemoteCommandStatusAsync(remoteCommandResult);
    }
    
    public sabre_ws.cl_app_remoteCommandsrcmd_appSendRemoteCommandResponseClass sab_appSendRemoteCommand(sabre_ws.cl_app_remoteCommandsrcmd_appSendRemoteCommandClass remoteCommand) {
        return base.Channel.sab_appSendRemoteCommand(remoteCommand);
    }
    
    public System.Threading.Tasks.Task<sabre_ws.cl_app_remoteCommandsrcmd_appSendRemoteCommandResponseClass> sab_appSendRemoteCommandAsync(sabre_ws.cl_app_remoteCommandsrcmd_appSendRemoteCommandClass remoteCommand) {
        return base.Channel.sab_appSendRemoteCommandAsync(remoteCommand);
    }
    
    public sabre_ws.cl_app_remoteCommandsrcmd_appGetRemoteCommandResultResponseClass sab_appGetRemoteCommandResult(sabre_ws.cl_app_remoteCommandsrcmd_appGetRemoteCommandResultClass remoteRequest) {
        return base.Channel.sab_appGetRemoteCommandResult(remoteRequest);
    }
    
    public System.Threading.Tasks.Task<sabre_ws.cl_app_remoteCommandsrcmd_appGetRemoteCommandResultResponseClass> sab_appGetRemoteCommandResultAsync(sabre_ws.cl_app_remoteCommandsrcmd_appGetRemoteCommandResultClass remoteRequest) {
        return base.Channel.sab_appGetRemoteCommandResultAsync(remoteRequest);
    }
    
    public sabre_ws.cl_app_remoteCommandsrcmd_appDeviceRegistrationDataResponseClass sab_appDeviceRegistration(sabre_ws.cl_app_remoteCommandsrcmd_appDeviceRegistrationDataClass remoteRequest) {
        return base.Channel.sab_appDeviceRegistration(remoteRequest);
    }
    
    public System.Threading.Tasks.Task<sabre_ws.cl_app_remoteCommandsrcmd_appDeviceRegistrationDataResponseClass> sab_appDeviceRegistrationAsync(sabre_ws.cl_app_remoteCommandsrcmd_appDeviceRegistrationDataClass remoteRequest) {
        return base.Channel.sab_appDeviceRegistrationAsync(remoteRequest);
    }
}

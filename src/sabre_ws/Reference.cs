namespace ixraLix.sabre_ws {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1087.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.datacontract.org/2004/07/sabreServiceApp")]
    public partial class sabws_NODERegistrationClass : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string login_guidField;
        
        private string node_credential_1Field;
        
        private string node_credential_2Field;
        
        private string node_descriptionField;
        
        private string node_guidField;
        
        private string node_nameField;
        
        private string node_typeField;
        
        private string service_tokenField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1087.0")]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1087.0")]
        public string login_guid {
            get {
                return this.login_guidField;
            }
            set {
                this.login_guidField = value;
                this.RaisePropertyChanged("login_guid");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1087.0")]
        public string node_credential_1 {
            get {
                return this.node_credential_1Field;
            }
            set {
                this.node_credential_1Field = value;
                this.RaisePropertyChanged("node_credential_1");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1087.0")]
        public string node_credential_2 {
            get {
                return this.node_credential_2Field;
            }
            set {
                this.node_credential_2Field = value;
                this.RaisePropertyChanged("node_credential_2");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1087.0")]
        public string node_description {
            get {
                return this.node_descriptionField;
            }
            set {
                this.node_descriptionField = value;
                this.RaisePropertyChanged("node_description");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1087.0")]
        public string node_guid {
            get {
                return this.node_guidField;
            }
            set {
                this.node_guidField = value;
                this.RaisePropertyChanged("node_guid");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1087.0")]
        public string node_name {
            get {
                return this.node_nameField;
            }
            set {
                this.node_nameField = value;
                this.RaisePropertyChanged("node_name");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1087.0")]
        public string node_type {
            get {
                return this.node_typeField;
            }
            set {
                this.node_typeField = value;
                this.RaisePropertyChanged("node_type");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1087.0")]
        public string service_token {
            get {
                return this.service_tokenField;
            }
            set {
                this.service_tokenField = value;
                this.RaisePropertyChanged("service_token");
            }
        }
        
        /// <remarks/>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1087.0")]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1087.0")]
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="sabre_service_interface")]
    public interface sabre_service_interface {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_nodeRegistration", ReplyAction="http://tempuri.org/sabre_service_interface/sab_nodeRegistrationResponse")]
        string sab_nodeRegistration(ixraLix.sabre_ws.sabws_NODERegistrationClass registrationData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_nodeRegistration", ReplyAction="http://tempuri.org/sabre_service_interface/sab_nodeRegistrationResponse")]
        System.Threading.Tasks.Task<string> sab_nodeRegistrationAsync(ixraLix.sabre_ws.sabws_NODERegistrationClass registrationData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_nodeRegisterRemoteAccess", ReplyAction="http://tempuri.org/sabre_service_interface/sab_nodeRegisterRemoteAccessResponse")]
        ixraLix.sabre_ws.cl_node_remoteCommandsrcmd_nodeRegisterRemoteAccessResponseClass sab_nodeRegisterRemoteAccess(ixraLix.sabre_ws.cl_node_remoteCommandsrcmd_nodeRegisterRemoteAccessClass registrationData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_nodeRegisterRemoteAccess", ReplyAction="http://tempuri.org/sabre_service_interface/sab_nodeRegisterRemoteAccessResponse")]
        System.Threading.Tasks.Task<ixraLix.sabre_ws.cl_node_remoteCommandsrcmd_nodeRegisterRemoteAccessResponseClass> sab_nodeRegisterRemoteAccessAsync(ixraLix.sabre_ws.cl_node_remoteCommandsrcmd_nodeRegisterRemoteAccessClass registrationData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_node_conf_new", ReplyAction="http://tempuri.org/sabre_service_interface/sab_node_conf_newResponse")]
        string sab_node_conf_new(ixraLix.sabre_ws.sabws_NODE_configDataClass nodeConfData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_node_conf_new", ReplyAction="http://tempuri.org/sabre_service_interface/sab_node_conf_newResponse")]
        System.Threading.Tasks.Task<string> sab_node_conf_newAsync(ixraLix.sabre_ws.sabws_NODE_configDataClass nodeConfData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_node_conf_delete", ReplyAction="http://tempuri.org/sabre_service_interface/sab_node_conf_deleteResponse")]
        string sab_node_conf_delete(ixraLix.sabre_ws.sabws_NODE_configDataClass nodeConfData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_node_conf_delete", ReplyAction="http://tempuri.org/sabre_service_interface/sab_node_conf_deleteResponse")]
        System.Threading.Tasks.Task<string> sab_node_conf_deleteAsync(ixraLix.sabre_ws.sabws_NODE_configDataClass nodeConfData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_node_conf_change", ReplyAction="http://tempuri.org/sabre_service_interface/sab_node_conf_changeResponse")]
        string sab_node_conf_change(ixraLix.sabre_ws.sabws_NODE_configDataClass nodeConfData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_node_conf_change", ReplyAction="http://tempuri.org/sabre_service_interface/sab_node_conf_changeResponse")]
        System.Threading.Tasks.Task<string> sab_node_conf_changeAsync(ixraLix.sabre_ws.sabws_NODE_configDataClass nodeConfData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_node_conf_get", ReplyAction="http://tempuri.org/sabre_service_interface/sab_node_conf_getResponse")]
        string sab_node_conf_get(ixraLix.sabre_ws.sabws_NODE_configDataClass nodeConfData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_node_conf_get", ReplyAction="http://tempuri.org/sabre_service_interface/sab_node_conf_getResponse")]
        System.Threading.Tasks.Task<string> sab_node_conf_getAsync(ixraLix.sabre_ws.sabws_NODE_configDataClass nodeConfData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_gpsDataLogger", ReplyAction="http://tempuri.org/sabre_service_interface/sab_gpsDataLoggerResponse")]
        string sab_gpsDataLogger(ixraLix.sabre_ws.sabws_GPSDataLoggerClass gpsData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_gpsDataLogger", ReplyAction="http://tempuri.org/sabre_service_interface/sab_gpsDataLoggerResponse")]
        System.Threading.Tasks.Task<string> sab_gpsDataLoggerAsync(ixraLix.sabre_ws.sabws_GPSDataLoggerClass gpsData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_tempDataLogger", ReplyAction="http://tempuri.org/sabre_service_interface/sab_tempDataLoggerResponse")]
        string sab_tempDataLogger(ixraLix.sabre_ws.sabws_TEMPDataLoggerClass tempData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_tempDataLogger", ReplyAction="http://tempuri.org/sabre_service_interface/sab_tempDataLoggerResponse")]
        System.Threading.Tasks.Task<string> sab_tempDataLoggerAsync(ixraLix.sabre_ws.sabws_TEMPDataLoggerClass tempData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_node_getLastTEMP", ReplyAction="http://tempuri.org/sabre_service_interface/sab_node_getLastTEMPResponse")]
        string sab_node_getLastTEMP(ixraLix.sabre_ws.sabws_NODE_getLastTEMPClass tempRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_node_getLastTEMP", ReplyAction="http://tempuri.org/sabre_service_interface/sab_node_getLastTEMPResponse")]
        System.Threading.Tasks.Task<string> sab_node_getLastTEMPAsync(ixraLix.sabre_ws.sabws_NODE_getLastTEMPClass tempRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_node_getLastGPS", ReplyAction="http://tempuri.org/sabre_service_interface/sab_node_getLastGPSResponse")]
        string sab_node_getLastGPS(ixraLix.sabre_ws.sabws_NODE_getLastGPSClass gpsRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_node_getLastGPS", ReplyAction="http://tempuri.org/sabre_service_interface/sab_node_getLastGPSResponse")]
        System.Threading.Tasks.Task<string> sab_node_getLastGPSAsync(ixraLix.sabre_ws.sabws_NODE_getLastGPSClass gpsRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_nodeCheckForRemoteCommands", ReplyAction="http://tempuri.org/sabre_service_interface/sab_nodeCheckForRemoteCommandsResponse")]
        ixraLix.sabre_ws.cl_node_remoteCommandsrcmd_nodeCheckRemoteCommandsResponseClass sab_nodeCheckForRemoteCommands(ixraLix.sabre_ws.cl_node_remoteCommandsrcmd_nodeCheckRemoteCommandsClass remoteRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_nodeCheckForRemoteCommands", ReplyAction="http://tempuri.org/sabre_service_interface/sab_nodeCheckForRemoteCommandsResponse")]
        System.Threading.Tasks.Task<ixraLix.sabre_ws.cl_node_remoteCommandsrcmd_nodeCheckRemoteCommandsResponseClass> sab_nodeCheckForRemoteCommandsAsync(ixraLix.sabre_ws.cl_node_remoteCommandsrcmd_nodeCheckRemoteCommandsClass remoteRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_nodePostRemoteCommandStatus", ReplyAction="http://tempuri.org/sabre_service_interface/sab_nodePostRemoteCommandStatusResponse")]
        ixraLix.sabre_ws.cl_node_remoteCommandsrcmd_nodePostRemoteCommandStatusResponseClass sab_nodePostRemoteCommandStatus(ixraLix.sabre_ws.cl_node_remoteCommandsrcmd_nodePostRemoteCommandStatusClass remoteCommandResult);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_nodePostRemoteCommandStatus", ReplyAction="http://tempuri.org/sabre_service_interface/sab_nodePostRemoteCommandStatusResponse")]
        System.Threading.Tasks.Task<ixraLix.sabre_ws.cl_node_remoteCommandsrcmd_nodePostRemoteCommandStatusResponseClass> sab_nodePostRemoteCommandStatusAsync(ixraLix.sabre_ws.cl_node_remoteCommandsrcmd_nodePostRemoteCommandStatusClass remoteCommandResult);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_appSendRemoteCommand", ReplyAction="http://tempuri.org/sabre_service_interface/sab_appSendRemoteCommandResponse")]
        ixraLix.sabre_ws.cl_app_remoteCommandsrcmd_appSendRemoteCommandResponseClass sab_appSendRemoteCommand(ixraLix.sabre_ws.cl_app_remoteCommandsrcmd_appSendRemoteCommandClass remoteCommand);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_appSendRemoteCommand", ReplyAction="http://tempuri.org/sabre_service_interface/sab_appSendRemoteCommandResponse")]
        System.Threading.Tasks.Task<ixraLix.sabre_ws.cl_app_remoteCommandsrcmd_appSendRemoteCommandResponseClass> sab_appSendRemoteCommandAsync(ixraLix.sabre_ws.cl_app_remoteCommandsrcmd_appSendRemoteCommandClass remoteCommand);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_appGetRemoteCommandResult", ReplyAction="http://tempuri.org/sabre_service_interface/sab_appGetRemoteCommandResultResponse")]
        ixraLix.sabre_ws.cl_app_remoteCommandsrcmd_appGetRemoteCommandResultResponseClass sab_appGetRemoteCommandResult(ixraLix.sabre_ws.cl_app_remoteCommandsrcmd_appGetRemoteCommandResultClass remoteRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_appGetRemoteCommandResult", ReplyAction="http://tempuri.org/sabre_service_interface/sab_appGetRemoteCommandResultResponse")]
        System.Threading.Tasks.Task<ixraLix.sabre_ws.cl_app_remoteCommandsrcmd_appGetRemoteCommandResultResponseClass> sab_appGetRemoteCommandResultAsync(ixraLix.sabre_ws.cl_app_remoteCommandsrcmd_appGetRemoteCommandResultClass remoteRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_appDeviceRegistration", ReplyAction="http://tempuri.org/sabre_service_interface/sab_appDeviceRegistrationResponse")]
        ixraLix.sabre_ws.cl_app_remoteCommandsrcmd_appDeviceRegistrationDataResponseClass sab_appDeviceRegistration(ixraLix.sabre_ws.cl_app_remoteCommandsrcmd_appDeviceRegistrationDataClass remoteRequest);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sabre_service_interface/sab_appDeviceRegistration", ReplyAction="http://tempuri.org/sabre_service_interface/sab_appDeviceRegistrationResponse")]
        System.Threading.Tasks.Task<ixraLix.sabre_ws.cl_app_remoteCommandsrcmd_appDeviceRegistrationDataResponseClass> sab_appDeviceRegistrationAsync(ixraLix.sabre_ws.cl_app_remoteCommandsrcmd_appDeviceRegistrationDataClass remoteRequest);
    }
}

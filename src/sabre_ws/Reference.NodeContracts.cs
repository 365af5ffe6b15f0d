namespace ixraLix.sabre_ws {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="sabws_NODE_configDataClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    public partial class sabws_NODE_configDataClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string Node_activationStatusField;

        private string Node_default_config_XMLField;

        private string Node_guidField;

        private string Node_hardwareAddressField;

        private string Node_macAddress_lanField;

        private string Node_macAddress_wifiField;

        private string Node_nameField;

        private string Node_registrationStatusField;

        private string Node_serialNumberField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_activationStatus {
            get {
                return this.Node_activationStatusField;
            }
            set {
                this.Node_activationStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_default_config_XML {
            get {
                return this.Node_default_config_XMLField;
            }
            set {
                this.Node_default_config_XMLField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_guid {
            get {
                return this.Node_guidField;
            }
            set {
                this.Node_guidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_hardwareAddress {
            get {
                return this.Node_hardwareAddressField;
            }
            set {
                this.Node_hardwareAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_macAddress_lan {
            get {
                return this.Node_macAddress_lanField;
            }
            set {
                this.Node_macAddress_lanField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_macAddress_wifi {
            get {
                return this.Node_macAddress_wifiField;
            }
            set {
                this.Node_macAddress_wifiField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_name {
            get {
                return this.Node_nameField;
            }
            set {
                this.Node_nameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_registrationStatus {
            get {
                return this.Node_registrationStatusField;
            }
            set {
                this.Node_registrationStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_serialNumber {
            get {
                return this.Node_serialNumberField;
            }
            set {
                this.Node_serialNumberField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="sabws_GPSDataLoggerClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    public partial class sabws_GPSDataLoggerClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string G_altitudeField;

        private string G_altitudeUnitField;

        private string G_dateStampField;

        private string G_degreeOfPrecisionField;

        private string G_fix_typeField;

        private string G_latitudeField;

        private string G_latitudeNSField;

        private string G_longitudeField;

        private string G_longitudeEWField;

        private string G_magVariationField;

        private string G_numOfSatsField;

        private string G_speedField;

        private string G_trackField;

        private string G_utcField;

        private string Node_dateTimeField;

        private string Node_guidField;

        private string Node_nameField;

        private string Node_registrationGuidField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_altitude {
            get {
                return this.G_altitudeField;
            }
            set {
                this.G_altitudeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_altitudeUnit {
            get {
                return this.G_altitudeUnitField;
            }
            set {
                this.G_altitudeUnitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_dateStamp {
            get {
                return this.G_dateStampField;
            }
            set {
                this.G_dateStampField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_degreeOfPrecision {
            get {
                return this.G_degreeOfPrecisionField;
            }
            set {
                this.G_degreeOfPrecisionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_fix_type {
            get {
                return this.G_fix_typeField;
            }
            set {
                this.G_fix_typeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_latitude {
            get {
                return this.G_latitudeField;
            }
            set {
                this.G_latitudeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_latitudeNS {
            get {
                return this.G_latitudeNSField;
            }
            set {
                this.G_latitudeNSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_longitude {
            get {
                return this.G_longitudeField;
            }
            set {
                this.G_longitudeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_longitudeEW {
            get {
                return this.G_longitudeEWField;
            }
            set {
                this.G_longitudeEWField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_magVariation {
            get {
                return this.G_magVariationField;
            }
            set {
                this.G_magVariationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_numOfSats {
            get {
                return this.G_numOfSatsField;
            }
            set {
                this.G_numOfSatsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_speed {
            get {
                return this.G_speedField;
            }
            set {
                this.G_speedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_track {
            get {
                return this.G_trackField;
            }
            set {
                this.G_trackField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string G_utc {
            get {
                return this.G_utcField;
            }
            set {
                this.G_utcField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_dateTime {
            get {
                return this.Node_dateTimeField;
            }
            set {
                this.Node_dateTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_guid {
            get {
                return this.Node_guidField;
            }
            set {
                this.Node_guidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_name {
            get {
                return this.Node_nameField;
            }
            set {
                this.Node_nameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_registrationGuid {
            get {
                return this.Node_registrationGuidField;
            }
            set {
                this.Node_registrationGuidField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="sabws_TEMPDataLoggerClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    public partial class sabws_TEMPDataLoggerClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string Node_dateTimeField;

        private string Node_guidField;

        private string Node_nameField;

        private string Node_registrationGuidField;

        private string Temp_degreesCelciusField;

        private string Temp_degreesFahrenheitField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_dateTime {
            get {
                return this.Node_dateTimeField;
            }
            set {
                this.Node_dateTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_guid {
            get {
                return this.Node_guidField;
            }
            set {
                this.Node_guidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_name {
            get {
                return this.Node_nameField;
            }
            set {
                this.Node_nameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node_registrationGuid {
            get {
                return this.Node_registrationGuidField;
            }
            set {
                this.Node_registrationGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Temp_degreesCelcius {
            get {
                return this.Temp_degreesCelciusField;
            }
            set {
                this.Temp_degreesCelciusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Temp_degreesFahrenheit {
            get {
                return this.Temp_degreesFahrenheitField;
            }
            set {
                this.Temp_degreesFahrenheitField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="sabws_NODE_getLastTEMPClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    public partial class sabws_NODE_getLastTEMPClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="sabws_NODE_getLastGPSClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    public partial class sabws_NODE_getLastGPSClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="cl_node_remoteCommands.rcmd_nodeRegisterRemoteAccessClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    public partial class cl_node_remoteCommandsrcmd_nodeRegisterRemoteAccessClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="cl_node_remoteCommands.rcmd_nodeRegisterRemoteAccessResponseClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    public partial class cl_node_remoteCommandsrcmd_nodeRegisterRemoteAccessResponseClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="cl_node_remoteCommands.rcmd_nodeCheckRemoteCommandsClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    public partial class cl_node_remoteCommandsrcmd_nodeCheckRemoteCommandsClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="cl_node_remoteCommands.rcmd_nodeCheckRemoteCommandsResponseClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    public partial class cl_node_remoteCommandsrcmd_nodeCheckRemoteCommandsResponseClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string Cmd_datetimeField;
        
        private string Cmd_guidField;
        
        private string Cmd_messageField;
        
        private string Cmd_nodeGuidField;
        
        private string Cmd_remainingField;
        
        private string Cmd_resultField;
        
        private string Cmd_senderGuidField;
        
        private string Cmd_statusField;
        
        private string Cmd_streamField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_datetime {
            get {
                return this.Cmd_datetimeField;
            }
            set {
                this.Cmd_datetimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_guid {
            get {
                return this.Cmd_guidField;
            }
            set {
                this.Cmd_guidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_message {
            get {
                return this.Cmd_messageField;
            }
            set {
                this.Cmd_messageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_nodeGuid {
            get {
                return this.Cmd_nodeGuidField;
            }
            set {
                this.Cmd_nodeGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_remaining {
            get {
                return this.Cmd_remainingField;
            }
            set {
                this.Cmd_remainingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_result {
            get {
                return this.Cmd_resultField;
            }
            set {
                this.Cmd_resultField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_senderGuid {
            get {
                return this.Cmd_senderGuidField;
            }
            set {
                this.Cmd_senderGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_status {
            get {
                return this.Cmd_statusField;
            }
            set {
                this.Cmd_statusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_stream {
            get {
                return this.Cmd_streamField;
            }
            set {
                this.Cmd_streamField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="cl_node_remoteCommands.rcmd_nodePostRemoteCommandStatusClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    public partial class cl_node_remoteCommandsrcmd_nodePostRemoteCommandStatusClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string Cmd_guidField;
        
        private string Cmd_nodeGuidField;
        
        private string Cmd_resultMessageField;
        
        private string Cmd_senderGuidField;
        
        private string Cmd_statusField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_guid {
            get {
                return this.Cmd_guidField;
            }
            set {
                this.Cmd_guidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_nodeGuid {
            get {
                return this.Cmd_nodeGuidField;
            }
            set {
                this.Cmd_nodeGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_resultMessage {
            get {
                return this.Cmd_resultMessageField;
            }
            set {
                this.Cmd_resultMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_senderGuid {
            get {
                return this.Cmd_senderGuidField;
            }
            set {
                this.Cmd_senderGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_status {
            get {
                return this.Cmd_statusField;
            }
            set {
                this.Cmd_statusField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="cl_node_remoteCommands.rcmd_nodePostRemoteCommandStatusResponseClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    public partial class cl_node_remoteCommandsrcmd_nodePostRemoteCommandStatusResponseClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
}

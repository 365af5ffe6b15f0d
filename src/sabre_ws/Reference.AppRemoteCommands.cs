/*
 * Defines six data contracts for messages exchanged with the sabre_ws service. They form three
 * pairs whose contract names differ only by a Response suffix: sending a remote command, fetching
 * a command's result, and sending device registration data. Each class holds string properties
 * over private backing fields and has no logic, checks or parsing, so every value, including dates
 * and GUIDs, travels as raw text. DataContractSerializer maps each [DataMember] property to an XML
 * element, while the [Serializable], [OptionalField] and [NonSerialized] markings govern the
 * separate field-based formatter path. ExtensionData keeps unrecognised elements, so a
 * read-modify-write round trip does not drop members these classes do not declare.
 */
namespace ixraLix.sabre_ws {
    using System.Runtime.Serialization;
    using System;


    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="cl_app_remoteCommands.rcmd_appSendRemoteCommandClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    [global::System.SerializableAttribute()]
    public partial class cl_app_remoteCommandsrcmd_appSendRemoteCommandClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Marked NonSerialized so field-based formatters skip it. Only the data contract path uses
        /// it, and there the serializer fills it with elements that match no member of this class.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// OptionalField lets a field-based formatter read a stream that lacks this field without
        /// throwing, leaving the field null. Every backing field in these classes follows the same
        /// pattern.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_appRegistrationGuidField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_datetimeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_nodeGuidField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_pskField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_statusField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_streamField;
        
        /// <summary>
        /// Implements IExtensibleDataObject. On deserialization, unknown elements land here, and on
        /// serialization they are written back out, so forwarding the same instance keeps them.
        /// Setting this to null discards them.
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// DataMember with no Name uses the property name as the element name. With no Order, the
        /// serializer writes members alphabetically, so Cmd_appRegistrationGuid goes first and
        /// Cmd_stream last, whatever the source order. IsRequired defaults to false, so an absent
        /// element simply leaves this null.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_appRegistrationGuid {
            get {
                return this.Cmd_appRegistrationGuidField;
            }
            set {
                this.Cmd_appRegistrationGuidField = value;
            }
        }
        
        /// <summary>
        /// Cmd_datetime is a string, not a DateTime. The serializer neither parses nor checks it,
        /// so its format is whatever the sender writes, and both sides must agree on it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_datetime {
            get {
                return this.Cmd_datetimeField;
            }
            set {
                this.Cmd_datetimeField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_nodeGuid {
            get {
                return this.Cmd_nodeGuidField;
            }
            set {
                this.Cmd_nodeGuidField = value;
            }
        }
        
        /// <summary>
        /// Cmd_psk appears under the same name in the get-result request, and Reg_psk appears in
        /// the registration request. Each class holds its own copy, and nothing here links the
        /// values.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_psk {
            get {
                return this.Cmd_pskField;
            }
            set {
                this.Cmd_pskField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_status {
            get {
                return this.Cmd_statusField;
            }
            set {
                this.Cmd_statusField = value;
            }
        }
        
        /// <summary>
        /// The contract carries Cmd_stream as text, so a payload that is not already text must be
        /// encoded by the caller before it is assigned here.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_stream {
            get {
                return this.Cmd_streamField;
            }
            set {
                // Setters store the value as given: null, empty or repeated values are all
                // accepted. With the default EmitDefaultValue, a null string is still written, as
                // an element marked nil.
                this.Cmd_streamField = value;
            }
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="cl_app_remoteCommands.rcmd_appSendRemoteCommandResponseClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    [global::System.SerializableAttribute()]
    public partial class cl_app_remoteCommandsrcmd_appSendRemoteCommandResponseClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Each contract has its own extension holder, so unknown data read into one message never
        /// carries over into another instance.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_guidField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_messageField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_resultField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Cmd_guid is the one member this response shares by name with the get-result request
        /// below. The classes do not reference each other, so copying the value across is left to
        /// the caller.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_guid {
            get {
                return this.Cmd_guidField;
            }
            set {
                this.Cmd_guidField = value;
            }
        }
        
        /// <summary>
        /// Alphabetical order puts Cmd_guid, Cmd_message and Cmd_result on the wire in that
        /// sequence. If the service's contract sorts differently, the data contract reader treats
        /// out-of-order elements as unknown, sending them to ExtensionData instead of setting the
        /// property.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_message {
            get {
                return this.Cmd_messageField;
            }
            set {
                this.Cmd_messageField = value;
            }
        }
        
        /// <summary>
        /// Cmd_result is a string rather than a bool or enum, so success or failure must be found
        /// by comparing text; nothing here defines the accepted values.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_result {
            get {
                return this.Cmd_resultField;
            }
            set {
                this.Cmd_resultField = value;
            }
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="cl_app_remoteCommands.rcmd_appGetRemoteCommandResultClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    [global::System.SerializableAttribute()]
    public partial class cl_app_remoteCommandsrcmd_appGetRemoteCommandResultClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// The Name in the DataContract attribute, not the CLR class name, is what appears on the
        /// wire. The class can be renamed freely, but the Name and Namespace strings must keep
        /// matching the service's contract.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_appRegistrationGuidField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_guidField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_pskField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// This request repeats Cmd_appRegistrationGuid and Cmd_psk from the send request, adding
        /// Cmd_guid in place of the node, status, date and stream members.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_appRegistrationGuid {
            get {
                return this.Cmd_appRegistrationGuidField;
            }
            set {
                this.Cmd_appRegistrationGuidField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_guid {
            get {
                return this.Cmd_guidField;
            }
            set {
                this.Cmd_guidField = value;
            }
        }
        
        /// <summary>
        /// On the wire, Cmd_psk sorts after Cmd_appRegistrationGuid and Cmd_guid, so it is the last
        /// of the three elements.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_psk {
            get {
                return this.Cmd_pskField;
            }
            set {
                this.Cmd_pskField = value;
            }
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="cl_app_remoteCommands.rcmd_appGetRemoteCommandResultResponseClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    [global::System.SerializableAttribute()]
    public partial class cl_app_remoteCommandsrcmd_appGetRemoteCommandResultResponseClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// This response declares four optional members, and any of them may come back null if the
        /// service omits the element.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_messageField;
        
        /// <summary>
        /// Cmd_responseStream and Cmd_stream are separate elements. The class does not tie them
        /// together, so reading one says nothing about whether the other is filled.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_responseStreamField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_resultField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cmd_streamField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_message {
            get {
                return this.Cmd_messageField;
            }
            set {
                this.Cmd_messageField = value;
            }
        }
        
        /// <summary>
        /// Cmd_responseStream sorts between Cmd_message and Cmd_result, so the wire order is
        /// Cmd_message, Cmd_responseStream, Cmd_result, Cmd_stream.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_responseStream {
            get {
                return this.Cmd_responseStreamField;
            }
            set {
                this.Cmd_responseStreamField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_result {
            get {
                return this.Cmd_resultField;
            }
            set {
                this.Cmd_resultField = value;
            }
        }
        
        /// <summary>
        /// Like every member here, this string is returned exactly as deserialized, with no
        /// trimming or decoding.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cmd_stream {
            get {
                return this.Cmd_streamField;
            }
            set {
                this.Cmd_streamField = value;
            }
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="cl_app_remoteCommands.rcmd_appDeviceRegistrationDataClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    [global::System.SerializableAttribute()]
    public partial class cl_app_remoteCommandsrcmd_appDeviceRegistrationDataClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Extension holder for the registration request, which has the most members of the six
        /// classes: eight strings.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Reg_FCMToken sorts first because ordinal comparison places the uppercase "FCM" before
        /// the lowercase letters that follow "Reg_" in the other names.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Reg_FCMTokenField;
        
        /// <summary>
        /// Version fields are plain strings, so comparing them by version has to be done by the
        /// caller; string comparison would, for example, place "10" before "9".
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Reg_applicationVersionField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Reg_deviceGuidField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Reg_deviceOSField;
        
        /// <summary>
        /// Reg_deviceRegistrationGuid is also present in the registration response. A request may
        /// leave it null, and the service's reply can supply a value through the response member of
        /// the same name.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Reg_deviceRegistrationGuidField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Reg_deviceTypeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Reg_deviceVersionField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Reg_pskField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Reg_FCMToken {
            get {
                return this.Reg_FCMTokenField;
            }
            set {
                this.Reg_FCMTokenField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Reg_applicationVersion {
            get {
                return this.Reg_applicationVersionField;
            }
            set {
                this.Reg_applicationVersionField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Reg_deviceGuid {
            get {
                return this.Reg_deviceGuidField;
            }
            set {
                this.Reg_deviceGuidField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Reg_deviceOS {
            get {
                return this.Reg_deviceOSField;
            }
            set {
                this.Reg_deviceOSField = value;
            }
        }
        
        /// <summary>
        /// The property has the same name as its counterpart in the response class, but the two are
        /// distinct members of distinct contracts, and nothing copies one to the other.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Reg_deviceRegistrationGuid {
            get {
                return this.Reg_deviceRegistrationGuidField;
            }
            set {
                this.Reg_deviceRegistrationGuidField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Reg_deviceType {
            get {
                return this.Reg_deviceTypeField;
            }
            set {
                this.Reg_deviceTypeField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Reg_deviceVersion {
            get {
                return this.Reg_deviceVersionField;
            }
            set {
                this.Reg_deviceVersionField = value;
            }
        }
        
        /// <summary>
        /// Reg_psk sorts last among the eight members, so it is the final element written for this
        /// contract.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Reg_psk {
            get {
                return this.Reg_pskField;
            }
            set {
                this.Reg_pskField = value;
            }
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="cl_app_remoteCommands.rcmd_appDeviceRegistrationDataResponseClass", Namespace="http://schemas.datacontract.org/2004/07/sabre_ws")]
    [global::System.SerializableAttribute()]
    public partial class cl_app_remoteCommandsrcmd_appDeviceRegistrationDataResponseClass : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// The registration response carries three optional strings, ordered on the wire as
        /// Reg_deviceRegistrationGuid, Reg_message, Reg_result.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Reg_deviceRegistrationGuidField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Reg_messageField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Reg_resultField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// A null here after deserialization means the element was absent or marked nil; the
        /// contract cannot tell those two cases apart.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Reg_deviceRegistrationGuid {
            get {
                return this.Reg_deviceRegistrationGuidField;
            }
            set {
                this.Reg_deviceRegistrationGuidField = value;
            }
        }
        
        /// <summary>
        /// Reg_message is free text. Nothing in the contract links it to Reg_result beyond sharing
        /// the same response.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Reg_message {
            get {
                return this.Reg_messageField;
            }
            set {
                this.Reg_messageField = value;
            }
        }
        
        /// <summary>
        /// Reg_result is a string, so the caller decides success by comparing text, just as with
        /// Cmd_result in the command responses.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Reg_result {
            get {
                return this.Reg_resultField;
            }
            set {
                // The setter assigns without checks, so a caller can overwrite a deserialized
                // result before the object is passed on or serialized again.
                this.Reg_resultField = value;
            }
        }
    }
}

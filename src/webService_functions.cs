/*
 * Calls a SOAP web service. Each wcf_ method builds a fresh client, fills a request object and
 * sends it. A non-"OK" reply or any exception becomes a response whose result is "ERROR", and the
 * client is aborted in finally. The two remote-command calls encrypt the app registration GUID,
 * plus the node or command GUID, with encr_encrypt_CBC and attach encr_getPSK. Device registration
 * instead sends device details and the current Firebase token as plain fields. Two Firebase
 * services hook in: a token refresh repeats device registration when a registration GUID is
 * already stored, and an incoming message's TTL, BDY and TAG entries go to cl_notification for
 * parsing.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using ixraLix.sabre_ws;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using Java.Lang;
using Firebase.Iid;
using Firebase.Messaging;
using static ixraLix.cl_dataStructures;

namespace ixraLix {
    public class cl_webService {
        /// <summary>
        /// Replaced by sabre_webservice_init at the start of every call and aborted at its end, so
        /// one instance must not run two calls at once.
        /// </summary>
        private sabre_service_interfaceClient _sabreWebServiceClient;

        public cl_webService() { }

        /// <summary>
        /// Raises the received message limit to 64 MiB (67108864 bytes), the array length quota to
        /// one below int.MaxValue, and the string content quota to 5 MiB. The endpoint comes from
        /// SABRE_WS_URL when that variable is set, otherwise from the fixed default.
        /// </summary>
        private void sabre_webservice_init()
        {
            var myBinding = new BasicHttpBinding {
                Name = "basicHttpsBinding", MaxReceivedMessageSize = 67108864
            };
            myBinding.ReaderQuotas = new XmlDictionaryReaderQuotas
            {
                MaxArrayLength = 2147483646,
                MaxStringContentLength = 5242880
            };
            
            var myEndpoint = new EndpointAddress(System.Environment.GetEnvironmentVariable("SABRE_WS_URL") ?? "https://remote-service.example:49919/sabre_service.svc/soap");
            // An "http" scheme turns security off. Any other scheme, such as https, uses Transport
            // mode, which requires TLS on the endpoint.
            myBinding.Security.Mode = myEndpoint.Uri.Scheme == "http" ? BasicHttpSecurityMode.None : BasicHttpSecurityMode.Transport;
            _sabreWebServiceClient = new sabre_ws.sabre_service_interfaceClient(myBinding, myEndpoint);
        }

        /// <summary>
        /// Sends one registration with fixed field values and no try/catch, so a failure propagates
        /// to the caller. The response is not returned.
        /// </summary>
        public void sabre_webservice_test() {
            sabre_webservice_init();
            cl_app_remoteCommandsrcmd_appDeviceRegistrationDataClass _data = new cl_app_remoteCommandsrcmd_appDeviceRegistrationDataClass();
            cl_app_remoteCommandsrcmd_appDeviceRegistrationDataResponseClass _dataResponse = new cl_app_remoteCommandsrcmd_appDeviceRegistrationDataResponseClass();
            
            _data.Reg_applicationVersion = "1";
            _data.Reg_deviceGuid = "2";
            _data.Reg_deviceOS = "3";
            _data.Reg_deviceRegistrationGuid = "";
            _data.Reg_deviceType = "TABLET";
            _data.Reg_deviceVersion = "ver";
            _data.Reg_FCMToken = "123456";
            _data.Reg_psk = "12345";

            _dataResponse = _sabreWebServiceClient.sab_appDeviceRegistration(_data);
            _sabreWebServiceClient.Abort();
        }

        /// <summary>
        /// Returns result "OK" with the server's command GUID and message. Otherwise it returns
        /// "ERROR" with the message of whichever step failed: either encryption, or the server's
        /// Cmd_result check.
        /// </summary>
        public wcf_sendRemoteCommandResponse wcf_sendRemoteCommand(string _cmdStream, string _nodeGuid) {
            wcf_sendRemoteCommandResponse ret = new wcf_sendRemoteCommandResponse();

            cl_app_remoteCommandsrcmd_appSendRemoteCommandClass _data = new cl_app_remoteCommandsrcmd_appSendRemoteCommandClass();
            cl_app_remoteCommandsrcmd_appSendRemoteCommandResponseClass _dataResponse = new cl_app_remoteCommandsrcmd_appSendRemoteCommandResponseClass();

            sabre_webservice_init();

            cl_genFunctions _genFunctions = new cl_genFunctions();
            string _encryptedNodeGuid = string.Empty;
            string _encryptedAppRegistrationGuid = string.Empty;

            string _encryptResult = string.Empty;
            try {
                // encr_encrypt_CBC reports through its return value. Anything other than "OK" is
                // error text, which is rethrown so the catch records it. The ciphertext comes back
                // through the ref argument.
                _encryptResult = _genFunctions.encr_encrypt_CBC(act_dashboard.remoteAccessRegistrationGUID, "YOUR_ENCRYPTION_KEY", "YOUR_ENCRYPTION_IV", ref _encryptedAppRegistrationGuid);
                if (_encryptResult != "OK") {
                    throw new System.Exception(_encryptResult);
                }
                _data.Cmd_appRegistrationGuid = _encryptedAppRegistrationGuid;
                _encryptResult = _genFunctions.encr_encrypt_CBC(_nodeGuid, "YOUR_ENCRYPTION_KEY", "YOUR_ENCRYPTION_IV", ref _encryptedNodeGuid);
                if (_encryptResult != "OK") {
                    throw new System.Exception(_encryptResult);
                }
                _data.Cmd_nodeGuid = _encryptedNodeGuid;

                // Local time, formatted as day/abbreviated month/year with a 24-hour clock. The
                // month name follows the current culture.
                _data.Cmd_datetime = System.DateTime.Now.ToString("dd/MMM/yyyy HH:mm:ss");
                _data.Cmd_psk = _genFunctions.encr_getPSK();
                _data.Cmd_status = "VALID";
                // The command stream itself is sent as given, without encryption.
                _data.Cmd_stream = _cmdStream;

                _dataResponse = _sabreWebServiceClient.sab_appSendRemoteCommand(_data);
                // A server-side failure is thrown with the server's message, so callers see that
                // text in ret.message.
                if (_dataResponse.Cmd_result != "OK") {
                    throw new System.Exception(_dataResponse.Cmd_message);
                }

                ret.result = "OK";
                ret.cmd_guid = _dataResponse.Cmd_guid;
                ret.message = _dataResponse.Cmd_message;
            }
            catch (System.Exception _err) {
                ret.result = "ERROR";
                ret.message = _err.Message;
                // On error, cmd_guid is an empty string rather than null.
                ret.cmd_guid = string.Empty;
            }
            finally {
                _sabreWebServiceClient.Abort();     // the call is over: release its channel
            }
            return ret;
        }

        /// <summary>
        /// Follows the same flow as wcf_sendRemoteCommand, but encrypts the command GUID instead of
        /// the node GUID. On success both the command stream and the response stream are returned.
        /// On error both are empty strings.
        /// </summary>
        public wcf_getRemoteCommandResponse wcf_getRemoteCommandResult(string _cmdGuid) {
            wcf_getRemoteCommandResponse ret = new wcf_getRemoteCommandResponse();

            cl_app_remoteCommandsrcmd_appGetRemoteCommandResultClass _data = new cl_app_remoteCommandsrcmd_appGetRemoteCommandResultClass();
            cl_app_remoteCommandsrcmd_appGetRemoteCommandResultResponseClass _dataResponse = new cl_app_remoteCommandsrcmd_appGetRemoteCommandResultResponseClass();
            
            sabre_webservice_init();

            cl_genFunctions _genFunctions = new cl_genFunctions();
            string _encryptedCmdGuid = string.Empty;
            string _encryptedAppRegistrationGuid = string.Empty;

            string _encryptResult = string.Empty;
            try
            {
                _encryptResult = _genFunctions.encr_encrypt_CBC(act_dashboard.remoteAccessRegistrationGUID, "YOUR_ENCRYPTION_KEY", "YOUR_ENCRYPTION_IV", ref _encryptedAppRegistrationGuid);
                if (_encryptResult != "OK")
                {
                    throw new System.Exception(_encryptResult);
                }
                _data.Cmd_appRegistrationGuid = _encryptedAppRegistrationGuid;

                _encryptResult = _genFunctions.encr_encrypt_CBC(_cmdGuid, "YOUR_ENCRYPTION_KEY", "YOUR_ENCRYPTION_IV", ref _encryptedCmdGuid);
                if (_encryptResult != "OK")
                {
                    throw new System.Exception(_encryptResult);
                }
                _data.Cmd_guid = _encryptedCmdGuid;
                _data.Cmd_psk = _genFunctions.encr_getPSK();

                _dataResponse = _sabreWebServiceClient.sab_appGetRemoteCommandResult(_data);
                if (_dataResponse.Cmd_result != "OK")
                {
                    throw new System.Exception(_dataResponse.Cmd_message);
                }

                ret.result = "OK";
                ret.cmd_resultStream = _dataResponse.Cmd_responseStream;
                ret.cmd_stream = _dataResponse.Cmd_stream;
                ret.message = _dataResponse.Cmd_message;
            }
            catch (System.Exception _err)
            {
                ret.result = "ERROR";
                ret.message = _err.Message;

                ret.cmd_resultStream = string.Empty;
                ret.cmd_stream = string.Empty;
            }
            finally
            {
                _sabreWebServiceClient.Abort();     // the call is over: release its channel
            }
            return ret;
        }

        /// <summary>
        /// Sends the device details along with the stored registration GUID, or an empty one when
        /// none is stored, and returns the registration GUID from the server's reply.
        /// act_dashboard.remoteAccessRegistrationGUID must be non-null, because its Length is read.
        /// On error, registrationGuid is an empty string.
        /// </summary>
        public wcf_deviceRegistrationResponse wcf_deviceRegistration(bool _isTablet) {
            wcf_deviceRegistrationResponse ret = new wcf_deviceRegistrationResponse();

            cl_app_remoteCommandsrcmd_appDeviceRegistrationDataClass _data = new cl_app_remoteCommandsrcmd_appDeviceRegistrationDataClass();
            cl_app_remoteCommandsrcmd_appDeviceRegistrationDataResponseClass _dataResponse = new cl_app_remoteCommandsrcmd_appDeviceRegistrationDataResponseClass();

            sabre_webservice_init();

            cl_genFunctions _genFunctions = new cl_genFunctions();

            try
            {
                _data.Reg_applicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // The hardware serial from Build.Serial is sent as the device GUID.
                _data.Reg_deviceGuid = Android.OS.Build.Serial;
                _data.Reg_deviceOS = Android.OS.Build.VERSION.Release;
                if (act_dashboard.remoteAccessRegistrationGUID.Length == 0)
                {
                    _data.Reg_deviceRegistrationGuid = string.Empty;
                }
                else
                {
                    _data.Reg_deviceRegistrationGuid = act_dashboard.remoteAccessRegistrationGUID;
                }
                if (_isTablet)
                {
                    _data.Reg_deviceType = "TABLET";
                }
                else
                {
                    _data.Reg_deviceType = "PHONE";
                }
                _data.Reg_deviceVersion = Android.OS.Build.Manufacturer + " " + Android.OS.Build.Model;
                // A missing Firebase token is sent as an empty string, so the field is never null.
                if (FirebaseInstanceId.Instance.Token != null)
                {
                    _data.Reg_FCMToken = FirebaseInstanceId.Instance.Token;
                }
                else
                {
                    _data.Reg_FCMToken = string.Empty;
                }

                // Unlike the command calls, nothing here is encrypted; only the PSK is added.
                _data.Reg_psk = _genFunctions.encr_getPSK();
                
                _dataResponse = _sabreWebServiceClient.sab_appDeviceRegistration(_data);
                if (_dataResponse.Reg_result != "OK")
                {
                    throw new System.Exception(_dataResponse.Reg_message);
                }
                ret.result = "OK";
                ret.registrationGuid = _dataResponse.Reg_deviceRegistrationGuid;
                ret.message = _dataResponse.Reg_message;
                
            }
            catch (System.Exception _err)
            {
                ret.result = "ERROR";
                ret.message = _err.Message;
                ret.registrationGuid = string.Empty;
            }
            finally
            {
                _sabreWebServiceClient.Abort();     // the call is over: release its channel
            }
            return ret;
        }
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class cl_firebaseIIDService : FirebaseInstanceIdService {
        const string TAG = "firebaseIIDService";
        // Runs when Firebase issues a new instance token. The token itself is logged only as an
        // event, not as its value.
        public override void OnTokenRefresh() {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Android.Util.Log.Debug(TAG, "refreshed token");
            updateServerFCMToken(refreshedToken);
        }

        // Re-registers only when a registration GUID is already stored. wcf_deviceRegistration
        // reads the token from FirebaseInstanceId itself, which is how the new token reaches the
        // server. A failure is only logged.
        private void updateServerFCMToken(string _token) {
            if ((act_dashboard.remoteAccessRegistrationGUID != null) && (act_dashboard.remoteAccessRegistrationGUID.Length > 0))
            {
                cl_webService _webService = new cl_webService();
                cl_genFunctions _genFunctions = new cl_genFunctions();
                cl_dataStructures.wcf_deviceRegistrationResponse _ret = _webService.wcf_deviceRegistration(act_dashboard.isTablet);
                if (_ret.result != "OK")
                {
                    Android.Util.Log.Debug(TAG, _ret.message);
                }
            }
        }
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class cl_firebaseMSGService : FirebaseMessagingService {
        const string TAG = "firebaseMessagingService";

        // TryGetValue sets the out value to null for a missing key, so an absent TTL, BDY or TAG
        // reaches the parser as null. The alarm object is passed by ref.
        public override void OnMessageReceived(RemoteMessage message) {
            string _ttl = string.Empty;
            string _body = string.Empty;
            string _tag = string.Empty;

            message.Data.TryGetValue("TTL", out _ttl);
            message.Data.TryGetValue("BDY", out _body);
            message.Data.TryGetValue("TAG", out _tag);

            cl_notification _notification = new cl_notification();
            cl_dataStructures._nodeAlarmsClass _alarmData = new _nodeAlarmsClass();
            cl_dataStructures._returnResponse _ret = _notification.notification_remoteMessageParser(_tag, _ttl, _body, ref _alarmData);
        }
    }
}

/*
 * Builds device commands, turns them into XML and delivers them over a direct TCP connection or
 * through the remote-access web service, then reports the outcome as a result and message pair.
 * Each method follows the same three steps: it fills a _tcpCommandStructure, converts it with
 * cl_xmlFunctions.xml_build_TCP_command, and sends it with
 * cl_network_tcp_sync.tcp_sendCommand_SYNC or cl_webService.wcf_sendRemoteCommand, parsing the
 * reply for some commands. Most methods pick the route from the shared
 * act_dashboard.currentNetworkType, and the web-service route also needs a non-empty
 * act_dashboard.remoteAccessRegistrationGUID. Failures inside a method are raised as exceptions
 * and caught at its end, so callers get "ERROR" plus a message instead of an exception.
 */
using System;
using Android.Content;
using Android.Net.Wifi;
namespace ixraLix
{
	/// <summary>
	/// Class cl_commands_tcp.
	/// </summary>
	public class cl_commands_tcp
	{
        /// <summary>
        /// Send TCP command Node Time Sync to endpoint device
        /// </summary>
        /// <param name="_endpointIPAddress">destination IP address</param>
        /// <param name="_node_guid">node guid</param>
        public cl_dataStructures._returnResponse tcp_command_NODE_TIME_SYNC(string _endpointIPAddress, string _node_guid)
        {
            // Returns "OK" once the command has been built and, on the WIFI_SABRE network, sent;
            // any failure gives "ERROR" with the exception's message. The device's reply is
            // received but its content is not examined here.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            // Everything below runs inside this one try, so any exception reaches the catch and
            // becomes an "ERROR" result, not only those thrown on purpose. That includes
            // exceptions from the helpers and from reading act_dashboard fields.
            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                // Fresh helper instances are made on every call, and the class has no fields, so
                // nothing carries over from one command to the next.
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();

                string _deviceType;
                // The sender type comes from the shared act_dashboard.isTablet flag rather than
                // from a parameter, so it reflects whatever value the dashboard holds at call
                // time.
                if (act_dashboard.isTablet)
                {
                    _deviceType = "TABLET";
                }
                else
                {
                    _deviceType = "PHONE";
                }

                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                _commandData.command = "NODE_TIME_SYNC";

                // The header timestamp is local time in a fixed 24-hour pattern, so 2:05:09 in the
                // afternoon shows its time part as 14:05:09.
                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Every command built in this class sends this same ttl string "60".
                _commandData.header.ttl = "60";

                _commandData.sender.type = _deviceType;
                // The sender guid is the fixed string "123456789" here. Only
                // REGISTER_REMOTE_ACCESS and REMOTE_REFRESH_DATA_ALL fill it from
                // act_dashboard.remoteAccessRegistrationGUID instead.
                _commandData.sender.guid = "123456789";
                // The sender address is looked up through cl_genFunctions.get_IPAddress on each
                // call rather than cached.
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();
                
                _commandData.parameters.component_guid = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
                _commandData.parameters.component_interface = "NODE";

                //step 2 convert command to XML
                cl_dataStructures._returnResponseXml _xmlCommand;
                // xml_build_TCP_command reports problems through its result field instead of
                // throwing. The check below turns an "ERROR" into an exception so that the shared
                // catch handles it.
                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                if (_xmlCommand.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommand.message);
                }

                //step 3 Send the command to the device
                switch (act_dashboard.currentNetworkType)
                {
                    // This method has only the WIFI_SABRE case. On any other network type nothing
                    // is sent, and the method still returns "OK".
                    case "WIFI_SABRE":
                        //TCP command
                        cl_dataStructures._returnResponseXml _xmlCommandResult = _networkObj.tcp_sendCommand_SYNC(_xmlCommand.xml, _endpointIPAddress);
                        // A transport failure from tcp_sendCommand_SYNC, such as an unparsable
                        // address or a refused connection, comes back as result "ERROR" and is
                        // rethrown here with its message.
                        if (_xmlCommandResult.result == "ERROR")
                        {
                            throw new System.Exception(_xmlCommandResult.message);
                        }
                        break;
                }

                // Reached only when no step threw. The message field is left at its initial value
                // on success.
                _result.result = "OK";
                return _result;
            }
            catch (Exception e)
            {
                // The exception is flattened to its Message. Its type, inner exception and stack
                // trace are not kept in the result.
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }

        /// <summary>
        /// Send TCP command Cancel Alarm command to endpoint device
        /// </summary>
        /// <param name="_endpointIPAddress">destination IP address</param>
        /// <param name="_node_guid">node guid</param>
        /// <param name="_alarmGuid">alarm guid</param>
        public cl_dataStructures._returnResponse tcp_command_CANCEL_ALARM(string _endpointIPAddress, string _node_guid, string _alarmGuid)
        {
            // Sends CANCEL_ALARM for one alarm. _alarmGuid goes into the command as the component
            // guid, while _node_guid is used only to address the web-service call on networks
            // other than WIFI_SABRE.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            // The try covers both delivery routes, so web-service failures end in the same catch
            // as TCP failures.
            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();

                string _deviceType;
                if (act_dashboard.isTablet)
                {
                    _deviceType = "TABLET";
                }
                else
                {
                    _deviceType = "PHONE";
                }

                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                _commandData.command = "CANCEL_ALARM";

                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _commandData.header.ttl = "60";

                _commandData.sender.type = _deviceType;
                _commandData.sender.guid = "123456789";
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();


                // The alarm to cancel is identified by component_guid together with the interface
                // "ALARMS". _alarmGuid is passed through without any null or empty check.
                _commandData.parameters.component_guid = _alarmGuid;
                _commandData.parameters.component_interface = "ALARMS";

                //step 2 convert command to XML
                cl_dataStructures._returnResponseXml _xmlCommand;
                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                if (_xmlCommand.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommand.message);
                }

                //step 3 Send the command to the device
                switch (act_dashboard.currentNetworkType)
                {
                    // On WIFI_SABRE the device's reply is only checked for transport errors; its
                    // content is not parsed.
                    case "WIFI_SABRE":
                        //TCP command
                        cl_dataStructures._returnResponseXml _xmlCommandResult = _networkObj.tcp_sendCommand_SYNC(_xmlCommand.xml, _endpointIPAddress);
                        if (_xmlCommandResult.result == "ERROR")
                        {
                            throw new System.Exception(_xmlCommandResult.message);
                        }

                        break;

                    // Every network type other than WIFI_SABRE takes the web-service route, which
                    // needs this device's remote-access registration.
                    default:
                        //remote access via web service
                        if (act_dashboard.remoteAccessRegistrationGUID != null)
                        {
                            // Together with the null test above, this rejects both a missing and
                            // an empty registration GUID with the same message.
                            if (act_dashboard.remoteAccessRegistrationGUID.Length > 0)
                            {
                                // A new web-service helper is created for each send. It is only
                                // reached once the registration GUID has passed both checks.
                                cl_webService _webServiceObj = new cl_webService();
                                //declare utf-16, remove EOF
                                _xmlCommand.xml = _xmlCommand.xml.Replace("utf-8", "utf-16");
                                // The rewritten XML is the only copy still in use, and the
                                // web-service route alone modifies it; the TCP route sends the XML
                                // exactly as it was built.
                                _xmlCommand.xml = _xmlCommand.xml.Replace("<EOF>", string.Empty);
                                // The web service is addressed by node guid, not by IP address, so
                                // _endpointIPAddress plays no part on this route.
                                cl_dataStructures.wcf_sendRemoteCommandResponse _remoteSendResult = _webServiceObj.wcf_sendRemoteCommand(_xmlCommand.xml, _node_guid);

                                // Unlike the XML and TCP helpers, this response is tested for
                                // anything other than "OK", so an unset or unexpected result also
                                // counts as a failure.
                                if (_remoteSendResult.result != "OK")
                                {
                                    throw new System.Exception(_remoteSendResult.message);
                                }
                            }
                            else
                            {
                                throw new System.Exception("Remote Access Registration Not Setup");
                            }
                        }
                        else
                        {
                            // Raised when no registration GUID has been stored at all; the catch
                            // returns this text as the error message.
                            throw new System.Exception("Remote Access Registration Not Setup");
                        }
                        break;
                }

                // Success means the command was handed to the chosen route without error; no
                // confirmation from the alarm itself is read.
                _result.result = "OK";
                return _result;
            }
            catch (Exception e)
            {
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }

        /// <summary>
        /// Send TCP command Get Alarm Log command to endpoint device
        /// </summary>
        /// <param name="_endpointIPAddress">destination IP address</param>
        /// <param name="_node_guid">node guid</param>
        public cl_dataStructures._returnResponse tcp_command_GET_ALARM_LOG(string _endpointIPAddress, string _node_guid)
        {
            // Requests the alarm log from a node over TCP and passes the reply, together with
            // _node_guid, to xml_parse_TCP_response_GET_ALARM_LOG. The returned _returnResponse
            // carries only success or an error message, not the log itself.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                // Unlike the methods that take a device type parameter, this one computes the
                // sender type itself from act_dashboard.isTablet below.
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();

                string _deviceType;
                if (act_dashboard.isTablet)
                {
                    _deviceType = "TABLET";
                }
                else
                {
                    _deviceType = "PHONE";
                }

                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                // No parameters block is filled for this command, so those fields keep whatever a
                // freshly constructed _tcpCommandStructure holds.
                _commandData.command = "GET_ALARM_LOG";

                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _commandData.header.ttl = "60";

                _commandData.sender.type = _deviceType;
                _commandData.sender.guid = "123456789";
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();


                //step 2 convert command to XML
                cl_dataStructures._returnResponseXml _xmlCommand;
                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                if (_xmlCommand.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommand.message);
                }

                //step 3 Send the command to the device
                switch (act_dashboard.currentNetworkType)
                {
                    // There is no web-service branch here. On a network type other than WIFI_SABRE
                    // the switch matches nothing, no request is made, and "OK" is still returned.
                    case "WIFI_SABRE":
                        //TCP command
                        cl_dataStructures._returnResponseXml _xmlCommandResult = _networkObj.tcp_sendCommand_SYNC(_xmlCommand.xml, _endpointIPAddress);
                        if (_xmlCommandResult.result == "ERROR")
                        {
                            throw new System.Exception(_xmlCommandResult.message);
                        }

                        // The raw reply goes to the parser with _node_guid. Whatever the parser
                        // does with the log stays inside cl_xmlFunctions; only its result and
                        // message are looked at here.
                        cl_dataStructures._returnResponse _xmlResponse = _xmlObj.xml_parse_TCP_response_GET_ALARM_LOG(_xmlCommandResult.xml, _node_guid);
                        // A parse failure is treated like a transport failure and ends the call
                        // with "ERROR".
                        if (_xmlResponse.result == "ERROR")
                        {
                            throw new System.Exception(_xmlResponse.message);
                        }
                        break;
                }

                // "OK" here covers both the send and the parse on WIFI_SABRE, but only the empty
                // switch on other networks.
                _result.result = "OK";
                return _result;
            }
            catch (Exception e)
            {
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }

        /// <summary>
        /// Send TCP command Get Alarms to endpoint device
        /// </summary>
        /// <param name="_endpointIPAddress">destination IP address</param>
        /// <param name="_node_guid">node guid</param>
        public cl_dataStructures._returnResponse tcp_command_GET_ALARMS(string _endpointIPAddress, string _node_guid)
        {
            // Follows the same flow as tcp_command_GET_ALARM_LOG but sends GET_ALARMS and parses
            // the reply with xml_parse_TCP_response_GET_ALARMS. Again, only WIFI_SABRE is handled.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();

                string _deviceType;
                // The device type depends on act_dashboard.isTablet: "TABLET" when true, "PHONE"
                // otherwise.
                if (act_dashboard.isTablet)
                {
                    _deviceType = "TABLET";
                }
                else
                {
                    _deviceType = "PHONE";
                }

                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                _commandData.command = "GET_ALARMS";

                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _commandData.header.ttl = "60";

                _commandData.sender.type = _deviceType;
                _commandData.sender.guid = "123456789";
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();


                //step 2 convert command to XML
                cl_dataStructures._returnResponseXml _xmlCommand;
                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                if (_xmlCommand.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommand.message);
                }

                //step 3 Send the command to the device
                switch (act_dashboard.currentNetworkType)
                {
                    case "WIFI_SABRE":
                        //TCP command
                        cl_dataStructures._returnResponseXml _xmlCommandResult = _networkObj.tcp_sendCommand_SYNC(_xmlCommand.xml, _endpointIPAddress);
                        // By this point tcp_sendCommand_SYNC has already removed the "<EOF>"
                        // markers from the reply, so the parser gets the XML without them.
                        if (_xmlCommandResult.result == "ERROR")
                        {
                            throw new System.Exception(_xmlCommandResult.message);
                        }

                        // The parser gets the raw reply and _node_guid. Its output is checked only
                        // for "ERROR" and is otherwise not used here.
                        cl_dataStructures._returnResponse _xmlResponse = _xmlObj.xml_parse_TCP_response_GET_ALARMS(_xmlCommandResult.xml, _node_guid);
                        if (_xmlResponse.result == "ERROR")
                        {
                            throw new System.Exception(_xmlResponse.message);
                        }
                        break;
                }

                // Nothing parsed from the reply is copied into the result, so callers learn only
                // whether the exchange succeeded.
                _result.result = "OK";
                return _result;
            }
            catch (Exception e)
            {
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }

        /// <summary>
        /// Send TCP command Execute Node Restart to endpoint device
        /// </summary>
        /// <param name="_endpointIPAddress">destination IP address</param>
        /// <param name="_node_guid">node guid</param>
        public cl_dataStructures._returnResponse tcp_command_EXECUTE_NODE_RESTART(string _endpointIPAddress, string _node_guid)
        {
            // Sends EXECUTE_NODE_RESTART with no parameters. Like CANCEL_ALARM it has both a TCP
            // route and a web-service route, and neither route parses the device's reply.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();

                string _deviceType;
                if (act_dashboard.isTablet)
                {
                    _deviceType = "TABLET";
                }
                else
                {
                    _deviceType = "PHONE";
                }

                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                _commandData.command = "EXECUTE_NODE_RESTART";

                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The header is stamped once, before routing, so the TCP and web-service routes
                // carry the same timestamp.
                _commandData.header.ttl = "60";

                _commandData.sender.type = _deviceType;
                _commandData.sender.guid = "123456789";
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();

                //step 2 convert command to XML
                cl_dataStructures._returnResponseXml _xmlCommand;
                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                if (_xmlCommand.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommand.message);
                }

                //step 3 Send the command to the device
                switch (act_dashboard.currentNetworkType)
                {
                    // On the direct route the XML still contains any "<EOF>" text the builder
                    // produced, since only the web-service branch strips it.
                    case "WIFI_SABRE":
                        //TCP command
                        cl_dataStructures._returnResponseXml _xmlCommandResult = _networkObj.tcp_sendCommand_SYNC(_xmlCommand.xml, _endpointIPAddress);
                        if (_xmlCommandResult.result == "ERROR")
                        {
                            throw new System.Exception(_xmlCommandResult.message);
                        }
                        break;

                    // On the remote route _endpointIPAddress is ignored, and the node is reached
                    // through the web service by _node_guid.
                    default:
                        //remote access via web service
                        if (act_dashboard.remoteAccessRegistrationGUID != null)
                        {
                            // A registration GUID that is present but empty is rejected just like
                            // a null one.
                            if (act_dashboard.remoteAccessRegistrationGUID.Length > 0)
                            {
                                cl_webService _webServiceObj = new cl_webService();
                                //declare utf-16, remove EOF
                                _xmlCommand.xml = _xmlCommand.xml.Replace("utf-8", "utf-16");
                                // Each Replace acts on every occurrence in the string, and the two
                                // substitutions do not overlap, so their order does not change the
                                // outcome.
                                _xmlCommand.xml = _xmlCommand.xml.Replace("<EOF>", string.Empty);
                                cl_dataStructures.wcf_sendRemoteCommandResponse _remoteSendResult = _webServiceObj.wcf_sendRemoteCommand(_xmlCommand.xml, _node_guid);

                                // Any result other than "OK" throws with the service's message,
                                // which ends the call before the success result below is set.
                                if (_remoteSendResult.result != "OK")
                                {
                                    throw new System.Exception(_remoteSendResult.message);
                                }
                            }
                            else
                            {
                                throw new System.Exception("Remote Access Registration Not Setup");
                            }
                        }
                        else
                        {
                            throw new System.Exception("Remote Access Registration Not Setup");
                        }
                        break;
                }

                // The result looks the same whichever route was taken, so callers cannot tell from
                // it which path delivered the restart.
                _result.result = "OK";
                return _result;
            }
            catch (Exception e)
            {
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }


        /// <summary>
        /// Send TCP command GPS to endpoint device
        /// </summary>
        /// <param name="_endpointIPAddress">destination IP address</param>
        /// <param name="_node_guid">node guid</param>
        /// <param name="_messageType">GPS message type</param>
        /// <param name="_deviceType">sender device type</param>
        public cl_dataStructures._returnResponse tcp_command_SEND_GPS_MESSAGE(string _endpointIPAddress, string _node_guid, string _messageType, string _deviceType)
        {
            // Sends a GPS request whose kind is given by _messageType. The sender type comes from
            // the caller instead of act_dashboard.isTablet, and the device's reply is checked with
            // the generic xml_parse_TCP_response.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();

                

                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                _commandData.command = "SEND_GPS_MESSAGE";

                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _commandData.header.ttl = "60";

                // The caller's _deviceType is copied as given; nothing here limits it to "TABLET"
                // or "PHONE".
                _commandData.sender.type = _deviceType;
                _commandData.sender.guid = "123456789";
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();
                
                // The message type travels in component_name, while the type and interface are
                // both fixed to "GPS".
                _commandData.parameters.component_name = _messageType;
                _commandData.parameters.component_type = "GPS";
                _commandData.parameters.component_interface = "GPS";
                // The guid is sent empty and the channel as "0" on every GPS message built here.
                _commandData.parameters.component_guid = String.Empty;
                _commandData.parameters.component_channel = "0";

                //step 2 convert command to XML
                cl_dataStructures._returnResponseXml _xmlCommand;
                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                if (_xmlCommand.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommand.message);
                }

                //step 3 Send the command to the device
                switch (act_dashboard.currentNetworkType)
                {
                    // Only WIFI_SABRE is handled, so on other networks the GPS command is not
                    // delivered and "OK" is still returned.
                    case "WIFI_SABRE":
                        //TCP command
                        cl_dataStructures._returnResponseXml _xmlCommandResult = _networkObj.tcp_sendCommand_SYNC(_xmlCommand.xml, _endpointIPAddress);
                        if (_xmlCommandResult.result == "ERROR")
                        {
                            throw new System.Exception(_xmlCommandResult.message);
                        }

                        // xml_parse_TCP_response judges the reply. A reply it marks "ERROR" fails
                        // the whole call even though the TCP exchange itself succeeded.
                        cl_dataStructures._returnResponse _xmlResponse = _xmlObj.xml_parse_TCP_response(_xmlCommandResult.xml);
                        if (_xmlResponse.result == "ERROR")
                        {
                            throw new System.Exception(_xmlResponse.message);
                        }
                        break;
                }

                // On success the parsed reply is discarded; the result holds only "OK".
                _result.result = "OK";
                return _result;
            }
            catch (Exception e)
            {
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }

        /// <summary>
        /// Send TCP command LIRC to endpoint device
        /// </summary>
        /// <param name="_endpointIPAddress">destination IP address</param>
        /// <param name="_node_guid">node guid</param>
        /// <param name="_LIRC_command">LIRC command</param>
        /// <param name="_LIRC_device">LIRC device</param>
        /// <param name="_deviceType">sender device type</param>
        public cl_dataStructures._returnResponse tcp_command_LIRC_COMMAND(string _endpointIPAddress, string _node_guid, string _LIRC_command, string _LIRC_device, string _deviceType)
        {
            // Sends an LIRC_COMMAND whose parameters carry _LIRC_command as the component name and
            // _LIRC_device as the component type, on the interface "IRTX". Unlike most commands
            // here, it both parses the TCP reply and has a web-service route.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();

                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                _commandData.command = "LIRC_COMMAND";

                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _commandData.header.ttl = "60";

                // Like the other caller-typed methods, this one does not consult
                // act_dashboard.isTablet.
                _commandData.sender.type = _deviceType;
                _commandData.sender.guid = "123456789";
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();

                // Only the name and type vary between calls. The interface, the empty guid and the
                // channel "0" are the same for every LIRC command.
                _commandData.parameters.component_name = _LIRC_command;
                _commandData.parameters.component_type = _LIRC_device;
                _commandData.parameters.component_interface = "IRTX";
                _commandData.parameters.component_guid = String.Empty;
                _commandData.parameters.component_channel = "0";

                //step 2 convert command to XML
                cl_dataStructures._returnResponseXml _xmlCommand;
                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                if (_xmlCommand.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommand.message);
                }

                //step 3 Send the command to the device
                switch (act_dashboard.currentNetworkType)
                {
                    // On the TCP route the command is sent and then the reply is parsed; both
                    // steps must succeed for the call to return "OK".
                    case "WIFI_SABRE":
                        //take TCP route 
                        cl_dataStructures._returnResponseXml _xmlCommandResult = _networkObj.tcp_sendCommand_SYNC(_xmlCommand.xml, _endpointIPAddress);
                        if (_xmlCommandResult.result == "ERROR")
                        {
                            throw new System.Exception(_xmlCommandResult.message);
                        }

                        //parse the result
                        cl_dataStructures._returnResponse _xmlResponse = _xmlObj.xml_parse_TCP_response(_xmlCommandResult.xml);
                        // An "ERROR" from the generic parser means the device answered but the
                        // answer was rejected.
                        if (_xmlResponse.result == "ERROR")
                        {
                            throw new System.Exception(_xmlResponse.message);
                        }

                        break;

                    // On the remote route the web-service response is only checked for "OK"; no
                    // XML reply is parsed on this path.
                    default:
                        //take remote access route via web service
                        if (act_dashboard.remoteAccessRegistrationGUID != null)
                        {
                            // Both the null and the empty registration GUID lead to the same
                            // "Remote Access Registration Not Setup" error.
                            if (act_dashboard.remoteAccessRegistrationGUID.Length > 0)
                            {
                                cl_webService _webServiceObj = new cl_webService();
                                //declare utf-16, remove EOF
                                _xmlCommand.xml = _xmlCommand.xml.Replace("utf-8", "utf-16");
                                _xmlCommand.xml = _xmlCommand.xml.Replace("<EOF>", string.Empty);
                                // The node guid addresses the node through the web service; the
                                // endpoint address is unused on this path.
                                cl_dataStructures.wcf_sendRemoteCommandResponse _remoteSendResult = _webServiceObj.wcf_sendRemoteCommand(_xmlCommand.xml, _node_guid);
                                
                                if (_remoteSendResult.result != "OK")
                                {
                                    throw new System.Exception(_remoteSendResult.message);
                                }
                            }
                            else
                            {
                                throw new System.Exception("Remote Access Registration Not Setup");
                            }
                        }
                        else
                        {
                            throw new System.Exception("Remote Access Registration Not Setup");
                        }
                        break;
                }




                // The same "OK" is returned whichever route was taken, and no reply data is passed
                // back to the caller.
                _result.result = "OK";
                return _result;
            }
            catch (Exception e)
            {
                // Errors from building, sending, parsing or the registration checks all arrive
                // here with only their message text.
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }

        /// <summary>
        /// Send TCP command Register Remote Access to endpoint device
        /// </summary>
        /// <param name="_endpointIPAddress">destination IP address</param>
        /// <param name="_deviceType">sender device type</param>
        public cl_dataStructures._returnResponse tcp_command_REGISTER_REMOTE_ACCESS(string _endpointIPAddress, string _deviceType)
        {
            // Registers this device for remote access with a node over TCP only, whatever
            // act_dashboard.currentNetworkType holds. On success it returns the parsed XML in
            // message.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();

                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                _commandData.command = "REGISTER_REMOTE_ACCESS";

                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _commandData.header.ttl = "60";

                _commandData.sender.type = _deviceType;
                // The sender guid is act_dashboard.remoteAccessRegistrationGUID, unlike most
                // commands. It is read here without a null or empty check.
                _commandData.sender.guid = act_dashboard.remoteAccessRegistrationGUID;
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();

                //step 2 convert command to XML
                cl_dataStructures._returnResponseXml _xmlCommand;
                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                if (_xmlCommand.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommand.message);
                }

                //step 3 Send the command to the device
                //TCP command
                cl_dataStructures._returnResponseXml _xmlCommandResult = _networkObj.tcp_sendCommand_SYNC(_xmlCommand.xml, _endpointIPAddress);
                // There is no network-type switch, so the TCP send happens even when
                // currentNetworkType is not WIFI_SABRE.
                if (_xmlCommandResult.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommandResult.message);
                }

                //parse the result
                cl_dataStructures._returnResponseXml _xmlResponse = _xmlObj.xml_parse_TCP_response_REGISTER_REMOTE_ACCESS(_xmlCommandResult.xml);
                // This parser returns a _returnResponseXml, so its xml field, not its message,
                // carries the parsed content passed on below.
                if (_xmlResponse.result == "ERROR")
                {
                    throw new System.Exception(_xmlResponse.message);
                }

                _result.result = "OK";
                // On success message holds the parser's xml output; on failure it holds the error
                // text. Callers must check result before using message.
                _result.message = _xmlResponse.xml;
                return _result;
            }
            catch (Exception e)
            {
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }

        /// <summary>
        /// Send TCP command Get Config to endpoint device
        /// </summary>
        /// <param name="_endpointIPAddress">destination IP address</param>
        /// <param name="_deviceType">sender device type</param>
        public cl_dataStructures._returnResponse tcp_command_GET_CONFIG(string _endpointIPAddress, string _deviceType)
        {
            // Fetches the node's configuration over TCP only and returns the XML produced by
            // xml_parse_TCP_response_GET_CONFIG in message.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();


                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                _commandData.command = "GET_CONFIG";

                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _commandData.header.ttl = "60";

                // The sender type is the caller's string; the fixed sender guid is the same as in
                // most other commands here.
                _commandData.sender.type = _deviceType;
                _commandData.sender.guid = "123456789";
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();

                //step 2 convert command to XML
                cl_dataStructures._returnResponseXml _xmlCommand;
                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                if (_xmlCommand.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommand.message);
                }

                //step 3 Send the command to the device
                //TCP command
                cl_dataStructures._returnResponseXml _xmlCommandResult = _networkObj.tcp_sendCommand_SYNC(_xmlCommand.xml, _endpointIPAddress);
                // A refused connection or an unreachable node ends here with "ERROR" and the
                // socket's error text.
                if (_xmlCommandResult.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommandResult.message);
                }

                //parse the result
                cl_dataStructures._returnResponseXml _xmlResponse = _xmlObj.xml_parse_TCP_response_GET_CONFIG(_xmlCommandResult.xml);
                // The configuration parser reports its own failures through result, and they are
                // raised here like transport errors.
                if (_xmlResponse.result == "ERROR")
                {
                    throw new System.Exception(_xmlResponse.message);
                }

                _result.result = "OK";
                // The same convention as REGISTER_REMOTE_ACCESS applies: message is XML when
                // result is "OK" and error text when it is "ERROR".
                _result.message = _xmlResponse.xml;
                return _result;
            }
            catch (Exception e)
            {
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }


        /// <summary>
        /// Send TCP command Read Relay State All to endpoint device
        /// </summary>
        /// <param name="_endpointIPAddress">destination IP address</param>
        /// <param name="_deviceType">sender device type</param>
        public cl_dataStructures._returnResponse tcp_command_READ_RELAY_STATE_ALL(string _endpointIPAddress, string _deviceType)
        {
            // Reads all relay states over TCP only. The answer is taken from the generic parser's
            // message field, not from any XML field.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();


                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                // This command carries no parameters; the node is chosen only by the endpoint
                // address.
                _commandData.command = "READ_RELAY_STATE_ALL";

                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _commandData.header.ttl = "60";

                _commandData.sender.type = _deviceType;
                _commandData.sender.guid = "123456789";
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();

                //step 2 convert command to XML
                cl_dataStructures._returnResponseXml _xmlCommand;
                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                if (_xmlCommand.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommand.message);
                }

                //step 3 Send the command to the device
                //TCP command
                cl_dataStructures._returnResponseXml _xmlCommandResult = _networkObj.tcp_sendCommand_SYNC(_xmlCommand.xml, _endpointIPAddress);
                // As in GET_CONFIG, no route switch applies, so the direct TCP connection is
                // attempted on every network type.
                if (_xmlCommandResult.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommandResult.message);
                }

                //parse the result
                cl_dataStructures._returnResponse _xmlResponse = _xmlObj.xml_parse_TCP_response(_xmlCommandResult.xml);
                // Here the generic xml_parse_TCP_response is used, and its message, not an xml
                // field, is forwarded.
                if (_xmlResponse.result == "ERROR")
                {
                    throw new System.Exception(_xmlResponse.message);
                }

                _result.result = "OK";
                // On success message holds whatever text the parser put in its own message, and an
                // empty or null value is passed on unchanged.
                _result.message = _xmlResponse.message;
                return _result;
            }
            catch (Exception e)
            {
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }

        /// <summary>
        /// Send remote command Refresh Data All to every known node via the web service
        /// </summary>
        /// <param name="_deviceType">sender device type</param>
        public cl_dataStructures._returnResponse tcp_command_REMOTE_REFRESH_DATA_ALL(string _deviceType)
        {
            // Sends REMOTE_REFRESH_DATA_ALL to every node in act_dashboard.nodesData through the
            // web service only. Per-node send failures are collected instead of thrown, so the
            // call can return "OK" while some nodes failed.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            // _errorList collects one newline-prefixed line per failed node. It stays empty when
            // every send succeeds or no node qualifies.
            string _errorList = string.Empty;
            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();

                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                _commandData.command = "REMOTE_REFRESH_DATA_ALL";

                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _commandData.header.ttl = "60";

                _commandData.sender.type = _deviceType;
                // The sender guid comes from the registration GUID and is read before the check
                // below; if it is null or empty, that check throws before anything is sent.
                _commandData.sender.guid = act_dashboard.remoteAccessRegistrationGUID;
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();

                // The registration check runs before the loop, so without a registration no node
                // is contacted.
                if (act_dashboard.remoteAccessRegistrationGUID != null)
                {
                    if (act_dashboard.remoteAccessRegistrationGUID.Length > 0)
                    {
                        // An empty nodesData collection sends nothing and returns "OK" with an
                        // empty message; a null collection makes foreach throw, which ends as
                        // "ERROR".
                        foreach (cl_dataStructures._nodesDataClass _nodeDataClass in act_dashboard.nodesData)
                        {
                            // Nodes with a null or empty guid are skipped without notice; they are
                            // neither sent to nor listed in _errorList.
                            if ((_nodeDataClass.node_guid != null) && (_nodeDataClass.node_guid.Length > 0))
                            {
                                // The same _commandData is reused for every node and only
                                // node_data.node_guid changes, so all nodes receive the header
                                // timestamp set once before the loop.
                                _commandData.node_data.node_guid = _nodeDataClass.node_guid;

                                cl_dataStructures._returnResponseXml _xmlCommand;
                                // The XML is rebuilt for each node because the node guid is part
                                // of it.
                                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                                // A build failure throws and leaves the loop, so the remaining
                                // nodes are not contacted, and the errors gathered so far are
                                // replaced by this single message.
                                if (_xmlCommand.result == "ERROR")
                                {
                                    throw new System.Exception(_xmlCommand.message);
                                }

                                cl_webService _webServiceObj = new cl_webService();
                                //declare utf-16, remove EOF
                                _xmlCommand.xml = _xmlCommand.xml.Replace("utf-8", "utf-16");
                                // The utf-16 and "<EOF>" rewrites are applied to each node's XML,
                                // just as on the single-node remote routes.
                                _xmlCommand.xml = _xmlCommand.xml.Replace("<EOF>", string.Empty);
                                // Each call is addressed by the node guid set just above, so the
                                // guid in the XML and the service address match.
                                cl_dataStructures.wcf_sendRemoteCommandResponse _remoteSendResult = _webServiceObj.wcf_sendRemoteCommand(_xmlCommand.xml, _commandData.node_data.node_guid);

                                // A failure here does not throw; the node's name and the service
                                // message are appended and the loop moves on. For example, with
                                // nodes A, B and C where only B fails, message becomes a newline,
                                // then "B failed: " and the service's text, and result is "OK".
                                if (_remoteSendResult.result != "OK")
                                {
                                    _errorList = _errorList + "\n" + _nodeDataClass.node_name + " failed: " + _remoteSendResult.message;
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new System.Exception("Remote Access Registration Not Setup");
                    }
                }
                else
                {
                    throw new System.Exception("Remote Access Registration Not Setup");
                }

                // The result is "OK" even if every node failed, so callers must inspect message to
                // find failures.
                _result.result = "OK";
                _result.message = _errorList;
                return _result;
            }
            catch (Exception e)
            {
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }



        /// <summary>
        /// Send TCP command Switch Relay All Off to endpoint device
        /// </summary>
        /// <param name="_endpointIPAddress">destination IP address</param>
        /// <param name="_deviceType">sender device type</param>
        /// <param name="_node_guid">node guid</param>
        public cl_dataStructures._returnResponse tcp_command_SWITCH_RELAY_ALL_OFF(string _endpointIPAddress, string _deviceType, string _node_guid)
        {
            // Sends the command string EXECUTE_RELAY_ALL_OFF to one node, over TCP on WIFI_SABRE
            // or through the web service by _node_guid on other networks.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();


                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                _commandData.command = "EXECUTE_RELAY_ALL_OFF";

                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _commandData.header.ttl = "60";

                _commandData.sender.type = _deviceType;
                _commandData.sender.guid = "123456789";
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();

                // Name, type and guid are sent empty and the channel as "0"; only the interface
                // "RELAY" is named.
                _commandData.parameters.component_name = string.Empty;
                _commandData.parameters.component_type = string.Empty;
                _commandData.parameters.component_interface = "RELAY";
                _commandData.parameters.component_guid = string.Empty;
                _commandData.parameters.component_channel = "0";

                //step 2 convert command to XML
                cl_dataStructures._returnResponseXml _xmlCommand;
                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                if (_xmlCommand.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommand.message);
                }

                //step 3 Send the command to the device
                switch (act_dashboard.currentNetworkType)
                {
                    // The TCP route parses the reply with the generic parser, while the
                    // web-service route below parses nothing.
                    case "WIFI_SABRE":
                        //TCP command
                        cl_dataStructures._returnResponseXml _xmlCommandResult = _networkObj.tcp_sendCommand_SYNC(_xmlCommand.xml, _endpointIPAddress);
                        if (_xmlCommandResult.result == "ERROR")
                        {
                            throw new System.Exception(_xmlCommandResult.message);
                        }

                        //parse the result
                        cl_dataStructures._returnResponse _xmlResponse = _xmlObj.xml_parse_TCP_response(_xmlCommandResult.xml);
                        // A device reply judged as an error fails the call, even though the
                        // connection and transfer succeeded.
                        if (_xmlResponse.result == "ERROR")
                        {
                            throw new System.Exception(_xmlResponse.message);
                        }
                    break;

                    default:
                        //remote access via web service
                        if (act_dashboard.remoteAccessRegistrationGUID != null)
                        {
                            if (act_dashboard.remoteAccessRegistrationGUID.Length > 0)
                            {
                                cl_webService _webServiceObj = new cl_webService();
                                //declare utf-16, remove EOF
                                _xmlCommand.xml = _xmlCommand.xml.Replace("utf-8", "utf-16");
                                _xmlCommand.xml = _xmlCommand.xml.Replace("<EOF>", string.Empty);
                                // The remote route is addressed with _node_guid;
                                // _endpointIPAddress is not used there.
                                cl_dataStructures.wcf_sendRemoteCommandResponse _remoteSendResult = _webServiceObj.wcf_sendRemoteCommand(_xmlCommand.xml, _node_guid);

                                if (_remoteSendResult.result != "OK")
                                {
                                    throw new System.Exception(_remoteSendResult.message);
                                }
                            }
                            else
                            {
                                throw new System.Exception("Remote Access Registration Not Setup");
                            }
                        }
                        else
                        {
                            throw new System.Exception("Remote Access Registration Not Setup");
                        }
                    break;
                }

                // "OK" means delivery succeeded and, on the TCP route, the reply was accepted by
                // the parser.
                _result.result = "OK";
                return _result;
            }
            catch (Exception e)
            {
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }


        /// <summary>
        /// Send TCP command Switch Relay On or Off to endpoint device
        /// </summary>
        /// <param name="_endpointIPAddress">destination IP address</param>
        /// <param name="_relayState">true to switch on, false to switch off</param>
        /// <param name="_deviceType">sender device type</param>
        /// <param name="_componentData">relay component details</param>
        public cl_dataStructures._returnResponse tcp_command_SWITCH_RELAY(string _endpointIPAddress, bool _relayState, string _deviceType, cl_dataStructures._componentCommandStructure _componentData)
        {
            // Turns one relay on or off. _relayState picks the command string and _componentData
            // supplies every parameter field, so the same method serves both directions.
            cl_dataStructures._returnResponse _result;
            _result = new cl_dataStructures._returnResponse();


            try
            {
                //set up the required objects
                cl_xmlFunctions _xmlObj = new cl_xmlFunctions();
                cl_network_tcp_sync _networkObj = new cl_network_tcp_sync();
                cl_genFunctions _genFunctionsObj = new cl_genFunctions();


                //step 1 build the command
                cl_dataStructures._tcpCommandStructure _commandData;
                _commandData = new cl_dataStructures._tcpCommandStructure();

                if (_relayState)
                {
                    _commandData.command = "EXECUTE_RELAY_ON";
                }
                else
                {
                    _commandData.command = "EXECUTE_RELAY_OFF";
                }

                _commandData.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _commandData.header.ttl = "60";

                _commandData.sender.type = _deviceType;
                _commandData.sender.guid = "123456789";
                _commandData.sender.network_address = _genFunctionsObj.get_IPAddress();

                // The component fields are copied one for one, so whatever name, type, interface,
                // guid and channel the caller put in _componentData are placed in the command
                // unchanged.
                _commandData.parameters.component_name = _componentData.name;
                _commandData.parameters.component_type = _componentData.type;
                _commandData.parameters.component_interface = _componentData.interface_name;
                _commandData.parameters.component_guid = _componentData.guid;
                _commandData.parameters.component_channel = _componentData.channel;

                //step 2 convert command to XML
                cl_dataStructures._returnResponseXml _xmlCommand;
                _xmlCommand = _xmlObj.xml_build_TCP_command(_commandData);
                if (_xmlCommand.result == "ERROR")
                {
                    throw new System.Exception(_xmlCommand.message);
                }

                //step 3 Send the command to the device
                switch (act_dashboard.currentNetworkType)
                {
                    // On the TCP route the command is sent to _endpointIPAddress and the reply is
                    // checked by the generic parser.
                    case "WIFI_SABRE":
                        //TCP command
                        cl_dataStructures._returnResponseXml _xmlCommandResult = _networkObj.tcp_sendCommand_SYNC(_xmlCommand.xml, _endpointIPAddress);
                        if (_xmlCommandResult.result == "ERROR")
                        {
                            throw new System.Exception(_xmlCommandResult.message);
                        }

                        //parse the result
                        cl_dataStructures._returnResponse _xmlResponse = _xmlObj.xml_parse_TCP_response(_xmlCommandResult.xml);
                        if (_xmlResponse.result == "ERROR")
                        {
                            throw new System.Exception(_xmlResponse.message);
                        }
                        break;

                    // Like the other relay and alarm commands, every network type other than
                    // WIFI_SABRE goes through the registered web service.
                    default:
                        //remote access via web service
                        if (act_dashboard.remoteAccessRegistrationGUID != null)
                        {
                            if (act_dashboard.remoteAccessRegistrationGUID.Length > 0)
                            {
                                cl_webService _webServiceObj = new cl_webService();
                                //declare utf-16, remove EOF
                                _xmlCommand.xml = _xmlCommand.xml.Replace("utf-8", "utf-16");
                                _xmlCommand.xml = _xmlCommand.xml.Replace("<EOF>", string.Empty);
                                // The web-service call is addressed with _componentData.guid, the
                                // same value sent as component_guid, because this method takes no
                                // separate node guid.
                                cl_dataStructures.wcf_sendRemoteCommandResponse _remoteSendResult = _webServiceObj.wcf_sendRemoteCommand(_xmlCommand.xml, _componentData.guid);

                                if (_remoteSendResult.result != "OK")
                                {
                                    throw new System.Exception(_remoteSendResult.message);
                                }
                            }
                            else
                            {
                                throw new System.Exception("Remote Access Registration Not Setup");
                            }
                        }
                        else
                        {
                            throw new System.Exception("Remote Access Registration Not Setup");
                        }
                        break;
                }




                // Reaching this line means the relay command was delivered and, on the TCP route,
                // its reply was parsed without an "ERROR" result.
                _result.result = "OK";
                return _result;
            }
            catch (Exception e)
            {
                // A null _componentData makes the field copies throw, and that too ends here as
                // "ERROR".
                _result.result = "ERROR";
                _result.message = e.Message;
                return _result;
            }
        }
    }
}

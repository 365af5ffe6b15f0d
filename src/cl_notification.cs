/*
 * Turns alarm data into alerts for the user and handles replies to remote commands.
 * notification_process walks every node's alarm list in act_dashboard.nodesData. For each ACTIVE
 * alarm it either posts a system notification when the app is in the background or shows a
 * dismissable dialog on a live activity, then marks the alarm PROCESSING so later passes skip it.
 * notification_remoteMessageParser first fills an alarm record through notification_bodyParser.
 * Then, by message tag, it adds that record to the alarm list or starts a thread that fetches a
 * command result from the web service and hands it to cmd_parseResponse. The outcome of a remote
 * command reaches the user only through the shared act_dashboard.remoteCommandUserMessage string.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Content;
using Android.App;
using Android.Widget;
using System.Xml;
using static ixraLix.cl_dataStructures;
using Android.Webkit;

namespace ixraLix
{
    public class cl_notification
    {
        public cl_notification()
        {
        }

        /// <summary>
        /// Both parameters are optional: the background branch uses only _context, the foreground
        /// branch only _activity, and in the foreground without a usable activity the alarm is left
        /// untouched. Any exception ends the whole pass, including alarms not yet visited, and is
        /// only written to the console.
        /// </summary>
        public void notification_process(Activity _activity = null, Context _context = null)
        {
            try
            { 
                // The shared node list is read directly; a null list, or a node whose node_Alarms
                // is null, is skipped rather than treated as an error.
                if (act_dashboard.nodesData != null)
                {
                    foreach (var _node in act_dashboard.nodesData)
                    {
                        if (_node.node_Alarms != null)
                        {
                            foreach (var _alarm in _node.node_Alarms)
                            {
                                // Only ACTIVE alarms fall through to the dispatch code below;
                                // PROCESSING, COMPLETED and any other value, null included, move
                                // straight to the next alarm.
                                switch (_alarm.alarm_status)
                                {
                                    case "ACTIVE":
                                        // continue alarm processing below 
                                        break;
                                    case "PROCESSING":
                                        continue;   // go check next alarm
                                    case "COMPLETED":
                                        continue;  // go check next alarm
                                    default:
                                        continue;    //go check next alarm
                                }

                                // act_dashboard.isBackground picks the channel: a status-bar
                                // notification when true, an in-app dialog when false.
                                if (act_dashboard.isBackground)
                                {

                                    /************************************************************************/
                                    /*                LOCAL NOTIFICATION HANDLING                           */
                                    /*                  APP IN BACKROUND MODE                               */
                                    /***********************************************************/
                                    Bundle _extras = new Bundle();
                                    // These extras travel with the launch intent, so the activity
                                    // opened by a tap can tell a local notification apart and find
                                    // the alarm by node guid and alarm guid; the status sent is
                                    // already PROCESSING, matching the value this loop stores
                                    // afterwards.
                                    _extras.PutString("NOTIFICATION_TYPE", "LOCAL");
                                    _extras.PutString("ALARM_GUID", _alarm.alarm_guid);
                                    _extras.PutString("ALARM_NODEGUID", _alarm.alarm_nodeGuid);
                                    _extras.PutString("ALARM_STATUS", "PROCESSING");

                                    // The intent is the package's launch intent, so a tap reopens
                                    // the app at its launch activity and receives the extras
                                    // there.
                                    Intent _notifyIntent = _context.PackageManager.GetLaunchIntentForPackage("com.quanovo.ixralix");
                                    _notifyIntent.PutExtras(_extras);
                                    _notifyIntent.SetAction("dummy_unique_action_id" + Guid.NewGuid().ToString());      // this is to work around Android bug that overwrote extra data on reused intents
                                    // The random request code lies in the range 0 to 543253;
                                    // together with the unique action it keeps each alarm's
                                    // PendingIntent separate, and OneShot lets it fire only once.
                                    int _notificationID = (new Random()).Next(543254);
                                    PendingIntent _pendingIntent = PendingIntent.GetActivity(_context, _notificationID, _notifyIntent, PendingIntentFlags.OneShot);

                                    // here we get the smaller text that can fit on a notofication to avoid text running off sides 
                                    Notification.BigTextStyle _bigTextStyle = new Notification.BigTextStyle();
                                    // The full alarm name goes into the expanded text so long
                                    // names wrap instead of being cut off; the title is a fixed
                                    // prefix plus alarm_type, so type ALARM gives a title ending
                                    // in ALARM.
                                    _bigTextStyle.BigText(_alarm.alarm_name);
                                    _bigTextStyle.SetSummaryText("Click to open in app");
                                    // Channel id and name are fixed, so every alarm notification
                                    // shares one channel.
                                    string _channelId = "sabre_notification_channel";
                                    string _channelName = "sabre_notifcation_channel_name";
                                    Notification.Builder _builder = new Notification.Builder(_context)
                                                                                     .SetContentIntent(_pendingIntent)
                                                                                     .SetContentTitle("SABRE " + _alarm.alarm_type)
                                                                                     .SetContentText(_alarm.alarm_name)
                                                                                     .SetStyle(_bigTextStyle)
                                                                                     .SetAutoCancel(true)
                                                                                     .SetDefaults(NotificationDefaults.All)
                                                                                     .SetLargeIcon(Android.Graphics.BitmapFactory.DecodeResource(_context.Resources, Resource.Drawable.Icon))
                                                                                     .SetSmallIcon(Resource.Drawable.Icon);


                                    NotificationManager _notificationManager = NotificationManager.FromContext(_context);

                                    Notification _notification;

                                    // From API 26 a notification needs a channel: the builder is
                                    // tied to the channel id, and the channel is registered with
                                    // high importance and public lock-screen visibility on every
                                    // call, before Build.
                                    if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)  // android api version 26 is Android Oreo 8.0 - these are things that are specific to 8.0 and later
                                    {
                                        _builder.SetChannelId(_channelId);
                                        NotificationChannel _notificationChannel = new NotificationChannel(_channelId, _channelName, NotificationImportance.High);
                                        _notificationChannel.LockscreenVisibility = NotificationVisibility.Public;
                                        _notificationManager.CreateNotificationChannel(_notificationChannel);
                                    }

                                    _notification = _builder.Build();

                                    // notification will not disaplay if id is the same - so incremnt it each time
                                    act_dashboard.messageID = act_dashboard.messageID + 1;
                                    // messageID is a counter shared on act_dashboard, so ids keep
                                    // rising across passes and across callers.
                                    _notificationManager.Notify(act_dashboard.messageID, _notification);
                                }
                                else
                                {
                                    /************************************************************************/
                                    /*                LOCAL NOTIFICATION HANDLING                           */
                                    /*                  APP IN FOREGROUND MODE                              */
                                    /***********************************************************/
                                    if ((_activity != null) && (!_activity.IsFinishing))
                                    {
                                        // The dialog has to be built on the UI thread, so this
                                        // work is posted there; the PROCESSING status below is set
                                        // right away, before the posted code has run.
                                        _activity.RunOnUiThread(delegate ()
                                        {
                                            Android.Views.View _view;

                                            // alarm_type picks the layout: ALARM and ALERT each
                                            // have their own, while NOTIFICATION and any other
                                            // type use the information layout. On phones (isTablet
                                            // false) the lbl_detail text is set to 20 dip; on
                                            // tablets it keeps the layout's size.
                                            switch (_alarm.alarm_type)
                                            {
                                                case "ALARM":
                                                    _view = _activity.LayoutInflater.Inflate(Resource.Layout.msg_box_alarm, null);
                                                    if (!act_dashboard.isTablet)
                                                    {
                                                        var _titleAlarm = _view.FindViewById<TextView>(Resource.Id.lbl_detail);
                                                        _titleAlarm.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                                                    }
                                                    break;

                                                case "ALERT":
                                                    _view = _activity.LayoutInflater.Inflate(Resource.Layout.msg_box_alert, null);
                                                    if (!act_dashboard.isTablet)
                                                    {
                                                        var _titleAlert = _view.FindViewById<TextView>(Resource.Id.lbl_detail);
                                                        _titleAlert.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                                                    }
                                                    break;

                                                case "NOTIFICATION":
                                                    _view = _activity.LayoutInflater.Inflate(Resource.Layout.msg_box_alarm_information, null);
                                                    if (!act_dashboard.isTablet)
                                                    {
                                                        var _title = _view.FindViewById<TextView>(Resource.Id.lbl_detail);
                                                        _title.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                                                    }
                                                    break;

                                                default:
                                                    _view = _activity.LayoutInflater.Inflate(Resource.Layout.msg_box_alarm_information, null);
                                                    if (!act_dashboard.isTablet)
                                                    {
                                                        var _title2 = _view.FindViewById<TextView>(Resource.Id.lbl_detail);
                                                        _title2.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                                                    }
                                                    break;
                                            }

                                            // Every layout chosen above must contain lbl_detail,
                                            // since the alarm name is written to it whatever the
                                            // type.
                                            var _dialogText = _view.FindViewById<TextView>(Resource.Id.lbl_detail);
                                            _dialogText.Text = _alarm.alarm_name;

                                            Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(_activity);
                                            dialog.SetTitle("SABRE " + _alarm.alarm_type);
                                            dialog.SetView(_view);
                                         
                                            // Dismiss first removes the alarm from the local list,
                                            // then sends a cancel to the node over TCP. A node
                                            // with no known address stops before either step, and
                                            // a failed list removal stops before the cancel is
                                            // sent. Any failure is shown as a short toast.
                                            dialog.SetPositiveButton("Dismiss", (sender, args) =>
                                            {
                                                try
                                                {
                                                    cl_genFunctions _genFunctions = new cl_genFunctions();
                                                    cl_commands_tcp _tcpCommands = new cl_commands_tcp();

                                                    string _endpointID = _genFunctions.getNodeIP(_alarm.alarm_nodeGuid);
                                                    if (_endpointID.Length == 0)
                                                    {
                                                        throw new Exception("Cancel Alarm: Error retreiving node endpoint address");
                                                    }

                                                    // These _returnResponse results mark failure with
                                                    // the string ERROR; any other value is taken as
                                                    // success here.
                                                    _returnResponse _result = _genFunctions.alarmsList_deleteItem(_alarm.alarm_nodeGuid, _alarm.alarm_guid);

                                                    if (_result.result == "ERROR")
                                                    {
                                                        throw new Exception(_result.message);
                                                    }

                                                    _result = _tcpCommands.tcp_command_CANCEL_ALARM(_endpointID, _alarm.alarm_nodeGuid, _alarm.alarm_guid);
                                                    if (_result.result == "ERROR")
                                                    {
                                                        throw new Exception(_result.message);
                                                    }
                                                } 
                                                catch (Exception ex)
                                                {
                                                    Android.Widget.Toast.MakeText(_activity, "Alert Dismiss Error: " + ex.Message, Android.Widget.ToastLength.Short).Show();
                                                }

                                            });

                                            var _theDialog = dialog.Create();
                                            _theDialog.Show();                                                                                          
                                        });
                                    }
                                    else
                                    {
                                        continue;   // no activity to show it on (cl_alarmReceiver's check): leave it ACTIVE for th_alarmMonitor
                                    }
                                }

                                // This line is reached only after a notification was posted or a
                                // dialog was queued, so each ACTIVE alarm is announced once. The
                                // assignment compiles on a foreach variable, so the alarm is a
                                // reference type and the change lands on the object held in the
                                // shared list.
                                _alarm.alarm_status = "PROCESSING";
                            }
                        }
                    }
                }
            }
            catch (Exception _ex)
            {
                var _error = _ex.Message;
                Console.WriteLine(_error);
            }
        }

        /// <summary>
        /// Fills _alarmData from a notification body made of '|'-separated segments, each a
        /// two-letter key, a colon and a value. For example, "NG:7|NN:Front door|NT:ALARM" sets
        /// alarm_guid to "7", alarm_name to "Front door" and alarm_type to "ALARM". Unknown keys
        /// are ignored, and keys that never appear leave their fields as they were.
        /// </summary>
        public _returnResponse notification_bodyParser(string _notificationTag, string _notificationTitle, string _notificationBody, ref _nodeAlarmsClass _alarmData)
        {
            // _returnResponse is a struct, since its fields are assigned on a local declared
            // without new.
            _returnResponse _result;
            _result.result = "OK";
            _result.message = string.Empty;

            cl_genFunctions _genFunctions = new cl_genFunctions();

            // set the tags in the output
            _alarmData.alarm_tag        = _notificationTag;
            _alarmData.alarm_title      = _notificationTitle;

            // Tag and title are set before this try block, so they hold even when the body fails
            // to parse and ERROR is returned; fields filled by earlier segments stay filled too.
            try
            {
                string[] _notificationSegments = _notificationBody.Split('|');

                foreach (string _notificationSegment in _notificationSegments)
                {
                    // Only the first two parts of each segment are used, so a value containing a
                    // colon is cut there: "NN:12:30" gives "12". A known key with no colon makes
                    // _attribs[1] throw, which the catch turns into an ERROR result.
                    string[] _attribs   = _notificationSegment.Split(':');
                    string _deCrypted;

                    switch (_attribs[0])
                    {
                        case "ND" :
                            _deCrypted = string.Empty;
                            // encr_decrypt_CBC reports success as the string OK and writes the
                            // text into _deCrypted; any other return string is thrown as the error
                            // message.
                            string _result2 = _genFunctions.encr_decrypt_CBC(_attribs[1], "KEY_PLACEHOLDER", "IV_PLACEHOLDER", ref _deCrypted);
                            if (_result2 != "OK")
                            {
                                throw new Exception(_result2);
                            }
                            // NUL characters are removed from the decrypted text before it is
                            // stored as the node guid.
                            _deCrypted = _deCrypted.Replace("\0", string.Empty);
                            _alarmData.alarm_nodeGuid = _deCrypted;
                            break;
                        case "NG":
                            _alarmData.alarm_guid = _attribs[1];
                            break;
                        case "NN":
                            _alarmData.alarm_name = _attribs[1];
                            break;
                        case "NS":
                            _alarmData.alarm_status = _attribs[1];
                            break;
                        case "NT":
                            _alarmData.alarm_type = _attribs[1];
                            break;
                        case "NI":
                            _alarmData.alarm_interface = _attribs[1];
                            break;
                    }
                }

                _result.result = "OK";
                _result.message = string.Empty;
            }
            catch (Exception ex)
            {
                _result.result = "ERROR";
                _result.message = ex.Message;
            }

            return _result;
        }

        /// <summary>
        /// The body is parsed into _alarmData first, so a parse error returns ERROR before any tag
        /// is acted on. The tag is compared upper-cased, so case does not matter. Tags other than
        /// the three below keep only the parsed fields and still return OK.
        /// </summary>
        public _returnResponse notification_remoteMessageParser(string _msgTag, string _msgTitle, string _msgBody, ref _nodeAlarmsClass _alarmData)
        {
            _returnResponse _result;
            _result.result = "OK";
            _result.message = string.Empty;

            try
            {
                cl_genFunctions _genFunctions = new cl_genFunctions();

                _returnResponse _result2;
                _result2 = notification_bodyParser(_msgTag, _msgTitle, _msgBody, ref _alarmData);
                if (_result2.result == "ERROR")
                {
                    throw new Exception(_result2.message);
                }

                switch (_msgTag.ToUpper())
                {
                    case "SABRE_COMMAND_RESPONSE":
                        // The whole body, not a parsed field, is passed on as the command guid.
                        // The thread runs detached, so this method returns OK before the result is
                        // fetched; any failure there shows up only in
                        // act_dashboard.remoteCommandUserMessage.
                        var _cmdGUID = _msgBody;
                        System.Threading.Thread _th_getCommandResult = new System.Threading.Thread(() => th_getCommandResult(_cmdGUID));
                        _th_getCommandResult.Start();
                        break;

                    /**************************************************************************/
                    /*                  ALARM MESSAGE PROCESSING                              */
                    /**************************************************************************/
                    case "SABRE_ALERT":

                        // ALERT and ALARM are handled the same way: alarmsList_searchAdd receives
                        // the parsed record, and its ERROR is passed back to the caller.
                        _result2 = _genFunctions.alarmsList_searchAdd(_alarmData);
                        if (_result2.result == "ERROR")
                        {
                            throw new Exception(_result2.message);
                        }
                        break;

                    case "SABRE_ALARM":

                        _result2 = _genFunctions.alarmsList_searchAdd(_alarmData);
                        if (_result2.result == "ERROR")
                        {
                            throw new Exception(_result2.message);
                        }
                        break;
                }

                _result.result = "OK";
                _result.message = string.Empty;
            }
            catch (Exception ex)
            {
                _result.result = "ERROR";
                _result.message = ex.Message;
            }
         
            return _result;
        }

        /// <summary>
        /// Runs on its own thread: it fetches the sent command and its result stream by guid, then
        /// lets cmd_parseResponse apply them. Success messages are set inside cmd_parseResponse;
        /// this method only writes error messages.
        /// </summary>
        private void th_getCommandResult(string _cmdGuid)
        {
            try
            {
                cl_webService _wcfSVC = new cl_webService();
                wcf_getRemoteCommandResponse _cmdResult = new wcf_getRemoteCommandResponse();
                _cmdResult = _wcfSVC.wcf_getRemoteCommandResult(_cmdGuid);
                if (_cmdResult.result != "OK")
                {
                    throw new Exception(_cmdResult.message);
                }

                _returnResponse _parseResult;
                _parseResult = cmd_parseResponse(_cmdResult.cmd_stream, _cmdResult.cmd_resultStream);
                if (_parseResult.result == "ERROR")
                {
                    throw new Exception(_parseResult.message);
                }
            }
            catch (Exception ex)
            {
                act_dashboard.remoteCommandUserMessage = ex.Message;     // a failed fetch or a refused command is shown too
            }
          
        }

        /// <summary>
        /// _cmdSource is the XML command as sent and _cmdResponse is the node's XML reply. RESULT
        /// is checked first, so an ERROR reply throws its MESSAGE and the command is never applied.
        /// RESULT, MESSAGE, COMMAND, DATETIME and TTL must be present: a missing one gives a null
        /// node, and the resulting exception becomes an ERROR result. The PARAMETERS children are
        /// optional and default to empty strings.
        /// </summary>
        private _returnResponse cmd_parseResponse(string _cmdSource, string _cmdResponse)
        {
            _returnResponse _result;
            _result.result = "OK";
            _result.message = string.Empty;

            try
            {
                cl_genFunctions _genFunctions = new cl_genFunctions();
                cl_xmlFunctions _cl_xmlFunctions = new cl_xmlFunctions();

                XmlDocument _xmlResponse = new XmlDocument();
                // With XmlResolver set to null, LoadXml does not fetch external DTDs or entities
                // named in the text; the source document below is loaded the same way.
                _xmlResponse.XmlResolver = null;
                _xmlResponse.LoadXml(_cmdResponse);

                XmlNode _el_RESULT = _xmlResponse.SelectSingleNode("SABRE_RESPONSE/RESPONSE/RESULT");
                var _responseResult = _el_RESULT.InnerXml;

                XmlNode _el_MESSAGE = _xmlResponse.SelectSingleNode("SABRE_RESPONSE/RESPONSE/MESSAGE");
                var _responseMsg = _el_MESSAGE.InnerXml;

                if (_responseResult == "ERROR")
                {
                    throw new Exception(_responseMsg);
                }

                XmlDocument _xmlSource = new XmlDocument();
                _xmlSource.XmlResolver = null;
                _xmlSource.LoadXml(_cmdSource);

                _tcpCommandStructure _TCP_CMD_STRUCT = new _tcpCommandStructure();
                _tcpCommandHeaderStructure _TCP_CMD_STRUCT_HEADER = new _tcpCommandHeaderStructure();
                _tcpCommandParametersStructure _TCP_CMD_STRUCT_PARAM = new _tcpCommandParametersStructure();

                XmlNode _el_COMMAND = _xmlSource.SelectSingleNode("SABRE_COMMAND/COMMAND");
                _TCP_CMD_STRUCT.command = _el_COMMAND.InnerXml;

                XmlNode _el_DATETIME = _xmlSource.SelectSingleNode("SABRE_COMMAND/HEADER/DATETIME");
                _TCP_CMD_STRUCT_HEADER.datetime = _el_DATETIME.InnerXml;

                XmlNode _el_TTL = _xmlSource.SelectSingleNode("SABRE_COMMAND/HEADER/TTL");
                _TCP_CMD_STRUCT_HEADER.ttl = _el_TTL.InnerXml;

                XmlNode _el_COMPONENT_GUID = _xmlSource.SelectSingleNode("SABRE_COMMAND/PARAMETERS/COMPONENT_GUID");
                if (_el_COMPONENT_GUID != null)
                { _TCP_CMD_STRUCT_PARAM.component_guid = _el_COMPONENT_GUID.InnerXml; }
                else
                { _TCP_CMD_STRUCT_PARAM.component_guid = string.Empty; } 

                XmlNode _el_COMPONENT_NAME = _xmlSource.SelectSingleNode("SABRE_COMMAND/PARAMETERS/COMPONENT_NAME");
                if (_el_COMPONENT_NAME != null)
                { _TCP_CMD_STRUCT_PARAM.component_name = _el_COMPONENT_NAME.InnerXml; }
                else
                { _TCP_CMD_STRUCT_PARAM.component_name = string.Empty; }

                XmlNode _el_COMPONENT_TYPE = _xmlSource.SelectSingleNode("SABRE_COMMAND/PARAMETERS/COMPONENT_TYPE");
                if (_el_COMPONENT_TYPE != null)
                { _TCP_CMD_STRUCT_PARAM.component_type = _el_COMPONENT_TYPE.InnerXml; }
                else
                { _TCP_CMD_STRUCT_PARAM.component_type = string.Empty; }

                XmlNode _el_COMPONENT_INTERFACE = _xmlSource.SelectSingleNode("SABRE_COMMAND/PARAMETERS/COMPONENT_INTERFACE");
                if (_el_COMPONENT_INTERFACE != null)
                { _TCP_CMD_STRUCT_PARAM.component_interface = _el_COMPONENT_INTERFACE.InnerXml; }
                else
                { _TCP_CMD_STRUCT_PARAM.component_interface = string.Empty; }

                XmlNode _el_COMPONENT_CHANNEL = _xmlSource.SelectSingleNode("SABRE_COMMAND/PARAMETERS/COMPONENT_CHANNEL");
                if (_el_COMPONENT_CHANNEL != null)
                { _TCP_CMD_STRUCT_PARAM.component_channel = _el_COMPONENT_CHANNEL.InnerXml; }
                else
                { _TCP_CMD_STRUCT_PARAM.component_channel = string.Empty; }

                // Only the listed commands change state or set a message; any other command name
                // returns OK and leaves the user message as it was.
                switch (_TCP_CMD_STRUCT.command.ToUpper()) {
                    case "EXECUTE_RELAY_ON":
                        // The channel text goes through Convert.ToInt32, so an absent
                        // COMPONENT_CHANNEL (an empty string) or a non-numeric one throws, and the
                        // method reports ERROR before the switch state is updated. For example,
                        // name Pump with channel 2 turns channel 2 on and sets "Pump switched on
                        // OK".
                        _genFunctions.setCurrentSwitchState(_TCP_CMD_STRUCT_PARAM.component_guid, true, Convert.ToInt32(_TCP_CMD_STRUCT_PARAM.component_channel));
                        act_dashboard.remoteCommandUserMessage = _TCP_CMD_STRUCT_PARAM.component_name + " switched on OK";
                        break;
                    case "EXECUTE_RELAY_OFF":
                        _genFunctions.setCurrentSwitchState(_TCP_CMD_STRUCT_PARAM.component_guid, false, Convert.ToInt32(_TCP_CMD_STRUCT_PARAM.component_channel));
                        act_dashboard.remoteCommandUserMessage = _TCP_CMD_STRUCT_PARAM.component_name + " switched off OK";
                        break;
                    
                    case "REMOTE_REFRESH_DATA_ALL":
                        _returnResponse _resultxmlPARSE;

                        // The refresh data is parsed from the same reply text. On ERROR its
                        // message replaces the success text and the break leaves the switch, and
                        // the method still returns OK.
                        _resultxmlPARSE = _cl_xmlFunctions.xml_parse_TCP_response_REMOTE_REFRESH_DATA_ALL(_cmdResponse);                            
                        if (_resultxmlPARSE.result == "ERROR" )
                        {
                            act_dashboard.remoteCommandUserMessage = _resultxmlPARSE.message;
                            break;
                        }
                        act_dashboard.remoteCommandUserMessage = "App data refreshed OK";
                        break;

                    case "CANCEL_ALARM":
                        act_dashboard.remoteCommandUserMessage = "Alarm Canceled OK";
                        break;

                    case "LIRC_COMMAND":
                        // For example, type TV and name Power give "TV Power sent OK".
                        act_dashboard.remoteCommandUserMessage = _TCP_CMD_STRUCT_PARAM.component_type + " " + _TCP_CMD_STRUCT_PARAM.component_name + " sent OK";
                        break;

                    case "EXECUTE_NODE_RESTART":
                        act_dashboard.remoteCommandUserMessage = "Node Restart OK";
                        break;
                }

                _result.result = "OK";
                _result.message = string.Empty;
            }
            catch (Exception ex)
            {
                _result.result = "ERROR";
                _result.message = ex.Message;
            }

            return _result;
        }
    }
}

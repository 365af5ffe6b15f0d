using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Xml;

using Android.App;
using Android.Content;
using Android.Net;
using Android.Util;
using Android.Widget;

namespace ixraLix
{
    /// <summary>
    /// Has no fields of its own: every method reads or changes shared static state on act_dashboard
    /// or the file system, so all instances see the same data.
    /// </summary>
    public class cl_genFunctions
    {
        public cl_genFunctions()
        {
        }

        #region ALARMS

        /// <summary>
        /// Finds the node by guid, then the first alarm in its node_Alarms list with a matching
        /// alarm_guid, and overwrites only that alarm's status. A missing node, an empty or null
        /// alarm list or an unknown alarm guid changes nothing and still returns OK. OK therefore
        /// means only that no exception occurred, not that an alarm was updated. ERROR with the
        /// exception message comes back only if something throws, for instance when
        /// act_dashboard.nodesData itself is null.
        /// </summary>
        public cl_dataStructures._returnResponse alarmsList_updateStatus(string _nodeGuid, string _alarmGuid, string _status)
        {
            cl_dataStructures._returnResponse ret_val = new cl_dataStructures._returnResponse();

            try
            {
                cl_dataStructures._nodesDataClass _nodeData = act_dashboard.nodesData.Find(e => e.node_guid == _nodeGuid);

                if ( _nodeData != null )
                {
                    // The null check must come before Count. The Count > 0 test only skips the
                    // search when the list is empty.
                    if ( _nodeData.node_Alarms != null && _nodeData.node_Alarms.Count > 0 )
                    {
                        cl_dataStructures._nodeAlarmsClass _alarmData = _nodeData.node_Alarms.Find(e => e.alarm_guid == _alarmGuid);

                        if ( _alarmData != null )
                        {
                            _alarmData.alarm_status = _status;
                        }
                    }
                }

                ret_val.result = "OK";
                ret_val.message = string.Empty;
            }
            catch (Exception ex)
            {
                ret_val.result = "ERROR";
                ret_val.message = ex.Message;
            }

            return ret_val;
        }

        /// <summary>
        /// Removes the first alarm with a matching alarm_guid from the node's node_Alarms list.
        /// List.Remove drops one element only, but entries added through alarmsList_searchAdd
        /// already have unique guids. As with the status update, an absent node or alarm is a
        /// silent no-op that still returns OK.
        /// </summary>
        public cl_dataStructures._returnResponse alarmsList_deleteItem(string _nodeGuid, string _alarmGuid)
        {
            cl_dataStructures._returnResponse ret_val = new cl_dataStructures._returnResponse();

            try
            {
                cl_dataStructures._nodesDataClass _nodeData = act_dashboard.nodesData.Find(e => e.node_guid == _nodeGuid);

                if (_nodeData != null)
                {
                    if ( _nodeData.node_Alarms != null && _nodeData.node_Alarms.Count > 0 )
                    {
                        cl_dataStructures._nodeAlarmsClass _alarmData = _nodeData.node_Alarms.Find(e => e.alarm_guid == _alarmGuid);

                        if ( _alarmData != null )
                        {
                            _nodeData.node_Alarms.Remove(_alarmData);
                        }
                    }
                }

                ret_val.result = "OK";
                ret_val.message = string.Empty;
            }
            catch (Exception ex)
            {
                ret_val.result = "ERROR";
                ret_val.message = ex.Message;
            }

            return ret_val;
        }

        /// <summary>
        /// Appends an alarm to its node's alarm log unless the log already holds an entry with the
        /// same alarm_guid, so delivering the same alarm twice has no further effect. The node is
        /// found through the alarm's own alarm_nodeGuid, so the caller must fill that field. An
        /// alarm for an unknown node is dropped, yet the call still returns OK. Example: adding
        /// guids A, B, A leaves the log as A, B.
        /// </summary>
        public cl_dataStructures._returnResponse alarmLogList_searchAdd(cl_dataStructures._nodeAlarmsClass _alarmLogData)
        {
            cl_dataStructures._returnResponse ret_val = new cl_dataStructures._returnResponse();

            try
            {
                cl_dataStructures._nodesDataClass _nodeData = act_dashboard.nodesData.Find(e => e.node_guid == _alarmLogData.alarm_nodeGuid);

                if ( _nodeData != null )
                {
                    if ( _nodeData.node_AlarmLog != null )
                    {
                        // An empty log cannot hold a duplicate, so the search is skipped and the
                        // entry is added directly. Both branches end in the same Add.
                        if (_nodeData.node_AlarmLog.Count > 0)
                        {
                            cl_dataStructures._nodeAlarmsClass _alarmLogEntry = _nodeData.node_AlarmLog.Find(e => e.alarm_guid == _alarmLogData.alarm_guid);

                            if (_alarmLogEntry == null)
                            {
                                _nodeData.node_AlarmLog.Add(_alarmLogData);
                            }
                        }
                        else
                        {
                            _nodeData.node_AlarmLog.Add(_alarmLogData);
                        }
                    }
                    else
                    {
                        // A node that has no log yet gets a fresh list here, so node_AlarmLog is
                        // non-null from the first added entry onward.
                        _nodeData.node_AlarmLog = new List<cl_dataStructures._nodeAlarmsClass>();
                        _nodeData.node_AlarmLog.Add(_alarmLogData);
                    }
                }

                ret_val.result = "OK";
                ret_val.message = string.Empty;
            }
            catch (Exception ex)
            {
                ret_val.result = "ERROR";
                ret_val.message = ex.Message;
            }

            return ret_val;
        }

        /// <summary>
        /// Uses the same search-then-add rule as alarmLogList_searchAdd, but on node_Alarms, the
        /// list that alarmsList_updateStatus and alarmsList_deleteItem work on. The duplicate test
        /// compares only alarm_guid, so a second report of a known alarm carrying a different
        /// status is ignored here. Changing the status of an existing alarm goes through
        /// alarmsList_updateStatus instead.
        /// </summary>
        public cl_dataStructures._returnResponse alarmsList_searchAdd(cl_dataStructures._nodeAlarmsClass _alarmData)
        {
            cl_dataStructures._returnResponse ret_val = new cl_dataStructures._returnResponse();

            try
            {
                cl_dataStructures._nodesDataClass _nodeData = act_dashboard.nodesData.Find(e => e.node_guid == _alarmData.alarm_nodeGuid);

                if ( _nodeData != null )
                {
                    if ( _nodeData.node_Alarms != null )
                    {
                        if (_nodeData.node_Alarms.Count > 0)
                        {
                            cl_dataStructures._nodeAlarmsClass _node_findResult = _nodeData.node_Alarms.Find(e => e.alarm_guid == _alarmData.alarm_guid);

                            if (_node_findResult == null)
                            {
                                _nodeData.node_Alarms.Add(_alarmData);
                            }
                        }
                        else
                        {
                            _nodeData.node_Alarms.Add(_alarmData);
                        }
                    }
                    else
                    {
                        _nodeData.node_Alarms = new List<cl_dataStructures._nodeAlarmsClass>();
                        _nodeData.node_Alarms.Add(_alarmData);
                    }
                }

                ret_val.result = "OK";
                ret_val.message = string.Empty;
            }
            catch (Exception ex)
            {
                ret_val.result = "ERROR";
                ret_val.message = ex.Message;
            }

            return ret_val;
        }

        #endregion

        /// <summary>
        /// Returns, in the message field, the node_guid of the dashboard layout entry whose
        /// dashboardPosition is the string "0"; the position is compared as text, so "00" would not
        /// match. A missing layout list and an entry without a node guid are both turned into an
        /// ERROR response with the message NOT FOUND, by throwing into the local catch. Any other
        /// exception raised during the lookup is reported the same way with its own message.
        /// </summary>
        public cl_dataStructures._returnResponse get_currentTemplateNodeGuidXXX()
        {
            cl_dataStructures._returnResponse ret_val = new cl_dataStructures._returnResponse();

            try
            {
                if ( act_dashboard.dashLayoutList != null )
                {
                    cl_dataStructures._dashboardlayoutStructure _layoutItem = act_dashboard.dashLayoutList.Find(e => e.dashboardPosition == "0");
                    if ( _layoutItem.node_guid != null )
                    {
                        ret_val.result = "OK";
                        ret_val.message = _layoutItem.node_guid;
                    }
                    else
                    {
                        throw new Exception("NOT FOUND");
                    }
                }
                else
                {
                    throw new Exception("NOT FOUND");
                }
            }
            catch (Exception ex)
            {
                ret_val.result = "ERROR";
                ret_val.message = ex.Message;
            }

            return ret_val;
        }

        /// <summary>
        /// Writes the remote access key and SSID to the registration file as a small XML document,
        /// replacing any earlier one. The root element holds one REGISTRATION_DATA element with
        /// REMOTE_ACCESS_KEY and SSID children, which are exactly the paths
        /// register_getRegistrationData reads back. Returns the plain string OK, or ERROR: followed
        /// by the exception message; register_remoteAccess compares the result against OK.
        /// </summary>
        public string register_saveRegistrationData(string _registrationKey, string _ssid)
        {
            try
            {
                // With type REGO the name is the first argument plus a .rego extension and no node
                // prefix, so this file never matches the node*.conf or node*.data patterns used
                // when listing node files.
                string _rego_file = conf_buildNodeFilename("SABRE_APP", "REGO");

                // Deleting first matters because the StreamWriter below opens in append mode.
                // Without the delete, each save would add a second XML document to the same file,
                // and loading it would then fail.
                if (File.Exists(_rego_file))
                {
                    File.Delete(_rego_file);
                }

                // The document is built in memory first, so the file is opened only once the XML
                // is complete. If building throws, no registration file remains, because the old
                // one has already been deleted.
                MemoryStream mStream = new MemoryStream();

                using (XmlWriter writer = XmlWriter.Create(mStream))
                {
                    // The true argument writes standalone="yes" in the XML declaration.
                    writer.WriteStartDocument(true);

                    writer.WriteStartElement("SABRE_REGISTRATION");
                    writer.WriteStartElement("REGISTRATION_DATA");
                    writer.WriteElementString("REMOTE_ACCESS_KEY", _registrationKey);
                    writer.WriteElementString("SSID", _ssid);
                    writer.WriteEndElement();
                    writer.WriteEndElement();

                    writer.WriteEndDocument();
                    // Flush pushes the buffered XML into mStream; without it the stream could
                    // still be empty when it is read back.
                    writer.Flush();

                    StreamReader r = new StreamReader(mStream);

                    // The writer left the stream position at the end, so the stream is rewound
                    // before ReadToEnd; otherwise the read would return an empty string. Creating
                    // the StreamReader before the seek does no harm, because it reads nothing
                    // until ReadToEnd.
                    mStream.Seek(0, SeekOrigin.Begin);

                    using (StreamWriter w = new StreamWriter(_rego_file, true))
                    {
                        // WriteLine adds a line break after the document, which XML loading
                        // ignores.
                        w.WriteLine(r.ReadToEnd());
                    }
                }

                return "OK";
            }
            catch (Exception ex)
            {
                return "ERROR: " + ex.Message;
            }
        }

        /// <summary>
        /// Loads the registration file written by register_saveRegistrationData and returns its key
        /// and SSID with status OK. Any problem gives status ERROR with a message and both fields
        /// set to empty strings: a missing file, unreadable XML or either element absent. Callers
        /// therefore never see a key without its SSID or the reverse. The element checks run in
        /// order, so a file lacking both reports only the missing key.
        /// </summary>
        public cl_dataStructures.remoteAccessRegistrationData register_getRegistrationData()
        {
            cl_dataStructures.remoteAccessRegistrationData ret_val = new cl_dataStructures.remoteAccessRegistrationData();

            try
            {
                string _rego_file = conf_buildNodeFilename("SABRE_APP", "REGO");

                if (!File.Exists(_rego_file))
                {
                    throw new Exception("File Not Found");
                }

                XmlDocument _xmlDoc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities that the file
                // might reference; the document is built from its own content only.
                _xmlDoc.XmlResolver = null;
                _xmlDoc.Load(_rego_file);

                // The paths start from the document node, so they match only when the root element
                // carries exactly the name written on save.
                XmlNode _keyNode = _xmlDoc.SelectSingleNode("SABRE_REGISTRATION/REGISTRATION_DATA/REMOTE_ACCESS_KEY");
                if (_keyNode != null)
                {
                    ret_val.registrationKey = _keyNode.InnerXml;
                }
                else
                {
                    throw new Exception("Invaild Remote Access Key");
                }

                XmlNode _ssidNode = _xmlDoc.SelectSingleNode("SABRE_REGISTRATION/REGISTRATION_DATA/SSID");
                if (_ssidNode != null)
                {
                    ret_val.ssid = _ssidNode.InnerText;
                }
                else
                {
                    throw new Exception("Invaild SSID");
                }

                ret_val.status = "OK";
                ret_val.message = string.Empty;
            }
            catch (Exception ex)
            {
                // Both values are cleared on failure, so a key read before a later check fails is
                // never returned.
                ret_val.status = "ERROR";
                ret_val.message = ex.Message;

                ret_val.registrationKey = string.Empty;
                ret_val.ssid = string.Empty;
            }

            return ret_val;
        }

        /// <summary>
        /// Runs the whole remote-access setup and returns at once. The work continues on a
        /// background thread and reports only through a progress dialog, an error alert and
        /// act_dashboard.remoteAccessRegistrationGUID, which receives the new key once the web
        /// service call succeeds. The steps run about a second apart so each dialog message can be
        /// read: register the device, save the key with act_dashboard.current_networkSSID, then
        /// send the registration command to every node with a network address. Needs a live
        /// Activity, because all dialogs and toasts are bound to it.
        /// </summary>
        public void register_remoteAccess(Activity _activity)
        {
            Activity _parentActivity;
            cl_webService ws = new cl_webService();
            cl_commands_tcp _tcpCommandLibrary = new cl_commands_tcp();
            string _deviceType = string.Empty;

            // The device type string is worked out once and sent to every node in the loop below.
            if (act_dashboard.isTablet)
            {
                _deviceType = "TABLET";
            }
            else
            {
                _deviceType = "PHONE";
            }

            // Cleared before anything else, so that if setup fails before the web service returns
            // a key, no key from an earlier run remains.
            act_dashboard.remoteAccessRegistrationGUID = string.Empty;

            _parentActivity = _activity;

            try
            {
                // ProgressDialog.Show must run on the UI thread, so the dialog is created inside
                // RunOnUiThread; when this method is itself called on the UI thread, Android runs
                // the action immediately. The slow steps then move to a new thread, so the sleeps
                // and network calls do not freeze the interface.
                _parentActivity.RunOnUiThread(() =>
                {
                    ProgressDialog _pDialog;

                    _pDialog = ProgressDialog.Show(_parentActivity, "Remote Access Setup - Please wait...", "", true);

                    // Everything in this thread may block. Each change to the dialog is posted
                    // back with RunOnUiThread, because Android views may only be touched from the
                    // UI thread.
                    new System.Threading.Thread(new System.Threading.ThreadStart(delegate
                    {
                        try
                        {
                            _parentActivity.RunOnUiThread(() => { _pDialog.SetMessage("Registering Device"); });

                            System.Threading.Thread.Sleep(1000);

                            // Registers the device through the web service. Only a result of
                            // exactly OK continues; any other result aborts setup and shows the
                            // service's message in the error alert.
                            var reg_accessGUID = ws.wcf_deviceRegistration(act_dashboard.isTablet);

                            if (reg_accessGUID.result != "OK")
                            {
                                throw new Exception("Device Registration Failed - " + reg_accessGUID.message);
                            }

                            // The key is published to act_dashboard before it is saved, so it
                            // stays set even if saving fails or a later node step throws.
                            act_dashboard.remoteAccessRegistrationGUID = reg_accessGUID.registrationGuid;

                            // A failed save is shown in the dialog but does not stop setup; the
                            // nodes are still registered.
                            string _result = register_saveRegistrationData(reg_accessGUID.registrationGuid, act_dashboard.current_networkSSID);

                            if (_result != "OK")
                            {
                                _parentActivity.RunOnUiThread(() => { _pDialog.SetMessage("Error Saving Registration Key"); });
                            }
                            else
                            {
                                _parentActivity.RunOnUiThread(() => { _pDialog.SetMessage("Registration Key Saved"); });
                            }

                            System.Threading.Thread.Sleep(1000);

                            // An empty node list aborts here, after the device is already
                            // registered and its key saved. The message asks the user to rescan
                            // for nodes.
                            if ( act_dashboard.nodesData.Count == 0 )
                            {
                                throw new Exception("No Nodes Found - Please re-scan for Nodes");
                            }

                            // Nodes without a network address are skipped silently. The lambdas
                            // below capture _nodeData; C# gives each foreach iteration its own
                            // variable, so a message posted for one node shows that node's name
                            // even if the UI thread runs it after the loop has moved on.
                            foreach (cl_dataStructures._nodesDataClass _nodeData in act_dashboard.nodesData)
                            {
                                if ( _nodeData.node_networkAddress != null )
                                {
                                    if ( _nodeData.node_networkAddress.Length > 0 )
                                    {
                                        _parentActivity.RunOnUiThread(() => { _pDialog.SetMessage("Registering Node " + _nodeData.node_name); });

                                        // Only a result of exactly ERROR is reported. The failure
                                        // is shown for that node and the loop continues, so one
                                        // unreachable node does not stop the others.
                                        var tcp_result = _tcpCommandLibrary.tcp_command_REGISTER_REMOTE_ACCESS(_nodeData.node_networkAddress, _deviceType);

                                        if ( tcp_result.result == "ERROR" )
                                        {
                                            _parentActivity.RunOnUiThread(() => { _pDialog.SetMessage("Registering Node Failed " + _nodeData.node_name); });
                                        }

                                        System.Threading.Thread.Sleep(1000);
                                    }
                                }
                            }

                            // The final message stays up for two seconds before the dialog closes.
                            // No success toast or return value follows, so the outcome is visible
                            // only through the dialog and the shared registration key.
                            _parentActivity.RunOnUiThread(() => { _pDialog.SetMessage("Remote Access Setup Complete"); });

                            System.Threading.Thread.Sleep(2000);

                            _parentActivity.RunOnUiThread(() => { _pDialog.Dismiss(); });
                        }
                        catch (Exception ex_reg)
                        {
                            // Any exception on the worker thread ends up here, including those
                            // thrown above for a failed registration or an empty node list. It is
                            // logged, the progress dialog is closed, and an alert shows the
                            // message.
                            Log.Debug("REGISTRATION", ex_reg.Message);

                            _parentActivity.RunOnUiThread(() => { 
                                _pDialog.Dismiss();

                                AlertDialog.Builder _errAlert = new AlertDialog.Builder(_parentActivity);
                                _errAlert.SetTitle("Remote Access Setup - Error");
                                _errAlert.SetMessage(ex_reg.Message);
                                // The Return button only closes the alert and shows a short
                                // failure toast; nothing is retried.
                                _errAlert.SetNegativeButton("Return", (sendera, args) =>
                                {
                                    Toast.MakeText(_parentActivity, "Remote Access Setup Failed!", ToastLength.Short).Show();
                                });

                                Dialog _alertDialog = _errAlert.Create();
                                _alertDialog.Show();
                            });
                        }

                    })).Start();
                });
            }
            catch (Exception ex_dialog)
            {
                // Reached only for exceptions thrown synchronously by the RunOnUiThread call, such
                // as the progress dialog failing to show when this runs on the UI thread. Failures
                // on the worker thread are handled by that thread's own catch.
                Log.Debug("REGISTRATION", ex_dialog.Message);

                AlertDialog.Builder _errAlert = new AlertDialog.Builder(_parentActivity);
                _errAlert.SetTitle("Remote Access Setup - Error");
                _errAlert.SetMessage(ex_dialog.Message);
                _errAlert.SetNegativeButton("Return", (sendera, args) =>
                {
                    Toast.MakeText(_parentActivity, "Remote Access Setup Failed!", ToastLength.Short).Show();
                });

                Dialog _alertDialog = _errAlert.Create();
                _alertDialog.Show();
            }
        }

        /// <summary>
        /// Returns the value of one named option for a node's interface and channel from
        /// act_dashboard.nodesConfig, or an empty string when it cannot. The empty string covers
        /// every miss alike: an unknown node or interface, a channel outside the handled range, no
        /// mapping list, no matching option, or any exception from a missing sub-configuration,
        /// which the catch swallows. Option names are compared case-insensitively by upper-casing
        /// both sides, and the first matching mapping wins.
        /// </summary>
        public string config_findOption(string _selectedNodeGuid, string _interface, int _channel, string _optionName)
        {
            try
            {
                cl_dataStructures._nodesConfigClass _sabreNodesConfig = act_dashboard.nodesConfig.Find(e => e.node_guid == _selectedNodeGuid);

                if (_sabreNodesConfig == null)
                {
                    throw new Exception("Selected Node Configuration - Not Found");
                }

                // Handled interfaces: GPS_TYPE ignores channel and option, and IR_DEVICE looks up
                // a device by number. REMOTE_SWITCH covers channels 0 to 5, ADC_0 channels 0 to 3
                // and RELAY channels 0 to 15. Interface names must match exactly, in upper case.
                switch (_interface)
                {
                    case "GPS_TYPE":

                        // Both levels are checked, so a node without GPS configuration leaves the
                        // switch and returns empty.
                        if (_sabreNodesConfig._gpsConfig != null && _sabreNodesConfig._gpsConfig.type != null)
                        {
                            return _sabreNodesConfig._gpsConfig.type;
                        }

                        break;

                    case "IR_DEVICE":

                        // Only the device list is null-checked. A null sensor or IR configuration
                        // above it throws, and the catch turns that into an empty result too.
                        if (_sabreNodesConfig._sensorNodeConfig._irtxConfig._irtxDevicesConfig == null)
                        {
                            break;
                        }

                        foreach (cl_dataStructures._nodeConfig_IRTXDevicesConfigClass _irrmt_rec in _sabreNodesConfig._sensorNodeConfig._irtxConfig._irtxDevicesConfig)
                        {
                            // A device matches when its device_guid equals the channel number as
                            // text, so channel 3 finds the device whose device_guid is the string
                            // 3. The option name then only chooses between two fields: TYPE,
                            // matched case-sensitively here, returns the type, and any other
                            // option name returns the device name.
                            if (_irrmt_rec.device_guid == _channel.ToString())
                            {
                                if (_optionName == "TYPE")
                                {
                                    return _irrmt_rec.type;
                                }
                                else
                                {
                                    return _irrmt_rec.name;
                                }
                            }
                        }

                        break;

                    case "REMOTE_SWITCH":

                        // Each case picks one of six fixed mapping lists by channel number; a
                        // channel outside 0 to 5 matches no case and returns empty.
                        switch (_channel)
                        {
                            case 0:

                                if (_sabreNodesConfig._remoteSwitchingConfig._switch_0_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass _remSwMapping in _sabreNodesConfig._remoteSwitchingConfig._switch_0_maps)
                                {
                                    // Example: an option name of mode matches a map_option of
                                    // Mode, because both become MODE. A null map_option or null
                                    // option name makes ToUpper throw, and the lookup returns
                                    // empty.
                                    if (_remSwMapping.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _remSwMapping.map_value;
                                    }
                                }
                                break;

                            case 1:

                                if (_sabreNodesConfig._remoteSwitchingConfig._switch_1_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass _remSwMapping in _sabreNodesConfig._remoteSwitchingConfig._switch_1_maps)
                                {
                                    if (_remSwMapping.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _remSwMapping.map_value;
                                    }
                                }
                                break;

                            case 2:

                                if (_sabreNodesConfig._remoteSwitchingConfig._switch_2_maps == null)
                                {
                                    break;
                                }

                                foreach (cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass _remSwMapping in _sabreNodesConfig._remoteSwitchingConfig._switch_2_maps)
                                {
                                    if (_remSwMapping.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _remSwMapping.map_value;
                                    }
                                }
                                break;

                            case 3:

                                if (_sabreNodesConfig._remoteSwitchingConfig._switch_3_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass _remSwMapping in _sabreNodesConfig._remoteSwitchingConfig._switch_3_maps)
                                {
                                    if (_remSwMapping.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _remSwMapping.map_value;
                                    }
                                }
                                break;

                            case 4:

                                if (_sabreNodesConfig._remoteSwitchingConfig._switch_4_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass _remSwMapping in _sabreNodesConfig._remoteSwitchingConfig._switch_4_maps)
                                {
                                    if (_remSwMapping.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _remSwMapping.map_value;
                                    }
                                }
                                break;

                            case 5:

                                if (_sabreNodesConfig._remoteSwitchingConfig._switch_5_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass _remSwMapping in _sabreNodesConfig._remoteSwitchingConfig._switch_5_maps)
                                {
                                    if (_remSwMapping.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _remSwMapping.map_value;
                                    }
                                }
                                break;
                        }

                        break;

                    case "ADC_0":

                        // ADC_0 has four channel lists, 0 to 3; any other channel number returns
                        // empty.
                        switch (_channel)
                        {
                            case 0:

                                if (_sabreNodesConfig._adc0Config.channel_0_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_Adc0ConfigMappingClass _channel_config in _sabreNodesConfig._adc0Config.channel_0_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 1:

                                if (_sabreNodesConfig._adc0Config.channel_1_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_Adc0ConfigMappingClass _channel_config in _sabreNodesConfig._adc0Config.channel_1_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 2:

                                if (_sabreNodesConfig._adc0Config.channel_2_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_Adc0ConfigMappingClass _channel_config in _sabreNodesConfig._adc0Config.channel_2_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 3:

                                if (_sabreNodesConfig._adc0Config.channel_3_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_Adc0ConfigMappingClass _channel_config in _sabreNodesConfig._adc0Config.channel_3_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                        }

                        break;

                    case "RELAY":

                        // Relay options live in sixteen separate lists, one per channel 0 to 15,
                        // the same channel range as the relay flags in setCurrentSwitchState. Each
                        // list is searched with the same case-insensitive first match as above.
                        switch (_channel)
                        {
                            case 0:

                                if (_sabreNodesConfig._relayConfig._channel_0_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_0_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 1:

                                if (_sabreNodesConfig._relayConfig._channel_1_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_1_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 2:

                                if (_sabreNodesConfig._relayConfig._channel_2_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_2_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 3:

                                if (_sabreNodesConfig._relayConfig._channel_3_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_3_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 4:

                                if (_sabreNodesConfig._relayConfig._channel_4_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_4_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 5:

                                if (_sabreNodesConfig._relayConfig._channel_5_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_5_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 6:

                                if (_sabreNodesConfig._relayConfig._channel_6_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_6_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 7:

                                if (_sabreNodesConfig._relayConfig._channel_7_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_7_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 8:

                                if (_sabreNodesConfig._relayConfig._channel_8_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_8_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 9:

                                if (_sabreNodesConfig._relayConfig._channel_9_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_9_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 10:

                                if (_sabreNodesConfig._relayConfig._channel_10_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_10_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 11:

                                if (_sabreNodesConfig._relayConfig._channel_11_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_11_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 12:

                                if (_sabreNodesConfig._relayConfig._channel_12_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_12_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 13:

                                if (_sabreNodesConfig._relayConfig._channel_13_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_13_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 14:

                                if (_sabreNodesConfig._relayConfig._channel_14_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_14_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                            case 15:

                                if (_sabreNodesConfig._relayConfig._channel_15_maps == null)
                                {
                                    break;
                                }
                                foreach (cl_dataStructures._nodeConfig_RelayConfigMappingClass _channel_config in _sabreNodesConfig._relayConfig._channel_15_maps)
                                {
                                    if (_channel_config.map_option.ToUpper() == _optionName.ToUpper())
                                    {
                                        return _channel_config.map_value;
                                    }
                                }
                                break;

                        }

                        break;

                    default:

                        break;
                }
            }
            catch (Exception)
            {

            }

            // Reached after any break or swallowed exception. Callers must treat an empty string
            // as no value, and cannot tell a missing option from an option whose value is itself
            // empty.
            return "";
        }

        /// <summary>
        /// The shared key, password and salt are compile-time constants. encr_getPSK combines all
        /// three, and the same password and salt must be passed to encr_decrypt_CBC to recover the
        /// key from its encrypted form.
        /// </summary>
        public const string encr_psk = "PSK_PLACEHOLDER";
        public const string AES_PASSWORD = "AES_PASSWORD_PLACEHOLDER";
        public const string AES_SALT = "AES_SALT_PLACEHOLDER";

        /// <summary>
        /// Returns encr_psk encrypted with AES_PASSWORD and AES_SALT as Base64, or an empty string
        /// if encryption fails. The key and IV are both derived from the fixed password and salt,
        /// so every call returns the same text.
        /// </summary>
        public string encr_getPSK()
        {
            string _encryptedPSK = string.Empty;
            string _result = encr_encrypt_CBC(encr_psk, AES_PASSWORD, AES_SALT, ref _encryptedPSK);

            if (_result != "OK")
            {
                return string.Empty;
            }

            return _encryptedPSK;
        }

        /// <summary>
        /// Reverses encr_encrypt_CBC: it decodes the Base64 input, then decrypts with a key and IV
        /// derived from the password and salt exactly as encryption does. Returns OK with the plain
        /// text in _valueOUT, or ERROR followed by the exception message. A malformed Base64
        /// string, or a wrong password or salt (which usually shows up as invalid padding), lands
        /// in the catch, and _valueOUT then stays empty.
        /// </summary>
        public string encr_decrypt_CBC(string _valueIN, string _password, string _salt, ref string _valueOUT)
        {
            _valueOUT = string.Empty;

            try
            {
                // Salt and password are converted as ASCII, so any non-ASCII character becomes a
                // question mark before derivation. Two passwords that differ only in such
                // characters therefore derive the same key.
                byte[] salt = System.Text.Encoding.ASCII.GetBytes(_salt);
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(_password);
                // PBKDF2 with 1000 iterations. The derived bytes are read in sequence: the first
                // 32 become the key and the next 16 the IV. Encryption must request them in the
                // same order and sizes, or the two sides would hold different keys.
                Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(bytes, salt, 1000);
                // Rijndael.Create uses a 128-bit block by default, which makes this AES with a
                // 256-bit key and matches the 16-byte IV set below.
                using (Rijndael enc = Rijndael.Create())
                {
                    enc.Padding = PaddingMode.PKCS7;
                    enc.Mode = CipherMode.CBC;
                    enc.Key = rfc.GetBytes(32);
                    enc.IV = rfc.GetBytes(16);
                    using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(_valueIN)))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream((Stream)memoryStream, enc.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            using (StreamReader streamReader = new StreamReader(cryptoStream, System.Text.Encoding.ASCII))
                            {
                                // The decrypted bytes are read as ASCII, matching the encoding
                                // used when encrypting.
                                _valueOUT = streamReader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return "ERROR " + ex.Message;
            }

            return "OK";
        }

        /// <summary>
        /// Encrypts the text as ASCII bytes with AES-256 in CBC mode and PKCS7 padding, and puts
        /// the ciphertext as Base64 in _valueOUT. PKCS7 always adds 1 to 16 bytes: a 15-byte input
        /// becomes one 16-byte block (24 Base64 characters), while a 16-byte input becomes 32 bytes
        /// (44 characters). Returns OK, or ERROR with the exception message and an empty _valueOUT.
        /// </summary>
        public string encr_encrypt_CBC(string _valueIN, string _password, string _salt, ref string _valueOUT)
        {
            _valueOUT = string.Empty;

            try
            {
                byte[] salt = System.Text.Encoding.ASCII.GetBytes(_salt);
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(_password);
                Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(bytes, salt, 1000);
                using (Rijndael enc = Rijndael.Create())
                {
                    enc.Padding = PaddingMode.PKCS7;
                    enc.Mode = CipherMode.CBC;
                    enc.Key = rfc.GetBytes(32);
                    enc.IV = rfc.GetBytes(16);
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream((Stream)memoryStream, enc.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            using (StreamWriter streamWriter = new StreamWriter(cryptoStream, System.Text.Encoding.ASCII))
                            {
                                streamWriter.Write(_valueIN);
                            }
                        }
                        // Read only after the writer and CryptoStream have been disposed, because
                        // disposal is what writes the final padded block. MemoryStream.ToArray
                        // still returns the data after that disposal has closed the stream.
                        _valueOUT = Convert.ToBase64String(memoryStream.ToArray());
                    }
                }
            }
            catch ( Exception ex ) 
            {
                return "ERROR " + ex.Message;
            }

            return "OK";
        }

        /// <summary>
        /// Returns the stored network address of the node with the given guid. An unknown node, a
        /// missing address or an empty address all give an empty string, so callers only need to
        /// test for empty. An exception, for instance from a null act_dashboard.nodesData, is
        /// written to the console and also yields empty.
        /// </summary>
        public string getNodeIP(string _nodeGuid)
        {
            try
            {
                cl_dataStructures._nodesDataClass _sabreNode = act_dashboard.nodesData.Find(e => e.node_guid == _nodeGuid);

                if (_sabreNode != null)
                {
                    if (_sabreNode.node_networkAddress != null)
                    {
                        if (_sabreNode.node_networkAddress.Length > 0)
                        {
                            return _sabreNode.node_networkAddress;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// Records the on/off state of one relay channel, 0 to 15, in the node's cached
        /// node_relaysState. Unknown nodes, nodes whose relay state has not been created yet and
        /// channels outside 0 to 15 are ignored without any signal. Only the local cache changes;
        /// nothing is sent to the node here.
        /// </summary>
        public void setCurrentSwitchState(string _nodeGuid, bool switchState, int channel)
        {
            cl_dataStructures._nodesDataClass _node_data = act_dashboard.nodesData.Find(e => e.node_guid == _nodeGuid);

            if (_node_data != null)
            {
                if (_node_data.node_relaysState != null)
                {
                    switch (channel)
                    {
                        case 0:
                            _node_data.node_relaysState.relay0 = switchState;
                            break;

                        case 1:
                            _node_data.node_relaysState.relay1 = switchState;
                            break;

                        case 2:
                            _node_data.node_relaysState.relay2 = switchState;
                            break;

                        case 3:
                            _node_data.node_relaysState.relay3 = switchState;
                            break;

                        case 4:
                            _node_data.node_relaysState.relay4 = switchState;
                            break;

                        case 5:
                            _node_data.node_relaysState.relay5 = switchState;
                            break;

                        case 6:
                            _node_data.node_relaysState.relay6 = switchState;
                            break;

                        case 7:
                            _node_data.node_relaysState.relay7 = switchState;
                            break;

                        case 8:
                            _node_data.node_relaysState.relay8 = switchState;
                            break;

                        case 9:
                            _node_data.node_relaysState.relay9 = switchState;
                            break;

                        case 10:
                            _node_data.node_relaysState.relay10 = switchState;
                            break;

                        case 11:
                            _node_data.node_relaysState.relay11 = switchState;
                            break;

                        case 12:
                            _node_data.node_relaysState.relay12 = switchState;
                            break;

                        case 13:
                            _node_data.node_relaysState.relay13 = switchState;
                            break;

                        case 14:
                            _node_data.node_relaysState.relay14 = switchState;
                            break;

                        case 15:
                            _node_data.node_relaysState.relay15 = switchState;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads back the cached state of one relay channel. False comes back for an unknown node,
        /// a missing relay state or a channel outside 0 to 15, as well as for a relay that is off,
        /// so false alone does not prove the relay is off.
        /// </summary>
        public bool getCurrentSwitchState(string _nodeGuid, int channel)
        {
            cl_dataStructures._nodesDataClass _node_data = act_dashboard.nodesData.Find(e => e.node_guid == _nodeGuid);

            if (_node_data != null)
            {
                if (_node_data.node_relaysState != null)
                {
                    switch (channel)
                    {
                        case 0:
                            return _node_data.node_relaysState.relay0;

                        case 1:
                            return _node_data.node_relaysState.relay1;

                        case 2:
                            return _node_data.node_relaysState.relay2;

                        case 3:
                            return _node_data.node_relaysState.relay3;

                        case 4:
                            return _node_data.node_relaysState.relay4;

                        case 5:
                            return _node_data.node_relaysState.relay5;

                        case 6:
                            return _node_data.node_relaysState.relay6;

                        case 7:
                            return _node_data.node_relaysState.relay7;

                        case 8:
                            return _node_data.node_relaysState.relay8;

                        case 9:
                            return _node_data.node_relaysState.relay9;

                        case 10:
                            return _node_data.node_relaysState.relay10;

                        case 11:
                            return _node_data.node_relaysState.relay11;

                        case 12:
                            return _node_data.node_relaysState.relay12;

                        case 13:
                            return _node_data.node_relaysState.relay13;

                        case 14:
                            return _node_data.node_relaysState.relay14;

                        case 15:
                            return _node_data.node_relaysState.relay15;

                        // Out-of-range channels fall through to the final return false.
                        default:
                            break;
                    }
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Lists the full paths of every file in the app's external files directory whose name
        /// matches node*.conf, the names conf_buildNodeFilename produces for the default type. Any
        /// failure, including an unavailable external storage directory, is swallowed and returns
        /// whatever was collected so far, normally an empty list. Files come in whatever order the
        /// file system returns them.
        /// </summary>
        public List<string> conf_buildNodeConfigList()
        {
            List<string> nodeFileDataList = new List<string>();

            try
            {
                Android.Content.Context _currContext = Application.Context;
                string _directory = _currContext.GetExternalFilesDir(null).Path;

                string _searchPattern = "node*.conf";

                DirectoryInfo dirInfo = new DirectoryInfo(_directory);

                var nodeConfigFileList = dirInfo.GetFiles(_searchPattern);

                foreach (var node in nodeConfigFileList)
                {
                    nodeFileDataList.Add(node.FullName);
                }
            }
            catch (Exception)
            {

            }

            return nodeFileDataList;
        }

        /// <summary>
        /// Works like conf_buildNodeConfigList but lists node*.data files, the names built with
        /// type DATA.
        /// </summary>
        public List<string> conf_buildNodeDataList()
        {
            List<string> nodeFileDataList = new List<string>();

            try
            {
                Android.Content.Context _currContext = Application.Context;
                string _directory = _currContext.GetExternalFilesDir(null).Path;

                string _searchPattern = "node*.data";

                DirectoryInfo dirInfo = new DirectoryInfo(_directory);

                var nodeDataFileList = dirInfo.GetFiles(_searchPattern);

                foreach (var node in nodeDataFileList)
                {
                    nodeFileDataList.Add(node.FullName);
                }
            }
            catch (Exception)
            {

            }

            return nodeFileDataList;
        }


        /// <summary>
        /// Builds a full path in the app's external files directory. Example with guid abc: DATA
        /// gives nodeabc.data, REGO gives abc.rego without the node prefix, and any other type,
        /// including an unrecognised one, gives nodeabc.conf. The type is upper-cased first, so
        /// data works as well as DATA. Unlike the listing methods there is no catch, so a null type
        /// or an unavailable directory throws to the caller.
        /// </summary>
        public string conf_buildNodeFilename(string _nodeGuid, string _type)
        {
            string _fileName = string.Empty;

            Android.Content.Context _currContext = Application.Context;
            string _directory = _currContext.GetExternalFilesDir(null).Path;

            switch (_type.ToUpper())
            {
                case "DATA" :
                    _fileName = Path.Combine(_directory, "node" + _nodeGuid + ".data");
                    break;
                case "REGO" :
                    _fileName = Path.Combine(_directory, _nodeGuid + ".rego");
                    break;
                default :
                    _fileName = Path.Combine(_directory, "node" + _nodeGuid + ".conf");
                    break;
            }

            return _fileName;
        }
 
        /// <summary>
        /// Describes the active connection: whether it is connected, a type string and, for Wi-Fi,
        /// the SSID. The result is OK even when no network is active; isConnected is then false and
        /// the type NONE. ERROR with a message is returned only when something throws, such as a
        /// Wi-Fi network that reports no extra info, whose null SSID makes the quote removal throw.
        /// </summary>
        public cl_dataStructures._returnNetworkInfo getNetworkInfo(Android.Content.Context _context)
        {
            cl_dataStructures._returnNetworkInfo returnVal = new cl_dataStructures._returnNetworkInfo();

            try
            {
                var connectivityManager = (ConnectivityManager)_context.GetSystemService(Context.ConnectivityService);

                if (connectivityManager.ActiveNetworkInfo != null)
                {
                    Android.Net.NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;

                    returnVal.isConnected = activeConnection.IsConnected;

                    switch (activeConnection.Type)
                    {
                        // The Wi-Fi SSID may arrive wrapped in double quotes. The quotes are
                        // stripped so it can be compared with act_dashboard.sabre_networkSSID, and
                        // a match changes the type to the second Wi-Fi value so callers can tell
                        // that network apart.
                        case Android.Net.ConnectivityType.Wifi :

                            returnVal.networkType = "WIFI";
                            returnVal.SSID = activeConnection.ExtraInfo;
                            returnVal.SSID = returnVal.SSID.Replace("\"", string.Empty);

                            if (returnVal.SSID == act_dashboard.sabre_networkSSID)
                            {
                                returnVal.networkType = "WIFI_SABRE";
                            }

                            break;

                        // All mobile sub-types are reported alike as MOBILE.
                        case Android.Net.ConnectivityType.Mobile :
                            returnVal.networkType = "MOBILE";
                            break;

                        case Android.Net.ConnectivityType.Mobiledun :
                            returnVal.networkType = "MOBILE";
                            break;

                        case Android.Net.ConnectivityType.Mobilehipri :
                            returnVal.networkType = "MOBILE";
                            break;

                        case Android.Net.ConnectivityType.Mobilemms :
                            returnVal.networkType = "MOBILE";
                            break;

                        case Android.Net.ConnectivityType.Mobilesupl :
                            returnVal.networkType = "MOBILE";
                            break;

                        case Android.Net.ConnectivityType.Bluetooth :
                            returnVal.networkType = "BLUETOOTH";
                            break;

                        case Android.Net.ConnectivityType.Ethernet :
                            returnVal.networkType = "ETHERNET";
                            break;

                        // Any other connection type reports NONE while isConnected may still be
                        // true, so callers should check both.
                        default :
                            returnVal.networkType = "NONE";
                            break;
                    }
                }
                else
                {
                    returnVal.isConnected = false;
                    returnVal.networkType = "NONE";
                }

                returnVal.result = "OK";
            }
            catch (Exception ex)
            {
                returnVal.result = "ERROR";
                returnVal.message = ex.Message;
            }

            return returnVal;
        }

        /// <summary>
        /// True only when an active network exists and reports itself connected. This checks the
        /// local link only and does not prove the internet is reachable; isInternetAvailable tests
        /// that. There is no catch, so a failure getting the connectivity service reaches the
        /// caller.
        /// </summary>
        public bool isNetworkAvailable(Android.Content.Context _context)
        {
            var connectivityManager = (ConnectivityManager)_context.GetSystemService(Context.ConnectivityService);

            if (connectivityManager.ActiveNetworkInfo != null)
            {
                Android.Net.NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;

                if (activeConnection.IsConnected)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Tests real internet access by opening a read stream on a fixed HTTP address and closing
        /// it at once. The request is synchronous and blocks the calling thread until it connects
        /// or fails. True means a response arrived. WebClient throws for error status codes and for
        /// DNS or connection failures, which are logged and give false.
        /// </summary>
        public bool isInternetAvailable()
        {
            try
            {
                using (var client = new WebClient())
                using (var stream = client.OpenRead("http://clients3.google.com/generate_204"))

                {
                    return true;
                } 
            }
            catch (Exception ex)
            {
                Log.Debug("ERROR", ex.Message);
                return false;
            }
        }
            
        /// <summary>
        /// Estimates state of charge and remaining runtime from a voltage. The table row whose
        /// voltage is closest to _voltage supplies the percentage. The runtime is _batteryAH
        /// divided by _powerDraw, times 1.1, after a default of 100 Ah for a non-positive capacity
        /// and a floor of 1 for the draw. Example: 12.25 V is nearest the 12.24 V row, so
        /// _socPercent is 55; with 100 Ah and a draw of 5, the runtime is about 22 hours. Results
        /// go out through the ref strings; the return value is OK or ERROR.
        /// </summary>
        public string lookupBatterySOC( ref string _socPercent, ref string _lifeRemaining, double _voltage, double _batteryAH, double _powerDraw, ref string _errMsg)
        {  
            _errMsg = string.Empty;

            try
            {
                // OrderBy sorts the whole table by distance and First takes the nearest. OrderBy
                // is stable, so when two rows are equally close, the lower-percentage row (added
                // first by populateBatterySOC) wins. An empty table makes First throw and the
                // method return ERROR. Voltages beyond either end of the table map to 0 or 100
                // percent.
                cl_dataStructures.sabre_battery_SOC _batteryState = act_dashboard.batterySOCList.OrderBy(e => Math.Abs(_voltage - e.voltage)).First();

                if (_batteryState != null)
                {
                    if (_batteryAH <= 0)
                    {
                        _batteryAH = 100;
                    }

                    // A draw at or below 1 is raised to 1, so a draw of 0.5 is computed as 1. This
                    // also keeps the division from reaching zero or going negative.
                    if (_powerDraw <= 1)
                    {
                        _powerDraw = 1;
                    }

                    // The runtime string uses default double formatting, which depends on the
                    // current culture and may carry many decimal places.
                    double _lifeRemainingHrs = ((_batteryAH / _powerDraw) * 1.1);
          
                    _lifeRemaining = _lifeRemainingHrs.ToString();
                    _socPercent = _batteryState.percent.ToString();
                }
                else
                {
                    _socPercent = "";
                    _lifeRemaining = "";
                }
            }
            catch ( Exception ex )
            {
                _errMsg = ex.Message;
            
                return "ERROR";
            }

            return "OK";
        }

        /// <summary>
        /// Fills act_dashboard.batterySOCList with a fixed table for AGM batteries: 21 rows from 0
        /// to 100 percent in steps of 5, each with a specific gravity, a voltage and a display
        /// colour. Rows are appended in increasing percentage and voltage, which is what makes
        /// lookupBatterySOC break ties toward the lower percentage. The list is not cleared first,
        /// so each call appends another 21 rows, and the list must already exist.
        /// </summary>
        public string populateBatterySOC(ref string _errMsg)
        {
            _errMsg = string.Empty;

            try
            {
  
                // The loop variable doubles as the percentage and selects the case below. Every
                // multiple of 5 from 0 to 100 has a case, so every row gets a voltage.
                for (int i = 0; i <= 100; i += 5)
                {
                    cl_dataStructures.sabre_battery_SOC batteryState = new cl_dataStructures.sabre_battery_SOC();
                    
                    batteryState.batteryType = "AGM";
                    batteryState.percent = i;
                                       
                    // Colour bands: 0 to 25 percent (up to 12.0 V) is RED, 30 to 45 percent is
                    // YELLOW, and 50 percent and above is GREEN.
                    switch ( i )
                    {
                        case 0:
                            batteryState.specificGravity = 1.120;
                            batteryState.voltage = 11.9;
                            batteryState.displayColor = "RED";
                            break;

                        case 5:
                            batteryState.specificGravity = 1.127;
                            batteryState.voltage = 11.92;
                            batteryState.displayColor = "RED";
                            break;

                        case 10:
                            batteryState.specificGravity = 1.134;
                            batteryState.voltage = 11.94;
                            batteryState.displayColor = "RED";
                            break;

                        case 15:
                            batteryState.specificGravity = 1.141;
                            batteryState.voltage = 11.96;
                            batteryState.displayColor = "RED";
                            break;

                        case 20:
                            batteryState.specificGravity = 1.148;
                            batteryState.voltage = 11.98;
                            batteryState.displayColor = "RED";
                            break;

                        case 25:
                            batteryState.specificGravity = 1.155;
                            batteryState.voltage = 12.0;
                            batteryState.displayColor = "RED";
                            break;

                        case 30:
                            batteryState.specificGravity = 1.162;
                            batteryState.voltage = 12.04;
                            batteryState.displayColor = "YELLOW";
                            break;

                        case 35:
                            batteryState.specificGravity = 1.169;
                            batteryState.voltage = 12.08;
                            batteryState.displayColor = "YELLOW";
                            break;

                        case 40:
                            batteryState.specificGravity = 1.176;
                            batteryState.voltage = 12.12;
                            batteryState.displayColor = "YELLOW";
                            break;

                        case 45:
                            batteryState.specificGravity = 1.183;
                            batteryState.voltage = 12.16;
                            batteryState.displayColor = "YELLOW";
                            break;

                        case 50:
                            batteryState.specificGravity = 1.190;
                            batteryState.voltage = 12.2;
                            batteryState.displayColor = "GREEN";
                            break;

                        case 55:
                            batteryState.specificGravity = 1.197;
                            batteryState.voltage = 12.24;
                            batteryState.displayColor = "GREEN";
                            break;

                        case 60:
                            batteryState.specificGravity = 1.204;
                            batteryState.voltage = 12.28;
                            batteryState.displayColor = "GREEN";
                            break;

                        case 65:
                            batteryState.specificGravity = 1.211;
                            batteryState.voltage = 12.32;
                            batteryState.displayColor = "GREEN";
                            break;

                        case 70:
                            batteryState.specificGravity = 1.218;
                            batteryState.voltage = 12.36;
                            batteryState.displayColor = "GREEN";
                            break;

                        case 75:
                            batteryState.specificGravity = 1.225;
                            batteryState.voltage = 12.40;
                            batteryState.displayColor = "GREEN";
                            break;

                        case 80:
                            batteryState.specificGravity = 1.233;
                            batteryState.voltage = 12.46;
                            batteryState.displayColor = "GREEN";
                            break;

                        case 85:
                            batteryState.specificGravity = 1.241;
                            batteryState.voltage = 12.52;
                            batteryState.displayColor = "GREEN";
                            break;

                        case 90:
                            batteryState.specificGravity = 1.249;
                            batteryState.voltage = 12.58;
                            batteryState.displayColor = "GREEN";
                            break;

                        case 95:
                            batteryState.specificGravity = 1.257;
                            batteryState.voltage = 12.64;
                            batteryState.displayColor = "GREEN";
                            break;

                        case 100:
                            batteryState.specificGravity = 1.265;
                            batteryState.voltage = 12.7;
                            batteryState.displayColor = "GREEN";
                            break;

                    }

                    act_dashboard.batterySOCList.Add(batteryState);
               }
            }
            catch (Exception ex)
            {
                _errMsg = ex.Message;

                return "ERROR";
            }

            return "OK";
        }

        /// <summary>
        /// Parses a relay state string of id=state pairs separated by vertical bars. Example:
        /// 3=ON|7=off|20=ON sets relay3 true and relay7 false, because the state is upper-cased
        /// before comparison, and ignores 20, which is outside 0 to 15. Relays not named in the
        /// string keep their initial value. Returns OK, or ERROR with a message.
        /// </summary>
        public cl_dataStructures._returnRelayState parse_relayState(string _stateStream)
        {
            cl_dataStructures._returnRelayState returnVal = new cl_dataStructures._returnRelayState();

            try
            {
                // Null and empty input are rejected with separate messages through the local
                // catch.
                if (_stateStream == null)
                {
                    throw new Exception("Null value passed");
                }

                if (_stateStream.Length == 0)
                {
                    throw new Exception("Invalid Data");
                }

                char[] listSeparators = new char[] { '|' };

                char[] relaySeparators = new char[] { '=' };

                string[] relayListData = _stateStream.Trim().Split(listSeparators);

                foreach (string relayString in relayListData)
                {
                    // Consecutive or trailing bars produce empty pieces, which are skipped.
                    if (relayString != null && relayString.Length > 0)
                    {
                        string[] relayData = relayString.Split(relaySeparators);

                        // A piece without an equals sign yields one part and is skipped. A piece
                        // with more than one equals sign uses only its first two parts.
                        if (relayData.Length > 1)
                        {
                            // A non-numeric id such as x=ON makes Convert.ToInt32 throw, and the
                            // whole result becomes ERROR even though earlier pairs were already
                            // applied to returnVal.
                            int relayId = Convert.ToInt32(relayData[0]);

                            switch (relayId)
                            {
                                case 0:
                                    returnVal.relay0 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 1:
                                    returnVal.relay1 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 2:
                                    returnVal.relay2 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 3:
                                    returnVal.relay3 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 4:
                                    returnVal.relay4 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 5:
                                    returnVal.relay5 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 6:
                                    returnVal.relay6 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 7:
                                    returnVal.relay7 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 8:
                                    returnVal.relay8 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 9:
                                    returnVal.relay9 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 10:
                                    returnVal.relay10 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 11:
                                    returnVal.relay11 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 12:
                                    returnVal.relay12 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 13:
                                    returnVal.relay13 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 14:
                                    returnVal.relay14 = convertONOFFtoBool(relayData[1]);
                                    break;

                                case 15:
                                    returnVal.relay15 = convertONOFFtoBool(relayData[1]);
                                    break;

                                default :
                                    break;
                            }
                        }
                    }
                }

                returnVal.result = "OK";
            }
            catch (Exception ex)
            {
                returnVal.result = "ERROR";
                returnVal.message = ex.Message;
            }

            return returnVal;
        }

        /// <summary>
        /// Only ON, in any letter case, counts as true; OFF and any other text give false. A null
        /// argument would throw.
        /// </summary>
        private bool convertONOFFtoBool(string _onoff)
        {
            if (_onoff.ToUpper() == "ON")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves the device's own host name and returns, as text, the first address the resolver
        /// lists, or empty if there is none. That first entry may be IPv4 or IPv6, depending on the
        /// resolver's order. There is no catch, so a resolution failure throws to the caller.
        /// </summary>
        public string get_IPAddress()
        {
            IPAddress[] addr = Dns.GetHostAddresses(Dns.GetHostName());

            if ( addr != null && addr.Length > 0 ) 
            { 
                if ( addr[0] != null )
                {
                    return addr[0].ToString(); 
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Treats a device as a tablet when the configuration's screen size class is large or
        /// xlarge. The mask keeps only the size bits, dropping the other layout flags, before
        /// comparing.
        /// </summary>
        public bool isTablet(Context context)
        {
            bool xlarge = ((context.Resources.Configuration.ScreenLayout & Android.Content.Res.ScreenLayout.SizeMask)
                == Android.Content.Res.ScreenLayout.SizeXlarge);
            bool large = ((context.Resources.Configuration.ScreenLayout & Android.Content.Res.ScreenLayout.SizeMask)
                    == Android.Content.Res.ScreenLayout.SizeLarge);
            return (xlarge || large);
        }

        /// <summary>
        /// Checks that a signed timestamp plus a time-to-live in seconds still lies in the future.
        /// Example: signed at 10:00:00 with TTL 300, the result is OK until 10:05:00 and TTL
        /// Expired from then on, because reaching the expiry time already counts as expired. Each
        /// failure has its own message. A null argument makes the Length check throw, which the
        /// catch reports as ERROR with the exception message.
        /// </summary>
        public cl_dataStructures._returnResponse gen_validateTTL(string TTL, string dateTime)
        {
            cl_dataStructures._returnResponse retVal = new cl_dataStructures._returnResponse();

            try
            {
                if ( TTL.Length == 0 )
                {
                    retVal.result = "ERROR";
                    retVal.message = "Invalid TTL";
                    return retVal;
                }

                if ( dateTime.Length == 0 )
                {
                    retVal.result = "ERROR";
                    retVal.message = "Invalid Datetime";
                    return retVal;
                }

                double dbTTL = 0;
                DateTime dtSigned = DateTime.Now;

                // TTL is parsed as a double, so fractional seconds such as 1.5 are accepted. A
                // negative TTL moves the expiry before the signing time.
                if ( !double.TryParse(TTL, out dbTTL)) 
                {
                    retVal.result = "ERROR";
                    retVal.message = "Invalid TTL Data";
                    return retVal;
                }

                // The timestamp is parsed with the device's current culture. A string with no zone
                // is compared as local time, since it is checked against DateTime.Now.
                if ( !DateTime.TryParse(dateTime, out dtSigned) ) 
                {
                    retVal.result = "ERROR";
                    retVal.message = "Invalid DateTime Data";
                    return retVal;
                }

                if (dtSigned.AddSeconds(dbTTL) <= DateTime.Now)
                {
                    retVal.result = "ERROR";
                    retVal.message = "TTL Expired";
                    return retVal;
                }

                retVal.result = "OK";
                retVal.message = string.Empty;
            }
            catch ( Exception ex )
            {
                retVal.result = "ERROR";
                retVal.message = ex.Message;
                return retVal;
            }

            // Reached only on success; returns a fresh OK response, equivalent to the one already
            // filled in above.
            return retVal = new cl_dataStructures._returnResponse() { result = "OK", message = "" };
        }
    }


}

/*
 * Loads per-node XML configuration files into the shared act_dashboard.nodesConfig list, and
 * refreshes a node's stored configuration file from the node itself. config_loadToList and
 * conf_loadToListOLD both get their file list from cl_genFunctions.conf_buildNodeConfigList and
 * parse each file with XmlDocument under the SABRE_RESPONSE root. Each builds one
 * _nodesConfigClass per file and adds it only when no entry with the same node_guid is already in
 * the list. th_confUpdate compares a stored last-updated value with one passed in; when the stored
 * value is missing or older, it asks the node over TCP for its configuration and hands the XML to
 * conf_buildUpdate, which replaces the node's CONF file. The two loaders report through
 * _returnResponse objects whose result is "OK" or "ERROR"; th_confUpdate discards every failure.
 */
using System;
using System.Collections.Generic;
using Android;
using Android.Content;
using System.Xml;
using System.IO;

namespace ixraLix {
    /// <summary>
    /// Holds no fields of its own. Each method creates the helpers it needs (cl_genFunctions,
    /// cl_xmlFunctions, cl_commands_tcp) as locals, so the only state these methods share is the
    /// static act_dashboard.nodesConfig list. An instance can call its methods in any order.
    /// </summary>
    public class cl_settings_io {

        public cl_settings_io() {
        }

        /// <summary>
        /// Parses every configuration file into a fresh set of section objects, attaches them to
        /// one _nodesConfigClass, and appends it to act_dashboard.nodesConfig. result becomes "OK"
        /// only at the end of a successfully parsed file. With a null or empty file list, result is
        /// never assigned. An exception from any file jumps to the outer catch, so the remaining
        /// files are not read, while nodes already added for earlier files stay in the list.
        /// </summary>
        public cl_dataStructures._returnResponse config_loadToList() {

            cl_dataStructures._returnResponse _returnData = new cl_dataStructures._returnResponse();

            try {
                
                cl_genFunctions cl_genFunctions = new cl_genFunctions();

                // Scratch path reused by every mapping block and repeated-element query below. It
                // is reassigned right before each use, so its earlier value never matters.
                String _xmlPath = string.Empty;

                // A null list and an empty list both skip the loop. Each entry is passed to
                // XmlDocument.Load as the location of one node's file.
                List<string> configList = cl_genFunctions.conf_buildNodeConfigList();
                if (configList != null) { 
                    if (configList.Count > 0) {
                        // Every object below is created inside this iteration. So a section
                        // missing from one file never inherits values from the file before it, and
                        // the only thing that carries over between files is
                        // act_dashboard.nodesConfig.
                        foreach (var configFilename in configList) {

                            // define Data Structures

                                cl_dataStructures._nodesConfigClass _nodeConfig = new cl_dataStructures._nodesConfigClass();
                                // The section objects start empty and are filled field by field
                                // below. In the single-value sections, each field ends up holding
                                // either the element's markup or string.Empty.
                                cl_dataStructures._nodeConfig_BatteryConfigClass _batteryConfig = new cl_dataStructures._nodeConfig_BatteryConfigClass();
                                cl_dataStructures._nodeConfig_PowerConfigClass _powerConfig = new cl_dataStructures._nodeConfig_PowerConfigClass();
                                cl_dataStructures._nodeConfig_RemoteSwitchingConfigClass _remoteSwitchingConfig = new cl_dataStructures._nodeConfig_RemoteSwitchingConfigClass();

                            cl_dataStructures._nodeConfig_CameraConfigClass _cameraConfig = new cl_dataStructures._nodeConfig_CameraConfigClass();
                            cl_dataStructures._nodeConfig_GPSConfigClass _gpsConfig = new cl_dataStructures._nodeConfig_GPSConfigClass();
                            cl_dataStructures._nodeConfig_SensorNodeConfigClass _sensorNodeConfig = new cl_dataStructures._nodeConfig_SensorNodeConfigClass();
                            cl_dataStructures._nodeConfig_Adc0ConfigClass _adc0Config = new cl_dataStructures._nodeConfig_Adc0ConfigClass();
                            cl_dataStructures._nodeConfig_RelayConfigClass _relayConfig = new cl_dataStructures._nodeConfig_RelayConfigClass();
                                // Collects every relay GROUP of this file. It is created per file,
                                // so groups from different files never end up in the same list.
                                List<cl_dataStructures._nodeConfig_RelayGroupsConfigClass> _nodeRelayGroups = new List<cl_dataStructures._nodeConfig_RelayGroupsConfigClass>();


                            XmlDocument _xmlDoc = new XmlDocument();
                            // With no resolver, Load does not fetch external DTDs or entities that
                            // the file refers to; only the file's own content is parsed.
                            _xmlDoc.XmlResolver = null;
                            // A missing, unreadable or malformed file throws here. The outer catch
                            // then turns this into an ERROR result and stops the whole loop.
                            _xmlDoc.Load(configFilename);


                            // SABRE_RESPONSE - SABRE_NODE
                            XmlNode _NODE_GUID = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE/NODE_GUID");
                            // Each single-value field follows this pattern: a missing element
                            // gives string.Empty, never null. InnerXml returns markup, not decoded
                            // text, so <NODE_NAME>A &amp; B</NODE_NAME> yields "A &amp; B" rather
                            // than "A & B", and any nested tags come back as tag text.
                            if (_NODE_GUID != null) { _nodeConfig.node_guid = _NODE_GUID.InnerXml; } else { _nodeConfig.node_guid = string.Empty; }

                            XmlNode _NODE_NAME = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE/NODE_NAME");
                            if (_NODE_NAME != null) { _nodeConfig.node_name = _NODE_NAME.InnerXml; } else { _nodeConfig.node_name = string.Empty; }

                            XmlNode _NODE_STATUS = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE/STATUS");
                            if (_NODE_STATUS != null) { _nodeConfig.node_status = _NODE_STATUS.InnerXml; } else { _nodeConfig.node_status = string.Empty; }

                            XmlNode _NODE_NETWORK_ADDRESS = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE/NETWORK_ADDRESS");
                            // The address is kept exactly as written in the file. It is not
                            // validated or split into host and port here.
                            if (_NODE_NETWORK_ADDRESS != null) { _nodeConfig.node_networkAddress = _NODE_NETWORK_ADDRESS.InnerXml; } else { _nodeConfig.node_networkAddress = string.Empty; }


                            // SABRE_RESPONSE - BATTERY_DATA
                                XmlNode _BATTERY_DATA_TYPE = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/BATTERY_DATA/BATTERY_TYPE");
                                // Battery values stay as raw text. battery_ah is not parsed, so
                                // "100" stays the string "100" and an invalid value is accepted
                                // without error.
                                if (_BATTERY_DATA_TYPE != null) { _batteryConfig.battery_type = _BATTERY_DATA_TYPE.InnerXml; } else { _batteryConfig.battery_type = string.Empty; }

                                XmlNode _BATTERY_DATA_AH = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/BATTERY_DATA/BATTERY_AH");
                                if (_BATTERY_DATA_AH != null) { _batteryConfig.battery_ah = _BATTERY_DATA_AH.InnerXml; } else { _batteryConfig.battery_ah = string.Empty; }
                            
                            _nodeConfig._batteryConfig = _batteryConfig; // Add it to the _nodeConfig List


                            // SABRE_RESPONSE - POWER_DATA
                                XmlNode _POWER_DATA_CANBUS_ENABLED = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/POWER_DATA/CANBUS_ENABLED");
                                // The enabled flags are stored as the file's text, not converted
                                // to bool. Any comparison made later has to match the exact
                                // spelling used in the file.
                                if (_POWER_DATA_CANBUS_ENABLED != null) { _powerConfig.canbus_enabled = _POWER_DATA_CANBUS_ENABLED.InnerXml; } else { _powerConfig.canbus_enabled = string.Empty; }

                                XmlNode _POWER_DATA_SABRE_ENABLED = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/POWER_DATA/SABRE_ENABLED");
                                if (_POWER_DATA_SABRE_ENABLED != null) { _powerConfig.sabre_enabled = _POWER_DATA_SABRE_ENABLED.InnerXml; } else { _powerConfig.sabre_enabled = string.Empty; }

                                XmlNode _POWER_DATA_SABRE_CHANNEL0 = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/POWER_DATA/SABRE_CHANNEL0");
                                if (_POWER_DATA_SABRE_CHANNEL0 != null) { _powerConfig.sabre_ch0_name = _POWER_DATA_SABRE_CHANNEL0.InnerXml; } else { _powerConfig.sabre_ch0_name = string.Empty; }

                                XmlNode _POWER_DATA_SABRE_CHANNEL1 = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/POWER_DATA/SABRE_CHANNEL1");
                                if (_POWER_DATA_SABRE_CHANNEL1 != null) { _powerConfig.sabre_ch1_name = _POWER_DATA_SABRE_CHANNEL1.InnerXml; } else { _powerConfig.sabre_ch1_name = string.Empty; }

                            _nodeConfig._powerConfig = _powerConfig; // Add it to the _nodeConfig List


                            // SABRE_RESPONSE - REMOTE_SWITCH_DATA
                            XmlNode _REMOTE_SWITCH_DATA_OPTION = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/REMOTE_SWITCH_DATA/OPTION");
                            // The option is read apart from the mapping. If REMOTE_SWITCH_DATA is
                            // missing entirely, the option is string.Empty and all six switch
                            // lists below are empty rather than null.
                            if (_REMOTE_SWITCH_DATA_OPTION != null) { _remoteSwitchingConfig.option = _REMOTE_SWITCH_DATA_OPTION.InnerXml; } else { _remoteSwitchingConfig.option = string.Empty; }

                                // For SWITCH_0, every child node of the element becomes one pair:
                                // the child's name as map_option and its inner markup as
                                // map_value, in document order. For example,
                                // <SWITCH_0><NAME>Gate</NAME><TYPE>NO</TYPE></SWITCH_0> gives
                                // ("NAME","Gate") and ("TYPE","NO"). The loop walks all child
                                // nodes, not only elements, so an XML comment inside gives a pair
                                // named "#comment".
                                List<cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass> _remoteSwitching_MAP = new List<cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/REMOTE_SWITCH_DATA/MAPPING/SWITCH_0";
                                    // When the SWITCH_0 element is absent, the loop is skipped and
                                    // the stored list stays empty but not null. Consumers can
                                    // therefore iterate it without a null check.
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) {
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _remoteSwitching_MAP.Add(new cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass() {
                                                map_option = item.Name, 
                                                map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _remoteSwitchingConfig._switch_0_maps = _remoteSwitching_MAP;

                                // A new list is created instead of clearing the old one, because
                                // the previous list is still referenced by _switch_0_maps.
                                // Clearing it would empty the mapping already stored for switch 0.
                                _remoteSwitching_MAP = new List<cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/REMOTE_SWITCH_DATA/MAPPING/SWITCH_1";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) {
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _remoteSwitching_MAP.Add(new cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass() {
                                                map_option = item.Name, 
                                                map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _remoteSwitchingConfig._switch_1_maps = _remoteSwitching_MAP;

                                _remoteSwitching_MAP = new List<cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/REMOTE_SWITCH_DATA/MAPPING/SWITCH_2";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) {
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _remoteSwitching_MAP.Add(new cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass() {
                                                map_option = item.Name, 
                                                map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _remoteSwitchingConfig._switch_2_maps = _remoteSwitching_MAP;

                                _remoteSwitching_MAP = new List<cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/REMOTE_SWITCH_DATA/MAPPING/SWITCH_3";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) {
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _remoteSwitching_MAP.Add(new cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass() {
                                                map_option = item.Name, 
                                                map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _remoteSwitchingConfig._switch_3_maps = _remoteSwitching_MAP;

                                _remoteSwitching_MAP = new List<cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/REMOTE_SWITCH_DATA/MAPPING/SWITCH_4";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) {
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _remoteSwitching_MAP.Add(new cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass() {
                                                map_option = item.Name, 
                                                map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _remoteSwitchingConfig._switch_4_maps = _remoteSwitching_MAP;

                                // Six blocks, SWITCH_0 to SWITCH_5, differ only in path and target
                                // field. A SWITCH_6 element in the file is ignored. Supporting one
                                // more switch means adding another block and a matching field on
                                // the config class.
                                _remoteSwitching_MAP = new List<cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/REMOTE_SWITCH_DATA/MAPPING/SWITCH_5";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) {
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _remoteSwitching_MAP.Add(new cl_dataStructures._nodeConfig_RemoteSwitchingConfigMappingClass() {
                                                map_option = item.Name, 
                                                map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _remoteSwitchingConfig._switch_5_maps = _remoteSwitching_MAP;

                            _nodeConfig._remoteSwitchingConfig = _remoteSwitchingConfig; // Add it to the _nodeConfig List


                            // SABRE_RESPONSE - RELAY_DATA
                            XmlNode _RELAY_DATA_OPTION = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/OPTION");
                            // Relay option, read the same way as the other single values. It does
                            // not control whether the channel mappings below are read; they are
                            // read regardless.
                            if (_RELAY_DATA_OPTION != null) { _relayConfig.option = _RELAY_DATA_OPTION.InnerXml; } else { _relayConfig.option = string.Empty; }

                                // Relay channels CHANNEL_0 to CHANNEL_15 each get their own pair
                                // list, built in the same way as the switch mappings. A channel
                                // with no element gets an empty list, and channels numbered above
                                // 15 are not read.
                                List<cl_dataStructures._nodeConfig_RelayConfigMappingClass> _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_0";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        } 
                                    }
                                _relayConfig._channel_0_maps = _relay_MAP;

                                // From here on, each channel starts a new list for the same reason
                                // as the switch blocks: the list just stored must keep its
                                // contents.
                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_1";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_1_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_2";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_2_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_3";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_3_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_4";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_4_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_5";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_5_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_6";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_6_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_7";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_7_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_8";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_8_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_9";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_9_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_10";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_10_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_11";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_11_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_12";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_12_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_13";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_13_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_14";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _relayConfig._channel_14_maps = _relay_MAP;

                                _relay_MAP = new List<cl_dataStructures._nodeConfig_RelayConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_15";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) { 
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _relay_MAP.Add(new cl_dataStructures._nodeConfig_RelayConfigMappingClass() {
                                            map_option = item.Name, 
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                // This is the last channel this loader reads. Sixteen relay
                                // channels are stored in all, _channel_0_maps to _channel_15_maps.
                                _relayConfig._channel_15_maps = _relay_MAP;

                                    // Every GROUP under GROUPING becomes one
                                    // _nodeConfig_RelayGroupsConfigClass, in document order. A
                                    // group's members come from its GROUP_MAP children.
                                    _xmlPath = "SABRE_RESPONSE/RELAY_DATA/GROUPING/GROUP";
                                    // The groups list is attached inside this branch, after the
                                    // loop. So when the branch runs, _relayGroupsConfig is set
                                    // even if no GROUP element exists, and in that case it is an
                                    // empty list.
                                    if (_xmlDoc.SelectNodes(_xmlPath) != null) {
                                        foreach (XmlNode item in _xmlDoc.SelectNodes(_xmlPath)) {
                                            cl_dataStructures._nodeConfig_RelayGroupsConfigClass itemClass = new cl_dataStructures._nodeConfig_RelayGroupsConfigClass();
                                            // Each child is cast to XmlElement. A comment or text
                                            // node directly under GROUP throws
                                            // InvalidCastException, which ends the whole load
                                            // through the outer catch.
                                            foreach (XmlElement childNode in item) {
                                                // Child names not listed here are ignored. If a name
                                                // such as GUID repeats, the last occurrence wins,
                                                // because each case simply overwrites the field.
                                                switch (childNode.Name) {
                                                    case "GUID": itemClass.group_guid = childNode.InnerXml; break;
                                                    case "NAME": itemClass.group_name = childNode.InnerXml; break;
                                                    case "STATUS": itemClass.group_status = childNode.InnerXml; break;
                                                    // This case runs once for every GROUP_MAP child.
                                                    // Each run rebuilds the full list from all GROUP_MAP
                                                    // children, so the final list is the same whether
                                                    // one or several GROUP_MAP elements are present.
                                                    case "GROUP_MAP":
                                                        List<cl_dataStructures._nodeConfig_RelayGroupsConfigMappingClass> _relayGroups_map = new List<cl_dataStructures._nodeConfig_RelayGroupsConfigMappingClass>();
                                                            // The query is relative to the GROUP element, so it
                                                            // only sees this group's GROUP_MAP entries and never
                                                            // those of sibling groups.
                                                            foreach (XmlNode child in item.SelectNodes("GROUP_MAP")) {
                                                                cl_dataStructures._nodeConfig_RelayGroupsConfigMappingClass _map = new cl_dataStructures._nodeConfig_RelayGroupsConfigMappingClass();
                                                                // The group's GUID is copied at the moment this case
                                                                // runs. GUID must come before the first GROUP_MAP in
                                                                // the file; otherwise the map carries whatever
                                                                // group_guid the group held at that point.
                                                                _map.group_guid = itemClass.group_guid;
                                                                foreach (XmlElement these in child) {
                                                                    // Member fields come from the named children.
                                                                    // Unknown names are ignored, and the same cast to
                                                                    // XmlElement applies to the children of GROUP_MAP.
                                                                    switch (these.Name) {
                                                                        case "NODE_GUID": _map.node_guid = these.InnerXml; break;
                                                                        case "INTERFACE": _map.map_interface = these.InnerXml; break;
                                                                        case "CHANNEL": _map.map_channel = these.InnerXml; break;
                                                                        case "OPTION": _map.map_option = these.InnerXml; break;
                                                                        case "VALUE": _map.map_value = these.InnerXml; break;
                                                                    }
                                                                }

                                                                // A member is kept only when group_guid is non-null
                                                                // and NODE_GUID has text. For example,
                                                                // <NODE_GUID></NODE_GUID> has length 0, so that
                                                                // entry is dropped from the group while the other
                                                                // entries are kept.
                                                                if (_map.group_guid != null && _map.node_guid.Length > 0) {
                                                                    _relayGroups_map.Add(_map);
                                                                }
                                                            }
                                                        // Assigned on each pass through the case. Because
                                                        // every pass builds the same complete list, the
                                                        // value left after the last pass holds every valid
                                                        // member.
                                                        itemClass._relayGroupsConfig_maps = _relayGroups_map;
                                                        break;
                                                }
                                            }
                                        // The group is added even when it had no GROUP_MAP child.
                                        // In that case _relayGroupsConfig_maps is never assigned
                                        // here and keeps the class's default.
                                        _nodeRelayGroups.Add(itemClass);
                                        }
                                        _relayConfig._relayGroupsConfig = _nodeRelayGroups;
                                    }

                            // The relay section now holds its option, the sixteen channel lists
                            // and the groups, and is attached to the node being built.
                            _nodeConfig._relayConfig = _relayConfig; // Add it to the _nodeConfig List



                            // SABRE_RESPONSE - ADC_0_DATA
                            XmlNode _ADC_0_DATA_OPTION = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/OPTION");
                            // ADC 0 option. As with relays, it is read independently of the
                            // channel mappings that follow.
                            if (_ADC_0_DATA_OPTION != null) { _adc0Config.option = _ADC_0_DATA_OPTION.InnerXml; } else { _adc0Config.option = string.Empty; }

                                // This loader reads four ADC 0 channels, CHANNEL_0 to CHANNEL_3,
                                // in the same name/markup pair form as relays. Note the target
                                // fields are named channel_N_maps, without the leading underscore
                                // used by the relay and switch fields.
                                List<cl_dataStructures._nodeConfig_Adc0ConfigMappingClass> _adc0_MAP = new List<cl_dataStructures._nodeConfig_Adc0ConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_0";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) {
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _adc0_MAP.Add(new cl_dataStructures._nodeConfig_Adc0ConfigMappingClass() {
                                            map_option = item.Name,
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _adc0Config.channel_0_maps = _adc0_MAP;

                                 // New list for channel 1, so channel 0's stored list keeps its
                                 // entries.
                                 _adc0_MAP = new List<cl_dataStructures._nodeConfig_Adc0ConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_1";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) {
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _adc0_MAP.Add(new cl_dataStructures._nodeConfig_Adc0ConfigMappingClass() {
                                            map_option = item.Name,
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _adc0Config.channel_1_maps = _adc0_MAP;

                                _adc0_MAP = new List<cl_dataStructures._nodeConfig_Adc0ConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_2";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) {
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _adc0_MAP.Add(new cl_dataStructures._nodeConfig_Adc0ConfigMappingClass() {
                                            map_option = item.Name,
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                _adc0Config.channel_2_maps = _adc0_MAP;

                                _adc0_MAP = new List<cl_dataStructures._nodeConfig_Adc0ConfigMappingClass>();
                                    _xmlPath = "SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_3";
                                    if (_xmlDoc.SelectSingleNode(_xmlPath) != null) {
                                        foreach (XmlNode item in _xmlDoc.SelectSingleNode(_xmlPath)) {
                                            _adc0_MAP.Add(new cl_dataStructures._nodeConfig_Adc0ConfigMappingClass() {
                                            map_option = item.Name,
                                            map_value = item.InnerXml
                                            });
                                        }
                                    }
                                // This is the last ADC 0 channel read here. A CHANNEL_4 or higher
                                // element in the file is ignored by this loader.
                                _adc0Config.channel_3_maps = _adc0_MAP;

                            _nodeConfig._adc0Config = _adc0Config; // Add it to the _nodeConfig List





                            // SABRE_RESPONSE - CAMERA_DATA
                            XmlNode _CAMERA_DATA_OPTION = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/CAMERA_DATA/OPTION");
                            // The camera section has three plain values. INTERFACE is stored in
                            // hw_interface, and IP_ADDRESS is kept as text with no format check.
                            if (_CAMERA_DATA_OPTION != null) { _cameraConfig.option = _CAMERA_DATA_OPTION.InnerXml; } else { _cameraConfig.option = string.Empty; }

                            XmlNode _CAMERA_DATA_INTERFACE = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/CAMERA_DATA/INTERFACE");
                            if (_CAMERA_DATA_INTERFACE != null) { _cameraConfig.hw_interface = _CAMERA_DATA_INTERFACE.InnerXml; } else { _cameraConfig.hw_interface = string.Empty; }

                            XmlNode _CAMERA_DATA_IP_ADDRESS = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/CAMERA_DATA/IP_ADDRESS");
                            if (_CAMERA_DATA_IP_ADDRESS != null) { _cameraConfig.ipAddress = _CAMERA_DATA_IP_ADDRESS.InnerXml; } else { _cameraConfig.ipAddress = string.Empty; }

                            _nodeConfig._cameraConfig = _cameraConfig; // Add it to the _nodeConfig List





                            // SABRE_RESPONSE - GPS_DATA
                            XmlNode _GPS_DATA_OPTION = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/GPS_DATA/OPTION");
                            // GPS values stay as text. PORT, BAUD and LOG_PERIOD are not parsed,
                            // so "9600" stays a string, and an invalid number only shows up in the
                            // code that reads these fields later.
                            if (_GPS_DATA_OPTION != null) { _gpsConfig.option = _GPS_DATA_OPTION.InnerXml; } else { _gpsConfig.option = string.Empty; }

                            XmlNode _GPS_DATA_TYPE = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/GPS_DATA/TYPE");
                            if (_GPS_DATA_TYPE != null) { _gpsConfig.type = _GPS_DATA_TYPE.InnerXml; } else { _gpsConfig.type = string.Empty; }

                            XmlNode _GPS_DATA_PORT = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/GPS_DATA/PORT");
                            if (_GPS_DATA_PORT != null) { _gpsConfig.port = _GPS_DATA_PORT.InnerXml; } else { _gpsConfig.port = string.Empty; }

                            XmlNode _GPS_DATA_BAUD = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/GPS_DATA/BAUD");
                            if (_GPS_DATA_BAUD != null) { _gpsConfig.baud = _GPS_DATA_BAUD.InnerXml; } else { _gpsConfig.baud = string.Empty; }

                            XmlNode _GPS_DATA_NMEA_MODE = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/GPS_DATA/NMEA_MODE");
                            if (_GPS_DATA_NMEA_MODE != null) { _gpsConfig.nmea_mode = _GPS_DATA_NMEA_MODE.InnerXml; } else { _gpsConfig.nmea_mode = string.Empty; }

                            XmlNode _GPS_DATA_LOG_PERIOD = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/GPS_DATA/LOG_PERIOD");
                            if (_GPS_DATA_LOG_PERIOD != null) { _gpsConfig.log_period = _GPS_DATA_LOG_PERIOD.InnerXml; } else { _gpsConfig.log_period = string.Empty; }

                            XmlNode _GPS_DATA_LOG_TO_FILE = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/GPS_DATA/LOG_TO_FILE");
                            if (_GPS_DATA_LOG_TO_FILE != null) { _gpsConfig.log_to_file = _GPS_DATA_LOG_TO_FILE.InnerXml; } else { _gpsConfig.log_to_file = string.Empty; }

                            XmlNode _GPS_DATA_LOG_TO_WEB = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/GPS_DATA/LOG_TO_WEB");
                            if (_GPS_DATA_LOG_TO_WEB != null) { _gpsConfig.log_to_web = _GPS_DATA_LOG_TO_WEB.InnerXml; } else { _gpsConfig.log_to_web = string.Empty; }

                            _nodeConfig._gpsConfig = _gpsConfig; // Add it to the _nodeConfig List





                            // SABRE_RESPONSE - SENSOR_NODE_DATA
                            XmlNode _SENSOR_NODE_DATA_OPTION = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SENSOR_NODE_DATA/OPTION");
                            // The sensor node section nests three sub-blocks, TEMP, IRRX and IRTX.
                            // Each is built into its own object and attached to _sensorNodeConfig
                            // before that object goes onto the node.
                            if (_SENSOR_NODE_DATA_OPTION != null) { _sensorNodeConfig.option = _SENSOR_NODE_DATA_OPTION.InnerXml; } else { _sensorNodeConfig.option = string.Empty; }

                            // TEMP has six single values under SENSOR_NODE_DATA/TEMP, each falling
                            // back to string.Empty when its element is missing.
                            cl_dataStructures._nodeConfig_TEMPConfigClass _tempConfig = new cl_dataStructures._nodeConfig_TEMPConfigClass();
                            XmlNode _SENSOR_NODE_DATA_TEMP_OPTION = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SENSOR_NODE_DATA/TEMP/OPTION");
                            if (_SENSOR_NODE_DATA_TEMP_OPTION != null) { _tempConfig.option = _SENSOR_NODE_DATA_TEMP_OPTION.InnerXml; } else { _tempConfig.option = string.Empty; }

                            XmlNode _SENSOR_NODE_DATA_TEMP_NAME = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SENSOR_NODE_DATA/TEMP/NAME");
                            if (_SENSOR_NODE_DATA_TEMP_NAME != null) { _tempConfig.name = _SENSOR_NODE_DATA_TEMP_NAME.InnerXml; } else { _tempConfig.name = string.Empty; }

                            XmlNode _SENSOR_NODE_DATA_TEMP_NAME_INT = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SENSOR_NODE_DATA/TEMP/NAME_INT");
                            if (_SENSOR_NODE_DATA_TEMP_NAME_INT != null) { _tempConfig.name_int = _SENSOR_NODE_DATA_TEMP_NAME_INT.InnerXml; } else { _tempConfig.name_int = string.Empty; }

                            XmlNode _SENSOR_NODE_DATA_TEMP_LOG_PERIOD = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SENSOR_NODE_DATA/TEMP/LOG_PERIOD");
                            if (_SENSOR_NODE_DATA_TEMP_LOG_PERIOD != null) { _tempConfig.log_period = _SENSOR_NODE_DATA_TEMP_LOG_PERIOD.InnerXml; } else { _tempConfig.log_period = string.Empty; }

                            XmlNode _SENSOR_NODE_DATA_TEMP_LOG_TO_FILE = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SENSOR_NODE_DATA/TEMP/LOG_TO_FILE");
                            if (_SENSOR_NODE_DATA_TEMP_LOG_TO_FILE != null) { _tempConfig.log_to_file = _SENSOR_NODE_DATA_TEMP_LOG_TO_FILE.InnerXml; } else { _tempConfig.log_to_file = string.Empty; }

                            XmlNode _SENSOR_NODE_DATA_TEMP_LOG_TO_WEB = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SENSOR_NODE_DATA/TEMP/LOG_TO_WEB");
                            if (_SENSOR_NODE_DATA_TEMP_LOG_TO_WEB != null) { _tempConfig.log_to_web = _SENSOR_NODE_DATA_TEMP_LOG_TO_WEB.InnerXml; } else { _tempConfig.log_to_web = string.Empty; }

                            _sensorNodeConfig._tempConfig = _tempConfig;  // Add it to the _sensorNodeConfig List


                            // IRRX has only an option and a name. Both use the same string.Empty
                            // fallback.
                            cl_dataStructures._nodeConfig_IRRXConfigClass _irrxConfig = new cl_dataStructures._nodeConfig_IRRXConfigClass();
                            XmlNode _SENSOR_NODE_DATA_IRRX_OPTION = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SENSOR_NODE_DATA/IRRX/OPTION");
                            if (_SENSOR_NODE_DATA_IRRX_OPTION != null) { _irrxConfig.option = _SENSOR_NODE_DATA_IRRX_OPTION.InnerXml; } else { _irrxConfig.option = string.Empty; }

                            XmlNode _SENSOR_NODE_DATA_IRRX_NAME = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SENSOR_NODE_DATA/IRRX/NAME");
                            if (_SENSOR_NODE_DATA_IRRX_NAME != null) { _irrxConfig.name = _SENSOR_NODE_DATA_IRRX_NAME.InnerXml; } else { _irrxConfig.name = string.Empty; }

                            _sensorNodeConfig._irrxConfig = _irrxConfig; // Add it to the _sensorNodeConfig List


                            // IRTX adds a list of devices to its option and name, and each device
                            // carries its own list of commands.
                            cl_dataStructures._nodeConfig_IRTXConfigClass _irtxConfig = new cl_dataStructures._nodeConfig_IRTXConfigClass();
                            XmlNode _SENSOR_NODE_DATA_IRTX_OPTION = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SENSOR_NODE_DATA/IRTX/OPTION");
                            if (_SENSOR_NODE_DATA_IRTX_OPTION != null) { _irtxConfig.option = _SENSOR_NODE_DATA_IRTX_OPTION.InnerXml; } else { _irtxConfig.option = string.Empty; }

                            XmlNode _SENSOR_NODE_DATA_IRTX_NAME = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SENSOR_NODE_DATA/IRTX/NAME");
                            if (_SENSOR_NODE_DATA_IRTX_NAME != null) { _irtxConfig.name = _SENSOR_NODE_DATA_IRTX_NAME.InnerXml; } else { _irtxConfig.name = string.Empty; }

                            // Every DEVICE element under IRTX becomes one device entry, in
                            // document order. The nesting is
                            // SENSOR_NODE_DATA/IRTX/DEVICE/COMMANDS/COMMAND.
                            _xmlPath = "SABRE_RESPONSE/SENSOR_NODE_DATA/IRTX/DEVICE";
                            if (_xmlDoc.SelectNodes(_xmlPath) != null) {
                                List<cl_dataStructures._nodeConfig_IRTXDevicesConfigClass> _irtxDevicesConfig = new List<cl_dataStructures._nodeConfig_IRTXDevicesConfigClass>();
                                    foreach (XmlNode item in _xmlDoc.SelectNodes(_xmlPath)) {
                                        cl_dataStructures._nodeConfig_IRTXDevicesConfigClass listItem = new cl_dataStructures._nodeConfig_IRTXDevicesConfigClass();
                                        // The children of DEVICE are cast to XmlElement, so a
                                        // comment there throws and ends the load. Unknown child
                                        // names are ignored.
                                        foreach (XmlElement childNodes in item) {
                                            switch (childNodes.Name) {
                                                case "GUID": listItem.device_guid = childNodes.InnerXml; break;
                                                case "NAME": listItem.name = childNodes.InnerXml; break;
                                                case "TYPE": listItem.type = childNodes.InnerXml; break;
                                                // COMMANDS is handled through a query relative to
                                                // the device. If a device has several COMMANDS
                                                // elements, each pass rebuilds the list from every
                                                // COMMAND under all of them.
                                                case "COMMANDS": 
                                                    List<cl_dataStructures._nodeConfig_IRTXCommandsConfigClass> _irtxCommandsConfig = new List<cl_dataStructures._nodeConfig_IRTXCommandsConfigClass>();
                                                        foreach (XmlNode subItem in item.SelectNodes("COMMANDS/COMMAND")) {
                                                            cl_dataStructures._nodeConfig_IRTXCommandsConfigClass subListItem = new cl_dataStructures._nodeConfig_IRTXCommandsConfigClass();
                                                            // The null-conditional lookup makes a missing
                                                            // CMD_NAME or CMD_CODE give string.Empty instead of
                                                            // throwing. For example,
                                                            // <COMMAND><CMD_NAME>Power</CMD_NAME></COMMAND>
                                                            // gives the name "Power" and an empty code.
                                                            subListItem.commandName = subItem.SelectSingleNode("CMD_NAME")?.InnerXml ?? string.Empty;
                                                            subListItem.commandCode = subItem.SelectSingleNode("CMD_CODE")?.InnerXml ?? string.Empty;
                                                            // The device GUID is copied when COMMANDS is
                                                            // reached, so GUID must come before COMMANDS inside
                                                            // DEVICE. Otherwise the commands carry whatever
                                                            // device_guid the device held at that moment.
                                                            subListItem.device_guid = listItem.device_guid;
                                                            _irtxCommandsConfig.Add(subListItem);
                                                        }
                                                    listItem._irtxCommandsConfig = _irtxCommandsConfig;
                                                    break;
                                            }
                                        }
                                        // The device is added even without a COMMANDS child. In
                                        // that case _irtxCommandsConfig is never assigned here and
                                        // keeps the class default.
                                        _irtxDevicesConfig.Add(listItem);
                                    } 
                                _irtxConfig._irtxDevicesConfig = _irtxDevicesConfig;
                                // The device list and the IRTX object are attached to the sensor
                                // configuration only inside this branch.
                                _sensorNodeConfig._irtxConfig = _irtxConfig; // Add it to the _sensorNodeConfig List
                            }
                            // The sensor node section is attached after all three sub-blocks have
                            // been handled.
                            _nodeConfig._sensorNodeConfig = _sensorNodeConfig; // Add it to the _nodeConfig List





                            // SABRE_RESPONSE - ALARMS
                            List<cl_dataStructures._nodeConfig_AlarmsConfigClass> _alarmsConfig = new List<cl_dataStructures._nodeConfig_AlarmsConfigClass>();
                            _xmlPath = "SABRE_RESPONSE/ALARMS/ALARM";
                            if (_xmlDoc.SelectNodes(_xmlPath) != null) {
                                foreach (XmlNode item in _xmlDoc.SelectNodes(_xmlPath)) {
                                    cl_dataStructures._nodeConfig_AlarmsConfigClass itemClass = new cl_dataStructures._nodeConfig_AlarmsConfigClass();
                                    // Each alarm gets its own list of actions. Every ACTION child
                                    // adds one entry, so a single alarm can carry several actions,
                                    // kept in document order.
                                    List<cl_dataStructures._nodeConfig_AlarmActionConfigClass> _alarmsActionConfig = new List<cl_dataStructures._nodeConfig_AlarmActionConfigClass>();
                                    foreach (XmlElement childNode in item) {
                                        // ALARM children are cast to XmlElement; unknown names are
                                        // ignored, and a repeated name keeps the last value.
                                        switch (childNode.Name) {
                                            case "GUID": itemClass.alarm_guid = childNode.InnerXml; break;
                                            case "NAME": itemClass.alarm_name = childNode.InnerXml; break;
                                            case "STATUS": itemClass.alarm_status = childNode.InnerXml; break;
                                            case "INTERFACE": itemClass.alarm_interface = childNode.InnerXml; break;
                                            case "INTERFACE_CHANNEL": itemClass.alarm_interfaceChannel = childNode.InnerXml; break;
                                            case "ALARM_TYPE": itemClass.alarm_type = childNode.InnerXml; break;
                                            case "ALARM_CONDITION": itemClass.alarm_condition = childNode.InnerXml; break;
                                            // Thresholds and periods are kept as text. Nothing
                                            // here checks that they are numeric, or that the reset
                                            // values relate in any way to the trigger values.
                                            case "TRIGGER_THRESHOLD": itemClass.alarm_triggerThreshold = childNode.InnerXml; break;
                                            case "TRIGGER_PERIOD": itemClass.alarm_triggerPeriod = childNode.InnerXml; break;
                                            case "RESET_THRESHOLD": itemClass.alarm_resetThreshold = childNode.InnerXml; break;
                                            case "RESET_PERIOD": itemClass.alarm_resetPeriod = childNode.InnerXml; break;
                                            // Each ACTION element becomes one action object,
                                            // filled from its own children.
                                            case "ACTION":
                                                cl_dataStructures._nodeConfig_AlarmActionConfigClass _alarmAction = new cl_dataStructures._nodeConfig_AlarmActionConfigClass();
                                                    // The parent GUID is copied once for each child of
                                                    // ACTION, so GUID must come before ACTION within
                                                    // ALARM. An ACTION with no child elements is still
                                                    // added, with alarm_guid never set on it.
                                                    foreach (XmlElement subChildNode in childNode) {
                                                        _alarmAction.alarm_guid = itemClass.alarm_guid; // This is the ID of the Parent which ties the _alarmAction back to the above _alarmsActionConfig List
                                                        switch (subChildNode.Name) {
                                                            case "NODE_GUID": _alarmAction.node_guid = subChildNode.InnerXml; break;
                                                            case "INTERFACE": _alarmAction.alarm_interface = subChildNode.InnerXml; break;
                                                            case "ENDPOINT": _alarmAction.endpoint = subChildNode.InnerXml; break;
                                                            case "ACTION": _alarmAction.action = subChildNode.InnerXml; break;
                                                        }
                                                    }
                                                    _alarmsActionConfig.Add(_alarmAction);
                                            break;
                                        }
                                    }
                                // Assigned after every child has been seen, so the list holds all
                                // of this alarm's ACTION entries.
                                itemClass._alarmActionConfig = _alarmsActionConfig;
                                _alarmsConfig.Add(itemClass);
                                }
                            }
                            // This is the last section. From here the node object is complete and
                            // only the duplicate check is left.
                            _nodeConfig._alarmsConfig = _alarmsConfig; // Add it to the _nodeConfig List


                            // Check if the Node already exists in the List with this GUID
                            cl_dataStructures._nodesConfigClass NodeExists = act_dashboard.nodesConfig.Find(e => e.node_guid == _nodeConfig.node_guid);
                            // The GUID comparison is exact and case-sensitive, so "ABC" and "abc"
                            // count as different nodes. When a node with the same GUID is already
                            // present, the configuration just parsed is discarded and the existing
                            // entry stays unchanged, so the first loaded file wins.
                            if (NodeExists == null) {
                                // The node is added to the static list that act_dashboard exposes.
                                // Anything else reading that list sees the node as soon as it is
                                // added.
                                act_dashboard.nodesConfig.Add(_nodeConfig);
                            }

                            // All doing well
                            _returnData.result = "OK";
                            // result and message are overwritten at the end of every file. After a
                            // full run they describe the last file, since any earlier failure
                            // would already have left the loop through the catch.
                            _returnData.message = string.Empty;
                        }
                    }
                }
            } catch (Exception ex) {
                // The exception's own message is returned, for example the parser's text for a
                // malformed file. Nodes added before the failure are not removed from the list.
                _returnData.result = "ERROR";
                _returnData.message = ex.Message;
            }

            return _returnData;
        }




        /// <summary>
        /// Reads the node's GUID and name plus fixed NAME/TYPE pairs: relay channels 0 to 7, ADC 0
        /// channels 0 to 7, and ADC 1 channels 0 to 3. The results go into three mapping objects
        /// that are attached only when the GUID is not already in act_dashboard.nodesConfig.
        /// Battery, power, switching, camera, GPS, sensor and alarm sections are not read.
        /// </summary>
        public cl_dataStructures._returnResponse conf_loadToListOLD() {

            cl_dataStructures._returnResponse _returnData = new cl_dataStructures._returnResponse();

            try {

                cl_genFunctions cl_genFunctions = new cl_genFunctions();

                // The file list comes from the same source as config_loadToList. A null or empty
                // list skips the loop.
                List<string> configList = cl_genFunctions.conf_buildNodeConfigList();
                if (configList != null) { 
                    if (configList.Count > 0) {
                        foreach (var configFilename in configList) {

                            // define Data Structures
                                cl_dataStructures._nodesConfigClass nodeConfig = new cl_dataStructures._nodesConfigClass();
                                // These mapping classes have one field per channel for name and
                                // type, unlike the pair lists built by config_loadToList. Elements
                                // other than NAME and TYPE under a channel are not captured.
                                cl_dataStructures._nodeConfig_RelayMappingClass relayMappingConfig = new cl_dataStructures._nodeConfig_RelayMappingClass();
                                cl_dataStructures._nodeConfig_ADC0MappingClass adc0MappingConfig = new cl_dataStructures._nodeConfig_ADC0MappingClass();
                                cl_dataStructures._nodeConfig_ADC1MappingClass adc1MappingConfig = new cl_dataStructures._nodeConfig_ADC1MappingClass();

                            // define variables
                                string _nodeGuid = string.Empty;
                                // GUID and name stay in locals until the duplicate check. The node
                                // object's fields are filled only when the node turns out to be
                                // new.
                                string _nodeName = string.Empty;


                            // Set up XML
                            XmlDocument _xmlDoc = new XmlDocument();
                            _xmlDoc.XmlResolver = null;
                            _xmlDoc.Load(configFilename);


                            XmlNode xmlNodeGuid = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE/NODE_GUID");
                            // Nothing is null-checked in this method. A missing element such as
                            // NODE_GUID makes .InnerXml throw NullReferenceException, which the
                            // outer catch returns as ERROR. So every element queried here must
                            // exist in every file.
                            _nodeGuid = xmlNodeGuid.InnerXml;

                            XmlNode xmlNodeName = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE/NODE_NAME");
                            _nodeName = xmlNodeName.InnerXml;




                            // RELAY_OPTION 
                                XmlNode xmlRelayOption = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/OPTION");
                                // The relay option is required in the same way. A file without
                                // RELAY_DATA/OPTION fails the whole load at this point.
                                relayMappingConfig.option = xmlRelayOption.InnerXml;


                            // RELAY_CHANNEL 0
                                XmlNode xmlChannel0Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_0/NAME");
                                // Channels 0 to 7 are each read as a NAME and TYPE pair. Relay
                                // channels numbered 8 and above in the file are not read by this
                                // method.
                                relayMappingConfig.channel0_name = xmlChannel0Name.InnerXml;

                                XmlNode xmlChannel0Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_0/TYPE");
                                relayMappingConfig.channel0_type = xmlChannel0Type.InnerXml;

                                // RELAY_CHANNEL 1
                                XmlNode xmlChannel1Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_1/NAME");
                                relayMappingConfig.channel1_name = xmlChannel1Name.InnerXml;

                                XmlNode xmlChannel1Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_1/TYPE");
                                relayMappingConfig.channel1_type = xmlChannel1Type.InnerXml;

                                //RELAY_CHANNEL 2
                                XmlNode xmlChannel2Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_2/NAME");
                                relayMappingConfig.channel2_name = xmlChannel2Name.InnerXml;

                                XmlNode xmlChannel2Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_2/TYPE");
                                relayMappingConfig.channel2_type = xmlChannel2Type.InnerXml;

                                // RELAY_CHANNEL 3
                                XmlNode xmlChannel3Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_3/NAME");
                                relayMappingConfig.channel3_name = xmlChannel3Name.InnerXml;

                                XmlNode xmlChannel3Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_3/TYPE");
                                relayMappingConfig.channel3_type = xmlChannel3Type.InnerXml;

                                // RELAY_CHANNEL 4
                                XmlNode xmlChannel4Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_4/NAME");
                                relayMappingConfig.channel4_name = xmlChannel4Name.InnerXml;

                                XmlNode xmlChannel4Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_4/TYPE");
                                relayMappingConfig.channel4_type = xmlChannel4Type.InnerXml;

                                // RELAY_CHANNEL 5
                                XmlNode xmlChannel5Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_5/NAME");
                                relayMappingConfig.channel5_name = xmlChannel5Name.InnerXml;

                                XmlNode xmlChannel5Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_5/TYPE");
                                relayMappingConfig.channel5_type = xmlChannel5Type.InnerXml;

                                // RELAY_CHANNEL 6
                                XmlNode xmlChannel6Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_6/NAME");
                                relayMappingConfig.channel6_name = xmlChannel6Name.InnerXml;

                                XmlNode xmlChannel6Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_6/TYPE");
                                relayMappingConfig.channel6_type = xmlChannel6Type.InnerXml;

                                // RELAY_CHANNEL 7
                                XmlNode xmlChannel7Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_7/NAME");
                                relayMappingConfig.channel7_name = xmlChannel7Name.InnerXml;

                                XmlNode xmlChannel7Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/RELAY_DATA/MAPPING/CHANNEL_7/TYPE");
                                relayMappingConfig.channel7_type = xmlChannel7Type.InnerXml;


                            // ADC0_OPTION 
                                XmlNode xmlAdc0Option = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/OPTION");
                                // ADC 0 is read here with eight channels, 0 to 7, each as a NAME
                                // and TYPE pair that must be present.
                                adc0MappingConfig.option = xmlAdc0Option.InnerXml;


                            // ADC0_CHANNEL 0
                                XmlNode xmlAdc0Channel0Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_0/NAME");
                                adc0MappingConfig.channel0_name = xmlAdc0Channel0Name.InnerXml;

                                XmlNode xmlAdc0Channel0Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_0/TYPE");
                                adc0MappingConfig.channel0_type = xmlAdc0Channel0Type.InnerXml;

                                // ADC0_CHANNEL 1
                                XmlNode xmlAdc0Channel1Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_1/NAME");
                                adc0MappingConfig.channel1_name = xmlAdc0Channel1Name.InnerXml;

                                XmlNode xmlAdc0Channel1Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_1/TYPE");
                                adc0MappingConfig.channel1_type = xmlAdc0Channel1Type.InnerXml;

                                //ADC0_CHANNEL 2
                                XmlNode xmlAdc0Channel2Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_2/NAME");
                                adc0MappingConfig.channel2_name = xmlAdc0Channel2Name.InnerXml;

                                XmlNode xmlAdc0Channel2Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_2/TYPE");
                                adc0MappingConfig.channel2_type = xmlAdc0Channel2Type.InnerXml;

                                // ADC0_CHANNEL 3
                                XmlNode xmlAdc0Channel3Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_3/NAME");
                                adc0MappingConfig.channel3_name = xmlAdc0Channel3Name.InnerXml;

                                XmlNode xmlAdc0Channel3Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_3/TYPE");
                                adc0MappingConfig.channel3_type = xmlAdc0Channel3Type.InnerXml;

                                // ADC0_CHANNEL 4
                                XmlNode xmlAdc0Channel4Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_4/NAME");
                                adc0MappingConfig.channel4_name = xmlAdc0Channel4Name.InnerXml;

                                XmlNode xmlAdc0Channel4Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_4/TYPE");
                                adc0MappingConfig.channel4_type = xmlAdc0Channel4Type.InnerXml;

                                // ADC0_CHANNEL 5
                                XmlNode xmlAdc0Channel5Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_5/NAME");
                                adc0MappingConfig.channel5_name = xmlAdc0Channel5Name.InnerXml;

                                XmlNode xmlAdc0Channel5Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_5/TYPE");
                                adc0MappingConfig.channel5_type = xmlAdc0Channel5Type.InnerXml;

                                // ADC0_CHANNEL 6
                                XmlNode xmlAdc0Channel6Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_6/NAME");
                                adc0MappingConfig.channel6_name = xmlAdc0Channel6Name.InnerXml;

                                XmlNode xmlAdc0Channel6Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_6/TYPE");
                                adc0MappingConfig.channel6_type = xmlAdc0Channel6Type.InnerXml;

                                // ADC0_CHANNEL 7
                                XmlNode xmlAdc0Channel7Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_7/NAME");
                                adc0MappingConfig.channel7_name = xmlAdc0Channel7Name.InnerXml;

                                XmlNode xmlAdc0Channel7Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_0_DATA/MAPPING/CHANNEL_7/TYPE");
                                adc0MappingConfig.channel7_type = xmlAdc0Channel7Type.InnerXml;






                            // ADC1_OPTION 
                                XmlNode xmlAdc1Option = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_1_DATA/OPTION");
                                // The ADC_1_DATA section, with four channels, is read only by this
                                // method; config_loadToList never queries it.
                                adc1MappingConfig.option = xmlAdc1Option.InnerXml;
                            // ADC1_CHANNEL 0
                                XmlNode xmlAdc1Channel0Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_1_DATA/MAPPING/CHANNEL_0/NAME");
                                adc1MappingConfig.channel0_name = xmlAdc1Channel0Name.InnerXml;

                                XmlNode xmlAdc1Channel0Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_1_DATA/MAPPING/CHANNEL_0/TYPE");
                                adc1MappingConfig.channel0_type = xmlAdc1Channel0Type.InnerXml;

                                // ADC1_CHANNEL 1
                                XmlNode xmlAdc1Channel1Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_1_DATA/MAPPING/CHANNEL_1/NAME");
                                adc1MappingConfig.channel1_name = xmlAdc1Channel1Name.InnerXml;

                                XmlNode xmlAdc1Channel1Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_1_DATA/MAPPING/CHANNEL_1/TYPE");
                                adc1MappingConfig.channel1_type = xmlAdc1Channel1Type.InnerXml;

                                // ADC1_CHANNEL 2
                                XmlNode xmlAdc1Channel2Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_1_DATA/MAPPING/CHANNEL_2/NAME");
                                adc1MappingConfig.channel2_name = xmlAdc1Channel2Name.InnerXml;

                                XmlNode xmlAdc1Channel2Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_1_DATA/MAPPING/CHANNEL_2/TYPE");
                                adc1MappingConfig.channel2_type = xmlAdc1Channel2Type.InnerXml;

                                // ADC1_CHANNEL 3
                                XmlNode xmlAdc1Channel3Name = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_1_DATA/MAPPING/CHANNEL_3/NAME");
                                adc1MappingConfig.channel3_name = xmlAdc1Channel3Name.InnerXml;

                                XmlNode xmlAdc1Channel3Type = _xmlDoc.SelectSingleNode("SABRE_RESPONSE/ADC_1_DATA/MAPPING/CHANNEL_3/TYPE");
                                adc1MappingConfig.channel3_type = xmlAdc1Channel3Type.InnerXml;

                            // Check if the Node already exists in the List with this GUID
                            cl_dataStructures._nodesConfigClass NodeExists = act_dashboard.nodesConfig.Find(e => e.node_guid == _nodeGuid);
                            // The node object is filled only when the GUID is new, and just before
                            // it is added. For a duplicate, the values parsed from the file are
                            // dropped and the existing entry stays unchanged.
                            if (NodeExists == null) {
                                nodeConfig.node_guid = _nodeGuid;
                                nodeConfig.node_name = _nodeName;
                                nodeConfig._relayMapping = relayMappingConfig;
                                nodeConfig._ADC0Mapping = adc0MappingConfig;
                                nodeConfig._ADC1Mapping = adc1MappingConfig;
                                act_dashboard.nodesConfig.Add(nodeConfig);
                            }
                        }
                    }
                }
                // Set after the loop, so result is "OK" even when the file list is null or empty,
                // unlike config_loadToList. message is not assigned on success.
                _returnData.result = "OK";
            } catch (Exception ex) {
                // Any failure, including a single missing element, lands here and stops processing
                // the remaining files.
                _returnData.result = "ERROR";
                _returnData.message = ex.Message;
            }

            return _returnData;
        }


        /// <summary>
        /// Decides whether the node's configuration must be fetched, then fetches and stores it.
        /// Every failure, whether a bad stored date, a TCP error or a write error, is thrown into
        /// the empty outer catch, so the method always returns normally and the caller cannot tell
        /// what happened. Writing the file does not update act_dashboard.nodesConfig; a later
        /// config_loadToList also skips GUIDs already in the list.
        /// </summary>
        public void th_confUpdate(string _nodeGuid, string _nodeNetworkAddress, string _lastUpdated) {
            try {

                // Used only to read the last-updated value stored for this node.
                cl_xmlFunctions cl_xmlFunctions = new cl_xmlFunctions();
                // Starts false. Only a missing stored value, or a passed date later than the
                // stored one, sets it to true.
                bool getConfig = false;

                // First check if file exists already - if it does need to check the Date in the file against the passed Date
                // If FILE Last Update is newer than that passed Last Update then we're happy and can exit..


                // Get date from Local File
            cl_dataStructures._returnResponseXml _returnData = cl_xmlFunctions.xml_getLastUpdated(_nodeGuid);
            // An ERROR from the lookup ends the method through the outer catch. No configuration
            // is fetched in that case.
            if (_returnData.result == "ERROR") { throw new Exception("Invalid Last Updated"); }
            // "NONE" means no stored value exists for this node, so the configuration is fetched
            // without comparing dates.
            if (_returnData.result == "NONE") {getConfig = true;} else {

                    // TryParse uses the current culture. On failure it leaves DateTime.MinValue,
                    // so an unreadable stored date makes any parseable passed date count as newer
                    // and triggers a fetch.
                    DateTime fileDate; DateTime.TryParse(_returnData.xml, out fileDate);
                    // If the passed value does not parse either, both sides are DateTime.MinValue,
                    // the comparison below is false, and nothing is fetched.
                    DateTime compareDate; DateTime.TryParse(_lastUpdated, out compareDate);

                    try {
                        // The test is strictly greater than. Equal dates leave getConfig false, so
                        // a node reporting the same timestamp as the stored file is not fetched
                        // again.
                        if (compareDate > fileDate) {
                            getConfig = true;
                        }
                    } catch (Exception ex) {
                        throw new Exception(ex.Message);
                    }

                }


                if (getConfig) {

                    // The TCP helper is created only when a fetch is actually needed.
                    cl_commands_tcp cl_commands_tcp = new cl_commands_tcp();
                    // Get the Settings from the Node
                    cl_dataStructures._returnResponse tcpReturn = new cl_dataStructures._returnResponse();
                        // Asks the node at the given network address for its configuration,
                        // passing an empty second argument. On success, message carries the XML
                        // text.
                        tcpReturn = cl_commands_tcp.tcp_command_GET_CONFIG(_nodeNetworkAddress, string.Empty);
                        // A TCP failure is rethrown with the helper's message and then discarded
                        // by the outer catch, so the stored file stays as it was.
                        if (tcpReturn.result == "ERROR") { throw new Exception(tcpReturn.message); }

                        // TCP would have been a success so should have the XML in the Result so try and build it..
                        string myReturn = conf_buildUpdate(_nodeGuid, tcpReturn.message);
                        // conf_buildUpdate returns "OK" or an exception message. Anything other
                        // than "OK" is turned into an exception and then discarded.
                        if (myReturn != "OK") { throw new Exception("Error Building / Updating CONF"); }
                }

            } catch (Exception) {}
        }


        /// <summary>
        /// Replaces the node's CONF file with the given XML text. The returned string is either
        /// "OK" or the message of the exception that stopped the write.
        /// </summary>
        private string conf_buildUpdate(string _nodeGuid, string _xmlStream) {

            // Used only to build the file name from the node GUID and the "CONF" kind.
            cl_genFunctions cl_genFunctions = new cl_genFunctions();

            try {

                // Set the File Name
                string filename = cl_genFunctions.conf_buildNodeFilename(_nodeGuid, "CONF");

                // The file is deleted first because the writer below opens in append mode. Without
                // the delete, the new XML would be added after the old content and the file would
                // hold two root elements.
                if (File.Exists(filename)) {File.Delete(filename);}
                using (StreamWriter sw = new StreamWriter(filename, true)) {
                    // WriteLine adds a line terminator after the XML. XmlDocument.Load ignores
                    // that trailing whitespace when config_loadToList reads the file back.
                    sw.WriteLine(_xmlStream);
                }

            } catch (Exception ex) {
                // Failures come back as a plain string instead of an exception. The caller only
                // checks for "OK", so the exception's text is not passed any further.
                return ex.Message;
            }
            return "OK";
        }





        /// <summary>
        /// Writes the current UTC time to a fixed-name file in the app's external files folder,
        /// then opens the same file again for reading.
        /// </summary>
        public void testfile() {
            Context context = Android.App.Application.Context;
            // GetExternalFilesDir(null) is the app-specific external storage folder. The file name
            // is fixed, so every call targets the same file.
            string filename = System.IO.Path.Combine(context.GetExternalFilesDir(null).Path, "12345678.conf");

            // The delete before the append-mode writer leaves the file holding only the timestamp
            // written next.
            if (File.Exists(filename)) {File.Delete(filename);}
            using (StreamWriter sw = new StreamWriter(filename, true)) {
                // The DateTime is written with the current culture's default format, so the text
                // differs between device locales.
                sw.WriteLine(DateTime.UtcNow);
            }

            using (StreamReader sr = new StreamReader(filename)) {
                string _xx = sr.ReadToEnd();
            }
        }

    }
}

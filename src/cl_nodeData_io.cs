/*
 * Saves every entry of the shared list act_dashboard.nodesData to its own XML file, rebuilds list
 * entries from those files, and deletes all node data or node config files on request.
 * nodeData_ListToFile writes one SABRE_NODE_DATA document per node. nodeData_FileToList reads the
 * same element paths back with XPath, so the element names in the two methods must stay in step.
 * File paths and file lists come from cl_genFunctions: conf_buildNodeFilename when writing, and
 * conf_buildNodeDataList or conf_buildNodeConfigList when reading and clearing. Each method
 * catches its own exceptions and reports them as a status string or a _returnResponse instead of
 * throwing.
 */
using System;
using System.Collections.Generic;

namespace ixraLix
{
    /// <summary>
    /// Holds no state of its own. Each call makes a fresh cl_genFunctions and works directly on
    /// act_dashboard.nodesData and the file system, so any instance behaves like any other.
    /// </summary>
    public class cl_nodeData_io
    {
        // class for node data operations

        public cl_nodeData_io()
        {

        }

        /// <summary>
        /// Writes one file per node and returns "OK", or "ERROR " followed by the exception
        /// message. A failure stops the loop at that node. Files already written for earlier nodes
        /// stay on disk, later nodes are not written, and the failing node's previous file may
        /// already have been deleted.
        /// </summary>
        public string nodeData_ListToFile()
        {
            var _genFunctions = new cl_genFunctions();
            try
            {
                // Enumerates the shared list directly, so adding or removing nodes in it while
                // this loop runs makes the List enumerator throw, and the method reports that as
                // an error.
                foreach (cl_dataStructures._nodesDataClass node in act_dashboard.nodesData)
                {
                    // A node with a null or empty GUID is skipped silently. The file name is built
                    // from the GUID, and the loader rejects any file without one.
                    if(node.node_guid != null && node.node_guid.Length > 0)
                    {
                        string filename = _genFunctions.conf_buildNodeFilename(node.node_guid, "DATA");

                        // The old file has to go first because the StreamWriter below opens in
                        // append mode. Without this delete, each save would add a second XML
                        // document after the first, and the file would no longer load as one
                        // document.
                        if (System.IO.File.Exists(filename))
                        {
                            System.IO.File.Delete(filename);
                        }

                        // The whole tree is built in memory and copied to the file only after the
                        // last element is written, so the file is never touched while elements are
                        // still being produced.
                        var _memStm = new System.IO.MemoryStream();

                        using (var xml_out = System.Xml.XmlWriter.Create(_memStm))
                        {
                            // Passing true writes standalone="yes" into the XML declaration.
                            xml_out.WriteStartDocument(true);
                            // The root is SABRE_NODE_DATA, with NODE_DATA as its first child.
                            // nodeData_FileToList addresses every value by a path under this root,
                            // so renaming an element here means changing the matching XPath there.
                            xml_out.WriteStartElement("SABRE_NODE_DATA");
                                xml_out.WriteStartElement("NODE_DATA");
                                    xml_out.WriteElementString("GUID", node.node_guid);
                                    xml_out.WriteElementString("NAME", node.node_name);
                                    xml_out.WriteElementString("STATUS", node.node_status);
                                    // REGISTRATION is always written as an empty element, whatever
                                    // the node holds.
                                    xml_out.WriteElementString("REGISTRATION", "");
                                    xml_out.WriteElementString("LAST_UPDATED", node.node_lastUpdated);
                                    xml_out.WriteElementString("DATE_TIME", node.node_dateTime);
                                    xml_out.WriteElementString("HARDWARE_VERSION", node.node_hardwareVersion);
                                    xml_out.WriteElementString("SOFTWARE_VERSION", node.node_softwareVersion);
                                    xml_out.WriteElementString("OS_VERSION", node.node_osVersion);
                                    xml_out.WriteElementString("NETWORK_ADDRESS", node.node_networkAddress);
                                xml_out.WriteEndElement();

                                // Each optional section is written only when its sub-object is not
                                // null, so a file may lack RELAY_DATA, ADC0_DATA, POWER_DATA,
                                // GPS_DATA or TEMP_DATA. On load, a missing section becomes an
                                // object holding false or empty strings.
                                if (node.node_relaysState != null)
                                {
                                    xml_out.WriteStartElement("RELAY_DATA");
                                    // Relay states are bools, so ToString writes "True" or
                                    // "False". The loader turns these back with Convert.ToBoolean;
                                    // for example, RELAY_3 saved as "True" reloads as relay3 =
                                    // true.
                                    xml_out.WriteElementString("RELAY_0", node.node_relaysState.relay0.ToString());
                                    xml_out.WriteElementString("RELAY_1", node.node_relaysState.relay1.ToString());
                                    xml_out.WriteElementString("RELAY_2", node.node_relaysState.relay2.ToString());
                                    xml_out.WriteElementString("RELAY_3", node.node_relaysState.relay3.ToString());
                                    xml_out.WriteElementString("RELAY_4", node.node_relaysState.relay4.ToString());
                                    xml_out.WriteElementString("RELAY_5", node.node_relaysState.relay5.ToString());
                                    xml_out.WriteElementString("RELAY_6", node.node_relaysState.relay6.ToString());
                                    xml_out.WriteElementString("RELAY_7", node.node_relaysState.relay7.ToString());
                                    xml_out.WriteElementString("RELAY_8", node.node_relaysState.relay8.ToString());
                                    xml_out.WriteElementString("RELAY_9", node.node_relaysState.relay9.ToString());
                                    xml_out.WriteElementString("RELAY_10", node.node_relaysState.relay10.ToString());
                                    xml_out.WriteElementString("RELAY_11", node.node_relaysState.relay11.ToString());
                                    xml_out.WriteElementString("RELAY_12", node.node_relaysState.relay12.ToString());
                                    xml_out.WriteElementString("RELAY_13", node.node_relaysState.relay13.ToString());
                                    xml_out.WriteElementString("RELAY_14", node.node_relaysState.relay14.ToString());
                                    xml_out.WriteElementString("RELAY_15", node.node_relaysState.relay15.ToString());
                                    xml_out.WriteEndElement();
                                }

                                // The four analog channels are already strings and are copied as
                                // they are, with no number formatting.
                                if (node.node_adc0Data != null)
                                {
                                    xml_out.WriteStartElement("ADC0_DATA");
                                    xml_out.WriteElementString("CHANNEL_0", node.node_adc0Data.channel0);
                                    xml_out.WriteElementString("CHANNEL_1", node.node_adc0Data.channel1);
                                    xml_out.WriteElementString("CHANNEL_2", node.node_adc0Data.channel2);
                                    xml_out.WriteElementString("CHANNEL_3", node.node_adc0Data.channel3);
                                    xml_out.WriteEndElement();
                                }

                                // All thirteen power figures are strings and are written in this
                                // fixed order. The loader finds each one by name, not by position.
                                if (node.node_powerData != null)
                                {
                                    xml_out.WriteStartElement("POWER_DATA");
                                    xml_out.WriteElementString("BAT_CURRENT", node.node_powerData.bat_current);
                                    xml_out.WriteElementString("BAT_VOLTAGE", node.node_powerData.bat_voltage);
                                    xml_out.WriteElementString("BAT_POWER", node.node_powerData.bat_power);
                                    xml_out.WriteElementString("AUX_CURRENT", node.node_powerData.aux_current);
                                    xml_out.WriteElementString("SOL_CURRENT", node.node_powerData.sol_current);
                                    xml_out.WriteElementString("SOL_VOLTAGE", node.node_powerData.sol_voltage);
                                    xml_out.WriteElementString("SOL_POWER", node.node_powerData.sol_power);
                                    xml_out.WriteElementString("BAT_SOC", node.node_powerData.bat_soc);
                                    xml_out.WriteElementString("BAT_DISCHARGE", node.node_powerData.bat_discharge);
                                    xml_out.WriteElementString("BAT_CHARGE", node.node_powerData.bat_charge);
                                    xml_out.WriteElementString("BAT_CAPACITY", node.node_powerData.bat_capacity);
                                    xml_out.WriteElementString("AC_CURRENT", node.node_powerData.ac_current);
                                    xml_out.WriteElementString("BAT_TYPE", node.node_powerData.bat_type);
                                    xml_out.WriteEndElement();
                                }

                                // GPS fields are written as separate elements, so latitude and
                                // longitude stay apart from their GPS_LAT_NS and GPS_LON_EW
                                // companions.
                                if (node.node_gpsdata != null)
                                {
                                    xml_out.WriteStartElement("GPS_DATA");
                                    xml_out.WriteElementString("GPS_LAT", node.node_gpsdata.g_LAT);
                                    xml_out.WriteElementString("GPS_LAT_NS", node.node_gpsdata.g_LAT_NS);
                                    xml_out.WriteElementString("GPS_LON", node.node_gpsdata.g_LON);
                                    xml_out.WriteElementString("GPS_LON_EW", node.node_gpsdata.g_LON_EW);
                                    xml_out.WriteElementString("GPS_UTC", node.node_gpsdata.g_utc);
                                    xml_out.WriteElementString("GPS_SATS", node.node_gpsdata.g_SATS);
                                    xml_out.WriteElementString("GPS_DOP", node.node_gpsdata.g_DOP);
                                    xml_out.WriteElementString("GPS_ALT", node.node_gpsdata.g_ALT);
                                    xml_out.WriteElementString("GPS_ALT_UNIT", node.node_gpsdata.g_ALT_unit);
                                    xml_out.WriteElementString("GPS_SPEED", node.node_gpsdata.g_speed);
                                    xml_out.WriteEndElement();
                                }

                                if (node.node_temperatureData != null)
                                {
                                    xml_out.WriteStartElement("TEMP_DATA");
                                    xml_out.WriteElementString("TEMP_C", node.node_temperatureData.temp_c);
                                    xml_out.WriteElementString("TEMP_F", node.node_temperatureData.temp_f);
                                    xml_out.WriteEndElement();
                                }

                            // Closes SABRE_NODE_DATA. WriteEndDocument then closes anything still
                            // open and ends the document.
                            xml_out.WriteEndElement();
                            xml_out.WriteEndDocument();
                            // Flush pushes the writer's buffered output into _memStm. Without it,
                            // the stream could still lack the end of the document when it is read
                            // below, even though the writer is not yet disposed.
                            xml_out.Flush();

                            // The reader is created before the rewind but reads nothing until
                            // ReadToEnd, so the Seek still takes effect. After writing, the
                            // position sits at the end of the stream, and reading from there would
                            // return an empty string.
                            System.IO.StreamReader sr = new System.IO.StreamReader(_memStm);
                            _memStm.Seek(0, System.IO.SeekOrigin.Begin);

                            // Append mode does no harm here only because the file was deleted
                            // above. WriteLine adds a line break after the document text.
                            using (System.IO.StreamWriter file = new System.IO.StreamWriter(filename, true))
                            {
                                file.WriteLine(sr.ReadToEnd());
                            }
                        }
                    }
                }

                // Reached only when every node in the list was either written or skipped for
                // lacking a GUID.
                return "OK";

            } catch (Exception e)
            {
                // The "ERROR " prefix lets a caller tell failure from the plain "OK" by testing
                // the start of the string.
                return "ERROR " + e.Message;
            }
        }


        /// <summary>
        /// Deletes every file named by conf_buildNodeDataList and returns a response with result
        /// "OK". On failure, result is "ERROR" and message holds the exception text. A null or
        /// empty list counts as success. File.Delete does nothing for a path that no longer exists,
        /// but any other failure stops the loop, and later files stay in place.
        /// </summary>
        public cl_dataStructures._returnResponse nodeData_clearFiles()
        {
            cl_dataStructures._returnResponse response = new cl_dataStructures._returnResponse();

            cl_genFunctions _genFunctions = new cl_genFunctions();
            try
            {
                List<string> filenamesToClear = _genFunctions.conf_buildNodeDataList();

                if (filenamesToClear != null && filenamesToClear.Count > 0)
                {
                    foreach(string s in filenamesToClear)
                    {
                        System.IO.File.Delete(s);
                    }
                }

                // Set only after every listed file has been deleted, or when there was nothing to
                // delete.
                response.result = "OK";

            }
            catch (Exception e)
            {
                // message is set only on this path. A successful response leaves it as the new
                // _returnResponse holds it.
                response.result = "ERROR";
                response.message = e.Message;
            }

            return response;
        }


        /// <summary>
        /// Works like nodeData_clearFiles, but on the list from conf_buildNodeConfigList. The two
        /// methods are independent, so clearing one set of files leaves the other set on disk.
        /// </summary>
        public cl_dataStructures._returnResponse nodeConfig_clearFiles()
        {
            cl_dataStructures._returnResponse response = new cl_dataStructures._returnResponse();

            cl_genFunctions _genFunctions = new cl_genFunctions();
            try
            {
                List<string> filenamesToClear = _genFunctions.conf_buildNodeConfigList();

                if (filenamesToClear != null && filenamesToClear.Count > 0)
                {
                    foreach (string s in filenamesToClear)
                    {
                        System.IO.File.Delete(s);
                    }
                }

                response.result = "OK";
            }
            catch (Exception e)
            {
                response.result = "ERROR";
                response.message = e.Message;
            }

            return response;
        }


        /// <summary>
        /// Reads each file named by conf_buildNodeDataList into a new node object. The node is
        /// appended to act_dashboard.nodesData when no entry with the same GUID is there yet.
        /// Everything runs inside one try block. The first file that cannot be parsed, lacks a
        /// GUID, or holds an unreadable relay value ends the whole load: nodes from earlier files
        /// stay added, later files are not read, and the response carries "ERROR" with the message.
        /// </summary>
        public cl_dataStructures._returnResponse nodeData_FileToList()
        {
            cl_dataStructures._returnResponse response = new cl_dataStructures._returnResponse();

            var _genFunctions = new cl_genFunctions();

            try
            {
                // A null or empty list skips the loop entirely, so the node list is left
                // unchanged.
                List<string> filenamesToLoad = _genFunctions.conf_buildNodeDataList();

                if (filenamesToLoad != null && filenamesToLoad.Count > 0)
                {
                    foreach (string s in filenamesToLoad)
                    {
                        // Fresh objects are made for every file, so no value read from one file
                        // can carry over into the next node.
                        cl_dataStructures._nodesDataClass _nodeData = new cl_dataStructures._nodesDataClass();
                        cl_dataStructures._nodeRelayStateClass _nodeRelayState = new cl_dataStructures._nodeRelayStateClass();
                        cl_dataStructures._nodeADC_0Class _nodeADC0Data = new cl_dataStructures._nodeADC_0Class();
                        cl_dataStructures._nodePowerDataClass _nodePowerData = new cl_dataStructures._nodePowerDataClass();
                        cl_dataStructures._nodeGPSClass _nodeGPSData = new cl_dataStructures._nodeGPSClass();
                        cl_dataStructures._nodeTemperatureClass _nodeTemperatureData = new cl_dataStructures._nodeTemperatureClass();

                        var xml_doc = new System.Xml.XmlDocument();
                        // Load throws on a missing or malformed file, and that ends the loading of
                        // all remaining files.
                        xml_doc.Load(s);

                        // node_data

                        System.Xml.XmlNode LC_guid = xml_doc.SelectSingleNode("SABRE_NODE_DATA/NODE_DATA/GUID");
                        // GUID is the only required element, because it is what matches a file to
                        // a list entry. A file without one is rejected by throwing, which also
                        // stops the load of every file after it.
                        if (LC_guid != null)
                        {
                            _nodeData.node_guid = LC_guid.InnerXml;
                        }else
                        {
                            throw new Exception("Invaild Guid");
                        }
                        

                        // Each optional element falls back to an empty string. Loaded string
                        // fields are therefore never null, even when the file omits the element or
                        // was written without that value.
                        System.Xml.XmlNode LC_name = xml_doc.SelectSingleNode("SABRE_NODE_DATA/NODE_DATA/NAME");
                        if (LC_name != null)
                        {
                            _nodeData.node_name = LC_name.InnerXml;
                        }
                        else
                        {
                            _nodeData.node_name = string.Empty;
                        }

                        System.Xml.XmlNode LC_status = xml_doc.SelectSingleNode("SABRE_NODE_DATA/NODE_DATA/STATUS");
                        if (LC_status != null)
                        {
                            _nodeData.node_status = LC_status.InnerXml;
                        }
                        else
                        {
                            _nodeData.node_status = string.Empty;
                        }

                        System.Xml.XmlNode LC_lastUpdated = xml_doc.SelectSingleNode("SABRE_NODE_DATA/NODE_DATA/LAST_UPDATED");
                        if (LC_lastUpdated != null)
                        {
                            _nodeData.node_lastUpdated = LC_lastUpdated.InnerXml;
                        }
                        else
                        {
                            _nodeData.node_lastUpdated = string.Empty;
                        }

                        System.Xml.XmlNode LC_dateTime = xml_doc.SelectSingleNode("SABRE_NODE_DATA/NODE_DATA/DATE_TIME");
                        if (LC_dateTime != null)
                        {
                            _nodeData.node_dateTime = LC_dateTime.InnerXml;
                        }
                        else
                        {
                            _nodeData.node_dateTime = string.Empty;
                        }

                        System.Xml.XmlNode LC_hardwareVersion = xml_doc.SelectSingleNode("SABRE_NODE_DATA/NODE_DATA/HARDWARE_VERSION");
                        if (LC_hardwareVersion != null)
                        {
                            _nodeData.node_hardwareVersion = LC_hardwareVersion.InnerXml;
                        }
                        else
                        {
                            _nodeData.node_hardwareVersion = string.Empty;
                        }

                        System.Xml.XmlNode LC_softwareVersion = xml_doc.SelectSingleNode("SABRE_NODE_DATA/NODE_DATA/SOFTWARE_VERSION");
                        if (LC_softwareVersion != null)
                        {
                            _nodeData.node_softwareVersion = LC_softwareVersion.InnerXml;
                        }
                        else
                        {
                            _nodeData.node_softwareVersion = string.Empty;
                        }

                        System.Xml.XmlNode LC_osVersion = xml_doc.SelectSingleNode("SABRE_NODE_DATA/NODE_DATA/OS_VERSION");
                        if (LC_osVersion != null)
                        {
                            _nodeData.node_osVersion = LC_osVersion.InnerXml;
                        }
                        else
                        {
                            _nodeData.node_osVersion = string.Empty;
                        }

                        System.Xml.XmlNode LC_networkAddress = xml_doc.SelectSingleNode("SABRE_NODE_DATA/NODE_DATA/NETWORK_ADDRESS");
                        if (LC_networkAddress != null)
                        {
                            _nodeData.node_networkAddress = LC_networkAddress.InnerXml;
                        }
                        else
                        {
                            _nodeData.node_networkAddress = string.Empty;
                        }

                        // relay data

                        System.Xml.XmlNode LC_Relay0State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_0");
                        // Relay values go through Convert.ToBoolean. "True" or "false" parse in
                        // any letter case, and a missing element gives false. Text such as "1", or
                        // an empty element, throws a FormatException that aborts the whole load.
                        if (LC_Relay0State != null)
                        {
                            _nodeRelayState.relay0 = Convert.ToBoolean(LC_Relay0State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay0 = false;
                        }

                        System.Xml.XmlNode LC_Relay1State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_1");
                        if (LC_Relay1State != null)
                        {
                            _nodeRelayState.relay1 = Convert.ToBoolean(LC_Relay1State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay1 = false;
                        }

                        System.Xml.XmlNode LC_Relay2State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_2");
                        if (LC_Relay2State != null)
                        {
                            _nodeRelayState.relay2 = Convert.ToBoolean(LC_Relay2State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay2 = false;
                        }

                        System.Xml.XmlNode LC_Relay3State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_3");
                        if (LC_Relay3State != null)
                        {
                            _nodeRelayState.relay3 = Convert.ToBoolean(LC_Relay3State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay3 = false;
                        }

                        System.Xml.XmlNode LC_Relay4State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_4");
                        if (LC_Relay4State != null)
                        {
                            _nodeRelayState.relay4 = Convert.ToBoolean(LC_Relay4State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay4 = false;
                        }

                        System.Xml.XmlNode LC_Relay5State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_5");
                        if (LC_Relay5State != null)
                        {
                            _nodeRelayState.relay5 = Convert.ToBoolean(LC_Relay5State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay5 = false;
                        }

                        System.Xml.XmlNode LC_Relay6State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_6");
                        if (LC_Relay6State != null)
                        {
                            _nodeRelayState.relay6 = Convert.ToBoolean(LC_Relay6State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay6 = false;
                        }

                        System.Xml.XmlNode LC_Relay7State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_7");
                        if (LC_Relay7State != null)
                        {
                            _nodeRelayState.relay7 = Convert.ToBoolean(LC_Relay7State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay7 = false;
                        }

                        System.Xml.XmlNode LC_Relay8State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_8");
                        if (LC_Relay8State != null)
                        {
                            _nodeRelayState.relay8 = Convert.ToBoolean(LC_Relay8State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay8 = false;
                        }

                        System.Xml.XmlNode LC_Relay9State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_9");
                        if (LC_Relay9State != null)
                        {
                            _nodeRelayState.relay9 = Convert.ToBoolean(LC_Relay9State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay9 = false;
                        }

                        System.Xml.XmlNode LC_Relay10State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_10");
                        if (LC_Relay10State != null)
                        {
                            _nodeRelayState.relay10 = Convert.ToBoolean(LC_Relay10State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay10 = false;
                        }

                        System.Xml.XmlNode LC_Relay11State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_11");
                        if (LC_Relay11State != null)
                        {
                            _nodeRelayState.relay11 = Convert.ToBoolean(LC_Relay11State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay11 = false;
                        }

                        System.Xml.XmlNode LC_Relay12State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_12");
                        if (LC_Relay12State != null)
                        {
                            _nodeRelayState.relay12 = Convert.ToBoolean(LC_Relay12State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay12 = false;
                        }

                        System.Xml.XmlNode LC_Relay13State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_13");
                        if (LC_Relay13State != null)
                        {
                            _nodeRelayState.relay13 = Convert.ToBoolean(LC_Relay13State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay13 = false;
                        }

                        System.Xml.XmlNode LC_Relay14State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_14");
                        if (LC_Relay14State != null)
                        {
                            _nodeRelayState.relay14 = Convert.ToBoolean(LC_Relay14State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay14 = false;
                        }

                        System.Xml.XmlNode LC_Relay15State = xml_doc.SelectSingleNode("SABRE_NODE_DATA/RELAY_DATA/RELAY_15");
                        if (LC_Relay15State != null)
                        {
                            _nodeRelayState.relay15 = Convert.ToBoolean(LC_Relay15State.InnerXml);
                        }
                        else
                        {
                            _nodeRelayState.relay15 = false;
                        }

                        // anlog data

                        System.Xml.XmlNode LC_channel0 = xml_doc.SelectSingleNode("SABRE_NODE_DATA/ADC0_DATA/CHANNEL_0");
                        // Analog channels are kept as the raw text from the file. No number
                        // parsing happens here, so any content loads.
                        if (LC_channel0 != null)
                        {
                            _nodeADC0Data.channel0 = LC_channel0.InnerXml;
                        }
                        else
                        {
                            _nodeADC0Data.channel0 = string.Empty;
                        }

                        System.Xml.XmlNode LC_channel1 = xml_doc.SelectSingleNode("SABRE_NODE_DATA/ADC0_DATA/CHANNEL_1");
                        if (LC_channel1 != null)
                        {
                            _nodeADC0Data.channel1 = LC_channel1.InnerXml;
                        }
                        else
                        {
                            _nodeADC0Data.channel1 = string.Empty;
                        }

                        System.Xml.XmlNode LC_channel2 = xml_doc.SelectSingleNode("SABRE_NODE_DATA/ADC0_DATA/CHANNEL_2");
                        if (LC_channel2 != null)
                        {
                            _nodeADC0Data.channel2 = LC_channel2.InnerXml;
                        }
                        else
                        {
                            _nodeADC0Data.channel2 = string.Empty;
                        }

                        System.Xml.XmlNode LC_channel3 = xml_doc.SelectSingleNode("SABRE_NODE_DATA/ADC0_DATA/CHANNEL_3");
                        if (LC_channel3 != null)
                        {
                            _nodeADC0Data.channel3 = LC_channel3.InnerXml;
                        }
                        else
                        {
                            _nodeADC0Data.channel3 = string.Empty;
                        }


                        // power data

                        System.Xml.XmlNode LC_POWER_bat_current = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/BAT_CURRENT");
                        // Power figures are copied as strings too. A file saved without POWER_DATA
                        // still yields a power object whose thirteen fields are all empty strings.
                        if (LC_POWER_bat_current != null)
                        {
                            _nodePowerData.bat_current = LC_POWER_bat_current.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.bat_current = string.Empty;
                        }

                        System.Xml.XmlNode LC_POWER_bat_voltage = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/BAT_VOLTAGE");
                        if (LC_POWER_bat_voltage != null)
                        {
                            _nodePowerData.bat_voltage = LC_POWER_bat_voltage.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.bat_voltage = string.Empty;
                        }

                        System.Xml.XmlNode LC_POWER_bat_power = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/BAT_POWER");
                        if (LC_POWER_bat_power != null)
                        {
                            _nodePowerData.bat_power = LC_POWER_bat_power.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.bat_power = string.Empty;
                        }

                        System.Xml.XmlNode LC_POWER_aux_current = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/AUX_CURRENT");
                        if (LC_POWER_aux_current != null)
                        {
                            _nodePowerData.aux_current = LC_POWER_aux_current.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.aux_current = string.Empty;
                        }

                        System.Xml.XmlNode LC_POWER_sol_current = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/SOL_CURRENT");
                        if (LC_POWER_sol_current != null)
                        {
                            _nodePowerData.sol_current = LC_POWER_sol_current.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.sol_current = string.Empty;
                        }

                        System.Xml.XmlNode LC_POWER_sol_voltage = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/SOL_VOLTAGE");
                        if (LC_POWER_sol_voltage != null)
                        {
                            _nodePowerData.sol_voltage = LC_POWER_sol_voltage.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.sol_voltage = string.Empty;
                        }

                        System.Xml.XmlNode LC_POWER_sol_power = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/SOL_POWER");
                        if (LC_POWER_sol_power != null)
                        {
                            _nodePowerData.sol_power = LC_POWER_sol_power.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.sol_power = string.Empty;
                        }

                        System.Xml.XmlNode LC_POWER_bat_soc = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/BAT_SOC");
                        if (LC_POWER_bat_soc != null)
                        {
                            _nodePowerData.bat_soc = LC_POWER_bat_soc.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.bat_soc = string.Empty;
                        }

                        System.Xml.XmlNode LC_POWER_bat_discharge = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/BAT_DISCHARGE");
                        if (LC_POWER_bat_discharge != null)
                        {
                            _nodePowerData.bat_discharge = LC_POWER_bat_discharge.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.bat_discharge = string.Empty;
                        }

                        System.Xml.XmlNode LC_POWER_bat_charge = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/BAT_CHARGE");
                        if (LC_POWER_bat_charge != null)
                        {
                            _nodePowerData.bat_charge = LC_POWER_bat_charge.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.bat_charge= string.Empty;
                        }

                        System.Xml.XmlNode LC_POWER_bat_capacity = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/BAT_CAPACITY");
                        if (LC_POWER_bat_capacity != null)
                        {
                            _nodePowerData.bat_capacity = LC_POWER_bat_capacity.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.bat_capacity = string.Empty;
                        }

                        System.Xml.XmlNode LC_POWER_ac_current = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/AC_CURRENT");
                        if (LC_POWER_ac_current != null)
                        {
                            _nodePowerData.ac_current = LC_POWER_ac_current.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.ac_current = string.Empty;
                        }

                        System.Xml.XmlNode LC_POWER_bat_type = xml_doc.SelectSingleNode("SABRE_NODE_DATA/POWER_DATA/BAT_TYPE");
                        if (LC_POWER_bat_type != null)
                        {
                            _nodePowerData.bat_type = LC_POWER_bat_type.InnerXml;
                        }
                        else
                        {
                            _nodePowerData.bat_type = string.Empty;
                        }


                        // gps data

                        System.Xml.XmlNode LC_GPS_lat = xml_doc.SelectSingleNode("SABRE_NODE_DATA/GPS_DATA/GPS_LAT");
                        // Each GPS value is looked up on its own. Latitude can load while
                        // GPS_LAT_NS is empty, and the same holds for longitude and GPS_LON_EW, so
                        // a reader of these fields must handle a half-filled pair.
                        if (LC_GPS_lat != null)
                        {
                            _nodeGPSData.g_LAT = LC_GPS_lat.InnerXml;
                        }
                        else
                        {
                            _nodeGPSData.g_LAT = string.Empty;
                        }

                        System.Xml.XmlNode LC_GPS_ns = xml_doc.SelectSingleNode("SABRE_NODE_DATA/GPS_DATA/GPS_LAT_NS");
                        if (LC_GPS_ns != null)
                        {
                            _nodeGPSData.g_LAT_NS = LC_GPS_ns.InnerXml;
                        }
                        else
                        {
                            _nodeGPSData.g_LAT_NS = string.Empty;
                        }

                        System.Xml.XmlNode LC_GPS_lon = xml_doc.SelectSingleNode("SABRE_NODE_DATA/GPS_DATA/GPS_LON");
                        if (LC_GPS_lon != null)
                        {
                            _nodeGPSData.g_LON = LC_GPS_lon.InnerXml;
                        }
                        else
                        {
                            _nodeGPSData.g_LON = string.Empty;
                        }

                        System.Xml.XmlNode LC_GPS_lonEw = xml_doc.SelectSingleNode("SABRE_NODE_DATA/GPS_DATA/GPS_LON_EW");
                        if (LC_GPS_lonEw != null)
                        {
                            _nodeGPSData.g_LON_EW = LC_GPS_lonEw.InnerXml;
                        }
                        else
                        {
                            _nodeGPSData.g_LON_EW = string.Empty;
                        }

                        System.Xml.XmlNode LC_GPS_utc = xml_doc.SelectSingleNode("SABRE_NODE_DATA/GPS_DATA/GPS_UTC");
                        if (LC_GPS_utc != null)
                        {
                            _nodeGPSData.g_utc = LC_GPS_utc.InnerXml;
                        }
                        else
                        {
                            _nodeGPSData.g_utc = string.Empty;
                        }

                        System.Xml.XmlNode LC_GPS_sats = xml_doc.SelectSingleNode("SABRE_NODE_DATA/GPS_DATA/GPS_SATS");
                        if (LC_GPS_sats != null)
                        {
                            _nodeGPSData.g_SATS = LC_GPS_sats.InnerXml;
                        }
                        else
                        {
                            _nodeGPSData.g_SATS = string.Empty;
                        }

                        System.Xml.XmlNode LC_GPS_dop = xml_doc.SelectSingleNode("SABRE_NODE_DATA/GPS_DATA/GPS_DOP");
                        if (LC_GPS_dop != null)
                        {
                            _nodeGPSData.g_DOP = LC_GPS_dop.InnerXml;
                        }
                        else
                        {
                            _nodeGPSData.g_DOP = string.Empty;
                        }

                        System.Xml.XmlNode LC_GPS_Alt = xml_doc.SelectSingleNode("SABRE_NODE_DATA/GPS_DATA/GPS_ALT");
                        if (LC_GPS_Alt != null)
                        {
                            _nodeGPSData.g_ALT = LC_GPS_Alt.InnerXml;
                        }
                        else
                        {
                            _nodeGPSData.g_ALT = string.Empty;
                        }

                        System.Xml.XmlNode LC_GPS_AltUnit = xml_doc.SelectSingleNode("SABRE_NODE_DATA/GPS_DATA/GPS_ALT_UNIT");
                        if (LC_GPS_AltUnit != null)
                        {
                            _nodeGPSData.g_ALT_unit = LC_GPS_AltUnit.InnerXml;
                        }
                        else
                        {
                            _nodeGPSData.g_ALT_unit = string.Empty;
                        }

                        System.Xml.XmlNode LC_GPSSpeed = xml_doc.SelectSingleNode("SABRE_NODE_DATA/GPS_DATA/GPS_SPEED");
                        if (LC_GPSSpeed != null)
                        {
                            _nodeGPSData.g_speed = LC_GPSSpeed.InnerXml;
                        }
                        else
                        {
                            _nodeGPSData.g_speed = string.Empty;
                        }


                        // temp data

                        System.Xml.XmlNode LC_temp_c = xml_doc.SelectSingleNode("SABRE_NODE_DATA/TEMP_DATA/TEMP_C");
                        // The two temperature fields are read independently. Nothing here derives
                        // TEMP_F from TEMP_C, or the reverse, when only one of them is present.
                        if (LC_temp_c != null)
                        {
                            _nodeTemperatureData.temp_c = LC_temp_c.InnerXml;
                        }
                        else
                        {
                            _nodeTemperatureData.temp_c = string.Empty;
                        }

                        System.Xml.XmlNode LC_temp_f = xml_doc.SelectSingleNode("SABRE_NODE_DATA/TEMP_DATA/TEMP_F");
                        if (LC_temp_f != null)
                        {
                            _nodeTemperatureData.temp_f = LC_temp_f.InnerXml;
                        }
                        else
                        {
                            _nodeTemperatureData.temp_f = string.Empty;
                        }

                        // check whether the node already exist in the node list

                        cl_dataStructures._nodesDataClass nodeFound = act_dashboard.nodesData.Find(e => e.node_guid == _nodeData.node_guid);

                        // The lookup uses string ==, which is ordinal and case-sensitive. A file
                        // with GUID "ABC" does not match a listed node "abc", so it is added as a
                        // second entry. When a match exists, the entry already in memory is kept
                        // unchanged and everything read from this file is dropped.
                        if (nodeFound == null)
                        {
                            // Sub-objects are attached only to new nodes, and always all five.
                            // Every node loaded from a file therefore has non-null relay, ADC,
                            // power, GPS and temperature objects, even if its file had none of
                            // those sections.
                            _nodeData.node_relaysState = _nodeRelayState;
                            _nodeData.node_adc0Data = _nodeADC0Data;
                            _nodeData.node_powerData = _nodePowerData;
                            _nodeData.node_gpsdata = _nodeGPSData;
                            _nodeData.node_temperatureData = _nodeTemperatureData;

                            // New nodes go to the end of the list, after any nodes already
                            // present, in the order conf_buildNodeDataList returned their files.
                            act_dashboard.nodesData.Add(_nodeData);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures from any file. The message is the exception's own text, for
                // example "Invaild Guid" for a file without a GUID element.
                response.result = "ERROR";
                response.message = e.Message;
            }

            return response;
        }

    }
}

/*
 * Converts between XML text and the app's in-memory node structures: it writes a dashboard
 * template and outgoing TCP commands as XML, and parses TCP responses and UDP broadcasts back into
 * data. Every public method catches its own exceptions and reports through a response object whose
 * result is "OK", "ERROR" (or "NONE" for a missing configuration file) with the exception text in
 * message, so callers test result rather than catch. The parsers that carry node data write into
 * the shared nodesData list, reached through the static imports below, keyed by node GUID. Alarm
 * parsers hand each alarm to the alarm list helpers of cl_genFunctions. An ANNOUNCE broadcast also
 * starts a background configuration update through cl_settings_io.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Xml;
using System.Net.Sockets;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Webkit;
using Android.Views.InputMethods;
using Java.Util;
using Android.Provider;
using static ixraLix.cl_dataStructures;
using static Android.Telephony.PhoneStateListener;
using Android.Util;
using Android.Net;
using Android.Gms.Common;
using Firebase.Iid;
using Firebase.Messaging;
using static ixraLix.act_dashboard;

namespace ixraLix
{
   /// <summary>
   /// Holds no fields, so calls do not depend on each other's order; each method builds its own
   /// XmlDocument or XmlWriter and any helper instances it needs.
   /// </summary>
   public class cl_xmlFunctions
   {

      // --------------.
      // CONSTRUCTOR   |
      // --------------|
      public cl_xmlFunctions()
      {


      }

      // -----------------------------------
      // XML CONVERT DASHBOARD TEMPLATE
      // -----------------------------------
      public cl_dataStructures._returnResponseXml xml_convertDashboardTemplateToXML(List<cl_dataStructures._dashboardlayoutStructure> _dashboardTemplate, string _templateVersion)
      {
         // create return variable
         cl_dataStructures._returnResponseXml _returnVal = new cl_dataStructures._returnResponseXml();

         // Writes the template into a memory stream and returns it as text. The root
         // SABRE_DASHBOARD_TEMPLATE holds TEMPLATE_VERSION first, then one TEMPLATE_ITEM per list
         // entry in list order. A null list or null item throws inside the try, giving result
         // ERROR with empty xml.
         try
         {

            // Constuct Memory Stream
            MemoryStream _tm = new MemoryStream();

            // Create XML from Memory Stream
            using (XmlWriter writer = XmlWriter.Create(_tm))
            {

               // Write XML doc
               writer.WriteStartDocument(true);
               // The declaration written just above is marked standalone="yes". This root stays
               // open until the WriteEndElement after the item loop, so every TEMPLATE_ITEM nests
               // inside it.
               writer.WriteStartElement("SABRE_DASHBOARD_TEMPLATE");

               // TEMPLATE HEADER
               writer.WriteElementString("TEMPLATE_VERSION", _templateVersion);

               // TEMPLATE DATA
               foreach (cl_dataStructures._dashboardlayoutStructure item in _dashboardTemplate)
                  {
                  // Every item gets the same seven children in a fixed order. A null string field
                  // still writes an empty element rather than dropping it, so readers can rely on
                  // each child being present.
                  writer.WriteStartElement("TEMPLATE_ITEM");
                  writer.WriteElementString("DASHBOARD_POSITION", item.dashboardPosition);
                  writer.WriteElementString("NODE_GUID", item.node_guid);
                  writer.WriteElementString("NODE_NAME", item.node_name);
                  writer.WriteElementString("ITEM_TYPE", item.item_type);
                  writer.WriteElementString("ITEM_CHANNEL", item.item_channel);
                  writer.WriteElementString("ITEM_TITLE", item.item_title);
                  writer.WriteElementString("ITEM_FOOTER", item.item_footer);
                  writer.WriteEndElement();
               }

               // Closes the root element. WriteEndDocument then closes anything still open and
               // ends the document.
               writer.WriteEndElement();
               writer.WriteEndDocument();

               // Pushes any buffered output into the memory stream. Without the flush, the text
               // read back below could stop short of the closing tags.
               writer.Flush();

               // The reader pulls no bytes until ReadToEnd, so rewinding after creating it still
               // takes effect. Writing leaves the stream at its end; without the Seek to zero the
               // read would return an empty string.
               var _sr = new StreamReader(_tm);
               _tm.Seek(0, SeekOrigin.Begin);

               // Return updated XML string
               _returnVal.xml = _sr.ReadToEnd();
            }

            // Send response back
            _returnVal.result = "OK";
            // On success message is set to empty text, so callers can tell outcomes apart from
            // result alone.
            _returnVal.message = "";


         }
         catch (Exception e)
         {
            // The exception text becomes the message, and xml is cleared so a caller never gets
            // half-written output alongside ERROR.
            _returnVal.result = "ERROR";
            _returnVal.message = e.Message;
            _returnVal.xml = "";

         }

         // Always returns a filled response. No exception leaves this method.
         return _returnVal;
      }

      // -----------------------------
      // XML GET CONFIG LAST UPDATED
      // -----------------------------
      public cl_dataStructures._returnResponseXml xml_getLastUpdated(string _nodeGuid)
      {
         // create return variable
         cl_dataStructures._returnResponseXml _returnVal = new cl_dataStructures._returnResponseXml();

         // Builds the node's stored configuration path from the GUID with the "CONF" kind, then
         // reads SABRE_RESPONSE/HEADER/DATETIME from that file. There are three outcomes: OK with
         // the timestamp in xml, NONE when no file exists, and ERROR when loading fails or the
         // element is absent.
         try
         {

            // Build file path
            cl_genFunctions _genFunctions = new cl_genFunctions();
            // The path comes from conf_buildNodeFilename, so the existence check and the load
            // below use exactly the file that helper names for this GUID.
            string _confFilePath = _genFunctions.conf_buildNodeFilename(_nodeGuid, "CONF");

            // Check if file exists
            if (File.Exists(_confFilePath))
            {

               // Lade XML from file
               XmlDocument doc = new XmlDocument();
               // Load parses the whole file. Malformed XML or a read failure throws here and ends
               // in ERROR, not NONE.
               doc.Load(_confFilePath);

               // Parse content   
               XmlNode _nodeData = doc.SelectSingleNode("SABRE_RESPONSE/HEADER/DATETIME");
               // SelectSingleNode returns null for a missing path, so a file without
               // HEADER/DATETIME throws on InnerXml and reports ERROR. InnerXml returns markup, so
               // an escaped character such as &amp; comes back still escaped.
               string _lastUpdated = _nodeData.InnerXml;

               // Send response back
               _returnVal.result = "OK";
               _returnVal.message = "";
               // The timestamp travels in the xml field even though it is plain text.
               _returnVal.xml = _lastUpdated;

            }
            else
            {

               // NONE separates "no saved configuration for this node" from a failure to read one.
               // Callers can treat it as a first-time case.
               _returnVal.result = "NONE";
               _returnVal.message = "";
               _returnVal.xml = "";

            }

         }
         catch (Exception e)
         {
            _returnVal.result = "ERROR";
            _returnVal.message = e.Message;
            _returnVal.xml = "";

         }

         // Returns exactly one of the three outcomes set above.
         return _returnVal;
      }

      // -----------------------
      // PARSE TCP RESPONSE
      // GET ALARM LOG
      // -----------------------
      public cl_dataStructures._returnResponse xml_parse_TCP_response_GET_ALARM_LOG(string _xmlStream, string _node_guid)
      {

         // create return variable
         cl_dataStructures._returnResponse _returnVal = new cl_dataStructures._returnResponse();

         // Parses a GET_ALARM_LOG reply. Each ALARM_LOG entry is passed to alarmLogList_searchAdd,
         // tagged with the node GUID supplied by the caller. HEADER and RESPONSE elements must all
         // be present. A remote RESULT of ERROR makes this method fail with the remote MESSAGE.
         try
         {

            // establish library
            cl_genFunctions _libraryGeneral = new cl_genFunctions();

            // parse xml
            XmlDocument _xmlDocument = new XmlDocument();
            // Malformed XML throws here and is reported as ERROR with the parser's message.
            _xmlDocument.LoadXml(_xmlStream);

            // Get dataframe header variables
            XmlNode _nodeDataDateTime = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/HEADER/DATETIME");
            // The header values are read only to require their presence: a missing DATETIME or TTL
            // gives null, InnerXml throws, and the reply is rejected as ERROR.
            string _dataDateTime = _nodeDataDateTime.InnerXml;

            XmlNode _nodeDataTTL = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/HEADER/TTL");
            string _dataTTL = _nodeDataTTL.InnerXml;

            // Preapre message structure
            XmlNode _nodeDataResult = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/RESPONSE/RESULT");
            // RESULT and MESSAGE are likewise mandatory. Without either, the reply fails before
            // any alarm is stored.
            string _dataResult = _nodeDataResult.InnerXml;

            XmlNode _nodeDataMessage = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/RESPONSE/MESSAGE");
            string _dataMessage = _nodeDataMessage.InnerXml;

            // The match is exact and case-sensitive, so a RESULT of "error" does not stop
            // processing.
            if (_dataResult == "ERROR")
            {

               // Throwing routes the remote MESSAGE through the common catch, so the caller sees
               // the remote text as this method's message.
               throw new Exception(_dataMessage);

            }

            // SABRE_ALARM_LOG_DATA
            XmlNodeList nodeDataList = _xmlDocument.SelectNodes("SABRE_RESPONSE/SABRE_ALARM_LOG_DATA/ALARM_LOG");

            // Entries are handled in document order. A reply with no ALARM_LOG elements passes
            // through the loop untouched and returns OK.
            foreach (XmlNode node in nodeDataList)
            {

               // ALARM DATA DEFAULTS
               cl_dataStructures._nodeAlarmsClass _alarmData = new cl_dataStructures._nodeAlarmsClass();


               // ALARM DATA
               foreach (XmlElement element in node)
               {

                  // ALARM_GUID
                  if (element.Name == "ALARM_GUID")
                     _alarmData.alarm_guid = element.InnerXml;

                  // ALARM_NAME
                  if (element.Name == "ALARM_NAME")
                     _alarmData.alarm_name = element.InnerXml;

                  // ALARM_STATUS
                  if (element.Name == "ALARM_STATUS")
                     _alarmData.alarm_status = element.InnerXml;

                  // ALARM_INTERFACE
                  if (element.Name == "ALARM_INTERFACE")
                     _alarmData.alarm_interface = element.InnerXml;

                  // ALARM_TYPE
                  if (element.Name == "ALARM_TYPE")
                     _alarmData.alarm_type = element.InnerXml;

                  // ALARM_DATETIME
                  if (element.Name == "ALARM_DATETIME")
                     _alarmData.alarm_datetime = element.InnerXml;

               }
               // Children are matched by exact element name. Unknown names are ignored, a repeated
               // name keeps its last value, and an absent name leaves the field at its default.
               // The node GUID comes from the parameter, not the XML, so entries are attributed to
               // the node that was queried.
               _alarmData.alarm_nodeGuid = _node_guid;

               // Each entry is handed over separately; whether it is added or matched to an
               // existing one is decided inside alarmLogList_searchAdd.
               cl_dataStructures._returnResponse _alarmLogResponse = _libraryGeneral.alarmLogList_searchAdd(_alarmData);

               // Only the literal "ERROR" result stops the loop; any other result counts as
               // success.
               if (_alarmLogResponse.result == "ERROR")
               {

                  // Processing stops at the first failed entry. Entries stored before it remain in
                  // the list, and later ones are never handled.
                  throw new Exception(_alarmLogResponse.message);

               }


            }

            // Send response back
            _returnVal.result = "OK";
            // OK is reached only after every entry was handed over without an ERROR.
            _returnVal.message = string.Empty;

         }
         catch (Exception e)
         {

            // Any failure above, remote or local, ends here with its message.
            _returnVal.result = "ERROR";
            _returnVal.message = e.Message;

         }

         return _returnVal;
      }

      // -----------------------
      // PARSE TCP RESPONSE
      // -----------------------
      public cl_dataStructures._returnResponse xml_parse_TCP_response_GET_ALARMS(string _xmlStream, string _node_guid)
      {

         // create return variable
         cl_dataStructures._returnResponse _returnVal = new cl_dataStructures._returnResponse();

         // Follows the same steps as the alarm log parser, but reads
         // SABRE_RESPONSE/SABRE_ALARM_DATA/ALARM and stores through alarmsList_searchAdd. The two
         // methods match field for field, so a change to one usually belongs in both.
         try
         {

            // establish library
            cl_genFunctions _libraryGeneral = new cl_genFunctions();

            // parse xml
            XmlDocument _xmlDocument = new XmlDocument();
            // Malformed XML throws and is reported as ERROR.
            _xmlDocument.LoadXml(_xmlStream);

            // Get dataframe header variables
            XmlNode _nodeDataDateTime = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/HEADER/DATETIME");
            // DATETIME and TTL are read only so that a reply missing either is rejected through
            // the null InnerXml access.
            string _dataDateTime = _nodeDataDateTime.InnerXml;

            XmlNode _nodeDataTTL = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/HEADER/TTL");
            string _dataTTL = _nodeDataTTL.InnerXml;

            // Preapre message structure
            XmlNode _nodeDataResult = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/RESPONSE/RESULT");
            // RESULT and MESSAGE must exist. A reply lacking them fails before any alarm is
            // handled.
            string _dataResult = _nodeDataResult.InnerXml;

            XmlNode _nodeDataMessage = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/RESPONSE/MESSAGE");
            string _dataMessage = _nodeDataMessage.InnerXml;

            // An exact, case-sensitive "ERROR" makes the remote MESSAGE this method's error text.
            if (_dataResult == "ERROR")
            {

               throw new Exception(_dataMessage);

            }

            // SABRE_ALARM_DATA
            XmlNodeList nodeDataList = _xmlDocument.SelectNodes("SABRE_RESPONSE/SABRE_ALARM_DATA/ALARM");

            // Each ALARM element becomes one new _nodeAlarmsClass. Zero elements still ends in OK.
            foreach (XmlNode node in nodeDataList)
            {

               // ALARM DATA DEFAULTS
               cl_dataStructures._nodeAlarmsClass _alarmData = new cl_dataStructures._nodeAlarmsClass();


               // ALARM DATA
               foreach (XmlElement element in node)
               {

                  // ALARM_GUID
                  if (element.Name == "ALARM_GUID")
                     _alarmData.alarm_guid = element.InnerXml;

                  // ALARM_NAME
                  if (element.Name == "ALARM_NAME")
                     _alarmData.alarm_name = element.InnerXml;

                  // ALARM_STATUS
                  if (element.Name == "ALARM_STATUS")
                     _alarmData.alarm_status = element.InnerXml;

                  // ALARM_INTERFACE
                  if (element.Name == "ALARM_INTERFACE")
                     _alarmData.alarm_interface = element.InnerXml;

                  // ALARM_TYPE
                  if (element.Name == "ALARM_TYPE")
                     _alarmData.alarm_type = element.InnerXml;

                  // ALARM_DATETIME
                  if (element.Name == "ALARM_DATETIME")
                     _alarmData.alarm_datetime = element.InnerXml;

               }
               // The alarm is tied to the queried node through the parameter, whatever the XML
               // carries.
               _alarmData.alarm_nodeGuid = _node_guid;

               // alarmsList_searchAdd decides whether this is a new alarm or an update to a known
               // one.
               cl_dataStructures._returnResponse _alarmResponse = _libraryGeneral.alarmsList_searchAdd(_alarmData);

               if (_alarmResponse.result == "ERROR")
               {

                  // The first failing alarm ends the loop. Alarms already stored stay in place.
                  throw new Exception(_alarmResponse.message);

               }


            }

            // Send response back
            _returnVal.result = "OK";
            // Success means every ALARM element was accepted by the list helper.
            _returnVal.message = string.Empty;

         }
         catch (Exception e)
         {

            // Remote and local failures both arrive here as ERROR with a message.
            _returnVal.result = "ERROR";
            _returnVal.message = e.Message;

         }

         return _returnVal;
      }

      // -----------------------
      // PARSE TCP RESPONSE
      // 4.1.REMOTE_REFRESH_DATA_ALL
      // -----------------------
      public cl_dataStructures._returnResponse xml_parse_TCP_response_REMOTE_REFRESH_DATA_ALL(string _xmlStream)
      {

         // create return variable
         cl_dataStructures._returnResponse _returnVal = new cl_dataStructures._returnResponse();

         // Builds one complete node snapshot from SABRE_NODE_DATA and stores it in nodesData,
         // replacing any entry with the same GUID. Unlike the alarm parsers, RESULT is not read
         // here. Every data element is optional: a missing string field becomes empty text and a
         // missing relay becomes false.
         try
         {

            // parse xml
            XmlDocument _xmlDocument = new XmlDocument();
            // Malformed XML throws and the snapshot is not stored.
            _xmlDocument.LoadXml(_xmlStream);

            // Get dataframe header variables
            XmlNode _nodeDataDateTime = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/HEADER/DATETIME");
            // Only the header is required; a reply without DATETIME or TTL throws on the null node
            // and nothing is stored.
            string _dataDateTime = _nodeDataDateTime.InnerXml;

            XmlNode _nodeDataTTL = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/HEADER/TTL");
            string _dataTTL = _nodeDataTTL.InnerXml;

            // SABRE_NODE_DATA
            cl_dataStructures._nodesDataClass _nodeData = new cl_dataStructures._nodesDataClass();
            // Each group is filled in its own object and attached to the node at the end, so a
            // failure partway through leaves nodesData unchanged.
            cl_dataStructures._nodeRelayStateClass _relayState = new cl_dataStructures._nodeRelayStateClass();
            cl_dataStructures._nodeADC_0Class _adc_0Data = new cl_dataStructures._nodeADC_0Class();
            cl_dataStructures._nodePowerDataClass _powerData = new cl_dataStructures._nodePowerDataClass();
            cl_dataStructures._nodeGPSClass _gpsData = new cl_dataStructures._nodeGPSClass();
            cl_dataStructures._nodeTemperatureClass _tempData = new cl_dataStructures._nodeTemperatureClass();

            // NODE_GUID
            XmlNode _nodeNGUID = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/NODE_DATA/GUID");
            // The GUID is the key for the list update below. If it is missing, it becomes empty
            // text and would match any other entry stored with an empty GUID.
            if (_nodeNGUID!=null)
            {
               // InnerXml keeps markup, so escaped characters remain escaped in the stored name
               // and values.
               _nodeData.node_guid = _nodeNGUID.InnerXml;
            }
            else
            {
               _nodeData.node_guid = string.Empty;
            }

            // NODE_NAME
            XmlNode _nodeNName = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/NODE_DATA/NAME");
            if (_nodeNName != null)
            {
               _nodeData.node_name = _nodeNName.InnerXml;
            }
            else
            {
               _nodeData.node_name = string.Empty;
            }

            // NODE_STATUS
            XmlNode _nodeNStatus = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/NODE_DATA/STATUS");
            if (_nodeNStatus != null)
            {
               _nodeData.node_status = _nodeNStatus.InnerXml;
            }
            else
            {
               _nodeData.node_status = string.Empty;
            }

            // NODE_LAST_UPDATED
            XmlNode _nodeNLastUpdated = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/NODE_DATA/LAST_UPDATED");
            if (_nodeNLastUpdated != null)
            {
               _nodeData.node_lastUpdated = _nodeNLastUpdated.InnerXml;
            }
            else
            {
               _nodeData.node_lastUpdated = string.Empty;
            }

            // NODE_DATETIME
            XmlNode _nodeNDateTime = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/NODE_DATA/DATE_TIME");
            if (_nodeNDateTime != null)
            {
               _nodeData.node_dateTime = _nodeNDateTime.InnerXml;
            }
            else
            {
               _nodeData.node_dateTime = string.Empty;
            }

            // NODE_HARDWARE_MODEL
            XmlNode _nodeNHWModel = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/NODE_DATA/HARDWARE_VERSION");
            if (_nodeNHWModel != null)
            {
               _nodeData.node_hardwareVersion = _nodeNHWModel.InnerXml;
            }
            else
            {
               _nodeData.node_hardwareVersion = string.Empty;
            }

            // NODE_SOFTWARE_VERSION
            XmlNode _nodeNSWModel = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/NODE_DATA/SOFTWARE_VERSION");
            if (_nodeNSWModel != null)
            {
               _nodeData.node_softwareVersion = _nodeNSWModel.InnerXml;
            }
            else
            {
               _nodeData.node_softwareVersion = string.Empty;
            }

            // NODE_OS_VERSION
            XmlNode _nodeNOSModel = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/NODE_DATA/OS_VERSION");
            if (_nodeNOSModel != null)
            {
               _nodeData.node_osVersion = _nodeNOSModel.InnerXml;
            }
            else
            {
               _nodeData.node_osVersion = string.Empty;
            }

            // NODE_NETWORK_ADDRESS
            XmlNode _nodeNADDR = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/NODE_DATA/NETWORK_ADDRESS");
            if (_nodeNADDR != null)
            {
               _nodeData.node_networkAddress = _nodeNADDR.InnerXml;
            }
            else
            {
               _nodeData.node_networkAddress = string.Empty;
            }

            // RELAY DATA
            XmlNode _nodeRelay0 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_0");
            if (_nodeRelay0 != null)
            {
               // The ToUpper comparison accepts "ON", "on" or "On" as true. Any other text, such
               // as "1", "TRUE", "OFF" or empty, gives false, and so does an absent element.
               if (_nodeRelay0.InnerXml.ToUpper() == "ON")
                  _relayState.relay0 = true;
               else
                  _relayState.relay0 = false;
            }
            else
            {
               _relayState.relay0 = false;
            }

            // The same on/off rule repeats for RELAY_1 through RELAY_15, sixteen relays in all,
            // each read from its own element under RELAY_DATA.
            XmlNode _nodeRelay1 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_1");
            if (_nodeRelay1 != null)
            {
               if (_nodeRelay1.InnerXml.ToUpper() == "ON")
                  _relayState.relay1 = true;
               else
                  _relayState.relay1 = false;
            }
            else
            {
               _relayState.relay1 = false;
            }

            XmlNode _nodeRelay2 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_2");
            if (_nodeRelay2 != null)
            {
               if (_nodeRelay2.InnerXml.ToUpper() == "ON")
                  _relayState.relay2 = true;
               else
                  _relayState.relay2 = false;
            }
            else
            {
               _relayState.relay2 = false;
            }

            XmlNode _nodeRelay3 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_3");
            if (_nodeRelay3 != null)
            {
               if (_nodeRelay3.InnerXml.ToUpper() == "ON")
                  _relayState.relay3 = true;
               else
                  _relayState.relay3 = false;
            }
            else
            {
               _relayState.relay3 = false;
            }

            XmlNode _nodeRelay4 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_4");
            if (_nodeRelay4 != null)
            {
               if (_nodeRelay4.InnerXml.ToUpper() == "ON")
                  _relayState.relay4 = true;
               else
                  _relayState.relay4 = false;
            }
            else
            {
               _relayState.relay4 = false;
            }

            XmlNode _nodeRelay5 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_5");
            if (_nodeRelay5 != null)
            {
               if (_nodeRelay5.InnerXml.ToUpper() == "ON")
                  _relayState.relay5 = true;
               else
                  _relayState.relay5 = false;
            }
            else
            {
               _relayState.relay5 = false;
            }

            XmlNode _nodeRelay6 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_6");
            if (_nodeRelay6 != null)
            {
               if (_nodeRelay6.InnerXml.ToUpper() == "ON")
                  _relayState.relay6 = true;
               else
                  _relayState.relay6 = false;
            }
            else
            {
               _relayState.relay6 = false;
            }

            XmlNode _nodeRelay7 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_7");
            if (_nodeRelay7 != null)
            {
               if (_nodeRelay7.InnerXml.ToUpper() == "ON")
                  _relayState.relay7 = true;
               else
                  _relayState.relay7 = false;
            }
            else
            {
               _relayState.relay7 = false;
            }

            XmlNode _nodeRelay8 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_8");
            if (_nodeRelay8 != null)
            {
               if (_nodeRelay8.InnerXml.ToUpper() == "ON")
                  _relayState.relay8 = true;
               else
                  _relayState.relay8 = false;
            }
            else
            {
               _relayState.relay8 = false;
            }

            XmlNode _nodeRelay9 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_9");
            if (_nodeRelay9 != null)
            {
               if (_nodeRelay9.InnerXml.ToUpper() == "ON")
                  _relayState.relay9 = true;
               else
                  _relayState.relay9 = false;
            }
            else
            {
               _relayState.relay9 = false;
            }

            XmlNode _nodeRelay10 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_10");
            if (_nodeRelay10 != null)
            {
               if (_nodeRelay10.InnerXml.ToUpper() == "ON")
                  _relayState.relay10 = true;
               else
                  _relayState.relay10 = false;
            }
            else
            {
               _relayState.relay10 = false;
            }

            XmlNode _nodeRelay11 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_11");
            if (_nodeRelay11 != null)
            {
               if (_nodeRelay11.InnerXml.ToUpper() == "ON")
                  _relayState.relay11 = true;
               else
                  _relayState.relay11 = false;
            }
            else
            {
               _relayState.relay11 = false;
            }

            XmlNode _nodeRelay12 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_12");
            if (_nodeRelay12 != null)
            {
               if (_nodeRelay12.InnerXml.ToUpper() == "ON")
                  _relayState.relay12 = true;
               else
                  _relayState.relay12 = false;
            }
            else
            {
               _relayState.relay12 = false;
            }

            XmlNode _nodeRelay13 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_13");
            if (_nodeRelay13 != null)
            {
               if (_nodeRelay13.InnerXml.ToUpper() == "ON")
                  _relayState.relay13 = true;
               else
                  _relayState.relay13 = false;
            }
            else
            {
               _relayState.relay13 = false;
            }

            XmlNode _nodeRelay14 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_14");
            if (_nodeRelay14 != null)
            {
               if (_nodeRelay14.InnerXml.ToUpper() == "ON")
                  _relayState.relay14 = true;
               else
                  _relayState.relay14 = false;
            }
            else
            {
               _relayState.relay14 = false;
            }

            XmlNode _nodeRelay15 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/RELAY_DATA/RELAY_15");
            if (_nodeRelay15 != null)
            {
               if (_nodeRelay15.InnerXml.ToUpper() == "ON")
                  _relayState.relay15 = true;
               else
                  _relayState.relay15 = false;
            }
            else
            {
               _relayState.relay15 = false;
            }

            // ADC0 DATA
            XmlNode _nodeADC0Ch0 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/ADC0_DATA/CHANNEL_0");
            // ADC readings are kept as the raw text sent, with no number parsing. A non-numeric
            // value is stored as is, and a missing channel becomes empty.
            if (_nodeADC0Ch0 != null)
            {
               _adc_0Data.channel0 = _nodeADC0Ch0.InnerXml;
            }
            else
            {
               _adc_0Data.channel0 = string.Empty;
            }

            // The same copy-or-empty pattern covers channels 1 to 3.
            XmlNode _nodeADC0Ch1 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/ADC0_DATA/CHANNEL_1");
            if (_nodeADC0Ch1 != null)
            {
               _adc_0Data.channel1 = _nodeADC0Ch1.InnerXml;
            }
            else
            {
               _adc_0Data.channel1 = string.Empty;
            }

            XmlNode _nodeADC0Ch2 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/ADC0_DATA/CHANNEL_2");
            if (_nodeADC0Ch2 != null)
            {
               _adc_0Data.channel2 = _nodeADC0Ch2.InnerXml;
            }
            else
            {
               _adc_0Data.channel2 = string.Empty;
            }

            XmlNode _nodeADC0Ch3 = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/ADC0_DATA/CHANNEL_3");
            if (_nodeADC0Ch3 != null)
            {
               _adc_0Data.channel3 = _nodeADC0Ch3.InnerXml;
            }
            else
            {
               _adc_0Data.channel3 = string.Empty;
            }

            // POWER DATA
            XmlNode _nodePwrBatCurrent = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/BAT_CURRENT");
            // Power values are stored as text exactly as received. Any unit or number formatting
            // is left to whoever displays them.
            if (_nodePwrBatCurrent != null)
            {
               _powerData.bat_current = _nodePwrBatCurrent.InnerXml;
            }
            else
            {
               _powerData.bat_current = string.Empty;
            }

            XmlNode _nodePwrBatVoltage = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/BAT_VOLTAGE");
            if (_nodePwrBatVoltage != null)
            {
               _powerData.bat_voltage = _nodePwrBatVoltage.InnerXml;
            }
            else
            {
               _powerData.bat_voltage = string.Empty;
            }

            XmlNode _nodePwrBatPower = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/BAT_POWER");
            if (_nodePwrBatPower != null)
            {
               _powerData.bat_power = _nodePwrBatPower.InnerXml;
            }
            else
            {
               _powerData.bat_power = string.Empty;
            }

            XmlNode _nodePwrAuxCurrent = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/AUX_CURRENT");
            if (_nodePwrAuxCurrent != null)
            {
               _powerData.aux_current = _nodePwrAuxCurrent.InnerXml;
            }
            else
            {
               _powerData.aux_current = string.Empty;
            }

            XmlNode _nodePwrSolCurrent = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/SOL_CURRENT");
            if (_nodePwrSolCurrent != null)
            {
               _powerData.sol_current = _nodePwrSolCurrent.InnerXml;
            }
            else
            {
               _powerData.sol_current = string.Empty;
            }

            XmlNode _nodePwrSolVoltage = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/SOL_VOLTAGE");
            if (_nodePwrSolVoltage != null)
            {
               _powerData.sol_voltage = _nodePwrSolVoltage.InnerXml;
            }
            else
            {
               _powerData.sol_voltage = string.Empty;
            }

            XmlNode _nodePwrSolPower = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/SOL_POWER");
            if (_nodePwrSolPower != null)
            {
               _powerData.sol_power = _nodePwrSolPower.InnerXml;
            }
            else
            {
               _powerData.sol_power = string.Empty;
            }

            XmlNode _nodePwrBatSOC = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/BAT_SOC");
            if (_nodePwrBatSOC != null)
            {
               _powerData.bat_soc = _nodePwrBatSOC.InnerXml;
            }
            else
            {
               _powerData.bat_soc = string.Empty;
            }

            // The power elements follow the full names used in TCP replies, such as BAT_DISCHARGE.
            // The UDP parser uses the same names for its power fields.
            XmlNode _nodePwrBatDL = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/BAT_DISCHARGE");
            if (_nodePwrBatDL != null)
            {
               _powerData.bat_discharge = _nodePwrBatDL.InnerXml;
            }
            else
            {
               _powerData.bat_discharge = string.Empty;
            }

            XmlNode _nodePwrBatC = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/BAT_CHARGE");
            if (_nodePwrBatC != null)
            {
               _powerData.bat_charge = _nodePwrBatC.InnerXml;
            }
            else
            {
               _powerData.bat_charge = string.Empty;
            }

            XmlNode _nodePwrBatCap = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/BAT_CAPACITY");
            if (_nodePwrBatCap != null)
            {
               _powerData.bat_capacity = _nodePwrBatCap.InnerXml;
            }
            else
            {
               _powerData.bat_capacity = string.Empty;
            }

            XmlNode _nodePwrAcC = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/AC_CURRENT");
            if (_nodePwrAcC != null)
            {
               _powerData.ac_current = _nodePwrAcC.InnerXml;
            }
            else
            {
               _powerData.ac_current = string.Empty;
            }

            // Battery type is text like the rest; it is not checked against any list of values.
            XmlNode _nodeBatT = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/POWER_DATA/BAT_TYPE");
            if (_nodeBatT != null)
            {
               _powerData.bat_type = _nodeBatT.InnerXml;
            }
            else
            {
               _powerData.bat_type = string.Empty;
            }

            // GPS DATA
            XmlNode _nodeGPSLat = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/GPS_DATA/GPS_LAT");
            // GPS values are copied verbatim. Hemisphere letters come in the separate _NS and _EW
            // elements, so latitude and longitude text carry no sign of their own.
            if (_nodeGPSLat != null)
            {
               _gpsData.g_LAT = _nodeGPSLat.InnerXml;
            }
            else
            {
               _gpsData.g_LAT = string.Empty;
            }

            XmlNode _nodeGPSLatNS = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/GPS_DATA/GPS_LAT_NS");
            if (_nodeGPSLatNS != null)
            {
               _gpsData.g_LAT_NS = _nodeGPSLatNS.InnerXml;
            }
            else
            {
               _gpsData.g_LAT_NS = string.Empty;
            }

            XmlNode _nodeGPSLon = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/GPS_DATA/GPS_LON");
            if (_nodeGPSLon != null)
            {
               _gpsData.g_LON = _nodeGPSLon.InnerXml;
            }
            else
            {
               _gpsData.g_LON = string.Empty;
            }

            XmlNode _nodeGPSLonEW = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/GPS_DATA/GPS_LON_EW");
            if (_nodeGPSLonEW != null)
            {
               _gpsData.g_LON_EW = _nodeGPSLonEW.InnerXml;
            }
            else
            {
               _gpsData.g_LON_EW = string.Empty;
            }

            // TCP replies use GPS_-prefixed names here, while UDP broadcasts send the same data as
            // UTC, LAT, LON and so on. Renaming one side does not affect the other.
            XmlNode _nodeGPSUTC = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/GPS_DATA/GPS_UTC");
            if (_nodeGPSUTC != null)
            {
               _gpsData.g_utc = _nodeGPSUTC.InnerXml;
            }
            else
            {
               _gpsData.g_utc = string.Empty;
            }

            XmlNode _nodeGPSSats = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/GPS_DATA/GPS_SATS");
            if (_nodeGPSSats != null)
            {
               _gpsData.g_SATS = _nodeGPSSats.InnerXml;
            }
            else
            {
               _gpsData.g_SATS = string.Empty;
            }

            XmlNode _nodeGPSDOP = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/GPS_DATA/GPS_DOP");
            if (_nodeGPSDOP != null)
            {
               _gpsData.g_DOP = _nodeGPSDOP.InnerXml;
            }
            else
            {
               _gpsData.g_DOP = string.Empty;
            }

            XmlNode _nodeGPSAlt = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/GPS_DATA/GPS_ALT");
            if (_nodeGPSAlt != null)
            {
               _gpsData.g_ALT = _nodeGPSAlt.InnerXml;
            }
            else
            {
               _gpsData.g_ALT = string.Empty;
            }

            XmlNode _nodeGPSAltUnit = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/GPS_DATA/GPS_ALT_UNIT");
            if (_nodeGPSAltUnit != null)
            {
               _gpsData.g_ALT_unit = _nodeGPSAltUnit.InnerXml;
            }
            else
            {
               _gpsData.g_ALT_unit = string.Empty;
            }

            XmlNode _nodeGPSSpd = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/GPS_DATA/GPS_SPEED");
            if (_nodeGPSSpd != null)
            {
               _gpsData.g_speed = _nodeGPSSpd.InnerXml;
            }
            else
            {
               _gpsData.g_speed = string.Empty;
            }

            // TEMP DATA
            XmlNode _nodeTempC = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/TEMP_DATA/TEMP_C");
            // Both temperature scales are stored as sent. No conversion fills one from the other,
            // so a reply with only TEMP_C leaves temp_f empty.
            if (_nodeTempC != null)
            {
               _tempData.temp_c = _nodeTempC.InnerXml;
            }
            else
            {
               _tempData.temp_c = string.Empty;
            }

            XmlNode _nodeTempF = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/SABRE_NODE_DATA/TEMP_DATA/TEMP_F");
            if (_nodeTempF != null)
            {
               _tempData.temp_f = _nodeTempF.InnerXml;
            }
            else
            {
               _tempData.temp_f = string.Empty;
            }

            // Load Object
            _nodeData.node_relaysState = _relayState;
            // The groups are attached before the list update so the stored entry is complete in
            // one step.
            _nodeData.node_adc0Data = _adc_0Data;
            _nodeData.node_powerData = _powerData;
            _nodeData.node_gpsdata = _gpsData;
            _nodeData.node_temperatureData = _tempData;

            // Update or load node data
            cl_dataStructures._nodesDataClass _existingNodeData = nodesData.Find(delegate (cl_dataStructures._nodesDataClass e)
            {
               // GUIDs are compared as exact, case-sensitive strings, so "ABC" and "abc" count as
               // different nodes.
               return e.node_guid == _nodeData.node_guid;
            });

            // A GUID not yet known is appended as a new entry.
            if (_existingNodeData == null)
            {
               // No prior instance of node, so add
               nodesData.Add(_nodeData);
            }
            else
            {
               // Find has already shown the entry exists; FindIndex scans again to get its
               // position for replacement.
               int _listIndex = nodesData.FindIndex(a => a.node_guid == _nodeData.node_guid);

               // The whole object is replaced, not merged: a relay that was true but is absent
               // from this reply becomes false. That differs from UDP broadcasts, which update
               // only the section named by their type.
               if (_listIndex >= 0)
               {
                  // Prior instance of node so update
                  nodesData[_listIndex] = _nodeData;
               }

            }

            // OK means the snapshot was stored or replaced.
            _returnVal.result = "OK";
            _returnVal.message = string.Empty;

         }
         catch (Exception e)
         {

            // On any failure nodesData is left as it was, because the list is changed only as the
            // last step.
            _returnVal.result = "ERROR";
            _returnVal.message = e.Message;

         }

         return _returnVal;
      }

      // -------------------------------
      // PARSE TCP RESPONSE CONFIG DATA
      // -------------------------------
      public cl_dataStructures._returnResponseXml xml_parse_TCP_response_GET_CONFIG(string _xmlStream)
      {

         // create return variable
         cl_dataStructures._returnResponseXml _returnVal = new cl_dataStructures._returnResponseXml();

         // Checks that the reply parses and carries HEADER/DATETIME and TTL, then returns the
         // original text unchanged in xml. Neither the configuration body nor RESULT is inspected
         // here.
         try
         {



            // parse xml
            XmlDocument _xmlDocument = new XmlDocument();
            // A reply that is not well-formed XML ends in ERROR with empty xml.
            _xmlDocument.LoadXml(_xmlStream);

            // Get dataframe header variables
            XmlNode _nodeDataDateTime = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/HEADER/DATETIME");
            // Missing header elements throw on the null node and reject the reply.
            string _dataDateTime = _nodeDataDateTime.InnerXml;

            XmlNode _nodeDataTTL = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/HEADER/TTL");
            string _dataTTL = _nodeDataTTL.InnerXml;

            // Send response back
            _returnVal.result = "OK";
            _returnVal.message = "";
            // The caller receives exactly the string it passed in, so any saving or further
            // parsing happens on that same text.
            _returnVal.xml = _xmlStream;

         }
         catch (Exception e)
         {

            _returnVal.result = "ERROR";
            _returnVal.message = e.Message;
            // xml is cleared so the caller never uses text that failed the checks.
            _returnVal.xml = "";

         }

         return _returnVal;
      }

      // ----------------------------------
      // PARSE TCP RESPONSE - NODE REGISTER
      // ----------------------------------
      public cl_dataStructures._returnResponseXml xml_parse_TCP_response_REGISTER_REMOTE_ACCESS(string _xmlStream)
      {

         // create return variable
         cl_dataStructures._returnResponseXml _returnVal = new cl_dataStructures._returnResponseXml();

         // Applies the same checks as the configuration parser: the text must parse and have
         // HEADER/DATETIME and TTL. Only then is it returned unchanged in xml. The registration
         // content itself is not read here.
         try
         {



            // parse xml
            XmlDocument _xmlDocument = new XmlDocument();
            _xmlDocument.LoadXml(_xmlStream);

            // Get dataframe header variables
            XmlNode _nodeDataDateTime = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/HEADER/DATETIME");
            // A missing DATETIME or TTL throws and the registration reply is rejected.
            string _dataDateTime = _nodeDataDateTime.InnerXml;

            XmlNode _nodeDataTTL = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/HEADER/TTL");
            string _dataTTL = _nodeDataTTL.InnerXml;

            // Send response back
            _returnVal.result = "OK";
            _returnVal.message = "";
            // The original reply text is passed back for the caller to interpret.
            _returnVal.xml = _xmlStream;

         }
         catch (Exception e)
         {

            _returnVal.result = "ERROR";
            _returnVal.message = e.Message;
            // On failure xml is cleared, so non-empty xml always means the checks passed.
            _returnVal.xml = "";

         }

         return _returnVal;
      }

      // -----------------------
      // PARSE TCP RESPONSE
      // -----------------------
      public cl_dataStructures._returnResponse xml_parse_TCP_response(string _xmlStream)
      {

         // create return variable
         cl_dataStructures._returnResponse _returnVal = new cl_dataStructures._returnResponse();

         // Parses a generic reply and passes its RESULT and MESSAGE straight through as this
         // method's result and message. A missing header or response element gives a local ERROR
         // with the exception text instead.
         try
         {

            // parse xml
            XmlDocument _xmlDocument = new XmlDocument();
            _xmlDocument.LoadXml(_xmlStream);

            // Get dataframe header variables
            XmlNode _nodeDataDateTime = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/HEADER/DATETIME");
            // DATETIME and TTL must be present; their values are otherwise unused here.
            string _dataDateTime = _nodeDataDateTime.InnerXml;

            XmlNode _nodeDataTTL = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/HEADER/TTL");
            string _dataTTL = _nodeDataTTL.InnerXml;

            // Preapre message structure
            XmlNode _nodeDataResult = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/RESPONSE/RESULT");
            string _dataResult = _nodeDataResult.InnerXml;

            XmlNode _nodeDataMessage = _xmlDocument.SelectSingleNode("SABRE_RESPONSE/RESPONSE/MESSAGE");
            string _dataMessage = _nodeDataMessage.InnerXml;

            // The remote values are copied as they stand. For example, RESULT "OK" with an empty
            // MESSAGE yields result "OK", and RESULT "ERROR" with "busy" yields result "ERROR"
            // with message "busy". Any other RESULT text is returned unchanged, so callers should
            // not assume only OK or ERROR.
            _returnVal.message = _dataMessage;
            _returnVal.result = _dataResult;


         }
         catch (Exception e)
         {

            // Only local failures reach here: bad XML or a missing element.
            _returnVal.result = "ERROR";
            _returnVal.message = e.Message;

         }

         return _returnVal;
      }

      // -------------------
      // XML BUILD COMMAND
      // -------------------
      public cl_dataStructures._returnResponseXml xml_build_TCP_command(cl_dataStructures._tcpCommandStructure _tcpCommand)
      {

         // create return variable
         cl_dataStructures._returnResponseXml _returnVal = new cl_dataStructures._returnResponseXml();
         
         // Writes a SABRE_COMMAND document: HEADER, SENDER and COMMAND always, then PARAMETERS and
         // SABRE_NODE only when their key fields are filled. The header, sender, parameters and
         // node_data objects are read without null checks, so a null one throws and the command is
         // reported as ERROR.
         try
         {

            // Constuct Memory Stream
            MemoryStream _tm = new MemoryStream();
            
            // Create XML from Memory Stream
            using (XmlWriter writer = XmlWriter.Create(_tm))
            {

               // Write XML doc
               writer.WriteStartDocument(true);
               // The root stays open until after the optional blocks, so they nest inside it.
               writer.WriteStartElement("SABRE_COMMAND");

               // COMMAND HEADER
               writer.WriteStartElement("HEADER");
               // Header values are written as given. The timestamp format is whatever the caller
               // supplies.
               writer.WriteElementString("DATETIME", _tcpCommand.header.datetime);
               writer.WriteElementString("TTL", _tcpCommand.header.ttl);
               writer.WriteEndElement();

               // SENDER HEADER
               writer.WriteStartElement("SENDER");
               // The sender block identifies the origin by type, GUID and network address, written
               // in that fixed order.
               writer.WriteElementString("SENDER_TYPE", _tcpCommand.sender.type);
               writer.WriteElementString("SENDER_GUID", _tcpCommand.sender.guid);
               writer.WriteElementString("SENDER_NETWORK_ADDRESS", _tcpCommand.sender.network_address);
               writer.WriteEndElement();

               // COMMAND
               writer.WriteElementString("COMMAND", _tcpCommand.command);

               // PARAMETERS is written only when component_interface is non-empty; the other
               // component fields do not decide it. For example, a set component_guid with an
               // empty interface writes no PARAMETERS block. Once included, a null field still
               // writes an empty element.
               if (_tcpCommand.parameters.component_interface != null && _tcpCommand.parameters.component_interface.Length > 0)
               {

                  // COMPONENT PARAMETERS
                  writer.WriteStartElement("PARAMETERS");
                  writer.WriteElementString("COMPONENT_GUID", _tcpCommand.parameters.component_guid);
                  writer.WriteElementString("COMPONENT_NAME", _tcpCommand.parameters.component_name);
                  writer.WriteElementString("COMPONENT_TYPE", _tcpCommand.parameters.component_type);
                  writer.WriteElementString("COMPONENT_INTERFACE", _tcpCommand.parameters.component_interface);
                  writer.WriteElementString("COMPONENT_CHANNEL", _tcpCommand.parameters.component_channel);
                  writer.WriteEndElement();
               }

               // SABRE_NODE is added only for a non-empty node GUID, so commands not aimed at a
               // particular node omit it entirely.
               if (_tcpCommand.node_data.node_guid != null && _tcpCommand.node_data.node_guid.Length > 0)
               {

                  //NODE DATA
                  writer.WriteStartElement("SABRE_NODE");
                  writer.WriteElementString("NODE_GUID", _tcpCommand.node_data.node_guid);
                  writer.WriteEndElement();

               }

               // Closes the root; WriteEndDocument then ends the document.
               writer.WriteEndElement();
               writer.WriteEndDocument();

               // Flushes so the memory stream holds the full document before it is read back.
               writer.Flush();

               var _sr = new StreamReader(_tm);
               // Rewinds before reading, because writing left the position at the end. The text
               // read back then has the literal <EOF> marker appended after the closing root tag.
               // A reader of this string must therefore remove the marker before parsing it as
               // XML.
               _tm.Seek(0, SeekOrigin.Begin);

               // Return updated XML string
               _returnVal.xml = _sr.ReadToEnd() + "<EOF>";
            }

            // Send response back
            _returnVal.result = "OK";

            // The success path returns from inside the try with result OK and the framed XML.
            return _returnVal;

         }
         catch (Exception e)
         {

            _returnVal.result = "ERROR";
            // The exception text is reported. result ERROR is the signal that no usable command
            // text was built.
            _returnVal.message = e.Message;

            return _returnVal;

         }

         
      }

      // -----------------------
      // PARSE UDP BROADCAST
      // -----------------------
      public cl_dataStructures._returnResponse xml_parse_UDPdata(string _udpMessage)
      {

         // The helper instance is needed only to hand a broadcast alarm to alarmsList_searchAdd.
         cl_genFunctions _functionLib = new cl_genFunctions();

         cl_dataStructures._returnResponse _returnValue = new cl_dataStructures._returnResponse();

         // Parses one UDP broadcast: checks its TYPE, collects node, sensor and alarm values, then
         // merges them into nodesData. Null input and empty input are rejected with their own
         // messages before any parsing, both ending as ERROR.
         try
         {

            // Null and empty text get distinct messages, so a log can tell a missing packet from
            // an empty one.
            if (_udpMessage == null)
            {
               throw new Exception("Null Data");
            }
            else if (_udpMessage.Length == 0)
            {
               throw new Exception("Invalid Data");
            }
            else
            {

               // setup node data defaults
               XmlDocument _xmlDocument = new XmlDocument();
               // Text that is not well-formed XML throws here and the broadcast is dropped as
               // ERROR.
               _xmlDocument.LoadXml(_udpMessage);

               // SABRE_NODE_DATA
               cl_dataStructures._nodesDataClass _nodeData = new cl_dataStructures._nodesDataClass();
               cl_dataStructures._nodeTemperatureClass _temperatureData = new cl_dataStructures._nodeTemperatureClass();
               cl_dataStructures._nodeGPSClass _gpsData = new cl_dataStructures._nodeGPSClass();
               cl_dataStructures._nodePowerDataClass _powerData = new cl_dataStructures._nodePowerDataClass();
               cl_dataStructures._nodeADC_0Class _adc0Data = new cl_dataStructures._nodeADC_0Class();
               // One alarm object per broadcast, so a broadcast carries at most one alarm.
               cl_dataStructures._nodeAlarmsClass _alarmData = new cl_dataStructures._nodeAlarmsClass();

               // BROADCAST_DATA
               XmlNode _nodeMessageType = _xmlDocument.SelectSingleNode("SABRE_BROADCAST/BROADCAST/TYPE");
               // SABRE_BROADCAST/BROADCAST/TYPE is required and matched case-sensitively, unlike
               // the field names read later. A root with another name also fails here, because the
               // path does not match.
               string _messageType = _nodeMessageType.InnerXml;

               XmlNode _nodeTTL = _xmlDocument.SelectSingleNode("SABRE_BROADCAST/BROADCAST/TTL");
               // TTL is required too; a broadcast without it throws on the null node.
               string _messageTTL = _nodeTTL.InnerXml;

               // All eight accepted types share one parsing path; the type matters only later,
               // when deciding what to update. Any other value, including "announce" in lower
               // case, reaches the default case and fails.
               switch (_messageType)
               {
                  case "ANNOUNCE":
                  case "TEMPERATURE":
                  case "GPS_DATA":
                  case "POWER_DATA":
                  case "ADC_DATA":
                  case "ALERT":
                  case "NOTIFICATION":
                  case "ALARM":

                     // Walks the root's section elements and then each section's children. Node,
                     // temperature, GPS and power fields are found by name at that second level in
                     // any section, so their grouping does not matter. The loop variable casts
                     // each child to XmlElement, so a comment directly under the root would throw.
                     foreach (XmlElement element in _xmlDocument.DocumentElement)
                     {
                        // Here element is the section and node is one of its children; the three
                        // checks below all look at this same pair.
                        foreach (XmlNode node in element)
                        {

                           // ALARM_HEADER
                           if (node.LocalName.ToUpper() == "ALARM_HEADER")
                           {

                              // Alarm fields sit one level deeper, under an ALARM_HEADER section
                              // child. ALARM_DATETIME is not among the names matched, so
                              // alarm_datetime keeps its default for broadcast alarms.
                              foreach (XmlNode node0 in node)
                              {

                                 // ALARM_GUID
                                 if (node0.LocalName.ToUpper() == "ALARM_GUID")
                                    _alarmData.alarm_guid = node0.InnerXml;

                                 // ALARM_NAME
                                 if (node0.LocalName.ToUpper() == "ALARM_NAME")
                                    _alarmData.alarm_name = node0.InnerXml;

                                 // ALARM_STATUS
                                 if (node0.LocalName.ToUpper() == "ALARM_STATUS")
                                    _alarmData.alarm_status = node0.InnerXml;

                                 // ALARM_INTERFACE
                                 if (node0.LocalName.ToUpper() == "ALARM_INTERFACE")
                                    _alarmData.alarm_interface = node0.InnerXml;

                                 // ALARM_TYPE
                                 if (node0.LocalName.ToUpper() == "ALARM_TYPE")
                                    _alarmData.alarm_type = node0.InnerXml;

                              }

                           }

                           // ADC channels are taken only when their parent section is ADC_0_DATA.
                           // A CHANNEL_0 element in any other section is ignored.
                           if (element.LocalName.ToUpper() == "ADC_0_DATA")
                           {

                              // CHANNEL_0
                              if (node.LocalName.ToUpper() == "CHANNEL_0")
                                 _adc0Data.channel0 = node.InnerXml;

                              // CHANNEL_1
                              if (node.LocalName.ToUpper() == "CHANNEL_1")
                                 _adc0Data.channel1 = node.InnerXml;

                              // CHANNEL_2
                              if (node.LocalName.ToUpper() == "CHANNEL_2")
                                 _adc0Data.channel2 = node.InnerXml;

                              // CHANNEL_3
                              if (node.LocalName.ToUpper() == "CHANNEL_3")
                                 _adc0Data.channel3 = node.InnerXml;

                           }

                           // Upper-casing the local name makes matching case-insensitive and
                           // ignores any namespace prefix, so "lat" and "LAT" both set the
                           // latitude. When a name repeats, the last one in document order wins.
                           switch (node.LocalName.ToUpper())
                           {

                              // NODE_GUID
                              case "NODE_GUID":
                                 // A broadcast without NODE_GUID leaves node_guid unset, and the
                                 // list lookup below then compares against that value.
                                 _nodeData.node_guid = node.InnerXml;
                                 break;

                              // NODE_NAME
                              case "NODE_NAME":
                                 _nodeData.node_name = node.InnerXml;
                                 break;
                              // NODE_DATETIME
                              case "DATETIME":
                                 // The section is not checked, so a DATETIME element anywhere at
                                 // this level, even in the BROADCAST section, sets node_dateTime.
                                 _nodeData.node_dateTime = node.InnerXml;
                                 break;

                              // NODE_HARDWARE_MODEL
                              case "NODE_HARDWARE_VERSION":
                                 _nodeData.node_hardwareVersion = node.InnerXml;
                                 break;

                              // NODE_SOFTWARE_VERSION
                              case "NODE_SOFTWARE_VERSION":
                                 _nodeData.node_softwareVersion = node.InnerXml;
                                 break;

                              // NODE_OS_VERSION
                              case "NODE_OS_VERSION":
                                 _nodeData.node_osVersion = node.InnerXml;
                                 break;

                              // NODE_STATUS
                              case "STATUS":
                                 // STATUS maps to node_status; the TCP path reads the same value
                                 // from NODE_DATA/STATUS.
                                 _nodeData.node_status = node.InnerXml;
                                 break;

                              // NODE_NETWORK_ADDRESS
                              case "NETWORK_ADDRESS":
                                 _nodeData.node_networkAddress = node.InnerXml;
                                 break;

                              // NODE_LAST_UPDATED
                              case "LAST_UPDATED":
                                 // LAST_UPDATED is also passed to the configuration update started
                                 // for ANNOUNCE broadcasts.
                                 _nodeData.node_lastUpdated = node.InnerXml;
                                 break;

                              // TEMPERATURE DATA

                              // TEMP_C
                              case "TEMP_C":
                                 _temperatureData.temp_c = node.InnerXml;
                                 break;

                              // TEMP_F
                              case "TEMP_F":
                                 _temperatureData.temp_f = node.InnerXml;
                                 break;

                              // GPS DATA

                              // GPS_UTC
                              case "UTC":
                                 // Broadcasts use short GPS names (UTC, LAT, LON and so on), while
                                 // TCP replies use GPS_-prefixed names for the same values.
                                 _gpsData.g_utc = node.InnerXml;
                                 break;

                              // GPS_LAT
                              case "LAT":
                                 _gpsData.g_LAT = node.InnerXml;
                                 break;

                              // GPS_LAT_NS
                              case "LAT_NS":
                                 _gpsData.g_LAT_NS = node.InnerXml;
                                 break;

                              // GPS_LON
                              case "LON":
                                 _gpsData.g_LON = node.InnerXml;
                                 break;

                              // GPS_LON_EW
                              case "LON_EW":
                                 _gpsData.g_LON_EW = node.InnerXml;
                                 break;

                              // GPS_SATS
                              case "SATS":
                                 _gpsData.g_SATS = node.InnerXml;
                                 break;

                              // GPS_DOP
                              case "DOP":
                                 _gpsData.g_DOP = node.InnerXml;
                                 break;

                              // GPS_ALT
                              case "ALT":
                                 _gpsData.g_ALT = node.InnerXml;
                                 break;

                              // GPS_ALT_UNIT
                              case "ALT_UNIT":
                                 _gpsData.g_ALT_unit = node.InnerXml;
                                 break;

                              // GPS_SPEED
                              case "SPEED":
                                 _gpsData.g_speed = node.InnerXml;
                                 break;

                              // POWER DATA 

                              // BAT_CURRENT
                              case "BAT_CURRENT":
                                 // Power names match those used in TCP replies. All values are
                                 // stored as raw text.
                                 _powerData.bat_current = node.InnerXml;
                                 break;

                              // BAT_VOLTAGE
                              case "BAT_VOLTAGE":
                                 _powerData.bat_voltage = node.InnerXml;
                                 break;

                              // BAT_POWER
                              case "BAT_POWER":
                                 _powerData.bat_power = node.InnerXml;
                                 break;

                              // AUX_CURRENT
                              case "AUX_CURRENT":
                                 _powerData.aux_current = node.InnerXml;
                                 break;

                              // SOL_CURRENT
                              case "SOL_CURRENT":
                                 _powerData.sol_current = node.InnerXml;
                                 break;

                              // SOL_VOLTAGE
                              case "SOL_VOLTAGE":
                                 _powerData.sol_voltage = node.InnerXml;
                                 break;

                              // SOL_POWER
                              case "SOL_POWER":
                                 _powerData.sol_power = node.InnerXml;
                                 break;

                              // BAT_SOC
                              case "BAT_SOC":
                                 _powerData.bat_soc = node.InnerXml;
                                 break;

                              // BAT_DISCHARGE
                              case "BAT_DISCHARGE":
                                 _powerData.bat_discharge = node.InnerXml;
                                 break;

                              // BAT_CHARGE
                              case "BAT_CHARGE":
                                 _powerData.bat_charge = node.InnerXml;
                                 break;

                              // BAT_CAPACITY
                              case "BAT_CAPACITY":
                                 _powerData.bat_capacity = node.InnerXml;
                                 break;

                              // AC_CURRENT
                              case "AC_CURRENT":
                                 _powerData.ac_current = node.InnerXml;
                                 break;

                              // BAT_TYPE
                              case "BAT_TYPE":
                                 _powerData.bat_type = node.InnerXml;
                                 break;

                           }

                        }

                     }

                     // update configuration
                     if (_messageType == "ANNOUNCE")
                     {

                        // update configuration
                        cl_settings_io _settingsLibrary = new cl_settings_io();
                        // For ANNOUNCE, a new thread calls th_confUpdate with the node's GUID,
                        // network address and last-updated text. The method does not wait for it,
                        // and its outcome never affects this result. The lambda reads the fields
                        // when the thread runs; the parsing loop has already set them, and nothing
                        // below changes them.
                        Thread _th_confUpdate = new Thread(() =>
                        {
                           _settingsLibrary.th_confUpdate(_nodeData.node_guid, _nodeData.node_networkAddress, _nodeData.node_lastUpdated);
                        });
                        // The thread starts before the alarm and list steps, so the configuration
                        // update still runs even if one of those steps fails and the method
                        // returns ERROR.
                        _th_confUpdate.Start();

                     }

                     // refresh global memory
                     _nodeData.node_temperatureData = _temperatureData;
                     // Sensor groups are attached so a first-seen node is stored with everything
                     // this broadcast carried.
                     _nodeData.node_gpsdata = _gpsData;
                     _nodeData.node_powerData = _powerData;
                     _nodeData.node_adc0Data = _adc0Data;
                     // The alarm takes the GUID from the broadcast's NODE_GUID, not from any
                     // caller parameter.
                     _alarmData.alarm_nodeGuid = _nodeData.node_guid;
                     // The alarm list is touched only when an ALARM_GUID was found. Otherwise a
                     // new, empty response takes the place of the call.
                     cl_dataStructures._returnResponse _alarmResponse = _alarmData.alarm_guid == null ? new cl_dataStructures._returnResponse() : _functionLib.alarmsList_searchAdd(_alarmData);

                     if (_alarmResponse.result == "ERROR")
                     {

                        // A failed alarm update aborts before nodesData changes, although an
                        // ANNOUNCE thread may already be running.
                        throw new Exception(_alarmResponse.message);

                     }

                     // Update or load node data
                     cl_dataStructures._nodesDataClass _existingNodeData = nodesData.Find(delegate (cl_dataStructures._nodesDataClass e)
                     {
                        // The GUID is compared exactly and case-sensitively.
                        return e.node_guid == _nodeData.node_guid;
                     });

                     // A node not yet known is added with the whole snapshot, whatever the type.
                     // For example, a first GPS_DATA broadcast creates an entry whose other groups
                     // are new, unfilled objects.
                     if (_existingNodeData == null)
                     {
                        // No prior instance of node, so add
                        nodesData.Add(_nodeData);
                     }
                     else
                     {
                        // The second scan finds the position of the entry Find already located, so
                        // the parts can be written in place.
                        int _listIndex = nodesData.FindIndex(a => a.node_guid == _nodeData.node_guid);

                        if (_listIndex >= 0)
                        {
                           // Prior instance of node so update

                           switch (_messageType)
                           {
                              // ADC_DATA
                              case "ADC_DATA":
                                 // For a known node, only the group named by the type is replaced;
                                 // all other stored data stays. ALERT, NOTIFICATION and ALARM have
                                 // no case here, so the node entry is left unchanged and only the
                                 // alarm step above has any effect.
                                 nodesData[_listIndex].node_adc0Data = _nodeData.node_adc0Data;
                                 break;

                              // TEMPERATURE
                              case "TEMPERATURE":
                                 // The whole temperature object is replaced. A broadcast carrying
                                 // only TEMP_C therefore clears a previously stored temp_f.
                                 nodesData[_listIndex].node_temperatureData = _nodeData.node_temperatureData;
                                 break;

                              // GPS_DATA
                              case "GPS_DATA":
                                 nodesData[_listIndex].node_gpsdata = _nodeData.node_gpsdata;
                                 break;

                              // POWER_DATA
                              case "POWER_DATA":
                                 nodesData[_listIndex].node_powerData = _nodeData.node_powerData;
                                 break;

                              // ANNOUNCE
                              case "ANNOUNCE":
                                 // ANNOUNCE refreshes identity and status fields in the existing
                                 // entry. It leaves node_dateTime and all sensor groups as they
                                 // were.
                                 nodesData[_listIndex].node_hardwareVersion = _nodeData.node_hardwareVersion;
                                 nodesData[_listIndex].node_softwareVersion = _nodeData.node_softwareVersion;
                                 nodesData[_listIndex].node_osVersion = _nodeData.node_osVersion;
                                 nodesData[_listIndex].node_networkAddress = _nodeData.node_networkAddress;
                                 nodesData[_listIndex].node_status = _nodeData.node_status;
                                 nodesData[_listIndex].node_lastUpdated = _nodeData.node_lastUpdated;
                                 nodesData[_listIndex].node_name = _nodeData.node_name;
                                 break;

                           }


                        }

                     }

                     // Ends the shared path for all accepted types; execution continues to the OK
                     // response after the try.
                     break;


                  default:

                     // Unknown types are reported with the received TYPE text appended, so the
                     // message shows what was sent.
                     throw new Exception("Invalid Broadcast Type :" + _messageType);


               }

               

            }

         }
         catch (Exception e)
         {

            // Failures return here at once, so the OK response below is built only when parsing
            // and merging finished without an exception.
            return new cl_dataStructures._returnResponse { result = "ERROR", message = e.Message };

         }

         // Send response back
         _returnValue = new cl_dataStructures._returnResponse { result = "OK", message = "" };
         // OK carries no data; the parsed broadcast is visible only through nodesData and the
         // alarm list.
         return _returnValue;

      }


   }
}

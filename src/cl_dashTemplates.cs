/*
 * Keeps the dashboard layout in act_dashboard.dashLayoutList in step with an XML template file in
 * the app's external files directory. template_init checks for the file and loads it. If the file
 * is missing, or has another version and can be deleted, it starts act_nodeSetup so the user can
 * pick a node. template_save writes the list back out stamped with the current version.
 * template_default_V5 builds a fresh layout for one node, with more widgets on tablets, and
 * template_reset clears the in-memory lists and the files. Most methods report through a
 * _returnResponse with result "OK" or "ERROR" and details in message; template_init and
 * template_reset show errors as toasts instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Graphics;
using Android.Util;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Android.Appwidget;

using System.IO;
using System.Xml;
using Android.Locations;

namespace ixraLix
{
    public class cl_dashTemplates
    {
        // PROPERTIES
        public Android.App.Activity _mainActivity;

        private static string current_template_filename = "dashboard_current.tmpl";
        /// <summary>
        /// Compared as an integer with TEMPLATE_VERSION in the saved file and written into each new
        /// file. Raising it, e.g. to 6, makes every file saved under 5 fail the check, get deleted
        /// and send the user back to node setup.
        /// </summary>
        private static string current_template_version = "5";

        // CONSTRUCTOR
        public cl_dashTemplates()
        {

        }

        // TEMPLATE FUNCTIONS
        public void template_init()
        {
            // Shows the outcome to the user as toasts or a new screen rather than returning it.
            try
            {
                // template_check returns ERROR only when the lookup itself throws. A missing file
                // is an OK result with message NOT_FOUND, which the else branch handles.
                cl_dataStructures._returnResponse _response = template_check();

                if (_response.result == "ERROR") { throw new Exception("Error checking for template"); }

                // Template Exists
                if (_response.message == "FOUND")
                {
                    // Posted to the UI thread so that this method can also run from a background
                    // thread.
                    _mainActivity.RunOnUiThread(() => Toast.MakeText(_mainActivity, "Loading Dashboard....", ToastLength.Long).Show());

                    // Load template from file
                    _response = template_load();

                    // Only INVALID_TEMPLATE_VERSION is recovered from: the old file is deleted and
                    // node setup starts so a new layout can be built. Any other load error is
                    // rethrown as a plain "Error loading template", and its own message is lost.
                    if (_response.result == "ERROR")
                    {
                        // Invalid Template Version found
                        if (_response.message == "INVALID_TEMPLATE_VERSION")
                        {
                            // Delete Current Template and Create new template
                            _response = template_deleteCurrent();

                            // A delete that finds no file returns ERROR with NOT FOUND, so this
                            // also fires if the file is gone between the load and the delete.
                            if (_response.result == "ERROR") { throw new Exception("Error deleting template"); }

                            // Return to configure screen
                            Intent intent = new Intent(Android.App.Application.Context, typeof(act_nodeSetup));
                            // Request code 0; act_nodeSetup answers with the SELECTED_NODE and
                            // CURRENT_SSID extras.
                            _mainActivity.StartActivityForResult(intent, 0);
                        }
                        else
                        {
                            // Caught below and shown as "Dashboard Error: Error loading template".
                            throw new Exception("Error loading template");
                        }
                    }

                    // Reached after a good load and also after the invalid-version recovery, since
                    // only a throw skips it. act_nodeSetup sets the flag back to true in its own
                    // OnCreate.
                    act_dashboard.dashboardConfigMode = false;

                }
                else
                {
                    // Launch Node Setup Screen
                    Intent intent = new Intent(Android.App.Application.Context, typeof(act_nodeSetup));
                    // With no saved layout (NOT_FOUND), the user first picks a node.
                    _mainActivity.StartActivityForResult(intent, 0);
                }
            }
            catch (Exception ex_template)
            {
                // Every failure path ends here as a toast. The caller gets no result, and
                // dashLayoutList may be left partly loaded.
                _mainActivity.RunOnUiThread(() => Toast.MakeText(_mainActivity, "Dashboard Error: " + ex_template.Message, ToastLength.Long).Show());
            }
        }

        // Executed only under user control via config menu item
        public void template_reset(Android.Support.V4.App.FragmentActivity _activity)
        {
            // Steps run in order, and the first failure stops the rest. Memory is cleared before
            // any file, so a failure clearing the conf files leaves the data files and the
            // template on disk while the in-memory lists are already empty.
            try
            {
                // Initialize
                cl_nodeData_io _nodeData_io = new cl_nodeData_io();
                
                // Clear Dash Layout List
                act_dashboard.dashLayoutList.Clear();

                // Clear config and data files
                act_dashboard.nodesConfig.Clear();
                act_dashboard.nodesData.Clear();

                // Clear current node guid
                act_dashboard.currentNodeGuid = string.Empty;
                
                // Clear Configuration Files
                cl_dataStructures._returnResponse _response = _nodeData_io.nodeConfig_clearFiles();
                if (_response.result == "ERROR") { throw new Exception("Error clearing conf files: " + _response.message); }

                // Clear Data (legacy) Files - remove this function to preserve node data on restarts
                _response = _nodeData_io.nodeData_clearFiles();
                // Reached only if the conf files were cleared without error.
                if (_response.result == "ERROR") { throw new Exception("Error clearing data files: " + _response.message); }

                // Delete current file
                _response = template_deleteCurrent();
                if (_response.result == "ERROR" && _response.message != "NOT FOUND") { throw new Exception("Error deleting template file: " + _response.message); }   // no template yet: nothing to delete
            }
            catch (Exception ex_reset)
            {
                // The toast uses _mainActivity as its context but is posted through _activity's UI
                // thread. With _mainActivity unset, the error is not shown at all.
                if (_mainActivity != null) 
                {
                    _activity.RunOnUiThread(() => Toast.MakeText(_mainActivity, "Template Reset Error: " + ex_reset.Message, ToastLength.Long).Show());
                }
                
            }
        }

        // Load templates
        public cl_dataStructures._returnResponse template_load()
        {
            // Reads the template file into act_dashboard.dashLayoutList and sets
            // act_dashboard.currentNodeGuid from the item at position 0. Any exception becomes an
            // ERROR result carrying the exception's message, which is how INVALID_TEMPLATE_VERSION
            // reaches template_init.
            cl_dataStructures._returnResponse _return;
            _return = new cl_dataStructures._returnResponse();

            try
            {
                // Home Directory - App Storage
                Context context = Android.App.Application.Context;
                // GetExternalFilesDir(null) returns null when that storage is unavailable. The
                // .Path access then throws, and the catch turns that into an ERROR result.
                string home = context.GetExternalFilesDir(null).Path;
                string path = Path.Combine(home, current_template_filename);

                // Create and Load Document
                XmlDocument _templateXmlDoc = new XmlDocument();
                // Throws for a missing or malformed file. That comes back as ERROR with the
                // parser's message, not as INVALID_TEMPLATE_VERSION.
                _templateXmlDoc.Load(path);

                // Check Template version
                XmlNode _templateVersionNode = _templateXmlDoc.SelectSingleNode("SABRE_DASHBOARD_TEMPLATE/TEMPLATE_VERSION");
                // A file with no version element is treated like an old version, so template_init
                // deletes it and restarts node setup.
                if (_templateVersionNode == null) { throw new Exception("INVALID_TEMPLATE_VERSION"); }
                // Both sides are parsed as integers, so "05" passes. Non-numeric text throws
                // FormatException, whose message is not INVALID_TEMPLATE_VERSION, so template_init
                // reports a load error instead of deleting the file.
                if (Convert.ToInt32(_templateVersionNode.InnerText) != Convert.ToInt32(current_template_version)) { throw new Exception("INVALID_TEMPLATE_VERSION"); }

                // Template Version is valid after this point...

                // Select Template Items
                XmlNodeList _templateItemsNodeList = _templateXmlDoc.SelectNodes("SABRE_DASHBOARD_TEMPLATE/TEMPLATE_ITEM");

                // Process
                act_dashboard.dashLayoutList.Clear();
                // The list was cleared just above, so a failure inside this loop leaves it holding
                // only the items read so far.
                foreach (XmlNode _node in _templateItemsNodeList)
                {
                    // Create Layout Object
                    cl_dataStructures._dashboardlayoutStructure _layoutObject = new cl_dataStructures._dashboardlayoutStructure();

                    // All seven child elements must exist. The indexer returns null for a missing
                    // one, and .InnerText then throws, failing the whole load.
                    _layoutObject.dashboardPosition = _node["DASHBOARD_POSITION"].InnerText;
                    _layoutObject.node_guid = _node["NODE_GUID"].InnerText;
                    _layoutObject.node_name = _node["NODE_NAME"].InnerText;
                    _layoutObject.item_type = _node["ITEM_TYPE"].InnerText;
                    _layoutObject.item_channel = _node["ITEM_CHANNEL"].InnerText;
                    _layoutObject.item_title = _node["ITEM_TITLE"].InnerText;
                    _layoutObject.item_footer = _node["ITEM_FOOTER"].InnerText;

                    act_dashboard.dashLayoutList.Add(_layoutObject);

                    // Set Current Node GUID
                    if (_layoutObject.dashboardPosition != null)
                    {
                        // An empty or non-numeric position makes ToInt16 throw and fails the load.
                        // If two items sit at position 0, the later one's guid wins.
                        if (Convert.ToInt16(_layoutObject.dashboardPosition) == 0)
                        {
                            act_dashboard.currentNodeGuid = _layoutObject.node_guid;
                        }
                    }

                }

                // Return
                _return.result = "OK";
            }
            catch (Exception e)
            {
                // The dashboard list is not restored on failure; see the note on the loop above.
                _return.result = "ERROR";
                _return.message = e.Message;
            }

            return _return;
        }

        // Delete current template
        public cl_dataStructures._returnResponse template_deleteCurrent()
        {
            // A missing file is reported as ERROR with message "NOT FOUND", with a space, unlike
            // template_check's NOT_FOUND. template_reset accepts this case, while template_init
            // treats it as a failed delete.
            cl_dataStructures._returnResponse _return;
            _return = new cl_dataStructures._returnResponse();

            try
            {
                // Home Directory - App Storage
                Context context = Android.App.Application.Context;
                string home = context.GetExternalFilesDir(null).Path;
                string path = Path.Combine(home, current_template_filename);

                if (File.Exists(path))
                {
                    File.Delete(path);
                    _return.result = "OK";
                }
                else
                {
                    // Nothing to delete
                    _return.result = "ERROR";
                    _return.message = "NOT FOUND";
                }

            }
            catch (Exception e)
            {
                _return.result = "ERROR";
                _return.message = e.Message;
            }

            return _return;
        }

        // Save current template
        public cl_dataStructures._returnResponse template_save()
        {
            // Serializes the whole of act_dashboard.dashLayoutList with current_template_version,
            // so template_load accepts the file it writes.
            cl_dataStructures._returnResponse _return;
            _return = new cl_dataStructures._returnResponse();

            // Create Com Class
            cl_xmlFunctions _xmlFunctions = new cl_xmlFunctions();
            
            try
            {
                // Home Directory - App Storage
                Context context = Android.App.Application.Context;
                string home = context.GetExternalFilesDir(null).Path;
                string path = Path.Combine(home, current_template_filename);

                // Create XML
                cl_dataStructures._returnResponseXml _xmlResponse = _xmlFunctions.xml_convertDashboardTemplateToXML(act_dashboard.dashLayoutList, current_template_version);
                // A conversion error stops here, before the old file is touched.
                if (_xmlResponse.result == "ERROR") { throw new Exception(_xmlResponse.message); }

                // The writer below opens in append mode, so the old file is deleted first. Without
                // this, the new XML would follow the old and the file would hold two documents.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                // Write File
                using (var writer = new System.IO.StreamWriter(path, true))
                {
                    // If this write fails after the delete above, the old template is already gone
                    // and the result is ERROR.
                    writer.WriteLine(_xmlResponse.xml);
                }

                _return.result = "OK";
            }
            catch (Exception e)
            {
                _return.result = "ERROR";
                _return.message = e.Message;
            }

            return _return;
        }

        // Check for presence of template file
        public cl_dataStructures._returnResponse template_check()
        {
            // Found and missing are both OK results, told apart by the message FOUND or NOT_FOUND.
            // ERROR means the lookup itself threw, for instance when the external directory is
            // unavailable.
            cl_dataStructures._returnResponse _return;
            _return = new cl_dataStructures._returnResponse();

            try
            {
                // Home Directory - App Storage
                Context context = Android.App.Application.Context;
                string home = context.GetExternalFilesDir(null).Path;
                string path = Path.Combine(home, current_template_filename);

                if (File.Exists(path))
                {
                    _return.result = "OK";
                    _return.message = "FOUND";
                }
                else
                {
                    _return.result = "OK";
                    _return.message = "NOT_FOUND";
                }
            }
            catch (Exception e)
            {
                _return.result = "ERROR";
                _return.message = e.Message;
            }

            return _return;
        }

        // Default V5
        public cl_dataStructures._returnResponse template_default_V5(string _selectedNodeGuid)
        {
            // Builds the layout in a local list and assigns it to act_dashboard.dashLayoutList
            // only after every item is made, so a failure leaves the current layout untouched.
            cl_dataStructures._returnResponse _return;
            _return = new cl_dataStructures._returnResponse();

            List<cl_dataStructures._dashboardlayoutStructure> dashLayoutList = new List<cl_dataStructures._dashboardlayoutStructure>();

            cl_genFunctions _genFunctions = new cl_genFunctions();

            try
            {
                // Confirm Current Node exists in Node Config
                cl_dataStructures._nodesConfigClass _thisNode = act_dashboard.nodesConfig.Find(
                delegate (cl_dataStructures._nodesConfigClass _nodeConfig)
                {
                    // Find returns the first node with a matching guid, or null when none matches,
                    // including when nodesConfig is empty.
                    return _nodeConfig.node_guid == _selectedNodeGuid;
                }
                );

                // An unknown guid ends here with an ERROR result, before any item is built.
                if (_thisNode == null) { throw new Exception("Selected Node Configuration - Not Found"); }

                // Valid Node Selected - Exists in Node Config

                // Create Layout List 

                // If we are on a tablet use Larger Layout
                if (act_dashboard.isTablet)
                {
                    // Tablet layout: eight items at positions 0 to 7, adding power and water
                    // readings to the phone set. The tablet flag is read from act_dashboard rather
                    // than passed in.
                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "0",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = "STATUS",
                        item_title = "System Status"
                    });

                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "1",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = "BATTERY",
                        item_title = "Battery"
                    });

                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "2",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = "POWER",
                        item_title = "Power"
                    });

                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "3",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = "LOCATION",
                        item_title = "Location"
                    });

                    // Relay widgets take their type and title from the node's config options for
                    // one channel, 0 here, and store the channel number as a string.
                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "4",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = _genFunctions.config_findOption(_selectedNodeGuid, "RELAY", 0,"TYPE"),
                        item_title = _genFunctions.config_findOption(_selectedNodeGuid, "RELAY", 0, "NAME"),
                        item_channel = "0"
                    });

                    // Same as position 4 but for relay channel 8, so the two relay widgets are
                    // channels 0 and 8.
                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "5",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = _genFunctions.config_findOption(_selectedNodeGuid, "RELAY", 8, "TYPE"),
                        item_title = _genFunctions.config_findOption(_selectedNodeGuid, "RELAY", 8, "NAME"),
                        item_channel = "8"
                    });

                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "6",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = "TEMPERATURE",
                        item_title = "Climate"
                    });

                    // Water widget: the type comes from the ADC_0 channel 0 option while the title
                    // is fixed. That option's NAME is shown as the footer instead.
                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "7",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = _genFunctions.config_findOption(_selectedNodeGuid, "ADC_0", 0, "TYPE"),
                        item_title = "Water",
                        item_footer = _genFunctions.config_findOption(_selectedNodeGuid, "ADC_0",0,"NAME"),
                        item_channel = "0"
                    });
                }
                else
                {
                    // Smaller layout for phones
                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "0",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = "STATUS",
                        item_title = "Status and Alerts"
                    });

                    // Phone layout: six items at positions 0 to 5. Location sits at 1 here but at
                    // 3 on tablets, and power and water are left out.
                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "1",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = "LOCATION",
                        item_title = "Location"
                    });

                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "2",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = "BATTERY",
                        item_title = "Battery"
                    });

                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "3",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = "TEMPERATURE",
                        item_title = "Climate"
                    });

                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "4",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = _genFunctions.config_findOption(_selectedNodeGuid, "RELAY", 0, "TYPE"),
                        item_title = _genFunctions.config_findOption(_selectedNodeGuid, "RELAY", 0, "NAME"),
                        item_channel = "0"
                    });

                    dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                    {
                        dashboardPosition = "5",
                        node_guid = _thisNode.node_guid,
                        node_name = _thisNode.node_name,
                        item_type = _genFunctions.config_findOption(_selectedNodeGuid, "RELAY", 8, "TYPE"),
                        item_title = _genFunctions.config_findOption(_selectedNodeGuid, "RELAY", 8, "NAME"),
                        item_channel = "8"
                    });

                }

                // Store Layout List
                act_dashboard.dashLayoutList = dashLayoutList;

                // Done!
                _return.result = "OK";
                _return.message = "";
            }
            catch (Exception ex)
            {
                _return.result = "ERROR";
                _return.message = ex.Message;
            }

            return _return;
        }
        /// <summary>
        /// Builds a layout and returns it instead of storing it, taking the tablet flag as a
        /// parameter. Every item shows the name "My Node".
        /// </summary>
        public List<cl_dataStructures._dashboardlayoutStructure> template_defaultXXXX(bool _isTablet, string _selectedNodeGuid)
        {
            List<cl_dataStructures._dashboardlayoutStructure> dashLayoutList = new List<cl_dataStructures._dashboardlayoutStructure>();

            cl_dataStructures._nodesConfigClass _thisNode = act_dashboard.nodesConfig.Find(
                delegate (cl_dataStructures._nodesConfigClass _nodeConfig)
                {
                    return _nodeConfig.node_guid == _selectedNodeGuid;
                }
                );

            // An unknown guid falls back to the first configured node. With nodesConfig empty,
            // this index throws ArgumentOutOfRangeException, and nothing in this method catches
            // it.
            if (_thisNode == null) { _thisNode = act_dashboard.nodesConfig[0]; }

            // If we are on a tablet use Larger Layout
            if (_isTablet)
            {
                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "0",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = "STATUS",
                    item_title = "Status and Alerts"
                });

                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "1",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = "BATTERY",
                    item_title = "Battery"
                });

                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "2",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = "POWER",
                    item_title = "Power"
                });

                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "3",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = "LOCATION",
                    item_title = "Location"
                });

                // Relay items read channels 0 and 1 straight from the node's _relayMapping,
                // whereas template_default_V5 uses channels 0 and 8 from config options.
                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "4",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = _thisNode._relayMapping.channel0_type,
                    item_title = _thisNode._relayMapping.channel0_name,
                    item_channel = "0"
                });

                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "5",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = _thisNode._relayMapping.channel1_type,
                    item_title = _thisNode._relayMapping.channel1_name,
                    item_channel = "1"
                });

                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "6",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = "TEMPERATURE",
                    item_title = "Temperature"
                });

                // A tank reading on channel 0 at position 7 completes the eight tablet items.
                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "7",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = "TANK",
                    item_title = "Tank 1",
                    item_channel = "0"
                });
            }
            else
            {
                // Smaller layout for phones
                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "0",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = "STATUS",
                    item_title = "Status and Alerts"
                });

                // Phone items are added out of position order (0, 2, 1, 4, 5, 3), so list order
                // differs from the positions the items carry.
                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "2",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = "BATTERY",
                    item_title = "Battery"
                });

                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "1",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = "LOCATION",
                    item_title = "Location"
                });

                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "4",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = _thisNode._relayMapping.channel0_type,
                    item_title = _thisNode._relayMapping.channel0_name,
                    item_channel = "0"
                });

                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "5",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = _thisNode._relayMapping.channel1_type,
                    item_title = _thisNode._relayMapping.channel1_name,
                    item_channel = "1"
                });

                dashLayoutList.Add(new cl_dataStructures._dashboardlayoutStructure()
                {
                    dashboardPosition = "3",
                    node_guid = _thisNode.node_guid,
                    node_name = "My Node",
                    item_type = "TEMPERATURE",
                    item_title = "Temperature"
                });
            }

            return dashLayoutList;
        }

        // Private Methods
        private cl_dataStructures._componentCommandStructure getComponentConfig(string _nodeGuid, int _channel, string _interface)
        {
            // Copies one channel's name and type from a node's mapping into a new structure. If no
            // node matches the guid, the structure comes back with nothing set.
            cl_dataStructures._componentCommandStructure _config;
            _config = new cl_dataStructures._componentCommandStructure();

            cl_dataStructures._nodesConfigClass _thisNode = act_dashboard.nodesConfig.Find(
                delegate (cl_dataStructures._nodesConfigClass _nodeConfig)
                {
                    return _nodeConfig.node_guid == _nodeGuid;
                }
                );

            if (_thisNode != null)
            {
                _config.interface_name = _interface;
                // interface_name and channel are set whenever the node exists. For example, RELAY
                // with channel 9 gets channel "9" but no name or type, since no switch case
                // matches.
                _config.channel = _channel.ToString();

                // Relay channels 0 to 7 map one-to-one onto the channelN fields of _relayMapping.
                if (_interface == "RELAY")
                {
                    switch (_channel)
                    {
                        case 0:
                            _config.name = _thisNode._relayMapping.channel0_name;
                            _config.type = _thisNode._relayMapping.channel0_type;
                            break;
                        case 1:
                            _config.name = _thisNode._relayMapping.channel1_name;
                            _config.type = _thisNode._relayMapping.channel1_type;
                            break;
                        case 2:
                            _config.name = _thisNode._relayMapping.channel2_name;
                            _config.type = _thisNode._relayMapping.channel2_type;
                            break;
                        case 3:
                            _config.name = _thisNode._relayMapping.channel3_name;
                            _config.type = _thisNode._relayMapping.channel3_type;
                            break;
                        case 4:
                            _config.name = _thisNode._relayMapping.channel4_name;
                            _config.type = _thisNode._relayMapping.channel4_type;
                            break;
                        case 5:
                            _config.name = _thisNode._relayMapping.channel5_name;
                            _config.type = _thisNode._relayMapping.channel5_type;
                            break;
                        case 6:
                            _config.name = _thisNode._relayMapping.channel6_name;
                            _config.type = _thisNode._relayMapping.channel6_type;
                            break;
                        case 7:
                            _config.name = _thisNode._relayMapping.channel7_name;
                            _config.type = _thisNode._relayMapping.channel7_type;
                            break;
                    }
                }

                // ADC1 covers channels 0 to 3 only. An interface matching neither string leaves
                // name and type unset.
                if (_interface == "ADC1")
                {
                    switch (_channel)
                    {
                        case 0:
                            _config.name = _thisNode._ADC1Mapping.channel0_name;
                            _config.type = _thisNode._ADC1Mapping.channel0_type;
                            break;
                        case 1:
                            _config.name = _thisNode._ADC1Mapping.channel1_name;
                            _config.type = _thisNode._ADC1Mapping.channel1_type;
                            break;
                        case 2:
                            _config.name = _thisNode._ADC1Mapping.channel2_name;
                            _config.type = _thisNode._ADC1Mapping.channel2_type;
                            break;
                        case 3:
                            _config.name = _thisNode._ADC1Mapping.channel3_name;
                            _config.type = _thisNode._ADC1Mapping.channel3_type;
                            break;
                    }
                }
            }

            return _config;
        }


    }
}

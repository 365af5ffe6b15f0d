/*
 * Fills a dashboard of infrared device tiles for the current node. OnResume sets a running flag
 * and starts build_dashboard on a background task, unless the dashboard is already built or an
 * earlier build is still running. OnPause clears the flag so that loop stops. The loop waits, once
 * a second, until act_dashboard.nodesConfig holds an entry for act_dashboard.currentNodeGuid. It
 * then fills each empty placeholder slot with a cl_frag_deviceWidget when that device has a
 * configured name, or with a cl_frag_fillerWidget otherwise. _isRunning and _dashboardBuilt are
 * shared between the UI thread and the build task.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Net.Wifi;
using Android.Content;
using Java.Net;
using Android.Util;
using Android.Content.PM;
using Android.Support.V4.App;

namespace ixraLix
{
    public class cl_frag_deviceControl : Android.Support.V4.App.Fragment
    {
        private string _selectedNodeGuid = string.Empty;

        /// <summary>
        /// True from OnResume until OnPause. The build loop checks it on each pass and ends when it
        /// turns false, leaving _dashboardBuilt false so the next OnResume starts a new build.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// Set by build_dashboard after it has walked every slot. Once true, OnResume starts no
        /// further builds for this fragment instance.
        /// </summary>
        private bool _dashboardBuilt;

        /// <summary>
        /// This is the highest slot index, not a count. The loop runs _dp from 0 to 7 inclusive,
        /// which gives eight slots tagged DEVICE_0 to DEVICE_7 in containers content_device_1 to
        /// content_device_8.
        /// </summary>
        private const int _numPlaceHolders = 7;

        /// <summary>
        /// Kept so OnResume can tell whether an earlier build is still running before it starts
        /// another one.
        /// </summary>
        private Task _buildDashboardTask;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view;

            // The device slots are later filled into containers looked up by resource id, so the
            // layout chosen here decides where the tiles appear.
            if (act_dashboard.isTablet)
                view = inflater.Inflate(Resource.Layout.content_dashboards_tablet, container, false);
            else
                view = inflater.Inflate(Resource.Layout.content_dashboards_phone, container, false);

            // Without an arguments bundle, _selectedNodeGuid keeps its empty default.
            if (Arguments != null)
            {
                this._selectedNodeGuid = Arguments.GetString("SELECTED_NODEGUID");
            }

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnResume()
        {
            _isRunning = true;

            // A build starts only if none was ever started, or if the previous one has completed,
            // for example after a pause ended its loop. This keeps two loops from committing
            // fragments into the same slots.
            Boolean _startTask = false;

            if (_dashboardBuilt == false)
            {
                if (_buildDashboardTask != null)
                {
                    if (_buildDashboardTask.IsCompleted)
                    {
                        _startTask = true;
                    }
                }
                else
                {
                    _startTask = true;
                }

                if (_startTask == true)
                {
                    // Task.Run puts build_dashboard on a thread-pool thread, so its one-second
                    // sleeps don't block the UI thread.
                    _buildDashboardTask = Task.Run(() => build_dashboard());
                }
            }

            base.OnResume();
        }

        public override void OnPause()
        {
            // The build loop sees this at its next check and exits. A loop that is in its
            // one-second wait ends within about a second.
            _isRunning = false;

            base.OnPause();
        }

        protected void build_dashboard()
        {
            string _logMessage = string.Empty;
            string _sender = "DEVICE_FRAG";

            Int32 _resId = 0;

            cl_genFunctions _generalOBJ = new cl_genFunctions();

            try
            {
                Android.Support.V4.App.FragmentManager _fragmentManager = this.FragmentManager;

                // Repeats until all slots are processed or the fragment pauses.
                while (_dashboardBuilt == false && _isRunning == true)
                {
                    // Find Current Node >
                    // -------------------------------------
                    cl_dataStructures._nodesConfigClass _nodesConfigOBJ = act_dashboard.nodesConfig.Find(e => e.node_guid == act_dashboard.currentNodeGuid);
                    // Find returns null while no entry with the current node guid exists. In that
                    // case the loop sleeps one second and looks again.
                    if (_nodesConfigOBJ != null)
                    {
                        // Build Dashboard >
                        // -------------------------------------
                        if (_nodesConfigOBJ._sensorNodeConfig._irtxConfig._irtxDevicesConfig != null)
                        {
                            // Eight passes, _dp = 0 through 7 inclusive.
                            for (Int32 _dp = 0; _dp <= _numPlaceHolders; _dp++)
                            {
                                // A slot that already has a fragment under its tag is skipped. A
                                // build started after a pause therefore only fills the slots the
                                // earlier pass did not reach.
                                Android.Support.V4.App.Fragment _fragment = _fragmentManager.FindFragmentByTag("DEVICE_" + _dp.ToString());
                                if (_fragment == null)
                                {
                                    // Add Dashboard Fragment >
                                    // -------------------------------------
                                    string _device_guid = string.Empty;
                                    string _device_name = string.Empty;
                                    string _device_type = string.Empty;

                                    // Slot _dp maps to device number _dp + 1, which gives the guid
                                    // string, the config index and the container. For example, _dp
                                    // = 2 gives device "3", the IR_DEVICE 3 NAME and TYPE options,
                                    // and container content_device_3.
                                    switch (_dp)
                                    {
                                        case 0: _device_guid = "1";
                                            _device_name = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 1, "NAME");
                                            _device_type = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 1, "TYPE");
                                            _resId = Resource.Id.content_device_1; break;

                                        case 1: _device_guid = "2";
                                            _device_name = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 2, "NAME");
                                            _device_type = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 2, "TYPE");
                                            _resId = Resource.Id.content_device_2; break;

                                        case 2: _device_guid = "3";
                                            _device_name = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 3, "NAME");
                                            _device_type = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 3, "TYPE");
                                            _resId = Resource.Id.content_device_3; break;

                                        case 3: _device_guid = "4";
                                            _device_name = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 4, "NAME");
                                            _device_type = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 4, "TYPE");
                                            _resId = Resource.Id.content_device_4; break;

                                        case 4: _device_guid = "5";
                                            _device_name = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 5, "NAME");
                                            _device_type = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 5, "TYPE");
                                            _resId = Resource.Id.content_device_5; break;

                                        case 5: _device_guid = "6";
                                            _device_name = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 6, "NAME");
                                            _device_type = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 6, "TYPE");
                                            _resId = Resource.Id.content_device_6; break;

                                        case 6: _device_guid = "7";
                                            _device_name = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 7, "NAME");
                                            _device_type = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 7, "TYPE");
                                            _resId = Resource.Id.content_device_7; break;

                                        case 7: _device_guid = "8";
                                            _device_name = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 8, "NAME");
                                            _device_type = _generalOBJ.config_findOption(_nodesConfigOBJ.node_guid, "IR_DEVICE", 8, "TYPE");
                                            _resId = Resource.Id.content_device_8; break;
                                    }

                                    // A slot with a configured name gets a device widget.
                                    // Otherwise a filler takes the slot under the same tag, so
                                    // later passes also treat that slot as filled.
                                    if (_device_name.Length > 0)
                                    {
                                        // These keys are read back by
                                        // cl_frag_deviceWidget.OnCreateView. DASHBOARD_POSITION
                                        // carries the zero-based slot index as text, for example
                                        // "2" for the third slot.
                                        Bundle _deviceData = new Bundle();
                                        _deviceData.PutString("NODE_GUID", _nodesConfigOBJ.node_guid);
                                        _deviceData.PutString("NODE_NAME", _nodesConfigOBJ.node_name);
                                        _deviceData.PutString("DEVICE_GUID", _device_guid);
                                        _deviceData.PutString("DASHBOARD_POSITION", _dp.ToString());
                                        _deviceData.PutString("DEVICE_NAME", _device_name);
                                        _deviceData.PutString("DEVICE_TYPE", _device_type);

                                        _deviceData.PutString("SENDER_TYPE", "DEVICES");
                                        _deviceData.PutString("SENDER", _sender);

                                        // Instantiate New Fragment >
                                        // -------------------------------------
                                        cl_frag_deviceWidget _deviceWidget_new = new cl_frag_deviceWidget();
                                        _deviceWidget_new.Arguments = _deviceData;

                                        // Replace puts the widget into the slot's container and
                                        // registers the DEVICE_n tag that the lookup above checks.
                                        // Commit only schedules the transaction, which then runs
                                        // on the main thread.
                                        this.FragmentManager.BeginTransaction().Replace(_resId, _deviceWidget_new, "DEVICE_" + _dp.ToString()).Commit();
                                    }
                                    else
                                    {
                                        // FILLER_TYPE DEVICE makes cl_frag_fillerWidget inflate
                                        // its device filler layout instead of an empty view.
                                        Bundle _fillerData = new Bundle();
                                        _fillerData.PutString("FILLER_TYPE", "DEVICE");

                                        // Add New Fragment >
                                        // -------------------------------------
                                        cl_frag_fillerWidget _fillerWidget_new = new cl_frag_fillerWidget();
                                        _fillerWidget_new.Arguments = _fillerData;

                                        this.FragmentManager.BeginTransaction().Replace(_resId, _fillerWidget_new, "DEVICE_" + _dp.ToString()).Commit();
                                    }
                                }
                            }

                            // Reached after one full pass over the slots. This ends the while loop
                            // and stops later OnResume calls from rebuilding.
                            _dashboardBuilt = true;
                        }
                    }
                    else
                    {
                        // Wait before checking again >
                        // -------------------------------------
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception _exception)
            {
                // An exception ends this build with its message written to the console.
                // _dashboardBuilt stays false and the task still completes, so the next OnResume
                // starts a new attempt.
                System.Console.WriteLine(_exception.Message);
            }
        }
    }
}

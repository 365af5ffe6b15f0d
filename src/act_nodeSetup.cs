/*
 * Lets the user pick a node and returns its guid to the activity that started this one. OnStart
 * runs two background loops that share _nodes_found: a task that reloads the node config through
 * cl_settings_io every 2 seconds, and the scanForNodes thread, which shows a 30-second countdown
 * dialog listing the node names in act_dashboard.nodesConfig. When the countdown ends, the scan
 * thread sets _nodes_found, which stops the reload task. It then places one cl_frag_nodeWidget per
 * node, or finishes with a toast if there are none. Tapping a widget calls send_nodeGuid, which
 * returns the guid and current SSID as an Ok result.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Text;
using Android.Content.Res;
using Android.Net;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;

using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Bluetooth;
using System.IO;
using Android.Support.V4.App;

namespace ixraLix
{
    /// <summary>
    /// Implements interfaceCom_nodeGuid so that each cl_frag_nodeWidget it hosts can report the
    /// tapped node through send_nodeGuid.
    /// </summary>
    [Activity(Theme = "@style/theme_nodeSetup")]
    public class act_nodeSetup : Activity, cl_frag_nodeWidget.interfaceCom_nodeGuid
    {

        // Containers
        private bool _isTablet;
        /// <summary>
        /// Set by the scan thread when its countdown ends and read by the reload task as its stop
        /// signal. Nothing resets it, so a later OnStart on the same instance skips the reload loop
        /// entirely.
        /// </summary>
        private bool _nodes_found;

        // Selected Node to send back to calling activity
        private static string _selectedNode;
        public static string selectedNode
        {
            get { return _selectedNode; }
            set { _selectedNode = value; }
        }

        private cl_frag_nodeWidget _nodeFrag;

        // ACTIVITY CYCLE


        // Initialise at launch
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Initialize
            base.OnCreate(savedInstanceState);
            // Marks the dashboard as being configured; cl_dashTemplates.template_init sets it back
            // to false once a template has loaded.
            act_dashboard.dashboardConfigMode = true;

            cl_genFunctions _genFunctions = new cl_genFunctions();
            _isTablet = _genFunctions.isTablet(this);

            if (_isTablet)
            {
                SetContentView(Resource.Layout.act_fragScanForNodesTablet);
            }
            else
            {
                SetContentView(Resource.Layout.act_fragScanForNodes);
            }

        }

        protected override void OnStart()
        {
            base.OnStart();

            // Read Nodes from File thread - Always check for new nodes roll out added when using smart modem
            // this allows new nodes to join an existing network
            Task task = Task.Run(() =>
            {
                cl_settings_io _fileIO = new cl_settings_io();

                // Each pass reloads the config and then waits 2 seconds. An ERROR result is
                // ignored and simply retried on the next pass.
                while (!_nodes_found)
                {
                    cl_dataStructures._returnResponse _response1 = new cl_dataStructures._returnResponse();
                    _response1 = _fileIO.config_loadToList();
                    if (_response1.result == "ERROR") { }
                    Thread.Sleep(2000);
                }

            });

            // Runs at the same time as the reload task above; neither waits for the other.
            scanForNodes();
        }

        // DISCOVER NODES
        private void scanForNodes()
        {
            int _currentPlaceHolder = 0;

           
            // The dialog must be created on the UI thread. The countdown then runs on its own
            // thread and posts every dialog change back through RunOnUiThread.
            RunOnUiThread(() =>
            {

                var scanDialog = ProgressDialog.Show(this, "Scanning for Nodes - Please wait...", "Scanning...", true);
                new System.Threading.Thread(new ThreadStart(delegate
                {
                    // 30 passes of one second each. The title counts down from 30 at index 0 to 1
                    // at index 29.
                    for (int index = 0; index < 30; index++)
                    {

                        string _title = string.Empty;
                        string _message = string.Empty;

                        // Rebuilt from scratch on each pass, one line per node that has a guid, so
                        // nodes that appear mid-scan show on the next tick. If nodes exist but
                        // none has a guid, the message is empty.
                        if (act_dashboard.nodesConfig.Count > 0)
                        {
                            for (int i = 0; i < act_dashboard.nodesConfig.Count; i++)
                            {
                                if (act_dashboard.nodesConfig[i].node_guid != null)
                                {
                                    _message = _message + act_dashboard.nodesConfig[i].node_name + "\n";
                                }
                            }
                        }
                        else
                        {
                            _message = "Scanning ...";
                        }

                        _title = "Scanning for Nodes - Please wait... " + (30 - index).ToString();

                        RunOnUiThread(() =>
                        {
                            scanDialog.SetMessage(_message);
                        });

                        RunOnUiThread(() =>
                        {
                            scanDialog.SetTitle(_title);
                        });

                        System.Threading.Thread.Sleep(1000);
                    }


                    RunOnUiThread(() =>
                    {
                        scanDialog.Dismiss();
                    });
                    RunOnUiThread(() =>
                    {
                        // Remove title 
                        TextView _tv_select = FindViewById<TextView>(Resource.Id.select_label);
                        _tv_select.Text = "Select Node";
                    });

                    // Set before the widgets are placed, so it ends the reload task whether or not
                    // any node was found.
                    _nodes_found = true;

                    if (act_dashboard.nodesConfig.Count > 0)
                    {
                        for (int i = 0; i < act_dashboard.nodesConfig.Count; i++)
                        {
                            Bundle _arguments = new Bundle();
                            _arguments.PutString("NODE_NAME", act_dashboard.nodesConfig[i].node_name);
                            _arguments.PutString("NODE_GUID", act_dashboard.nodesConfig[i].node_guid);

                            // Maps the list index to one of eight fixed placeholders. Nodes past
                            // index 7 hit the default branch and get no widget. Each fragment is
                            // tagged "ns" plus its index, e.g. ns3.
                            switch (i)
                            {
                                case 0:
                                    _currentPlaceHolder = Resource.Id.frame_placeholder_ns00;
                                    break;
                                case 1:
                                    _currentPlaceHolder = Resource.Id.frame_placeholder_ns01;
                                    break;
                                case 2:
                                    _currentPlaceHolder = Resource.Id.frame_placeholder_ns02;
                                    break;
                                case 3:
                                    _currentPlaceHolder = Resource.Id.frame_placeholder_ns03;
                                    break;
                                case 4:
                                    _currentPlaceHolder = Resource.Id.frame_placeholder_ns04;
                                    break;
                                case 5:
                                    _currentPlaceHolder = Resource.Id.frame_placeholder_ns05;
                                    break;
                                case 6:
                                    _currentPlaceHolder = Resource.Id.frame_placeholder_ns06;
                                    break;
                                case 7:
                                    _currentPlaceHolder = Resource.Id.frame_placeholder_ns07;
                                    break;
                                default:
                                    continue;   // eight node places: a later node would replace the eighth
                            }

                            _nodeFrag = new cl_frag_nodeWidget();
                            _nodeFrag.Arguments = _arguments;

                            FragmentManager.BeginTransaction()
                               .Replace(_currentPlaceHolder, _nodeFrag, "ns" + i.ToString())
                               .Commit();
                        }

                        // Leaves the thread here, so the no-nodes toast and Finish below run only
                        // when nodesConfig is still empty after the countdown.
                        return;
                    }

                    RunOnUiThread(() => Toast.MakeText(this, "No Nodes Found - Please Run Default Dashboard Setup", ToastLength.Long).Show());
                    Finish();

                })).Start();
            });
        }

        // FRAGMENT METHODS
        public void send_nodeGuid(String node_guid)
        {
            // Removes the fragment held in _nodeFrag, which is the one the scan loop created last.
            FragmentManager.BeginTransaction().Remove(_nodeFrag).Commit();

            // Get Network Information
            cl_genFunctions _com = new cl_genFunctions();
            cl_dataStructures._returnNetworkInfo _networkInfo;
            _networkInfo = new cl_dataStructures._returnNetworkInfo();

            _networkInfo = _com.getNetworkInfo(this);

            // Handle dashboard initialization
            act_dashboard.currentNodeGuid = node_guid;

            // The caller reads SELECTED_NODE and CURRENT_SSID from this result.
            // act_dashboard.currentNodeGuid is also set above, so the choice is visible in static
            // state as well.
            Intent intent = new Intent(this, typeof(act_dashboard));
            intent.PutExtra("SELECTED_NODE", node_guid);
            intent.PutExtra("CURRENT_SSID", _networkInfo.SSID);
            SetResult(Result.Ok, intent);
            Finish();
        }
    }
}

/*
 * Fills a switches screen with one relay widget per channel for the node named by
 * act_dashboard.currentNodeGuid. The fragment's Tag selects which half it shows: "SWITCH_FRAG_A"
 * gets the A layout and channels 0 to 7, and any other tag gets the B layout and channels 8 to 15.
 * OnResume starts build_dashboard on a pool thread unless the screen is built or a build is still
 * running. That method polls act_dashboard.nodesConfig once a second until the node appears with
 * relay config, reads each channel's TYPE and NAME, and adds a cl_frag_switchWidget into the
 * matching container. OnPause clears _isRunning so the polling loop ends.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.ServiceModel;
using System.Threading.Tasks;

using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;



namespace ixraLix
{
    public class cl_frag_switches : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Last channel index visited, inclusive: 7 for the A half and 15 for the B half, on both
        /// phones and tablets. With the start channel set in build_dashboard, each half covers 8
        /// channels.
        /// </summary>
        int _numPlaceHolders;

        /// <summary>
        /// Read from the SELECTED_NODEGUID argument in OnCreateView; stays null when the fragment
        /// has no arguments.
        /// </summary>
        string _selectedNodeGuid;

        /// <summary>
        /// True from OnResume until OnPause; the build loop stops at its next check once this is
        /// false.
        /// </summary>
        bool _isRunning;
        /// <summary>
        /// Set after one complete pass over the channel range; while true, OnResume starts no
        /// further build.
        /// </summary>
        bool _dashboardBuilt;
        /// <summary>
        /// Last task started by OnResume, checked so that only one build runs at a time.
        /// </summary>
        Task _buildDashboardTask;

       public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Fetch the view associated with the Fragment

            View rootView;

            if (act_dashboard.isTablet == true)
            {
                // Tag is the one given when the fragment was added. Only the exact text
                // "SWITCH_FRAG_A" selects the A half; any other value, null included, selects B.
                // build_dashboard repeats this test, so the layout and the channel range stay in
                // step.
                if (Tag == "SWITCH_FRAG_A")
                {
                    // Fetch the layout that defines the content (identify a tablet)
                    rootView = inflater.Inflate(Resource.Layout.frag_dashboardSwitches_A_tablet, container, false);
                    _numPlaceHolders = 7;

                }
                else
                {
                    // Fetch the layout that defines the content (identify a tablet)
                    rootView = inflater.Inflate(Resource.Layout.frag_dashboardSwitches_B_tablet, container, false);
                    _numPlaceHolders = 15;
                }
            }
            else
            {
                if (Tag == "SWITCH_FRAG_A")
                {
                    // Fetch the layout that defines the content (identify a phone)
                    rootView = inflater.Inflate(Resource.Layout.frag_dashboardSwitches_A_phone, container, false);
                    _numPlaceHolders = 7;
                }
                else
                {
                    // Fetch the layout that defines the content (identify a phone)
                    rootView = inflater.Inflate(Resource.Layout.frag_dashboardSwitches_B_phone, container, false);
                    _numPlaceHolders = 15;
                }
            }

            // Arguments is null when the fragment was created without a bundle, and the guid is
            // then left unset.
            if (Arguments != null)
            {
                _selectedNodeGuid = Arguments.GetString("SELECTED_NODEGUID");
            }

            // Return the populated View
            return rootView;
        }

        public override void OnStart()
        {
            // Always place the base call last
            base.OnStart();
        }

        public override void OnResume()
        {
            _isRunning = true;
            bool restartTask = false;


            // Start a build only when none has succeeded and none is running. On the first resume
            // the task is null, so one starts; after a build that ended in the catch block, the
            // task is completed and the flag is still false, so a new one starts.
            if (_dashboardBuilt == false)
            {
                if (_buildDashboardTask != null)
                {
                    if (!_buildDashboardTask.IsCompleted)
                    {
                        restartTask = false;
                    }
                    else
                    {
                        restartTask = true;
                    }
                }
                else {
                    restartTask = true;
                }

                if (restartTask == true)
                {
                    // Runs on a pool thread so the polling sleeps stay off the UI thread.
                    _buildDashboardTask = Task.Run(() => { build_dashboard(); });
                }
            }


            // Always place the base call last
            base.OnResume();
        }

        public override void OnPause()
        {
            // Does not stop the task directly; the task sees false on its next loop check and
            // returns.
            _isRunning = false;
            base.OnPause();
        }

        protected void build_dashboard()
        {

            // Container view id for the current channel, set by the switch on loopv before each
            // transaction.
            int widgetToLoad = 0;
            // First channel of this half: 0 for A and 8 for B. The loop runs from here to
            // _numPlaceHolders inclusive, e.g. 8 to 15 for B.
            int widgetChannel = 0;
            // Tag prefix for created widgets, giving tags such as "SWITCHA_3" or "SWITCHB_12"; the
            // same tags find widgets that are already present.
            string widgetType = string.Empty;
            // Passed to each widget as SENDER so it can tell which half created it.
            string widgetSender = string.Empty;
            cl_genFunctions fnc = new cl_genFunctions();

            try
            {

                Android.Support.V4.App.FragmentManager fragMan = FragmentManager;

                // Same Tag test as OnCreateView, so the channel range matches the inflated layout.
                if (Tag == "SWITCH_FRAG_A")
                {
                    widgetChannel = 0;
                    widgetType = "SWITCHA_";
                    widgetSender = "SWITCH_FRAG_A";
                }
                else
                {
                    widgetChannel = 8;
                    widgetType = "SWITCHB_";
                    widgetSender = "SWITCH_FRAG_B";
                }

                // The node is looked up again on every iteration, so a config that arrives later
                // is found on a later pass.
                while ((_dashboardBuilt == false) && (_isRunning == true))
                {
                    // -------------------------------------- Config Available ------------------------------------------

                    cl_dataStructures._nodesConfigClass SearchResult = act_dashboard.nodesConfig.Find(
                        delegate (cl_dataStructures._nodesConfigClass e)
                        { return e.node_guid == act_dashboard.currentNodeGuid; });

                    // List.Find returns null when no entry carries the current node guid; that
                    // case sleeps and retries.
                    if (SearchResult != null)
                    {
                        // Widgets are built only once the found node also has relay config; until
                        // then _dashboardBuilt stays false and the loop continues.
                        if (SearchResult._relayConfig != null)
                        {

                            // need to loop a specific amount of times
                            for (int loopv = widgetChannel; loopv <= _numPlaceHolders; loopv++)
                            {

                                // An existing widget with this channel's tag, such as one the
                                // FragmentManager kept, stays in place and the channel is skipped.
                                Android.Support.V4.App.Fragment thisFrag = fragMan.FindFragmentByTag(widgetType + loopv.ToString());
                                if (thisFrag == null)
                                {
                                    string channelType = string.Empty;
                                    string channelName = string.Empty;
                                    // Each case reads relay channel loopv's TYPE and NAME options
                                    // for the node through config_findOption and picks the
                                    // container with the same number. For example, loopv 12 reads
                                    // channel 12's options and targets dashWidgetSwitch12.
                                    switch (loopv)
                                    {
                                        case 0:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 0, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 0, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch00;
                                            break;
                                        case 1:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 1, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 1, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch01;
                                            break;
                                        case 2:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 2, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 2, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch02;
                                            break;
                                        case 3:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 3, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 3, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch03;
                                            break;
                                        case 4:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 4, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 4, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch04;
                                            break;
                                        case 5:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 5, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 5, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch05;
                                            break;
                                        case 6:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 6, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 6, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch06;
                                            break;
                                        case 7:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 7, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 7, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch07;
                                            break;
                                        case 8:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 8, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 8, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch08;
                                            break;
                                        case 9:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 9, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 9, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch09;
                                            break;
                                        case 10:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 10, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 10, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch10;
                                            break;
                                        case 11:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 11, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 11, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch11;
                                            break;
                                        case 12:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 12, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 12, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch12;
                                            break;
                                        case 13:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 13, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 13, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch13;
                                            break;
                                        case 14:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 14, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 14, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch14;
                                            break;
                                        case 15:
                                            channelType = fnc.config_findOption(SearchResult.node_guid, "RELAY", 15, "TYPE");
                                            channelName = fnc.config_findOption(SearchResult.node_guid, "RELAY", 15, "NAME");
                                            widgetToLoad = Resource.Id.dashWidgetSwitch15;
                                            break;
                                    }

                                    // The channel goes into ITEM_CHANNEL as text, the relay TYPE
                                    // into ITEM_TYPE and the NAME into ITEM_TITLE. SENDER_TYPE and
                                    // SENDER identify the switches screen and its half.
                                    Bundle initBundle = new Bundle();

                                    // send standard params as a bundle make sure you use put methods, NOT simple "."
                                    initBundle.PutString("DASHBOARD_POSITION", "");
                                    initBundle.PutString("NODE_GUID", SearchResult.node_guid);
                                    initBundle.PutString("NODE_NAME", SearchResult.node_name);
                                    initBundle.PutString("ITEM_TYPE", channelType);
                                    initBundle.PutString("ITEM_CHANNEL", loopv.ToString());
                                    initBundle.PutString("ITEM_TITLE", channelName);
                                    initBundle.PutString("SENDER_TYPE", "SWITCHES");
                                    initBundle.PutString("SENDER", widgetSender);

                                    // Every channel gets a cl_frag_switchWidget whatever its
                                    // configured type; the type reaches the widget only through
                                    // the bundle.
                                    cl_frag_switchWidget switchWidget = new cl_frag_switchWidget();
                                    switchWidget.Arguments = initBundle;
                                    // Replace empties the container and adds the widget under its
                                    // tag, which the FindFragmentByTag check above then finds on
                                    // any later pass.
                                    FragmentManager.BeginTransaction().Replace(widgetToLoad, switchWidget, widgetType + loopv.ToString()).Commit();

                                }
                            }
                            // Marked built after one pass over the range, so OnResume starts no
                            // further build for this instance.
                            _dashboardBuilt = true;
                        }

                    }
                    else
                    {
                        // Node not yet present in nodesConfig: wait one second before searching
                        // again.
                        System.Threading.Thread.Sleep(1000);
                    }

                }
            }
            catch (Exception e)
            {
                // The failure is only logged; the flag stays false and the task is completed, so
                // the next OnResume retries, and channels already added are kept by the tag check.
                System.Console.WriteLine(e.Message);

            }
        }

    }
}

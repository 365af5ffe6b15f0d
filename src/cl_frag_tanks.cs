/*
 * Shows up to four tank widgets for the node named by act_dashboard.currentNodeGuid. OnCreateView
 * inflates a tablet or phone layout. OnResume starts build_dashboard on a pool thread unless the
 * screen is already built or a build is still running. That method polls act_dashboard.nodesConfig
 * once a second until the node appears with an ADC_0 config. It then adds a cl_frag_tankWidget_BAR
 * for each of channels 0 to 3 whose channel_N_maps is set. OnPause clears _isRunning so the wait
 * stops.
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
    public class cl_frag_tanks : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Read from the SELECTED_NODEGUID argument when the fragment has arguments; stays null
        /// otherwise.
        /// </summary>
        string _selectedNodeGuid;

        /// <summary>
        /// Raised in OnResume and cleared in OnPause; the build loop runs only while it is true.
        /// </summary>
        bool _isRunning;
        /// <summary>
        /// True once a pass has run with the ADC_0 config present; OnResume then starts nothing
        /// further.
        /// </summary>
        bool _dashboardBuilt;
        /// <summary>
        /// Kept so OnResume can avoid starting a second build while one is still running.
        /// </summary>
        Task _buildDashboardTask;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Fetch the view associated with the Fragment

            View rootView;

            // Both layouts supply containers dashWidgetTank00 to dashWidgetTank03, which
            // build_dashboard fills for channels 0 to 3.
            if (act_dashboard.isTablet == true)
            {
                // Fetch the layout that defines the content (identify a tablet)
                rootView = inflater.Inflate(Resource.Layout.frag_dashboardTanks_tablet, container, false);
            }
            else
            {
                // Fetch the layout that defines the content (identify a phone)
                rootView = inflater.Inflate(Resource.Layout.frag_dashboardTanks_phone, container, false);
            }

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
            // Set before the task check, so a new task passes its first while test.
            _isRunning = true;
            bool restartTask = false;


            // A build starts when none has succeeded and the previous task is absent or finished;
            // a running task is left alone and resumes polling once _isRunning is true again.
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
                else
                {
                    restartTask = true;
                }

                if (restartTask == true)
                {
                    // Pool thread, so the one-second polling sleeps do not block the UI.
                    _buildDashboardTask = Task.Run(() => { build_dashboard(); });
                }
            }


            // Always place the base call last
            base.OnResume();
        }

        public override void OnPause()
        {
            // Signals the build loop to stop at its next check; nothing is cancelled here.
            _isRunning = false;
            base.OnPause();
        }

        protected void build_dashboard()
        {
            string channelType = string.Empty;

            // SENDER value given to every tank widget.
            string widgetSender = "TANKS_FRAG";

            // Helper that reads each channel's TYPE and NAME options from the node's ADC_0 config.
            cl_genFunctions fnc = new cl_genFunctions();

            try
            {

                Android.Support.V4.App.FragmentManager fragMan = FragmentManager;


                while ((_dashboardBuilt == false) && (_isRunning == true))
                {
                    // -------------------------------------- Config Available ------------------------------------------

                    cl_dataStructures._nodesConfigClass SearchResult = act_dashboard.nodesConfig.Find(
                        delegate (cl_dataStructures._nodesConfigClass e)
                        { return e.node_guid == act_dashboard.currentNodeGuid; });

                    // List.Find returns null until nodesConfig holds the current node; that case
                    // sleeps and retries.
                    if (SearchResult != null)
                    {
                        // Widgets are built only once the node has an ADC_0 config; until then the
                        // flag stays false and the loop continues.
                        if (SearchResult._adc0Config != null)
                        {


                            // Each channel block is independent. With maps on channels 0 and 2
                            // only, widgets tank_0 and tank_2 are added, and containers 01 and 03
                            // are left as the layout has them.
                            if (SearchResult._adc0Config.channel_0_maps != null)
                            {
                                // The channel number is passed as text, the TYPE option as
                                // ITEM_TYPE and the NAME option as ITEM_FOOTER, with ITEM_TITLE
                                // fixed to "Water" for every tank.
                                Bundle initBundle = new Bundle();

                                // send standard params as a bundle make sure you use put methods, NOT simple "."
                                initBundle.PutString("DASHBOARD_POSITION", "");
                                initBundle.PutString("NODE_GUID", SearchResult.node_guid);
                                initBundle.PutString("NODE_NAME", SearchResult.node_name);
                                initBundle.PutString("ITEM_TYPE", fnc.config_findOption(SearchResult.node_guid, "ADC_0", 0, "TYPE"));
                                initBundle.PutString("ITEM_CHANNEL", "0");
                                initBundle.PutString("ITEM_TITLE", "Water");
                                initBundle.PutString("ITEM_FOOTER", fnc.config_findOption(SearchResult.node_guid, "ADC_0", 0, "NAME"));
                                initBundle.PutString("SENDER_TYPE", "TANKS");
                                initBundle.PutString("SENDER", widgetSender);

                                // An existing "tank_0" fragment, such as one the FragmentManager
                                // kept, stays in place, and no new widget is added for channel 0.
                                Android.Support.V4.App.Fragment thisFrag = FragmentManager.FindFragmentByTag("tank_0");

                                if (thisFrag == null)
                                {
                                    cl_frag_tankWidget_BAR tankFragment = new cl_frag_tankWidget_BAR();
                                    tankFragment.Arguments = initBundle;
                                    FragmentManager.BeginTransaction().Replace(Resource.Id.dashWidgetTank00, tankFragment, "tank_0").Commit();
                                }

                            }

                            // Channel 1 follows the same pattern, using tag "tank_1" and container
                            // dashWidgetTank01.
                            if (SearchResult._adc0Config.channel_1_maps != null)
                            {
                                Bundle initBundle = new Bundle();

                                // send standard params as a bundle make sure you use put methods, NOT simple "."
                                initBundle.PutString("DASHBOARD_POSITION", "");
                                initBundle.PutString("NODE_GUID", SearchResult.node_guid);
                                initBundle.PutString("NODE_NAME", SearchResult.node_name);
                                initBundle.PutString("ITEM_TYPE", fnc.config_findOption(SearchResult.node_guid, "ADC_0", 1, "TYPE"));
                                initBundle.PutString("ITEM_CHANNEL", "1");
                                initBundle.PutString("ITEM_TITLE", "Water");
                                initBundle.PutString("ITEM_FOOTER", fnc.config_findOption(SearchResult.node_guid, "ADC_0", 1, "NAME"));
                                initBundle.PutString("SENDER_TYPE", "TANKS");
                                initBundle.PutString("SENDER", widgetSender);


                                Android.Support.V4.App.Fragment thisFrag = FragmentManager.FindFragmentByTag("tank_1");
                                if (thisFrag == null)
                                {
                                    cl_frag_tankWidget_BAR tankFragment = new cl_frag_tankWidget_BAR();
                                    tankFragment.Arguments = initBundle;
                                    FragmentManager.BeginTransaction().Replace(Resource.Id.dashWidgetTank01, tankFragment, "tank_1").Commit();
                                }
                            }
                            // Channel 2 follows the same pattern, using tag "tank_2" and container
                            // dashWidgetTank02.
                            if (SearchResult._adc0Config.channel_2_maps != null)
                            {
                                Bundle initBundle = new Bundle();

                                // send standard params as a bundle make sure you use put methods, NOT simple "."
                                initBundle.PutString("DASHBOARD_POSITION", "");
                                initBundle.PutString("NODE_GUID", SearchResult.node_guid);
                                initBundle.PutString("NODE_NAME", SearchResult.node_name);
                                initBundle.PutString("ITEM_TYPE", fnc.config_findOption(SearchResult.node_guid, "ADC_0", 2, "TYPE"));
                                initBundle.PutString("ITEM_CHANNEL", "2");
                                initBundle.PutString("ITEM_TITLE", "Water");
                                initBundle.PutString("ITEM_FOOTER", fnc.config_findOption(SearchResult.node_guid, "ADC_0", 2, "NAME"));
                                initBundle.PutString("SENDER_TYPE", "TANKS");
                                initBundle.PutString("SENDER", widgetSender);

                                Android.Support.V4.App.Fragment thisFrag = FragmentManager.FindFragmentByTag("tank_2");
                                if (thisFrag == null)
                                {
                                    cl_frag_tankWidget_BAR tankFragment = new cl_frag_tankWidget_BAR();
                                    tankFragment.Arguments = initBundle;
                                    FragmentManager.BeginTransaction().Replace(Resource.Id.dashWidgetTank02, tankFragment, "tank_2").Commit();
                                }
                            }
                            // Channel 3 follows the same pattern, using tag "tank_3" and container
                            // dashWidgetTank03.
                            if (SearchResult._adc0Config.channel_3_maps != null)
                            {

                                Bundle initBundle = new Bundle();

                                // send standard params as a bundle make sure you use put methods, NOT simple "."
                                initBundle.PutString("DASHBOARD_POSITION", "");
                                initBundle.PutString("NODE_GUID", SearchResult.node_guid);
                                initBundle.PutString("NODE_NAME", SearchResult.node_name);
                                initBundle.PutString("ITEM_TYPE", fnc.config_findOption(SearchResult.node_guid, "ADC_0", 3, "TYPE"));
                                initBundle.PutString("ITEM_CHANNEL", "3");
                                initBundle.PutString("ITEM_TITLE", "Water");
                                initBundle.PutString("ITEM_FOOTER", fnc.config_findOption(SearchResult.node_guid, "ADC_0", 3, "NAME"));
                                initBundle.PutString("SENDER_TYPE", "TANKS");
                                initBundle.PutString("SENDER", widgetSender);

                                Android.Support.V4.App.Fragment thisFrag = FragmentManager.FindFragmentByTag("tank_3");
                                if (thisFrag == null)
                                {
                                    cl_frag_tankWidget_BAR tankFragment = new cl_frag_tankWidget_BAR();
                                    tankFragment.Arguments = initBundle;
                                    FragmentManager.BeginTransaction().Replace(Resource.Id.dashWidgetTank03, tankFragment, "tank_3").Commit();
                                }
                            }
                            // Set after one pass once the ADC_0 config exists, even if no channel
                            // had maps, so this instance builds no more.
                            _dashboardBuilt = true;
                        }

                    }
                    else
                    {
                        // Node not in nodesConfig yet: wait one second, then look again.
                        System.Threading.Thread.Sleep(1000);
                    }

                }
            }
            catch (Exception e)
            {
                // Only the message is logged; the flag stays false, so the next OnResume starts a
                // new build, and tanks already added are kept by their tag checks.
                System.Console.WriteLine(e.Message);

            }
        }

    }
}

/*
 * Hosts the battery page and fills it with three child widgets: battery, power, and a
 * battery-and-power log. OnResume starts build_dashboard on a background task unless the page is
 * already built or a build is still running. The build polls act_dashboard.dashLayoutList once a
 * second until the "BATTERY" entry has a node guid. It then places each widget that is not yet
 * present into its layout slot, under its own tag. Each widget gets that guid and the sender tag
 * "BATTERY_FRAG", which it looks up to decide whether to refresh. _dashboardBuilt stops later
 * builds, and _isRunning, cleared in OnPause, ends a wait that is still polling.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Graphics;
using Android.Webkit;
using Android.Preferences;
using Android.Media;
using System.ServiceModel.Channels;

namespace ixraLix
{
    public class cl_frag_batteryAndPower : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Read from the "SELECTED_NODEGUID" argument; the build takes its guid from the dashboard
        /// layout list instead.
        /// </summary>
        string _selectedNodeGuid;
        /// <summary>
        /// Set by OnResume and cleared by OnPause; build_dashboard keeps polling only while it is
        /// true.
        /// </summary>
        bool _isRunning;

        /// <summary>
        /// Becomes true only after all three widget transactions are committed, and from then on
        /// OnResume skips building.
        /// </summary>
        bool _dashboardBuilt; 
        Task _buildDashboardTask; 

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view;

            // Both layouts need the slot ids batPwr_row3_col1, batPwr_row3_col3 and batPwr_row5,
            // because build_dashboard replaces into those ids whichever layout was chosen.
            if (act_dashboard.isTablet)
            {
                view = inflater.Inflate(Resource.Layout.frag_batteryAndPower, container, false);
            }
            else
            {
                view = inflater.Inflate(Resource.Layout.frag_batteryAndPower_phone, container, false);
            }

            if (Arguments != null)
                _selectedNodeGuid = Arguments.GetString("SELECTED_NODEGUID"); // Node Guid

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// A build starts only if none has finished successfully and no earlier build task is still
        /// running.
        /// </summary>
        public override void OnResume()
        {
            _isRunning = true;
            bool runDataTask = false;

            if (_dashboardBuilt == false)
            {
                if (_buildDashboardTask != null)
                {
                    // task is not null, so check status to see if it is running.
                    if (_buildDashboardTask.IsCompleted)
                        runDataTask = true;
                }
                else
                    runDataTask = true; // task is null, so run it.

                if (runDataTask == true)
                    _buildDashboardTask = Task.Run(() => { build_dashboard(); });
            }
            

            base.OnResume();
        }

        public override void OnPause()
        {
            _isRunning = false;            
            base.OnPause();
        }


        /// <summary>
        /// Runs off the UI thread. Any exception is logged and leaves _dashboardBuilt false, so the
        /// next OnResume tries the build again.
        /// </summary>
        protected void build_dashboard()
        {
            string errorMessage = string.Empty;
            // Each widget looks up this tag in its FragmentManager and reads IsHidden on the
            // result, so it has to name a fragment registered there.
            string senderFrag = "BATTERY_FRAG";
            string _node_guid = string.Empty;
            cl_genFunctions _genFuncs = new cl_genFunctions();

            


            // Battery frag
            // 
            // col1 = Battery - widget
            // col3 = Power - widget
            // row5 = Battery & Power Log - widget

            try
            {
                Android.Support.V4.App.FragmentManager fm = FragmentManager;

                // The loop ends when the build completes or when OnPause clears _isRunning while
                // the loop is still waiting for a guid.
                while (_dashboardBuilt == false && _isRunning == true)
                {
                    // get node guid - array, strucutre, object(position)
                    cl_dataStructures._dashboardlayoutStructure _dashLayout = act_dashboard.dashLayoutList.Find(e => e.item_type == "BATTERY");

                    if (_dashLayout.node_guid != null)
                    {
                        _node_guid = _dashLayout.node_guid; // Guid from DB

                        // Create Battery Widget
                        Android.Support.V4.App.Fragment battery = fm.FindFragmentByTag("BAP_BATTERY");

                        // The tag check stops a retried build from adding a second battery widget
                        // when the first one survived.
                        if (battery == null)
                        {
                            var battery_frag = new cl_frag_batteryWidgetFull();
                            // create a bundle with args and then add a new instance of the fragment.
                            Bundle args = new Bundle();
                            args.PutString("NODE_GUID", _node_guid);
                            args.PutString("WIDGET_TYPE", "BATTERY_DATA");
                            args.PutString("WIDGET_TITLE", "Battery Data");
                            args.PutString("SENDER_TYPE", "BATTERY_DATA");
                            args.PutString("SENDER", senderFrag);
                            battery_frag.Arguments = args;
                            // Replace removes anything already in the slot, and the tag lets later
                            // checks find this widget.
                            fm.BeginTransaction().Replace(Resource.Id.batPwr_row3_col1, battery_frag, "BAP_BATTERY").Commit();
                        }
                                       
                                                
                        // Create Power Widget
                        Android.Support.V4.App.Fragment power = fm.FindFragmentByTag("BAP_POWER");

                        // Same duplicate check for the power widget, which goes into the
                        // right-hand slot of row 3.
                        if (power == null)
                        {
                            cl_frag_powerWidgetFull power_frag = new cl_frag_powerWidgetFull();
                            // create a bundle with args and then add a new instance of the fragment.
                            Bundle args = new Bundle();
                            args.PutString("NODE_GUID", _node_guid);
                            args.PutString("WIDGET_TYPE", "POWER_DATA");
                            args.PutString("WIDGET_TITLE", "Power Data");
                            args.PutString("SENDER_TYPE", "POWER_DATA");
                            args.PutString("SENDER", senderFrag);
                            power_frag.Arguments = args;
                            fm.BeginTransaction().Replace(Resource.Id.batPwr_row3_col3, power_frag, "BAP_POWER").Commit();
                        }

                        // Create Battery & Power Log Widget
                        Android.Support.V4.App.Fragment pwrlog = fm.FindFragmentByTag("BATPWR_LOG");

                        // Same duplicate check for the log widget, which spans row 5.
                        if (pwrlog == null)
                        {
                            cl_frag_batPwrLogWidget pwrlog_frag = new cl_frag_batPwrLogWidget();
                            // create a bundle with args and then add a new instance of the fragment.
                            Bundle args = new Bundle();
                            args.PutString("NODE_GUID", _node_guid);
                            args.PutString("WIDGET_TYPE", "BATPWR_LOG");
                            args.PutString("WIDGET_TITLE", "Battery & Power Log");
                            args.PutString("SENDER_TYPE", "BATPWR_LOG");
                            args.PutString("SENDER", senderFrag);
                            pwrlog_frag.Arguments = args;
                            this.FragmentManager.BeginTransaction().Replace(Resource.Id.batPwr_row5, pwrlog_frag, "BATPWR_LOG").Commit();
                        }                        

                        // Set only after all three widgets exist or were found by tag.
                        _dashboardBuilt = true; // breaks while loop
                    }
                    else
                    {
                        // Waits one second before reading the layout list again.
                        Thread.Sleep(1000);
                    }

                }



            }
            catch (Exception ex)
            {
                // The failure is only printed; the build ends and the page stays unbuilt until the
                // next resume.
                Console.WriteLine(ex.Message);
            }
        }
    }
}

/*
 * Builds a settings screen from four cl_frag_utilityWidget tiles: remote access registration, node
 * restart, app shutdown and node time sync. OnCreateView inflates the phone or tablet layout and
 * starts build_dashboard on a background task. That method commits one Replace transaction per
 * tile into fixed containers. Each tile's look and click action come only from the WIDGET_TYPE,
 * WIDGET_TITLE and WIDGET_FOOTER values it is given. There is no built flag here: every
 * OnCreateView call runs the build again, and Replace swaps out whatever tile a container already
 * holds.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;

namespace ixraLix
{
    public class cl_frag_systemUtils : Android.Support.V4.App.Fragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        private String _selectedNodeGuid = String.Empty;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view;

            if (act_dashboard.isTablet == true)
                view = inflater.Inflate(Resource.Layout.content_settings_tablet, container, false);
            else
                view = inflater.Inflate(Resource.Layout.content_settings_phone, container, false);

            // Without an arguments bundle, the guid keeps its empty default.
            if (Arguments != null)
            {
                this._selectedNodeGuid = Arguments.GetString("SELECTED_NODEGUID");
            }

            // Build Dashboard >
            // -------------------------------------
            Task _buildDashboardTask = Task.Run(() =>
            {
                build_dashboard();
            });

            return view;
        }

        /// <summary>
        /// Creates the four tiles in a fixed order: registration, restart, shutdown, time sync.
        /// Each one gets its own argument bundle and its own container.
        /// </summary>
        protected void build_dashboard()
        {
            string _logMessage = string.Empty;
            // Stored under SENDER in each tile's arguments, alongside SENDER_TYPE SYS_UTILS.
            string _sender = "SYSTEM_UTILS";

            try
            {
                Android.Support.V4.App.FragmentManager _fragmentManager = this.FragmentManager;

                // Add Utility Widget 1 >
                // -------------------------------------
                Bundle _utilityData_register = new Bundle();
                _utilityData_register.PutString("WIDGET_TYPE", "REMOTE_ACCESS");
                _utilityData_register.PutString("WIDGET_TITLE", "Remote Access");
                _utilityData_register.PutString("WIDGET_FOOTER", "REGISTRATION");
                _utilityData_register.PutString("SENDER_TYPE", "SYS_UTILS");
                _utilityData_register.PutString("SENDER", _sender);

                // Instantiate New Fragment >
                // -------------------------------------
                cl_frag_utilityWidget _utilityWidget_register = new cl_frag_utilityWidget();
                _utilityWidget_register.Arguments = _utilityData_register;

                // The tag here is REMOTE_ACCESS_SETUP, while the other three tiles use their
                // WIDGET_TYPE as the tag.
                this.FragmentManager.BeginTransaction().Replace(Resource.Id.content_utility_setup, _utilityWidget_register, "REMOTE_ACCESS_SETUP").Commit();

                // ---------------------------------------------------------------------------------------------------------------------------------------

                // Add Utility Widget 2 >
                // -------------------------------------
                Bundle _utilityData_restart = new Bundle();
                // RESTART_NODE makes the tile ask for confirmation and then send a restart command
                // to the current node.
                _utilityData_restart.PutString("WIDGET_TYPE", "RESTART_NODE");
                _utilityData_restart.PutString("WIDGET_TITLE", "Restart");
                _utilityData_restart.PutString("WIDGET_FOOTER", "RESTART NODE");
                _utilityData_restart.PutString("SENDER_TYPE", "SYS_UTILS");
                _utilityData_restart.PutString("SENDER", _sender);

                // Instantiate New Fragment >
                // -------------------------------------
                cl_frag_utilityWidget _utilityWidget_restart = new cl_frag_utilityWidget();
                _utilityWidget_restart.Arguments = _utilityData_restart;

                this.FragmentManager.BeginTransaction().Replace(Resource.Id.content_utility_restart, _utilityWidget_restart, "RESTART_NODE").Commit();

                // ---------------------------------------------------------------------------------------------------------------------------------------

                // Add Utility Widget 3 >
                // -------------------------------------
                Bundle _utilityData_shutdown = new Bundle();
                // SHUTDOWN_APP only sets act_dashboard.shutdownApp when tapped, with no
                // confirmation.
                _utilityData_shutdown.PutString("WIDGET_TYPE", "SHUTDOWN_APP");
                _utilityData_shutdown.PutString("WIDGET_TITLE", "Shutdown");
                _utilityData_shutdown.PutString("WIDGET_FOOTER", "SHUTDOWN APP");
                _utilityData_shutdown.PutString("SENDER_TYPE", "SYS_UTILS");
                _utilityData_shutdown.PutString("SENDER", _sender);

                // Instantiate New Fragment >
                // -------------------------------------
                cl_frag_utilityWidget _utilityWidget_shutdown = new cl_frag_utilityWidget();
                _utilityWidget_shutdown.Arguments = _utilityData_shutdown;

                this.FragmentManager.BeginTransaction().Replace(Resource.Id.content_utility_shutdown, _utilityWidget_shutdown, "SHUTDOWN_APP").Commit();

                // ---------------------------------------------------------------------------------------------------------------------------------------

                // Add Utility Widget 4 >
                // -------------------------------------
                Bundle _utilityData_timeSync = new Bundle();
                // NODE_TIME_SYNC makes the tile ask for confirmation and then send a time sync
                // command to the current node.
                _utilityData_timeSync.PutString("WIDGET_TYPE", "NODE_TIME_SYNC");
                _utilityData_timeSync.PutString("WIDGET_TITLE", "Time Sync");
                _utilityData_timeSync.PutString("WIDGET_FOOTER", "NODE TIME SYNC");
                _utilityData_timeSync.PutString("SENDER_TYPE", "SYS_UTILS");
                _utilityData_timeSync.PutString("SENDER", _sender);

                // Instantiate New Fragment >
                // -------------------------------------
                cl_frag_utilityWidget _utilityWidget_timeSync = new cl_frag_utilityWidget();
                _utilityWidget_timeSync.Arguments = _utilityData_timeSync;

                this.FragmentManager.BeginTransaction().Replace(Resource.Id.content_utility_timeSync, _utilityWidget_timeSync, "NODE_TIME_SYNC").Commit();
            }
            catch (Exception _exception)
            {
                // An exception stops the remaining tiles from being added. Tiles already committed
                // stay in place.
                System.Console.WriteLine(_exception.Message);
            }
        }
    }
}

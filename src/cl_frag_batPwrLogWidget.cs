/*
 * Shows a titled list for the battery-and-power dashboard, refreshed by a background loop.
 * OnCreateView takes the title and a sender tag from Arguments. OnResume raises _isRunning and
 * starts updateFragmentData unless an earlier loop is still running. The loop looks up the sender
 * fragment by that tag and rebinds the list every 5 seconds while that fragment is visible.
 * OnPause clears the flag so the loop ends after its current sleep.
 */
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Locations;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace ixraLix
{
    public class cl_frag_batPwrLogWidget : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Filled from Arguments in OnCreateView; any key missing from the bundle leaves its field
        /// null.
        /// </summary>
        string _dashboard_position;
        string _node_guid;
        string _widget_type;
        string _widget_title;

        string _sender_frag;
        /// <summary>
        /// Written on the UI thread by OnResume and OnPause and polled by the background loop,
        /// which exits once it reads false.
        /// </summary>
        bool _isRunning;

        /// <summary>
        /// Kept so OnResume can tell whether the previous loop is still running before it starts
        /// another.
        /// </summary>
        Task _updateFragmentData_task;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnPause()
        {           
            _isRunning = false;
            base.OnPause();
        }

        public override void OnResume()
        {
            _isRunning = true;
            bool runTask = false;
            // A quick pause and resume inside one 5-second sleep leaves the old task incomplete,
            // so no second loop starts; the old loop wakes, sees _isRunning true again and carries
            // on.
            if (_updateFragmentData_task != null)
            {
                // task is not null, so check status to see if it is running.
                if (_updateFragmentData_task.IsCompleted)
                    runTask = true;
            }
            else
                runTask = true; // task is null, so run it.

            if (runTask == true)
                _updateFragmentData_task = Task.Run(() => { updateFragmentData(); });

            base.OnResume();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.frag_batPwrLogWidget, container, false);
            TextView frag_title = view.FindViewById<TextView>(Resource.Id.batpwr_log_title);

            if (Arguments != null)
            {
                _dashboard_position = Arguments.GetString("DASHBOARD_POSITION");
                _node_guid = Arguments.GetString("NODE_GUID");
                _widget_type = Arguments.GetString("WIDGET_TYPE");
                _widget_title = Arguments.GetString("WIDGET_TITLE");
                _sender_frag = Arguments.GetString("SENDER");
            }

            frag_title.Text = _widget_title;
            return view;
        }

        /// <summary>
        /// Background loop; it builds the adapter off the UI thread and hands only the adapter
        /// assignment to it.
        /// </summary>
        private void updateFragmentData()
        {
            // Lets the first pass fill the list even if the sender fragment starts out hidden.
            bool _firstrunWithVisibility = true;
            while (_isRunning == true)
            {
                //If the fragment that calls the method IS visible
                if (_sender_frag != null && _sender_frag.Length > 0)
                {
                    Android.Support.V4.App.FragmentManager fm = this.FragmentManager;
                    Android.Support.V4.App.Fragment fragBatPower = fm.FindFragmentByTag(_sender_frag);

                    // Later passes refresh only while the sender fragment is shown.
                    if (fragBatPower.IsHidden == false || _firstrunWithVisibility == true)
                    {
                        _firstrunWithVisibility = false;

                        // View is the root inflated in OnCreateView, so this needs OnCreateView to
                        // have run first.
                        ListView _lv_logItems = View.FindViewById<ListView>(Resource.Id.batpwr_log_detail);

                        string[] _logItems = { "No Log Items Found" };

                        ArrayAdapter _listAdapter = new ArrayAdapter<string>(this.Activity, Android.Resource.Layout.SimpleListItem1, _logItems);

                        // Views may only be changed on the UI thread, so the assignment is posted
                        // there.
                        this.Activity.RunOnUiThread(() => {

                            _lv_logItems.Adapter = _listAdapter;

                        });
                    }
                }
                // Sets the refresh period, and also how long a paused loop can take to notice the
                // cleared flag.
                Thread.Sleep(5000);
            }
        }
    }
}

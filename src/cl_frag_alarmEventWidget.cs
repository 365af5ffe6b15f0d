/*
 * Shows the alarm configuration of one node as a list of rows, each with a name and a status, and
 * refreshes it in the background. OnCreateView reads the node GUID and the tag of the hosting
 * fragment from the arguments. OnResume starts updateFragmentData on a worker task, and that loop
 * calls get_data every five seconds while the host is visible. get_data reads
 * act_dashboard.nodesConfig and passes a new adapter to the UI thread. _isRunning links the
 * lifecycle to the loop: OnPause clears it, and the loop ends after its current sleep.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Android.App;
using Android.Content;
using Android.Support.V4.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Util;
using Android.Support.V4.App;
using Android.Provider;
using Android.Views.Animations;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Media;
using Android.Preferences;

namespace ixraLix
{            
    public class cl_frag_alarmEventWidget : Android.Support.V4.App.Fragment
    {
        private string _dashboard_position;
        private string _node_guid;
        private string _widget_type;
        private string _widget_title;
        private string _sender_frag;

        /// <summary>
        /// Set by OnResume and cleared by OnPause; the worker loop keeps running only while it is
        /// true.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// Kept so that OnResume can tell whether an earlier loop is still alive before it starts
        /// another.
        /// </summary>
        private Task _updateFragmentData_task;

        public cl_frag_alarmEventWidget()
        {

        }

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
            bool startTask = false;

            // A new task starts only when none exists or the last one has finished. Example: the
            // fragment pauses and resumes within one five-second sleep; the old loop has not
            // ended, sees _isRunning true again and carries on, so no second loop is started.
            if (_updateFragmentData_task != null)
            {
                if (_updateFragmentData_task.IsCompleted)
                {
                    startTask = true;
                }
            }
            else
            {
                startTask = true;
            }

            if (startTask == true)
            {
                _updateFragmentData_task = Task.Run(() => updateFragmentData());
            }

            base.OnResume();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            global::Android.Views.View view = inflater.Inflate(Resource.Layout.layout_alarmEventWidget, container, false);
            
            TextView tv_title = view.FindViewById<TextView>(Resource.Id.tvAlarmEventWidgetTitleID);

            // These keys match the bundle that cl_frag_alarmsNotify builds; a key that is absent
            // leaves its field null.
            if (Arguments != null)
            {
                _dashboard_position = Arguments.GetString("DASHBOARD_POSITION");
                _node_guid = Arguments.GetString("NODE_GUID");
                _widget_type = Arguments.GetString("WIDGET_TYPE");
                _widget_title = Arguments.GetString("WIDGET_TITLE");
                _sender_frag = Arguments.GetString("SENDER");
            }

            tv_title.Text = _widget_title;
                        
            return view;
        }

        private void updateFragmentData()
        {
            // Forces one load on the first pass even if the sending fragment is hidden, so the
            // list is filled at least once.
            bool firstpass = true;

            while (_isRunning == true)
            {
                // With no sender tag the loop only sleeps and never loads data.
                if (_sender_frag != null)
                {
                    if (_sender_frag.Length > 0)
                    {
                        Android.Support.V4.App.FragmentManager fm = this.FragmentManager;

                        // The widget is added through the same FragmentManager as its host, so the
                        // host can be found here by its tag; refreshes are skipped while the host
                        // is hidden.
                        Android.Support.V4.App.Fragment fr = fm.FindFragmentByTag(_sender_frag);

                        if (fr.IsHidden == false || firstpass == true)
                        {   
                            firstpass = false;

                            get_data();

                            Activity.RunOnUiThread(() =>
                            {
                                bool test = act_dashboard.isTablet;
                            });
                        }
                    }
                }

                // This five-second interval sets the refresh rate and also bounds how long the
                // loop lingers after OnPause.
                Thread.Sleep(5000);
            }
        }

        private void get_data()
        {
            List<string> _alarmEventItems = new List<string>();

            try
            {
                // Finds the node by an exact string match on its GUID in the shared configuration
                // list.
                cl_dataStructures._nodesConfigClass thisNodeConfig = act_dashboard.nodesConfig.Find(x => x.node_guid == _node_guid);

                if (thisNodeConfig != null)
                {
                    if (thisNodeConfig._alarmsConfig != null)
                    {
                        if (thisNodeConfig._alarmsConfig.Count > 0)
                        {
                            foreach (cl_dataStructures._nodeConfig_AlarmsConfigClass _thisNodealarm in thisNodeConfig._alarmsConfig)
                            {
                                // Example: an alarm named Door with status Armed yields one row of
                                // two lines, "Door" and "Status: Armed".
                                _alarmEventItems.Add(_thisNodealarm.alarm_name + "\nStatus: " + _thisNodealarm.alarm_status);
                            }
                        }
                        else
                        {
                            // The same placeholder row covers a missing node, a null alarm list
                            // and an empty one, so the list is never left blank.
                            _alarmEventItems.Add("No Alarm Event Items Found");
                        }
                    }
                    else
                    {
                        _alarmEventItems.Add("No Alarm Event Items Found");
                    }
                }
                else
                {
                    _alarmEventItems.Add("No Alarm Event Items Found");
                }
                

                string[] _arrayItems = _alarmEventItems.ToArray();
                
                // The adapter is built on the worker thread, but only the assignment to the
                // ListView is posted to the UI thread, because Android views may be changed only
                // from that thread.
                ListView _lv_alarmEventItems = View.FindViewById<ListView>(Resource.Id.lvAlarmEventID);
                var _listAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, _arrayItems);

                Activity.RunOnUiThread(() =>
                {
                    _lv_alarmEventItems.Adapter = _listAdapter;
                });
            }
            catch (Exception _ex)
            {
                // A failure is written to the console and ends this pass only; updateFragmentData
                // keeps looping and retries five seconds later.
                Console.WriteLine(_ex.Message);
            }
        }
    }
}

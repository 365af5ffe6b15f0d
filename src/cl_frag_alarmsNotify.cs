/*
 * Hosts the alarms screen: it chooses a tablet or phone layout, then places two child widgets into
 * it, the alarm event list and the alarm history log. OnResume starts build_dashboard on a worker
 * task until a build has once succeeded. build_dashboard polls every second until
 * act_dashboard.currentNodeGuid is set, then adds each widget unless a fragment with that widget's
 * tag already exists. Each widget receives the node GUID, its type, its title and the sender tag
 * ALARM_FRAG, which it uses to check whether this host is visible.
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
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Media;
using Android.Preferences;
using Android.Telephony;

namespace ixraLix
{            
    public class cl_frag_alarmsNotify : Android.Support.V4.App.Fragment
    {
        private string _selectedNodeGuid;
        private bool _isRunning;
        /// <summary>
        /// Set once both widgets are in place; nothing here resets it, so later resumes skip the
        /// build.
        /// </summary>
        private bool _dashboardBuilt;
        /// <summary>
        /// Lets OnResume tell whether a build loop is still running before it starts another.
        /// </summary>
        private Task _buildDashboardTask;

        public cl_frag_alarmsNotify() { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view;

            if (act_dashboard.isTablet == true)
            {
                view = inflater.Inflate(Resource.Layout.layout_alarms_notify_tablet, container, false);
            }
            else
            {
                view = inflater.Inflate(Resource.Layout.layout_alarms_notify_phone, container, false);
            }

            if (Arguments != null)
            {
                // Stored from the arguments; build_dashboard takes the node from
                // act_dashboard.currentNodeGuid instead.
                _selectedNodeGuid = Arguments.GetString("SELECTED_NODEGUID");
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
            bool startTask = false;

            // A build starts only while the dashboard is unbuilt and no earlier build task is
            // still running, so two tasks never add widgets at the same time.
            if (_dashboardBuilt == false)
            {
                if (_buildDashboardTask != null)
                {
                    if (_buildDashboardTask.IsCompleted)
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
                    _buildDashboardTask = Task.Run(() => build_dashboard());
                }
            }

            base.OnResume();
        }

        public override void OnPause()
        {
            // Clearing this ends a build loop that is still waiting; because _dashboardBuilt stays
            // false, the next OnResume starts the build again.
            _isRunning = false;
            base.OnPause();
        }

        protected void build_dashboard()
        {
            string buildDashboard_XMLStr = string.Empty;
            // Passed to both widgets as SENDER; they look up the fragment with this tag to decide
            // whether to refresh, so this fragment must be added under the same tag.
            string frag_name = "ALARM_FRAG";
            string xmlFile = string.Empty;
            cl_genFunctions GenFunct = new cl_genFunctions();

            try
            {
                Android.Support.V4.App.FragmentManager fm = this.FragmentManager;

                // Ends once the build is done or the fragment pauses. With no node GUID yet, each
                // pass sleeps one second; if the GUID appears after about three seconds, roughly
                // three empty passes run before the widgets are added.
                while (_dashboardBuilt == false && _isRunning == true)
                {
                    // Waiting for the act_dashboard.currentNodeGuid to be
                    // populated before building the dashboard.
                    if (act_dashboard.currentNodeGuid != null)
                    {
                        if (act_dashboard.currentNodeGuid.Length > 0)
                        {
                            // The tag check stops a widget from being added twice, for example
                            // when the fragment manager already holds one under that tag.
                            Android.Support.V4.App.Fragment alarmEvent = fm.FindFragmentByTag("ALARM_EVENT_LIST");
                            if (alarmEvent == null)
                            {
                                Bundle args = new Bundle();
                                args.PutString("NODE_GUID", act_dashboard.currentNodeGuid);
                                args.PutString("WIDGET_TYPE", "ALARM_EVENT_LIST");
                                args.PutString("WIDGET_TITLE", "Alarm Events List");
                                args.PutString("SENDER", frag_name);

                                cl_frag_alarmEventWidget alarmEvent_frag = new cl_frag_alarmEventWidget();

                                alarmEvent_frag.Arguments = args;

                                // Commit only schedules the transaction on the main thread, so the
                                // widget appears some time after this call returns.
                                Android.Support.V4.App.FragmentTransaction ft = this.FragmentManager.BeginTransaction();
                                ft.Replace(Resource.Id.ll_colAlarmsID, alarmEvent_frag, "ALARM_EVENT_LIST");
                                ft.Commit();
                            }

                            Android.Support.V4.App.Fragment alarmLog = fm.FindFragmentByTag("ALARM_HISTORY_LOG");
                            if (alarmLog == null)
                            {
                                Bundle args = new Bundle();
                                args.PutString("NODE_GUID", act_dashboard.currentNodeGuid);
                                args.PutString("WIDGET_TYPE", "ALARM_HISTORY_LOG");
                                args.PutString("WIDGET_TITLE", "Alarm History Log");
                                args.PutString("SENDER", frag_name);

                                cl_frag_alarmLogWidget alarmLog_frag = new cl_frag_alarmLogWidget();

                                alarmLog_frag.Arguments = args;

                                Android.Support.V4.App.FragmentTransaction ft = this.FragmentManager.BeginTransaction();
                                ft.Replace(Resource.Id.ll_colAlarmsHistLogID, alarmLog_frag, "ALARM_HISTORY_LOG");
                                ft.Commit();
                            }

                            // Set even when both widgets already existed, since in that case no
                            // further work is needed.
                            _dashboardBuilt = true;
                        }
                        else
                        {
                            Thread.Sleep(1000);
                        }
                    }
                    else
                    {
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends this attempt with _dashboardBuilt still false, so the next
                // OnResume tries the build again.
                Console.WriteLine(ex.Message);
            }

        }
                
    }
}

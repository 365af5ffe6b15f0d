/*
 * Fills the dashboard screen with one widget fragment per configured slot. OnCreateView picks a
 * tablet or phone layout and records the highest slot index. OnResume then starts build_dashboard
 * on a pool thread, unless the dashboard is already built or a build task is still running.
 * build_dashboard polls the shared act_dashboard.dashLayoutList once a second until it has
 * entries. It then makes one pass over slots 0 to _numPlaceHolders, matches each slot to a layout
 * entry by dashboardPosition, and adds a widget chosen by item_type. OnResume sets _isRunning and
 * OnPause clears it, which lets the loop stop while the fragment is paused.
 */
using System;
using System.Net.Sockets;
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
    public class cl_frag_dashboard : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Highest slot index build_dashboard visits, inclusive: 7 on tablets gives 8 slots (0 to
        /// 7), and 5 on phones gives 6 slots (0 to 5). It is set in OnCreateView, which runs before
        /// OnResume starts the build.
        /// </summary>
        int _numPlaceHolders;

        /// <summary>
        /// True between OnResume and OnPause; the build loop tests it on every iteration, so a
        /// pause ends a wait for layout data within about one second.
        /// </summary>
        bool _isRunning;
        /// <summary>
        /// Becomes true once a full pass over the slots has finished, after which OnResume never
        /// starts another build. It stays false when build_dashboard leaves through its catch block
        /// or because the fragment paused, so the next OnResume tries again.
        /// </summary>
        bool _dashboardBuilt;
        /// <summary>
        /// Keeps the last build task so OnResume can tell whether one is still in flight before
        /// starting another.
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

            // The chosen layout supplies the dashWidget containers that build_dashboard replaces,
            // so the slot count set here has to match the containers the layout defines.
            if (act_dashboard.isTablet == true)
            {
                // Fetch the layout that defines the content (identify a tablet)
                rootView = inflater.Inflate(Resource.Layout.frag_dashboard_tablet, container, false);
                _numPlaceHolders = 7;
            }
            else
            {
                // Fetch the layout that defines the content (identify a phone)
                rootView = inflater.Inflate(Resource.Layout.frag_dashboard_phone, container, false);
                _numPlaceHolders = 5;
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
            // Set before the task decision, so a task started below sees true on its first check
            // of the while condition.
            _isRunning = true;
            bool restartTask = false;

            // A build starts only when none has finished and none is in flight. Example: pause
            // while polling, then resume quickly; if the old task has not yet seen _isRunning
            // false, IsCompleted is false, no second task starts, and the old one keeps polling
            // because the flag is true again.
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
                    // Runs on a thread-pool thread, so the one-second sleeps in build_dashboard do
                    // not hold up the UI thread.
                    _buildDashboardTask = Task.Run(() => { build_dashboard(); });
                }
            }


            // Always place the base call last
            base.OnResume();
        }

        public override void OnPause()
        {
            // Only signals the build loop; the task is not cancelled and exits when it next checks
            // the while condition.
            _isRunning = false;
            base.OnPause();
        }

        protected void build_dashboard() {

            int widgetToLoad = 0;

            try
            {

                Android.Support.V4.App.FragmentManager fragMan = FragmentManager;

                // Each iteration either makes the full pass and sets _dashboardBuilt, or sleeps
                // one second because the layout list is still empty.
                while ((_dashboardBuilt == false) && (_isRunning == true))
                {

                    // dashLayoutList is shared through act_dashboard and filled elsewhere; an
                    // empty list means there is nothing to place yet.
                    if (act_dashboard.dashLayoutList.Count > 0)
                    {
                       // need to loop a specific amount of times
                        for (int loopv = 0; loopv <= _numPlaceHolders; loopv ++ )
                        {

                            // look for an item with a dashboardPosition of loopv ( returns if found )
                            cl_dataStructures._dashboardlayoutStructure SearchResult = act_dashboard.dashLayoutList.Find(
                            delegate (cl_dataStructures._dashboardlayoutStructure e)
                            { return e.dashboardPosition == loopv.ToString(); });

                            // List.Find yields default(T) when no entry has this position, so an
                            // unmatched slot shows up here as a null node_guid and is skipped.
                            // Positions are compared as text, so slot 3 matches dashboardPosition
                            // "3" but not "03".
                            if (SearchResult.node_guid != null)
                            {

                                    // The tag is "db" plus the position, e.g. "db3". A fragment
                                    // already holding that tag, such as one the FragmentManager
                                    // kept, is left in place rather than added a second time.
                                    Android.Support.V4.App.Fragment thisFrag = fragMan.FindFragmentByTag("db" + SearchResult.dashboardPosition);
                                    if (thisFrag == null)
                                    {

                                            // Widget arguments copy the layout entry's fields, and
                                            // SENDER marks the dashboard as the creator.
                                            Bundle initBundle = new Bundle();

                                            // send standard params as a bundle make sure you use put methods, NOT simple "."
                                            initBundle.PutString("DASHBOARD_POSITION", SearchResult.dashboardPosition);
                                            initBundle.PutString("NODE_GUID", SearchResult.node_guid);
                                            initBundle.PutString("NODE_NAME", SearchResult.node_name);
                                            initBundle.PutString("ITEM_TYPE", SearchResult.item_type);
                                            initBundle.PutString("ITEM_CHANNEL", SearchResult.item_channel);
                                            initBundle.PutString("ITEM_TITLE", SearchResult.item_title);
                                            initBundle.PutString("ITEM_FOOTER", SearchResult.item_footer);
                                            initBundle.PutString("SENDER", "DASHBOARD");

                                            // Maps the slot index to its container view, e.g.
                                            // loopv 3 goes into dashWidget03; the cases cover 0 to
                                            // 7, the tablet maximum.
                                            switch (loopv)
                                            {
                                                case 0:
                                                    widgetToLoad = Resource.Id.dashWidget00;
                                                    break;

                                                case 1:
                                                    widgetToLoad = Resource.Id.dashWidget01;
                                                    break;
                                                case 2:
                                                    widgetToLoad = Resource.Id.dashWidget02;
                                                    break;
                                                case 3:
                                                    widgetToLoad = Resource.Id.dashWidget03;
                                                    break;
                                                case 4:
                                                    widgetToLoad = Resource.Id.dashWidget04;
                                                    break;
                                                case 5:
                                                    widgetToLoad = Resource.Id.dashWidget05;
                                                    break;
                                                case 6:
                                                    widgetToLoad = Resource.Id.dashWidget06;
                                                    break;
                                                case 7:
                                                    widgetToLoad = Resource.Id.dashWidget07;
                                                    break;
                                            }


                                            // item_type picks the widget class: SWITCH, PUMP and
                                            // LIGHT share cl_frag_switchWidget, and a type not
                                            // listed adds nothing for that slot. Each branch
                                            // replaces the container's content and commits under
                                            // the same "db" tag that is checked above.
                                            switch (SearchResult.item_type)
                                            {
                                            case "CAMERA":
                                                cl_frag_cameraWidget tempFragment = new cl_frag_cameraWidget();
                                                tempFragment.Arguments = initBundle;
                                                FragmentManager.BeginTransaction().Replace(widgetToLoad, tempFragment, "db" + SearchResult.dashboardPosition).Commit();
                                                break;
                                            case "TEMPERATURE":
                                                cl_frag_tempWidget tempFragment1 = new cl_frag_tempWidget();
                                                tempFragment1.Arguments = initBundle;
                                                FragmentManager.BeginTransaction().Replace(widgetToLoad, tempFragment1, "db" + SearchResult.dashboardPosition).Commit();
                                                break;
                                            case "LOCATION":
                                                cl_frag_locationWidgetFull tempFragment2 = new cl_frag_locationWidgetFull();
                                                tempFragment2.Arguments = initBundle;
                                                FragmentManager.BeginTransaction().Replace(widgetToLoad, tempFragment2, "db" + SearchResult.dashboardPosition).Commit();
                                                break;
                                            case "BATTERY":
                                                cl_frag_batteryWidget tempFragment3 = new cl_frag_batteryWidget();
                                                tempFragment3.Arguments = initBundle;
                                                FragmentManager.BeginTransaction().Replace(widgetToLoad, tempFragment3, "db" + SearchResult.dashboardPosition).Commit();
                                                break;
                                            case "POWER":
                                                cl_frag_powerWidgetFull tempFragment4 = new cl_frag_powerWidgetFull();
                                                tempFragment4.Arguments = initBundle;
                                                FragmentManager.BeginTransaction().Replace(widgetToLoad, tempFragment4, "db" + SearchResult.dashboardPosition).Commit();
                                                break;
                                            case "SWITCH":
                                                cl_frag_switchWidget tempFragment5 = new cl_frag_switchWidget();
                                                tempFragment5.Arguments = initBundle;
                                                FragmentManager.BeginTransaction().Replace(widgetToLoad, tempFragment5, "db" + SearchResult.dashboardPosition).Commit();
                                                break;
                                            case "PUMP":
                                                cl_frag_switchWidget tempFragment6 = new cl_frag_switchWidget();
                                                tempFragment6.Arguments = initBundle;
                                                FragmentManager.BeginTransaction().Replace(widgetToLoad, tempFragment6, "db" + SearchResult.dashboardPosition).Commit();
                                                break;
                                            case "LIGHT":
                                                cl_frag_switchWidget tempFragment7 = new cl_frag_switchWidget();
                                                tempFragment7.Arguments = initBundle;
                                                FragmentManager.BeginTransaction().Replace(widgetToLoad, tempFragment7, "db" + SearchResult.dashboardPosition).Commit();
                                                break;
                                            case "STATUS":
                                                cl_frag_statusWidget tempFragment8 = new cl_frag_statusWidget();
                                                tempFragment8.Arguments = initBundle;
                                                FragmentManager.BeginTransaction().Replace(widgetToLoad, tempFragment8, "db" + SearchResult.dashboardPosition).Commit();
                                                break;
                                            case "TANK":
                                                cl_frag_tankWidget_BAR tempFragment9 = new cl_frag_tankWidget_BAR();
                                                tempFragment9.Arguments = initBundle;
                                                FragmentManager.BeginTransaction().Replace(widgetToLoad, tempFragment9, "db" + SearchResult.dashboardPosition).Commit();
                                                break;
                                        }
                                    }
                                }
                            }
                            // Set after a single pass even when slots had no entry or an unknown
                            // type, so this instance ignores later changes to the layout list.
                            _dashboardBuilt = true;

                    }
                    else
                    {
                        // No layout entries yet: wait one second, then check again.
                        System.Threading.Thread.Sleep(1000);
                    }

                }
            }
            catch (Exception e)
            {
                // Any failure ends the build with only the message logged. _dashboardBuilt stays
                // false, so the finished task lets the next OnResume start a fresh build, and
                // slots already committed are skipped by the tag check.
                System.Console.WriteLine(e.Message);
         
            }
        }


    }
}

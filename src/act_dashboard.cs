/*
 * Runs the app's main screen: it hosts every dashboard panel as a fragment in one container and
 * switches between them by hiding and showing, never by replacing. It also starts background loops
 * that poll relay state, network status, alarms, node logs, weather and the clock. OnCreate resets
 * the shared static state and builds the drawer, OnStart launches one-shot loaders, and OnResume
 * restarts the polling loops. OnPause sets isBackground, which ends every loop after its current
 * sleep. Other classes read and write the shared state through the public static properties, so it
 * outlives any single instance of the activity.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;

using Android.Content.Res;
using Android.Preferences;

using static ixraLix.cl_dataStructures;

using Android.Gms.Common;
using Android.Runtime;

using Firebase.Iid;
using Firebase.Messaging;
using static Android.Provider.Telephony;

using AlertDialog = Android.App.AlertDialog;

namespace ixraLix
{
    /// <summary>
    /// Declared as the launcher activity. Because ScreenSize and Orientation are listed as handled
    /// configuration changes, a rotation calls OnConfigurationChanged instead of recreating the
    /// activity. SingleTop makes a relaunch while this activity is on top arrive in OnNewIntent
    /// rather than creating a second instance.
    /// </summary>
    [Activity(MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, LaunchMode = Android.Content.PM.LaunchMode.SingleTop, NoHistory = false, Theme = "@style/MyTheme")]
    public class act_dashboard : AppCompatActivity
    {
        #region Class Definitions ***
        /// <summary>
        /// Toolbar, drawer toggle, drawer layout and drawer list are looked up and wired once in
        /// layout_setupDrawer; the code treats them as set from then on.
        /// </summary>
        private Android.Support.V7.Widget.Toolbar _dashToolbar;
        private cl_actionBarToggle _dashDrawerToggle;
        private Android.Support.V4.Widget.DrawerLayout _dashDrawerLayout;
        private ListView _dashLeftDrawer;

        /// <summary>
        /// The fragment that is currently visible. ShowFragment hides it and replaces it with the
        /// target, and the show* helpers compare it with the home fragment to decide whether they
        /// may navigate.
        /// </summary>
        private Android.Support.V4.App.Fragment _dashCurrentFragment;
        /// <summary>
        /// One instance per panel, all created and added to the content frame by
        /// layout_setupDrawer. They share a single arguments bundle holding the node GUID as it was
        /// at setup time.
        /// </summary>
        private Android.Support.V4.App.Fragment _dashSwitchesAFragment;
        private Android.Support.V4.App.Fragment _dashSwitchesBFragment;
        private Android.Support.V4.App.Fragment _dashTanksFragment;
        private Android.Support.V4.App.Fragment _dashDeviceControlFragment;
        private Android.Support.V4.App.Fragment _dashBatteryPowerFragment;
        private Android.Support.V4.App.Fragment _dashAlarmsNotifyFragment;
        private Android.Support.V4.App.Fragment _dashLocationGPSFragment;
        private Android.Support.V4.App.Fragment _dashSystemUtilsFragment;
        private Android.Support.V4.App.Fragment _dashSystemSetupFragment;
        /// <summary>
        /// The five remote-control panels are separate instances of the same fragment class.
        /// showRemote picks one of them by device type and, for televisions, by device GUID.
        /// </summary>
        private Android.Support.V4.App.Fragment _dashRemoteControl_tv_FragmentA;
        private Android.Support.V4.App.Fragment _dashRemoteControl_tv_FragmentB;
        private Android.Support.V4.App.Fragment _dashRemoteControl_ac_Fragment;
        private Android.Support.V4.App.Fragment _dashRemoteControl_mp_Fragment;
        private Android.Support.V4.App.Fragment _dashRemoteControl_sat_Fragment;
        /// <summary>
        /// Static so other classes can reach the home fragment through dashHomeFragment. It is
        /// replaced with a new instance each time layout_setupDrawer runs.
        /// </summary>
        private static Android.Support.V4.App.Fragment _dashHomeFragment;

        /// <summary>
        /// Every fragment that ShowFragment hides is pushed here just before its transaction
        /// commits, and popped again by OnBackPressed when the back stack pops that transaction.
        /// </summary>
        private Stack<Android.Support.V4.App.Fragment> _dashStackFragments;
        private ArrayAdapter _dashLeftArrayAdapter;
        private List<string> _dashLeftDataset;

        /// <summary>
        /// Static lists shared with the rest of the app through the properties below. Each OnCreate
        /// empties them in place, or creates them if they are null, rather than replacing an
        /// existing list object.
        /// </summary>
        private static List<_nodesDataClass> _nodesData = null;
        private static List<_nodesConfigClass> _nodesConfig = null;

        /// <summary>
        /// Filled once per process. OnCreate populates it only while it is still null.
        /// </summary>
        private static List<cl_dataStructures.sabre_battery_SOC> _batterySOCList = null;

        private static List<_dashboardlayoutStructure> _dashLayoutList = null;

        /// <summary>
        /// Values used in this file are "OK", "STANDBY" and "NETWORK_ERROR". th_networkMonitor
        /// switches between OK and NETWORK_ERROR, and th_statusMonitor acts on STANDBY.
        /// </summary>
        private static string _systemStatus;
        /// <summary>
        /// Set by th_networkMonitor from the device's connection info. The value "WIFI_SABRE" gates
        /// all direct node polling and marks a refresh as something only a remote request may do.
        /// </summary>
        private static string _currentNetworkType;
        private static string _sabre_networkSSID;
        private static string _current_networkSSID;

        private static string _currentNodeGuid;

        private static string _currentLocation_lat;
        private static string _currentLocation_lon;

        private static cl_dataStructures.weatherData _weatherData;
        private static string _weatherDisplayText;

        /// <summary>
        /// Remote-access registration key loaded in OnCreate. The refresh menu item refuses to send
        /// a remote request while it is empty.
        /// </summary>
        private static string _remoteAccessRegistrationGUID;

        /// <summary>
        /// Written by other classes. th_remoteCommandResponder shows it in a dialog and then clears
        /// it to an empty string.
        /// </summary>
        private static string _remoteCommandUserMessage;

        private static bool _isTablet;

        /// <summary>
        /// True between OnPause and the next OnStart, OnRestart or OnResume. Every worker loop
        /// checks it at the top of each cycle and exits once it is true.
        /// </summary>
        private static bool _isBackground;

        /// <summary>
        /// A shutdown request flag. th_relayStateMonitor resets it and asks the user to confirm, so
        /// a request is acted on within about 2 seconds while the loops are running.
        /// </summary>
        private static bool _shutdownApp;

        private static string _dashCurrentTitle;

        /// <summary>
        /// While true, th_alarmMonitor skips notification processing.
        /// </summary>
        private static bool _dashboardConfigMode;

        private static int _messageID;

        private static string _remoteControlType;
        private static bool _momentarySwitch_inProgress;
        private static string _momentarySwitch_sender;

        /// <summary>
        /// Handles for the background work, checked before each restart. The loaders in OnStart are
        /// rerun unless they ran to completion; the loops in OnResume are rerun unless they are
        /// currently running.
        /// </summary>
        private Task _start_loadNodeData;
        private Task _start_udpTask;
        private Task _start_relayMonitorTask;
        private Task _start_networkMonitorTask;
        private Task _start_nodeConfigLoaderTask;
        private Task _start_templateInitTask;
        private Task _start_statusMonitorTask;
        private Task _start_weatherUpdaterTask;
        private Task _start_weatherDisplayTask;
        private Task _start_remoteCommandResponderTask;
        private Task _start_alarmMonitorTask;
        private Task _start_nodeLogsRequesterTask;
        private Task _start_systemClockTask;

        /// <summary>
        /// Remembers that an all-off command has already been sent for the current STANDBY period,
        /// so th_statusMonitor sends it only once until the status returns to OK.
        /// </summary>
        private bool _loadsOff;

        /// <summary>
        /// A new empty bundle made in OnCreate. layout_setupDrawer reads it to decide whether the
        /// title should show the drawer-open text.
        /// </summary>
        private Bundle bundle;
        /// <summary>
        /// Full-screen splash shown in OnCreate. OnStart dismisses it about 10 seconds later and
        /// sets the field back to null.
        /// </summary>
        private Dialog dialog_splash;
        #endregion


        #region Class Properties ***
        /// <summary>
        /// The static properties below are plain pass-throughs to the fields above, with no checks
        /// or side effects. Any thread may read or write them at any time.
        /// </summary>
        public static Android.Support.V4.App.Fragment dashHomeFragment
        {
            get { return _dashHomeFragment; }
            set { _dashHomeFragment = value; }
        }

        public static List<_nodesDataClass> nodesData
        {
            get { return _nodesData; }
            set { _nodesData = value; }
        }

        public static List<_nodesConfigClass> nodesConfig
        {
            get { return _nodesConfig; }
            set { _nodesConfig = value; }
        }

        public static List<cl_dataStructures.sabre_battery_SOC> batterySOCList
        {
            get { return _batterySOCList; }
            set { _batterySOCList = value; }
        }

        public static List<_dashboardlayoutStructure> dashLayoutList
        {
            get { return _dashLayoutList; }
            set { _dashLayoutList = value; }
        }

        public static string systemStatus
        {
            get { return _systemStatus; }
            set { _systemStatus = value; }
        }
        public static string currentNetworkType
        {
            get { return _currentNetworkType; }
            set { _currentNetworkType = value; }
        }
        public static string sabre_networkSSID
        {
            get { return _sabre_networkSSID; }
            set { _sabre_networkSSID = value; }
        }
        public static string current_networkSSID
        {
            get { return _current_networkSSID; }
            set { _current_networkSSID = value; }
        }

        public static string currentNodeGuid
        {
            get { return _currentNodeGuid; }
            set { _currentNodeGuid = value; }
        }

        public static string currentLocation_lat
        {
            get { return _currentLocation_lat; }
            set { _currentLocation_lat = value; }
        }
        public static string currentLocation_lon
        {
            get { return _currentLocation_lon; }
            set { _currentLocation_lon = value; }
        }

        public static cl_dataStructures.weatherData weatherData
        {
            get { return _weatherData; }
            set { _weatherData = value; }
        }
        public static string weatherDisplayText
        {
            get { return _weatherDisplayText; }
            set { _weatherDisplayText = value; }
        }

        public static string remoteAccessRegistrationGUID
        {
            get { return _remoteAccessRegistrationGUID; }
            set { _remoteAccessRegistrationGUID = value; }
        }

        public static string remoteCommandUserMessage
        {
            get { return _remoteCommandUserMessage; }
            set { _remoteCommandUserMessage = value; }
        }

        public static bool isTablet
        {
            get { return _isTablet; }
            set { _isTablet = value; }
        }

        public static bool isBackground
        {
            get { return _isBackground; }
            set { _isBackground = value; }
        }

        public static bool shutdownApp
        {
            get { return _shutdownApp; }
            set { _shutdownApp = value; }
        }

        public static string dashCurrentTitle
        {
            get { return _dashCurrentTitle; }
            set { _dashCurrentTitle = value; }
        }

        public static bool dashboardConfigMode
        {
            get { return _dashboardConfigMode; }
            set { _dashboardConfigMode = value; }
        }

        public static int messageID
        {
            get { return _messageID; }
            set { _messageID = value; }
        }

        public static string remoteControlType
        {
            get { return _remoteControlType; }
            set { _remoteControlType = value; }
        }
        public static bool momentarySwitch_inProgress
        {
            get { return _momentarySwitch_inProgress; }
            set { _momentarySwitch_inProgress = value; }
        }
        public static string momentarySwitch_sender
        {
            get { return _momentarySwitch_sender; }
            set { _momentarySwitch_sender = value; }
        }
        #endregion


        #region Support Routines ***
        /// <summary>
        /// Runs on the UI thread. It sets the orientation lock, shows the splash, resets the shared
        /// state, loads registration data, schedules the alarm, starts token setup and builds the
        /// drawer, in that order.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Passing null instead of savedInstanceState gives the base class no saved state to
            // restore, so no earlier fragments come back and layout_setupDrawer always starts from
            // an empty content frame.
            base.OnCreate(null);
            bundle = new Bundle();

            SetContentView(Resource.Layout.dashboard);

            cl_genFunctions _useLibrary = new cl_genFunctions();
            cl_dashTemplates _templateLibrary = new cl_dashTemplates();

            // Must be set before the rotation lock and the splash layout are chosen, because both
            // depend on it.
            _isTablet = _useLibrary.isTablet(this);

            _dashboardConfigMode = false;
            if (_isTablet)
                LockRotation(Android.Content.Res.Orientation.Landscape);
            else
                LockRotation(Android.Content.Res.Orientation.Portrait);

            // Called on the UI thread here, so the action runs at once and the splash is showing
            // before the rest of setup continues.
            RunOnUiThread(() =>
            {
                View splashView;
                if (_isTablet)
                    splashView = LayoutInflater.Inflate(Resource.Layout.splash_tablet, null);
                else
                    splashView = LayoutInflater.Inflate(Resource.Layout.splash_phone, null);
                dialog_splash = new Dialog(this, Android.Resource.Style.ThemeDeviceDefaultLightNoActionBarFullscreen);
                dialog_splash.SetContentView(splashView);
                dialog_splash.Show();
            });


            _dashCurrentTitle = "Dashboard";
            _remoteControlType = "NONE";
            _momentarySwitch_inProgress = false;
            string errorMessage = string.Empty;
            // A missing or outdated Play Services install only produces a toast. Startup carries
            // on either way.
            if (!IsPlayServicesAvailable(ref errorMessage))
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, errorMessage, ToastLength.Long).Show();
                });
            }

            // Start from a clean state: status OK, no location (which keeps th_weatherUpdater from
            // fetching until coordinates are set), no weather text, and message IDs counting from
            // 0.
            _systemStatus = "OK";

            _currentLocation_lat = string.Empty;
            _currentLocation_lon = string.Empty;

            _weatherDisplayText = string.Empty;

            _messageID = 0;

            // Existing lists are cleared in place so that anything still holding a reference to
            // them sees the reset.
            if (_nodesData == null)
                _nodesData = new List<_nodesDataClass>();
            else
                _nodesData.Clear();

            if (_nodesConfig == null)
                _nodesConfig = new List<_nodesConfigClass>();
            else
                _nodesConfig.Clear();

            // The battery table is built only when the list does not exist yet. The status string
            // and message from populateBatterySOC are not checked.
            if (_batterySOCList == null)
            {
                _batterySOCList = new List<cl_dataStructures.sabre_battery_SOC>();

                string batteryPopulateMessage = string.Empty;
                string batteryPopulateResult = _useLibrary.populateBatterySOC(ref batteryPopulateMessage);
            }

            if (_dashLayoutList == null)
                _dashLayoutList = new List<_dashboardlayoutStructure>();
            else
                _dashLayoutList.Clear();
            
            if (_weatherData == null)
                _weatherData = new cl_dataStructures.weatherData();

            // Registration data is applied only if it exists and its status is not ERROR. A
            // registration with an empty SSID deletes the current dashboard template.
            remoteAccessRegistrationData registrationData = _useLibrary.register_getRegistrationData();
            if (registrationData != null && registrationData.status != "ERROR")
            {
                _remoteAccessRegistrationGUID = registrationData.registrationKey;
                _sabre_networkSSID = registrationData.ssid;

                if (registrationData.ssid.Length == 0)
                    _templateLibrary.template_deleteCurrent();
            }

            //initialise the alarm clock process to start at login
            cl_alarmReceiver _alarmReceiver = new cl_alarmReceiver();
            _alarmReceiver.SetAlarm("title", "message", this);

            //Retrieves firebase Token for Network Group Message
            configureFireBase();

            //Do this last in case system configuration has changed and loaded on release from Rego...
            layout_setupDrawer();
        }
        /// <summary>
        /// Handles notification taps. A LOCAL notification carries the node and alarm GUIDs
        /// directly. Any other type carries a tag, title and body, which are parsed into an alarm
        /// first. Either way the alarm is marked ACTIVE, and any failure is swallowed so the
        /// dashboard still opens.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            if (intent.Extras != null)
            {
                cl_genFunctions _generalLibrary = new cl_genFunctions();
                cl_notification _notification = new cl_notification();
                try
                {
                    if (intent.GetStringExtra("NOTIFICATION_TYPE") == "LOCAL")
                    {
                        string nodeGuid = intent.GetStringExtra("ALARM_NODEGUID");
                        string guid = intent.GetStringExtra("ALARM_GUID");

                        _returnResponse processResult = _generalLibrary.alarmsList_updateStatus(nodeGuid, guid, "ACTIVE");
                        if (processResult.result == "ERROR")
                            throw new Exception(processResult.message);
                    }
                    else
                    {
                        string tag = intent.GetStringExtra("TAG");
                        string title = intent.GetStringExtra("TTL");
                        string body = intent.GetStringExtra("BDY");

                        _nodeAlarmsClass alarmData = new _nodeAlarmsClass();
                        // The parser fills alarmData through the ref parameter; its node GUID and
                        // alarm GUID select the entry to update below.
                        _returnResponse processResult = _notification.notification_remoteMessageParser(tag, title, body, ref alarmData);
                        if (processResult.result == "ERROR")
                            throw new Exception(processResult.message);

                        //alarm is passed back via the ref parameter
                        _returnResponse result = _generalLibrary.alarmsList_updateStatus(alarmData.alarm_nodeGuid, alarmData.alarm_guid, "ACTIVE");
                        if (result.result == "ERROR")
                            throw new Exception(result.message);
                    }
                }
                catch (Exception ex_intentProcessing)
                {
                    //just ignore the intent - no action at this stage - app will launch
                    
                }
            }

            base.OnNewIntent(intent);
        }
        /// <summary>
        /// Setting isBackground makes every worker loop exit after its current sleep. Node data is
        /// saved on a pool thread, and the pause does not wait for the save to finish.
        /// </summary>
        protected override void OnPause()
        {
            _isBackground = true;

            Task saveTask = Task.Run(() => { saveCurrentNodeData(); }); //saving current state data

            base.OnPause();
        }
        /// <summary>
        /// Restarts each polling loop unless its task is still waiting or running. Example: pause at t=0 while
        /// th_relayStateMonitor is halfway through its 2-second sleep, then resume at t=0.5. The
        /// task is still Running, so no second copy starts, and because isBackground is false again
        /// the loop simply carries on. A loop that has already exited is RanToCompletion and is
        /// started again.
        /// </summary>
        protected override void OnResume()
        {
            _isBackground = false;

            bool relayStateMonitorStatus = false;
            if (_start_relayMonitorTask != null)
            {
                if (_start_relayMonitorTask.IsCompleted)
                {
                    relayStateMonitorStatus = true;
                }
            }
            else
            {
                relayStateMonitorStatus = true;
            }
            if (relayStateMonitorStatus)
            {
                _start_relayMonitorTask = Task.Run(() => { th_relayStateMonitor(); });
            }

            bool networkMonitorStatus = false;
            if (_start_networkMonitorTask != null)
            {
                if (_start_networkMonitorTask.IsCompleted)
                {
                    networkMonitorStatus = true;
                }
            }
            else
            {
                networkMonitorStatus = true;
            }
            if (networkMonitorStatus)
            {
                _start_networkMonitorTask = Task.Run(() => { th_networkMonitor(); });
            }


            bool systemStatusMonitorStatus = false;
            if (_start_statusMonitorTask != null)
            {
                if (_start_statusMonitorTask.IsCompleted)
                {
                    systemStatusMonitorStatus = true;
                }
            }
            else
            {
                systemStatusMonitorStatus = true;
            }
            if (systemStatusMonitorStatus)
            {
                _start_statusMonitorTask = Task.Run(() => { th_statusMonitor(); });
            }


            bool weatherUpdaterStatus = false;
            if (_start_weatherUpdaterTask != null)
            {
                if (_start_weatherUpdaterTask.IsCompleted)
                {
                    weatherUpdaterStatus = true;
                }
            }
            else
            {
                weatherUpdaterStatus = true;
            }
            if (weatherUpdaterStatus)
            {
                _start_weatherUpdaterTask = Task.Run(() => { th_weatherUpdater(); });
            }

            bool weatherDisplayStatus = false;
            if (_start_weatherDisplayTask != null)
            {
                if (_start_weatherDisplayTask.IsCompleted)
                {
                    weatherDisplayStatus = true;
                }
            }
            else
            {
                weatherDisplayStatus = true;
            }
            // displayWeatherText runs as its own task on a new cl_openWeather instance, and is
            // restarted on the same rule as the loops (only once it has ended).
            if (weatherDisplayStatus)
            {
                //determine the current weather to display.
                cl_openWeather _openWeatherOBJ = new cl_openWeather();
                _start_weatherDisplayTask = Task.Run(() => { _openWeatherOBJ.displayWeatherText(); });
            }

            bool remoteResponderStatus = false;
            if (_start_remoteCommandResponderTask != null)
            {
                if (_start_remoteCommandResponderTask.IsCompleted)
                {
                    remoteResponderStatus = true;
                }
            }
            else
            {
                remoteResponderStatus = true;
            }
            if (remoteResponderStatus)
            {
                _start_remoteCommandResponderTask = Task.Run(() => { th_remoteCommandResponder(); });
            }

            bool alarmMonitorTaskStatus = false;
            if (_start_alarmMonitorTask != null)
            {
                if (_start_alarmMonitorTask.IsCompleted)
                {
                    alarmMonitorTaskStatus = true;
                }
            }
            else
            {
                alarmMonitorTaskStatus = true;
            }
            if (alarmMonitorTaskStatus)
            {
                _start_alarmMonitorTask = Task.Run(() => { th_alarmMonitor(); });
            }

            bool nodeLogRequesterStatus = false;
            if (_start_nodeLogsRequesterTask != null)
            {
                if (_start_nodeLogsRequesterTask.IsCompleted)
                {
                    nodeLogRequesterStatus = true;
                }
            }
            else
            {
                nodeLogRequesterStatus = true;
            }
            if (nodeLogRequesterStatus)
            {
                _start_nodeLogsRequesterTask = Task.Run(() => { th_nodeLogsUpdater(); });
            }
            bool systemClockTaskStatus = false;
            if (_start_systemClockTask != null)
            {
                if (_start_systemClockTask.IsCompleted)
                {
                    systemClockTaskStatus = true;
                }
            }
            else
            {
                systemClockTaskStatus = true;
            }
            if (systemClockTaskStatus)
            {
                _start_systemClockTask = Task.Run(() => { th_systemClock(); });
            }

            base.OnResume();
        }
        /// <summary>
        /// Clears the background flag, schedules dismissal of the splash, and starts the one-shot
        /// loaders: node config, node data, the UDP listener and template init.
        /// </summary>
        protected override void OnStart()
        {
            _isBackground = false;

            // Dismissal waits 10 seconds on a pool thread, then runs on the UI thread. If OnStart
            // runs again before that, a second dismissal is queued; it finds the field already
            // null, and the catch swallows the exception.
            if (dialog_splash != null)
            {
                Task hideSplashTask = Task.Run(() =>
                {
                    System.Threading.Thread.Sleep(10000);
                    RunOnUiThread(() =>
                    {
                        try
                        {
                            dialog_splash.Dismiss();
                            dialog_splash.Dispose();
                            dialog_splash = null;
                        }
                        catch (Exception ex_dialogDismiss)
                        {
                            //ignoring any errors from dismissing the splash screen
                        }
                    });
                });
            }

            // Any status other than RanToCompletion starts a new run, including a faulted task or
            // one still in progress. A loader that already finished successfully is not run again
            // for this activity instance.
            bool nodeConfigLoadStatus = false;
            if (_start_nodeConfigLoaderTask != null)
            {
                if (_start_nodeConfigLoaderTask.Status != TaskStatus.RanToCompletion)
                {
                    nodeConfigLoadStatus = true;
                }
            }
            else
            {
                nodeConfigLoadStatus = true;
            }
            if (nodeConfigLoadStatus)
            {
                _start_nodeConfigLoaderTask = Task.Run(() => { th_loaderNodeConfig(); });
            }

            bool loaderNodeDataStatus = false;
            if (_start_loadNodeData != null)
            {
                if (_start_loadNodeData.Status != TaskStatus.RanToCompletion)
                {
                    loaderNodeDataStatus = true;
                }
            }
            else
            {
                loaderNodeDataStatus = true;
            }
            if (loaderNodeDataStatus)
            {
                _start_loadNodeData = Task.Run(() => { th_loaderNodeData(); });
            }

            bool udpStatus = false;
            if (_start_udpTask != null)
            {
                if (_start_udpTask.Status != TaskStatus.RanToCompletion)
                {
                    udpStatus = true;
                }
            }
            else
            {
                udpStatus = true;
            }
            if (udpStatus)
            {
                _start_udpTask = Task.Run(() => { th_UDPStarter(); });
            }

            bool templateInitStatus = false;
            if (_start_templateInitTask != null)
            {
                if (_start_templateInitTask.Status != TaskStatus.RanToCompletion)
                {
                    templateInitStatus = true;
                }
            }
            else
            {
                templateInitStatus = true;
            }
            if (templateInitStatus)
            {
                // template_init is given this activity through _mainActivity before it starts on
                // the pool thread.
                cl_dashTemplates _templateLibrary = new cl_dashTemplates();
                _templateLibrary._mainActivity = this;
                _start_templateInitTask = Task.Run(() => { _templateLibrary.template_init(); });
            }

            base.OnStart();
        }
        protected override void OnStop()
        {
            base.OnStop();
        }
        protected override void OnRestart()
        {
            _isBackground = false;
            base.OnRestart();
        }
        /// <summary>
        /// After the base teardown the whole process is killed. The static state and any running
        /// loops therefore end along with the activity.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        /// <summary>
        /// Navigation is allowed only from the home fragment; from any other panel the call does
        /// nothing. The title is chosen before ShowFragment because ShowFragment copies
        /// _dashCurrentTitle into the action bar.
        /// </summary>
        public void showBatteryPower()
        {
            if (_dashCurrentFragment == _dashHomeFragment)
            {
                if (isTablet)
                    _dashCurrentTitle = "Battery & Power";
                else
                    _dashCurrentTitle = "Battery";

                ShowFragment(_dashBatteryPowerFragment);
            }
        }
        /// <summary>
        /// Same rule as showBatteryPower: acts only when the home fragment is current. Tablets get
        /// the long title.
        /// </summary>
        public void showMap()
        {
            if (_dashCurrentFragment == _dashHomeFragment)
            {
                if (isTablet)
                    _dashCurrentTitle = "GPS Location & Messages";
                else
                    _dashCurrentTitle = "Location";

                ShowFragment(_dashLocationGPSFragment);
            }
        }
        /// <summary>
        /// Acts only when the home fragment is current.
        /// </summary>
        public void showTanks()
        {
            if (_dashCurrentFragment == _dashHomeFragment)
            {
                _dashCurrentTitle = "Tanks";
                ShowFragment(_dashTanksFragment);
            }
        }
        /// <summary>
        /// Unlike the other show helpers, this one does not require the home fragment. The title is
        /// set even when the type is null or unrecognised; in that case no panel changes, and the
        /// new title appears only on the next ShowFragment call.
        /// </summary>
        public void showRemote(string _remoteType, string _device_guid)
        {
            if (isTablet)
                _dashCurrentTitle = "Remote Control";
            else
                _dashCurrentTitle = "Remote";

            if (_remoteType == null)
                return;

            // Matching ignores case. For TELEVISION, a device GUID of exactly "1" selects panel A
            // and any other value selects panel B.
            switch (_remoteType.ToUpper())
            {
                case "TELEVISION":
                    if (_device_guid == "1")
                        ShowFragment(_dashRemoteControl_tv_FragmentA);
                    else
                        ShowFragment(_dashRemoteControl_tv_FragmentB);
                    break;
                case "AIR_CONDITIONER":
                    ShowFragment(_dashRemoteControl_ac_Fragment);
                    break;
                case "MEDIA_PLAYER":
                    ShowFragment(_dashRemoteControl_mp_Fragment);
                    break;
                case "SATELLITE_RECEIVER":
                    ShowFragment(_dashRemoteControl_sat_Fragment);
                    break;
            }
        }
        #endregion

        #region Worker Threads ***
        /// <summary>
        /// Once a minute, while on the WIFI_SABRE network with a node selected, requests that
        /// node's alarm log on a separate task. The loop does not wait for the request, so a slow
        /// request can overlap the next cycle. Failures are shown as toasts.
        /// </summary>
        private void th_nodeLogsUpdater()
        {
            cl_commands_tcp _tcpCommandLibrary = new cl_commands_tcp();
            cl_genFunctions _generalLibrary = new cl_genFunctions();

            while (!isBackground)
            {
                if (_generalLibrary.isNetworkAvailable(this) && currentNetworkType != null && currentNetworkType == "WIFI_SABRE")
                {
                    if (currentNodeGuid != null && currentNodeGuid.Length > 0)
                    {
                        Task getNodeLogs = Task.Run(() =>
                        {
                            try
                            {
                                //verify endpoint node address is valid
                                string _endpointAddress = string.Empty;
                                // An empty address means no IP is known for the current node, so
                                // the request is not sent and the error goes to the toast below.
                                _endpointAddress = _generalLibrary.getNodeIP(currentNodeGuid);
                                if (_endpointAddress.Length == 0)
                                    throw new Exception("th_nodeLogsRequester: Error retreiving node endpoint address");

                                _returnResponse processResult = _tcpCommandLibrary.tcp_command_GET_ALARM_LOG(_endpointAddress, currentNodeGuid);
                                if (processResult.result == "ERROR")
                                    throw new Exception(processResult.message);
                            }
                            catch (Exception ex_nodeLogs)
                            {
                                RunOnUiThread(() =>
                                {
                                    Toast.MakeText(this, "Node Logs Retrieve Error: " + ex_nodeLogs.Message, ToastLength.Long).Show();
                                });
                            }
                        });
                    }
                }
                //1 minute
                System.Threading.Thread.Sleep(60000);
            }
        }
        /// <summary>
        /// Updates the clock label once a minute, so the display can lag the real time by up to 60
        /// seconds. Tablets use the "f" format (full date with short time) and phones use "t"
        /// (short time only).
        /// </summary>
        private void th_systemClock()
        {
            while (!isBackground)
            {
                string _displayDate = string.Empty;
                if (isTablet)
                    _displayDate = DateTime.Now.ToString("f");
                else
                    _displayDate = DateTime.Now.ToString("t");

                try
                {
                    // The view lookup and update run on the UI thread. Errors from either the
                    // lookup or the posting are caught and dropped, so the loop keeps going.
                    RunOnUiThread(() =>
                    {
                        try
                        {
                            TextView dashSystemClock = FindViewById<TextView>(Resource.Id.dash_systemTime);

                            dashSystemClock.Text = _displayDate;
                        }
                        catch (Exception ex_time)
                        {
                            string message_time = ex_time.Message;

                        }
                    });
                }
                catch (Exception ex_system)
                {
                    string message_system = ex_system.Message;
                }

                System.Threading.Thread.Sleep(60000);
            }
        }        
        /// <summary>
        /// Every 5 seconds, unless dashboard config mode is on, starts a new
        /// notification-processing task without waiting for the previous one.
        /// </summary>
        private void th_alarmMonitor()
        {
            while (!isBackground)
            {
                if (!dashboardConfigMode)
                {
                    Task notify = Task.Run(() =>
                    {
                        cl_notification _notificationProcessor = new cl_notification();
                        _notificationProcessor.notification_process(this, null);
                    });
                }
                System.Threading.Thread.Sleep(5000);
            }
        }
        /// <summary>
        /// Every 5 seconds, if a remote command message is waiting and this window has focus, shows
        /// it in a dialog on the UI thread. The message is cleared there after the dialog is shown,
        /// so each message appears once.
        /// </summary>
        private void th_remoteCommandResponder()
        {
            while (!isBackground)
            {
                //display message for remote inputs if any
                if (_remoteCommandUserMessage != null && _remoteCommandUserMessage.Length > 0 && HasWindowFocus)
                {
                    RunOnUiThread(() =>
                    {
                        // The message is read inside the UI action, so the dialog shows whatever
                        // text the field holds when the action runs.
                        string remoteCommandMessage = _remoteCommandUserMessage;
                        AlertDialog.Builder builder = new AlertDialog.Builder(this);
                        builder.SetTitle("Remote Action Result");
                        builder.SetMessage(remoteCommandMessage);
                        builder.SetPositiveButton("Ok", (sendera, args) =>
                        {
                        });

                        Dialog dialog = builder.Create();
                        builder.Show();

                        _remoteCommandUserMessage = string.Empty;
                    });
                }
                System.Threading.Thread.Sleep(5000);
            }
        }
        /// <summary>
        /// Writes the shared node data lists to file. It is called from OnPause, the shutdown
        /// dialog and the Back key, and its result string is ignored.
        /// </summary>
        private void saveCurrentNodeData()
        {
            cl_nodeData_io _nodeIOLibrary = new cl_nodeData_io();

            //Save as JSON (lists)
            string processResult = _nodeIOLibrary.nodeData_ListToFile();
            //nothing to do here as it just saves current values to file
        }
        /// <summary>
        /// After a 2-second delay, loads the stored node configuration into the shared list. On
        /// error the user gets a toast and the list keeps whatever it already held.
        /// </summary>
        private void th_loaderNodeConfig()
        {
            System.Threading.Thread.Sleep(2000);
            //load existing configuration into the list object 
            cl_settings_io _settingsData = new cl_settings_io();
            _returnResponse processResult = _settingsData.config_loadToList();
            if (processResult.result == "ERROR")
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, "Error Loading Node Config", ToastLength.Long).Show();
                });
            }
            //nothing to do here as previous configuration should still be there in the currentConfig list.
        }
        /// <summary>
        /// After a 2-second delay, reloads the saved node data from file into the shared list. On
        /// error the list keeps its current contents.
        /// </summary>
        private void th_loaderNodeData()
        {
            System.Threading.Thread.Sleep(2000);
            //load existing configuration into the list object 
            cl_nodeData_io _nodeIOLibrary = new cl_nodeData_io();
            _returnResponse processResult = _nodeIOLibrary.nodeData_FileToList();
            if (processResult.result == "ERROR")
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, "Error Loading Current Data", ToastLength.Long).Show();
                });
            }
            //nothing to do here as previous data should still be there in the current list.
        }
        /// <summary>
        /// Every 5 seconds, updates the network type and SSID while connected. Losing the
        /// connection sets NETWORK_ERROR and keeps the last type and SSID. Any exception ends the
        /// loop, and the next OnResume restarts it because the task has then completed.
        /// </summary>
        private void th_networkMonitor()
        {
            cl_genFunctions _useLibrary = new cl_genFunctions();
            try
            {
                while (!isBackground)
                {
                    _returnNetworkInfo processReturn = new _returnNetworkInfo();
                    processReturn = _useLibrary.getNetworkInfo(this);

                    if (processReturn.isConnected)
                    {
                        // Reconnecting restores OK only from NETWORK_ERROR, so a status such as
                        // STANDBY set elsewhere is left as it is.
                        if (systemStatus == "NETWORK_ERROR")
                            systemStatus = "OK";

                        _currentNetworkType = processReturn.networkType;
                        _current_networkSSID = processReturn.SSID;
                    }
                    else
                    {
                        _systemStatus = "NETWORK_ERROR";
                    }
                    //5sec
                    System.Threading.Thread.Sleep(5000);
                }
            }
            catch (Exception ex)
            {
                //something has gone wrong in the process.
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Fetches weather at most once per 30 minutes, checking every 30 seconds, and only when
        /// the network is up and both coordinates are non-empty.
        /// </summary>
        private void th_weatherUpdater()
        {
            cl_genFunctions _useLibrary = new cl_genFunctions();

            // Starting 31 minutes in the past makes the first check pass at once. Example: at
            // 10:00, lastRuntime is 9:29, and 9:29 + 30 minutes = 9:59, which is not later than
            // 10:00.
            DateTime lastRuntime = DateTime.Now.AddMinutes(-31);
            while (!isBackground)
            {
                if (_useLibrary.isNetworkAvailable(this) && DateTime.Now >= lastRuntime.AddMinutes(30) && _currentLocation_lat.Length != 0 && _currentLocation_lon.Length != 0)
                {
                    Task openWeather = Task.Run(() =>
                    {
                        cl_openWeather weatherLibrary = new cl_openWeather();
                        weatherLibrary.read_openWeather(_currentLocation_lat, _currentLocation_lon);
                    });

                    // The time is recorded when the fetch starts, not when it succeeds, so a
                    // failed fetch is retried no sooner than 30 minutes later.
                    lastRuntime = DateTime.Now;
                }
                //30sec
                System.Threading.Thread.Sleep(30000);
            }
        }
        /// <summary>
        /// Every 2 seconds, while the network is available and its type is known, reacts to the
        /// system status. STANDBY sends a single all-relays-off command to the current node. OK
        /// re-arms that command for the next STANDBY. Any other status leaves the flag alone.
        /// </summary>
        private void th_statusMonitor()
        {
            try
            {
                cl_genFunctions _useLibrary = new cl_genFunctions();
                while (!isBackground)
                {
                    if (_useLibrary.isNetworkAvailable(this) && currentNetworkType != null)
                    {
                        switch (systemStatus.ToUpper())
                        {
                            case "OK":
                                _loadsOff = false;
                                break;
                            case "STANDBY":
                                if (_loadsOff != true)
                                {
                                    //loads are ON - need to turn them off to save power
                                    string clientType = string.Empty;
                                    if (isTablet) { clientType = "TABLET"; }
                                    else { clientType = "PHONE"; }

                                    //send commands to turn off all loads
                                    cl_commands_tcp _tcpCommandLibrary = new cl_commands_tcp();
                                    //call node here
                                    string _ipStr = _useLibrary.getNodeIP(currentNodeGuid);
                                    // If no IP is known for the current node, no command is sent.
                                    // The flag below is still set, so the command is not retried
                                    // until the status goes back to OK.
                                    if (_ipStr.Length > 0)
                                    {
                                        _returnResponse processResult = _tcpCommandLibrary.tcp_command_SWITCH_RELAY_ALL_OFF(_ipStr, clientType, currentNodeGuid);

                                        if (processResult.result == "ERROR")
                                        {
                                            Console.WriteLine(processResult.message);
                                        }
                                    }
                                    
                                    _loadsOff = true;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    System.Threading.Thread.Sleep(2000);
                }
            }
            catch (Exception ex)
            {
                //something has gone wrong in the process.
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Every 2 seconds, handles a pending shutdown request and, while on the WIFI_SABRE
        /// network, runs a relay-state refresh as its own task and waits for it, so a refresh that
        /// takes longer than 2 seconds delays the next one instead of overlapping it.
        /// </summary>
        private void th_relayStateMonitor()
        {
            cl_genFunctions _useLibrary = new cl_genFunctions();
            while (!isBackground)
            {
                if (_shutdownApp)
                {
                    // The flag is reset before the dialog is built, so one request produces
                    // exactly one confirmation dialog.
                    _shutdownApp = false;

                    // Node data is saved before the user answers, so it is stored whichever button
                    // they choose.
                    Task saveTask = Task.Run(() => { saveCurrentNodeData(); }); //saving current state data

                    RunOnUiThread(() =>
                    {
                        AlertDialog.Builder builder = new AlertDialog.Builder(this);
                        builder.SetTitle("Confirm Shutdown");
                        builder.SetMessage("Are you sure you want to shutdown IxraLix?");
                        // Confirming cancels the scheduled alarm and finishes this task's
                        // activities. OnDestroy then kills the process.
                        builder.SetPositiveButton("Shutdown", (sender, args) =>
                        {
                            cl_alarmReceiver _alarmReceiver = new cl_alarmReceiver();
                            _alarmReceiver.CancelAlarm(this);
                            this.FinishAffinity();
                        });
                        builder.SetNegativeButton("Cancel", (sender, args) =>
                        {
                            _shutdownApp = false;
                            Toast.MakeText(this, "Shutdown Cancelled!", ToastLength.Short).Show();
                        });
                        Dialog dialog = builder.Create();
                        dialog.Show();
                    });
                }

                if (_useLibrary.isNetworkAvailable(this))
                {
                    if (currentNetworkType != null && currentNetworkType == "WIFI_SABRE")
                    {
                        //goto my nodes and complete the relay update
                        Task switchDataUpdate = Task.Run(() =>
                        {
                            updateRelayState();
                        });
                        switchDataUpdate.Wait();   // one refresh at a time: a slow node delays the next one
                    }
                }
                //2 secs
                System.Threading.Thread.Sleep(2000);
            }
        }
        /// <summary>
        /// Starts the UDP listener once per OnStart unless an earlier run already completed.
        /// </summary>
        private void th_UDPStarter()
        {
            cl_network_udp _udpLibrary = new cl_network_udp();
            _udpLibrary.start_udpListener();
        }
        #endregion

        #region Helpers ***
        /// <summary>
        /// Polls every node that has a network address for the state of all its relays and copies
        /// the 16 parsed values (relay0 to relay15) into that node's relay object. A read error is
        /// logged and the loop moves on to the next node. A parse error throws, which ends the
        /// whole pass in the catch below.
        /// </summary>
        private void updateRelayState()
        {
            cl_commands_tcp _tcpCommandLibrary = new cl_commands_tcp();
            cl_genFunctions _generalLibrary = new cl_genFunctions();

            string _currentGUID = string.Empty;

            string clientType = string.Empty;
            // The client type sent to the node is TABLET or PHONE, based on the device type
            // detected in OnCreate.
            if (_isTablet) { clientType = "TABLET"; }
            else { clientType = "PHONE"; }

            try
            {
                foreach (_nodesDataClass _node in _nodesData)
                {
                    _currentGUID = _node.node_guid;
                    //query the state of the relays and update
                    if (_node.node_networkAddress != null && _node.node_networkAddress.Length > 0)
                    {
                        _returnResponse _returnDataRelayState = _tcpCommandLibrary.tcp_command_READ_RELAY_STATE_ALL(_node.node_networkAddress, clientType);
                        if (_returnDataRelayState.result == "ERROR")
                        {
                            //there has been an error - log the error against the nodeguid
                            Android.Util.Log.Debug("UPDATE_RELAY_STATE: " + _node.node_networkAddress, _returnDataRelayState.message);
                        }
                        else
                        {
                            _returnRelayState parsedRelayStatus = _generalLibrary.parse_relayState(_returnDataRelayState.message);

                            if (parsedRelayStatus.result == "ERROR")
                                throw new Exception(parsedRelayStatus.message);
                            
                            // A node's first successful read creates its relay object. Later reads
                            // update the existing object in place, so anything already holding a
                            // reference to it sees the new values.
                            if (_node.node_relaysState == null)
                            {
                                //init a relay object for the current switch
                                _nodeRelayStateClass _nodeRelaysObj = new _nodeRelayStateClass();
                                _nodeRelaysObj.relay0 = parsedRelayStatus.relay0;
                                _nodeRelaysObj.relay1 = parsedRelayStatus.relay1;
                                _nodeRelaysObj.relay2 = parsedRelayStatus.relay2;
                                _nodeRelaysObj.relay3 = parsedRelayStatus.relay3;
                                _nodeRelaysObj.relay4 = parsedRelayStatus.relay4;
                                _nodeRelaysObj.relay5 = parsedRelayStatus.relay5;
                                _nodeRelaysObj.relay6 = parsedRelayStatus.relay6;
                                _nodeRelaysObj.relay7 = parsedRelayStatus.relay7;
                                _nodeRelaysObj.relay8 = parsedRelayStatus.relay8;
                                _nodeRelaysObj.relay9 = parsedRelayStatus.relay9;
                                _nodeRelaysObj.relay10 = parsedRelayStatus.relay10;
                                _nodeRelaysObj.relay11 = parsedRelayStatus.relay11;
                                _nodeRelaysObj.relay12 = parsedRelayStatus.relay12;
                                _nodeRelaysObj.relay13 = parsedRelayStatus.relay13;
                                _nodeRelaysObj.relay14 = parsedRelayStatus.relay14;
                                _nodeRelaysObj.relay15 = parsedRelayStatus.relay15;
                                _node.node_relaysState = _nodeRelaysObj;
                            }
                            else
                            {
                                _node.node_relaysState.relay0 = parsedRelayStatus.relay0;
                                _node.node_relaysState.relay1 = parsedRelayStatus.relay1;
                                _node.node_relaysState.relay2 = parsedRelayStatus.relay2;
                                _node.node_relaysState.relay3 = parsedRelayStatus.relay3;
                                _node.node_relaysState.relay4 = parsedRelayStatus.relay4;
                                _node.node_relaysState.relay5 = parsedRelayStatus.relay5;
                                _node.node_relaysState.relay6 = parsedRelayStatus.relay6;
                                _node.node_relaysState.relay7 = parsedRelayStatus.relay7;
                                _node.node_relaysState.relay8 = parsedRelayStatus.relay8;
                                _node.node_relaysState.relay9 = parsedRelayStatus.relay9;
                                _node.node_relaysState.relay10 = parsedRelayStatus.relay10;
                                _node.node_relaysState.relay11 = parsedRelayStatus.relay11;
                                _node.node_relaysState.relay12 = parsedRelayStatus.relay12;
                                _node.node_relaysState.relay13 = parsedRelayStatus.relay13;
                                _node.node_relaysState.relay14 = parsedRelayStatus.relay14;
                                _node.node_relaysState.relay15 = parsedRelayStatus.relay15;
                            }
                        }
                    }
                }
            }
            catch (Exception ex_relayStatus)
            {
               //write to console here
                Console.WriteLine("Error: " + ex_relayStatus.Message);
            }
        }
        #endregion


        #region Activity Overrides ***
        /// <summary>
        /// Every request code is handled the same way. On Result.Ok it reads the selected node and
        /// SSID from the returned intent, builds and saves the default V5 template for that node,
        /// saves the registration, and then re-runs template init on a pool thread. Each step that
        /// fails shows a toast without stopping the steps after it.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok)
            {
                //set the default nodeGUID on return
                _currentNodeGuid = data.GetStringExtra("SELECTED_NODE");
                sabre_networkSSID = data.GetStringExtra("CURRENT_SSID");

                cl_dashTemplates _templateLibrary = new cl_dashTemplates();
                _returnResponse _result = _templateLibrary.template_default_V5(_currentNodeGuid);
                if (_result.result == "ERROR")
                {
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, "Dashboard Template Build Error - " + _result.message, ToastLength.Long).Show();
                    });
                }
                _returnResponse _responseSave = _templateLibrary.template_save();
                if (_responseSave.result == "ERROR")
                {
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, "Dashboard Template Save Error - " + _responseSave.message, ToastLength.Long).Show();
                    });
                }


                cl_genFunctions _generalLibrary = new cl_genFunctions();
                // The registration is saved with current_networkSSID, the SSID last reported by
                // th_networkMonitor, not the CURRENT_SSID value just read from the intent.
                string regoResult = _generalLibrary.register_saveRegistrationData(_remoteAccessRegistrationGUID, current_networkSSID);
                if (regoResult != "OK")
                {
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, "Error Saving Rego Data - " + regoResult, ToastLength.Long).Show();
                    });
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, "Saved Rego Data" + _responseSave.message, ToastLength.Long).Show();
                    });
                }

                _templateLibrary._mainActivity = this;//require for the next library calls to display alert and save dialog
                Task loadTemplate = Task.Run(() => { _templateLibrary.template_init(); });
            }
        }
        /// <summary>
        /// Builds every panel fragment, the drawer list and the toolbar toggle, then adds all the
        /// fragments to one container with only the home fragment visible. Any exception is logged
        /// and stops the rest of the setup; in that case _dashCurrentFragment is not set.
        /// </summary>
        protected void layout_setupDrawer()
        {
            try
            {
                _dashToolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.dash_toolBar);
                _dashDrawerLayout = FindViewById<Android.Support.V4.Widget.DrawerLayout>(Resource.Id.dash_drawerLayout);
                _dashLeftDrawer = FindViewById<ListView>(Resource.Id.dash_left_drawer);
                _dashStackFragments = new Stack<Android.Support.V4.App.Fragment>();
                _dashHomeFragment = new cl_frag_dashboard();
                _dashSwitchesAFragment = new cl_frag_switches();
                _dashSwitchesBFragment = new cl_frag_switches();
                _dashTanksFragment = new cl_frag_tanks();
                _dashDeviceControlFragment = new cl_frag_deviceControl();
                _dashBatteryPowerFragment = new cl_frag_batteryAndPower();
                _dashAlarmsNotifyFragment = new cl_frag_alarmsNotify();
                _dashLocationGPSFragment = new cl_frag_locationGPS();
                _dashSystemUtilsFragment = new cl_frag_systemUtils();
                _dashSystemSetupFragment = new cl_frag_systemSetup();
                _dashRemoteControl_tv_FragmentA = new cl_frag_remoteControl();
                _dashRemoteControl_tv_FragmentB = new cl_frag_remoteControl();
                _dashRemoteControl_ac_Fragment = new cl_frag_remoteControl();
                _dashRemoteControl_mp_Fragment = new cl_frag_remoteControl();
                _dashRemoteControl_sat_Fragment = new cl_frag_remoteControl();

                // All panels share this one bundle. It holds _currentNodeGuid as it is at this
                // moment, which may still be null on a first launch.
                Bundle args = new Bundle();
                args.PutString("SELECTED_NODEGUID", _currentNodeGuid);

                _dashSwitchesAFragment.Arguments = args;
                _dashSwitchesBFragment.Arguments = args;
                _dashTanksFragment.Arguments = args;
                _dashDeviceControlFragment.Arguments = args;
                _dashBatteryPowerFragment.Arguments = args;
                _dashAlarmsNotifyFragment.Arguments = args;
                _dashLocationGPSFragment.Arguments = args;
                _dashSystemUtilsFragment.Arguments = args;
                _dashSystemSetupFragment.Arguments = args;
                _dashRemoteControl_tv_FragmentA.Arguments = args;
                _dashRemoteControl_tv_FragmentB.Arguments = args;
                _dashRemoteControl_ac_Fragment.Arguments = args;
                _dashRemoteControl_mp_Fragment.Arguments = args;
                _dashRemoteControl_sat_Fragment.Arguments = args;

                _dashLeftDrawer.Tag = 0;
                SetSupportActionBar(_dashToolbar);

                // The order of these entries fixes the item ids that MenuListView_ItemClick
                // switches on, from 0 to 9. Adding or reordering an entry means changing both
                // places.
                _dashLeftDataset = new List<string>();
                _dashLeftDataset.Add("Dashboard");
                _dashLeftDataset.Add("Switching A");
                _dashLeftDataset.Add("Switching B");
                _dashLeftDataset.Add("Tanks");
                _dashLeftDataset.Add("Device Control");
                _dashLeftDataset.Add("Battery & Power");
                _dashLeftDataset.Add("Alarms & Notifications");
                _dashLeftDataset.Add("GPS Location & Messages");
                _dashLeftDataset.Add("System Utilities");
                _dashLeftDataset.Add("System Setup");

                _dashLeftArrayAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, _dashLeftDataset);
                _dashLeftDrawer.Adapter = _dashLeftArrayAdapter;
                _dashLeftDrawer.ItemClick += MenuListView_ItemClick;

                // The toggle listens to the drawer, and SyncState below updates the hamburger icon
                // to match the drawer's current state.
                _dashDrawerToggle = new cl_actionBarToggle(this, _dashDrawerLayout, Resource.String.openDrawer, Resource.String.closeDrawer);
                _dashDrawerLayout.AddDrawerListener(_dashDrawerToggle);

                SupportActionBar.SetHomeButtonEnabled(true);
                SupportActionBar.SetDisplayShowTitleEnabled(true);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowCustomEnabled(true);

                //the hamburger button
                _dashDrawerToggle.SyncState();

                //If the drawer is open when you go into the app show the drawer title, otherwise the title for the current fragment
                if (bundle != null)
                {
                    // "Opened" puts the drawer-open string in the title; anything else shows the
                    // current panel's title.
                    if (bundle.GetString("DrawerState") == "Opened")
                        SupportActionBar.SetTitle(Resource.String.openDrawer);
                    else
                        SupportActionBar.Title = _dashCurrentTitle;
                }
                else
                    SupportActionBar.Title = _dashCurrentTitle;


                //Get a reference to the SupportFragmentManager and create a new fragment transaction
                //Need to add all possible fragments here.
                SupportFragmentManager.BeginTransaction().
                    Add(Resource.Id.content_frame, _dashHomeFragment, "DASHBOARD").
                    Add(Resource.Id.content_frame, _dashSwitchesAFragment, "SWITCH_FRAG_A").
                    Add(Resource.Id.content_frame, _dashSwitchesBFragment, "SWITCH_FRAG_B").
                    Add(Resource.Id.content_frame, _dashTanksFragment, "TANKS_FRAG").
                    Add(Resource.Id.content_frame, _dashDeviceControlFragment, "DEVICE_FRAG").
                    Add(Resource.Id.content_frame, _dashBatteryPowerFragment, "BATTERY_FRAG").
                    Add(Resource.Id.content_frame, _dashAlarmsNotifyFragment, "ALARM_FRAG").
                    Add(Resource.Id.content_frame, _dashLocationGPSFragment, "LOCATION_FRAG").
                    Add(Resource.Id.content_frame, _dashSystemUtilsFragment, "SYSTEM_UTILS").
                    Add(Resource.Id.content_frame, _dashSystemSetupFragment, "SYSTEM_SETUP").
                    Add(Resource.Id.content_frame, _dashRemoteControl_tv_FragmentA, "REMOTE_CONTROL_TV_A").
                    Add(Resource.Id.content_frame, _dashRemoteControl_tv_FragmentB, "REMOTE_CONTROL_TV_B").
                    Add(Resource.Id.content_frame, _dashRemoteControl_ac_Fragment, "REMOTE_CONTROL_AC").
                    Add(Resource.Id.content_frame, _dashRemoteControl_mp_Fragment, "REMOTE_CONTROL_MP").
                    Add(Resource.Id.content_frame, _dashRemoteControl_sat_Fragment, "REMOTE_CONTROL_SAT").
                    Hide(_dashSwitchesAFragment).
                    Hide(_dashSwitchesBFragment).
                    Hide(_dashTanksFragment).
                    Hide(_dashDeviceControlFragment).
                    Hide(_dashBatteryPowerFragment).
                    Hide(_dashAlarmsNotifyFragment).
                    Hide(_dashLocationGPSFragment).
                    Hide(_dashSystemUtilsFragment).
                    Hide(_dashSystemSetupFragment).
                    Hide(_dashRemoteControl_tv_FragmentA).
                    Hide(_dashRemoteControl_tv_FragmentB).
                    Hide(_dashRemoteControl_ac_Fragment).
                    Hide(_dashRemoteControl_mp_Fragment).
                    Hide(_dashRemoteControl_sat_Fragment).
                    Commit();

                // Every panel stays added, and only visibility changes, so ShowFragment can switch
                // panels without recreating their views.
                _dashCurrentFragment = _dashHomeFragment;
            }
            catch (Exception ex_drawerInit)
            {
                Log.Debug("Build Drawer", ex_drawerInit.Message);
            }
        }

        /// <summary>
        /// Returns true only when Play Services reports Success. Otherwise message gets the
        /// library's error text if the user can resolve the problem, or a generic
        /// unsupported-device text if not.
        /// </summary>
        public bool IsPlayServicesAvailable(ref string message)
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    message = GoogleApiAvailability.Instance.GetErrorString(resultCode);
                else
                    message = "Google Play Service - This device is not supported";

                return false;
            }
            else
            {
                message = "Google Play Service is available.";
                return true;
            }
        }
        /// <summary>
        /// On a pool thread, so the UI thread never waits on these calls: deletes the existing
        /// Firebase instance ID, then writes the token and a sender-specific FCM token to the debug
        /// log. Errors are caught and dropped.
        /// </summary>
        private void configureFireBase()
        {
            System.Threading.Tasks.Task setupFirebase = System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    FirebaseInstanceId instance = FirebaseInstanceId.Instance;
                    instance.DeleteInstanceId();
                    Android.Util.Log.Debug("TAG", "{0} {1}", instance.Token.ToString(), instance.GetToken(GetString(Resource.String.gcm_defaultSenderId), "FCM"));
                }
                catch (Exception ex_fireBaseConfig)
                {
                    string exMessage = ex_fireBaseConfig.Message;
                }
            });
        }
        #endregion


        #region On Click Methods ***
        /// <summary>
        /// For this ArrayAdapter the item id equals the list position. Each case sets the title
        /// first, because ShowFragment reads it, then shows the panel. The drawer is closed
        /// whichever item was picked.
        /// </summary>
        private void MenuListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            //0 - is the dashboard
            //1 - is Switches A
            //2 - is Switches B
            //3 - is Tanks
            //4 - is Device Control
            //5 - is Battery & Power
            //6 - is Notifications & Alarms
            //7 - is GPS Location & Messages
            //8 - is System Utilities
            //9 - is System Setups
            switch (e.Id)
            {
                case 0:
                    _dashCurrentTitle = "Dashboard";
                    ShowFragment(_dashHomeFragment);
                    break;
                case 1:
                    if (isTablet)
                        _dashCurrentTitle = "Switching A";
                    else
                        _dashCurrentTitle = "Switches A";
                    ShowFragment(_dashSwitchesAFragment);
                    break;
                case 2:
                    if (isTablet)
                        _dashCurrentTitle = "Switching B";
                    else
                        _dashCurrentTitle = "Switches B";
                    ShowFragment(_dashSwitchesBFragment);
                    break;
                case 3:
                    _dashCurrentTitle = "Tanks";
                    ShowFragment(_dashTanksFragment);
                    break;
                case 4:
                    if (isTablet)
                        _dashCurrentTitle = "Device Control";
                    else
                        _dashCurrentTitle = "Devices";

                    ShowFragment(_dashDeviceControlFragment);
                    break;
                case 5:
                    if (isTablet)
                        _dashCurrentTitle = "Battery & Power";
                    else
                        _dashCurrentTitle = "Battery";

                    ShowFragment(_dashBatteryPowerFragment);
                    break;
                case 6:
                    if (isTablet)
                        _dashCurrentTitle = "Alarms & Notifications";
                    else
                        _dashCurrentTitle = "Alarms";
                    ShowFragment(_dashAlarmsNotifyFragment);
                    break;
                case 7:
                    if (isTablet)
                        _dashCurrentTitle = "GPS Location & Messages";
                    else
                        _dashCurrentTitle = "Location";
                    //Show the Fragment
                    ShowFragment(_dashLocationGPSFragment);
                    break;
                case 8:
                    if (isTablet)
                        _dashCurrentTitle = "System Utilities";
                    else
                        _dashCurrentTitle = "Utilities";
                    ShowFragment(_dashSystemUtilsFragment);
                    break;
                case 9:
                    if (isTablet)
                        _dashCurrentTitle = "System Setup";
                    else
                        _dashCurrentTitle = "Setup";
                    ShowFragment(_dashSystemSetupFragment);
                    break;
            }
            //Close the drawer
            _dashDrawerLayout.CloseDrawers();

            //Reference the hamburger button
            _dashDrawerToggle.SyncState();
        }
        #endregion

        #region Fragment Handlers ***
        /// <summary>
        /// Does nothing if the target is already visible, and in that case the title is not updated
        /// either. Otherwise it hides the current panel, shows the target, adds the transaction to
        /// the back stack, and records the hidden panel before making the target current.
        /// </summary>
        public void ShowFragment(Android.Support.V4.App.Fragment fragment)
        {
            if (fragment.IsVisible)
            {
                return;
            }
            else
            {
                //Update title
                SupportActionBar.Title = _dashCurrentTitle;

                //Get our FragmentManager
                Android.Support.V4.App.FragmentTransaction ft = SupportFragmentManager.BeginTransaction();

                //Bring the target fragment to the front
                fragment.View.BringToFront();
                // Both views are raised in turn, so the current panel's view ends up in front of
                // the target's before the transaction hides it.
                _dashCurrentFragment.View.BringToFront();

                //Hide the current and show the target fragment
                ft.Hide(_dashCurrentFragment);
                ft.Show(fragment);

                //Add the transaction to the backstack and commit
                ft.AddToBackStack(null);

                //Add current to the stack before committing transaction
                _dashStackFragments.Push(_dashCurrentFragment);

                ft.Commit();

                //Set the current fragment
                _dashCurrentFragment = fragment;
            }
        }
        /// <summary>
        /// The base pops the last ShowFragment transaction, which shows the panel it hid again, so
        /// that panel becomes the current one.
        /// </summary>
        public override void OnBackPressed()
        {
            if (_dashStackFragments.Count > 0)
                _dashCurrentFragment = _dashStackFragments.Pop();
            base.OnBackPressed();
        }
        #endregion


        #region Menu Methods ***
        /// <summary>
        /// Home passes the tap to the drawer toggle. Refresh and Help are handled here and return
        /// true; any other item goes to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    _dashDrawerToggle.OnOptionsItemSelected(item);
                    return true;
                case Resource.Id.MN_dash_refreshData:
                    // A refresh is sent only when not on the WIFI_SABRE network. If the
                    // registration GUID is null, nothing happens at all. If it is empty, the user
                    // gets a toast. Otherwise the user must confirm, and the request is then sent
                    // from a pool thread with the result shown as a toast.
                    if (_currentNetworkType != "WIFI_SABRE")
                    {
                        if (remoteAccessRegistrationGUID != null)
                        {
                            if (remoteAccessRegistrationGUID.Length > 0)
                            {
                                RunOnUiThread(() =>
                                {
                                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                                    builder.SetTitle("Remote Action");
                                    builder.SetMessage("You are about to refresh your app data remotely using the moble network.\nPlease note that it may take a few minutes for this to occur.\nAre you sure you want to do this?");
                                    builder.SetPositiveButton("Ok", (sendera, args) =>
                                    {
                                        System.Threading.Tasks.Task remoteRefresh = System.Threading.Tasks.Task.Run(() =>
                                        {
                                            cl_commands_tcp _tcpCommandLibrary = new cl_commands_tcp();
                                            string clientType;
                                            if (isTablet)
                                                clientType = "TABLET";
                                            else
                                                clientType = "PHONE";

                                            _returnResponse processResult = _tcpCommandLibrary.tcp_command_REMOTE_REFRESH_DATA_ALL(clientType);
                                            if (processResult.result == "ERROR")
                                            {
                                                Console.WriteLine(processResult.message);
                                                RunOnUiThread(() =>
                                                {
                                                    Toast.MakeText(this, "Remote Action Failed", ToastLength.Long).Show();
                                                });
                                            }
                                            else
                                            {
                                                RunOnUiThread(() =>
                                                {
                                                    Toast.MakeText(this, "Remote Request Sent", ToastLength.Long).Show();
                                                });
                                            }
                                        });
                                    });
                                    builder.SetNegativeButton("Cancel", (sendera, args) =>
                                    {
                                        Toast.MakeText(this, "Remote Action Cancelled!", ToastLength.Short).Show();
                                    });

                                    Dialog dialog = builder.Create();
                                    dialog.Show();
                                });
                            }
                            else
                            {
                                RunOnUiThread(() =>
                                {
                                    Toast.MakeText(this, "Remote Access Registration Not Setup", ToastLength.Long).Show();
                                });
                            }
                        }
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, "Data Refresh is a Remote Action Only", ToastLength.Long).Show();
                        });
                    }
                    return true;//DO NOT DELETE THIS - returns true for the OnOptionsItemSelected method so when remote refresh is selected does not launch settings
                case Resource.Id.MN_dash_showHelp:
                    // The help page loads in a WebView inside a dialog. Its own WebViewClient
                    // keeps navigation inside the view, and JavaScript is enabled for the page.
                    RunOnUiThread(() =>
                    {
                        View v = LayoutInflater.Inflate(Resource.Layout.webview, null);
                        Android.Webkit.WebView webView = v.FindViewById<Android.Webkit.WebView>(Resource.Id.myWebView);
                        webView.SetWebViewClient(new Android.Webkit.WebViewClient());
                        webView.Settings.JavaScriptEnabled = true;
                        webView.LoadUrl("https://help.vendor.example");

                        AlertDialog.Builder builder = new AlertDialog.Builder(this);
                        builder.SetTitle("Sabre Help");
                        builder.SetView(v);
                        builder.SetPositiveButton("Ok", (sendera, args) =>
                        {
                        });

                        Dialog dialog = builder.Create();
                        dialog.Show();
                    });
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        /// <summary>
        /// Adds the main menu items, which OnOptionsItemSelected handles.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_main, menu);

            return base.OnCreateOptionsMenu(menu);
        }
        #endregion


        #region State Handlers ***
        /// <summary>
        /// Stores whether the left drawer is open under DrawerState. If the base save throws
        /// IllegalStateException, the user sees a toast; any other exception is dropped.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Check the drawer's state and save to a bundle
            if (_dashDrawerLayout.IsDrawerOpen((int)GravityFlags.Left))
                outState.PutString("DrawerState", "Opened");
            else
                outState.PutString("DrawerState", "Closed");
            try
            {
                base.OnSaveInstanceState(outState);
            }
            catch (Java.Lang.IllegalStateException stateError)
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, stateError.Message, ToastLength.Long).Show();
                });
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                //no resolution at this stage.
            }
        }
        #endregion


        #region Screen Orientations ***
        /// <summary>
        /// Since rotation does not recreate the activity, this re-applies the lock whenever the
        /// orientation changes: tablets stay landscape and phones stay portrait. Any other
        /// orientation value is ignored.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            Android.Content.Res.Orientation newOrientation = newConfig.Orientation;
            switch (newOrientation)
            {
                case Android.Content.Res.Orientation.Landscape:
                    if (_isTablet)
                        LockRotation(Android.Content.Res.Orientation.Landscape);
                    else
                        LockRotation(Android.Content.Res.Orientation.Portrait);
                    break;
                case Android.Content.Res.Orientation.Portrait:
                    if (_isTablet)
                        LockRotation(Android.Content.Res.Orientation.Landscape);
                    else
                        LockRotation(Android.Content.Res.Orientation.Portrait);
                    break;
            }
        }
        /// <summary>
        /// Maps the configuration orientation to the requested screen orientation. Values other
        /// than Portrait and Landscape leave RequestedOrientation unchanged.
        /// </summary>
        private void LockRotation(Android.Content.Res.Orientation orientation)
        {
            switch (orientation)
            {
                case Android.Content.Res.Orientation.Portrait:
                    RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
                    break;
                case Android.Content.Res.Orientation.Landscape:
                    RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Back saves node data and asks the user to confirm shutdown, as the shutdown flag path
        /// does. The key event is still passed on to base.OnKeyDown once the dialog is shown,
        /// unless no panel is on the back stack: the base would then finish the activity, and
        /// OnDestroy kill the process, before the user answers.
        /// </summary>
        public override bool OnKeyDown(Android.Views.Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Android.Views.Keycode.Back)
            {
                Task saveTask = Task.Run(() => { saveCurrentNodeData(); }); //saving current state data

                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetTitle("Confirm Shutdown");
                builder.SetMessage("Are you sure you want to shutdown IxraLix?");
                builder.SetPositiveButton("Shutdown", (sender, args) =>
                {
                    cl_alarmReceiver _alarmReceiver = new cl_alarmReceiver();
                    _alarmReceiver.CancelAlarm(this);
                    this.FinishAffinity();
                });
                builder.SetNegativeButton("Cancel", (sender, args) =>
                {
                    Toast.MakeText(this, "Shutdown Cancelled!", ToastLength.Short).Show();
                });

                Dialog dialog = builder.Create();
                dialog.Show();

                if (_dashStackFragments.Count == 0)
                    return true;
            }
            return base.OnKeyDown(keyCode, e);
        }
    }
}

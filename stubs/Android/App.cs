// Stand-in for Android.App as src/ uses it: Activity (lifecycle driven by AndroidHost, content
// view built from layout XML, options menu, results), Application, Service, the manifest
// attributes, Android.App fragments, and the system services (alarms, notifications) that the
// platform runs for the app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    #region Manifest attributes ***
    /// <summary>
    /// Imitates Android.App for the app's code. Activity's Perform methods run the lifecycle
    /// callbacks and push matching states to its fragment managers. Fragments and transactions
    /// forward to a shared core. Pending intents start activities or post broadcasts, alarms fire
    /// them from timers, and system services come from one fixed table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; private set; }
    }
    #endregion

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1
    }

    internal enum ActivityLife
    {
        None,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed
    }

    public class Activity : ContextWrapper
    {
        #region Stand-in internals ***
        internal ActivityLife Life;
        internal FragState FragmentHostState;
        internal readonly FrameLayout ContentRoot;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal MenuImpl OptionsMenu;
        private FragmentManagerCore _appFragments;

        internal FragmentManagerCore AppFragments => _appFragments ?? (_appFragments = new FragmentManagerCore(this));

        /// <summary>The fragment managers of this activity (Android.App, then the support one if any).</summary>
        internal virtual IEnumerable<FragmentManagerCore> FragmentCores
        {
            get
            {
                if (_appFragments != null)
                    yield return _appFragments;
            }
        }

        private void Dispatch(FragState state)
        {
            FragmentHostState = state;
            foreach (FragmentManagerCore core in FragmentCores.ToArray())
                core.DispatchState(state);
        }

        internal void PerformCreate(Bundle state)
        {
            Life = ActivityLife.Created;
            OnCreate(state);
            Dispatch(FragState.Created);
        }

        internal void PerformStart()
        {
            OnStart();
            Life = ActivityLife.Started;
            Dispatch(FragState.Started);
        }

        internal void PerformResume()
        {
            OnResume();
            Life = ActivityLife.Resumed;
            Dispatch(FragState.Resumed);
            if (OptionsMenu == null)
            {
                OptionsMenu = new MenuImpl();
                OnCreateOptionsMenu(OptionsMenu);
            }
        }

        internal void PerformPause()
        {
            Dispatch(FragState.Started);
            OnPause();
            Life = ActivityLife.Paused;
        }

        internal void PerformStop()
        {
            // The bundle written by OnSaveInstanceState is not kept, so this stub never hands it
            // back on recreation, unlike Android.
            if (!IsFinishing)
                OnSaveInstanceState(new Bundle());
            Dispatch(FragState.ViewCreated);
            OnStop();
            Life = ActivityLife.Stopped;
        }

        internal void PerformRestart()
        {
            OnRestart();
        }

        internal void PerformDestroy()
        {
            Dispatch(FragState.None);
            OnDestroy();
            Life = ActivityLife.Destroyed;
        }

        internal void PerformNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }
        #endregion

        public Activity()
        {
            ContentRoot = new FrameLayout(this) { Id = 16908290 };
        }

        public Intent Intent { get; set; }
        public bool IsFinishing { get; internal set; }
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public MenuInflater MenuInflater => new MenuInflater(this);
        public FragmentManager FragmentManager => FragmentManager.For(AppFragments);

        /// <summary>True while this activity is on top, resumed, and no dialog of it is showing.</summary>
        public bool HasWindowFocus => AndroidHost.HasFocus(this);

        #region Lifecycle callbacks ***
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        /// <summary>Back starts tracking here; the key-up then presses back (as Android does).</summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return keyCode == Keycode.Back;
        }

        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back)
                return false;
            OnBackPressed();
            return true;
        }

        public virtual void OnBackPressed()
        {
            foreach (FragmentManagerCore core in FragmentCores.Reverse())
            {
                if (core.PopBackStack())
                    return;
            }
            Finish();
        }
        #endregion

        #region Content ***
        public void SetContentView(int layoutResID)
        {
            ContentRoot.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, ContentRoot, true);
        }

        public void SetContentView(View view)
        {
            ContentRoot.RemoveAllViews();
            ContentRoot.AddView(view);
        }

        public View FindViewById(int id)
        {
            return ContentRoot.FindViewById(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)ContentRoot.FindViewById(id);
        }

        public void RunOnUiThread(Action action)
        {
            AndroidHost.RunOnUi(action);
        }
        #endregion

        #region Other activities ***
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            AndroidHost.StartActivity(this, intent, requestCode);
        }

        public void SetResult(Result resultCode)
        {
            ResultCode = resultCode;
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish()
        {
            AndroidHost.Finish(this);
        }

        public void FinishAffinity()
        {
            AndroidHost.FinishAll();
        }
        #endregion
    }

    public class Application : ContextWrapper
    {
        /// <summary>The app's global context.</summary>
        public static Context Context { get; } = new Application();
    }

    public enum StartCommandResult
    {
        Sticky = 1,
        NotSticky = 2,
        RedeliverIntent = 3
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2
    }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate() { }

        public virtual void OnDestroy() { }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        public abstract IBinder OnBind(Intent intent);
    }

    #region Android.App fragments ***
    public class Fragment : Java.Lang.Object, IHostedFragment
    {
        private readonly FragmentRecord _record = new FragmentRecord();

        FragmentRecord IHostedFragment.Record => _record;

        public Bundle Arguments
        {
            get { return _record.Arguments; }
            set { _record.Arguments = value; }
        }

        public string Tag => _record.Tag;
        public View View => _record.View;
        public Activity Activity => _record.Activity;
        public bool IsHidden => _record.Hidden;
        public bool IsVisible => _record.IsVisible;
        public FragmentManager FragmentManager => _record.Manager == null ? null : FragmentManager.For(_record.Manager);

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }

        /// <summary>
        /// These hooks always pass null saved state, whereas Android hands a recreated fragment the
        /// state it saved earlier.
        /// </summary>
        void IHostedFragment.DoCreate() => OnCreate(null);
        View IHostedFragment.DoCreateView(LayoutInflater inflater, ViewGroup container) => OnCreateView(inflater, container, null);
        void IHostedFragment.DoViewCreated(View view) => OnViewCreated(view, null);
        void IHostedFragment.DoStart() => OnStart();
        void IHostedFragment.DoResume() => OnResume();
        void IHostedFragment.DoPause() => OnPause();
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentManagerCore _core;

        private FragmentManager(FragmentManagerCore core)
        {
            _core = core;
        }

        internal static FragmentManager For(FragmentManagerCore core)
        {
            lock (core)
                return (FragmentManager)(core.Wrapper ?? (core.Wrapper = new FragmentManager(core)));
        }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(_core);
        public Fragment FindFragmentByTag(string tag) => (Fragment)_core.FindByTag(tag);
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManagerCore _core;
        private readonly FragmentManagerCore.Transaction _t;

        internal FragmentTransaction(FragmentManagerCore core)
        {
            _core = core;
            _t = core.Begin();
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op("Add", fragment, containerViewId, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op("Replace", fragment, containerViewId, tag);
        public FragmentTransaction Remove(Fragment fragment) => Op("Remove", fragment);
        public FragmentTransaction Hide(Fragment fragment) => Op("Hide", fragment);
        public FragmentTransaction Show(Fragment fragment) => Op("Show", fragment);
        public int Commit() => _core.Commit(_t);

        private FragmentTransaction Op(string kind, Fragment fragment, int containerViewId = 0, string tag = null)
        {
            _core.AddOp(_t, kind, fragment, containerViewId, tag);
            return this;
        }
    }
    #endregion

    #region Alarms and pending intents ***
    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 1073741824,
        UpdateCurrent = 134217728
    }

    public class PendingIntent : Java.Lang.Object
    {
        private readonly bool _isActivity;
        private readonly int _requestCode;
        internal readonly Intent Intent;

        private PendingIntent(bool isActivity, int requestCode, Intent intent)
        {
            _isActivity = isActivity;
            _requestCode = requestCode;
            Intent = intent;
        }

        /// <summary>
        /// The context and flags are ignored by both factories. On Android, UpdateCurrent replaces
        /// the extras of an existing equal pending intent and OneShot allows only one send; neither
        /// happens here.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(true, requestCode, intent);
        }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(false, requestCode, intent);
        }

        /// <summary>Same kind, request code and filter-equal intent (Android's PendingIntent equality).</summary>
        internal bool Matches(PendingIntent other)
        {
            return other != null && other._isActivity == _isActivity && other._requestCode == _requestCode && Intent.FilterEquals(other.Intent);
        }

        /// <summary>Starts the activity, or delivers the broadcast to a new receiver on the UI thread.</summary>
        internal void Send()
        {
            if (_isActivity)
            {
                AndroidHost.StartActivity(null, Intent, -1);
                return;
            }
            Type type = Intent.ComponentType;
            // Only an explicit intent naming a BroadcastReceiver subclass is delivered; anything
            // else is dropped. Android would instead match an implicit broadcast against
            // registered receivers.
            if (type == null || !typeof(BroadcastReceiver).IsAssignableFrom(type))
                return;
            AndroidHost.Post(() =>
            {
                var receiver = (BroadcastReceiver)Activator.CreateInstance(type);
                receiver.OnReceive(Application.Context, Intent);
            });
        }
    }

    public enum AlarmType
    {
        RtcWakeup = 0,
        Rtc = 1,
        ElapsedRealtimeWakeup = 2,
        ElapsedRealtime = 3
    }

    /// <summary>Fires pending intents on timers (one alarm per equal pending intent).</summary>
    public class AlarmManager : Java.Lang.Object
    {
        private readonly List<(PendingIntent Operation, Timer Timer)> _alarms = new List<(PendingIntent, Timer)>();

        /// <summary>
        /// Set behaves exactly like SetExact here: the alarm fires at the requested time. On
        /// Android, Set is inexact and may be deferred. The wakeup and non-wakeup types only choose
        /// the clock in this stub, and nothing is deferred while the device sleeps.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Schedule(type, triggerAtMillis, operation);
        }

        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Schedule(type, triggerAtMillis, operation);
        }

        public void Cancel(PendingIntent operation)
        {
            lock (_alarms)
            {
                foreach (var alarm in _alarms.Where(a => a.Operation.Matches(operation)).ToList())
                {
                    alarm.Timer.Dispose();
                    _alarms.Remove(alarm);
                }
            }
        }

        private void Schedule(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            long now = type == AlarmType.Rtc || type == AlarmType.RtcWakeup ? Java.Lang.JavaSystem.CurrentTimeMillis() : SystemClock.ElapsedRealtime();
            long due = Math.Max(0, triggerAtMillis - now);
            lock (_alarms)
            {
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    lock (_alarms)
                        _alarms.RemoveAll(a => a.Timer == timer);
                    operation.Send();
                }, null, Timeout.Infinite, Timeout.Infinite);
                _alarms.Add((operation, timer));
                timer.Change(due, Timeout.Infinite);
            }
        }
    }
    #endregion

    /// <summary>The platform services handed out by Context.GetSystemService.</summary>
    internal static class SystemServices
    {
        private static readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>
        {
            { Context.AlarmService, new AlarmManager() },
            { Context.ConnectivityService, new Android.Net.ConnectivityManager() },
            { Context.NotificationService, new NotificationManager() },
            { Context.PowerService, new PowerManager() }
        };

        public static Java.Lang.Object Get(string name)
        {
            return _services.TryGetValue(name, out Java.Lang.Object service) ? service : null;
        }
    }
}

// Stand-in for Android.Content (Context, ContextWrapper, Intent, IntentFilter, BroadcastReceiver,
// dialog click args), Android.Content.Res (Resources, Configuration) and Android.Content.PM
// (PackageManager and the manifest enums) as src/ uses them.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// Imitates Android.Content types: contexts that hand out shared services and resources,
    /// intents with extras, and screen configuration derived from the host's tablet flag.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string WifiService = "wifi";

        /// <summary>The platform services src/ asks for (one instance each per process).</summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            // The table has no entry for WifiService, so asking for "wifi" gives null in this
            // stub, while Android returns a WifiManager.
            return SystemServices.Get(name);
        }

        /// <summary>The host's files folder (AndroidHost.FilesDir), created when missing.</summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            string dir = type == null ? AndroidHost.FilesDir : Path.Combine(AndroidHost.FilesDir, type);
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }

        public virtual Resources Resources => Resources.Shared;
        public virtual PackageManager PackageManager => PackageManager.Instance;

        public string GetString(int resId)
        {
            return ResourceTable.GetString(resId);
        }

        /// <summary>Nothing sends the screen on/off broadcasts the app listens for, so this keeps nothing.</summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            return null;
        }

        public virtual void StartActivity(Intent intent)
        {
            AndroidHost.StartActivity(this as Activity, intent, -1);
        }
    }

    public class ContextWrapper : Context
    {
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
        public const string ActionScreenOn = "android.intent.action.SCREEN_ON";

        private Bundle _extras;

        public Intent()
        {
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        /// <summary>The class the intent names (Android's component).</summary>
        internal Type ComponentType { get; set; }
        public string Action { get; set; }

        /// <summary>A copy of the extras, or null when there are none (as on Android).</summary>
        public Bundle Extras => _extras == null ? null : new Bundle(_extras);

        private Bundle ExtrasForWrite => _extras ?? (_extras = new Bundle());

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent PutExtra(string name, string value) => With(() => ExtrasForWrite.Put(name, value));

        private Intent With(Action set)
        {
            set();
            return this;
        }

        public Intent PutExtras(Bundle extras)
        {
            ExtrasForWrite.PutAll(extras);
            return this;
        }

        public string GetStringExtra(string name) => _extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => _extras == null ? defaultValue : _extras.Get(name, defaultValue);

        /// <summary>Android's filterEquals: same action and component (extras do not count).</summary>
        internal bool FilterEquals(Intent other)
        {
            // Only the action and component are compared. Android's filterEquals also compares
            // data, type, package and categories.
            return other != null && other.Action == Action && other.ComponentType == ComponentType;
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        /// <summary>
        /// The actions passed in are discarded, unlike Android's IntentFilter, which keeps them for
        /// matching.
        /// </summary>
        public IntentFilter(string action)
        {
        }

        public void AddAction(string action)
        {
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; private set; }
    }
}

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2
    }

    [Flags]
    public enum ScreenLayout
    {
        SizeUndefined = 0,
        SizeSmall = 1,
        SizeNormal = 2,
        SizeLarge = 3,
        SizeXlarge = 4,
        SizeMask = 15
    }

    public class Configuration : Java.Lang.Object
    {
        /// <summary>Screen size class from AndroidHost.IsTablet (xlarge or normal).</summary>
        public ScreenLayout ScreenLayout => AndroidHost.IsTablet ? ScreenLayout.SizeXlarge : ScreenLayout.SizeNormal;
        public Orientation Orientation => AndroidHost.IsTablet ? Orientation.Landscape : Orientation.Portrait;
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Shared = new Resources();

        public Configuration Configuration { get; } = new Configuration();
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>An intent for the app's launcher activity (the one the host launched).</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            if (AndroidHost.LauncherActivity == null)
                return null;
            return new Intent(Application.Context, AndroidHost.LauncherActivity);
        }
    }
}

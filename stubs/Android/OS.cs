// Stand-in for Android.OS as src/ uses it: Bundle (a string-keyed map), Handler/Looper posting to
// the host's UI thread, Build (fixed device identity), Process (kill -> the host's exit),
// SystemClock, PowerManager wake locks (no-ops) and the binder types.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Android.App;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _map = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            PutAll(other);
        }

        internal void Put(string key, object value)
        {
            lock (_map)
                _map[key] = value;
        }

        internal T Get<T>(string key, T defaultValue)
        {
            lock (_map)
                return _map.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        public void PutAll(Bundle other)
        {
            if (other == null)
                return;
            lock (other._map)
            {
                foreach (var kv in other._map)
                    Put(kv.Key, kv.Value);
            }
        }

        public void PutString(string key, string value) => Put(key, value);
        public string GetString(string key) => Get<string>(key, null);
    }

    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    /// <summary>Posts to the UI thread (the only looper there is).</summary>
    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// The looper argument is ignored in this stub, so every post goes to the host's UI thread,
        /// whereas Android queues on the given looper's thread.
        /// </summary>
        public Handler(Looper looper)
        {
        }

        public bool Post(Action action)
        {
            AndroidHost.Post(action);
            return true;
        }
    }

    public enum BuildVersionCodes
    {
        O = 26
    }

    public static class Build
    {
        public static string Manufacturer => "StandIn";
        public static string Model => "Host";
        public static string Serial => "STANDIN0001";

        public static class VERSION
        {
            public static string Release => "8.0.0";
            public static BuildVersionCodes SdkInt => BuildVersionCodes.O;
        }
    }

    public static class Process
    {
        public static int MyPid()
        {
            return Environment.ProcessId;
        }

        /// <summary>Ends the app: the host's ExitProcess (default: exit the process).</summary>
        public static void KillProcess(int pid)
        {
            // The pid is ignored here, so this always ends the host, whereas Android kills the
            // process with the given pid.
            AndroidHost.Print("process", "killed");
            AndroidHost.ExitProcess(0);
        }
    }

    public static class SystemClock
    {
        private static readonly Stopwatch _sinceBoot = Stopwatch.StartNew();

        /// <summary>Milliseconds since the host started (the stand-in's boot).</summary>
        public static long ElapsedRealtime()
        {
            return _sinceBoot.ElapsedMilliseconds;
        }
    }

    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1
    }

    public class PowerManager : Java.Lang.Object
    {
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
        {
            return new WakeLock();
        }

        public class WakeLock : Java.Lang.Object
        {
            /// <summary>
            /// Acquire and Release do nothing in this stub, whereas Android's wake lock keeps the
            /// CPU running while it is held.
            /// </summary>
            public void Acquire()
            {
            }

            public void Release()
            {
            }
        }
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }
}

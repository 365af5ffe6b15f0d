// Stand-in for the Android system's side of a running app (no Android API type of its own): the
// process-wide state the platform keeps for the app and that a host program sets or drives: the UI
// (main) thread and its queue, the external files folder, the current network, the screen size
// class, where the app's resources are, and the output where the platform's visible effects
// (toasts, dialogs, notifications, activities, loaded URLs) are printed. Log.* goes to stderr.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace Android.App
{
    public static partial class AndroidHost
    {
        #region Settings ***
        /// <summary>Where toasts, dialogs, notifications, activity starts/finishes and URLs are printed.</summary>
        public static TextWriter Out { get; set; } = Console.Out;

        private static string _filesDir;
        /// <summary>The app's external files folder (GetExternalFilesDir). Default: ./files.</summary>
        public static string FilesDir
        {
            get { return _filesDir ?? Path.Combine(Directory.GetCurrentDirectory(), "files"); }
            set { _filesDir = value; }
        }

        private static string _resourcesDir;
        /// <summary>Folder holding layout/, values/, menu/. Default: AppContext.BaseDirectory/Resources.</summary>
        public static string ResourcesDir
        {
            get { return _resourcesDir ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set
            {
                _resourcesDir = value;
                ResourceTable.Reset();
            }
        }

        /// <summary>The app's generated Resource class; found by reflection when left null.</summary>
        public static Type ResourceClass { get; set; }

        /// <summary>True: the configuration reports an xlarge screen (tablet); false: a normal one (phone).</summary>
        public static bool IsTablet { get; set; }

        /// <summary>What Process.KillProcess does; default flushes the output and exits.</summary>
        public static Action<int> ExitProcess { get; set; } = code =>
        {
            Out.Flush();
            Environment.Exit(code);
        };
        #endregion

        #region Output ***
        private static readonly object _outLock = new object();

        /// <summary>Prints one line "[kind] text" to Out.</summary>
        public static void Print(string kind, string text)
        {
            lock (_outLock)
            {
                Out.WriteLine("[" + kind + "] " + text);
                Out.Flush();
            }
        }
        #endregion

        #region Network ***
        /// <summary>"wifi", "mobile" or "none".</summary>
        public static string NetworkType { get; private set; } = "none";
        public static string WifiSsid { get; private set; }

        /// <summary>Sets the active network: SetNetwork("wifi", "MySSID"), SetNetwork("mobile"), SetNetwork("none").</summary>
        public static void SetNetwork(string type, string ssid = null)
        {
            type = (type ?? "none").ToLowerInvariant();
            if (type != "wifi" && type != "mobile")
                type = "none";
            NetworkType = type;
            WifiSsid = type == "wifi" ? ssid ?? string.Empty : null;
            Print("network", type + (type == "wifi" ? " " + WifiSsid : string.Empty));
        }
        #endregion

        #region UI thread ***
        private static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private static Thread _uiThread;
        private static readonly object _startLock = new object();

        /// <summary>Starts the UI thread (once) and, when FIREBASE_PUSH_PORT is set, the push listener.</summary>
        public static void Start()
        {
            lock (_startLock)
            {
                if (_uiThread != null)
                    return;
                // The app runs some 80 sleeping loops on pool threads at once (its own and one a
                // widget); a pool that starts them all at once (as the device's does) keeps them
                // from starving each other and the tasks they start.
                ThreadPool.GetMinThreads(out int workers, out int io);
                ThreadPool.SetMinThreads(Math.Max(workers, 256), io);
                _uiThread = new Thread(UiLoop) { IsBackground = true, Name = "main" };
                _uiThread.Start();
                string port = Environment.GetEnvironmentVariable("FIREBASE_PUSH_PORT");
                if (!string.IsNullOrEmpty(port) && int.TryParse(port, out int p))
                    Firebase.Messaging.FirebaseMessagingService.StartPushListener(p);
            }
        }

        public static bool IsUiThread => Thread.CurrentThread == _uiThread;

        /// <summary>Queues an action for the UI thread.</summary>
        public static void Post(Action action)
        {
            Start();
            _queue.Add(action);
        }

        /// <summary>Runs at once on the UI thread, else queues (Activity.RunOnUiThread).</summary>
        public static void RunOnUi(Action action)
        {
            if (IsUiThread)
                action();
            else
                Post(action);
        }

        /// <summary>Runs on the UI thread and waits for the result (for a host's commands).</summary>
        public static T Invoke<T>(Func<T> func)
        {
            if (IsUiThread)
                return func();
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (error != null)
                throw error;
            return result;
        }

        public static void Invoke(Action action)
        {
            Invoke<bool>(() =>
            {
                action();
                return true;
            });
        }

        private static void UiLoop()
        {
            foreach (Action action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Print("exception", "uncaught on the UI thread: " + ex.GetType().Name + ": " + ex.Message);
                    Console.Error.WriteLine(ex);
                }
            }
        }
        #endregion
    }
}

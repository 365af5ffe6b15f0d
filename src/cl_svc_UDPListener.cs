/*
 * Runs an Android service that listens for UDP datagrams on port 44668 on every local address and
 * passes each decoded message to the XML parser. OnStartCommand takes a partial wake lock and
 * starts a monitor thread, which opens the listener and reopens it once after each screen-off that
 * ScreenStateReceiver reports through its static flag. The socket is replaced on a separate thread
 * under _clientLock, and receive callbacks re-arm themselves only while their client is still the
 * current one. cl_alarmReceiver fires from AlarmManager, asks the current node over TCP for its
 * alarms, runs notification_process and schedules itself again 15 seconds later.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Widget;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using static ixraLix.cl_dataStructures;

namespace ixraLix
{
    [Service(Label = "cl_svc_UDPListener")]
    [IntentFilter(new String[] { "com.yourname.cl_svc_UDPListener" })]
    public class cl_svc_UDPListener : Service
    {
        static readonly string TAG = "X:" + typeof(cl_svc_UDPListener).Name;

        IBinder binder;

        private static string localHost = "0.0.0.0";
        private static int udp_port = 44668;
        // Holds the pending receive; it is cleared when its client is closed.
        private IAsyncResult currentAsyncResult;

        // Guards replacing udpClient and starting receives, so a callback never arms a receive on
        // a client that StartListening is closing.
        private readonly object _clientLock = new object();
        private UdpClient udpClient;
        private IPEndPoint localEP;
        private Thread listenThread;

        PowerManager powerManager;
        PowerManager.WakeLock wakeLock;
        // Set by the first OnStartCommand and cleared by OnDestroy; it keeps later starts from
        // taking a second wake lock, and clearing it stops the monitor loop.
        private bool _isRunning = false;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (_isRunning)
            {
                return StartCommandResult.NotSticky;    // already started: one wake lock and one monitor thread
            }
            _isRunning = true;

            // A partial wake lock keeps the CPU running while the screen is off, so the monitor
            // thread and socket callbacks keep working; it is released only in OnDestroy.
            powerManager = (PowerManager)GetSystemService(Context.PowerService);
            wakeLock = powerManager.NewWakeLock(WakeLockFlags.Partial, "MyWakelockTag");
            wakeLock.Acquire();

            System.Threading.Thread _th_UdpMonitor = new System.Threading.Thread(th_udpMonitor);
            _th_UdpMonitor.Start();

            // With NotSticky, if the system kills the service it is not recreated until something
            // starts it again.
            return StartCommandResult.NotSticky;
        }

        private void th_udpMonitor()
        {
            // Limits the restart to once per screen-off period: it is cleared whenever the screen
            // is seen on and set after the restart. For example, when the screen turns off, the
            // listener is reopened within about 2 s; further polls while it stays off do nothing;
            // after the screen comes on and goes off again, it reopens once more.
            bool listenerRestarted = false;

            /*******************************************/
            /*        Init UDP Listener          */
            /*******************************************/
            PrepareClient(udp_port);

            while (_isRunning)
            {
                if (ScreenStateReceiver.isScreenOn)
                {
                    Android.Util.Log.Debug(TAG, "******************************************************************  Screen State is now On");
                    listenerRestarted = false;
                }
                if (!ScreenStateReceiver.isScreenOn)
                {
                    Android.Util.Log.Debug(TAG, "******************************************************************  Screen State is now Off");

                    // put the one time code in here.
                    if (!listenerRestarted)
                    {
                        // Clearing localEP is what makes PrepareClient act, since the port has not
                        // changed.
                        localEP = null;
                        PrepareClient(udp_port);

                        Android.Util.Log.Debug(TAG, "******************************************************************  Started UDP Listener");
                        listenerRestarted = true;
                    }
                }

                Thread.Sleep(2000);
            }
        }

        // Returning null means the service cannot be bound; it is only started.
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnDestroy()
        {
            _isRunning = false;     // ends th_udpMonitor
            if (wakeLock != null)
            {
                wakeLock.Release();
            }
            base.OnDestroy();
        }

        // The screen-state receiver is registered here so the flag follows screen changes while
        // the monitor thread polls it; each OnCreate registers a new receiver.
        public override void OnCreate()
        {
            base.OnCreate();
            var screenStateFilter = new IntentFilter(Intent.ActionScreenOff);
            screenStateFilter.AddAction(Intent.ActionScreenOn);
            var screenStateReceiver = new ScreenStateReceiver();
            this.RegisterReceiver(screenStateReceiver, screenStateFilter);
        }

        #region UDP RECEIVER
        // Acts only when no endpoint is set or the port differs. Each time, it starts a new thread
        // to build the socket, and StartListening closes any earlier client.
        private void PrepareClient(int localPort)
        {
            if (localEP == null || localEP.Port != localPort)
            {
                localEP = new IPEndPoint(IPAddress.Parse(localHost), localPort);
                listenThread = new Thread(StartListening);
                listenThread.Start();
            }
        }

        private void StartListening()
        {
            lock (_clientLock)
            {
                if (udpClient != null)
                {
                    udpClient.Close();
                    currentAsyncResult = null; // this IAsyncResult is now disposed.
                    udpClient.Dispose();
                }
                // ExclusiveAddressUse off and ReuseAddress on are set before Bind, so the new
                // socket can take the same port that the closed one held.
                udpClient = new UdpClient();
                udpClient.ExclusiveAddressUse = false;
                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                udpClient.Client.Bind(localEP);
                UdpState state = new UdpState(localEP, udpClient);
                // The state hands this client to the callback, which compares it with udpClient to
                // tell a current receive from one on a replaced client.
                currentAsyncResult = udpClient.BeginReceive(new AsyncCallback(ReceiveCallback), state);
            }
        }

        private class UdpState
        {
            public IPEndPoint e;
            public UdpClient c;
            public UdpState(IPEndPoint e, UdpClient c)
            {
                this.e = e;
                this.c = c;
            }
        }

        private void ReceiveCallback(IAsyncResult ar)
        {
            UdpClient u = ((UdpState)(ar.AsyncState)).c;
            IPEndPoint e = ((UdpState)(ar.AsyncState)).e;
            try
            {
                // the current client's receive (it may complete before BeginReceive has returned)
                if (u == udpClient)
                {
                    // EndReceive overwrites e with the sender's endpoint, and that endpoint is
                    // carried into the next receive's state.
                    Byte[] receiveBytes = u.EndReceive(ar, ref e);
                    // Empty datagrams are skipped; any others are decoded as UTF-8 and parsed.
                    if (receiveBytes.Length > 0)
                    {
                        Android.Util.Log.Debug(TAG, "UDP Message Received  X***********************************");

                        string receiveString = Encoding.UTF8.GetString(receiveBytes);
                        parse_udp(receiveString);
                    }
                }
            }
            catch (Exception ex)
            {
                
                Android.Util.Log.Debug(TAG, "UDP Callback Exception: " + ex.Message);
            }
            // the next receive, after an error too, on this client unless StartListening has replaced it
            lock (_clientLock)
            {
                if (u == udpClient)
                {
                    UdpState newState = new UdpState(e, u);
                    currentAsyncResult = u.BeginReceive(new AsyncCallback(ReceiveCallback), newState);
                }
            }
        }
        #endregion

        /*******************************/
        /*          UDP CALLBACK       */
        /*******************************/
        private void parse_udp(string _message)
        {
            // A result other than OK is written to the console along with the raw message; nothing
            // else is done with it.
            cl_xmlFunctions _xmlParser = new cl_xmlFunctions();
            _returnResponse _result = _xmlParser.xml_parse_UDPdata(_message);
            if (_result.result != "OK")
            { Console.WriteLine("Parse Error ************************** " + _result.message + ":" + _message); }
        }
    }

    public class cl_svc_UDPListenerBinder : Binder
    {
        readonly cl_svc_UDPListener service;

        public cl_svc_UDPListenerBinder(cl_svc_UDPListener service)
        {
            this.service = service;
        }

        public cl_svc_UDPListener Getcl_svc_UDPListener()
        {
            return service;
        }
    }

    public class ScreenStateReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Static and true at start; it is written on screen broadcasts and read by the monitor
        /// thread every 2 s.
        /// </summary>
        public static bool isScreenOn = true;

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action.Equals(Intent.ActionScreenOff))
            {
                isScreenOn = false;
            }
            else if (intent.Action.Equals(Intent.ActionScreenOn))
            {
                isScreenOn = true;
            }
        }
    }

    [BroadcastReceiver]
    public class cl_alarmReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Each fire starts two independent tasks, the alarm check and the next schedule, so the 15
        /// s cycle continues even when the check fails.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            string message = intent.GetStringExtra("message");
            string title = intent.GetStringExtra("title");

            System.Threading.Tasks.Task task1 = System.Threading.Tasks.Task.Run(() =>
            {
                tcp_checkNodeForAlarms(context);
              });

            System.Threading.Tasks.Task task2 = System.Threading.Tasks.Task.Run(() =>
            {
                SetAlarm("Alarm", DateTime.Now.ToShortTimeString(), context);
            });
        }

        void tcp_checkNodeForAlarms(Context _context)
        {
            // Runs only outside dashboard config mode and when currentNetworkType equals the one
            // value checked here; otherwise this fire does nothing.
            if (!act_dashboard.dashboardConfigMode)
            {
                if (act_dashboard.currentNetworkType == "WIFI_SABRE")
                {
                    cl_genFunctions _genFunctions = new cl_genFunctions();
                    cl_commands_tcp _tcpCommands = new cl_commands_tcp();

                    try {
                        string _endpointID = _genFunctions.getNodeIP(act_dashboard.currentNodeGuid);
                        if (_endpointID.Length == 0)
                        {
                            throw new Exception("tcp_checkNodeForAlarms: Error retreiving node endpoint address");
                        }

                        /***************************************************/
                        /*             Get Active Alarms for Node          */
                        /***************************************************/
                        _returnResponse _result = _tcpCommands.tcp_command_GET_ALARMS(_endpointID, act_dashboard.currentNodeGuid);     
                        if (_result.result == "ERROR")
                        {
                            throw new Exception("tcp_checkNodeForAlarms: Error retreiving node alarms: " + _result.message);
                        }

                        // notification_process gets no activity here, so alarms stay ACTIVE while
                        // the app is in the foreground and are posted as notifications while it is
                        // in the background.
                        System.Threading.Tasks.Task task1 = System.Threading.Tasks.Task.Run(() =>
                        {
                            try
                            {
                                cl_notification _notificationJob = new cl_notification();
                                _notificationJob.notification_process(null, _context);

                            }
                            catch (Exception _ex)
                            {
                                var _error = _ex.Message;
                                Console.WriteLine(_error);
                            }
                        });
                    } 
                    catch (Exception)
                    {
                        // Any failure, including an empty node address, shows a toast; it is
                        // posted to the main looper because this code runs on a pool thread.
                        new Handler(Looper.MainLooper).Post(() =>
                        {
                            Toast.MakeText(_context, "Connection Error: Node Offline...", ToastLength.Long).Show();
                        });
                    }
                }
            }
        }

        public void SetAlarm(string title, string message, Context context)
        {
            Intent intent = new Intent(context, typeof(cl_alarmReceiver));
            intent.PutExtra("message", message);
            intent.PutExtra("title", title);
            // The same target and request code 0 on every call give the same PendingIntent, so a
            // new schedule replaces the pending one and CancelAlarm can match it. RtcWakeup wakes
            // the device; the trigger is the current time plus 15000 ms.
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(context, 0, intent, 0);
            AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            long triggerTimeMs = Java.Lang.JavaSystem.CurrentTimeMillis() + Convert.ToInt64(TimeSpan.FromSeconds(15).TotalMilliseconds);
            alarmManager.SetExact(AlarmType.RtcWakeup, triggerTimeMs, pendingIntent);
        }

        public void CancelAlarm(Context context)
        {
            Intent intent = new Intent(context, typeof(cl_alarmReceiver));
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(context, 0, intent, 0);
            AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            alarmManager.Cancel(pendingIntent);
        }
    }

    public class cl_alarmManager
    {
        public void Remind(DateTime dateTime, string title, string message, Context context)
        {
            Intent _intent = new Intent(context, typeof(cl_alarmReceiver));
            _intent.PutExtra("message", message);
            _intent.PutExtra("title", title);

            // Uses request code 0 like SetAlarm, so it addresses the same PendingIntent, and
            // UpdateCurrent replaces its extras. ElapsedRealtime plus 10000 fires about 10 s after
            // the call and, unlike RtcWakeup, does not wake the device.
            PendingIntent _pendingIntent = PendingIntent.GetBroadcast(context, 0, _intent, PendingIntentFlags.UpdateCurrent);
            AlarmManager _alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);

            _alarmManager.Set(AlarmType.ElapsedRealtime, SystemClock.ElapsedRealtime() + 10000, _pendingIntent);
        }
    }
}

// Stand-in for Firebase Cloud Messaging as src/ uses it: Firebase.Iid (the instance id token; a
// new token is announced to the app's FirebaseInstanceIdService subclass) and Firebase.Messaging
// (the app's FirebaseMessagingService subclass receives RemoteMessage data). Pushes come from
// FirebaseMessagingService.Deliver or over loopback: a listener on 127.0.0.1 (port from
// FIREBASE_PUSH_PORT, started by AndroidHost.Start) that takes one JSON object per line, e.g.
// {"TAG":"SABRE_ALARM","TTL":"...","BDY":"..."}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase
{
    /// <summary>Creates the app's service subclass of a Firebase base service (once).</summary>
    internal static class AppServices
    {
        private static readonly Dictionary<Type, Service> _instances = new Dictionary<Type, Service>();

        public static T Get<T>() where T : Service
        {
            lock (_instances)
            {
                if (_instances.TryGetValue(typeof(T), out Service s))
                    return (T)s;
                Assembly own = typeof(AppServices).Assembly;
                Type type = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a != own && !a.IsDynamic)
                    .SelectMany(ResourceTable.TypesOf)
                    .FirstOrDefault(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract);
                T service = type == null ? null : (T)Activator.CreateInstance(type);
                service?.OnCreate();
                _instances[typeof(T)] = service;
                return service;
            }
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        private string _token;

        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The token, made when first asked for; a new one is announced by OnTokenRefresh.</summary>
        public string Token
        {
            get
            {
                bool made = false;
                lock (this)
                {
                    if (_token == null)
                    {
                        _token = "standin-fcm-" + Guid.NewGuid().ToString("N");
                        made = true;
                    }
                }
                if (made)
                    Task.Run(() => Firebase.AppServices.Get<FirebaseInstanceIdService>()?.OnTokenRefresh());
                return _token;
            }
        }

        public string GetToken(string authorizedEntity, string scope) => Token;

        public void DeleteInstanceId()
        {
            lock (this)
                _token = null;
        }
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh()
        {
        }

        public override IBinder OnBind(Intent intent) => null;
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data)
        {
            Data = data;
        }

        public IDictionary<string, string> Data { get; private set; }
    }

    public class FirebaseMessagingService : Service
    {
        private static readonly object _deliverLock = new object();
        private static int _trayId = 900000;

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public override IBinder OnBind(Intent intent) => null;

        /// <summary>
        /// Delivers a push (its data) to the app's messaging service, on the caller's thread. With
        /// the app not in front the tray shows it instead, as Firebase does for a message that
        /// carries a notification (title TTL, text BDY); its tap opens the launcher with the data.
        /// </summary>
        public static void Deliver(IDictionary<string, string> data)
        {
            data.TryGetValue("TAG", out string tag);
            data.TryGetValue("TTL", out string title);
            AndroidHost.Print("push", tag + " \"" + title + "\"");
            Activity top = AndroidHost.TopActivity;
            if (top == null || top.Life != ActivityLife.Resumed)
            {
                Context context = Application.Context;
                Intent intent = context.PackageManager.GetLaunchIntentForPackage(null);
                foreach (var kv in data)
                    intent.PutExtra(kv.Key, kv.Value);
                data.TryGetValue("BDY", out string body);
                Notification tray = new Notification.Builder(context).SetContentTitle(title).SetContentText(body).SetAutoCancel(true)
                    .SetContentIntent(PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.OneShot)).Build();
                NotificationManager.FromContext(context).Notify(System.Threading.Interlocked.Increment(ref _trayId), tray);
                return;
            }
            FirebaseMessagingService service = Firebase.AppServices.Get<FirebaseMessagingService>();
            lock (_deliverLock)
                service?.OnMessageReceived(new RemoteMessage(new Dictionary<string, string>(data)));
        }

        /// <summary>Listens on 127.0.0.1:port for pushes, one JSON object per line.</summary>
        public static void StartPushListener(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.Error.WriteLine("Firebase stand-in: push listener on 127.0.0.1:" + port);
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => ReadPushes(client));
                }
            });
        }

        private static void ReadPushes(TcpClient client)
        {
            using (client)
            using (var reader = new StreamReader(client.GetStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    try
                    {
                        var data = new Dictionary<string, string>();
                        using (JsonDocument doc = JsonDocument.Parse(line))
                        {
                            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                                data[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                        }
                        Deliver(data);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Firebase stand-in: bad push: " + ex.Message);
                    }
                }
            }
        }
    }
}

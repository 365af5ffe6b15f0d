// Stand-in for the smaller Android namespaces src/ uses: Android.Net (connectivity from the host's
// network setting), Android.Util (Log to stderr, units), Android.Graphics (colours, bitmaps),
// Android.Webkit (a web view that prints the URLs it loads), and the namespaces src/ imports without
// using a type of them (Net.Wifi, Locations, Media, Telephony, Provider, Preferences, Bluetooth,
// Animation, Appwidget, Text).
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;

namespace Android.Net
{
    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1,
        Mobilemms = 2,
        Mobilesupl = 3,
        Mobiledun = 4,
        Mobilehipri = 5,
        Bluetooth = 7,
        Ethernet = 9
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType type, string extraInfo)
        {
            Type = type;
            ExtraInfo = extraInfo;
        }

        public ConnectivityType Type { get; private set; }
        /// <summary>For Wi-Fi the SSID in double quotes, as Android gives it.</summary>
        public string ExtraInfo { get; private set; }
        public bool IsConnected => true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>The network the host set (AndroidHost.SetNetwork); null when none.</summary>
        public NetworkInfo ActiveNetworkInfo
        {
            get
            {
                switch (AndroidHost.NetworkType)
                {
                    case "wifi":
                        return new NetworkInfo(ConnectivityType.Wifi, "\"" + AndroidHost.WifiSsid + "\"");
                    case "mobile":
                        return new NetworkInfo(ConnectivityType.Mobile, "internet");
                    default:
                        return null;
                }
            }
        }
    }
}

namespace Android.Net.Wifi
{
    internal static class NamespaceMarker { }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    /// <summary>Android's log, written to stderr as "D/tag: message".</summary>
    public static class Log
    {
        private static int Write(char level, string tag, string message)
        {
            Console.Error.WriteLine(level + "/" + tag + ": " + message);
            return 0;
        }

        public static int Debug(string tag, string msg) => Write('D', tag, msg);
        public static int Debug(string tag, string format, params object[] args) => Write('D', tag, string.Format(format, args));
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
        }

        public byte R { get; private set; }
        public byte G { get; private set; }
        public byte B { get; private set; }
    }

    public class Bitmap : Java.Lang.Object
    {
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeResource(Resources res, int id) => new Bitmap();
    }
}

namespace Android.Graphics.Drawables
{
    internal static class NamespaceMarker { }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
    }

    /// <summary>Prints each URL it is asked to load; keeps the last one for a dump.</summary>
    public class WebView : View
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client)
        {
        }

        public void LoadUrl(string url)
        {
            Url = url;
            AndroidHost.Print("webview", url);
        }

        internal override string Describe() => Url == null ? null : "url=" + Url;
    }
}

namespace Android.Locations { internal static class NamespaceMarker { } }
namespace Android.Media { internal static class NamespaceMarker { } }
namespace Android.Preferences { internal static class NamespaceMarker { } }
namespace Android.Bluetooth { internal static class NamespaceMarker { } }
namespace Android.Animation { internal static class NamespaceMarker { } }
namespace Android.Appwidget { internal static class NamespaceMarker { } }
namespace Android.Text { internal static class NamespaceMarker { } }
namespace Android.Text.Format { internal static class NamespaceMarker { } }

namespace Android.Telephony
{
    public class PhoneStateListener : Java.Lang.Object
    {
    }
}

namespace Android.Provider
{
    public static class Telephony
    {
    }
}

namespace Android.Runtime
{
    internal static class NamespaceMarker { }
}

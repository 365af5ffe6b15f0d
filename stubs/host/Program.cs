// Stand-in for Android's launcher and the user's hands: it reads the app's manifest, starts the
// launcher activity on the Android stand-in (stubs/Android) and runs its lifecycle, then reads one
// typed command a line from stdin and does it on the UI thread:
//   dump | click <tag>/<id> | longclick <tag>/<id> | touch <tag>/<id> down|up|cancel | item <id> <position> |
//   menu <id> | dialog <button text> | back | home | open | notifications | notification <n> |
//   network wifi <ssid>|mobile|none | wait <seconds> | quit
// <tag> is the tag of the fragment holding the view ("-" for the activity, "dialog" for the top
// dialog), <id> its Resource.Id name ("root" for the fragment's own view).
//   dotnet run --project stubs/host -- [--files <folder>] [--tablet] [--network wifi <ssid>|mobile|none]
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Android.App;
using Android.Views;

namespace ixraLix.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--files": AndroidHost.FilesDir = Path.GetFullPath(args[++i]); break;
                    case "--tablet": AndroidHost.IsTablet = true; break;
                    case "--network": AndroidHost.SetNetwork(args[++i], args[i] == "wifi" ? args[++i] : null); break;
                    default:
                        Console.WriteLine("usage: ixraLix-host [--files <folder>] [--tablet] [--network wifi <ssid>|mobile|none]");
                        return 2;
                }
            }
            Directory.CreateDirectory(AndroidHost.FilesDir);
            AndroidHost.Launch(LauncherActivity());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Run(line))
                    break;
            }
            AndroidHost.Quit();
            return 0;
        }

        /// <summary>The activity whose intent filter is MAIN/LAUNCHER in the app's manifest.</summary>
        public static Type LauncherActivity()
        {
            var manifest = new XmlDocument();
            manifest.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));
            var ns = new XmlNamespaceManager(manifest.NameTable);
            ns.AddNamespace("android", "http://schemas.android.com/apk/res/android");
            XmlNode launcher = manifest.SelectSingleNode("/manifest/application/activity[intent-filter/category/@android:name='android.intent.category.LAUNCHER']", ns);
            return typeof(act_dashboard).Assembly.GetType(launcher.Attributes["android:name"].Value, true);
        }

        /// <summary>Does one typed command; false ends the host (quit).</summary>
        public static bool Run(string line)
        {
            string[] p = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0)
                return true;
            string[] target = p.Length > 1 ? p[1].Split('/') : new string[] { "-", "" };
            View view = null;
            if (p[0] == "click" || p[0] == "longclick" || p[0] == "touch")
            {
                view = AndroidHost.FindView(target[0], target.Length > 1 ? target[1] : "root");
                if (view == null)
                {
                    Console.WriteLine("no view " + p[1]);
                    return true;
                }
            }
            bool done = true;
            switch (p[0])
            {
                case "dump": Console.WriteLine(AndroidHost.Dump()); break;
                case "click": done = AndroidHost.Invoke(() => view.Tap()); break;
                case "longclick": done = AndroidHost.Invoke(() => view.LongPress()); break;
                case "touch": done = AndroidHost.Invoke(() => view.DispatchTouch(p[2] == "down" ? MotionEventActions.Down : p[2] == "cancel" ? MotionEventActions.Cancel : MotionEventActions.Up)); break;
                case "item": done = AndroidHost.ClickItem("-", p[1], int.Parse(p[2])); break;
                case "menu": done = AndroidHost.SelectMenuItem(p[1]); break;
                case "dialog": done = AndroidHost.PressDialogButton(line.Trim().Substring(7)); break;
                case "back": AndroidHost.Back(); break;
                case "home": AndroidHost.MoveToBackground(); break;
                case "open": AndroidHost.BringToForeground(); break;
                case "notifications": Console.WriteLine(string.Join(Environment.NewLine, AndroidHost.Notifications)); break;
                case "notification": done = AndroidHost.OpenNotification(int.Parse(p[1])); break;
                case "network": AndroidHost.SetNetwork(p[1], p.Length > 2 ? p[2] : null); break;
                case "wait": Thread.Sleep((int)(double.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) * 1000)); break;
                case "quit": return false;
                default: Console.WriteLine("unknown command: " + p[0]); break;
            }
            if (!done)
                Console.WriteLine("not done: " + line.Trim());
            return true;
        }
    }
}

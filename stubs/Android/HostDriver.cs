// Stand-in for the Android system's activity manager, window manager and notification shade, as a
// host program drives them: starting the launcher activity and running lifecycles, the activity
// stack (start, results, SingleTop relaunch, finish), the dialogs on screen, posted notifications,
// and the host's view of the screen (find a view, dump, back, menu, press a dialog button, open a
// notification). Everything here runs on the UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static partial class AndroidHost
    {
        #region Activities ***
        private static readonly List<Activity> _stack = new List<Activity>();

        /// <summary>The launcher activity (set by Launch); GetLaunchIntentForPackage names it.</summary>
        public static Type LauncherActivity { get; set; }

        public static Activity TopActivity
        {
            get { lock (_stack) return _stack.LastOrDefault(); }
        }

        public static Activity[] Activities
        {
            get { lock (_stack) return _stack.ToArray(); }
        }

        /// <summary>Starts the launcher activity and runs OnCreate, OnStart, OnResume; waits for them.</summary>
        public static Activity Launch(Type activityType)
        {
            Start();
            LauncherActivity = activityType;
            return Invoke(() => StartNow(null, new Intent(Application.Context, activityType), -1));
        }

        internal static void StartActivity(Activity caller, Intent intent, int requestCode)
        {
            Post(() => StartNow(caller, intent, requestCode));
        }

        private static Activity StartNow(Activity caller, Intent intent, int requestCode)
        {
            Type type = intent.ComponentType;
            if (type == null)
            {
                // When no activity resolves, the stub prints a line and returns null; Android's
                // startActivity throws ActivityNotFoundException instead.
                Print("activity", "no activity for intent " + intent.Action);
                return null;
            }
            Activity top = TopActivity;
            var attr = type.GetCustomAttribute<ActivityAttribute>();
            // Only the SingleTop launch mode from the ActivityAttribute leads to reuse of the top
            // instance here; intent flags are not read. On Android, the SingleTop intent flag also
            // reuses the top instance, and SingleTask, SingleInstance and ClearTop rules apply as
            // well; this stub ignores all of these.
            if (top != null && top.GetType() == type && attr != null && attr.LaunchMode == LaunchMode.SingleTop && !top.IsFinishing)
            {
                Print("activity", "new intent " + type.FullName);
                if (top.Life == ActivityLife.Resumed)
                    top.PerformPause();
                top.PerformNewIntent(intent);
                if (top.Life == ActivityLife.Stopped)
                {
                    top.PerformRestart();
                    top.PerformStart();
                }
                top.PerformResume();
                return top;
            }

            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Caller = requestCode >= 0 ? caller : null;
            activity.RequestCode = requestCode;
            Print("activity", "start " + type.FullName);
            if (top != null && top.Life == ActivityLife.Resumed)
                top.PerformPause();
            lock (_stack)
                _stack.Add(activity);
            activity.PerformCreate(null);
            if (!activity.IsFinishing)
            {
                activity.PerformStart();
                activity.PerformResume();
            }
            if (top != null && top.Life == ActivityLife.Paused)
                top.PerformStop();
            return activity;
        }

        internal static void Finish(Activity activity)
        {
            activity.IsFinishing = true;
            Post(() => FinishNow(activity));
        }

        internal static void FinishAll()
        {
            foreach (Activity a in Activities)
                a.IsFinishing = true;
            Post(() =>
            {
                foreach (Activity a in Activities.Reverse())
                    FinishNow(a);
            });
        }

        private static void FinishNow(Activity activity)
        {
            bool wasTop;
            lock (_stack)
            {
                if (!_stack.Contains(activity))
                    return;
                wasTop = _stack.Last() == activity;
                _stack.Remove(activity);
            }
            activity.IsFinishing = true;
            Print("activity", "finish " + activity.GetType().FullName);
            if (activity.Life == ActivityLife.Resumed)
                activity.PerformPause();
            Activity next = TopActivity;
            if (wasTop && next != null && next.Life != ActivityLife.Resumed)
            {
                if (next.Life == ActivityLife.Stopped)
                    next.PerformRestart();
                if (next.Life != ActivityLife.Paused)
                    next.PerformStart();
                if (activity.Caller == next)
                    next.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                next.PerformResume();
            }
            else if (activity.Caller != null && _stack.Contains(activity.Caller))
            {
                activity.Caller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            }
            if (activity.Life == ActivityLife.Paused)
                activity.PerformStop();
            foreach (Dialog d in DialogsOf(activity))
                d.Dismiss();
            activity.PerformDestroy();
            if (TopActivity == null)
                Print("activity", "no activity left");
        }

        /// <summary>The Home button: the top activity goes to the background (OnPause, OnStop).</summary>
        public static void MoveToBackground()
        {
            Invoke(() =>
            {
                Activity top = TopActivity;
                if (top == null || top.Life != ActivityLife.Resumed)
                    return;
                top.PerformPause();
                top.PerformStop();
            });
        }

        /// <summary>Back to the app from the background (OnRestart, OnStart, OnResume).</summary>
        public static void BringToForeground()
        {
            Invoke(() =>
            {
                Activity top = TopActivity;
                if (top == null || top.Life != ActivityLife.Stopped)
                    return;
                top.PerformRestart();
                top.PerformStart();
                top.PerformResume();
            });
        }

        /// <summary>Ends the app: every activity, top first, is paused, stopped and destroyed.</summary>
        public static void Quit()
        {
            Invoke(() =>
            {
                foreach (Activity a in Activities.Reverse())
                {
                    lock (_stack)
                        _stack.Remove(a);
                    a.IsFinishing = true;
                    Print("activity", "finish " + a.GetType().FullName);
                    if (a.Life == ActivityLife.Resumed)
                        a.PerformPause();
                    if (a.Life == ActivityLife.Paused)
                        a.PerformStop();
                    foreach (Dialog d in DialogsOf(a))
                        d.Dismiss();
                    a.PerformDestroy();
                }
            });
        }
        #endregion

        #region Dialogs ***
        private static readonly List<Dialog> _dialogs = new List<Dialog>();

        internal static void DialogShown(Dialog dialog)
        {
            lock (_dialogs)
                _dialogs.Add(dialog);
        }

        internal static void DialogDismissed(Dialog dialog)
        {
            lock (_dialogs)
                _dialogs.Remove(dialog);
        }

        private static Dialog[] DialogsOf(Activity activity)
        {
            lock (_dialogs)
                return _dialogs.Where(d => d.Owner == activity || d.Owner == null).ToArray();
        }

        internal static bool HasFocus(Activity activity)
        {
            return activity == TopActivity && activity.Life == ActivityLife.Resumed && DialogsOf(activity).Length == 0;
        }

        /// <summary>Presses a button or list item (by its text) of the top-most dialog that has it.</summary>
        public static bool PressDialogButton(string text)
        {
            return Invoke(() =>
            {
                Dialog[] showing;
                lock (_dialogs)
                    showing = _dialogs.ToArray();
                foreach (Dialog d in showing.Reverse())
                {
                    if (d is AlertDialog alert && alert.Press(text))
                        return true;
                }
                return false;
            });
        }
        #endregion

        #region Notifications ***
        private static readonly List<(int Id, Notification Notification)> _notifications = new List<(int, Notification)>();

        internal static void PostNotification(int id, Notification n)
        {
            lock (_notifications)
            {
                _notifications.RemoveAll(x => x.Id == id);
                _notifications.Add((id, n));
            }
            Print("notification", id + " \"" + n.Title + "\": " + (n.BigText ?? n.Text));
        }

        internal static void RemoveNotification(int id)
        {
            lock (_notifications)
                _notifications.RemoveAll(x => x.Id == id);
        }

        /// <summary>The notifications posted and not yet opened: "id: title: text".</summary>
        public static string[] Notifications
        {
            get
            {
                lock (_notifications)
                    return _notifications.Select(x => x.Id + ": " + x.Notification.Title + ": " + (x.Notification.BigText ?? x.Notification.Text)).ToArray();
            }
        }

        /// <summary>Taps a notification: sends its content intent (auto-cancel removes it).</summary>
        public static bool OpenNotification(int id)
        {
            Notification n;
            lock (_notifications)
                n = _notifications.Where(x => x.Id == id).Select(x => x.Notification).FirstOrDefault();
            if (n == null)
                return false;
            Print("notification", "open " + id);
            if (n.AutoCancel)
                RemoveNotification(id);
            n.ContentIntent?.Send();
            return true;
        }
        #endregion

        #region The host's view of the screen ***
        /// <summary>
        /// A view of the top activity: by the tag of the fragment holding it and its Resource.Id
        /// name. Tag "-" (or empty) means the activity's whole content, tag "dialog" the top-most
        /// dialog's view; id "root" (or empty) is the fragment's own root view.
        /// </summary>
        public static View FindView(string fragmentTag, string idName)
        {
            return Invoke(() =>
            {
                View root = RootFor(fragmentTag);
                if (root == null)
                    return null;
                if (string.IsNullOrEmpty(idName) || idName == "root")
                    return root;
                int id = ResourceTable.IdOf("Id", idName);
                return root.SelfAndDescendants().FirstOrDefault(v => v.Id == id && v.Visibility == ViewStates.Visible)
                    ?? root.FindViewById(id);
            });
        }

        private static View RootFor(string fragmentTag)
        {
            Activity top = TopActivity;
            if (top == null)
                return null;
            if (string.IsNullOrEmpty(fragmentTag) || fragmentTag == "-")
                return top.ContentRoot;
            if (fragmentTag == "dialog")
                return DialogsOf(top).Reverse().Select(d => d.ContentView).FirstOrDefault(v => v != null);
            IHostedFragment f = top.FragmentCores.SelectMany(c => c.Added).LastOrDefault(x => x.Record.Tag == fragmentTag);
            return f?.Record.View;
        }

        /// <summary>Clicks an item of a list view (its ItemClick), e.g. the drawer's entries.</summary>
        public static bool ClickItem(string fragmentTag, string idName, int position)
        {
            View v = FindView(fragmentTag, idName);
            return v is AdapterView list && Invoke(() => list.PerformItemClick(position));
        }

        /// <summary>Picks an options-menu item by its Resource.Id name ("home" is the toolbar's drawer button).</summary>
        public static bool SelectMenuItem(string idName)
        {
            return Invoke(() =>
            {
                Activity top = TopActivity;
                if (top == null)
                    return false;
                IMenuItem item = idName == "home"
                    ? new MenuItemImpl(Android.Resource.Id.Home, "home")
                    : top.OptionsMenu?.FindItem(ResourceTable.IdOf("Id", idName));
                if (item == null)
                    return false;
                top.OnOptionsItemSelected(item);
                return true;
            });
        }

        /// <summary>The Back key: cancels the top dialog, else goes to the top activity (key down, then up).</summary>
        public static void Back()
        {
            Invoke(() =>
            {
                Activity top = TopActivity;
                if (top == null)
                    return;
                Dialog[] dialogs = DialogsOf(top);
                if (dialogs.Length > 0)
                {
                    // The Back key dismisses the top dialog outright, whatever its cancelable
                    // setting and without a cancel step. On Android, Back calls the dialog's
                    // cancel(), which fires its cancel listener, and only when the dialog is
                    // cancelable.
                    dialogs.Last().Dismiss();
                    return;
                }
                top.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
                // A dialog shown on key down takes the key up, as its window has the focus now.
                if (DialogsOf(top).Length == 0)
                    top.OnKeyUp(Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back));
            });
        }

        /// <summary>The visible views of the top activity and its dialogs, one per line: tag/id Type text...</summary>
        public static string Dump()
        {
            return Invoke(() =>
            {
                var sb = new StringBuilder();
                Activity top = TopActivity;
                if (top == null)
                    return "(no activity)";
                sb.AppendLine("activity " + top.GetType().FullName + (top.Life == ActivityLife.Resumed ? string.Empty : " (" + top.Life + ")"));
                foreach (View child in top.ContentRoot.Children.ToArray())
                    DumpView(sb, child, "-");
                foreach (Dialog d in DialogsOf(top))
                {
                    sb.AppendLine("dialog " + d.Describe());
                    if (d.ContentView != null)
                        DumpView(sb, d.ContentView, "dialog");
                }
                return sb.ToString().TrimEnd();
            });
        }

        private static void DumpView(StringBuilder sb, View view, string tag)
        {
            if (view.Visibility != ViewStates.Visible)
                return;
            bool isFragmentRoot = view.HostFragment != null;
            if (isFragmentRoot)
                tag = view.HostFragment.Record.Tag ?? "(untagged)";
            string text = view.Describe();
            if (view.Id != 0 || isFragmentRoot || text != null)
            {
                string name = view.Id != 0 ? ResourceTable.NameOf(view.Id) : isFragmentRoot ? "root" : "-";
                string line = tag + "/" + name + " " + view.GetType().Name;
                if (text != null)
                    line += " " + text;
                sb.AppendLine(line);
            }
            if (view is ViewGroup group)
            {
                foreach (View child in group.Children.ToArray())
                    DumpView(sb, child, tag);
            }
        }
        #endregion
    }
}

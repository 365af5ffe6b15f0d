// Stand-in for Android.App's windows the app pops up and posts: Dialog, AlertDialog (+Builder),
// ProgressDialog, and notifications (Notification.Builder, NotificationManager, channels). Showing,
// changing and dismissing a dialog and posting a notification print to the host's output; the host
// presses dialog buttons and opens notifications through AndroidHost.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    #region Dialogs ***
    public class Dialog : Java.Lang.Object
    {
        private string _title;

        public Dialog(Context context)
        {
            Owner = context as Activity;
        }

        /// <summary>
        /// The theme id is ignored in this stub, whereas Android builds the dialog with the given
        /// theme.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context)
        {
        }

        internal Activity Owner;
        internal View ContentView;
        internal string TitleText => _title;
        public bool IsShowing { get; private set; }

        public void SetContentView(View view)
        {
            ContentView = view;
        }

        public void SetTitle(string title)
        {
            bool changed = _title != title;
            _title = title;
            if (IsShowing && changed)
                AndroidHost.Print("dialog", "title: \"" + title + "\"");
        }

        public void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            AndroidHost.DialogShown(this);
            AndroidHost.Print("dialog", Describe());
        }

        public void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            AndroidHost.DialogDismissed(this);
            AndroidHost.Print("dialog", "dismissed " + (_title == null ? "(no title)" : "\"" + _title + "\""));
        }


        /// <summary>One line: title, message, buttons, list items and the texts of a custom view.</summary>
        internal virtual string Describe()
        {
            var parts = new List<string> { _title == null ? "(no title)" : "\"" + _title + "\"" };
            if (ContentView != null)
            {
                var views = ContentView.SelfAndDescendants()
                    .Where(v => v.Visibility == ViewStates.Visible && v.Describe() != null)
                    .Select(v => (v.Id != 0 ? ResourceTable.NameOf(v.Id) + " " : string.Empty) + v.Describe())
                    .ToList();
                parts.Add(views.Count == 0 ? "custom view" : "view: " + string.Join("; ", views));
            }
            return string.Join(" | ", parts);
        }
    }

    public class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;

        private string _message;
        internal readonly List<(int Which, string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

        public AlertDialog(Context context) : base(context)
        {
        }

        public void SetMessage(string message)
        {
            bool changed = _message != message;
            _message = message;
            if (IsShowing && changed)
                AndroidHost.Print("dialog", "message: \"" + message + "\"");
        }

        internal override string Describe()
        {
            string text = base.Describe();
            if (!string.IsNullOrEmpty(_message))
                text += " | message: \"" + _message.Replace("\n", "\\n") + "\"";
            if (Buttons.Count > 0)
                text += " | buttons: " + string.Join(", ", Buttons.Select(b => "[" + b.Text + "]"));
            return text;
        }

        /// <summary>Presses a button by its text; false when none matches.</summary>
        internal bool Press(string text)
        {
            foreach (var b in Buttons)
            {
                if (string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase))
                {
                    b.Handler?.Invoke(this, new DialogClickEventArgs(b.Which));
                    Dismiss();
                    return true;
                }
            }
            return false;
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private string _title;
            private string _message;
            private View _view;
            private readonly List<(int, string, EventHandler<DialogClickEventArgs>)> _buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

            public Builder(Context context)
            {
                _context = context;
            }

            public Builder SetTitle(string title) => With(() => _title = title);
            public Builder SetMessage(string message) => With(() => _message = message);
            public Builder SetView(View view) => With(() => _view = view);
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => With(() => _buttons.Add((ButtonPositive, text, handler)));
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => With(() => _buttons.Add((ButtonNegative, text, handler)));

            private Builder With(Action set)
            {
                set();
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context);
                dialog.SetTitle(_title);
                dialog.SetMessage(_message);
                dialog.ContentView = _view;
                dialog.Buttons.AddRange(_buttons);
                return dialog;
            }

            public AlertDialog Show()
            {
                AlertDialog dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// The indeterminate argument is ignored here, while Android's ProgressDialog.show applies
        /// it to the dialog's progress bar.
        /// </summary>
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var dialog = new ProgressDialog(context);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Show();
            return dialog;
        }
    }
    #endregion

    #region Notifications ***
    [Flags]
    public enum NotificationDefaults
    {
        All = -1
    }

    public enum NotificationImportance
    {
        High = 4
    }

    public enum NotificationVisibility
    {
        Public = 1
    }

    public class Notification : Java.Lang.Object
    {
        internal string Title;
        internal string Text;
        internal string BigText;
        internal PendingIntent ContentIntent;
        internal bool AutoCancel;

        public class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            internal string Text;
            internal string Summary;

            public BigTextStyle BigText(string text) => With(() => Text = text);
            public BigTextStyle SetSummaryText(string text) => With(() => Summary = text);

            private BigTextStyle With(Action set)
            {
                set();
                return this;
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification _n = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetContentIntent(PendingIntent intent) => With(() => _n.ContentIntent = intent);
            public Builder SetContentTitle(string title) => With(() => _n.Title = title);
            public Builder SetContentText(string text) => With(() => _n.Text = text);
            /// <summary>
            /// Only a BigTextStyle's text is kept: its summary and any other style are dropped,
            /// unlike Android, which keeps the whole style on the notification.
            /// </summary>
            public Builder SetStyle(Style style) => With(() => _n.BigText = (style as BigTextStyle)?.Text);
            public Builder SetAutoCancel(bool autoCancel) => With(() => _n.AutoCancel = autoCancel);
            /// <summary>
            /// Defaults, both icons and the channel id are ignored in this stub, whereas Android's
            /// builder stores them on the notification it builds.
            /// </summary>
            public Builder SetDefaults(NotificationDefaults defaults) => this;
            public Builder SetLargeIcon(Bitmap icon) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetChannelId(string channelId) => this;
            public Notification Build() => _n;

            private Builder With(Action set)
            {
                set();
                return this;
            }
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// The id, name and importance are not kept here, while Android keeps them on the channel.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
        }

        public NotificationVisibility LockscreenVisibility { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public static NotificationManager FromContext(Context context)
        {
            return (NotificationManager)SystemServices.Get(Context.NotificationService);
        }

        /// <summary>
        /// Does nothing in this stub, while Android registers the channel with the system so that
        /// notifications can be posted to it.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }

        /// <summary>Posts (prints and keeps) a notification; the host can open it by id.</summary>
        public void Notify(int id, Notification notification)
        {
            AndroidHost.PostNotification(id, notification);
        }

    }
    #endregion
}

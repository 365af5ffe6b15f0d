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
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private string _title;

        public Dialog(Context context)
        {
            Owner = context as Activity;
        }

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

        public View FindViewById(int id) => ContentView?.FindViewById(id);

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
            AndroidHost.Print("dialog", "dismissed \"" + _title + "\"");
        }

        public void Cancel()
        {
            Dismiss();
        }

        public void Hide()
        {
            Dismiss();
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
        public const int ButtonNeutral = -3;

        private string _message;
        internal readonly List<(int Which, string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();
        internal string[] Items;
        internal EventHandler<DialogClickEventArgs> ItemHandler;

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
            if (Items != null)
                text += " | items: " + string.Join(", ", Items.Select((s, i) => i + ":\"" + s + "\""));
            if (Buttons.Count > 0)
                text += " | buttons: " + string.Join(", ", Buttons.Select(b => "[" + b.Text + "]"));
            return text;
        }

        /// <summary>Presses a button (by its text) or a list item (by its text); false when none matches.</summary>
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
            int index = Items == null ? -1 : Array.FindIndex(Items, s => string.Equals(s, text, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
            {
                ItemHandler?.Invoke(this, new DialogClickEventArgs(index));
                Dismiss();
                return true;
            }
            return false;
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private string _title;
            private string _message;
            private View _view;
            private bool _cancelable = true;
            private readonly List<(int, string, EventHandler<DialogClickEventArgs>)> _buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();
            private string[] _items;
            private EventHandler<DialogClickEventArgs> _itemHandler;

            public Builder(Context context)
            {
                _context = context;
            }

            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetMessage(string message) { _message = message; return this; }
            public Builder SetView(View view) { _view = view; return this; }
            public Builder SetCancelable(bool cancelable) { _cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add((ButtonPositive, text, handler)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add((ButtonNegative, text, handler)); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add((ButtonNeutral, text, handler)); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { _items = items; _itemHandler = handler; return this; }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context);
                dialog.SetTitle(_title);
                dialog.SetMessage(_message);
                dialog.ContentView = _view;
                dialog.Buttons.AddRange(_buttons.OrderBy(b => b.Item1));
                dialog.Items = _items;
                dialog.ItemHandler = _itemHandler;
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
        Sound = 1,
        Vibrate = 2,
        Lights = 4,
        All = -1
    }

    public enum NotificationImportance
    {
        Default = 3,
        High = 4
    }

    public enum NotificationVisibility
    {
        Private = 0,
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

            public BigTextStyle BigText(string text) { Text = text; return this; }
            public BigTextStyle SetSummaryText(string text) { Summary = text; return this; }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification _n = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetContentIntent(PendingIntent intent) { _n.ContentIntent = intent; return this; }
            public Builder SetContentTitle(string title) { _n.Title = title; return this; }
            public Builder SetContentText(string text) { _n.Text = text; return this; }
            public Builder SetStyle(Style style) { _n.BigText = (style as BigTextStyle)?.Text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _n.AutoCancel = autoCancel; return this; }
            public Builder SetDefaults(NotificationDefaults defaults) { return this; }
            public Builder SetLargeIcon(Bitmap icon) { return this; }
            public Builder SetSmallIcon(int icon) { return this; }
            public Builder SetChannelId(string channelId) { return this; }
            public Notification Build() => _n;
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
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

        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }

        /// <summary>Posts (prints and keeps) a notification; the host can open it by id.</summary>
        public void Notify(int id, Notification notification)
        {
            AndroidHost.PostNotification(id, notification);
        }

        public void Cancel(int id)
        {
            AndroidHost.RemoveNotification(id);
        }
    }
    #endregion
}

// Stand-in for Android.Views (View, ViewGroup, LayoutInflater, menus, MotionEvent, KeyEvent) and
// Android.Views.Animations / Android.Views.InputMethods as src/ uses them. Views form real trees
// (built from the layout XML by LayoutInflater); Click, LongClick and Touch fire when the host taps.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public class View : Java.Lang.Object
    {
        #region Listener types (as Xamarin nests them) ***
        public interface IOnLongClickListener
        {
            bool OnLongClick(View v);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; private set; }
        }
        #endregion

        private IOnLongClickListener _longClickListener;
        private EventHandler _click;
        private EventHandler<LongClickEventArgs> _longClick;
        private EventHandler<TouchEventArgs> _touch;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }
        public int Id { get; set; }
        public object Tag { get; set; }
        public ViewStates Visibility { get; set; } = ViewStates.Visible;
        public bool Clickable { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public bool Selected { get; set; }
        public Color? BackgroundColor { get; private set; }

        #region Stand-in internals ***
        internal ViewGroup ParentGroup;
        internal readonly Dictionary<string, string> XmlAttributes = new Dictionary<string, string>();
        /// <summary>The fragment whose root view this is (set by the fragment manager).</summary>
        internal IHostedFragment HostFragment;

        internal virtual void ApplyXmlAttributes()
        {
            if (XmlAttributes.TryGetValue("id", out string id))
                Id = ResourceTable.ResolveRef(id);
            if (XmlAttributes.TryGetValue("visibility", out string vis))
                Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (XmlAttributes.TryGetValue("clickable", out string c))
                Clickable = c == "true";
        }

        /// <summary>What a dump shows after the type: text, state, image... (null: nothing).</summary>
        internal virtual string Describe()
        {
            return null;
        }

        internal IEnumerable<View> SelfAndDescendants()
        {
            yield return this;
            if (this is ViewGroup g)
            {
                foreach (View child in g.Children.ToArray())
                {
                    foreach (View v in child.SelfAndDescendants())
                        yield return v;
                }
            }
        }
        #endregion

        #region Lookup ***
        public View FindViewById(int id)
        {
            // A view without an id has 0 here, and a lookup of 0 finds nothing, whereas Android
            // marks a view with no id as -1 (View.NO_ID).
            return SelfAndDescendants().FirstOrDefault(v => v.Id == id && id != 0);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }
        #endregion

        #region Events ***
        public event EventHandler Click
        {
            add { _click += value; Clickable = true; }
            remove { _click -= value; }
        }

        public event EventHandler<LongClickEventArgs> LongClick
        {
            add { _longClick += value; }
            remove { _longClick -= value; }
        }

        public event EventHandler<TouchEventArgs> Touch
        {
            add { _touch += value; }
            remove { _touch -= value; }
        }

        public void SetOnLongClickListener(IOnLongClickListener listener)
        {
            _longClickListener = listener;
        }

        internal bool HasLongClickHandlers => _longClick != null || _longClickListener != null;

        public bool PerformClick()
        {
            _click?.Invoke(this, EventArgs.Empty);
            return _click != null;
        }

        public bool PerformLongClick()
        {
            bool handled = false;
            if (_longClickListener != null)
                handled = _longClickListener.OnLongClick(this);
            if (_longClick != null)
            {
                var args = new LongClickEventArgs(true);
                _longClick(this, args);
                handled |= args.Handled;
            }
            return handled;
        }

        /// <summary>
        /// Delivers one touch action as Android does: the touch listeners first; if they do not
        /// handle it, the view's own handling (a clickable view performs its click on Up). Returns
        /// whether the view consumed the event.
        /// </summary>
        public bool DispatchTouch(MotionEventActions action)
        {
            bool handled = false;
            if (_touch != null)
            {
                var args = new TouchEventArgs(true, new MotionEvent(action));
                _touch(this, args);
                handled = args.Handled;
            }
            if (handled)
                return true;
            bool clickable = Clickable || HasLongClickHandlers;
            if (clickable && action == MotionEventActions.Up)
                PerformClick();
            return clickable;
        }

        /// <summary>A tap (Down then Up), passed up to the first parent that takes it, as a touch is.</summary>
        public bool Tap()
        {
            for (View v = this; v != null; v = v.ParentGroup)
            {
                if (v.DispatchTouch(MotionEventActions.Down))
                {
                    v.DispatchTouch(MotionEventActions.Up);
                    return true;
                }
            }
            return false;
        }

        /// <summary>A long press, passed up to the first view with a long-click handler.</summary>
        public bool LongPress()
        {
            for (View v = this; v != null; v = v.ParentGroup)
            {
                if (v.HasLongClickHandlers)
                    return v.PerformLongClick();
            }
            return false;
        }
        #endregion

        #region Drawing and layout (state only) ***
        public void BringToFront()
        {
            ParentGroup?.MoveToFront(this);
        }

        public void SetBackgroundColor(Color color)
        {
            BackgroundColor = color;
        }

        #endregion
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        /// <summary>
        /// This is internal in the stub, while Android's addView is public and also triggers a new
        /// layout.
        /// </summary>
        internal void AddView(View child)
        {
            if (child.ParentGroup != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent.");
            child.ParentGroup = this;
            Children.Add(child);
        }

        internal void RemoveView(View child)
        {
            if (Children.Remove(child))
                child.ParentGroup = null;
        }

        internal void RemoveAllViews()
        {
            foreach (View child in Children)
                child.ParentGroup = null;
            Children.Clear();
        }

        internal void MoveToFront(View child)
        {
            if (Children.Remove(child))
                Children.Add(child);
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        public LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        /// <summary>Builds the layout's view tree; attached to root (and root returned) when asked.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            // Here root only decides whether the view is attached; Android also uses a root that
            // is not attached to build the layout params of the inflated view.
            View view = ResourceTable.InflateLayout(Context, resource);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }
    }

    #region Menus ***
    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public interface IMenu
    {
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context)
        {
        }

        public void Inflate(int menuRes, IMenu menu)
        {
            // The context is ignored, and the cast means only a menu made by this stub works; any
            // other IMenu throws InvalidCastException, where Android takes any Menu.
            ResourceTable.InflateMenu(menuRes, (MenuImpl)menu);
        }
    }

    /// <summary>The options menu an activity fills in OnCreateOptionsMenu.</summary>
    internal class MenuImpl : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItemImpl> Items = new List<MenuItemImpl>();

        public MenuItemImpl FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    internal class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        public MenuItemImpl(int id, string title)
        {
            ItemId = id;
            Title = title;
        }

        public int ItemId { get; private set; }
        public string Title { get; private set; }
    }
    #endregion

    #region Input events ***
    [Flags]
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Cancel = 3,
        Mask = 255
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action)
        {
            Action = action;
        }

        public MotionEventActions Action { get; private set; }
    }

    public enum Keycode
    {
        Back = 4
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; private set; }
        public Keycode KeyCode { get; private set; }
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    [Flags]
    public enum GravityFlags
    {
        Left = 3
    }
    #endregion
}

namespace Android.Views.Animations
{
    internal static class NamespaceMarker { }
}

namespace Android.Views.InputMethods
{
    internal static class NamespaceMarker { }
}

// Stand-in for the Android support libraries as src/ uses them: Android.Support.V4.App (Fragment,
// FragmentManager, FragmentTransaction, FragmentActivity), Android.Support.V4.Content,
// Android.Support.V4.Widget.DrawerLayout, Android.Support.V7.App (AppCompatActivity, ActionBar,
// ActionBarDrawerToggle) and Android.Support.V7.Widget.Toolbar. Fragments run on the same machinery
// as Android.App's (see Fragments.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object, IHostedFragment
    {
        private readonly FragmentRecord _record = new FragmentRecord();

        FragmentRecord IHostedFragment.Record => _record;

        public Bundle Arguments
        {
            get { return _record.Arguments; }
            set { _record.Arguments = value; }
        }

        public string Tag => _record.Tag;
        public View View => _record.View;
        public FragmentActivity Activity => _record.Activity as FragmentActivity;
        public bool IsHidden => _record.Hidden;
        public bool IsVisible => _record.IsVisible;
        public FragmentManager FragmentManager => _record.Manager == null ? null : FragmentManager.For(_record.Manager);
        public FragmentManager ChildFragmentManager => FragmentManager.For(_record.Children ?? (_record.Children = new FragmentManagerCore(_record.Activity, this)));

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }

        /// <summary>
        /// Every lifecycle call here passes a null saved state, whereas Android passes the saved
        /// Bundle when it recreates a fragment.
        /// </summary>
        void IHostedFragment.DoCreate() => OnCreate(null);
        View IHostedFragment.DoCreateView(LayoutInflater inflater, ViewGroup container) => OnCreateView(inflater, container, null);
        void IHostedFragment.DoViewCreated(View view) => OnViewCreated(view, null);
        void IHostedFragment.DoStart() => OnStart();
        void IHostedFragment.DoResume() => OnResume();
        void IHostedFragment.DoPause() => OnPause();
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentManagerCore _core;

        private FragmentManager(FragmentManagerCore core)
        {
            _core = core;
        }

        internal static FragmentManager For(FragmentManagerCore core)
        {
            lock (core)
                return (FragmentManager)(core.Wrapper ?? (core.Wrapper = new FragmentManager(core)));
        }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(_core);
        public Fragment FindFragmentByTag(string tag) => (Fragment)_core.FindByTag(tag);
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManagerCore _core;
        private readonly FragmentManagerCore.Transaction _t;

        internal FragmentTransaction(FragmentManagerCore core)
        {
            _core = core;
            _t = core.Begin();
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op("Add", fragment, containerViewId, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op("Replace", fragment, containerViewId, tag);
        public FragmentTransaction Remove(Fragment fragment) => Op("Remove", fragment);
        public FragmentTransaction Hide(Fragment fragment) => Op("Hide", fragment);
        public FragmentTransaction Show(Fragment fragment) => Op("Show", fragment);
        /// <summary>
        /// The back-stack name is ignored in this stub.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) => With(() => _t.AddToBackStack = true);
        public int Commit() => _core.Commit(_t);
        /// <summary>
        /// This behaves as Commit here, without Android's difference of skipping the check that the
        /// activity's state was already saved.
        /// </summary>
        public int CommitAllowingStateLoss() => _core.Commit(_t);

        private FragmentTransaction Op(string kind, Fragment fragment, int containerViewId = 0, string tag = null)
        {
            _core.AddOp(_t, kind, fragment, containerViewId, tag);
            return this;
        }

        private FragmentTransaction With(Action set)
        {
            set();
            return this;
        }
    }

    public class FragmentActivity : Activity
    {
        private FragmentManagerCore _supportFragments;

        private FragmentManagerCore SupportFragments => _supportFragments ?? (_supportFragments = new FragmentManagerCore(this));

        public FragmentManager SupportFragmentManager => Android.Support.V4.App.FragmentManager.For(SupportFragments);

        internal override IEnumerable<FragmentManagerCore> FragmentCores
        {
            get
            {
                foreach (FragmentManagerCore core in base.FragmentCores)
                    yield return core;
                if (_supportFragments != null)
                    yield return _supportFragments;
            }
        }
    }
}

namespace Android.Support.V4.Content
{
    internal static class NamespaceMarker { }
}

namespace Android.Support.V4.Widget
{
    /// <summary>A layout whose drawer child (layout_gravity start/left) opens and closes.</summary>
    public class DrawerLayout : ViewGroup
    {
        public interface IDrawerListener
        {
            void OnDrawerClosed(View drawerView);
            void OnDrawerOpened(View drawerView);
            void OnDrawerSlide(View drawerView, float slideOffset);
        }

        private readonly List<IDrawerListener> _listeners = new List<IDrawerListener>();

        public DrawerLayout(Context context) : base(context)
        {
        }

        public bool IsOpen { get; private set; }

        internal View Drawer
        {
            get
            {
                return Children.FirstOrDefault(c => c.XmlAttributes.TryGetValue("layout_gravity", out string g) && (g.Contains("start") || g.Contains("left")))
                    ?? (Children.Count > 1 ? Children[Children.Count - 1] : null);
            }
        }

        public void AddDrawerListener(IDrawerListener listener)
        {
            _listeners.Add(listener);
        }

        /// <summary>
        /// The gravity is ignored here, so this reports the single drawer's state, whereas Android
        /// checks the drawer at that gravity.
        /// </summary>
        public bool IsDrawerOpen(int gravity) => IsOpen;

        public void CloseDrawers()
        {
            // Closing happens at once in this stub: listeners get one slide at offset 0 and no
            // animation, unlike Android.
            SetOpen(false);
        }

        internal void SetOpen(bool open)
        {
            View drawer = Drawer;
            if (IsOpen == open || drawer == null)
                return;
            IsOpen = open;
            foreach (IDrawerListener l in _listeners.ToArray())
            {
                l.OnDrawerSlide(drawer, open ? 1f : 0f);
                if (open)
                    l.OnDrawerOpened(drawer);
                else
                    l.OnDrawerClosed(drawer);
            }
        }

        internal override string Describe()
        {
            return IsOpen ? "drawer open" : "drawer closed";
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            // Only the toolbar is kept here: the activity's title is not copied onto it as Android
            // does.
            SupportActionBar = new ActionBar(toolbar);
        }
    }

    /// <summary>The action bar shown by a Toolbar: its title is the toolbar's.</summary>
    public class ActionBar : Java.Lang.Object
    {
        private readonly Android.Support.V7.Widget.Toolbar _toolbar;

        internal ActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            _toolbar = toolbar;
        }

        public string Title
        {
            get { return _toolbar?.Title; }
            set
            {
                if (_toolbar != null)
                    _toolbar.Title = value;
            }
        }

        public void SetTitle(int resId)
        {
            Title = ResourceTable.GetString(resId);
        }

        /// <summary>
        /// These setters do nothing here, whereas Android changes what the action bar shows.
        /// </summary>
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayShowTitleEnabled(bool show) { }
        public void SetDisplayHomeAsUpEnabled(bool show) { }
        public void SetDisplayShowCustomEnabled(bool show) { }
    }

    /// <summary>The drawer's hamburger button: the Home menu item opens or closes the drawer.</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
    {
        private readonly Android.Support.V4.Widget.DrawerLayout _drawerLayout;

        /// <summary>
        /// The activity and the two content-description strings are ignored in this stub.
        /// </summary>
        public ActionBarDrawerToggle(Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            _drawerLayout = drawerLayout;
        }

        public virtual void OnDrawerOpened(View drawerView) { }
        public virtual void OnDrawerClosed(View drawerView) { }
        public virtual void OnDrawerSlide(View drawerView, float slideOffset) { }

        /// <summary>
        /// Empty here, whereas Android updates the drawer indicator to match the drawer's state.
        /// </summary>
        public void SyncState()
        {
        }

        public bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item == null || item.ItemId != Android.Resource.Id.Home || _drawerLayout == null)
                return false;
            _drawerLayout.SetOpen(!_drawerLayout.IsOpen);
            return true;
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public string Title { get; set; }

        internal override string Describe()
        {
            return Title == null ? null : "title=\"" + Title + "\"";
        }
    }
}

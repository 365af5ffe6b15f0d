// Stand-in for the fragment machinery that Android.App.FragmentManager and the support library's
// FragmentManager share (internal): transactions (add, replace, hide, show, remove, back stack) run
// on the UI thread after Commit, and each added fragment follows its activity's lifecycle: create,
// create view (placed into the container found by id in the activity's views), view created,
// start, resume, and back down. Hidden fragments keep their state (they still resume), only their
// view is Gone. A fragment's child manager finds containers in that fragment's view and follows its state.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;

namespace Android.App
{
    internal enum FragState
    {
        None = 0,
        Created = 1,
        ViewCreated = 2,
        Started = 3,
        Resumed = 4
    }

    /// <summary>Implemented (explicitly) by both fragment classes so the core can drive them.</summary>
    internal interface IHostedFragment
    {
        FragmentRecord Record { get; }
        void DoCreate();
        View DoCreateView(LayoutInflater inflater, ViewGroup container);
        void DoViewCreated(View view);
        void DoStart();
        void DoResume();
        void DoPause();
    }

    internal class FragmentRecord
    {
        public string Tag;
        public int ContainerId;
        public bool Added;
        public bool Hidden;
        public FragState State;
        public View View;
        public ViewGroup Container;
        public Bundle Arguments;
        public FragmentManagerCore Manager;
        public FragmentManagerCore Children;

        public Activity Activity => Manager?.Activity;

        public bool IsVisible => Added && !Hidden && View != null && View.ParentGroup != null && View.Visibility == ViewStates.Visible;
    }

    internal class FragmentManagerCore
    {
        internal enum OpKind { Add, Replace, Remove, Hide, Show }

        internal class Op
        {
            public OpKind Kind;
            public IHostedFragment Fragment;
            public int ContainerId;
            public string Tag;
            public List<IHostedFragment> Removed = new List<IHostedFragment>();
        }

        internal class Transaction
        {
            public readonly List<Op> Ops = new List<Op>();
            public bool AddToBackStack;
        }

        private readonly Activity _activity;
        private readonly IHostedFragment _parent;
        private readonly List<IHostedFragment> _added = new List<IHostedFragment>();
        private readonly List<Transaction> _pending = new List<Transaction>();
        private readonly List<Transaction> _backStack = new List<Transaction>();
        /// <summary>The typed FragmentManager that wraps this core (one per core).</summary>
        public object Wrapper;

        public FragmentManagerCore(Activity activity, IHostedFragment parent = null)
        {
            _activity = activity;
            _parent = parent;
        }

        public Activity Activity => _activity;

        public IHostedFragment[] Added
        {
            get { lock (_added) return _added.ToArray(); }
        }

        public IHostedFragment FindByTag(string tag)
        {
            lock (_added)
                return _added.LastOrDefault(f => f.Record.Tag == tag);
        }

        #region Transactions ***
        public Transaction Begin() => new Transaction();

        public void AddOp(Transaction t, string kind, IHostedFragment f, int containerId = 0, string tag = null)
        {
            t.Ops.Add(new Op { Kind = (OpKind)Enum.Parse(typeof(OpKind), kind), Fragment = f, ContainerId = containerId, Tag = tag });
        }

        public int Commit(Transaction t)
        {
            lock (_pending)
                _pending.Add(t);
            AndroidHost.Post(ExecutePending);
            return t.AddToBackStack ? _backStack.Count : -1;
        }

        /// <summary>Runs the committed transactions (UI thread).</summary>
        public void ExecutePending()
        {
            while (true)
            {
                Transaction t;
                lock (_pending)
                {
                    if (_pending.Count == 0)
                        return;
                    t = _pending[0];
                    _pending.RemoveAt(0);
                }
                foreach (Op op in t.Ops)
                    Run(op);
                if (t.AddToBackStack)
                    _backStack.Add(t);
            }
        }

        private void Run(Op op)
        {
            FragmentRecord r = op.Fragment.Record;
            switch (op.Kind)
            {
                case OpKind.Replace:
                    op.Removed.Clear();
                    foreach (IHostedFragment old in Added.Where(f => f.Record.ContainerId == op.ContainerId && f != op.Fragment))
                    {
                        op.Removed.Add(old);
                        Remove(old);
                    }
                    Add(op.Fragment, op.ContainerId, op.Tag);
                    break;
                case OpKind.Add:
                    Add(op.Fragment, op.ContainerId, op.Tag);
                    break;
                case OpKind.Remove:
                    Remove(op.Fragment);
                    break;
                case OpKind.Hide:
                    SetHidden(op.Fragment, true);
                    break;
                case OpKind.Show:
                    SetHidden(op.Fragment, false);
                    break;
            }
        }

        private void Add(IHostedFragment f, int containerId, string tag)
        {
            FragmentRecord r = f.Record;
            // A fragment that is already added is skipped without any error here, whereas
            // Android's FragmentManager throws an IllegalStateException.
            if (r.Added)
                return;
            r.Manager = this;
            r.ContainerId = containerId;
            if (tag != null)
                r.Tag = tag;
            r.Added = true;
            lock (_added)
                _added.Add(f);
            MoveTo(f, _parent?.Record.State ?? _activity.FragmentHostState);
        }

        private void Remove(IHostedFragment f)
        {
            MoveTo(f, FragState.None);
            lock (_added)
                _added.Remove(f);
            f.Record.Added = false;
        }

        /// <summary>
        /// Only the view's visibility changes here; unlike Android, the fragment's onHiddenChanged
        /// is not called.
        /// </summary>
        private void SetHidden(IHostedFragment f, bool hidden)
        {
            FragmentRecord r = f.Record;
            if (r.Hidden == hidden)
                return;
            r.Hidden = hidden;
            if (r.View != null)
                r.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>Undoes the last transaction put on the back stack; false when there is none.</summary>
        public bool PopBackStack()
        {
            ExecutePending();
            if (_backStack.Count == 0)
                return false;
            Transaction t = _backStack[_backStack.Count - 1];
            _backStack.RemoveAt(_backStack.Count - 1);
            for (int i = t.Ops.Count - 1; i >= 0; i--)
            {
                Op op = t.Ops[i];
                switch (op.Kind)
                {
                    case OpKind.Add:
                        Remove(op.Fragment);
                        break;
                    case OpKind.Remove:
                        Add(op.Fragment, op.ContainerId, op.Tag);
                        break;
                    case OpKind.Hide:
                        SetHidden(op.Fragment, false);
                        break;
                    case OpKind.Show:
                        SetHidden(op.Fragment, true);
                        break;
                    case OpKind.Replace:
                        Remove(op.Fragment);
                        foreach (IHostedFragment old in op.Removed)
                            Add(old, op.ContainerId, old.Record.Tag);
                        break;
                }
            }
            return true;
        }
        #endregion

        #region Lifecycle ***
        /// <summary>Brings every added fragment to the activity's new state.</summary>
        public void DispatchState(FragState state)
        {
            if (state > FragState.Created)
                ExecutePending();
            foreach (IHostedFragment f in Added)
                MoveTo(f, state);
        }

        private void MoveTo(IHostedFragment f, FragState target)
        {
            FragmentRecord r = f.Record;
            while (r.State < target)
            {
                switch (r.State)
                {
                    case FragState.None:
                        f.DoCreate();
                        r.State = FragState.Created;
                        break;
                    case FragState.Created:
                        CreateView(f);
                        r.State = FragState.ViewCreated;
                        break;
                    case FragState.ViewCreated:
                        f.DoStart();
                        r.State = FragState.Started;
                        break;
                    case FragState.Started:
                        f.DoResume();
                        r.State = FragState.Resumed;
                        break;
                }
            }
            // On the way down, DoPause is the only callback called. Android also calls onStop,
            // onDestroyView, onDestroy and onDetach at these steps, and this stub skips them.
            while (r.State > target)
            {
                switch (r.State)
                {
                    case FragState.Resumed:
                        f.DoPause();
                        r.State = FragState.Started;
                        break;
                    case FragState.Started:
                        r.State = FragState.ViewCreated;
                        break;
                    case FragState.ViewCreated:
                        r.Container?.RemoveView(r.View);
                        r.View = null;
                        r.Container = null;
                        r.State = FragState.Created;
                        break;
                    case FragState.Created:
                        r.State = FragState.None;
                        break;
                }
            }
            r.Children?.DispatchState(r.State);
        }

        private void CreateView(IHostedFragment f)
        {
            FragmentRecord r = f.Record;
            ViewGroup container = null;
            if (r.ContainerId != 0)
            {
                container = (_parent?.Record.View ?? _activity.ContentRoot).FindViewById(r.ContainerId) as ViewGroup;
                // A missing container is only logged, and the view is then created with no parent.
                // Android throws an IllegalArgumentException when the id has no view.
                if (container == null)
                    Console.Error.WriteLine("FragmentManager: no view found for id " + ResourceTable.NameOf(r.ContainerId) + " for fragment " + f.GetType().Name + " (" + r.Tag + ")");
            }
            View view = f.DoCreateView(LayoutInflater.From(Activity), container);
            r.View = view;
            if (view != null)
            {
                view.HostFragment = f;
                if (r.Hidden)
                    view.Visibility = ViewStates.Gone;
                if (container != null)
                {
                    container.AddView(view);
                    r.Container = container;
                }
                f.DoViewCreated(view);
            }
        }
        #endregion
    }
}

// Stand-in for Android.Widget as src/ uses it: text and image views that keep their state (for a
// dump), the layouts, list views with array adapters and item clicks, and Toast (printed to the
// host's output).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    #region Text ***
    public class TextView : View
    {
        private string _text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public virtual string Text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        /// <summary>
        /// Empty body in this stub: size and unit are ignored, unlike Android, which changes the
        /// text size.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size)
        {
        }

        internal override void ApplyXmlAttributes()
        {
            base.ApplyXmlAttributes();
            if (XmlAttributes.TryGetValue("text", out string text))
                Text = ResourceTable.ResolveText(text);
        }

        internal override string Describe()
        {
            return "\"" + Text.Replace("\n", "\\n") + "\"";
        }
    }

    #endregion

    #region Images ***
    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        /// <summary>The drawable resource shown (0: none or a bitmap).</summary>
        public int ImageResourceId { get; private set; }

        public void SetImageResource(int resId)
        {
            ImageResourceId = resId;
        }

        internal override void ApplyXmlAttributes()
        {
            base.ApplyXmlAttributes();
            if (XmlAttributes.TryGetValue("src", out string src))
                ImageResourceId = ResourceTable.ResolveRef(src);
        }

        internal override string Describe()
        {
            return ImageResourceId == 0 ? null : "image=" + ResourceTable.NameOf(ImageResourceId);
        }
    }

    #endregion

    #region Layouts ***
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    #endregion

    #region Adapters and lists ***
    public interface IListAdapter
    {
        int Count { get; }
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public class ArrayAdapter : Java.Lang.Object, IListAdapter
    {
        /// <summary>The caller's list itself (not a copy), as Android's adapter keeps it.</summary>
        private readonly System.Collections.IList _items;
        private readonly Context _context;

        public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IList objects)
        {
            _context = context;
            _items = objects ?? new List<object>();
        }

        public int Count => _items.Count;

        public long GetItemId(int position)
        {
            return position;
        }

        /// <summary>One TextView per item holding the item's ToString (as simple_list_item_1).</summary>
        public View GetView(int position, View convertView, ViewGroup parent)
        {
            // The textViewResourceId is ignored here and every row is a plain TextView, whereas
            // Android's ArrayAdapter inflates that layout resource.
            var text = convertView as TextView ?? new TextView(_context);
            text.Text = _items[position]?.ToString();
            return text;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, List<T> objects)
            : base(context, textViewResourceId, objects)
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects)
            : base(context, textViewResourceId, objects)
        {
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context)
        {
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; private set; }
            public View View { get; private set; }
            public int Position { get; private set; }
            public long Id { get; private set; }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public IListAdapter Adapter { get; set; }

        /// <summary>Clicks the item at a position, as a tap on that row does.</summary>
        public bool PerformItemClick(int position)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count)
                return false;
            // Unlike Android's performItemClick, which is handed the row view and id, this stub
            // builds a fresh row through GetView and takes the id from GetItemId.
            View row = Adapter.GetView(position, null, this);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, Adapter.GetItemId(position)));
            return ItemClick != null;
        }

        internal override string Describe()
        {
            if (Adapter == null)
                return "(no adapter)";
            var items = Enumerable.Range(0, Adapter.Count).Select(i => i + ":" + (Adapter.GetView(i, null, this).Describe() ?? "(item)"));
            return "items=[" + string.Join(", ", items) + "]";
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }
    }

    #endregion

    #region Toast ***
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string _text;

        private Toast(string text)
        {
            _text = text;
        }

        /// <summary>
        /// Context and duration are ignored in this stub, and Show prints the text to the host
        /// rather than showing a timed popup as Android does.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            AndroidHost.Print("toast", _text);
        }
    }
    #endregion
}

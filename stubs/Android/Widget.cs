// Stand-in for Android.Widget as src/ uses it: text, image, button, switch and progress views that
// keep their state (for a dump), the layouts, list views with array adapters and item clicks, and
// Toast (printed to the host's output).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    #region Text and buttons ***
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

        public Color? TextColor { get; private set; }
        public float TextSize { get; set; } = 14f;

        public void SetText(string text)
        {
            Text = text;
        }

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            TextSize = size;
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

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class CompoundButton : Button
    {
        private bool _checked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; private set; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public void Toggle()
        {
            Checked = !Checked;
        }

        /// <summary>A tap toggles the state first, then runs the click handlers (as Android does).</summary>
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        internal override void ApplyXmlAttributes()
        {
            base.ApplyXmlAttributes();
            if (XmlAttributes.TryGetValue("checked", out string c))
                _checked = c == "true";
        }

        internal override string Describe()
        {
            return base.Describe() + (Checked ? " checked" : " unchecked");
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context)
        {
        }

        public string TextOn { get; set; } = "ON";
        public string TextOff { get; set; } = "OFF";

        public override string Text
        {
            get { return Checked ? TextOn : TextOff; }
            set { }
        }
    }
    #endregion

    #region Images and progress ***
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

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = true;
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }

        internal override void ApplyXmlAttributes()
        {
            base.ApplyXmlAttributes();
            if (XmlAttributes.TryGetValue("max", out string max) && int.TryParse(max, out int m))
                Max = m;
            if (XmlAttributes.TryGetValue("progress", out string p) && int.TryParse(p, out int v))
                Progress = v;
        }

        internal override string Describe()
        {
            return "progress=" + Progress + "/" + Max;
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

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context)
        {
        }
    }

    public class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context)
        {
        }
    }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context)
        {
        }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context)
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
        string ItemText(int position);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual void NotifyDataSetChanged()
        {
        }

        string IListAdapter.ItemText(int position)
        {
            View v = GetView(position, null, null);
            return v is TextView t ? t.Text : v?.GetType().Name;
        }
    }

    public class ArrayAdapter : BaseAdapter
    {
        internal readonly List<object> Items;
        private readonly Context _context;

        public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IEnumerable objects)
        {
            _context = context;
            Items = objects == null ? new List<object>() : objects.Cast<object>().ToList();
        }

        public override int Count => Items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>One TextView per item holding the item's ToString (as simple_list_item_1).</summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var text = convertView as TextView ?? new TextView(_context);
            text.Text = Items[position]?.ToString();
            return text;
        }

        public void Clear()
        {
            Items.Clear();
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
            : base(context, textViewResourceId, objects)
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects)
            : base(context, textViewResourceId, objects)
        {
        }

        public void Add(T item)
        {
            Items.Add(item);
        }

        public T GetItem(int position)
        {
            return (T)Items[position];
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
            View row = Adapter.GetView(position, null, this);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, Adapter.GetItemId(position)));
            return ItemClick != null;
        }

        internal override string Describe()
        {
            if (Adapter == null)
                return "(no adapter)";
            var items = Enumerable.Range(0, Adapter.Count).Select(i => i + ":\"" + Adapter.ItemText(i) + "\"");
            return "items=[" + string.Join(", ", items) + "]";
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }
    }

    public class GridView : AdapterView
    {
        public GridView(Context context) : base(context)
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

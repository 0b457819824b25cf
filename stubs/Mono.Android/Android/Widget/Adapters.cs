// Stand-in for the Android.Widget adapters and adapter views (Mono.Android): BaseAdapter,
// ArrayAdapter, AdapterView, ListView, Spinner, GridView. An adapter view holds one row view per
// adapter item (rebuilt when the data set changes) and raises its item events.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Adapter views here hold a child view for every adapter item, not only the visible ones, and
    /// rebuild all of them whenever the adapter is replaced or reports a change. Item click,
    /// long-click and selection events are raised only through the Perform and selection methods,
    /// and Spinner reports a selection later on the UI loop.
    /// </summary>
    public interface IAdapter : Runtime.IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        protected BaseAdapter()
        {
        }

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public virtual bool HasStableIds => false;

        public virtual bool IsEmpty => Count == 0;

        public virtual bool IsEnabled(int position) => true;

        public void RegisterDataSetObserver(DataSetObserver observer) => observers.Add(observer);

        public void UnregisterDataSetObserver(DataSetObserver observer) => observers.Remove(observer);

        public virtual void NotifyDataSetChanged()
        {
            foreach (var observer in observers.ToList())
                observer.OnChanged();
        }

        /// <summary>
        /// Android sends observers OnInvalidated here; this stub has no such callback and sends
        /// OnChanged, so attached views simply rebuild their rows.
        /// </summary>
        public virtual void NotifyDataSetInvalidated() => NotifyDataSetChanged();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => Wrap(this[position]);

        internal static Java.Lang.Object Wrap(object value) => value as Java.Lang.Object ?? (value == null ? null : new Java.Lang.Boxed(value));
    }

    public class ArrayAdapter : BaseAdapter
    {
        internal readonly List<object> Items = new List<object>();
        private readonly Context context;
        private readonly int resource;
        private readonly int textViewResourceId;
        private int dropDownResource;

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, null)
        {
        }

        protected ArrayAdapter(Context context, int resource, int textViewResourceId, System.Collections.IEnumerable items)
        {
            this.context = context;
            this.resource = resource;
            this.textViewResourceId = textViewResourceId;
            dropDownResource = resource;
            if (items != null)
                Items.AddRange(items.Cast<object>());
        }

        public Context Context => context;

        public override int Count => Items.Count;

        public override Java.Lang.Object GetItem(int position) => BaseAdapter<object>.Wrap(Items[position]);

        public override long GetItemId(int position) => position;

        public void SetDropDownViewResource(int resource) => dropDownResource = resource;

        public override View GetView(int position, View convertView, ViewGroup parent) => Bind(position, convertView, parent, resource);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Bind(position, convertView, parent, dropDownResource);

        private View Bind(int position, View convertView, ViewGroup parent, int layout)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(layout, parent, false);
            var text = textViewResourceId == 0 ? view as TextView : view.FindViewById<TextView>(textViewResourceId);
            if (text == null)
                throw new InvalidOperationException("ArrayAdapter requires the resource ID to be a TextView");
            text.Text = Items[position]?.ToString();
            return view;
        }

        public void Clear()
        {
            Items.Clear();
            NotifyDataSetChanged();
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId, 0, null)
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, 0, objects)
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, 0, objects)
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, objects)
        {
        }

        public new T GetItem(int position) => (T)Items[position];

        public void Add(T item)
        {
            Items.Add(item);
            NotifyDataSetChanged();
        }

        public void AddAll(ICollection<T> collection)
        {
            Items.AddRange(collection.Cast<object>());
            NotifyDataSetChanged();
        }

        public void Insert(T item, int index)
        {
            Items.Insert(index, item);
            NotifyDataSetChanged();
        }

        public void Remove(T item)
        {
            Items.Remove(item);
            NotifyDataSetChanged();
        }

        public int GetPosition(T item) => Items.IndexOf(item);
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);

            void OnNothingSelected(AdapterView parent);
        }

        public IOnItemSelectedListener OnItemSelectedListener { get; set; }

        internal abstract IAdapter RawAdapter { get; }

        public int Count => RawAdapter?.Count ?? 0;

        public virtual int SelectedItemPosition { get; protected set; } = InvalidPosition;

        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 && SelectedItemPosition < Count ? RawAdapter.GetItem(SelectedItemPosition) : null;

        public Java.Lang.Object GetItemAtPosition(int position) => RawAdapter?.GetItem(position);

        public long GetItemIdAtPosition(int position) => RawAdapter?.GetItemId(position) ?? InvalidPosition;

        public virtual void SetSelection(int position) => SelectedItemPosition = position;

        /// <summary>The row views, one per adapter item, for the shell to show and act on.</summary>
        public virtual IList<View> Rows
        {
            get
            {
                var rows = new List<View>();
                for (var i = 0; i < ChildCount; i++)
                    rows.Add(GetChildAt(i));
                return rows;
            }
        }

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
                return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public bool PerformItemLongClick(View view, int position, long id)
        {
            if (ItemLongClick != null)
            {
                var args = new ItemLongClickEventArgs(true, this, view, position, id);
                ItemLongClick(this, args);
                if (args.Handled)
                    return true;
            }

            if (ContextMenuActivity != null)
            {
                DeviceShell.Device.OpenContextMenu(ContextMenuActivity, this, new AdapterContextMenuInfo(view, position, id), ContextMenuFragment);
                return true;
            }

            return false;
        }

        internal void RaiseItemSelected(int position)
        {
            // Positions outside the items report nothing here; Android calls OnNothingSelected on
            // the listener when the selection becomes invalid.
            if (position >= 0 && position < Count)
            {
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(position), position, GetItemIdAtPosition(position)));
                OnItemSelectedListener?.OnItemSelected(this, GetChildAt(position), position, GetItemIdAtPosition(position));
            }
        }

        /// <summary>Rebuilds the row views from the adapter, handing back the old row at each position for reuse.</summary>
        internal virtual void RebuildRows()
        {
            var adapter = RawAdapter;
            var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
            RemoveAllViews();
            if (adapter == null)
                return;
            for (var i = 0; i < adapter.Count; i++)
                AddView(GetRowView(adapter, i, i < old.Count ? old[i] : null));
        }

        internal virtual View GetRowView(IAdapter adapter, int position, View convertView) => adapter.GetView(position, convertView, this);

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
            }
        }

        public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            public AdapterContextMenuInfo(View targetView, int position, long id)
            {
                TargetView = targetView;
                Position = position;
                Id = id;
            }

            public View TargetView { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        private T adapter;
        private readonly Observer observer;

        protected AdapterView(Context context) : base(context)
        {
            observer = new Observer(this);
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            observer = new Observer(this);
        }

        public virtual T Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                OnAdapterChanged();
            }
        }

        internal override IAdapter RawAdapter => adapter;

        internal virtual void OnAdapterChanged() => RebuildRows();

        internal virtual void OnDataSetChanged() => RebuildRows();

        private class Observer : DataSetObserver
        {
            private readonly AdapterView<T> view;

            public Observer(AdapterView<T> view)
            {
                this.view = view;
            }

            public override void OnChanged() => view.OnDataSetChanged();
        }
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context)
        {
        }

        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Does nothing in this stub; Android scrolls the list toward the position.
        /// </summary>
        public void SmoothScrollToPosition(int position)
        {
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// defStyleAttr is ignored here; Android applies the style it names.
        /// </summary>
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        private readonly List<View> headers = new List<View>();

        public Graphics.Drawables.Drawable Divider { get; set; }

        public int HeaderViewsCount => headers.Count;

        /// <summary>A header is the list's first row; item positions count the headers before the adapter's rows.</summary>
        public void AddHeaderView(View view)
        {
            headers.Add(view);
            RebuildRows();
        }

        internal override void RebuildRows()
        {
            foreach (var header in headers)
            {
                if (header.Parent == this)
                    RemoveView(header);
            }

            base.RebuildRows();
            for (var i = 0; i < headers.Count; i++)
                AddView(headers[i], i);
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int NumColumns { get; set; }

        /// <summary>
        /// Only stored: rows stay a flat list of children and are not arranged into columns as on
        /// Android.
        /// </summary>
        public void SetNumColumns(int numColumns) => NumColumns = numColumns;
    }

    public interface IExpandableListAdapter : Runtime.IJavaObject
    {
        int GroupCount { get; }
        int GetChildrenCount(int groupPosition);
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
    }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        private readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        public abstract int GroupCount { get; }
        public abstract bool HasStableIds { get; }
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract int GetChildrenCount(int groupPosition);
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);

        public void RegisterDataSetObserver(DataSetObserver observer) => observers.Add(observer);

        public virtual void NotifyDataSetChanged()
        {
            foreach (var observer in observers.ToList())
                observer.OnChanged();
        }
    }

    /// <summary>Group rows, each followed by its child rows while expanded; tapping a group row expands or collapses it.</summary>
    public class ExpandableListView : ListView
    {
        private readonly HashSet<int> expanded = new HashSet<int>();
        private readonly List<(int group, int child)> rowPositions = new List<(int, int)>();
        private IExpandableListAdapter expandableAdapter;

        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetAdapter(IExpandableListAdapter adapter)
        {
            expandableAdapter = adapter;
            adapter.RegisterDataSetObserver(new Observer(this));
            RebuildRows();
        }

        public bool ExpandGroup(int groupPosition)
        {
            var added = expanded.Add(groupPosition);
            RebuildRows();
            return added;
        }

        public bool CollapseGroup(int groupPosition)
        {
            var removed = expanded.Remove(groupPosition);
            RebuildRows();
            return removed;
        }

        public bool IsGroupExpanded(int groupPosition) => expanded.Contains(groupPosition);

        /// <summary>As on Android: the child flag in the top bit, the group in the next 31 bits, the child in the low 32.</summary>
        public static long GetPackedPositionForChild(int groupPosition, int childPosition)
            => long.MinValue | ((long)(groupPosition & 0x7FFFFFFF) << 32) | (childPosition & 0xFFFFFFFFL);

        /// <summary>The row a packed group or child position has among the rows shown, or -1 when it is not shown.</summary>
        public int GetFlatListPosition(long packedPosition)
        {
            var group = (int)((packedPosition >> 32) & 0x7FFFFFFF);
            var child = packedPosition < 0 ? (int)(packedPosition & 0xFFFFFFFFL) : -1;
            return rowPositions.IndexOf((group, child));
        }

        internal override void RebuildRows()
        {
            if (expandableAdapter == null)
            {
                base.RebuildRows();
                return;
            }

            RemoveAllViews();
            rowPositions.Clear();
            for (var group = 0; group < expandableAdapter.GroupCount; group++)
            {
                var isExpanded = expanded.Contains(group);
                // Group and child views are always built with a null convertView here, unlike
                // Android, which can hand back a recycled view.
                AddView(expandableAdapter.GetGroupView(group, isExpanded, null, this));
                rowPositions.Add((group, -1));
                if (!isExpanded)
                    continue;
                var count = expandableAdapter.GetChildrenCount(group);
                for (var child = 0; child < count; child++)
                {
                    AddView(expandableAdapter.GetChildView(group, child, child == count - 1, null, this));
                    rowPositions.Add((group, child));
                }
            }
        }

        public override bool PerformItemClick(View view, int position, long id)
        {
            if (expandableAdapter == null || position < 0 || position >= rowPositions.Count)
                return base.PerformItemClick(view, position, id);
            var (group, child) = rowPositions[position];
            if (child >= 0)
                return base.PerformItemClick(view, position, id);
            if (expanded.Contains(group))
                CollapseGroup(group);
            else
                ExpandGroup(group);
            return true;
        }

        private class Observer : DataSetObserver
        {
            private readonly ExpandableListView view;

            public Observer(ExpandableListView view)
            {
                this.view = view;
            }

            public override void OnChanged() => view.RebuildRows();
        }
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context context) : base(context)
        {
        }

        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>Shows its selected item; choosing another (SetSelection or the shell's select) raises ItemSelected on the UI loop.</summary>
    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context)
        {
        }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Prompt { get; set; }

        /// <summary>The position last reported through ItemSelected.</summary>
        private int reportedPosition = InvalidPosition;

        public override void SetSelection(int position)
        {
            if (position == SelectedItemPosition)
                return;
            SelectedItemPosition = position;
            // As on a device, where the check runs at layout: changes that end where the last
            // report stood (an adapter cleared and refilled) report nothing.
            DeviceShell.Device.Post(() =>
            {
                if (SelectedItemPosition == reportedPosition)
                    return;
                reportedPosition = SelectedItemPosition;
                RaiseItemSelected(SelectedItemPosition);
            });
        }

        /// <summary>
        /// animate is ignored; the selection is reported exactly as by SetSelection(position).
        /// </summary>
        public void SetSelection(int position, bool animate) => SetSelection(position);

        internal override View GetRowView(IAdapter adapter, int position, View convertView) => ((ISpinnerAdapter)adapter).GetDropDownView(position, convertView, this);

        internal override void OnAdapterChanged()
        {
            base.OnAdapterChanged();
            SelectedItemPosition = InvalidPosition;
            SetSelection(Count > 0 ? 0 : InvalidPosition);
        }

        internal override void OnDataSetChanged()
        {
            base.OnDataSetChanged();
            if (SelectedItemPosition >= Count)
                SetSelection(Count > 0 ? 0 : InvalidPosition);
            else if (SelectedItemPosition == InvalidPosition && Count > 0)
                SetSelection(0);
        }
    }
}

namespace Android.Database
{
    /// <summary>
    /// Android's DataSetObserver also has OnInvalidated; only OnChanged exists here.
    /// </summary>
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged()
        {
        }
    }
}

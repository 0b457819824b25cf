// Stand-in for the Xamarin.AndroidX packages the app uses (Core: FileProvider, NotificationCompat;
// Legacy.Support.V13: FragmentPagerAdapter; ViewPager; RecyclerView; SwipeRefreshLayout).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.Core.Content
{
    public class FileProvider : ContentProvider
    {
        /// <summary>A URI another app can open for the file; on this device the file's own URI.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.FromFile(file);
    }

    public class ContentProvider : Java.Lang.Object
    {
    }
}

namespace AndroidX.Core.App
{
    public class NotificationCompat
    {
        public const int PriorityLow = -1;
        public const int PriorityDefault = 0;
        public const int PriorityHigh = 1;

        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            /// <summary>
            /// The icon is dropped here, while NotificationCompat stores it on the notification.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) => this;

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                if (autoCancel)
                    notification.Flags |= NotificationFlags.AutoCancel;
                return this;
            }

            public Builder SetOngoing(bool ongoing)
            {
                if (ongoing)
                    notification.Flags |= NotificationFlags.OngoingEvent;
                return this;
            }

            /// <summary>
            /// Priority is dropped in this stub, while NotificationCompat stores it on the
            /// notification.
            /// </summary>
            public Builder SetPriority(int priority) => this;

            /// <summary>
            /// Each call gives the same Notification object, which later setter calls still change,
            /// while NotificationCompat builds a new one per call.
            /// </summary>
            public Notification Build() => notification;
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        internal Widget.ViewPager Pager;

        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        public abstract int Count { get; }

        /// <summary>After a data change a page stays where it is unless this says PositionNone.</summary>
        public virtual int GetItemPosition(Java.Lang.Object objectValue) => PositionUnchanged;

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => null;

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
        {
        }

        public virtual void SetPrimaryItem(View container, int position, Java.Lang.Object objectValue)
        {
        }

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object objectValue) => SetPrimaryItem((View)container, position, objectValue);

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public void NotifyDataSetChanged() => Pager?.Populate(true);
    }

    /// <summary>Pages side by side, one shown: the adapter's page at CurrentItem (neighbours within OffscreenPageLimit are kept).</summary>
    public class ViewPager : ViewGroup
    {
        private readonly Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object>();
        private readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        private PagerAdapter adapter;
        private int currentItem;
        private bool firstLayout = true;
        private bool layoutRequested;

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int OffscreenPageLimit { get; set; } = 1;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                    adapter.Pager = null;
                adapter = value;
                // A null adapter throws a NullReferenceException here, while ViewPager accepts
                // null and clears its pages.
                adapter.Pager = this;
                currentItem = 0;
                Populate(true);
            }
        }

        public int CurrentItem
        {
            get => currentItem;
            set
            {
                // An out-of-range value is ignored here, while ViewPager clamps it to the first or
                // last page.
                if (adapter == null || value < 0 || value >= adapter.Count || value == currentItem)
                    return;
                currentItem = value;
                Populate(false);
                foreach (var listener in listeners.ToList())
                    listener.OnPageSelected(value);
            }
        }

        public void SetOnPageChangeListener(IOnPageChangeListener listener)
        {
            // This also drops listeners added with AddOnPageChangeListener, while ViewPager keeps
            // this one listener apart from the added ones.
            listeners.Clear();
            listeners.Add(listener);
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);

        internal void Populate(bool dataChanged)
        {
            // Until its first layout (a pass of the UI loop after the screen is built) the pager
            // only asks for one; its pages are made then, as on a device.
            if (firstLayout && Android.OS.Looper.MainLooper != null)
            {
                if (!layoutRequested)
                {
                    layoutRequested = true;
                    new Android.OS.Handler().Post(() =>
                    {
                        firstLayout = false;
                        if (adapter != null)
                            Populate(true);
                    });
                }
                return;
            }

            var count = adapter.Count;
            if (currentItem >= count)
                currentItem = Math.Max(0, count - 1);
            foreach (var position in pages.Keys.ToList())
            {
                if ((dataChanged && adapter.GetItemPosition(pages[position]) == PagerAdapter.PositionNone) || position >= count || Math.Abs(position - currentItem) > OffscreenPageLimit)
                {
                    adapter.DestroyItem(this, position, pages[position]);
                    pages.Remove(position);
                }
            }

            for (var position = Math.Max(0, currentItem - OffscreenPageLimit); position < count && position <= currentItem + OffscreenPageLimit; position++)
            {
                if (!pages.ContainsKey(position))
                    pages[position] = adapter.InstantiateItem(this, position);
            }

            adapter.FinishUpdate(this);
            if (pages.TryGetValue(currentItem, out var current))
                adapter.SetPrimaryItem(this, currentItem, current);
            foreach (var page in pages)
            {
                // Pages other than the current one are hidden here, while ViewPager lays them out
                // side by side off screen.
                var view = page.Value as View ?? (page.Value as Fragment)?.View;
                if (view != null)
                    view.Visibility = page.Key == currentItem ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public interface IOnPageChangeListener : Android.Runtime.IJavaObject
        {
            void OnPageSelected(int position);
        }

        public class SimpleOnPageChangeListener : Java.Lang.Object, IOnPageChangeListener
        {
            public virtual void OnPageSelected(int position)
            {
            }
        }
    }
}

namespace AndroidX.Legacy.App
{
    /// <summary>Pages that are fragments, added to the pager's container and kept by tag.</summary>
    public abstract class FragmentPagerAdapter : ViewPager.Widget.PagerAdapter
    {
        private readonly FragmentManager manager;
        private FragmentTransaction transaction;

        protected FragmentPagerAdapter(FragmentManager fm)
        {
            manager = fm;
        }

        public abstract Fragment GetItem(int position);

        /// <summary>Names the page's fragment in its tag, so a page keeps its fragment when positions shift.</summary>
        public virtual long GetItemId(int position) => position;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            transaction = transaction ?? manager.BeginTransaction();
            var tag = "android:switcher:" + container.Id + ":" + GetItemId(position);
            var fragment = manager.FindFragmentByTag(tag);
            if (fragment != null)
            {
                transaction.Attach(fragment);
            }
            else
            {
                fragment = GetItem(position);
                transaction.Add(container.Id, fragment, tag);
            }

            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
        {
            transaction = transaction ?? manager.BeginTransaction();
            transaction.Detach((Fragment)objectValue);
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (transaction == null)
                return;
            transaction.CommitNow();
            transaction = null;
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>A list whose rows come from its adapter's view holders, one per item.</summary>
    public class RecyclerView : ViewGroup
    {
        private Adapter adapter;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LayoutManager Layout { get; private set; }

        public void SetLayoutManager(LayoutManager layout) => Layout = layout;

        public void SetAdapter(Adapter value)
        {
            adapter = value;
            // A null adapter throws here, while RecyclerView accepts null and shows no rows.
            adapter.View = this;
            Rebuild();
        }

        public Adapter GetAdapter() => adapter;

        /// <summary>
        /// A holder is created and bound for every item on each rebuild, and the layout manager is
        /// not consulted, while RecyclerView creates only visible rows and reuses holders.
        /// </summary>
        internal void Rebuild()
        {
            RemoveAllViews();
            for (var position = 0; position < adapter.ItemCount; position++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(position));
                adapter.OnBindViewHolder(holder, position);
                AddView(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView View;

            public abstract int ItemCount { get; }

            public virtual int GetItemViewType(int position) => 0;

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public void NotifyDataSetChanged() => View?.Rebuild();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(Android.Views.View itemView)
            {
                ItemView = itemView;
            }

            public Android.Views.View ItemView { get; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        /// <summary>
        /// Orientation and reverse order are ignored in this stub, while LinearLayoutManager lays
        /// out rows by them.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
        }
    }

    public class PagerSnapHelper : Java.Lang.Object
    {
        /// <summary>
        /// This does nothing here, while PagerSnapHelper makes scrolling stop on whole items.
        /// </summary>
        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
        }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    /// <summary>A container whose pull-down gesture raises Refresh (the shell's refresh command).</summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler Refresh;

        public bool Refreshing { get; set; }

        public void PerformRefresh()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

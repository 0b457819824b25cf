// Stand-in for the framework fragments of Android.App (Mono.Android): Fragment, ListFragment,
// DialogFragment, FragmentManager and FragmentTransaction. Fragments follow their host's
// lifecycle; transactions run on the UI loop after Commit.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    internal enum FragmentState
    {
        None,
        Created,
        ActivityCreated,
        Started,
        Resumed,
    }

    public class Fragment : Java.Lang.Object
    {
        internal FragmentState State;
        internal int ContainerId;
        internal bool Hidden;
        internal bool DetachedState;
        internal FragmentManager Manager;

        public Fragment()
        {
        }

        public Activity Activity { get; internal set; }

        public Context Context => Activity;

        /// <summary>
        /// The host is not checked here, so this gives the device's resources even before attach;
        /// Android throws IllegalStateException when the fragment is not attached to an activity.
        /// </summary>
        public Content.Res.Resources Resources => DeviceShell.Device.Resources;

        public Bundle Arguments { get; set; }

        public View View { get; internal set; }

        public string Tag { get; internal set; }

        public int Id => ContainerId;

        public bool RetainInstance { get; set; }

        public bool HasOptionsMenu { get; private set; }

        public virtual bool UserVisibleHint { get; set; } = true;

        public Fragment TargetFragment { get; private set; }

        public int TargetRequestCode { get; private set; }

        public bool IsAdded => Activity != null && Manager != null && Manager.Added.Contains(this);

        /// <summary>
        /// Android also needs the view to have a window token and to be VISIBLE; this stub checks
        /// only added, not hidden, and a non-null view.
        /// </summary>
        public bool IsVisible => IsAdded && !Hidden && View != null;

        public bool IsResumed => State == FragmentState.Resumed;

        public FragmentManager FragmentManager => Manager;

        public string GetString(int resId) => DeviceShell.Device.Resources.GetString(resId);

        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => DeviceShell.Device.Resources.GetString(resId, formatArgs);

        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;

        public void SetTargetFragment(Fragment fragment, int requestCode)
        {
            TargetFragment = fragment;
            TargetRequestCode = requestCode;
        }

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        public void StartActivityForResult(Intent intent, int requestCode) => DeviceShell.Device.StartActivity(Activity, this, intent, requestCode);

        public void RegisterForContextMenu(View view)
        {
            view.ContextMenuActivity = Activity;
            view.ContextMenuFragment = this;
        }

        public virtual void OnAttach(Context context)
        {
            if (context is Activity activity)
                OnAttach(activity);
        }

        public virtual void OnAttach(Activity activity)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual void OnPrepareOptionsMenu(IMenu menu)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
        }

        public virtual bool OnContextItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults)
        {
        }

        internal virtual View CreateView(LayoutInflater inflater, ViewGroup container) => OnCreateView(inflater, container, null);

        /// <summary>Moves the fragment up or down its lifecycle to the given state.</summary>
        internal void MoveTo(FragmentState target)
        {
            while (State < target)
            {
                switch (State)
                {
                    case FragmentState.None:
                        // Only the Activity overload is called, so an override of
                        // OnAttach(Context) never runs from here, unlike Android, which calls
                        // onAttach(Context) during attach.
                        OnAttach(Activity);
                        // The saved state passed here, and to OnViewCreated and OnActivityCreated,
                        // is always null; Android passes the saved Bundle when it recreates a
                        // fragment.
                        OnCreate(null);
                        State = FragmentState.Created;
                        break;
                    case FragmentState.Created:
                        // An id with no matching ViewGroup gives a null container, and the view is
                        // simply left out of the layout; Android throws IllegalArgumentException
                        // when no view is found for the id.
                        var container = ContainerId == 0 ? null : Manager.FindContainer(ContainerId);
                        var view = CreateView(Activity.LayoutInflater, container);
                        View = view;
                        if (view != null)
                        {
                            // OnViewCreated runs before the view is put into its container; on
                            // Android the view is already added, and hidden views are already
                            // GONE, when onViewCreated runs.
                            OnViewCreated(view, null);
                            if (container != null && !DetachedState)
                                container.AddView(view);
                            view.Visibility = Hidden ? ViewStates.Gone : view.Visibility;
                        }

                        OnActivityCreated(null);
                        State = FragmentState.ActivityCreated;
                        break;
                    case FragmentState.ActivityCreated:
                        OnStart();
                        State = FragmentState.Started;
                        break;
                    case FragmentState.Started:
                        OnResume();
                        State = FragmentState.Resumed;
                        break;
                }
            }

            while (State > target)
            {
                switch (State)
                {
                    case FragmentState.Resumed:
                        OnPause();
                        State = FragmentState.Started;
                        break;
                    case FragmentState.Started:
                        OnStop();
                        State = FragmentState.ActivityCreated;
                        break;
                    case FragmentState.ActivityCreated:
                        OnDestroyView();
                        if (View?.Parent is ViewGroup parent)
                            parent.RemoveView(View);
                        View = null;
                        State = FragmentState.Created;
                        break;
                    case FragmentState.Created:
                        OnDestroy();
                        OnDetach();
                        State = FragmentState.None;
                        break;
                }
            }
        }
    }

    public class ListFragment : Fragment
    {
        private ListView listView;
        private IListAdapter adapter;

        /// <summary>
        /// Null until the view has been created; Android's getListView throws IllegalStateException
        /// instead.
        /// </summary>
        public ListView ListView => listView;

        public IListAdapter ListAdapter
        {
            get => adapter;
            set
            {
                adapter = value;
                if (listView != null)
                    listView.Adapter = value;
            }
        }

        /// <summary>
        /// A bare ListView with no progress or empty views, where Android inflates its standard
        /// list_content layout.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => new ListView(Activity) { Id = Android.Resource.Id.List };

        internal override View CreateView(LayoutInflater inflater, ViewGroup container)
        {
            var view = base.CreateView(inflater, container);
            listView = view as ListView ?? view?.FindViewById(Android.Resource.Id.List) as ListView;
            if (listView != null)
            {
                if (adapter != null)
                    listView.Adapter = adapter;
                listView.ItemClick += (sender, e) => OnListItemClick(listView, e.View, e.Position, e.Id);
            }

            return view;
        }

        public virtual void OnListItemClick(ListView l, View v, int position, long id)
        {
        }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        public bool Cancelable { get; set; } = true;

        public void Show(FragmentManager manager, string tag)
        {
            var transaction = manager.BeginTransaction();
            transaction.Add(this, tag);
            transaction.Commit();
        }

        public int Show(FragmentTransaction transaction, string tag)
        {
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public virtual void Dismiss() => Manager?.BeginTransaction().Remove(this).Commit();

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
        }

        internal override View CreateView(LayoutInflater inflater, ViewGroup container)
        {
            Dialog = OnCreateDialog(null);
            var view = OnCreateView(inflater, null, null);
            if (view != null)
                Dialog.SetContentView(view);
            Dialog.SetCancelable(Cancelable);
            Dialog.OwnerFragment = this;
            // The dialog is shown during view creation, before OnActivityCreated and OnStart;
            // Android shows it in onStart.
            Dialog.Show();
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (Dialog != null && Dialog.IsShowing)
                Dialog.Dismiss();
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly List<Fragment> Added = new List<Fragment>();
        private readonly Activity host;
        private readonly Stack<FragmentTransaction> backStack = new Stack<FragmentTransaction>();
        private readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();

        internal FragmentManager(Activity host)
        {
            this.host = host;
        }

        internal FragmentState HostState => HostStateOf(host);

        public IList<Fragment> Fragments => Added.ToList();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag)
        {
            ExecutePendingTransactions();
            // Pending transactions run first, so a fragment committed just before is found;
            // Android does not run them here and also searches inactive fragments.
            return Added.LastOrDefault(f => f.Tag == tag);
        }

        public bool ExecutePendingTransactions()
        {
            var any = pending.Count > 0;
            while (pending.Count > 0)
            {
                var transaction = pending[0];
                pending.RemoveAt(0);
                transaction.Run(false);
            }

            return any;
        }

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (backStack.Count == 0)
                return false;
            backStack.Pop().Run(true);
            return true;
        }

        internal void Enqueue(FragmentTransaction transaction)
        {
            pending.Add(transaction);
            DeviceShell.Device.Post(() => ExecutePendingTransactions());
        }

        internal void PushBackStack(FragmentTransaction transaction) => backStack.Push(transaction);

        internal ViewGroup FindContainer(int id) => id == Android.Resource.Id.Content ? host.ContentFrame() : host.ContentView?.FindViewById(id) as ViewGroup;

        internal void Attach(Fragment fragment)
        {
            fragment.Manager = this;
            fragment.Activity = host;
            // A second add of the same fragment is quietly kept as one entry; Android throws
            // IllegalStateException for a fragment that is already added.
            if (!Added.Contains(fragment))
                Added.Add(fragment);
            fragment.MoveTo(HostState);
        }

        internal void Detach(Fragment fragment, bool remove)
        {
            fragment.MoveTo(remove ? FragmentState.None : FragmentState.Created);
            // A detached fragment stays in Added, so IsAdded stays true; Android removes it from
            // the added list on detach.
            if (remove)
            {
                Added.Remove(fragment);
                fragment.Manager = null;
            }
        }

        internal void MoveTo(FragmentState state)
        {
            foreach (var fragment in Added.ToList())
            {
                if (!fragment.DetachedState || state < fragment.State)
                    fragment.MoveTo(fragment.DetachedState ? FragmentState.Created : state);
            }
        }

        private static FragmentState HostStateOf(Activity activity)
        {
            switch (activity.State)
            {
                case ActivityState.Created:
                case ActivityState.Stopped:
                    return FragmentState.ActivityCreated;
                case ActivityState.Started:
                case ActivityState.Paused:
                    return FragmentState.Started;
                case ActivityState.Resumed:
                    return FragmentState.Resumed;
                default:
                    return activity.State == ActivityState.None ? FragmentState.Created : FragmentState.None;
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<(string op, Fragment fragment, int container, string tag)> ops = new List<(string, Fragment, int, string)>();
        private readonly List<Fragment> replaced = new List<Fragment>();
        private bool addToBackStack;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        private FragmentTransaction Op(string op, Fragment fragment, int container = 0, string tag = null)
        {
            ops.Add((op, fragment, container, tag));
            return this;
        }

        public FragmentTransaction Add(Fragment fragment, string tag) => Op("add", fragment, 0, tag);

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Op("add", fragment, containerViewId);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op("add", fragment, containerViewId, tag);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Op("replace", fragment, containerViewId);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op("replace", fragment, containerViewId, tag);

        public FragmentTransaction Remove(Fragment fragment) => Op("remove", fragment);

        public FragmentTransaction Show(Fragment fragment) => Op("show", fragment);

        public FragmentTransaction Hide(Fragment fragment) => Op("hide", fragment);

        public FragmentTransaction Attach(Fragment fragment) => Op("attach", fragment);

        public FragmentTransaction Detach(Fragment fragment) => Op("detach", fragment);

        public FragmentTransaction AddToBackStack(string name)
        {
            // The name is ignored and no back-stack name is recorded, so entries cannot be found
            // by name as they can on Android.
            addToBackStack = true;
            return this;
        }

        public int Commit()
        {
            // A second Commit queues the transaction again; Android throws IllegalStateException
            // when commit is called twice.
            manager.Enqueue(this);
            // Always 0; Android returns the back-stack entry id after AddToBackStack and a
            // negative number otherwise.
            return 0;
        }

        public int CommitAllowingStateLoss() => Commit();

        public void CommitNow()
        {
            // A transaction marked with AddToBackStack still runs and is pushed; Android's
            // commitNow throws IllegalStateException for such a transaction.
            Run(false);
        }

        /// <summary>Carries out the operations, or undoes them when popped from the back stack.</summary>
        internal void Run(bool reverse)
        {
            if (!reverse)
            {
                foreach (var (op, fragment, container, tag) in ops)
                {
                    switch (op)
                    {
                        case "add":
                            fragment.ContainerId = container;
                            fragment.Tag = tag ?? fragment.Tag;
                            manager.Attach(fragment);
                            break;
                        case "replace":
                            foreach (var old in manager.Added.Where(f => f.ContainerId == container && f != fragment).ToList())
                            {
                                replaced.Add(old);
                                manager.Detach(old, true);
                            }

                            fragment.ContainerId = container;
                            fragment.Tag = tag ?? fragment.Tag;
                            manager.Attach(fragment);
                            break;
                        case "remove":
                            manager.Detach(fragment, true);
                            break;
                        case "show":
                        case "hide":
                            SetHidden(fragment, op == "hide");
                            break;
                        case "attach":
                            fragment.DetachedState = false;
                            manager.Attach(fragment);
                            break;
                        case "detach":
                            fragment.DetachedState = true;
                            manager.Detach(fragment, false);
                            break;
                    }
                }

                if (addToBackStack)
                    manager.PushBackStack(this);
                return;
            }

            for (var i = ops.Count - 1; i >= 0; i--)
            {
                var (op, fragment, container, tag) = ops[i];
                switch (op)
                {
                    case "add":
                        manager.Detach(fragment, true);
                        break;
                    case "replace":
                        manager.Detach(fragment, true);
                        foreach (var old in replaced)
                            manager.Attach(old);
                        break;
                    case "remove":
                        manager.Attach(fragment);
                        break;
                    case "show":
                    case "hide":
                        SetHidden(fragment, op == "show");
                        break;
                    case "attach":
                        fragment.DetachedState = true;
                        manager.Detach(fragment, false);
                        break;
                    case "detach":
                        fragment.DetachedState = false;
                        manager.Attach(fragment);
                        break;
                }
            }
        }

        private static void SetHidden(Fragment fragment, bool hidden)
        {
            fragment.Hidden = hidden;
            if (fragment.View != null)
                fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}

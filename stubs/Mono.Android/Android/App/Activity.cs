// Stand-in for Android.App.Activity, its [Activity] attribute and Result (Mono.Android): a screen
// with a content view, fragments, menus and dialogs that goes through its lifecycle as the device
// (DeviceShell.Device) starts, covers and finishes it.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using DeviceShell;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public class Activity : ContextThemeWrapper
    {
        internal ActivityState State;
        internal Activity Caller;
        internal Fragment CallerFragment;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        private View content;
        private FragmentManager fragmentManager;
        private Window window;
        private ActionBar actionBar;
        private string title;

        public Activity()
        {
        }

        protected Activity(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Intent Intent { get; set; }

        public Application Application => Device.Application;

        /// <summary>The activity that started this one for a result, or null.</summary>
        public ComponentName CallingActivity => Caller == null ? null : new ComponentName(Caller, Caller.GetType());

        public bool IsFinishing { get; internal set; }

        public string Title
        {
            get => title ?? Device.Resources.LabelOf(GetType());
            set => title = value;
        }

        public ScreenOrientation RequestedOrientation { get; set; }

        public Media.Stream VolumeControlStream { get; set; }

        public FragmentManager FragmentManager => fragmentManager ?? (fragmentManager = new FragmentManager(this));

        public Window Window => window ?? (window = new Window());

        public ActionBar ActionBar => actionBar ?? (actionBar = new ActionBar(this));

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public MenuInflater MenuInflater => new MenuInflater(this);

        /// <summary>The window's decor view, holding the content set by SetContentView (null before).</summary>
        public View ContentView => content;

        public void SetTitle(int titleId) => Title = GetString(titleId);

        public virtual void SetContentView(int layoutResId) => SetContentView(LayoutInflater.Inflate(layoutResId, null));

        /// <summary>The view goes into the window's content frame (id Android.Resource.Id.Content) under the decor view.</summary>
        public virtual void SetContentView(View view)
        {
            var decor = new Widget.FrameLayout(this);
            var frame = new Widget.FrameLayout(this) { Id = Android.Resource.Id.Content };
            decor.AddView(frame);
            frame.AddView(view);
            var shown = content != null && content.IsAttachedToWindow;
            content?.DispatchAttached(false);
            content = decor;
            if (shown)
                decor.DispatchAttached(true);
        }

        public View FindViewById(int id) => content?.FindViewById(id);

        /// <summary>The window's content frame, there (empty) before any SetContentView, so fragments can be added to it.</summary>
        internal ViewGroup ContentFrame()
        {
            if (content == null)
            {
                var decor = new Widget.FrameLayout(this);
                decor.AddView(new Widget.FrameLayout(this) { Id = Android.Resource.Id.Content });
                content = decor;
                if (State == ActivityState.Resumed)
                    decor.DispatchAttached(true);
            }

            return (ViewGroup)content.FindViewById(Android.Resource.Id.Content);
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Enqueue(action);
        }

        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

        public virtual void Finish() => Device.Finish(this);

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivity(this, null, intent, requestCode);

        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public void RegisterForContextMenu(View view) => view.ContextMenuActivity = this;

        public void OpenContextMenu(View view) => Device.OpenContextMenu(this, view, null);

        /// <summary>
        /// Empty here; Android rebuilds the options menu by calling OnCreateOptionsMenu and
        /// OnPrepareOptionsMenu again.
        /// </summary>
        public void InvalidateOptionsMenu()
        {
        }

        /// <summary>
        /// Android throws SuperNotCalledException when an override of a lifecycle method skips the
        /// base call; none of these stubs checks that.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnPostCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual void OnBackPressed()
        {
            if (!FragmentManager.PopBackStackImmediate())
                Finish();
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
        }

        public virtual bool OnContextItemSelected(IMenuItem item) => false;

        public virtual void OnAttachedToWindow()
        {
        }


        // The device drives the lifecycle through these.
        internal void PerformCreate(Bundle state)
        {
            State = ActivityState.Created;
            OnCreate(state);
            if (IsFinishing)
                return;
            FragmentManager.ExecutePendingTransactions();
            FragmentManager.MoveTo(FragmentState.ActivityCreated);
        }

        internal void PerformStart(bool restart)
        {
            if (restart)
                OnRestart();
            OnStart();
            State = ActivityState.Started;
            FragmentManager.MoveTo(FragmentState.Started);
        }

        internal void PerformPostCreate(Bundle state) => OnPostCreate(state);

        internal void PerformResume()
        {
            OnResume();
            State = ActivityState.Resumed;
            FragmentManager.MoveTo(FragmentState.Resumed);
            OnPostResume();
            content?.DispatchAttached(true);
        }

        internal void PerformPause()
        {
            FragmentManager.MoveTo(FragmentState.Started);
            OnPause();
            State = ActivityState.Paused;
        }

        internal void PerformStop()
        {
            // Android skips this when the activity is finishing and keeps the bundle for
            // recreation; here it runs on every stop and the bundle is dropped.
            OnSaveInstanceState(new Bundle());
            FragmentManager.MoveTo(FragmentState.ActivityCreated);
            OnStop();
            State = ActivityState.Stopped;
        }

        internal void PerformDestroy()
        {
            FragmentManager.MoveTo(FragmentState.None);
            content?.DispatchAttached(false);
            OnDestroy();
            State = ActivityState.Destroyed;
        }

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    internal enum ActivityState
    {
        None,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }
}

// Part of the Android host stand-in (Mono.Android): the device itself. It keeps what Android's
// system keeps for the running app: the application object, the activity stack, open dialogs and
// menus, toasts, the focused view and the UI loop, and moves activities through their lifecycle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace DeviceShell
{
    public static class Device
    {
        private static readonly List<Activity> activities = new List<Activity>();
        private static readonly List<Dialog> dialogs = new List<Dialog>();
        private static readonly List<string> toasts = new List<string>();
        private static readonly List<string> notifications = new List<string>();
        private static readonly List<string> outsideIntents = new List<string>();
        private static Resources resources;
        private static View focused;
        private static TaskCompletionSource<string> pendingScan;
        private static TaskCompletionSource<string> pendingPick;

        public static Application Application { get; private set; }

        public static Assembly AppAssembly { get; private set; }

        public static Resources Resources => resources ?? (resources = Resources.Load(null, null));

        /// <summary>The folder standing in for the device's storage (files, sdcard).</summary>
        public static string StorageRoot { get; set; } = System.Environment.GetEnvironmentVariable("DEVICE_STORAGE") ?? Path.Combine(Path.GetTempPath(), "device-shell");

        public static IReadOnlyList<Activity> Activities => activities;

        public static Activity Current => activities.LastOrDefault();

        public static IReadOnlyList<Dialog> Dialogs => dialogs;

        public static Dialog CurrentDialog => dialogs.LastOrDefault();

        /// <summary>The context menu open on the current activity, or null.</summary>
        public static Android.Views.Menu ContextMenu { get; private set; }

        /// <summary>The intents since the last call that no activity of the app handles (another app would on a phone).</summary>
        public static List<string> TakeOutsideIntents()
        {
            var started = outsideIntents.ToList();
            outsideIntents.Clear();
            return started;
        }

        public static bool ScanPending => pendingScan != null;

        public static bool PickPending => pendingPick != null;

        /// <summary>Makes this thread the UI thread, loads the app's resources, creates its Application and starts its launcher activity.</summary>
        public static void Start(Assembly app, Type resourceClass = null, Type launcher = null, string resourceDirectory = null)
        {
            Reset();
            Looper.PrepareMainLooper();
            AppAssembly = app;
            var types = app.GetTypes();
            var applicationType = types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null && (launcher == null || t.Namespace == launcher.Namespace));
            resources = Resources.Load(app, resourceClass ?? Resources.FindResourceClass(app, applicationType?.Namespace ?? launcher?.Namespace), resourceDirectory);
            Application = applicationType == null ? new Application() : CreateApplication(applicationType);
            Application.OnCreate();
            launcher = launcher ?? types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            if (launcher == null)
                throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)] activity.");
            var intent = new Intent(Application, launcher);
            intent.SetAction(Intent.ActionMain);
            intent.AddCategory(Intent.CategoryLauncher);
            StartActivity(Application, null, intent, -1);
            RunPending();
        }

        private static void Reset()
        {
            activities.Clear();
            dialogs.Clear();
            toasts.Clear();
            notifications.Clear();
            outsideIntents.Clear();
            focused = null;
            pendingScan = null;
            pendingPick = null;
            ContextMenu = null;
        }

        private static Application CreateApplication(Type type)
        {
            var withHandle = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }, null);
            if (withHandle != null)
                return (Application)withHandle.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer });
            return (Application)Activator.CreateInstance(type, true);
        }

        public static void Post(Action action) => Looper.MainLooper.Enqueue(action);

        /// <summary>Runs the UI loop until it has been idle for quietMilliseconds.</summary>
        public static void RunPending(int quietMilliseconds = 50) => Looper.MainLooper.RunPending(quietMilliseconds);

        public static Java.IO.File StorageDir(string relative)
        {
            var dir = Path.Combine(StorageRoot, relative);
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }

        public static Java.Lang.Object GetSystemService(Context context, string name)
        {
            switch (name)
            {
                case Context.LayoutInflaterService:
                    return new LayoutInflater(context);
                case Context.InputMethodService:
                    return new Android.Views.InputMethods.InputMethodManager();
                case Context.VibratorService:
                    return new Vibrator();
                case Context.NotificationService:
                    return new NotificationManager();
                default:
                    return null;
            }
        }

        public static void ShowToast(string text) => toasts.Add(text);

        public static void ShowNotification(string text) => notifications.Add(text);

        /// <summary>The notifications posted since the last call.</summary>
        public static List<string> TakeNotifications()
        {
            var posted = notifications.ToList();
            notifications.Clear();
            return posted;
        }

        /// <summary>The toasts shown since the last call.</summary>
        public static List<string> TakeToasts()
        {
            var shown = toasts.ToList();
            toasts.Clear();
            return shown;
        }

        internal static void ShowDialog(Dialog dialog)
        {
            dialogs.Remove(dialog);
            dialogs.Add(dialog);
        }

        internal static void CloseDialog(Dialog dialog) => dialogs.Remove(dialog);

        internal static void MoveFocus(View view)
        {
            var old = focused;
            focused = view;
            old?.SetFocused(false);
            view?.SetFocused(true);
        }

        /// <summary>Opens the context menu registered for the view (long press): the registering fragment's, else the activity's.</summary>
        internal static void OpenContextMenu(Activity activity, View view, IContextMenuContextMenuInfo info, Fragment fragment = null)
        {
            var menu = new Android.Views.Menu { MenuInfo = info };
            if (fragment != null)
                fragment.OnCreateContextMenu(menu, view, info);
            else
                activity.OnCreateContextMenu(menu, view, info);
            ContextMenu = menu.Size() > 0 ? menu : null;
        }

        /// <summary>Chooses an item of the open context menu: the activity's OnContextItemSelected, then its fragments'.</summary>
        public static bool SelectContextItem(IMenuItem item)
        {
            var activity = Current;
            ContextMenu = null;
            if (activity.OnContextItemSelected(item))
                return true;
            return activity.FragmentManager.Added.Any(f => f.IsResumed && f.OnContextItemSelected(item));
        }

        public static void CloseContextMenu() => ContextMenu = null;

        /// <summary>Builds the current activity's options menu (the activity's items, then its fragments').</summary>
        public static Android.Views.Menu OptionsMenu()
        {
            var activity = Current;
            var menu = new Android.Views.Menu();
            if (activity == null)
                return menu;
            // Each call rebuilds the menu and runs OnCreateOptionsMenu again, and the shell calls
            // this for every screen it prints. Android creates the options menu once and then only
            // runs OnPrepareOptionsMenu until the menu is invalidated.
            activity.OnCreateOptionsMenu(menu);
            foreach (var fragment in activity.FragmentManager.Added.Where(f => f.HasOptionsMenu && f.IsResumed))
                fragment.OnCreateOptionsMenu(menu, activity.MenuInflater);
            activity.OnPrepareOptionsMenu(menu);
            foreach (var fragment in activity.FragmentManager.Added.Where(f => f.HasOptionsMenu && f.IsResumed))
                fragment.OnPrepareOptionsMenu(menu);
            return menu;
        }

        /// <summary>Chooses an options menu item (or the up button, Android.Resource.Id.Home): the activity first, then its fragments.</summary>
        public static bool SelectOptionsItem(IMenuItem item)
        {
            var activity = Current;
            if (activity.OnOptionsItemSelected(item))
                return true;
            return activity.FragmentManager.Added.Any(f => f.HasOptionsMenu && f.IsResumed && f.OnOptionsItemSelected(item));
        }

        /// <summary>The back key: closes the context menu or a cancelable dialog, else goes to the activity.</summary>
        public static void Back()
        {
            if (ContextMenu != null)
            {
                ContextMenu = null;
                return;
            }

            if (pendingScan != null)
            {
                CompleteScan(null);
                return;
            }

            if (pendingPick != null)
            {
                CompletePick(null);
                return;
            }

            var dialog = CurrentDialog;
            if (dialog != null)
            {
                if (dialog.Cancelable)
                    dialog.Cancel();
                return;
            }

            Current?.OnBackPressed();
        }

        /// <summary>Opens the camera scanner; the shell's scan command (or back) completes it.</summary>
        public static Task<string> BeginScan()
        {
            pendingScan = new TaskCompletionSource<string>();
            return pendingScan.Task;
        }

        public static void CompleteScan(string text)
        {
            var scan = pendingScan;
            pendingScan = null;
            scan?.SetResult(text);
        }

        /// <summary>Opens the file picker; the shell's pick command (or back) completes it.</summary>
        public static Task<string> BeginPick()
        {
            pendingPick = new TaskCompletionSource<string>();
            return pendingPick.Task;
        }

        public static void CompletePick(string path)
        {
            var pick = pendingPick;
            pendingPick = null;
            pick?.SetResult(path);
        }

        public static void StartActivity(Context from, Fragment fromFragment, Intent intent, int requestCode)
        {
            var caller = from as Activity ?? fromFragment?.Activity;
            Post(() => Launch(caller, fromFragment, new Intent(intent), requestCode));
        }

        public static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            if (activity.State != ActivityState.Created)
                Post(() => Remove(activity));
        }

        private static void Launch(Activity caller, Fragment callerFragment, Intent intent, int requestCode)
        {
            var type = intent.Component?.Type;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                // An intent that no activity of the app handles is only recorded. If it was sent
                // for a result, it gets Canceled or the shell's pick. Android's startActivity
                // throws ActivityNotFoundException when nothing on the device handles the intent.
                outsideIntents.Add(intent.ToString());
                // The shell's pick answers a camera or gallery intent as the phone's camera or gallery app would.
                if (requestCode >= 0 && caller != null && new[] { Android.Provider.MediaStore.ActionImageCapture, Intent.ActionPick, Intent.ActionGetContent }.Contains(intent.Action))
                    BeginPick().ContinueWith(t => Post(() => DeliverResult(caller, callerFragment, requestCode, t.Result == null ? Result.Canceled : Result.Ok, Picked(intent, t.Result))), TaskContinuationOptions.ExecuteSynchronously);
                else if (requestCode >= 0 && caller != null)
                    Post(() => DeliverResult(caller, callerFragment, requestCode, Result.Canceled, null));
                return;
            }

            var top = Current;
            // Only SingleTop is honoured. SingleTask and SingleInstance start a new instance as
            // Multiple does, whereas Android would reuse an existing instance of them.
            var launchMode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;
            var singleTop = launchMode == LaunchMode.SingleTop || intent.Flags.HasFlag(ActivityFlags.SingleTop);
            if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
            {
                var existing = activities.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
                if (existing != null)
                {
                    foreach (var above in activities.Skip(activities.IndexOf(existing) + 1).Reverse().ToList())
                        Close(above, false);
                    if (singleTop)
                    {
                        existing.PerformNewIntent(intent);
                        Bring(existing);
                        return;
                    }

                    Close(existing, false);
                    top = Current;
                }
            }
            else if (singleTop && top != null && top.GetType() == type && !top.IsFinishing)
            {
                top.PerformNewIntent(intent);
                return;
            }

            if (top != null && top.State == ActivityState.Resumed)
                top.PerformPause();
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            activity.Caller = requestCode >= 0 ? caller : null;
            activity.CallerFragment = requestCode >= 0 ? callerFragment : null;
            activity.RequestCode = requestCode;
            activities.Add(activity);
            activity.PerformCreate(null);
            if (activity.IsFinishing)
            {
                Remove(activity);
                return;
            }

            activity.PerformStart(false);
            activity.PerformPostCreate(null);
            activity.PerformResume();
            if (top != null && top.State == ActivityState.Paused)
                top.PerformStop();
        }

        /// <summary>Makes an activity already on the stack the top again (it restarts and resumes).</summary>
        private static void Bring(Activity activity)
        {
            if (activity.State == ActivityState.Stopped)
                activity.PerformStart(true);
            if (activity.State != ActivityState.Resumed)
                activity.PerformResume();
        }

        /// <summary>Takes a finishing activity off the stack: the one below comes back (with the result it asked for) and the finished one is destroyed.</summary>
        private static void Remove(Activity activity)
        {
            if (!activities.Contains(activity))
                return;
            var wasTop = activity == Current;
            if (activity.State == ActivityState.Resumed)
                activity.PerformPause();
            activities.Remove(activity);
            // The activity's open dialogs are dropped from the list without being dismissed.
            // Android logs a leaked window for a dialog that is still showing when its activity is
            // destroyed.
            foreach (var dialog in dialogs.Where(d => d.Context == activity).ToList())
                dialogs.Remove(dialog);
            var below = Current;
            if (wasTop && below != null)
            {
                if (below.State == ActivityState.Stopped)
                    below.PerformStart(true);
                if (activity.RequestCode >= 0 && activity.Caller != null)
                    DeliverResult(activity.Caller, activity.CallerFragment, activity.RequestCode, activity.ResultCode, activity.ResultData);
                below.PerformResume();
            }
            else if (activity.RequestCode >= 0 && activity.Caller != null)
            {
                DeliverResult(activity.Caller, activity.CallerFragment, activity.RequestCode, activity.ResultCode, activity.ResultData);
            }

            Close(activity, true);
        }

        private static void Close(Activity activity, bool removed)
        {
            if (!removed)
            {
                activity.IsFinishing = true;
                if (activity.State == ActivityState.Resumed)
                    activity.PerformPause();
                activities.Remove(activity);
            }

            if (activity.State != ActivityState.Created && activity.State != ActivityState.Stopped && activity.State != ActivityState.Destroyed)
                activity.PerformStop();
            if (activity.State != ActivityState.Destroyed)
                activity.PerformDestroy();
        }

        /// <summary>The camera writes the picked file where the intent asks and gives back no data; the gallery gives back the file's URI.</summary>
        private static Intent Picked(Intent intent, string path)
        {
            if (path == null || intent.Action != Android.Provider.MediaStore.ActionImageCapture)
                return path == null ? null : new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(path)));
            File.Copy(path, ((Android.Net.Uri)intent.Extras.Get(Android.Provider.MediaStore.ExtraOutput)).Path, true);
            return null;
        }

        private static void DeliverResult(Activity caller, Fragment fragment, int requestCode, Result resultCode, Intent data)
        {
            if (fragment != null)
                fragment.OnActivityResult(requestCode, resultCode, data);
            else
                caller.PerformActivityResult(requestCode, resultCode, data);
        }
    }
}

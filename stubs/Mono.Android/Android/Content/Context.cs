// Stand-in for Android.Content.Context / ContextWrapper (Mono.Android): resources, preferences,
// starting activities and services, system services and the app's storage folders.
using System;
using Android.Content.PM;
using Android.Content.Res;
using DeviceShell;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string VibratorService = "vibrator";
        public const string NotificationService = "notification";
        public const string ConnectivityService = "connectivity";
        public const string LocationService = "location";
        public const string AudioService = "audio";
        public const string WindowService = "window";
        public const string NfcService = "nfc";

        protected Context()
        {
        }

        /// <summary>
        /// The Java reference and ownership are ignored, so no Java object is wrapped, unlike
        /// Mono.Android, where this constructor binds to the given handle.
        /// </summary>
        protected Context(IntPtr javaReference, Runtime.JniHandleOwnership transfer)
        {
        }

        public virtual Context ApplicationContext => (Context)Device.Application ?? this;

        public virtual Resources Resources => Device.Resources;

        public virtual string PackageName => Device.Resources.PackageName;

        public virtual PackageManager PackageManager => new PackageManager();

        public virtual ContentResolver ContentResolver => new ContentResolver();

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public virtual void StartActivity(Intent intent) => Device.StartActivity(this, null, intent, -1);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        /// <summary>No broadcast receiver is registered on this device, so a broadcast reaches no one.</summary>
        public virtual void SendBroadcast(Intent intent)
        {
        }

        public virtual Java.Lang.Object GetSystemService(string name) => Device.GetSystemService(this, name);

        public virtual ComponentName StartService(Intent service) => RunningServices.Start(service);

        public virtual bool StopService(Intent service) => RunningServices.Stop(service);

        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => RunningServices.Bind(service, conn, flags);

        public virtual void UnbindService(IServiceConnection conn) => RunningServices.Unbind(conn);
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        protected ContextWrapper(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

    }
}

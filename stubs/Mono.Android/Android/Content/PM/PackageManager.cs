// Stand-in for Android.Content.PM (Mono.Android): the package manager (the app's own package,
// read from its manifest; the camera and other apps are the shell's) and the manifest enums the
// attributes use.
using System.Collections.Generic;
using System.Linq;

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        Locked = 14,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [System.Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MatchDefaultOnly = 65536,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long LongVersionCode => VersionCode;
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string Name { get; set; }
    }

    public class NameNotFoundException : Java.Lang.Exception
    {
        public NameNotFoundException(string name) : base(name)
        {
        }
    }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureCamera = "android.hardware.camera";

        /// <summary>Only the app's own package is installed; its version comes from its manifest.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var resources = DeviceShell.Device.Resources;
            if (packageName != resources.PackageName)
                throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = packageName, VersionName = resources.VersionName, VersionCode = resources.VersionCode };
        }

        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

        /// <summary>The camera is the shell's pick command.</summary>
        public bool HasSystemFeature(string name) => name == FeatureCamera;

        /// <summary>The activity that handles the intent: the app's own one it names, else the other app the shell stands in for (it lists the intent as outside the app).</summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => new List<ResolveInfo>
        {
            new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = intent.Component?.Type != null ? DeviceShell.Device.Resources.PackageName : "shell", Name = intent.ToString() } },
        };
    }
}

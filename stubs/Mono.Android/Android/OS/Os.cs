// Stand-in for Android.OS (Mono.Android): the UI loop (Looper, Handler), the device's build
// information, external storage and the small service types the app names.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.OS
{
    /// <summary>The UI thread's message queue: work posted from any thread runs when the loop drains it.</summary>
    public class Looper : Java.Lang.Object
    {
        private static Looper mainLooper;
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        private Looper(Thread thread)
        {
            Thread = thread;
        }

        public static Looper MainLooper => mainLooper;

        public Thread Thread { get; }

        public static Looper MyLooper() => mainLooper != null && mainLooper.Thread == Thread.CurrentThread ? mainLooper : null;

        /// <summary>Makes the calling thread the UI thread.</summary>
        public static void PrepareMainLooper()
        {
            mainLooper = new Looper(Thread.CurrentThread);
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(mainLooper));
        }

        internal bool IsCurrentThread => Thread == Thread.CurrentThread;

        internal void Enqueue(Action action) => queue.Add(action);

        /// <summary>Runs queued work until the queue stays empty for quietMilliseconds; true when anything ran.</summary>
        public bool RunPending(int quietMilliseconds = 0)
        {
            var ran = false;
            while (queue.TryTake(out var action, quietMilliseconds))
            {
                ran = true;
                action();
            }

            return ran;
        }
    }

    internal class LooperSynchronizationContext : SynchronizationContext
    {
        private readonly Looper looper;

        public LooperSynchronizationContext(Looper looper)
        {
            this.looper = looper;
        }

        public override void Post(SendOrPostCallback d, object state) => looper.Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread)
            {
                d(state);
                return;
            }

            using (var done = new ManualResetEventSlim())
            {
                looper.Enqueue(() =>
                {
                    try
                    {
                        d(state);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper looper;

        public Handler() : this(Looper.MainLooper)
        {
        }

        public Handler(Looper looper)
        {
            // A null looper falls back to MainLooper here; Android's Handler throws.
            this.looper = looper ?? Looper.MainLooper;
        }

        public bool Post(Action action)
        {
            looper.Enqueue(action);
            return true;
        }
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
        R = 30,
    }

    public static class Build
    {
        public static string Manufacturer => "Desktop";

        public static string Model => "DeviceShell";

        public static class VERSION
        {
            /// <summary>
            /// Always Q (29) here; a device reports its installed version.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;

            public static string Release => "10";
        }
    }

    /// <summary>External storage is a folder of the device shell (see DeviceShell.Device.StorageRoot).</summary>
    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDocuments = "Documents";
        public const string DirectoryDownloads = "Download";
        public const string DirectoryDcim = "DCIM";

        public static Java.IO.File ExternalStorageDirectory => DeviceShell.Device.StorageDir("sdcard");

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(ExternalStorageDirectory, type);

        /// <summary>
        /// Always true here; on Android it depends on the all-files access permission.
        /// </summary>
        public static bool IsExternalStorageManager => true;

        public static string ExternalStorageState => "mounted";
    }

    public class Vibrator : Java.Lang.Object
    {
        public bool HasVibrator => false;

        public void Vibrate(long milliseconds)
        {
        }
    }

    public interface IBinder : Runtime.IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }
}

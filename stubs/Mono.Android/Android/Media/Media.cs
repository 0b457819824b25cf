// Stand-in for Android.Media (Mono.Android): SoundPool (this device has no speaker: sounds load
// and play silently), ExifInterface (the orientation of photos, none recorded here) and the enums.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Media
{
    public enum Stream
    {
        Music = 3,
        Notification = 5,
    }

    public enum Orientation
    {
        Undefined = 0,
        Normal = 1,
        Rotate180 = 3,
        Rotate90 = 6,
        Rotate270 = 8,
    }

    public class SoundPool : Java.Lang.Object
    {
        private int next;

        public SoundPool(int maxStreams, Stream streamType, int srcQuality)
        {
        }

        public event EventHandler<LoadCompleteEventArgs> LoadComplete;

        public int Load(Context context, int resId, int priority)
        {
            var sampleId = ++next;
            DeviceShell.Device.Post(() => LoadComplete?.Invoke(this, new LoadCompleteEventArgs(this, sampleId, 0)));
            return sampleId;
        }

        public int Play(int soundId, float leftVolume, float rightVolume, int priority, int loop, float rate) => soundId;

        public void Release()
        {
        }

        public class LoadCompleteEventArgs : EventArgs
        {
            public LoadCompleteEventArgs(SoundPool soundPool, int sampleId, int status)
            {
                SoundPool = soundPool;
                SampleId = sampleId;
                Status = status;
            }

            public SoundPool SoundPool { get; }

            public int SampleId { get; }

            public int Status { get; }
        }
    }

    /// <summary>A photo's EXIF tags, kept per file for this run.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        private static readonly Dictionary<string, Dictionary<string, string>> Tags = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, string> tags;

        public ExifInterface(string filename)
        {
            lock (Tags)
            {
                if (!Tags.TryGetValue(filename, out tags))
                    Tags[filename] = tags = new Dictionary<string, string>();
            }
        }

        public string GetAttribute(string tag) => tags.TryGetValue(tag, out var value) ? value : null;

        public int GetAttributeInt(string tag, int defaultValue) => int.TryParse(GetAttribute(tag), out var value) ? value : defaultValue;

        public void SetAttribute(string tag, string value) => tags[tag] = value;

        public void SaveAttributes()
        {
        }
    }
}

// Stand-in for Android.OS.Bundle and BaseBundle (Mono.Android): a map of typed values.
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(int capacity)
        {
        }

        public Bundle(Bundle other)
        {
            if (other != null)
                PutAll(other);
        }

        public bool ContainsKey(string key) => key != null && Values.ContainsKey(key);

        public void Remove(string key) => Values.Remove(key);

        public void PutAll(Bundle other)
        {
            foreach (var pair in other.Values)
                Values[pair.Key] = pair.Value;
        }

        public object Get(string key) => key != null && Values.TryGetValue(key, out var value) ? value : null;

        internal T GetValue<T>(string key, T defaultValue) => Get(key) is T value ? value : defaultValue;

        /// <summary>
        /// A null key throws ArgumentNullException here, where Android's Bundle accepts null keys.
        /// </summary>
        internal void Put(string key, object value) => Values[key] = value;

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutLong(string key, long value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutDouble(string key, double value) => Put(key, value);
        public void PutStringArray(string key, string[] value) => Put(key, value);
        public void PutIntArray(string key, int[] value) => Put(key, value);

        public string GetString(string key) => GetValue<string>(key, null);
        public string GetString(string key, string defaultValue) => GetValue(key, defaultValue);
        public int GetInt(string key, int defaultValue = 0) => GetValue(key, defaultValue);
        public long GetLong(string key, long defaultValue = 0) => GetValue(key, defaultValue);
        public bool GetBoolean(string key, bool defaultValue = false) => GetValue(key, defaultValue);
        public double GetDouble(string key, double defaultValue = 0) => GetValue(key, defaultValue);
        public byte[] GetByteArray(string key) => GetValue<byte[]>(key, null);
        public string[] GetStringArray(string key) => GetValue<string[]>(key, null);
        public int[] GetIntArray(string key) => GetValue<int[]>(key, null);
        public double[] GetDoubleArray(string key) => GetValue<double[]>(key, null);
    }

    public interface IParcelable : Runtime.IJavaObject
    {
        int DescribeContents();
        void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
    }

    public interface IParcelableCreator : Runtime.IJavaObject
    {
        Java.Lang.Object CreateFromParcel(Parcel source);
        Java.Lang.Object[] NewArray(int size);
    }

    public enum ParcelableWriteFlags
    {
        None = 0,
        ReturnValue = 1,
    }

    /// <summary>A queue of written values read back in the same order.</summary>
    public class Parcel : Java.Lang.Object
    {
        private readonly List<object> values = new List<object>();
        private int position;

        public static Parcel Obtain() => new Parcel();

        public void WriteByte(sbyte value) => values.Add(value);

        public void WriteString(string value) => values.Add(value);

        private T Next<T>() => position < values.Count && values[position++] is T value ? value : default(T);

        public sbyte ReadByte() => Next<sbyte>();

        public string ReadString() => Next<string>();

        public void Recycle()
        {
        }
    }
}

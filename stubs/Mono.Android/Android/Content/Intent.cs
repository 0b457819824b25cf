// Stand-in for Android.Content.Intent, ComponentName and ActivityFlags (Mono.Android): what to
// start, with its extras.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        ClearWhenTaskReset = 0x80000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
        ClearTop = 0x4000000,
        NoHistory = 0x40000000,
        ClearTask = 0x8000,
    }

    public class ComponentName : Java.Lang.Object
    {
        /// <summary>
        /// After this constructor ClassName stays null and only Type is kept. Android's
        /// ComponentName built from a context and a class fills in the class name.
        /// </summary>
        public ComponentName(Context context, Type type)
        {
            Type = type;
            PackageName = context?.PackageName;
        }

        public ComponentName(string packageName, string className)
        {
            PackageName = packageName;
            ClassName = className;
        }

        public Type Type { get; }

        public string PackageName { get; }

        public string ClassName { get; private set; }

        /// <summary>
        /// This returns only the type's full name, or else the class name. Android's
        /// ComponentName.toString gives the ComponentInfo{package/class} form.
        /// </summary>
        public override string ToString() => Type?.FullName ?? ClassName;
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        private readonly List<string> categories = new List<string>();
        private Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        public Intent(Intent other)
        {
            Action = other.Action;
            Data = other.Data;
            Type = other.Type;
            Package = other.Package;
            Component = other.Component;
            Flags = other.Flags;
            categories.AddRange(other.categories);
            if (other.extras != null)
                extras = new Bundle(other.extras);
        }

        public string Action { get; set; }

        public Net.Uri Data { get; set; }

        public string Type { get; set; }

        public string Package { get; set; }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public ComponentName Component { get; set; }

        public ActivityFlags Flags { get; set; }

        /// <summary>A copy of the extras, or null when there are none.</summary>
        public Bundle Extras => extras == null ? null : new Bundle(extras);

        private Bundle Store => extras ?? (extras = new Bundle());

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetDataAndType(Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent AddCategory(string category)
        {
            categories.Add(category);
            return this;
        }

        public Intent PutExtras(Bundle bundle)
        {
            Store.PutAll(bundle);
            return this;
        }

        public Intent PutExtras(Intent intent)
        {
            if (intent.extras != null)
                Store.PutAll(intent.extras);
            return this;
        }

        private Intent Put(string name, object value)
        {
            Store.Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        public Intent PutExtra(string name, double value) => Put(name, value);
        public Intent PutExtra(string name, byte[] value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, int[] value) => Put(name, value);
        public Intent PutExtra(string name, double[] value) => Put(name, value);
        public Intent PutExtra(string name, Bundle value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        public void RemoveExtra(string name) => extras?.Remove(name);

        public string GetStringExtra(string name) => extras?.GetString(name);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => extras == null ? defaultValue : extras.GetLong(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => extras == null ? defaultValue : extras.GetDouble(name, defaultValue);
        public byte[] GetByteArrayExtra(string name) => extras?.GetByteArray(name);
        public string[] GetStringArrayExtra(string name) => extras?.GetStringArray(name);
        public double[] GetDoubleArrayExtra(string name) => extras?.GetDoubleArray(name);

        /// <summary>
        /// This returns the component's text, or else the action followed by a space and the data.
        /// Android's Intent.toString gives the Intent { act=... } form. An intent with no
        /// component, action or data yields an empty string here.
        /// </summary>
        public override string ToString() => Component != null ? Component.ToString() : (Action + (Data != null ? " " + Data : string.Empty));
    }
}

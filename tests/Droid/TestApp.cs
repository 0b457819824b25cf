/*
 * A minimal two-activity app for the device shell tests. WriteResources writes the layout and
 * string XML the shell reads, and TestResource gives the matching constant ids by name. Each
 * lifecycle override shown appends a tag to the static Lifecycle list so tests can check call
 * order. StartActivity opens SecondActivity for a result only once the box is ticked, and passes
 * on the typed name. SecondActivity greets that name; when its dialog's Yes is chosen it returns
 * "yes" and finishes, and StartActivity shows the answer as a toast.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;

namespace elsaRa.Mobile.Tests.Droid
{
    /// <summary>
    /// A tiny app for the device shell tests: two activities, its resource ids and its layouts
    /// (written to a folder by <see cref="TestApp.WriteResources"/>).
    /// </summary>
    internal static class TestApp
    {
        /// <summary>
        /// Static and shared by every test, and nothing here clears it; a test must empty it before
        /// starting the shell.
        /// </summary>
        public static readonly List<string> Lifecycle = new List<string>();

        /// <summary>
        /// Creates the layout and values subfolders, which is harmless if they exist, and
        /// overwrites the three XML files on every call.
        /// </summary>
        public static void WriteResources(string directory)
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(directory, "layout"));
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(directory, "values"));
            // Each @+id name must match a TestResource.Id constant, and each file name a
            // TestResource.Layout constant. btnGo takes its text from the "Go" string in
            // strings.xml.
            System.IO.File.WriteAllText(System.IO.Path.Combine(directory, "layout", "Start.xml"),
                @"<LinearLayout xmlns:android=""http://schemas.android.com/apk/res/android"" android:orientation=""vertical"">
                    <EditText android:id=""@+id/txtName"" android:hint=""Name"" />
                    <CheckBox android:id=""@+id/chkAgree"" android:text=""I agree"" />
                    <Button android:id=""@+id/btnGo"" android:text=""@string/Go"" />
                    <ListView android:id=""@+id/lstItems"" />
                  </LinearLayout>");
            System.IO.File.WriteAllText(System.IO.Path.Combine(directory, "layout", "Second.xml"),
                @"<LinearLayout xmlns:android=""http://schemas.android.com/apk/res/android"">
                    <TextView android:id=""@+id/txtGreeting"" />
                    <Button android:id=""@+id/btnOk"" android:text=""OK"" />
                  </LinearLayout>");
            System.IO.File.WriteAllText(System.IO.Path.Combine(directory, "values", "strings.xml"),
                @"<resources><string name=""Go"">Go</string></resources>");
        }
    }

    /// <summary>
    /// The ids the activities pass to SetContentView and FindViewById; they pair with the XML only
    /// by name.
    /// </summary>
    internal class TestResource
    {
        public class Id
        {
            public const int txtName = 0x7f010001;
            public const int chkAgree = 0x7f010002;
            public const int btnGo = 0x7f010003;
            public const int lstItems = 0x7f010004;
            public const int txtGreeting = 0x7f010005;
            public const int btnOk = 0x7f010006;
        }

        public class Layout
        {
            public const int Start = 0x7f020001;
            public const int Second = 0x7f020002;
        }

        public class String
        {
            public const int Go = 0x7f030001;
        }
    }

    [Application]
    internal class TestApplication : Application
    {
        /// <summary>
        /// An Application subclass needs this JNI handle constructor so the runtime can create it.
        /// </summary>
        public TestApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            TestApp.Lifecycle.Add("App.OnCreate");
        }
    }

    [Activity(MainLauncher = true, Label = "Start")]
    internal class StartActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            TestApp.Lifecycle.Add("Start.OnCreate");
            SetContentView(TestResource.Layout.Start);
            // The click handler captures the items array, so e.Position indexes straight into it:
            // position 1 gives "Picked Beta".
            var items = new[] { "Alpha", "Beta" };
            var list = FindViewById<ListView>(TestResource.Id.lstItems);
            list.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, items);
            list.ItemClick += (sender, e) => Toast.MakeText(this, "Picked " + items[e.Position], ToastLength.Short).Show();
            FindViewById<Button>(TestResource.Id.btnGo).Click += (sender, e) =>
            {
                // If the box is unticked, the click only toasts and returns, and nothing is
                // started or logged.
                if (!FindViewById<CheckBox>(TestResource.Id.chkAgree).Checked)
                {
                    Toast.MakeText(this, "Please agree", ToastLength.Short).Show();
                    return;
                }

                var intent = new Intent(this, typeof(SecondActivity));
                intent.PutExtra("Name", FindViewById<EditText>(TestResource.Id.txtName).Text);
                // OnActivityResult acts only on request code 1, so the code sent here must match.
                StartActivityForResult(intent, 1);
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            TestApp.Lifecycle.Add("Start.OnResume");
        }

        protected override void OnPause()
        {
            base.OnPause();
            TestApp.Lifecycle.Add("Start.OnPause");
        }

        protected override void OnStop()
        {
            base.OnStop();
            TestApp.Lifecycle.Add("Start.OnStop");
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            TestApp.Lifecycle.Add("Start.OnActivityResult");
            // A result with another code, or a cancel such as backing out of Second, is still
            // logged but shows no toast.
            if (requestCode == 1 && resultCode == Result.Ok)
                Toast.MakeText(this, "Answer " + data.GetStringExtra("Answer"), ToastLength.Short).Show();
        }
    }

    [Activity(Label = "Second")]
    internal class SecondActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            TestApp.Lifecycle.Add("Second.OnCreate");
            SetContentView(TestResource.Layout.Second);
            // If the "Name" extra were missing, GetStringExtra returns null, and concatenation
            // gives just "Hello ".
            FindViewById<TextView>(TestResource.Id.txtGreeting).Text = "Hello " + Intent.GetStringExtra("Name");
            FindViewById<Button>(TestResource.Id.btnOk).Click += (sender, e) =>
            {
                new AlertDialog.Builder(this)
                    .SetMessage("Sure?")
                    .SetPositiveButton("Yes", (s, a) =>
                    {
                        // The result must be set before Finish, or StartActivity would not receive
                        // Ok. Choosing No only closes the dialog.
                        SetResult(Result.Ok, new Intent().PutExtra("Answer", "yes"));
                        Finish();
                    })
                    .SetNegativeButton("No", (s, a) => { })
                    .Show();
            };
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            TestApp.Lifecycle.Add("Second.OnDestroy");
        }
    }
}

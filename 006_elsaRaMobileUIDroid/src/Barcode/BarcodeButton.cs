namespace elsaRa.Mobile.UI.Droid.Barcode
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Util;
    using Android.Views;

    using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
    using elsaRa.Mobile.UI.Droid.Support;

    using ZXing.Mobile;

    using Console = System.Console;
    using ErrorDatabaseWrapper = elsaRa.Mobile.AppBusinessServices.ErrorManagement.ErrorDatabaseWrapper;

    /// <summary>
    /// A button that can be clicked to perform a barcode scan
    /// </summary>
    internal class BarcodeButton : Android.Widget.ImageButton
    {
        #region Constants
        /// <summary>
        /// The key name for the barcode scanning result.
        /// </summary>
        public const string ScanResultKey = "SCAN_RESULT";

        /// <summary>
        /// The default barcode QR code scanner package.
        /// </summary>
        private const string BarcodeScannerPackage = "com.google.zxing.client.android";
        #endregion

        #region Public Fields
        /// <summary>
        /// Handles receiving the event when a barcode has been scanned
        /// </summary>
        /// <param name="sender"> The object sending the event. </param>
        /// <param name="data"> The event scan data. </param>
        public delegate void ScanEventHandler(object sender, BarcodeEventArgs data);
        #endregion

        #region Public Events
        /// <summary>
        /// Occurs when a barcode has been scanned.
        /// </summary>
        public event ScanEventHandler ScanEvent;

        #endregion

        #region Private Fields

        /// <summary>
        /// The target bar code apps that this button can use to perform the barcode scan.
        /// </summary>
        private readonly List<String> targetApplications = new List<string>
                                   {
                                      BarcodeScannerPackage,
                                      "com.srowen.bs.android",
                                      "com.srowen.bs.android.simple"
                                   };

        /// <summary>
        /// The fragment to get the scanner intent result back
        /// </summary>
        private Fragment fragment;

        /// <summary>
        /// The scan request code to indicate that this Button requested the scanning.
        /// </summary>
        private int scanRequestCode = -1;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BarcodeButton" /> class.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        public BarcodeButton(Android.Content.Context context)
            : this(context, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BarcodeButton" /> class.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="attrs">
        /// The attrs.
        /// </param>
        public BarcodeButton(Android.Content.Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BarcodeButton" /> class.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="attrs">
        /// The attrs.
        /// </param>
        /// <param name="defStyle">
        /// The definition Style.
        /// </param>
        /// <exception cref="ArgumentException">
        /// </exception>
        public BarcodeButton(Android.Content.Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            // Every launch below casts Context to Activity, so any other context is rejected up
            // front rather than failing at the first click.
            if (!(Context is Activity))
            {
                throw new ArgumentException("Context must be an activity.");
            }

            // Background and image are fixed here, so any image set in layout attributes is
            // replaced.
            SetBackgroundResource(Resource.Drawable.BarcodeBackground);
            SetImageResource(Resource.Drawable.barcode);

            // The button wires its own click; callers only subscribe to ScanEvent and supply a
            // request code.
            Click += BarcodeButton_Click;
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Setups the scanner.
        /// </summary>
        /// <param name="fragment">A fragment.</param>
        /// <param name="scanRequestCode">The scan request code.</param>
        public void SetupScanner(Fragment fragment, int scanRequestCode)
        {
            // When a fragment is set, scan results come back through that fragment's
            // OnActivityResult rather than the activity's.
            this.fragment = fragment;
            // The owner must pass a result back to HandleBarcode when this code matches; the
            // default of -1 is used if setup is never called.
            this.scanRequestCode = scanRequestCode;
        }

        /// <summary>
        /// Setups the scanner.
        /// </summary>
        /// <param name="scanRequestCode">The scan request code.</param>
        public void SetupScanner(int scanRequestCode)
        {
            // Leaves any fragment set earlier in place, so results keep going to that fragment.
            this.scanRequestCode = scanRequestCode;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Handles barcode scan result.
        /// </summary>
        /// <param name="resultCode">OK if the result is as expected.</param>
        /// <param name="intent">The barcode scan results as an Android Intent.</param>
        internal void HandleBarcode(Result resultCode, Intent intent)
        {
            // Cancelled or failed scans are dropped without raising ScanEvent.
            if (resultCode != Result.Ok)
            {
                return;
            }

            var lastScan = intent.GetStringExtra(ScanResultKey);
            // Surrounding whitespace from the scanner app is removed so searches match the bare
            // code.
            lastScan = lastScan.Trim();

            if (ScanEvent != null)
            {
                ScanEvent(this, new BarcodeEventArgs { BarcodeData = lastScan });
            }
        }

        /// <summary>
        /// Handles the Click event of the BarcodeButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private async void BarcodeButton_Click(object sender, EventArgs e)
        {
            await DoBarcodeAsync();
        }

        /// <summary>
        /// Performs an internal barcode scan using the ZXing and MobileBarcodeScanner
        /// libraries
        /// </summary>
        /// <returns>An awaitable task</returns>
        private async Task ScannerAsync()
        {
            // Built-in camera path, used only when no listed scanner app is installed.
            MobileBarcodeScanner barcodeScanner = new MobileBarcodeScanner();

            var result = await barcodeScanner.Scan();

            // A null result means the user backed out or the scan failed; it is logged, not
            // raised.
            if (result != null)
            {
                if (ScanEvent != null)
                {
                    // Subscribers hear the result here at once, so the fragment route below is
                    // taken only when there are none.
                    ScanEvent(this, new BarcodeEventArgs { BarcodeData = result.Text });
                }

                Console.WriteLine("Scanned Barcode: " + result.Text);

                if (fragment != null && ScanEvent == null)
                {
                    // The result is sent through a dummy activity only so that the fragment's own
                    // OnActivityResult receives it, the same as with the external-app path.
                    var tempIntent = new Intent(((Activity)Context), typeof(DummyBarcodeActivity));
                    tempIntent.PutExtra(ScanResultKey, result.Text);
                    fragment.StartActivityForResult(tempIntent, scanRequestCode);
                }
            }
            else
            {
                // Logged to the app's error store, which shows it in the error log screen.
                ErrorDatabaseWrapper.ManualLog(
                    "Error Scanning Barcode",
                    "Exception: Scanner failed, please try again");
            }
        }

        /// <summary>
        /// Starts a barcode read.
        /// </summary>
        /// <returns>An awaitable task</returns>
        private async Task DoBarcodeAsync()
        {
            // The action string is the one the listed scanner apps respond to.
            Intent intent = new Intent("com.google.zxing.client.android.SCAN");
            intent.AddCategory(Intent.CategoryDefault);

            // A null return means none of the listed packages can handle the intent.
            var targetAppPackage = FindTargetAppPackage(intent);
            if (targetAppPackage == null)
            {
                // Using Xamarin Android Components
                MobileBarcodeScanner.Initialize(((Activity)Context).Application);
                await ScannerAsync();
                return;
            }

            // Pinning the package stops the system chooser from offering unrelated apps that also
            // accept the action.
            intent.SetPackage(targetAppPackage);
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.ClearWhenTaskReset);

            // Without a fragment the result goes to the hosting activity, which must forward it to
            // HandleBarcode.
            if (fragment == null)
            {
                ((Activity)Context).StartActivityForResult(intent, scanRequestCode);
            }
            else
            {
                fragment.StartActivityForResult(intent, scanRequestCode);
            }
        }

        /// <summary>
        /// Finds the target application package.
        /// </summary>
        /// <param name="intent">The intent.</param>
        /// <returns>The name of the application or null if no application was found</returns>
        private string FindTargetAppPackage(Intent intent)
        {
            var pm = Context.PackageManager;
            var flags = PackageInfoFlags.MatchDefaultOnly;
            // MatchDefaultOnly matches the CategoryDefault added to the intent, so only activities
            // that accept an implicit start are listed.
            var list = pm.QueryIntentActivities(intent, flags);
            if (list != null)
            {
                foreach (var info in list)
                {
                    var pkg = info.ActivityInfo.PackageName;
                    // The first installed app in the system's order that is on the allowed list
                    // wins.
                    if (targetApplications.Contains(pkg))
                    {
                        return pkg;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Shows the download dialog.
        /// </summary>
        private void ShowDownloadDialog()
        {
            // The OK handler does nothing; the dialog is only informational.
            DialogHelper.ShowOK(
                Context, 
                Resources.GetString(Resource.String.ScanBarcodeApp), 
                Resources.GetString(Resource.String.ScanNoApp), 
                (o, args) =>
                    {
                    });
        }
        #endregion

        /// <summary>
        /// Provides data for the barcode events.
        /// </summary>
        public class BarcodeEventArgs : EventArgs
        {
            #region Public Properties

            /// <summary>
            /// Gets or sets the barcode data.
            /// </summary>
            /// <value>The barcode data.</value>
            public string BarcodeData { get; set; }
            #endregion
        }

        /// <summary>
        /// A Dummy activity to receive onActivityResult call. This is used to avoid updating the fragment using the parent activity
        /// as this is done through the fragments.
        /// </summary>
        [Activity(Label = "DummyBarcodeActivity", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
        internal class DummyBarcodeActivity : ActivityBase
        {
            #region Private methods
            /// <summary>
            /// Set the result back up when onCreate.
            /// </summary>
            private void SetupResult()
            {
                // Hands the scanned text straight back with an OK result and closes, so this
                // activity is never seen.
                var resultIntent = new Intent();
                resultIntent.PutExtra(ScanResultKey, this.Intent.GetStringExtra(ScanResultKey));
                this.SetResult(Result.Ok, resultIntent);
                this.Finish();
            }
            #endregion

            #region Methods

            /// <summary>
            /// Called when [create].
            /// </summary>
            /// <param name="bundle">The bundle.</param>
            protected override void OnCreate(Bundle bundle)
            {
                base.OnCreate(bundle);
                this.SetupResult();
            }
            #endregion
        }
    }
}

namespace elsaRa.Mobile.UI.Droid.NfcSupport
{
    using System;

    using Android.App;
    using Android.Content;
    using Android.Nfc;
    using Android.Nfc.Tech;
    using Android.OS;
    using Android.Util;
    using Android.Widget;

    using elsaRa.Mobile.Interfaces;
    using elsaRa.Mobile.UI.Droid.Search;

    using Java.Lang;

    using BitConverter = System.BitConverter;
    using Encoding = System.Text.Encoding;
    using Exception = System.Exception;
    using Object = Java.Lang.Object;
    using String = System.String;
    using Type = System.Type;

    /// <summary>
    /// Contains common NFC functionality
    /// </summary>
    public class NfcTools
    {
        /// <summary>
        /// Manages the NFC adapter reader mode by handling the enabling and disabling the use of NFC
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="enable">enable or disable the NFC</param>
        /// <param name="searchBase">The search base.</param>
        /// <param name="fragment">The fragment.</param>
        internal static void ManageNfcAdapterReaderMode(Activity activity, bool enable, SearchBase searchBase, Fragment fragment)
        {
            // A single entry point so fragments can toggle reader mode with one flag.
            if (enable)
            {
                EnableNfcAdapterReaderMode(activity, searchBase, fragment);
            }
            else
            {
                DisableNfcAdapterReaderMode(activity);
            }
        }

        /// <summary>
        /// Enable the NFC Adapter Reader Mode
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="searchBase">The search base.</param>
        /// <param name="fragment">The fragment.</param>
        internal static void EnableNfcAdapterReaderMode(
            Activity activity,
            SearchBase searchBase, 
            Fragment fragment)
        {
            // A null search box means the screen has no NFC target, so reader mode stays as it is.
            if (searchBase != null && DeviceCompatible())
            {
                // The wrapper forwards searches to the original box, so tag text runs the same
                // search as typed text.
                NfcAdapter.IReaderCallback nfcSearchBase = new NfcSearchbase(searchBase);
                EnableNfcAdapterReaderMode(activity, nfcSearchBase, fragment);
            }
        }

        /// <summary>
        /// Enabled the NFC Adapter Reader Mode
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="searchBase">The search base.</param>
        /// <param name="fragment">The fragment.</param>
        internal static void EnableNfcAdapterReaderMode(
            Activity activity,
            NfcAdapter.IReaderCallback searchBase,
            Fragment fragment)
        {
            // Any missing input is a silent no-op so lifecycle callers need no checks of their
            // own.
            if (activity == null || searchBase == null || !DeviceCompatible())
            {
                return;
            }

            var adapter = NfcAdapter.GetDefaultAdapter(activity);
            
            // A null adapter means the device has no NFC hardware.
            if (adapter == null)
            {
                return;
            }

            var multiTabActivity = activity as IMultiFragmentActivity;

            // In multi-tab activities only the visible tab may take over the reader, so hidden
            // tabs cannot steal tags.
            if (multiTabActivity != null && 
                multiTabActivity.ActiveFragment != fragment)
            {
                return;
            }

            // All listed tag technologies are accepted, and tags are routed only to this callback
            // while the activity is in front.
            adapter.EnableReaderMode(
                activity,
                searchBase,
                NfcReaderFlags.NfcA | NfcReaderFlags.NfcB | NfcReaderFlags.NfcF | NfcReaderFlags.NfcV | NfcReaderFlags.NfcBarcode,
                null);
        }

        /// <summary>
        /// Disables the NFC Adapter Reader Mode
        /// </summary>
        /// <param name="activity">The activity.</param>
        public static void DisableNfcAdapterReaderMode(Activity activity)
        {
            // Safe to call repeatedly or on devices without NFC; it then does nothing.
            if (activity == null || !DeviceCompatible())
            {
                return;
            }

            var adapter = NfcAdapter.GetDefaultAdapter(activity);
            if (adapter == null)
            {
                return;
            }

            adapter.DisableReaderMode(activity);
        }

        /// <summary>
        /// Devices the compatible.
        /// </summary>
        /// <returns>True if the device is compatible with NFC.</returns>
        public static bool DeviceCompatible()
        {
            // Reader mode calls need API level 19 (KitKat) or higher.
            return Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat;
        }

        /// <summary>
        /// A Wrapper class of type SearchBase for use in the NfcTagDiscovered
        /// </summary>
        internal class NfcSearchbase : SearchBase, NfcAdapter.IReaderCallback
        {
            /// <summary>
            /// The wrapped delegate for the search to be performed
            /// </summary>
            private readonly Func<string, bool, bool> wrappedClassDoSearch;

            /// <summary>
            /// Initializes a new instance of the <see cref="NfcSearchbase"/> class.
            /// </summary>
            /// <param name="searchBase">The search base.</param>
            public NfcSearchbase(SearchBase searchBase)
                : base(searchBase.Context, searchBase.AttributeSet)
            {
                // Only the search delegate is kept, so the wrapped box's own settings do not
                // follow into this wrapper.
                this.wrappedClassDoSearch = searchBase.DoSearch;
            }

            /// <summary>
            /// Gets the not found text.
            /// </summary>
            /// <value>The not found text.</value>
            internal override string NotFoundText
            {
                // An empty text means no toast is shown when a tag does not match.
                get
                {
                    // Do not display a toast indicating the barcode is not recognised
                    return String.Empty;
                }
            }

            /// <summary>
            /// Handle the NFC Tag after it has been discovered
            /// </summary>
            /// <param name="tag"> The NFC Device Tag </param>
            public void OnTagDiscovered(Tag tag)
            {
                // Without a parent activity there is no UI thread to post the result to.
                if (ParentActivity == null)
                {
                    return;
                }

                string tagText = string.Empty;

                if (tag.TryGetText(ref tagText))
                {
                    // Tag callbacks arrive on a background thread, so view updates are posted to
                    // the UI thread.
                    ParentActivity.RunOnUiThread(
                        () =>
                            {
                                Text = tagText;
                                TxtSearch.Text = tagText;
                                // Passing true forces the search even when configured search
                                // settings would otherwise skip it.
                                StartSearch(true, true);
                            });
                }
            }

            /// <summary>
            /// Wraps the do search.
            /// </summary>
            /// <param name="searchText">The search text.</param>
            /// <param name="overrideConfiguredSearch">override the global search settings.</param>
            /// <returns>True if search successful</returns>
            internal override bool DoSearch(string searchText, bool overrideConfiguredSearch = false)
            {
                return this.wrappedClassDoSearch.Invoke(searchText, overrideConfiguredSearch);
            }
        }
    }
}

namespace elsaRa.Mobile.UI.Droid.NfcSupport
{
    using Android.App;

    using elsaRa.Mobile.Interfaces;
    using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

    /// <summary>
    /// A activity that supports multiple tabs. Used to track the current tab
    /// for NFC scanning.
    /// </summary>
    internal class MultiTabActivityBase : ActivityBase, IMultiFragmentActivity
    {
        /// <summary>
        /// Gets the active fragment.
        /// </summary>
        /// <value>The active fragment.</value>
        public Fragment ActiveFragment { get; private set; }
        
        /// <summary>
        /// Active fragment changed.
        /// </summary>
        /// <param name="fragment">The fragment.</param>
        public void ActiveFragmentChanged(Fragment fragment)
        {
            // Stored before enabling NFC because EnableNfcAdapterReaderMode skips any fragment
            // that is not the active one.
            ActiveFragment = fragment;

            if (Session.MobileSystemOptions.EnableNfc)
            {
                var nfcFragment = fragment as INfcFragment;
                if (nfcFragment != null)
                {
                    // Only enabled here; turning reader mode off is left to the fragments'
                    // OnPause.
                    nfcFragment.SetNfcAdapterReaderMode(true);
                }
            }
        }
    }
}

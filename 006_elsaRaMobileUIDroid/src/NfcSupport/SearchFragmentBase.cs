namespace elsaRa.Mobile.UI.Droid.NfcSupport
{
    using Android.App;
    using Android.OS;
    using Android.Views;

    using elsaRa.Mobile.Core;
    using elsaRa.Mobile.Interfaces;
    using elsaRa.Mobile.UI.Droid.Search;

    /// <summary>
    /// Support for NFC scanning in a fragment.
    /// </summary>
    /// <typeparam name="TSearchItem">The type of the search item.</typeparam>
    internal abstract class SearchFragmentBase<TSearchItem> : Fragment, INfcFragment 
        where TSearchItem : SearchBase
    {
        /// <summary>
        /// The search item
        /// </summary>
        protected TSearchItem serItem;

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <value>
        /// The session.
        /// </value>
        public Session Session
        {
            get
            {
                return SessionLocator.GetSession(false);
            }
        }

        #region Public Methods and Operators

        /// <summary>
        /// Sets the NFC adapter reader mode.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        public void SetNfcAdapterReaderMode(bool enable)
        {
            // Called by MultiTabActivityBase when this fragment becomes the active tab.
            NfcTools.ManageNfcAdapterReaderMode(Activity, enable, this.serItem, this);
        }
        #endregion

        /// <summary>
        /// Called when the Fragment is visible to the user.  This is generally
        /// tied to <see cref="M:Android.App.Activity.OnResume" /> of the containing
        /// Activity's lifecycle.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (this.Session.MobileSystemOptions.EnableNfc)
            {
                // Does nothing unless this fragment is the activity's active fragment.
                NfcTools.EnableNfcAdapterReaderMode(this.Activity, this.serItem, this);
            }
        }

        /// <summary>
        /// Called when the Fragment is no longer resumed.  This is generally
        /// tied to <see cref="M:Android.App.Activity.OnPause" /> of the containing
        /// Activity's lifecycle.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            if (this.Session.MobileSystemOptions.EnableNfc)
            {
                // Reader mode belongs to the activity, so this turns it off for every fragment it
                // hosts.
                NfcTools.DisableNfcAdapterReaderMode(this.Activity);
            }
        }
    }
}

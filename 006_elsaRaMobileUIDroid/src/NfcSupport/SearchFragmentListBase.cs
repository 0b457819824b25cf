namespace elsaRa.Mobile.UI.Droid.NfcSupport
{
    using Android.App;
    using Android.OS;
    using Android.Views;

    using elsaRa.Mobile.Core;
    using elsaRa.Mobile.Interfaces;
    using elsaRa.Mobile.UI.Droid.Search;

    /// <typeparam name="TSearchItem">The type of the  search item.</typeparam>
    internal abstract class SearchFragmentListBase<TSearchItem> : ListFragment, INfcFragment 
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
                // Looked up on every access, so it reflects the current session.
                return SessionLocator.GetSession(false);
            }
        }
        
        #region Overrides of Fragment

        /// <summary>
        /// Called when the Fragment is visible to the user.  This is generally
        /// tied to <see cref="M:Android.App.Activity.OnResume" /> of the containing
        /// Activity's lifecycle.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (Session.MobileSystemOptions.EnableNfc)
            {
                // Passing this lets NfcTools skip enabling when another tab is active.
                NfcTools.EnableNfcAdapterReaderMode(Activity, serItem, this);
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
            if (Session.MobileSystemOptions.EnableNfc)
            {
                // Disables for the whole activity, including any callback set up by a sibling
                // fragment.
                NfcTools.DisableNfcAdapterReaderMode(Activity);
            }
        }
        #endregion

        /// <summary>
        /// Sets the NFC adapter reader mode.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        public virtual void SetNfcAdapterReaderMode(bool enable)
        {
            // Virtual so list screens can route tags elsewhere, for example to an NfcListFragment
            // callback.
            NfcTools.ManageNfcAdapterReaderMode(Activity, enable, serItem, this);
        }
    }
}

namespace elsaRa.Mobile.UI.Droid.NfcSupport
{
    using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
    using elsaRa.Mobile.UI.Droid.Search;

    /// <summary>
    /// Enables the SearchBase implementation for the Custom ListActivityBase.
    /// </summary>
    internal abstract class SearchListActivityBase : ListActivityBase
    {
        /// <summary>
        /// The search item.
        /// </summary>
        protected SearchItem serItem;

        /// <summary>
        /// Called when [resume].
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (Session.MobileSystemOptions.EnableNfc)
            {
                // Called with a null fragment, so the active-tab check in NfcTools never blocks
                // it.
                NfcTools.EnableNfcAdapterReaderMode(this, this.serItem, null);
            }
        }

        /// <summary>
        /// Called when [pause].
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            if (Session.MobileSystemOptions.EnableNfc)
            {
                // Reader mode must be released on pause because it is bound to the foreground
                // activity.
                NfcTools.DisableNfcAdapterReaderMode(this);
            }
        }
    }
}

namespace elsaRa.Mobile.UI.Droid.NfcSupport
{
    using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
    using elsaRa.Mobile.UI.Droid.Search;

    /// <summary>
    /// Base class for NFC scanning.
    /// </summary>
    internal abstract class SearchActivityBase : ActivityBase
    {
        /// <summary>
        /// The search item.
        /// </summary>
        protected SearchItem serItem;

        protected SearchItem secondarySerItem;

        /// <summary>
        /// Called when [resume].
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (Session.MobileSystemOptions.EnableNfc)
            {
                // The second call replaces the first callback, so when a secondary box exists it
                // alone receives tags.
                NfcTools.EnableNfcAdapterReaderMode(this, this.serItem, null);
                // A null secondary box is ignored, which leaves the primary box in charge.
                NfcTools.EnableNfcAdapterReaderMode(this, this.secondarySerItem, null);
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
                NfcTools.DisableNfcAdapterReaderMode(this);
            }
        }
    }
}

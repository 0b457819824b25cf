namespace elsaRa.Mobile.UI.Droid.NfcSupport
{
    using System;
    using Android.Nfc;

    using elsaRa.Mobile.UI.Droid.Search;

    using Console = System.Console;
    using Exception = System.Exception;

    /// <summary>
    /// This is a reader callback that hands tag text to a delegate, not a fragment; the second
    /// argument is always empty.
    /// </summary>
    internal class NfcListFragment : Java.Lang.Object, NfcAdapter.IReaderCallback
    {
        /// <summary>
        /// Action to handle the processing of the NFC Tag.
        /// </summary>
        private readonly Action<string, string> processTagContents;

        /// <summary>
        /// Initializes a new instance of the <see cref="NfcListFragment"/> class.
        /// </summary>
        /// <param name="processTagContents">The process tag contents.</param>
        public NfcListFragment(Action<string, string> processTagContents)
        {
            this.processTagContents = processTagContents;
        }

        /// <summary>
        /// Called when [tag discovered].
        /// </summary>
        /// <param name="tag">The tag.</param>
        public void OnTagDiscovered(Tag tag)
        {
            string tagText = string.Empty;
            if (tag.TryGetText(ref tagText))
            {
                // Called on the NFC thread; the delegate must marshal any UI work itself.
                this.processTagContents(tagText, string.Empty);
            }
        }
    }
}

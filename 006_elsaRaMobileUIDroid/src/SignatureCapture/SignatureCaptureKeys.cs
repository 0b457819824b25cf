namespace elsaRa.Mobile.UI.Droid.SignatureCapture
{
    /// <summary>
    /// Intent extras of the signature capture screen, in both directions.
    /// </summary>
    internal static class SignatureCaptureKeys
    {
        /// <summary>The signature as PNG bytes: the one to show on the way in, the new one on the way back.</summary>
        public const string Image = "Image";

        /// <summary>The text shown above the signature.</summary>
        public const string TextKey = "TextKey";

        /// <summary>True shows the given signature without letting it be changed.</summary>
        public const string ReadOnly = "ReadOnly";
    }
}

namespace elsaRa.Mobile.Common
{
    /// <summary>
    /// The version number of this build of the app, as the server knows it. A logon result that
    /// carries another number marks the session as a version mismatch.
    /// </summary>
    public static class Version
    {
        public static readonly long ApplicationVersionNumber = 1;
    }
}

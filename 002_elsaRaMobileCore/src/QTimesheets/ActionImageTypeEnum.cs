namespace elsaRa.Mobile.Core.QTimesheets
{
    /// <summary>
    /// What an image sent with a mobile action shows; a photo taken to verify an internal job is
    /// Verify.
    /// </summary>
    public enum ActionImageTypeEnum
    {
        Verify = 0
    }
}

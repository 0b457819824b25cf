namespace elsaRa.Mobile.UI.Droid.JobCreation
{
    /// <summary>
    /// Request codes of the screens the job creation screens start for a result.
    /// </summary>
    internal enum IntentRequestCodes
    {
        JobWizard = 1
    }
}

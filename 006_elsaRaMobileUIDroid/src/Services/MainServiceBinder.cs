using Android.OS;

namespace elsaRa.Mobile.UI.Droid.Services
{
    /// <summary>
    /// Allows the activity access to the service
    /// </summary>
    class MainServiceBinder : Binder
    {
        MainService service;

        public MainServiceBinder(MainService service)
        {
            // Returned from OnBind, so the bound activity can reach this service instance
            // directly.
            this.service = service;
        }

        public MainService GetMainService()
        {
            return this.service;
        }
    }
}

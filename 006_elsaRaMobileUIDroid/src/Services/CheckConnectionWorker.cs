using System;
using System.Threading;

using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.MobileWorkingService;
using elsaRa.Mobile.UI.Droid.App;

namespace elsaRa.Mobile.UI.Droid.Services
{
    /// <summary>
    /// Asks the server whether it is available at the session's connection refresh rate, which
    /// keeps Session.Online current, and shows the offline notification while it cannot be
    /// reached. A session that logged in offline is left offline.
    /// </summary>
    class CheckConnectionWorker
    {
        private const int StopCheckInterval = 1000;

        private MainService service;
        private Session session;

        public CheckConnectionWorker(MainService service, Session session)
        {
            this.service = service;
            this.session = session;
        }

        public void Go(Func<bool> stopRequested)
        {
            while (!stopRequested() && session != null && !session.LoggedInOffline)
            {
                var availability = session.CheckServiceAvailable(session.SessionId);

                if (session.Online)
                {
                    service.ClearNotification(NotificationIdEnum.Offline);

                    if (availability == ElsaRaWebServiceAvailEnum.AvailableWithMessagesWaiting)
                    {
                        session.RaiseMessagesUpdatedEvent();
                    }
                }
                else
                {
                    service.ShowNotification(NotificationIdEnum.Offline, Resource.String.connectionStateOffline, Resource.String.OfflineNotificationText, null, false, false, true);
                }

                // Sleeps in short steps so a stop request is seen within a second.
                for (var waited = 0; waited < session.MobileSystemOptions.ConnectionWorkerRefreshRate && !stopRequested(); waited += StopCheckInterval)
                {
                    Thread.Sleep(StopCheckInterval);
                }
            }
        }
    }
}

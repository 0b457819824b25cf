using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.UI.Droid.App;
using elsaRa.Mobile.UI.Droid.Services;
using elsaRa.Mobile.UI.Droid.Support;
namespace elsaRa.Mobile.UI.Droid.POD
{
    /// <summary>
    /// Background loop that checks for over-the-counter signature requests every 5000 ms and raises
    /// at most one at a time.
    /// </summary>
    internal class OverTheCounterPollingWorker
    {
        private Session session;
        private MainService service;
        /// <summary>
        /// Only read at the top of each loop, so a stop takes up to one sleep interval to take
        /// effect.
        /// </summary>
        private volatile bool stopPolling;
        /// <summary>
        /// Set while a request is being handled so the next poll does not raise it again.
        /// </summary>
        private volatile bool processingMessage;
        /// <summary>
        /// The thread the last Start created; an earlier one ends at the top of its next loop.
        /// </summary>
        private volatile Thread pollingThread;
        private const int sleep = 5000;

        public event System.EventHandler<OverTheCounterEventArgs> SignatureRequestFound;

        public OverTheCounterPollingWorker(MainService service, Session session)
        {
            processingMessage = false;
            this.service = service;
            this.session = session;
        }

        public void Start()
        {
            stopPolling = false;
            // Each Start creates a new polling thread, which takes over from any earlier one.
            pollingThread = new Thread(new ThreadStart(() =>
            {
                StartPolling();
            }));
            pollingThread.Start();
        }

        public void Stop()
        {
            stopPolling = true;
        }

        public void FinishedProcessingMessage()
        {
            new Thread(new ThreadStart(() =>
            {
                // Waits one polling interval before accepting new requests.
                Thread.Sleep(sleep);
                processingMessage = false;
            })).Start();
        }

        private void StartPolling()
        {
            try
            {
                // Polling ends when the session is gone or offline, on Stop, and once a later
                // Start has made a new polling thread.
                while (session != null && session.Online && !stopPolling && pollingThread == Thread.CurrentThread)
                {
                    if (!processingMessage && session.CheckServiceAvailable(session.SessionId) == Core.MobileWorkingService.ElsaRaWebServiceAvailEnum.Available)
                    {
                        HandleNewMessages();
                    }

                    Thread.Sleep(sleep);
                }
            }
            catch (System.Exception ex)
            {
                // Any failure ends the loop. It is reported as a notification that opens the error
                // screen only when a service was given to post it; the screen gives none.
                if (service == null)
                    return;
                Intent exceptionIntent = new Intent(service, typeof(ShowError));
                exceptionIntent.PutExtra("ExceptionTypeKey", ex.GetType().Name);
                exceptionIntent.PutExtra("MessageKey", ex.Message);
                exceptionIntent.PutExtra("StackTraceKey", ex.StackTrace);
                PendingIntentFlags flag;
                // Immutable is only set on API 23 and above.
                if ((int)Build.VERSION.SdkInt >= 23)
                {
                    flag = PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable;
                }
                else
                {
                    flag = PendingIntentFlags.UpdateCurrent;
                }
                PendingIntent pi = PendingIntent.GetActivity(service, 0, exceptionIntent, flag);
                service.ShowNotification(NotificationIdEnum.Exception, Resource.String.SessionExpired, Resource.String.SessionExpiredLong, pi, true, true, false);
            }
        }

        private void HandleNewMessages()
        {
            processingMessage = true;

            MessageController controller = new MessageController(session);
            PushMessage msg = controller.GetOverTheCounterSignatureMessage();

            // With no subscriber the message is dropped and the busy flag cleared so polling
            // continues.
            if (msg != null && SignatureRequestFound != null)
                SignatureRequestFound(this, new OverTheCounterEventArgs(msg));
            else
                processingMessage = false;
        }
    }

    public class OverTheCounterEventArgs : System.EventArgs
    {
        public OverTheCounterEventArgs(PushMessage message)
        {
            Message = message;
        }

        public PushMessage Message { get; private set; }
    }

    internal class OverTheCounterTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "OverTheCounterTaskFragment";

        internal OverTheCounterController Controller { get; set; }
    }
}

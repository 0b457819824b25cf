/*
 * Runs on a StoppableThread started by MainService and polls every two seconds. On each pass it
 * runs the next pending transaction while the session is online and the controller's processor is
 * running, and raises notifications for error or action results. It creates the service's shared
 * TransactionController when none exists. The loop ends on a stop request, a null session or a
 * missing controller. An unexpected exception ends the loop and posts an alert linking to the
 * ShowError activity.
 */
using System;
using System.Threading;


using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.UI.Droid.App;
using elsaRa.Mobile.UI.Droid.App.Transactions;
using ShowError = elsaRa.Mobile.UI.Droid.App.ShowError;

using Environment = Android.OS.Environment;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace elsaRa.Mobile.UI.Droid.Services
{
    class TransactionWorker
    {
        private const int Sleep = 2000;

        private MainService service;
        private Core.Session session;

        public TransactionWorker(MainService service, Core.Session session)
        {
            this.service = service;
            this.session = session;
        }

        public void Go(Func<bool> stopRequested)
        {
            try
            {
                // A stop request is only seen at the top of each pass, so stopping can take up to
                // the 2000 ms sleep plus one transaction's run time.
                while (!stopRequested() && session != null)
                {
                    if (service.TransactionController == null)
                    {
                        service.TransactionController = GetTransactionController();
                    }

                    if (service.TransactionController == null)
                    {
                        break;
                    }

                    // While offline or with the processor stopped, no transaction runs but the
                    // loop keeps sleeping and polling.
                    if (session.Online && service.TransactionController.ProcessorRunning)
                    {
                        Transaction transaction = service.TransactionController.ExecuteNextTransaction();

                        if (transaction != null)
                        {
                            if (transaction.Status == Transaction.StatusEnum.Error)
                            {
                                // Errors whose Details match this exact text raise no
                                // notification. Every other error does.
                                if (transaction.Details != "Failed to obtain result from the Web Service")
                                {
                                    ShowTransactionFailureNotification();
                                }
                            }
                            else if (transaction.Status == Transaction.StatusEnum.Action)
                            {
                                // Action results reuse the TransactionFailed id, so they replace
                                // any pending failure notification and the other way round.
                                ShowTransactionActionNotification();
                            }
                        }
                    }

                    Thread.Sleep(Sleep);
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                // Any other exception stops the worker for good, and the user is alerted with a
                // link to ShowError showing the type name, message and stack trace.
                Intent intent = new Intent(service, typeof(ShowError));
                intent.PutExtra("ExceptionTypeKey", e.GetType().Name);
                intent.PutExtra("MessageKey", e.Message);
                intent.PutExtra("StackTraceKey", e.StackTrace);

                PendingIntentFlags intentFlags;
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    intentFlags = PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable;
                }
                else
                {
                    intentFlags = PendingIntentFlags.UpdateCurrent;
                }

                PendingIntent pendingIntent = PendingIntent.GetActivity(service, 0, intent, intentFlags);
                service.ShowNotification(NotificationIdEnum.Exception, Resource.String.TransactionSyncIssueTitle, Resource.String.TransactionSyncIssueSeeLogText, pendingIntent, true, true, false);
            }
        }

        private TransactionController GetTransactionController()
        {
            // A controller is only built when a session exists. Otherwise null makes the loop
            // stop.
            return session != null ? new TransactionController(session) : null;
        }

        private void ShowTransactionFailureNotification()
        {

            PendingIntentFlags intentFlags;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                intentFlags = PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable;
            }
            else
            {
                intentFlags = PendingIntentFlags.UpdateCurrent;
            }

            // Tapping opens TransactionsActivity. Request code 0 with UpdateCurrent reuses one
            // pending intent for these notifications.
            PendingIntent pendingIntent = PendingIntent.GetActivity(service, 0,
                new Intent(service, typeof(TransactionsActivity)),
                intentFlags);

            service.ShowNotification(NotificationIdEnum.TransactionFailed, Resource.String.TransactionFailedTitle, Resource.String.TransactionFailedText, pendingIntent, true, true, false);
        }

        private void ShowTransactionActionNotification()
        {
            PendingIntentFlags intentFlags;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                intentFlags = PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable;
            }
            else
            {
                intentFlags = PendingIntentFlags.UpdateCurrent;
            }

            PendingIntent pendingIntent = PendingIntent.GetActivity(service, 0,
                new Intent(service, typeof(TransactionsActivity)),
                intentFlags);

            service.ShowNotification(NotificationIdEnum.TransactionFailed, Resource.String.PlannedMovesNotificationTitle, Resource.String.TransactionFailedText, pendingIntent , true, true, false);
        }
    }
}

/*
 * Receives the result of binding to MainService. When a MainServiceBinder arrives, it gives the
 * binder to TransactionsActivity, marks it bound and calls ServiceConnected.
 */
using System;
using Android.Content;
using Android.OS;
using elsaRa.Mobile.UI.Droid.App.Transactions;

namespace elsaRa.Mobile.UI.Droid.Services
{
    class MainServiceConnection : Java.Lang.Object, IServiceConnection
    {
        private TransactionsActivity activity;

        public MainServiceConnection(TransactionsActivity activity)
        {
            this.activity = activity;
        }

        public void OnServiceConnected(ComponentName name, IBinder serviceBinder)
        {
            // Binders of any other type are ignored, and the activity is never marked bound.
            MainServiceBinder mainServiceBinder = serviceBinder as MainServiceBinder;

            if (mainServiceBinder != null)
            {
                this.activity.Binder = mainServiceBinder;
                this.activity.IsBound = true;
                this.activity.ServiceConnected();
            }
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            // Only the flag is cleared; the activity keeps its old binder reference.
            this.activity.IsBound = false;
        }
    }
}

/*
 * Runs a subclass's DoBackgroundWork on the AsyncTask worker thread and catches any exception
 * there, returning false as the result. OnPostExecute then rethrows the stored exception on the UI
 * thread.
 */
using System;
using Android.OS;

namespace elsaRa.Mobile.UI.Droid.ActivityBaseClasses
{

    public abstract class AsyncTaskBase : AsyncTask
    {
        protected Exception exception;

        protected abstract Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params);

        protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
        {
            try
            {
                return DoBackgroundWork(@params);
            }
            catch (Exception ex)
            {
                exception = ex;
                return (Java.Lang.Object)false;
            }
        }

        protected override void OnPostExecute(Java.Lang.Object result)
        {
            base.OnPostExecute(result);

            // Rethrown after the base call, so the failure surfaces on the UI thread.
            if (exception != null)
                throw exception;
        }


    }
}

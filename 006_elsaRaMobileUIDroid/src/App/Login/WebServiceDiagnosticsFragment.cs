/*
 * Runs web-service diagnostics for the login screen through an async task owned by this fragment.
 * While the task runs, a progress dialog is shown; the background step calls the controller's
 * diagnostics with the form state. When it finishes, the dialog is dismissed and formState.Message
 * is reported as a toast when it equals the success string, or as a warning dialog otherwise. The
 * outcome shown depends on the message the controller leaves on the shared LoginFormState, not on
 * the boolean the background step returns.
 */
using System;
using Android.Widget;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Core.FormState;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;
using Java.Lang;
using Exception = System.Exception;
using Object = Java.Lang.Object;

namespace elsaRa.Mobile.UI.Droid.App.Login
{
    public class WebServiceDiagnosticsFragment : TaskFragment
    {
        public const string FragmentTag = "WebServiceDiagnosticsFragment";

        public void DiagnoseWebService(LoginController controller, LoginFormState formState)
        {
            // Each call replaces the fragment's Task with a new one before starting it.
            Task = new WebServiceDiagnosticsTask(this, controller, formState);
            Task.Execute();

        }

        private class WebServiceDiagnosticsTask : AsyncTaskBase
        {
            private readonly TaskFragment parent;
            private readonly LoginFormState formState;
            private readonly LoginController controller;

            public WebServiceDiagnosticsTask(TaskFragment parent, LoginController controller, LoginFormState formState)
            {
                this.parent = parent;
                this.controller = controller;
                this.formState = formState;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.WebServiceDiagnosticsTest, Resource.String.Testing, true);
            }

            protected override Object DoBackgroundWork(params Object[] @params)
            {
                bool successfulTest;

                try
                {
                    // Any exception is turned into false. The reported message is then whatever
                    // formState.Message held at that point.
                    successfulTest = controller.RunWebServiceDiagnosticsTests(formState);
                }
                catch
                {
                    successfulTest = false;
                }

                return successfulTest;
            }

            protected override void OnPostExecute(Object result)
            {
                base.OnPostExecute(result);
                parent.DismissProgress();

                // The reply is chosen by exact comparison with Strings.Success; any other text,
                // including a null message, takes the warning path.
                if (formState.Message != Strings.Success)
                {
                    DialogHelper.ShowWarning(parent.Activity, Resource.String.WebServiceDiagnosticsTest, formState.Message);
                }
                else
                {
                    Toast.MakeText(this.parent.Activity, formState.Message, ToastLength.Long).Show();
                    return;
                }
            }
        }
    }
}

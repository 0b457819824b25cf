/*
 * Runs the login on a background task owned by this fragment, then sends the user to the next
 * screen or asks a question first. Login stores the controller and form state and starts
 * LoginTask. The task tests the connection (unless working offline), checks whether the server
 * changed, and then calls the controller's login with a progress callback and an error collector.
 * OnPostExecute shows any collected errors and then hands the result to CompleteLogin. Answers to
 * the yes/no dialogs come back through HandleQuestionDialogYes/No, keyed by dialog id, and read
 * the shared serverPath and formState fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.App.Menu;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.Core.FormState;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.UI.Droid.ServiceModule.MandatoryInspection;
using elsaRa.Mobile.Core.Helpers;

namespace elsaRa.Mobile.UI.Droid.App.Login
{
    /// <summary>
    /// Receives the answers to dialogs shown with FragmentTag; the dialog id tells which question
    /// was answered.
    /// </summary>
    internal class LoginTaskFragment : TaskFragment, QuestionDialogFragment.IQuestionDialogListener
    {
        public const string FragmentTag = "LoginTaskFragment";

        /// <summary>
        /// Ids passed to DialogHelper.ShowYesNo and compared in the answer handlers, so they must
        /// stay distinct.
        /// </summary>
        private const int NewVersionDialog = 1;
        private const int ServerDialog = 2;


        private LoginFormState formState;

        private LoginController controller;

        private TransactionController transactionController;


        /// <summary>
        /// Both values are kept on the fragment because the dialog handlers and CompleteLogin read
        /// them after the task has finished.
        /// </summary>
        public void Login(LoginController controller, LoginFormState formState)
        {
            this.controller = controller;
            this.formState = formState;

            Task = new LoginTask(this, controller, formState);
            Task.Execute();
        }



        public void HandleQuestionDialogYes(int dialogId)
        {
            // The update dialog stored the server address in serverPath, so the "yes" answer opens
            // the APK address built from it.
            if (dialogId == NewVersionDialog)
            {
                Intent openFile = new Intent(Intent.ActionView, GetApkUri(serverPath));
                StartActivity(openFile);
            }
            else if (dialogId == ServerDialog)
            {
                Session session = SessionLocator.GetSession(false);

                // Without a form state or an existing session there is nothing to clear, and the
                // "yes" answer does nothing.
                if (formState != null && session != null)
                {
                    // This local variable hides the LoginController field of the same name inside
                    // this block.
                    TransactionController controller = new TransactionController(session);

                    // Transactions are deleted first, and then both the data and app databases of
                    // the session are dropped.
                    controller.DeleteAllTransactions();
                    session.DBData.DropDB();
                    session.DBApp.DropDB();
                }
            }
        }



        public void HandleQuestionDialogNo(int dialogId)
        {
            if (dialogId == ServerDialog)
            {
                // Declining the server change only clears the controller's tracker; declining the
                // update dialog does nothing.
                controller.ClearTracker();
            }
        }


        /// <summary>
        /// Runs on the UI thread from OnPostExecute. A successful login with a version mismatch
        /// stops at the update dialog. Any other success publishes the session and opens the next
        /// screen. A failure shows formState.Message.
        /// </summary>
        private void CompleteLogin(bool success, LoginFormState formState)
        {
            if (success)
            {
                var session = formState.Session;

                if (session.VersionMismatch)
                {
                    ShowNewVersionMessage(formState.Server);
                }
                else
                {
                    // The session is published globally before the next activity starts, so that
                    // activity can find it.
                    SessionLocator.Session = session;

                    // Finishing the login activity keeps it off the back stack; it is still used
                    // as the context for the intent below.
                    Activity.Finish();

                    var mandatoryInspectionHelper = new MandatoryInspectionHelper(session);

                    Intent intent = null;

                    // A pending mandatory inspection takes priority over the main menu, and the
                    // "FromLogin" extra tells that screen where the user came from.
                    if (mandatoryInspectionHelper.MandatoryInspectionNeeded())
                    {
                        intent = new Intent(Activity, typeof(MandatoryInspectionActivity));
                        intent.PutExtra("FromLogin", true);
                    }
                    else
                    {
                        intent = new Intent(Activity, typeof(MenuActivity));
                    }

                    StartActivity(intent);


                }
            }
            else
            {
                Toast.MakeText(Activity, formState.Message, ToastLength.Long).Show();
            }
        }



        /// <summary>
        /// Shared by both dialogs: it holds the server address that was current when the last
        /// update or server-change dialog was shown.
        /// </summary>
        private string serverPath = string.Empty;


        private void ShowNewVersionMessage(string path)
        {
            serverPath = path;

            DialogHelper.ShowYesNo(Activity, Resource.String.MandatoryUpdateAvailableTitle, Resource.String.MandatoryUpdateAvailableMessage, NewVersionDialog, FragmentTag);
        }


        private void ShowServerChangedMessage(string server)
        {
            serverPath = server;

            DialogHelper.ShowYesNo(Activity, Resource.String.ServerChangeTitle, Resource.String.ServerChangeMessage, ServerDialog, FragmentTag);
        }

		private void ShowUserAlreadyLoggedInMessage()
		{
			// This is called from DoBackgroundWork, so the dialog is posted to the UI thread.
			// Nothing is shown if the fragment is detached.
			Activity?.RunOnUiThread(() => {
                DialogHelper.ShowYesNo(Activity, Resources.GetString(Resource.String.OK), Resources.GetString(Resource.String.UserAlreadyLoggedInToThisDevice),
                                         (x, y) => {
                                             // "Yes" logs the user out with the same form state
                                             // and shows the controller's message. "No" and a
                                             // failed logout both show FailedToLogout.
                                             if (controller.LogoutUser(formState))
                                             {
                                                 Toast.MakeText(Activity, formState.Message, ToastLength.Long).Show();
                                             }
                                             else
                                             {
                                                 Toast.MakeText(Activity, Resources.GetString(Resource.String.FailedToLogout), ToastLength.Long).Show();
                                             }
                                         }, (x, y) =>
                                         {

                                             Toast.MakeText(Activity, Resources.GetString(Resource.String.FailedToLogout), ToastLength.Long).Show();
                                         });
            });
		}
        


        private Android.Net.Uri GetApkUri(string path)
        {
            if (path.EndsWith(".asmx", StringComparison.CurrentCultureIgnoreCase))
            {
                path = path.Substring(0, path.LastIndexOf("/"));
            }

            if (!path.EndsWith("/"))
            {
                path = path + "/";
            }

            path = path + "elsaRa.Mobile.apk";

            // Any value already starting with "http", including "https", is left as it is.
            if (!path.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
            {
                path = "http://" + path;
            }

            return Android.Net.Uri.Parse(path);
        }



        /// <summary>
        /// Holds a reference to its parent fragment so it can show progress and call CompleteLogin
        /// and the dialog methods.
        /// </summary>
        private class LoginTask : AsyncTaskBase
        {
            private LoginTaskFragment parent;

            private LoginController controller;

            private LoginFormState formState;

            /// <summary>
            /// Filled on the background thread by the callback passed to controller.Login, and read
            /// only in OnPostExecute after the work is done.
            /// </summary>
            private List<string> errors = new List<string>();

            public LoginTask(LoginTaskFragment parent, LoginController controller, LoginFormState formState)
            {
                this.parent = parent;

                this.controller = controller;

                this.formState = formState;
            }



            protected override void OnPreExecute()
            {
                base.OnPreExecute();

                parent.ShowProgress(Resource.String.Login, Resource.String.Login, false);
            }


            protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
            {
                bool success = false;

                bool continueLogin = true;

                // In offline mode the connection test is skipped and continueLogin stays true. A
                // failed test skips the login and returns false.
                if (!formState.WorkOffline)
                {
                    PublishProgress(parent.Resources.GetString(Resource.String.TestingConnection));
                    continueLogin = controller.TestConnection(formState);
                }

                if (continueLogin)
                {
                    if (controller.CheckServerChanged(formState))
                    {
						// A changed server stops the login: the question is shown on the UI
						// thread, and false still flows to CompleteLogin, which shows
						// formState.Message.
						parent.Activity?.RunOnUiThread(() => parent.ShowServerChangedMessage(formState.Server));
						return false;
                    }
                    else
                    {
                        // progressHandler lets the controller publish status lines, and each error
                        // it reports is added to errors.
                        success = controller.Login(formState, progressHandler, (error) => errors.Add(error));

                        // The already-logged-in case is detected from the text of the controller's
                        // message, and the login result is still returned below.
                        if(!string.IsNullOrEmpty(controller.message) && controller.message.Contains("User is already logged in to Device ")){
                            parent.ShowUserAlreadyLoggedInMessage();
                        }
                    }
                }
                
                return success;
            }



            protected override void OnProgressUpdate(params Java.Lang.Object[] values)
            {
                base.OnProgressUpdate(values);

                parent.UpdateMessage((string)values[0]);
            }


            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);

                parent.DismissProgress();

                // Errors are joined with commas, so ["A","B"] gives "A,B". CompleteLogin is
                // delayed until the user closes that dialog.
                if (errors.Any())
                {
                    var strErrors = string.Join(",", errors);

                    DialogHelper.ShowOK(parent.Activity, string.Empty, strErrors, (sender, args) =>
                    {

                        parent.CompleteLogin((bool)result, formState);
                    });
                }

                else
                {
                    parent.CompleteLogin((bool)result, formState);
                }
            }

            /// <summary>
            /// Calls PublishProgress, so each message reaches OnProgressUpdate on the UI thread.
            /// </summary>
            private void progressHandler(string message)
            {
                PublishProgress(message);
            }
        }
    }
}

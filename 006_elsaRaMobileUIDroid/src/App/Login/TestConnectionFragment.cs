/*
 * Tests the server connection off the UI thread while a progress indicator is shown, then shows
 * formState.Message in a short toast. The task catches any exception from the test and turns it
 * into false. The boolean result is not used afterwards, so the toast is the only feedback and
 * depends on the controller having set the message.
 */
using System;
using Android.Widget;
using elsaRa.Mobile.UI.Droid.App.Menu;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;


using elsaRa.Mobile.Core.FormState;
using elsaRa.Mobile.Core.Controllers;

namespace elsaRa.Mobile.UI.Droid.App.Login
{
	internal class TestConnectionFragment : TaskFragment
	{
		public const string FragmentTag = "TestConnectionFragment";


		public void TestConnection(LoginController controller, LoginFormState formState)
		{
			Task = new TestConnectionTask(this, controller, formState);
			Task.Execute();
		}

        
		private class TestConnectionTask : AsyncTaskBase
		{
			private TaskFragment parent;

            private LoginFormState formState;

			private LoginController controller;

			public TestConnectionTask(TaskFragment parent, LoginController controller, LoginFormState formState)
			{
				this.parent = parent;

				this.controller = controller;

				this.formState = formState;
			}



			protected override void OnPreExecute()
			{
				base.OnPreExecute();

				// The third argument is true here, whereas LoginTaskFragment passes false for the
				// login progress.
				parent.ShowProgress(Resource.String.Login, Resource.String.TestingConnection, true);
			}


			protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
			{
				bool success = false;

				try
				{
					success = controller.TestConnection(formState);
				}
				catch
				{
					// Any exception from the test is reported as a failed connection instead of
					// ending the task.
					success = false;
				}

				return success;
			}


			protected override void OnPostExecute(Java.Lang.Object result)
			{
				base.OnPostExecute(result);

				parent.DismissProgress();

				// The toast shows formState.Message whatever the result was.
				Toast.MakeText(parent.Activity, formState.Message, ToastLength.Short).Show();					
			}




			protected override void OnCancelled()
			{
				base.OnCancelled();
			}
		}
	}
}

/*
 * Runs the controller's disassembly in a background task while a progress dialog is shown, then
 * reports failures as warnings. Each Disassemble call creates and executes a new DisassembleTask.
 * Its pre-execute step shows the progress, the background step calls Controller.Disassemble, and
 * the post-execute step dismisses the progress and shows either the exception message or the
 * result details.
 */
using System;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.SubGroupDetails
{
	class ComposedSubGroupDetailsTaskFragment : TypedTaskFragment<ComposedSubGroupDetailsController>
	{
		public void Disassemble()
		{
			var task = new DisassembleTask(this);
			task.Execute();
		}

		class DisassembleTask : AsyncTaskBase
		{
			readonly ComposedSubGroupDetailsTaskFragment parent;
			ComposedSubGroupDetailsController.DisassembleResult tranResult;

			public DisassembleTask(ComposedSubGroupDetailsTaskFragment parent)
			{
				this.parent = parent ?? throw new ArgumentNullException(nameof(parent));
			}

			protected override void OnPreExecute()
			{
				base.OnPreExecute();
				parent.ShowProgress(Resource.String.Disassemble, Resource.String.Disassembling, false);
			}

			protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
			{
				// Gives the controller a way to run work on the UI thread through the parent's
				// activity while it runs in the background.
				Action<Action> invokeOnUiThread = action =>
				{
					parent.Activity.RunOnUiThread(action);
				};

				tranResult = parent.Controller.Disassemble(invokeOnUiThread);
				return true;
			}

			protected override void OnPostExecute(Java.Lang.Object result)
			{
				parent.DismissProgress();
				// An exception recorded by the base task takes precedence, and tranResult is not
				// read in that case.
				if (exception != null)
				{
					DialogHelper.ShowWarning(parent.Activity, Resource.String.Disassembly, exception.Message);
					return;
				}

				// A successful result shows nothing further.
				if (!tranResult.Success)
				{
					DialogHelper.ShowWarning(parent.Activity, Resource.String.Disassembly, tranResult.Details);
				}
			}
		}
	}
}

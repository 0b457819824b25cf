/*
 * Loads the controller's items on a background task while a progress dialog is shown. RefreshItems
 * creates a RefreshItemsTask bound to this fragment and starts it; the task shows progress first,
 * calls Controller.LoadItems off the UI thread, then dismisses progress. Controller must be set
 * before RefreshItems is called.
 */
using System;
using System.Threading.Tasks;
using Android.App;

using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.Core.ServiceModule;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
	class AllItemsTaskFragment : TaskFragment
	{
		public const string FragmentTag = "AllItemsTaskFragment";

		public AllItemsController Controller { get; set; }

		class RefreshItemsTask : elsaRa.Mobile.UI.Droid.ActivityBaseClasses.AsyncTaskBase
		{
			readonly AllItemsTaskFragment parent;

			public RefreshItemsTask(AllItemsTaskFragment parent)
			{
				this.parent = parent;
			}

			protected override void OnPreExecute()
			{
				base.OnPreExecute();

				parent.ShowProgress(Resource.String.DataRefresh, Resource.String.LoadingData, false);
			}

			protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
			{
				//Note this is not run on the UI thread so methods called here must not
				//attempt to change the UI
				parent.Controller.LoadItems();

				return true;
			}

			protected override void OnPostExecute(Java.Lang.Object result)
			{
				base.OnPostExecute(result);

				parent.DismissProgress();
			}
		}

		public void RefreshItems()
		{
			// Each call builds a new task and replaces the one held in the inherited Task
			// property.
			Task = new RefreshItemsTask(this);
			Task.Execute();
		}
	}
}

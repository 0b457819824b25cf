/*
 * Keeps a stock-take controller and loads its items in the background. RefreshItems replaces Task
 * with a new task that shows progress before loading and dismisses it after. Controller must be
 * set before RefreshItems is called.
 */
using System;
using Android.Runtime;
using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeControllers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using Java.Lang;
using NLog;
using Exception = System.Exception;
using Object = Java.Lang.Object;

namespace elsaRa.Mobile.UI.Droid.Stock.StockTake
{
	class StockTakeTaskFragment : TaskFragment
	{
		internal const string FragmentTag = "StockTakeTaskFragment";

		internal StockTakeControllerBase Controller { get; set; }



		internal void RefreshItems()
		{
			Task = new RefreshItemsTask(this);
			Task.Execute();
		}

		class RefreshItemsTask : AsyncTaskBase
		{
			StockTakeTaskFragment parent;

			public RefreshItemsTask(StockTakeTaskFragment parent)
				: base()
			{
				this.parent = parent;
			}

			protected override void OnPreExecute()
			{
				base.OnPreExecute();
				parent.ShowProgress(Resource.String.PoweringUpScanner, Resource.String.GettingItems, false);
			}

			protected override Object DoBackgroundWork(params Object[] @params)
			{
				// Runs off the UI thread, so LoadItems must not touch views directly.
				parent.Controller.LoadItems();
				return true;
			}

			protected override void OnPostExecute(Object result)
			{
				base.OnPostExecute(result);
				// OnPostExecute runs only after DoBackgroundWork has returned, so the progress
				// stays up for the whole load.
				parent.DismissProgress();
			}
		}
	}
}

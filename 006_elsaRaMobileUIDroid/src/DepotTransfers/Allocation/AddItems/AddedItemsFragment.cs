/*
 * List fragment showing the items already added to a depot transfer. It starts with an empty
 * adapter and listens to the allocation controller's FormStateChanged event. On each change it
 * refreshes the adapter from the controller state's AddedItems, and it stops listening in
 * OnDestroy.
 */
namespace elsaRa.Mobile.UI.Droid.DepotTransfers.Allocation.AddItems
{
	using Android.Graphics.Drawables;
	using Android.OS;
	using Android.Views;
	using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation;
	using elsaRa.Mobile.Interfaces;
	using System;

    internal class AddedItemsFragment : Android.App.ListFragment
	{
        #region Declarations

        private AllocationControllerBase controller;
        private AddedItemsAdapter adapter;

        #endregion

        #region Setup

        /// <summary>
        /// Subscribes only when a different controller is passed, so a second Init with the same
        /// controller does not add a second handler. It touches ListView, so it has to run after
        /// the fragment's view exists.
        /// </summary>
        public void Init(AllocationControllerBase controller)
		{
			if (this.controller != controller)
			{
				this.controller = controller;
				this.RegisterEvents();
			}

			this.ListView.Divider = null;
		}
        #endregion

        #region Overrides

        public override void OnDestroy()
			{
				base.OnDestroy();
				this.UnregisterEvents();
			}

			public override void OnViewCreated(View view, Bundle savedInstanceState)
			{
				base.OnViewCreated(view, savedInstanceState);
				this.ListView.SetBackgroundColor(this.Resources.GetColor(elsaRa.Mobile.UI.Droid.Resource.Color.segmentBackgroundColor));
			}

			public override void OnResume()
			{
				base.OnResume();

				// Refreshing on resume waits for a controller and a loaded depot transfer; before
				// that the list stays as it was.
				if (this.controller != null && this.controller.State.DepotTransferLoaded)
				{
					this.RefreshScreen();
				}
			}

			public override void OnActivityCreated(Bundle savedInstanceState)
			{
				base.OnActivityCreated(savedInstanceState);

				// A host that implements IFragmentActivity is asked to initialize this fragment;
				// other hosts are left alone.
				var activity = this.Activity as IFragmentActivity;
				if (activity != null)
				{
					activity.InitializeFragment(this);
				}

				// The adapter starts empty; rows appear on the first refresh.
				this.adapter = new AddedItemsAdapter(this.Activity, new System.Collections.Generic.List<CommonData.Models.DepotTransferItem>());

				this.ListAdapter = this.adapter;

            this.RegisterForContextMenu(this.ListView);
        }

        #endregion

        #region Event Handlers

        private void RegisterEvents()
		{
			this.controller.FormStateChanged += this.controller_UpdateScreen;
		}

		private void UnregisterEvents()
		{
			if (this.controller != null)
			{
				this.controller.FormStateChanged -= this.controller_UpdateScreen;
			}
		}

		#endregion

		private void controller_UpdateScreen(object sender, EventArgs e)
		{
			this.RefreshScreen();
		}

		/// <summary>
		/// Skipped when the fragment has no activity. Otherwise the update is posted to the UI
		/// thread and applied only when both the transfer and its added items are non-null.
		/// </summary>
		private void RefreshScreen()
		{
			if (this.Activity != null)
			{
				this.Activity.RunOnUiThread(() =>
					{
						if (this.controller.State.DepotTransfer != null && this.controller.State.DepotTransfer.AddedItems != null)
						{
							this.adapter.UpdateItems(this.controller.State.DepotTransfer.AddedItems);
							this.adapter.NotifyDataSetChanged();
						}
					});
			}
		}
    }
}

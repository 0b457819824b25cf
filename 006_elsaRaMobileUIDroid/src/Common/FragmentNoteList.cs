/*
 * Two notes-list fragments feed their shared base class with notes from a contract-search or
 * order-search controller. Init stores the controller, subscribes to its FormStateChanged event
 * when it differs from the stored one, then calls the base Init. On each state change the handler
 * reloads notes through GetNotes on the UI thread and redraws the adapter. OnDestroy detaches the
 * handler.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.UI.Droid.Common
{
	internal class ContractNotesListFragment : NotesFragmentBase
	{
		public const string FragmentTag = "ContractNotesListFragment";

        private IContractSearch controller;

        public void Init(IContractSearch controller)
        {
			// Calling Init again with the same controller skips subscribing, so one event never
			// triggers two refreshes.
			if (this.controller != controller)
			{
				this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
			}

            Init();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

			// The controller is still null if Init was never called, so there is no handler to
			// detach.
			if (controller != null)
			{
				controller.FormStateChanged -= controller_FormStateChanged;
			}
        }

        protected override List<Note> GetNotes()
        {
			List<Note> notes = null;

			// With no contract loaded, a new empty list is returned instead of null.
			if (controller.Contract != null)
			{
				notes = controller.Contract.Notes;
			}
			else
			{
				notes = new List<Note>();
			}

            return notes;
        }

		private void controller_FormStateChanged(object sender, EventArgs e)
        {
			// Force the bound data to update and then refresh the list
			if ((Adapter != null) && (Activity != null))
			{
				Activity.RunOnUiThread(() =>
				{
					Adapter.UpdateItems(GetNotes());
					Adapter.NotifyDataSetChanged();
				});
			}
		}
    }

	internal class OrderNotesListFragment : NotesFragmentBase
	{
		public const string FragmentTag = "OrderNotesListFragment";

        private IOrderSearch controller;

        public void Init(IOrderSearch controller)
        {
			if (this.controller != controller)
			{
				this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
			}

            Init();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

			if (controller != null)
			{
				controller.FormStateChanged -= controller_FormStateChanged;
			}
        }

        protected override List<Note> GetNotes()
        {
			List<Note> notes = null;

			// As in the contract fragment, an empty list is returned when no order is loaded.
			if (controller.Order != null)
			{
				notes = controller.Order.Notes;
			}
			else
			{
				notes = new List<Note>();
			}

            return notes;
        }

		private void controller_FormStateChanged(object sender, EventArgs e)
        {
			// Force the bound data to update and then refresh the list
			if ((Adapter != null) && (Activity != null))
			{
				Activity.RunOnUiThread(() =>
				{
					Adapter.UpdateItems(GetNotes());
					Adapter.NotifyDataSetChanged();
				});
			}
		}
    }
}

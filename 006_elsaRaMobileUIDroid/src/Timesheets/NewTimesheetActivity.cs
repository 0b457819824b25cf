/*
 * Runs the new-timesheet screen. The user looks up an item and picks one of its contracts, and
 * that choice opens the timesheet entry screen. NewTimesheetActivity gets a NewTimesheetController
 * from a NewTimesheetTaskFragment, creating it only when none is stored there. It then adds a
 * single NewTimesheetFragment and hands it the controller through InitializeFragment. The fragment
 * subscribes to the controller's FormStateChanged and ShowAdvancedSearchItem events and redraws
 * from controller.State. The activity handles ShowMessage dialogs, refreshes on resume, saves
 * state on pause, and asks for confirmation before leaving any state other than Search.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.Search;
using elsaRa.Mobile.Core.Timesheets;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using Android.Graphics.Drawables;
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.Timesheets
{
	[Activity(Label = "@string/NewTimesheet", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
	class NewTimesheetActivity : ActivityBase, IFragmentActivity
	{
		private NewTimesheetTaskFragment taskFragment;
		private NewTimesheetController controller;

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The action bar's up arrow is routed through OnBackPressed, so it gets the same
			// abandon confirmation as the hardware back key.
			if ((int)item.ItemId == Android.Resource.Id.Home)
			{
				this.OnBackPressed();
				return true;
			}
			else
			{
				return base.OnOptionsItemSelected(item);
			}
		}

		public override void OnBackPressed()
		{
			// Outside the Search state the user has begun a timesheet. Leaving asks first, and
			// only a confirmed leave resets the controller and closes the screen.
			if (this.controller.State.State != NewTimesheetFormState.StateEnum.Search)
			{
				string message = this.GetAbandonMessage();
				DialogHelper.ShowAreYouSure(this, message, (x, y) =>
				{
					this.controller.Reset();
					this.Finish();
				});
				return;
			}
			this.Finish();
		}

		#region IFragmentActivity Members

		public void InitializeFragment(Fragment fragment)
		{
			// Called from the fragment's OnActivityCreated. The controller is assigned in OnCreate
			// before the fragment is added, so Init receives the activity's controller.
			if (fragment is NewTimesheetFragment)
			{
				((NewTimesheetFragment)fragment).Init(this.controller);
			}
		}

		#endregion

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			this.taskFragment = TaskFragment.GetFragment<NewTimesheetTaskFragment>(this.FragmentManager, NewTimesheetTaskFragment.FragmentTag);
			
			// A fresh controller is only created when the task fragment holds none yet; otherwise
			// the one kept in the task fragment is reused.
			if (this.taskFragment.Controller == null)
			{
				this.controller = new NewTimesheetController(Session);
				this.controller.Initialize();
				this.taskFragment.Controller = this.controller;
			}
			else
			{
				this.controller = this.taskFragment.Controller;
			}
			// The controller can outlive this activity because it is stored in the task fragment.
			// The subscription made here is therefore removed again in OnDestroy.
			this.controller.ShowMessage += this.controller_ShowMessage;
			this.ActionBar.SetDisplayHomeAsUpEnabled(true);
			this.SetupFragment();
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Makes the fragment redraw from the controller's current state each time the screen
			// comes back to the foreground.
			this.controller.RaiseFormStateChanged();
		}

		protected override void OnPause()
		{
			base.OnPause();
			// Persists the controller's state whenever the screen leaves the foreground.
			this.controller.SaveState();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (this.controller != null)
			{
				// Unhooks the handler so that the controller held by the task fragment keeps no
				// reference to this destroyed activity.
				this.controller.ShowMessage -= this.controller_ShowMessage;
			}
		}

		private void SetupFragment()
		{
			// A fragment with this tag may already be in the FragmentManager, so a second copy is
			// added only when the lookup finds none.
			Fragment fragment = this.FragmentManager.FindFragmentByTag(NewTimesheetFragment.FragmentTag);
			if (fragment == null)
			{
				fragment = new NewTimesheetFragment();
				FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
				transaction.Add(Android.Resource.Id.Content, fragment, NewTimesheetFragment.FragmentTag);
				transaction.Commit();
			}
		}

		private void controller_ShowMessage(object sender, ShowMessageEventArgs e)
		{
			// The event may be raised off the UI thread, so the dialog is shown through
			// RunOnUiThread.
			this.RunOnUiThread(() =>
			{
				DialogHelper.ShowMessage(this, e);
			});
		}

		private string GetAbandonMessage()
		{
			// Fills the AreYouSureAbandon format string with the NewTimesheet title string as its
			// argument.
			return string.Format(this.Resources.GetString(Resource.String.AreYouSureAbandon), this.Resources.GetString(Resource.String.NewTimesheet));
		}
	}

	/// <summary>
	/// Item search list. Its serItem search control drives the controller, and its list shows the
	/// contracts in controller.State.Contracts.
	/// </summary>
	class NewTimesheetFragment : SearchFragmentListBase<SearchItem>
	{
		public const string FragmentTag = "NewTimesheet";
		/// <summary>
		/// Request codes that OnActivityResult uses to route results: 1 for the barcode scanner, 2
		/// for advanced item search.
		/// </summary>
		private const int RequestCodeItemBarcode = 1;
		private const int RequestCodeAdvancedSearchItem = 2;

		private NewTimesheetController controller;
		private ContractAdapter adapter;
		private TextView lblItemDesc;
		private TextView lblLastItem;

		public NewTimesheetFragment()
		{

		}

		public void Init(NewTimesheetController controller)
		{
			// Event handlers are attached only when the controller changes, so repeated Init calls
			// with the same controller do not subscribe twice. The search control, scanner and
			// adapter below are set up again on every call.
			if (this.controller != controller)
			{
				this.controller = controller;
				this.controller.FormStateChanged += controller_FormStateChanged;
				this.controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
			}

			this.serItem.Initialize((AppBusinessServices.Interfaces.IItemSearch)this.controller);
			this.serItem.BtnBarcode.SetupScanner(this, RequestCodeItemBarcode);
			
			// The adapter starts from the state's contract list. RefreshState later replaces its
			// items through UpdateItems.
			this.adapter = new ContractAdapter(this.Activity, this.controller.State.Contracts);
			this.ListAdapter = this.adapter;
			this.ListView.Divider = null;
			
			this.RefreshState();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.THaulNewTimesheet, container, false);
			this.SetupControls(view);
			return view;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			if (this.Activity is IFragmentActivity)
			{
				((IFragmentActivity)this.Activity).InitializeFragment(this);
			}
		}

		public override void OnPause()
		{
			base.OnPause();
			this.UpdateState();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			if (this.controller != null)
			{
				this.controller.FormStateChanged -= this.controller_FormStateChanged;
				this.controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
			}
		}

		public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			switch (requestCode)
			{
				// Scanner results go to the search control's barcode button, which handles them
				// itself.
				case RequestCodeItemBarcode:
					this.serItem.BtnBarcode.HandleBarcode(resultCode, data);
					break;
				case RequestCodeAdvancedSearchItem:
					this.HandleAdvancedSearchResultItem(resultCode, data);
					break;
			}
		}

		public override void OnListItemClick(ListView l, View v, int position, long id)
		{
			// The picked contract's ItemNo, Contract and CIRecId are passed as extras "Item",
			// "Contract" and "CIRecID" to TimesheetEntryActivity.
			NewTimesheetFormStateItem contract = this.adapter[position];
			Intent intent = new Intent(this.Activity, typeof(TimesheetEntryActivity));

			intent.PutExtra("Item", contract.ItemNo);
			intent.PutExtra("Contract", contract.Contract);
			intent.PutExtra("CIRecID", contract.CIRecId);
			
			// Clears the form state and closes this screen before the entry screen starts, so
			// going back from the entry screen does not return to this half-filled search.
			controller.Reset();
			this.Activity.Finish();
			this.StartActivity(intent);
		}

		private void SetupControls(View v)
		{
			this.serItem = v.FindViewById<SearchItem>(Resource.Id.serItem);
			this.lblItemDesc = v.FindViewById<TextView>(Resource.Id.lblItemDesc);
			this.lblLastItem = v.FindViewById<TextView>(Resource.Id.lblLastItem);
						
			this.lblLastItem.Click += new EventHandler(lblLastItem_Click);
		}

		private void lblLastItem_Click(object sender, EventArgs e)
		{
			// Re-runs the item search for the last item number shown in lblLastItem.
			this.serItem.Search(this.controller.State.LastItemNumber, false);
		}

		private void controller_FormStateChanged(object sender, EventArgs e)
		{
			// The fragment may already be detached when the controller fires. In that case
			// Activity is null and the refresh is skipped.
			if (this.Activity != null)
			{
				this.Activity.RunOnUiThread(() =>
				{
					this.RefreshState();
				});
			}
		}

		private void RefreshState()
		{
			// The search control accepts input only in the Search state. In every other state it
			// stays read-only.
			bool enabled = this.controller.State.State == NewTimesheetFormState.StateEnum.Search;
			this.serItem.Enabled = enabled;
			this.serItem.Text = this.controller.State.ItemNo;
			this.lblItemDesc.Text = this.controller.State.ItemDesc;
			// The description label is hidden entirely when the state has no description.
			this.lblItemDesc.Visibility = !string.IsNullOrEmpty(this.lblItemDesc.Text) ? ViewStates.Visible : ViewStates.Gone;

			if (!string.IsNullOrEmpty(this.controller.State.LastItemNumber))
			{
				// For example, LastItemNumber "1234" and LastItemDescription "Pump" produce the
				// link text "1234 Pump". The label stays hidden while LastItemNumber is null or
				// empty.
				string lastItemText = string.Format("{0} {1}", this.controller.State.LastItemNumber, this.controller.State.LastItemDescription);
				this.lblLastItem.SetTextAsLink(lastItemText);
				this.lblLastItem.Visibility = ViewStates.Visible;
			}
			else
			{
				this.lblLastItem.Visibility = ViewStates.Gone;
			}

			this.adapter.UpdateItems(this.controller.State.Contracts);
		}

		private void UpdateState()
		{ }

		private void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
		{
			StockItemSearchActivity.ShowSearch(this, RequestCodeAdvancedSearchItem, e);
		}

		private void HandleAdvancedSearchResultItem(Result resultCode, Intent data)
		{
			// A cancelled or failed advanced search is ignored. On Ok, the "Result" extra is
			// searched as if the user had typed it.
			if (resultCode == Result.Ok)
			{
				string result = data.GetStringExtra("Result");
				this.serItem.Search(result, false);
			}
		}

		private class ContractAdapter : ModelAdapter<NewTimesheetFormStateItem>
		{
			public ContractAdapter(Activity context, List<NewTimesheetFormStateItem> items) : base(context, items) { }

			#region implemented abstract members of ModelAdapter

			/// <summary>
			/// Fills one contract row: Title goes to the contract label, Details to the branch
			/// label, and Details2 to the owner label.
			/// </summary>
			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				View v = GetLayout(convertView, Resource.Layout.THaulNewTimesheetRowContract);
				NewTimesheetFormStateItem contract = this[position];

				TextView lblContract = v.FindViewById<TextView>(Resource.Id.lblContract);
				TextView lblBranch = v.FindViewById<TextView>(Resource.Id.lblBranch);
				TextView lblOwner = v.FindViewById<TextView>(Resource.Id.lblOwner);

				lblContract.Text = contract.Title;
				lblBranch.Text = contract.Details;
				lblOwner.Text = contract.Details2;
				return v;
			}

			#endregion
		}
	}

	/// <summary>
	/// Carries the NewTimesheetController. The activity looks it up by FragmentTag in OnCreate and
	/// reuses its controller whenever one is already set.
	/// </summary>
	class NewTimesheetTaskFragment : TaskFragment
	{
		internal const string FragmentTag = "NewTimesheetTaskFragment";

		internal NewTimesheetController Controller { get; set; }
	}
}

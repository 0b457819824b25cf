using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Timesheets;

namespace elsaRa.Mobile.UI.Droid.Timesheets
{
	/// <summary>
	/// The item and contract lines at the top of a timesheet entry screen.
	/// </summary>
	class HeaderDetails
	{
		private TextView lblItem;
		private TextView lblContract;

		public HeaderDetails(View v)
		{
			this.lblItem = v.FindViewById<TextView>(Resource.Id.lblItem);
			this.lblContract = v.FindViewById<TextView>(Resource.Id.lblContract);
		}

		public void RefreshState(TimesheetEntryFormState state)
		{
			this.lblItem.Text = state.Item != null ? string.Format("{0} {1}", state.ItemNo, state.Item.Description) : state.ItemNo;
			this.lblContract.Text = state.ContNo;
		}
	}
}

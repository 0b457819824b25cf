/*
 * Shows each service-due result as a row with its service code, country, optional test code and
 * due date. The row is coloured red when the item is due today or earlier. It is coloured orange
 * for a later date when the screen was opened for a rented item added by barcode. Each row's
 * checkbox writes its state back to controller.State.ServiceDueItems by row position.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.ServiceDue;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Utilities;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.ServiceDue
{
    class ServiceDueAdapter : ModelAdapter<ServiceDueSearchResult>, CompoundButton.IOnCheckedChangeListener
    {
        /// <summary>
        /// Supplies ScreenFrom for the colour choice and the state list that checkbox changes are
        /// written into.
        /// </summary>
        protected elsaRa.Mobile.AppBusinessServices.ServiceModule.ServiceDue.ServiceDueController controller;

        public ServiceDueAdapter(Android.App.Activity context, List<ServiceDueSearchResult> items, ServiceDueController controller)
            : base(context, items)
		{
			this.controller = controller;
		}

		protected int ViewId { get { return Resource.Layout.ListItem_ServiceDue; } }

		/// <summary>
		/// These fields are overwritten for every row, so they only ever refer to the row most
		/// recently built.
		/// </summary>
		protected TextView txtServiceCode;
		protected TextView txtCountryCode;
		protected TextView txtTestCode;
		protected TextView txtServiceDue;
		protected CheckBox chkChecked;

		protected const string CheckedTag = "CheckedTag";

		/// <summary>
		/// A new view is inflated on each call instead of reusing convertView, so colours and Gone
		/// visibility set for one row never carry over to another.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = cdt.LayoutInflater.Inflate(ViewId, null);
			ServiceDueSearchResult searchResult = this[position];

			txtServiceCode = view.FindViewById<TextView>(Resource.Id.txtServiceCode);
			txtCountryCode = view.FindViewById<TextView>(Resource.Id.txtServiceCountry);
			txtTestCode = view.FindViewById<TextView>(Resource.Id.txtTestCode);
			txtServiceDue = view.FindViewById<TextView>(Resource.Id.txtServiceDue);

			txtServiceCode.Text = string.Format("{0} - {1}", searchResult.ServiceCode, searchResult.ServiceTypeDescription);
			txtCountryCode.Text = string.Format("{0}: {1}", cdt.Resources.GetString(Resource.String.ServiceCountry), searchResult.ServiceCountry);

			if (!string.IsNullOrWhiteSpace(searchResult.TestCode))
			{
				txtTestCode.Text = string.Format("{0}: {1}", cdt.Resources.GetString(Resource.String.Test), searchResult.TestCode);
			}
			else
			{
				txtTestCode.Visibility = ViewStates.Gone;
			}

            // DueDate is a string. If it cannot be parsed, or its date is not later than NullDate,
            // the due line is hidden. For example, a date two days ago turns red. A future date
            // turns orange when ScreenFrom is RentedHereAddedByBarcode and keeps the default
            // colour otherwise. The red test compares the full parsed value with today's midnight.
            DateTime dueDate = NullDate.nullDate;
			if (DateTime.TryParse(searchResult.DueDate, out dueDate))
			{
				if (dueDate.Date > NullDate.nullDate.Date)
				{
					txtServiceDue.Text = string.Format("{0}: {1}", cdt.Resources.GetString(Resource.String.ServiceDue), searchResult.DueDate);

					if ((dueDate <= DateTime.Now.Date))
					{
						txtServiceCode.SetTextColor(Color.Red);
						txtCountryCode.SetTextColor(Color.Red);
						// The test code is recoloured only when it is visible, that is, when the
						// result has a test code.
						if (txtTestCode.Visibility == ViewStates.Visible)
						{
							txtTestCode.SetTextColor(Color.Red);
						}
						txtServiceDue.SetTextColor(Color.Red);
					}
					else if (controller.ScreenFrom == ServiceDueEnums.ScreenServiceDueFrom.RentedHereAddedByBarcode)
					{
						txtServiceCode.SetTextColor(Color.Orange);
						txtCountryCode.SetTextColor(Color.Orange);
						if (txtTestCode.Visibility == ViewStates.Visible)
						{
							txtTestCode.SetTextColor(Color.Orange);
						}
						txtServiceDue.SetTextColor(Color.Orange);
					}

					// Bold is applied to any shown due line, whatever its colour.
					txtServiceDue.SetTypeface(txtServiceDue.Typeface, TypefaceStyle.Bold);
				}
				else
				{
					txtServiceDue.Visibility = ViewStates.Gone;
				}
			}
			else
			{
				txtServiceDue.Visibility = ViewStates.Gone;
			}

			// The row position is stored as the tag before the checkbox is set up.
			view.Tag = position;
			view.SetBackgroundResource(Resource.Drawable.checkable_list_selector);

			SetupCheckbox(view, position);

			return view;
		}

		/// <summary>
		/// The listener is removed before Checked is assigned, so restoring the saved value does
		/// not fire OnCheckedChanged and write back. It is then reattached for user taps.
		/// </summary>
		private void SetupCheckbox(View view, int position)
		{
			ServiceDueSearchResult searchResult = this[position];
			chkChecked = NullCheckViewFinder.NullCheckFindViewByID<CheckBox>(view, Resource.Id.chkChecked);
			chkChecked.Tag = position;

			chkChecked.SetOnCheckedChangeListener(null);
			chkChecked.Checked = searchResult.ServiceChecked;
			chkChecked.SetOnCheckedChangeListener(this);
		}

		/// <summary>
		/// The tag holds the row position, which indexes controller.State.ServiceDueItems, so that
		/// list must line up with the adapter's items. A checkbox without a tag is ignored.
		/// </summary>
		public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
		{
			if (buttonView.Tag != null)
			{
				controller.State.ServiceDueItems[(int)buttonView.Tag].ServiceChecked = isChecked;
			}
		}
	}
}

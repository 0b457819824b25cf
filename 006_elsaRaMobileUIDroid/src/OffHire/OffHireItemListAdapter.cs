/*
 * Binds off-hire scan results to list rows. For each row it picks the text, the quantity line, the
 * status icon, the memo and an optional report-scan-error button from the item's status and the
 * session settings. GetView fills the text for one of four status groups, then applies SetIcon and
 * SetMemo to every row. Where a report button is shown, SetButton attaches a ReportClickListener
 * that hands that row's item to the shared controller.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.OffHire;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using Activity = Android.App.Activity;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
	internal class OffHireItemListAdapter : ModelAdapter<ItemOffHireItem>
	{
		/// <summary>
		/// The helper formats the quantity line for staged rows, and the controller receives report
		/// clicks from every row.
		/// </summary>
		private OffHireItemHelper offHireItemHelper;
		private readonly ItemOffHireController controller;

		public OffHireItemListAdapter(
			Activity context, List<ItemOffHireItem> items, OffHireItemHelper offHireItemHelper, 
			ItemOffHireController controller) : base(context, items)
		{
			// A null helper or controller fails here at construction, not later on the first
			// staged row or button click.
			this.offHireItemHelper = offHireItemHelper ?? throw new NullReferenceException("offHireItemHelper");
			this.controller = controller ?? throw new NullReferenceException("controller");
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Rows are recycled through convertView, so each branch below sets both labels, the
			// quantity line's visibility and the button's visibility again; anything left unset
			// would keep the previous row's value.
			var view = convertView ?? cdt.LayoutInflater.Inflate(Resource.Layout.OffHireItemItem, null);
			var item = this[position];
			// The session is read for each row, so changes to the online state or the options show
			// on the next redraw.
			var appServices = SessionLocator.GetSession();

			if (item.Status == ItemOffHireItem.StatusEnum.Rejected || item.Status == ItemOffHireItem.StatusEnum.Error || item.Status == ItemOffHireItem.StatusEnum.Outstanding || item.Status == ItemOffHireItem.StatusEnum.HireOut)
			{
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemItemNumber).Text = item.Barcode;
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemDescription).Text = item.Details;
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemQuantityDetails).Visibility = ViewStates.Gone;
				// The report button is only offered for Error, and only while online with scan
				// error logging on; Rejected, Outstanding and HireOut rows never show it.
				if (appServices.MobileSystemOptions.ScanErrorLog && appServices.Online && item.Status == ItemOffHireItem.StatusEnum.Error)
				{
					view.FindViewById<Button>(Resource.Id.btnItemOffHireItemReportScanError).Visibility = ViewStates.Visible;
					SetButton(view, item);
				}
				else
				{
					view.FindViewById<Button>(Resource.Id.btnItemOffHireItemReportScanError).Visibility = ViewStates.Invisible;
				}
			}
			else if (item.Status == ItemOffHireItem.StatusEnum.Staged)
			{
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemItemNumber).Text = item.ItemNo + " - " + item.ItemDesc;
				var project = "";
				// A project number picks the project layout. For example, ProjectNo "P7" gives the
				// project description, " - P7", a line break and the group name. Without one, the
				// row shows the account and account name, then the delivery name and their
				// reference.
				if (!String.IsNullOrEmpty(item.ProjectNo))
				{
					project = item.ProjectDesc + " - " + item.ProjectNo + "\r\n" + item.ProjectGroupName;
				}
				else
				{
					project = item.Account + " - " + item.AccountName + "\r\n" + item.DelName + " Ref: " + item.TheirRef;
				}
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemDescription).Text = project;
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemQuantityDetails).Visibility = ViewStates.Visible;
				// Only staged rows show the quantity line, and its text comes from the helper
				// passed to the constructor.
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemQuantityDetails).Text = offHireItemHelper.GetQuantityDetails(item);
				view.FindViewById<Button>(Resource.Id.btnItemOffHireItemReportScanError).Visibility = ViewStates.Invisible;
			}
			else if (item.Status == ItemOffHireItem.StatusEnum.AlreadyHiredOut)
			{
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemItemNumber).Text = item.Barcode ?? "";
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemDescription).Text = item.Details;
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemQuantityDetails).Visibility = ViewStates.Gone;
				// The button is hidden first and then shown when scan error logging is on and the
				// session is online; unlike the first group, no Error status is needed here.
				view.FindViewById<Button>(Resource.Id.btnItemOffHireItemReportScanError).Visibility = ViewStates.Invisible;
				if (appServices.MobileSystemOptions.ScanErrorLog && appServices.Online)
				{
					view.FindViewById<Button>(Resource.Id.btnItemOffHireItemReportScanError).Visibility = ViewStates.Visible;
					SetButton(view, item);
				}
				else
				{
					view.FindViewById<Button>(Resource.Id.btnItemOffHireItemReportScanError).Visibility = ViewStates.Invisible;
				}
			}
			else
			{
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemItemNumber).Text = item.Barcode ?? "";
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemDescription).Text = item.Details;
				view.FindViewById<TextView>(Resource.Id.lblItemOffHireItemItemQuantityDetails).Visibility = ViewStates.Gone;
				view.FindViewById<Button>(Resource.Id.btnItemOffHireItemReportScanError).Visibility = ViewStates.Invisible;
			}
			// Icon and memo run for every status, including ones matched by no named branch above,
			// which show the barcode and details with no report button.
			SetIcon(view, item.Status);
			SetMemo(view, item);

			return view;
		}

		/// <summary>
		/// The memo shows only when the off-hire memo option is on, the session is corporate and
		/// the item's memo is non-empty; the text comes from the memo helper, but visibility is
		/// judged on item.Memo itself.
		/// </summary>
		private void SetMemo(View view, ItemOffHireItem item)
		{
			var appServices = SessionLocator.GetSession();
			var txt = view.FindViewById<TextView>(Resource.Id.lblItemItemNoMemo);
			bool optionEnabled = appServices.MobileSystemOptions.ShowItemsMemoInOffHire;
			if (optionEnabled && appServices.IsCorporate)
			{
				txt.Text = OffHireItemMemoHelper.GetOffHireItemMemo(appServices, item.Memo);
				txt.Visibility = String.IsNullOrEmpty(item.Memo) ? ViewStates.Gone : ViewStates.Visible;
			}
			else
			{
				txt.Visibility = ViewStates.Gone;
			}
		}
		
		/// <summary>
		/// Error and HireOut share the error icon, and Rejected or any other unlisted status falls
		/// to the default checked icon.
		/// </summary>
		private void SetIcon(View view, ItemOffHireItem.StatusEnum status)
		{
			var icon = view.FindViewById<ImageView>(Resource.Id.imageView1);
			switch (status)
			{
				case ItemOffHireItem.StatusEnum.Error:
				case ItemOffHireItem.StatusEnum.HireOut:
					icon.SetImageResource(Resource.Drawable.error);
					break;
				case ItemOffHireItem.StatusEnum.Staged:
					icon.SetImageResource(Resource.Drawable.staged);
					break;
				case ItemOffHireItem.StatusEnum.Outstanding:
					icon.SetImageResource(Resource.Drawable.queue);
					break;
				case ItemOffHireItem.StatusEnum.AlreadyHiredOut:
					icon.SetImageResource(Resource.Drawable.shake_blue_32);
					break;
				default:
					icon.SetImageResource(Resource.Drawable.blue_checked_32);
					break;
			}
		}

		/// <summary>
		/// Setting a new listener replaces one left from an earlier binding of this recycled view,
		/// so a click reports the item now shown.
		/// </summary>
		private void SetButton(View view,ItemOffHireItem item)
		{
			view.FindViewById<Button>(Resource.Id.btnItemOffHireItemReportScanError).SetOnClickListener(new ReportClickListener(controller, item));
		}

		/// <summary>
		/// Derives from Java.Lang.Object so the Android runtime can hold it as a Java click
		/// listener, and it captures one item per binding.
		/// </summary>
		private class ReportClickListener : Java.Lang.Object, View.IOnClickListener
		{
			private ItemOffHireController controller;
			private ItemOffHireItem item;

			public ReportClickListener(ItemOffHireController controller, ItemOffHireItem item)
			{
				this.controller = controller;
				this.item = item;
			}

			public void OnClick(View v)
			{
				// The click only raises the controller's event with the captured item; any
				// handling is left to that event's subscribers.
				this.controller.RaiseReportScanErrorBtnClicked(new ItemOffHireController.ReportScanErrorEventArgs()
				{
					item = this.item
				});
			}
		}
	}
}

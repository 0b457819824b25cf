/*
 * Gives the stock item creation screen typed access to its widgets. Each property looks its view
 * up by id on first read and caches it in the backing field. A null result is not cached, so a
 * read before the layout is set returns null and the lookup is tried again on the next read.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.CustomerStockCreation;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;


namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.ItemSearch.StockCreation
{
	internal abstract class CustomerStockItemCreationActivityBindings : SimpleTypedActivityBase<CreationControllerBase>
	{
		public ImageButton Search
		{
			get { return btnSearch ?? (btnSearch = FindViewById<ImageButton>(Resource.Id.btnSearch)); }
		}
		private ImageButton btnSearch;

		public TextView SerialNumber
		{
			get { return txtSerialNo ?? (txtSerialNo = FindViewById<TextView>(Resource.Id.txtSerialNo)); }
		}
		private TextView txtSerialNo;

		public TextView ItemNumberPrefix
		{
			get { return lblItemNumberPrefix ?? (lblItemNumberPrefix = FindViewById<TextView>(Resource.Id.lblItemNumberPrefix)); }
		}
		private TextView lblItemNumberPrefix;

		public TextView ItemNumber
		{
			get { return txtItemNo ?? (txtItemNo = FindViewById<TextView>(Resource.Id.txtItemNo)); }
		}
		private TextView txtItemNo;

		public TextView Description
		{
			get { return txtDescription ?? (txtDescription = FindViewById<TextView>(Resource.Id.txtDescription)); }
		}
		private TextView txtDescription;

		/// <summary>
		/// Its Enabled state follows the subclass's one-way binding from the controller's
		/// AllowSave.
		/// </summary>
		public Button Save
		{
			get { return btnSave ?? (btnSave = FindViewById<Button>(Resource.Id.btnSave)); }
		}
		private Button btnSave;
        
    }
}

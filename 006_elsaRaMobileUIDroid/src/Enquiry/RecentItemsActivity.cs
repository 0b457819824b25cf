/*
 * Lists recently looked-up records from RecentItemsController and opens an enquiry screen for a
 * chosen one. The list is read on create and again on every resume, so entries added while another
 * screen was open appear on return. A tap asks the controller for the item's options and keeps
 * only those that GetScreen maps to an activity. It then shows them in a dialog and starts the
 * chosen activity with the item's Target.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Enquiry
{
    /// <summary>
    /// The RecentItems option from the main menu: the contracts, orders and items looked up last,
    /// newest first. A tap offers the item's options and opens the chosen screen for it.
    /// </summary>
    [Activity(Label = "@string/RecentItems")]
    class RecentItemsActivity : ListActivityBase
    {
        RecentItemsController controller;
        RecentItemsAdapter adapter;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (Session == null)
            {
                return;
            }

            ActionBar?.SetDisplayHomeAsUpEnabled(true);
            controller = new RecentItemsController(Session);
            adapter = new RecentItemsAdapter(this, controller.GetItems());
            ListAdapter = adapter;
        }

        protected override void OnResume()
        {
            // Without a session, OnCreate left adapter and controller null; the ?. below then
            // skips the whole call, argument included, so GetItems is not reached.
            base.OnResume();
            // Screens opened from here add to the list, so it is read again on return.
            adapter?.UpdateItems(controller.GetItems());
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var item = adapter[position];
            // Only the options whose screen this app holds are offered.
            var options = controller.GetContextOptions(item).Where(o => GetScreen(o.Type) != null).ToList();
            // No dialog is shown when none of the item's options has a screen here.
            if (options.Count == 0)
            {
                return;
            }

            DialogHelper.ShowList(this, item.Title, options.Select(o => o.GetTitle()).ToArray(), (sender, e) =>
            {
                // e.Which indexes the filtered list; the titles shown were built from the same
                // list in the same order, so they match.
                var type = options[e.Which].Type;
                var intent = new Intent(this, GetScreen(type));
                // Each enquiry screen reads its own extra.
                intent.PutExtra(type == RecentItemsController.ContextOption.TypeEnum.HireEnquiry ? "ContractNumber"
                    : type == RecentItemsController.ContextOption.TypeEnum.SaleEnquiry ? "OrderNumber" : "ItemNo", item.Target);
                // For example, a hire enquiry option starts HireEnquiryActivity with Target under
                // ContractNumber; any type other than hire or sale enquiry uses ItemNo.
                StartActivity(intent);
            });
        }

        /// <summary>
        /// Maps an option type to the activity that shows it; types not listed give null and are
        /// filtered out before the dialog.
        /// </summary>
        static System.Type GetScreen(RecentItemsController.ContextOption.TypeEnum type)
        {
            switch (type)
            {
                case RecentItemsController.ContextOption.TypeEnum.StockEnquiry:
                    return typeof(StockInfoActivity);
                case RecentItemsController.ContextOption.TypeEnum.HireEnquiry:
                    return typeof(HireEnquiryActivity);
                case RecentItemsController.ContextOption.TypeEnum.SaleEnquiry:
                    return typeof(SaleEnquiryActivity);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Two-line row with title and description, plus a third line with the creation date in the
        /// general short format "g".
        /// </summary>
        class RecentItemsAdapter : ModelAdapter<RecentItem>
        {
            public RecentItemsAdapter(Activity context, List<RecentItem> items) : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var view = GetLayout(convertView, Resource.Layout.list_item_two_lines);
                var item = this[position];
                view.FindViewById<TextView>(Resource.Id.txtItemTitle).Text = item.Title;
                view.FindViewById<TextView>(Resource.Id.txtItemSubHeading).Text = item.Description;
                view.FindViewById<TextView>(Resource.Id.txtItemSubHeading2).Text = item.CreationDate.ToString("g");
                return view;
            }
        }
    }
}

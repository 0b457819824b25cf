/*
 * Lets the user search for customers and hand the chosen one back to the activity that started
 * this screen. The generic base class builds the controller and wires up the search box. This
 * subclass supplies a CustomerSearchController bound to the session and binds an adapter over the
 * controller's Results list. When a row is tapped, it packs that customer's code, name and two
 * default emails into a result Intent under the four key constants, then finishes.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Search
{
    [Activity(Label = "@string/CustomerSearch")]
    class CustomerSearchActivity : SearchActivityBase<CustomerSearchController, CustomerSearchResult, CustomerSearchActivity.CustomerSearchResultAdapter>
    {
        /// <summary>
        /// These are the extra names under which OnListItemClick returns the chosen customer, and
        /// the caller reads its result intent with these same strings.
        /// </summary>
        public const string CodeKey = "CodeKey";
        public const string NameKey = "NameKey";
        public const string CustomerEmailKey = "CustomerEmailKey";
        public const string ServiceEmailKey = "ServiceEmailKey";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The adapter starts over controller.Results, and the base class later pushes fresh
            // results into it through UpdateItems whenever a search completes.
            adapter = new CustomerSearchResultAdapter(this, controller.Results);
            ListAdapter = adapter;
        }

        protected override CustomerSearchController GetController()
        {
            return new CustomerSearchController(Session);
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // The position indexes the adapter's current items, so the tap maps to the customer
            // shown in that row.
            var selectedItem = adapter[position];

            var output = new Intent();
            output.PutExtra(CodeKey, selectedItem.Code);
            output.PutExtra(NameKey, selectedItem.Name);
            output.PutExtra(CustomerEmailKey, selectedItem.CustomerDefaultEmail);
            output.PutExtra(ServiceEmailKey, selectedItem.ServiceDefaultEmail);

            // Result Ok followed by Finish delivers the intent to whichever activity started this
            // one for a result.
            SetResult(Result.Ok, output);
            this.Finish();
        }

        internal class CustomerSearchResultAdapter : AdapterBase<CustomerSearchResult>, ISearchAdapter<CustomerSearchResult>
        {
            public CustomerSearchResultAdapter(Activity context, List<CustomerSearchResult> items)
                : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var currentItem = this[position];

                // A recycled row offered by the ListView is reused, and the two-line layout is
                // inflated only when there is none.
                var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.list_item_with_2_text, null);

                var code = view.FindViewById<TextView>(Resource.Id.txtListItemWith2TextTop);
                var name = view.FindViewById<TextView>(Resource.Id.txtListItemWith2TextBottom);
                var hiddenTextView = view.FindViewById<TextView>(Resource.Id.txtListItemWith2TextMiddle);
                // The layout's middle line is unused here, and Gone removes its space so only code
                // (top) and name (bottom) show. It is set on every call because recycled rows keep
                // earlier settings.
                hiddenTextView.Visibility = ViewStates.Gone;

                code.Text = currentItem.Code;
                name.Text = currentItem.Name;

                return view;
            }
        }
    }
}

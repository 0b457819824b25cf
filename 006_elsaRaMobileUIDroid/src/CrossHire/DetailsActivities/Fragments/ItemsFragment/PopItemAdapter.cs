using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments.ItemsFragment
{
    /// <summary>
    /// Rows of cross-hire order lines: item number, then the description with the quantity done
    /// this session out of what is still outstanding (ordered less collected; on a return,
    /// collected less returned).
    /// </summary>
    internal class PopItemAdapter : ModelAdapter<PopItem>
    {
        readonly bool returning;

        public PopItemAdapter(Activity context, List<PopItem> items, bool returning)
            : base(context, items)
        {
            this.returning = returning;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            var view = GetLayout(convertView, Resource.Layout.fragment_crosshire_items_view_list_item);

            view.FindViewById<TextView>(Resource.Id.fragment_crosshire_items_view_list_item_item_no_text_view).Text = item.ItemNo;
            view.FindViewById<TextView>(Resource.Id.fragment_crosshire_items_view_list_item_item_description_text_view).Text =
                AppendDetails(item.ItemDescription, true, context.Resources.GetString(Resource.String.pod_numberpicker_title),
                    string.Format("{0:0.##}/{1:0.##}", item.QuantityProcessedThisSession, returning ? item.QuantityCollected - item.QuantityReturned : item.QuantityOrdered - item.QuantityCollected));

            return view;
        }
    }
}

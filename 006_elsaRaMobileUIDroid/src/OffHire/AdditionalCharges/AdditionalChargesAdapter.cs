/*
 * Binds each added additional charge to a row showing its item number, quantity and description.
 * It wraps the list passed in by the activity, so the activity calls NotifyDataSetChanged after
 * that list changes.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.OffHire.AdditionalCharges;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.OffHire.AdditionalCharges
{
    class AdditionalChargesAdapter : ModelAdapter<AddedAdditionalCharge>
    {
        public AdditionalChargesAdapter(Activity context, List<AddedAdditionalCharge> addedItemList)
            : base(context, addedItemList)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = GetLayout(convertView, Resource.Layout.AdditionalChargeListItem);
            var charge = this[position];

            view.FindViewById<TextView>(Resource.Id.lblItemNo).Text = charge.ItemNo;
            view.FindViewById<TextView>(Resource.Id.lblQty).Text = charge.Quantity.ToString();
            // The null-conditional operators give null instead of throwing when a charge has no
            // description.
            view.FindViewById<TextView>(Resource.Id.lblDesc).Text = charge?.Description?.ToString();

            return view;
        }
    }
}

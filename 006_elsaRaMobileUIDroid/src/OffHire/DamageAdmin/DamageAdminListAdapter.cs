/*
 * Renders each InsertDamageChargesParameters in the damage admin list as a row with the item
 * number, an unknown-code warning and the damage name, reusing convertView when one is given, so
 * every field is set on each call.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.OffHire.DamageAdmin
{
    class DamageAdminListAdapter : AdapterBase<InsertDamageChargesParameters>, ISearchAdapter<InsertDamageChargesParameters>
    {
        public DamageAdminListAdapter(Activity context, List<InsertDamageChargesParameters> items)
            : base(context, items)
        {
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            var item = this[position];
            var view = convertView ?? cdt.LayoutInflater.Inflate(Resource.Layout.OffHireDamageAdminListRow, null);

            view.FindViewById<TextView>(Resource.Id.txtItemNumber).Text = item.ItemNumber;

            // The warning text shows only when Code is blank; a damage with a code gets an empty
            // string, so a reused row loses an earlier warning.
            view.FindViewById<TextView>(Resource.Id.searchresult_supportingdata1).Text =
                string.IsNullOrWhiteSpace(item.Code)
                ? cdt.Resources.GetString(Resource.String.unknown_damage_code)
                : string.Empty;

            var name = view.FindViewById<TextView>(Resource.Id.txtSupportingData1);

            // Visibility is set in both branches because a recycled row may have been hidden for a
            // previous item; a blank name collapses the name field.
            if (string.IsNullOrWhiteSpace(item.Name))
            {
                name.Visibility = ViewStates.Gone;
            }
            else
            {
                name.Visibility = ViewStates.Visible;
                name.Text = item.Name;
            }
            return view;
        }
    }
}

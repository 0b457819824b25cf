/*
 * Shows each Labour entry of a list as a row with its value and a read-only recharge checkbox.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments.NonTimerLabour
{
    internal class LabourAdapter : ModelAdapter<Labour>
    {
        public LabourAdapter(Activity context, List<Labour> labourList)
            : base(context, labourList)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View viewLine = GetLayout(convertView, Resource.Layout.nontimer_labour_item);

            Labour item = this[position];
            viewLine.FindViewById<TextView>(Resource.Id.txtValue).Text = item.LabourValue.ToString();

            var chkRecharge = viewLine.FindViewById<CheckBox>(Resource.Id.chkRecharge);
            // The checkbox is disabled so the row only shows the entry's recharge flag. Changes go
            // through the fragment's add and remove actions.
            chkRecharge.Enabled = false;
            chkRecharge.Checked = item.Recharge;
            return viewLine;
        }
    }
}

/*
 * Displays one workshop history record. SetUpControls finds each TextView in the
 * DisplayWorkshopHistory layout and binds it one way to the matching
 * DisplayWorkshopHistoryController property through MvvmLight's SetBinding. The interval and
 * service-type values also bind a boolean property to Visibility, and that property is shared by
 * the value and its label, so each pair shows or hides together. Every binding is added to the
 * bindings list.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.Core.Enquiry;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.AppBusinessServices.Enquiry;

using elsaRa.Mobile.CommonData;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Helpers;
using static elsaRa.Mobile.AppBusinessServices.Location;
using elsaRa.Mobile.CommonData.Interfaces;
using GalaSoft.MvvmLight.Command;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;


namespace elsaRa.Mobile.UI.Droid.Enquiry.Display
{
    internal class DisplayWorkshopHistoryFragment : MVVMFragmentBase<DisplayWorkshopHistoryController>
    {
        /// <summary>
        /// These view references are filled only in SetUpControls, and the binding lambdas read
        /// them afterwards.
        /// </summary>
        TextView txtTitle;
        TextView txtDate;
        TextView txtInterval;
        TextView txtStatus;
        TextView txtDescription;
        TextView txtSite;
        TextView txtMeter;
        TextView txtLabour;
        TextView txtMechanic;
        TextView txtNotes;
        TextView txtParts;
        TextView txtTestCode;
        TextView lblInterval;
        TextView lblServiceType;
        TextView txtServiceType;

        /// <summary>
        /// The layout resource whose views SetUpControls looks up by id.
        /// </summary>
        public override int ViewId
        {
            get { return Resource.Layout.DisplayWorkshopHistory; }
        }

        /// <summary>
        /// Each view must be found before its binding is created, because the target lambda reads
        /// the field when the binding is set up.
        /// </summary>
        protected override void SetUpControls()
        {
            txtTitle = view.FindViewById<TextView>(Resource.Id.title);
            // Bindings are added to the bindings collection so they stay referenced, since
            // MvvmLight bindings that nothing holds can be collected and stop updating.
            bindings.Add(this.SetBinding(() => controller.Title, () => txtTitle.Text));

            txtDate = view.FindViewById<TextView>(Resource.Id.date);
            bindings.Add(this.SetBinding(() => controller.Date, () => txtDate.Text));

            txtInterval = view.FindViewById<TextView>(Resource.Id.interval);
            bindings.Add(this.SetBinding(() => controller.Interval, () => txtInterval.Text));
            // BoolToVisibility turns IntervalVisible into a Visibility value for the interval
            // text.
            bindings.Add(this.SetBinding(() => controller.IntervalVisible, () => txtInterval.Visibility).ConvertSourceToTarget(ValueConverters.BoolToVisibility));
            lblInterval = view.FindViewById<TextView>(Resource.Id.kmHrs_static);
            // The label with id kmHrs_static binds to the same IntervalVisible flag, so the label
            // and the interval value are always hidden or shown together.
            bindings.Add(this.SetBinding(() => controller.IntervalVisible, () => lblInterval.Visibility).ConvertSourceToTarget(ValueConverters.BoolToVisibility));

            txtStatus = view.FindViewById<TextView>(Resource.Id.status);
            bindings.Add(this.SetBinding(() => controller.Status, () => txtStatus.Text));

            txtDescription = view.FindViewById<TextView>(Resource.Id.description);
            bindings.Add(this.SetBinding(() => controller.Description, () => txtDescription.Text));

            txtSite = view.FindViewById<TextView>(Resource.Id.site);
            bindings.Add(this.SetBinding(() => controller.Site, () => txtSite.Text));

            txtMeter = view.FindViewById<TextView>(Resource.Id.meter);
            // Meter, labour and mechanic are plain text bindings with no visibility rule, so these
            // views always stay in the layout.
            bindings.Add(this.SetBinding(() => controller.Meter, () => txtMeter.Text));

            txtLabour = view.FindViewById<TextView>(Resource.Id.labour);
            bindings.Add(this.SetBinding(() => controller.Labour, () => txtLabour.Text));

            txtMechanic = view.FindViewById<TextView>(Resource.Id.mechanic);
            bindings.Add(this.SetBinding(() => controller.Mechanic, () => txtMechanic.Text));

            txtNotes = view.FindViewById<TextView>(Resource.Id.notes);
            bindings.Add(this.SetBinding(() => controller.Notes, () => txtNotes.Text));

            txtParts = view.FindViewById<TextView>(Resource.Id.partsUsed);
            bindings.Add(this.SetBinding(() => controller.Parts, () => txtParts.Text));

            txtTestCode = view.FindViewById<TextView>(Resource.Id.testCode);
            // The test code binds as text only, with no visibility rule.
            bindings.Add(this.SetBinding(() => controller.TestCode, () => txtTestCode.Text));

            txtServiceType = view.FindViewById<TextView>(Resource.Id.serviceType);
            bindings.Add(this.SetBinding(() => controller.ServiceType, () => txtServiceType.Text));
            // ServiceTypeVisible drives the service type value through the same BoolToVisibility
            // converter used for the interval.
            bindings.Add(this.SetBinding(() => controller.ServiceTypeVisible, () => txtServiceType.Visibility).ConvertSourceToTarget(ValueConverters.BoolToVisibility));
            lblServiceType = view.FindViewById<TextView>(Resource.Id.serviceType_static);
            // The serviceType_static label follows the same ServiceTypeVisible flag as its value,
            // so the pair toggles as one.
            bindings.Add(this.SetBinding(() => controller.ServiceTypeVisible, () => lblServiceType.Visibility).ConvertSourceToTarget(ValueConverters.BoolToVisibility));
        }
    }
}

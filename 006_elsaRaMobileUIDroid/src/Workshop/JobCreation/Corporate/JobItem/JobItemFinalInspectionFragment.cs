/*
 * Binds the final inspection section of a job item to the controller. The test code and name text
 * views are bound two-way. Two layouts are shown or hidden from a pair of boolean controller
 * properties through the bool-to-visibility converter. The remove button asks the controller to
 * drop the final inspection, and the bound views follow whatever the controller then reports.
 */
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.JobItem
{
    internal class JobItemFinalInspectionFragment : MVVMFragmentBase<JobItemController>
    {
        public TextView FinalInspectionTestCode { get; private set; }
        public TextView FinalInspectionTestName { get; private set; }
        public LinearLayout LayNoFinalInspection { get; private set; }
        public LinearLayout LayFinalInspection { get; private set; }

        public override int ViewId => Resource.Layout.FragmentJobItemFinalInspection;

        protected override void SetUpControls()
        {
            FinalInspectionTestCode = view.FindViewById<TextView>(Resource.Id.txtjobitemFITestCode);
            // Each binding is kept in the bindings collection so it stays referenced for as long
            // as the fragment holds that collection.
            bindings.Add(this.SetBinding(() => controller.FinalInspectionTestCode, () => FinalInspectionTestCode.Text, BindingMode.TwoWay));

            FinalInspectionTestName = view.FindViewById<TextView>(Resource.Id.txtjobitemFITestName);
            bindings.Add(this.SetBinding(() => controller.FinalInspectionTestName, () => FinalInspectionTestName.Text, BindingMode.TwoWay));

            LayNoFinalInspection = view.FindViewById<LinearLayout>(Resource.Id.layjobitemnofibutton);
            LayFinalInspection = view.FindViewById<LinearLayout>(Resource.Id.layjobitemfibutton);

            // The visible and not-visible properties drive separate layouts, so which layout shows
            // depends on the controller keeping the two properties opposite.
            bindings.Add(this.SetBinding(() => controller.FinalInspectionVisible, () => LayFinalInspection.Visibility).ConvertSourceToTarget(ValueConverters.BoolToVisibility));
            bindings.Add(this.SetBinding(() => controller.FinalInspectionNotVisible, () => LayNoFinalInspection.Visibility).ConvertSourceToTarget(ValueConverters.BoolToVisibility));

            view.FindViewById<Button>(Resource.Id.jobitemfiremovebtn).Click += BtnRemove_Click;
        }

        private void BtnRemove_Click(object sender, System.EventArgs e)
        {
            controller.RemoveFinalInspection();
        }
    }
}

/*
 * Shows the name of one test from an item's test history. The activity builds its controller from
 * the ItemKey and StateKey intent extras, and the base class hosts a single fragment under
 * FragmentTag. The fragment binds the controller's TestName to its text view.
 */
using System;
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Enquiry;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;

namespace elsaRa.Mobile.UI.Droid.Enquiry.Display
{
    /// <summary>
    /// One test of an item's test history, opened from the stock info tests list.
    /// </summary>
    [Activity(Label = "@string/Tests", WindowSoftInputMode = Android.Views.SoftInput.StateAlwaysHidden)]
    class DisplayTestHistoryActivity : MVVMSingleFragmentActivityBase<DisplayTestHistoryController>
    {
        public const string ItemKey = "ItemKey";
        public const string StateKey = "StateKey";

        /// <summary>
        /// An extra missing from the intent reaches the controller as null.
        /// </summary>
        protected override DisplayTestHistoryController BuildNewController()
        {
            return new DisplayTestHistoryController(Intent.GetStringExtra(ItemKey), Intent.GetStringExtra(StateKey));
        }

        protected override string FragmentTag
        {
            get { return "DisplayTestHistoryFragment"; }
        }

        protected override Func<Fragment> FragmentConstructor
        {
            get { return () => new DisplayTestHistoryFragment(); }
        }
    }

    internal class DisplayTestHistoryFragment : MVVMFragmentBase<DisplayTestHistoryController>
    {
        TextView txtTestName;

        public override int ViewId
        {
            get { return Resource.Layout.DisplayTestHistory; }
        }

        protected override void SetUpControls()
        {
            txtTestName = view.FindViewById<TextView>(Resource.Id.testName);
            // MvvmLight's default one-way binding: the text follows TestName, and nothing flows
            // back to the controller.
            bindings.Add(this.SetBinding(() => controller.TestName, () => txtTestName.Text));
        }
    }
}

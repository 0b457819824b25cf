/*
 * Fills the memo tab from the cross-hire controller. After Initialise, the internal memo appears
 * behind a localised label and the external memo as it stands.
 */
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.CrossHire;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments
{
    /// <summary>
    /// Memo tab: the order's internal and external memos.
    /// </summary>
    internal abstract class CrossHireMemoFragmentBase<TController> : MVVMFragmentBase<TController>
        where TController : CrossHireEnquiryController
    {
        public override int ViewId => Resource.Layout.crosshire_memo;

        protected override void SetUpControls()
        {
            controller.Initialise();

            // Only the internal memo gets a label prefix; the external text is shown bare.
            view.FindViewById<TextView>(Resource.Id.crosshire_memo_internal).Text = $"{GetString(Resource.String.InternalMemo)}: {controller.InternalMemo}";
            view.FindViewById<TextView>(Resource.Id.crosshire_memo_external).Text = controller.ExternalMemo;
        }
    }
}

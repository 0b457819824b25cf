/*
 * Fills the order header tab from the cross-hire controller, calling Initialise first and then
 * copying each header property into its text view. Order and account carry localised label
 * prefixes, and the other fields are shown bare.
 */
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.CrossHire;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments.HeaderFragments
{
    /// <summary>
    /// Order tab: the order's header details, read from the controller once it is set.
    /// </summary>
    internal abstract class CrossHireHeaderFragmentBase<TController> : MVVMFragmentBase<TController>
        where TController : CrossHireEnquiryController
    {
        public override int ViewId => Resource.Layout.crosshire_header;

        protected override void SetUpControls()
        {
            controller.Initialise();

            view.FindViewById<TextView>(Resource.Id.crosshire_header_order_no).Text = $"{GetString(Resource.String.Order)}: {controller.OrderNumber}";
            view.FindViewById<TextView>(Resource.Id.crosshire_header_account).Text = $"{GetString(Resource.String.Account)}: {controller.Account}";
            view.FindViewById<TextView>(Resource.Id.crosshire_header_ordered_by).Text = controller.OrderedBy;
            view.FindViewById<TextView>(Resource.Id.crosshire_header_delivery_name).Text = controller.DeliveryName;
            view.FindViewById<TextView>(Resource.Id.crosshire_header_delivery_address).Text = controller.DeliveryAddress;
            view.FindViewById<TextView>(Resource.Id.crosshire_header_phone).Text = controller.PhoneNumber;
            // The :d format gives the current culture's short date, followed by a space and the
            // instructions; empty instructions leave only the date.
            view.FindViewById<TextView>(Resource.Id.crosshire_header_collection).Text = $"{controller.CollectionDate:d} {controller.CollectionInstructions}";
            view.FindViewById<TextView>(Resource.Id.crosshire_header_return).Text = $"{controller.ReturnDate:d} {controller.ReturnInstructions}";
        }
    }

    /// <summary>
    /// The concrete pick-up and drop-off headers only bind the base to their controller type and
    /// add nothing of their own.
    /// </summary>
    internal class CrossHirePickUpHeaderFragment : CrossHireHeaderFragmentBase<CrossHirePickUpController>
    {
    }

    internal class CrossHireDropOffHeaderFragment : CrossHireHeaderFragmentBase<CrossHireDropOffController>
    {
    }
}

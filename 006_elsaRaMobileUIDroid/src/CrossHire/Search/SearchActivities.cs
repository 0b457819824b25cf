/*
 * Search screens for cross-hire pick-up, enquiry and drop-off. Each concrete activity gives the
 * tag and factory of its search fragment, builds its controller with OpenDetailsActivity as the
 * callback, and names the details activity to open. When the controller reports a chosen result as
 * serialized data, the shared base starts that details activity with the data attached. The three
 * fragments share one list binding that turns each CrossHireSearchResult into a row.
 */
namespace elsaRa.Mobile.UI.Droid.CrossHire.Search
{
	using System;

	using Android.App;
	using Android.Content;
	using Android.Views;
	using Android.Widget;

	using GalaSoft.MvvmLight.Helpers;

	using elsaRa.Mobile.AppBusinessServices.CrossHire.SearchControllers;
	using elsaRa.Mobile.CommonData.Models;
	using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
	using elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities;
	using elsaRa.Mobile.UI.Droid.Search.MVVMSearch;

	using Newtonsoft.Json;

	[Activity(Label = "@string/CrossHirePickUp", WindowSoftInputMode = SoftInput.AdjustPan)]
    internal class CrossHirePickUpSearchActivity : CrossHireSearchActivityBase<CrossHirePickUpSearchController>, AppBusinessServices.Interfaces.IFragmentInitializer<CrossHirePickUpSearchController>
    {
        protected override string FragmentTag { get { return "CrossHireCollectionSearchFragment"; } }

        protected override System.Func<Fragment> FragmentConstructor { get { return () => new CrossHireCollectionSearchFragment(); } }

        protected override CrossHirePickUpSearchController BuildNewController()
        {
            // The controller is given OpenDetailsActivity, so a result picked here leads to
            // CrossHirePickUpActivity through GetDetailsIntent.
            return new CrossHirePickUpSearchController(this.Session, this.OpenDetailsActivity);
        }

        protected override Intent GetDetailsIntent()
        {
            return new Intent(this, typeof(CrossHirePickUpActivity));
        }
    }

    [Activity(Label = "@string/CrossHireEnquiry", WindowSoftInputMode = SoftInput.AdjustPan)]
    internal class CrossHireEnquirySearchActivity : CrossHireSearchActivityBase<CrossHireEnquirySearchController>, AppBusinessServices.Interfaces.IFragmentInitializer<CrossHireEnquirySearchController>
    {
        protected override string FragmentTag { get { return "CrossHireEnquirySearchFragment"; } }

        protected override System.Func<Fragment> FragmentConstructor { get { return () => new CrossHireEnquirySearchFragment(); } }

        protected override CrossHireEnquirySearchController BuildNewController()
        {
            // Same wiring as pick-up; a chosen result opens CrossHireEnquiryActivity.
            return new CrossHireEnquirySearchController(this.Session, this.OpenDetailsActivity);
        }

        protected override Intent GetDetailsIntent()
        {
            return new Intent(this, typeof(CrossHireEnquiryActivity));
        }
    }

    [Activity(Label = "@string/CrossHireDropOff", WindowSoftInputMode = SoftInput.AdjustPan)]
    internal class CrossHireDropOffSearchActivity : CrossHireSearchActivityBase<CrossHireDropOffSearchController>
    {
	    /// <summary>
	    /// Drop-off search is paired with the fragment named as a return search.
	    /// </summary>
	    protected override string FragmentTag { get { return "CrossHireReturnSearchFragment"; } }

	    protected override System.Func<Fragment> FragmentConstructor { get { return () => new CrossHireReturnSearchFragment(); } }
	    
	    protected override CrossHireDropOffSearchController BuildNewController()
	    {
		    // A chosen result opens CrossHireDropOffActivity through GetDetailsIntent.
		    return new CrossHireDropOffSearchController(this.Session, this.OpenDetailsActivity);
	    }

	    protected override Intent GetDetailsIntent()
	    {
		    return new Intent(this, typeof(CrossHireDropOffActivity));
	    }
    }

    /// <summary>
    /// Shared by the three search activities. Subclasses supply the details Intent, and
    /// OpenDetailsActivity is the callback their controllers are built with.
    /// </summary>
    internal abstract class CrossHireSearchActivityBase<T> : MVVMSingleFragmentActivityBase<T>, AppBusinessServices.Interfaces.IFragmentInitializer<T>
        where T : AppBusinessServices.Interfaces.IMVVMController
    {
        protected abstract Intent GetDetailsIntent();

        /// <summary>
        /// Takes the already serialized result from the controller and forwards it unchanged;
        /// HandleActivityCancel runs first, before the details activity is started.
        /// </summary>
        protected void OpenDetailsActivity(string serializedData)
        {
            this.HandleActivityCancel();

            var intent = this.GetDetailsIntent();
            // The string is attached as it stands under SerializedDataKey; nothing here checks it
            // for null or empty.
            intent.PutExtra("SerializedDataKey", serializedData);
            this.StartActivity(intent);
        }
    }

    internal class CrossHireEnquirySearchFragment : CrossHireSearchFragment<CrossHireEnquirySearchController>
    {
        protected override string SearchForText { get; }
    }

    internal class CrossHireCollectionSearchFragment : CrossHireSearchFragment<CrossHirePickUpSearchController>
    {
        protected override string SearchForText { get; }
    }

    internal class CrossHireReturnSearchFragment : CrossHireSearchFragment<CrossHireDropOffSearchController>
    {
	    protected override string SearchForText { get; }
    }

    /// <summary>
    /// Base for the three search fragments. The controller constraint requires it both to run
    /// searches and to expose a Results list of CrossHireSearchResult, which BindList adapts.
    /// </summary>
    internal abstract class CrossHireSearchFragment<TController> : MVVMSearchFragment<TController, CrossHireSearchResult>
        where TController : class, AppBusinessServices.Search.IMVVMSearchController<CrossHireSearchResult>, AppBusinessServices.Interfaces.IMVVMController, AppBusinessServices.Search.IListSearchResults<CrossHireSearchResult>
    {
        protected override void BindList()
        {
	        // GetAdapter calls this lambda for each row. A recycled view is reused, and only a
	        // null view is inflated, from the job search row layout.
	        ListAdapter = controller.Results.GetAdapter(
				(position, item, view) =>
				{
					if (view == null)
					{
						view = Activity.LayoutInflater.Inflate(Resource.Layout.JobSearchResultsListRow, null);
					}

					var jobNumberLabel = view.FindViewById<TextView>(Resource.Id.txtJobNo);
					// In this layout the txtJobNo field shows the order number and the txtOrderNo
					// field shows the account name.
					jobNumberLabel.Text = item.OrderNumber;

					var orderNoLabel = view.FindViewById<TextView>(Resource.Id.txtOrderNo);
					orderNoLabel.Text = item.AccountName;

					TextView txtStatus = view.FindViewById<TextView>(Resource.Id.txtStatus);
					// The status field of the shared row layout is hidden on every row, recycled
					// ones included, since nothing here fills it.
					txtStatus.Visibility = ViewStates.Gone;

					return view;
				});
        }
    }
}

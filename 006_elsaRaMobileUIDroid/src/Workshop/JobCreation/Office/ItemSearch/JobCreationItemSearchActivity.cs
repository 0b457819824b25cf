/*
 * A plain item search that hands the shared base an ItemSearchController with no customer
 * callback.
 */
using Android.App;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.ItemSearch
{
    [Activity(Label = "@string/JobCreationItemSearchActivity", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class JobCreationItemSearchActivity : JobCreationItemSearchActivityBase<ItemSearchController>
    {
        protected override ItemSearchController GetController()
        {
            return new ItemSearchController(Session);
        }
    }
}

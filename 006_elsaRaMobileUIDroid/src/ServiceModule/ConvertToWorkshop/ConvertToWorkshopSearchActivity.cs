using System;
using Android.App;
using Android.Content;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.ConvertToWorkshop;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.UI.Droid.Search.MVVMSearch;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.ConvertToWorkshop
{
    /// <summary>
    /// First screen of converting a service record into a workshop job: finds the item's service
    /// and repair records; picking one opens the conversion screen with the record's key.
    /// </summary>
    [Activity(Label = "@string/ConvertToWorkshopJob", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    internal class ConvertToWorkshopSearchActivity : MVVMSearchActvityBase<ConvertToWorkshopSearchController, StockItemServiceRecord>
    {
        protected override ConvertToWorkshopSearchController BuildNewController()
        {
            return new ConvertToWorkshopSearchController(Session, OpenDetailsActivity, new ServiceHelper(Session));
        }

        protected override string FragmentTag => "ConvertToWorkshopSearchFragment";

        protected override Func<Fragment> FragmentConstructor => () => new ConvertToWorkshopSearchFragment();

        private void OpenDetailsActivity(string serviceRecordKey)
        {
            var intent = new Intent(this, typeof(ConvertToWorkshopActivity));
            intent.PutExtra(ConvertToWorkshopActivity.ServiceRecordKey, serviceRecordKey);
            StartActivity(intent);
        }
    }
}

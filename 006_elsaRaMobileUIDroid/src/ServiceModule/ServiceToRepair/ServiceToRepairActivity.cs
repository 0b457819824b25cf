/*
 * Hosts the single fragment that turns a stand-alone service into a repair. The base class gets
 * the fragment's tag and constructor from here, and BuildNewController builds the controller from
 * the extras that the book-out screen puts under the keys below.
 */
using System;
using Android.App;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.ServiceToRepair;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core.ServiceModule;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.ServiceToRepair
{
    /// <summary>
    /// Turns a stand-alone service into a repair, started from book out with the service record's
    /// details as extras; the fragment returns the quantity booked into damage.
    /// </summary>
    [Activity(Label = "@string/bookOutTitle", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class ServiceToRepairActivity : MVVMSingleFragmentActivityBase<ServiceToRepairController>
    {
        /// <summary>
        /// The caller must put extras under these keys with the types read in BuildNewController.
        /// </summary>
        public const string QtyKey = "QtyKey";
        public const string ServiceRecIdKey = "ServiceRecIdKey";
        public const string ContNoKey = "ContNoKey";
        public const string CIRecIdKey = "CIRecIdKey";
        public const string UniqueKey = "UniqueKey";
        public const string OHInfoKey = "OHInfoKey";
        public const string ItemTypeKey = "ItemTypeKey";

        /// <summary>
        /// These give the base class the single fragment's tag and a way to create it.
        /// </summary>
        protected override string FragmentTag => "ServiceToRepairFragment";

        protected override Func<Fragment> FragmentConstructor => () => new ServiceToRepairFragment();

        protected override ServiceToRepairController BuildNewController()
        {
            // Missing extras give a quantity of 0, unique false and null strings. ItemTypeKey is
            // read as a double and truncated before the enum cast, so 2.0 becomes value 2 and an
            // absent extra becomes 0.
            return new ServiceToRepairController(
                Intent.GetDoubleExtra(QtyKey, 0),
                Intent.GetStringExtra(ServiceRecIdKey),
                Intent.GetBooleanExtra(UniqueKey, false),
                Session,
                new ServiceToRepairTextManager(),
                Intent.GetStringExtra(OHInfoKey),
                new ImageLoader(Session, this),
                Intent.GetStringExtra(ContNoKey),
                Intent.GetStringExtra(CIRecIdKey),
                (StockItemEnums.ItemTypeOffice)(int)Intent.GetDoubleExtra(ItemTypeKey, 0));
        }
    }
}

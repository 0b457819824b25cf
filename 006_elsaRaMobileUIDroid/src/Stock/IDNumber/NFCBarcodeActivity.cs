/*
 * Hosts NFCBarcodeFragment as this activity's single fragment. The controller is built from the
 * session that SessionLocator returns, not from the base Session property.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.AppBusinessServices.Stock.IDNumber;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.Barcode;
using GalaSoft.MvvmLight.Helpers;
using System;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.IDNumber
{
    [Activity(Label = "@string/IDNumber", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class NFCBarcodeActivity : MVVMSingleFragmentActivityBase<NFCBarcodeController>
    {
        /// <summary>
        /// GetSession is called with false.
        /// </summary>
        protected override NFCBarcodeController BuildNewController() =>
            new NFCBarcodeController(SessionLocator.GetSession(false));

        protected override string FragmentTag => "NFCBarcodeFragment";
        protected override Func<Fragment> FragmentConstructor => () => new NFCBarcodeFragment();
    }
}

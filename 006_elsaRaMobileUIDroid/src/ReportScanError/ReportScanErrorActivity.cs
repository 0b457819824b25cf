/*
 * Hosts the report-scan-error screen: the launching intent's extras are unpacked into a
 * ReportScanErrorController, which also receives two callbacks that open an account or contract
 * search for a result. When a search comes back OK, its extras go into the controller's
 * UpdateAccountDetails or UpdateContractDetails, so the controller's data changes without the
 * controller being rebuilt. Pressing back asks for confirmation before the activity finishes.
 */
using System;
using Android.App;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.ReportScanError;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation;
using elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire;
using static elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire.ItemOffHireItem;

namespace elsaRa.Mobile.UI.Droid.ReportScanError
{
    [Activity(Label = "@string/ReportScanError", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    class ReportScanErrorActivity : MVVMSingleFragmentActivityBase<ReportScanErrorController>
    {
        /// <summary>
        /// Intent extra keys a caller uses to fill this screen; each one is read in
        /// BuildNewController.
        /// </summary>
        public const string AcctNo = "AcctNo";
        public const string AcctName = "AcctName";
        public const string ContNo = "ContNo";
        public const string ItemDesc = "ItemDesc";
        public const string ItemNo = "ItemNo";
        public const string ScrnMsg = "ScrnMsg";
        public const string SrcScrn = "SrcScrn";
        public const string SrcValue = "SrcValue";
        public const string Qty = "Qty";
        public const string LogMemo = "LogMemo";
        public const string UniqueItem = "UniqueItem";
        public const string LastUniqueItemContNo = "LastUniqueItemContNo";
        public const string ItemStatus = "ItemStatus";
               
        /// <summary>
        /// Request codes that let OnActivityResult tell which search is returning, so the two
        /// values must stay distinct.
        /// </summary>
        const int AccountSearchRequestCode = 1;
        const int ContractSearchRequestCode = 3;

        protected override string FragmentTag { get { return "ReportScanErrorFragment"; } }

        protected override Func<Fragment> FragmentConstructor
        {
            get
            {
                return () => 
                { 
                    return new ReportScanErrorFragment(); 
                };
            }
        }
        /// <summary>
        /// Missing extras come back as null for the string values, 0 for SrcValue and Qty, false
        /// for UniqueItem, and 0 cast to StatusEnum for ItemStatus. The session is cast to
        /// IAppServices, so the session object must implement that interface.
        /// </summary>
        protected override ReportScanErrorController BuildNewController()
        {
            var acctNo = Intent.GetStringExtra(AcctNo);
            var acctName = Intent.GetStringExtra(AcctName);
            var contNo = Intent.GetStringExtra(ContNo);
            var itemDesc = Intent.GetStringExtra(ItemDesc);
            var itemNo = Intent.GetStringExtra(ItemNo);
            var scrnMsg = Intent.GetStringExtra(ScrnMsg);
            var srcScrn = Intent.GetStringExtra(SrcScrn);
            var srcValue = Intent.GetIntExtra(SrcValue, 0);
            var qty = Intent.GetIntExtra(Qty, 0);
            var logMemo = Intent.GetStringExtra(LogMemo);
            var uniqueItem = Intent.GetBooleanExtra(UniqueItem, false);
            var lastUniqueItemContNo = Intent.GetStringExtra(LastUniqueItemContNo);
            var itemStatus = (StatusEnum)Intent.GetIntExtra(ItemStatus, 0);

            // The two trigger methods are passed as delegates, so the controller can open a search
            // screen without knowing about Android intents.
            return new ReportScanErrorController((IAppServices)SessionLocator.GetSession(false), acctNo, acctName, contNo, itemDesc, itemNo, scrnMsg, srcScrn, srcValue, qty, logMemo, uniqueItem, lastUniqueItemContNo, itemStatus, ContractNumberSearchTrigger, AccountSearchTrigger);
        }

        /// <summary>
        /// Passes the typed text as the SearchText extra and waits for the outcome under
        /// ContractSearchRequestCode.
        /// </summary>
        protected void ContractNumberSearchTrigger(string searchText)
        {
            var intent = new Intent(this, typeof(ContractSearchSearchActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, ContractSearchRequestCode);
        }

        protected void AccountSearchTrigger(string searchText)
        {
            var intent = new Intent(this, typeof(CustomerSearchActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, AccountSearchRequestCode); 
        }

        /// <summary>
        /// An OK result is handled here and the method returns early. Cancelled results and unknown
        /// request codes fall through to the base handler. If an OK result lacks a required extra,
        /// ArgumentNullException is thrown instead of the controller being updated with nulls.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case AccountSearchRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        var acctNo = data.GetStringExtra("CodeKey") ?? throw new ArgumentNullException("Code");
                        var acctName = data.GetStringExtra("NameKey") ?? throw new ArgumentNullException("NameKey");

                        controller.UpdateAccountDetails(acctNo, acctName);
                        return;
                    }
                    break;

                case ContractSearchRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        // A contract result also carries its account, so the controller gets the
                        // contract number, account number and account name together.
                        var contNo = data.GetStringExtra("ContNoKey") ?? throw new ArgumentNullException(ContNo);
                        var acctNo = data.GetStringExtra("AcctNoKey") ?? throw new ArgumentNullException(AcctNo);
                        var acctName = data.GetStringExtra("AcctNameKey") ?? throw new ArgumentNullException(AcctName);

                        controller.UpdateContractDetails(contNo, acctNo, acctName);
                        return;
                    }
                    break;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Back does not call the base handler, so the screen closes only through Finish in the
        /// confirmation callback; dismissing the dialog keeps the user on this screen.
        /// </summary>
        public override void OnBackPressed()
        {
            var message = string.Format(Resources.GetString(Resource.String.ConfirmExitPageMessage), Resources.GetString(Resource.String.Search));
            DialogHelper.ShowAreYouSure(this, message, (x, y) => { Finish(); });
        }
    }
}

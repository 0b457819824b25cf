/*
 * Shows a contract search and the loaded contract's header. In OnActivityCreated the fragment is
 * handed to the activity's InitializeFragment when the activity implements IFragmentActivity; Init
 * then binds the controller and sets up the search control. From then on the controller's events
 * drive everything: FormStateChanged redraws the header and can switch to the items tab, and
 * ShowAdvancedSearchContract opens ContractSearchActivity. The barcode scan and advanced-search
 * results come back through OnActivityResult and feed serItem.Search. A ContractNumber extra in
 * the activity's intent is searched once in OnStart.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;

namespace elsaRa.Mobile.UI.Droid.Common
{
    /// <summary>
    /// The contract tab: a contract search and the loaded contract's header (account, site, dates).
    /// </summary>
    internal class ContractFragment : SearchFragmentBase<SearchContract>
    {
        public const string FragmentTag = "ContractFragment";
        /// <summary>
        /// The two request codes tell OnActivityResult which child screen has returned.
        /// </summary>
        const int BarcodeRequestCode = 1;
        const int AdvancedSearchRequestCode = 2;

        IContractSearch controller;
        int itemsTab;
        bool allowSearch;
        bool showItemsOnLoad;
        TextView lblContract;
        TextView lblAccount;
        TextView lblSite;
        TextView lblDates;

        /// <summary>
        /// itemsTab is the tab shown once a contract loads when showItemsOnLoad is set; without
        /// allowSearch the search panel is hidden and the controller's contract is only shown.
        /// </summary>
        public void Init(IContractSearch controller, int itemsTab, bool allowSearch, bool showItemsOnLoad)
        {
            // Subscribing only when the controller changes means that repeated Init calls with the
            // same controller do not attach the handlers twice, which would redraw twice per
            // event.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
                this.controller.ShowAdvancedSearchContract += controller_ShowAdvancedSearchContract;
            }

            this.itemsTab = itemsTab;
            this.allowSearch = allowSearch;
            this.showItemsOnLoad = showItemsOnLoad;
            // serItem is assigned in OnCreateView, so Init has to run after the view exists or
            // this line dereferences null.
            serItem.Initialize(controller);
            serItem.BtnBarcode.SetupScanner(this, BarcodeRequestCode);
            // RefreshValues returns early if the labels do not exist yet.
            RefreshValues();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ContractHeader, container, false);
            serItem = view.FindViewById<SearchContract>(Resource.Id.serContract);
            lblContract = view.FindViewById<TextView>(Resource.Id.lblContract);
            lblAccount = view.FindViewById<TextView>(Resource.Id.lblContractAccount);
            lblSite = view.FindViewById<TextView>(Resource.Id.lblContractSite);
            lblDates = view.FindViewById<TextView>(Resource.Id.lblContractDates);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // Without an IFragmentActivity host nothing calls Init from here, and the controller
            // stays null.
            base.OnActivityCreated(savedInstanceState);
            (Activity as Interfaces.IFragmentActivity)?.InitializeFragment(this);
        }

        public override void OnStart()
        {
            base.OnStart();

            // A contract handed over by the opening screen is looked up once.
            string contNo = Activity.Intent.GetStringExtra("ContractNumber");
            // OnStart runs every time the screen comes back to the foreground; removing the extra
            // keeps a later return from searching the same number again over the user's choice.
            Activity.Intent.RemoveExtra("ContractNumber");
            if (!string.IsNullOrWhiteSpace(contNo))
            {
                // A missing, empty or whitespace-only number starts no search.
                serItem.Search(contNo);
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == BarcodeRequestCode)
            {
                // The scanner button's helper gets the result whatever the result code, including
                // a cancel.
                serItem.BtnBarcode.HandleBarcode(resultCode, data);
                return;
            }

            if (requestCode == AdvancedSearchRequestCode)
            {
                // A cancelled advanced search changes nothing; on Ok, the chosen contract number
                // goes through the normal search.
                if (resultCode == Result.Ok)
                {
                    serItem.Search(data.GetStringExtra(ContractSearchActivity.ResultKey));
                }
                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowAdvancedSearchContract -= controller_ShowAdvancedSearchContract;
            }
        }

        void controller_ShowAdvancedSearchContract(object sender, ShowAdvancedSearchEventArgs e)
        {
            // Activity is null once the fragment is detached; the event is then dropped.
            Activity?.RunOnUiThread(() =>
            {
                var intent = new Intent(Activity, typeof(ContractSearchActivity));
                intent.PutExtra(ContractSearchActivity.SearchTextKey, e.SearchText);
                intent.PutExtra(ContractSearchActivity.FilterKey, e.SearchFilter);
                StartActivityForResult(intent, AdvancedSearchRequestCode);
            });
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(() =>
            {
                RefreshValues();
                // This runs on every FormStateChanged while a contract is loaded, not just the
                // first one. For example, an itemsTab of 1 selects the second navigation item each
                // time.
                if (showItemsOnLoad && controller.ContractLoaded)
                {
                    Activity.ActionBar.SetSelectedNavigationItem(itemsTab);
                }
            });
        }

        void RefreshValues()
        {
            // A null lblContract means OnCreateView has not run yet, so there are no views to
            // fill; a null controller means Init has not run.
            if (controller == null || lblContract == null)
            {
                return;
            }

            // Visibility is applied again on each refresh, so a later Init with a different
            // allowSearch takes effect.
            serItem.Visibility = allowSearch ? ViewStates.Visible : ViewStates.Gone;
            var contract = controller.Contract;
            // With no contract, every label is blanked, so the previous contract's header does not
            // stay on screen.
            lblContract.Text = contract == null ? string.Empty : contract.ContNo;
            lblAccount.Text = contract == null ? string.Empty : $"{contract.Acct} - {contract.AcctName}";
            lblSite.Text = contract == null ? string.Empty : $"{contract.DelName}, {contract.DelAddress}";
            lblDates.Text = contract == null ? string.Empty : $"{contract.StartDate.ToShortDateString()} - {contract.EndDate.ToShortDateString()}";
        }
    }
}

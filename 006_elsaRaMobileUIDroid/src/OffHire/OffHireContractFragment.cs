/*
 * Shows and edits the counts of a contract off-hire through the controller handed to Init. Button
 * handlers start contract and item searches, the item and grouped non-unique screens, the
 * additional charges screen and processing. The controller answers through FormStateChanged,
 * ItemUpdated and OpenNonUniqueQuantities, which the fragment posts to the UI thread. UpdateState
 * uses ContractLoaded to switch the screen between contract search and counting and fills the list
 * in the controller's sort order. OnActivityResult reloads or updates controller state from the
 * screens it started, and ContractItemsAdapter draws each line with its counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire.AdditionalCharges;
using elsaRa.Mobile.AppBusinessServices.OffHire.ContractOffHire;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.OffHire.AdditionalCharges;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    /// <summary>
    /// The contract off-hire list: a contract is searched, its items are counted by scanning the
    /// item number, by a long press (all or none) or on the item's own screen, and Save processes
    /// the off-hire once the controller finds the counts valid.
    /// </summary>
    class OffHireContractFragment : ListFragment
    {
        /// <summary>
        /// Codes for the screens this fragment starts; the host activity uses 4 and 5 for its own
        /// searches.
        /// </summary>
        const int ItemDetailRequestCode = 1;
        const int GroupedNonUniqueRequestCode = 2;
        const int AdditionalChargesRequestCode = 3;

        /// <summary>
        /// Set only by Init, and null until the host calls it, which is why UpdateState and
        /// OnDestroy test it for null.
        /// </summary>
        ContractOffHireControllerBase controller;
        ContractItemsAdapter adapter;
        /// <summary>
        /// The InspRecId of the first grouped line is kept from the start of the grouped screen
        /// until its result arrives.
        /// </summary>
        string groupedFirstRecId;

        EditText txtContractNo;
        Button btnContractSearch;
        TextView txtContractDetails;
        LinearLayout layItemSearch;
        EditText txtItemNo;
        Button btnItemSearch;
        Button btnAdditionalCharges;
        Button btnSave;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.offhire_contract, container, false);

            txtContractNo = v.FindViewById<EditText>(Resource.Id.txtContractNo);
            btnContractSearch = v.FindViewById<Button>(Resource.Id.btnContractSearch);
            txtContractDetails = v.FindViewById<TextView>(Resource.Id.txtContractDetails);
            layItemSearch = v.FindViewById<LinearLayout>(Resource.Id.layItemSearch);
            txtItemNo = v.FindViewById<EditText>(Resource.Id.txtItemNo);
            btnItemSearch = v.FindViewById<Button>(Resource.Id.btnItemSearch);
            btnAdditionalCharges = v.FindViewById<Button>(Resource.Id.btnAdditionalCharges);
            btnSave = v.FindViewById<Button>(Resource.Id.btnSave);

            // Handlers are attached once for each created view.
            btnContractSearch.Click += btnContractSearch_Click;
            btnItemSearch.Click += btnItemSearch_Click;
            btnAdditionalCharges.Click += btnAdditionalCharges_Click;
            btnSave.Click += btnSave_Click;

            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            (Activity as IFragmentActivity)?.InitializeFragment(this);
            // The long-press handler is attached here because the ListView only exists after the
            // view is created.
            ListView.ItemLongClick += ListView_ItemLongClick;
        }

        /// <summary>
        /// Called by the host once the controller exists.
        /// </summary>
        public void Init(ContractOffHireControllerBase activityController)
        {
            // Handlers are attached only when a different controller arrives, so a repeated Init
            // with the same controller does not subscribe twice.
            if (controller != activityController)
            {
                controller = activityController;
                controller.FormStateChanged += controller_FormStateChanged;
                controller.ItemUpdated += controller_ItemUpdated;
                controller.OpenNonUniqueQuantities += controller_OpenNonUniqueQuantities;
            }

            // Each Init sets a new adapter, so a recreated view gets its own list; UpdateState
            // fills it right away.
            adapter = new ContractItemsAdapter(Activity, new List<ContractOffHireItem>());
            ListAdapter = adapter;
            UpdateState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // If Init never ran, there are no handlers to remove.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ItemUpdated -= controller_ItemUpdated;
                controller.OpenNonUniqueQuantities -= controller_OpenNonUniqueQuantities;
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // A row click opens the item screen for that row's item.
            ShowItemDetails(adapter[position]);
        }

        private void ListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // A long press counts the whole on-site quantity as OK, or clears a full line.
            controller.ToggleQuantity(adapter[e.Position].Key);
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Cancelled screens change nothing; their results go straight to the base class.
            if (resultCode != Result.Ok)
            {
                base.OnActivityResult(requestCode, resultCode, data);
                return;
            }

            switch (requestCode)
            {
                case ItemDetailRequestCode:
                    // The item screen saved its counts to the stored items, so they are read back.
                    controller.Initialize();
                    break;
                case GroupedNonUniqueRequestCode:
                    // The order matters: Initialize first reads back the quantities the grouped
                    // screen stored, HandleGroupedNonUniqueItems then applies them from the
                    // remembered first line, and RaiseStateChanged redraws last.
                    controller.Initialize();
                    controller.HandleGroupedNonUniqueItems(groupedFirstRecId);
                    controller.RaiseStateChanged();
                    break;
                case AdditionalChargesRequestCode:
                    // The charges screen returns the whole list as JSON, which replaces the
                    // previous list; an empty or missing result means no charges, and the state is
                    // saved afterwards.
                    string json = data.GetStringExtra(AdditionalChargesActivity.NewItemKey);
                    controller.State.AdditionalCharges = string.IsNullOrWhiteSpace(json)
                        ? new List<AddedAdditionalCharge>()
                        : JsonConvert.DeserializeObject<List<AddedAdditionalCharge>>(json);
                    controller.SaveState();
                    break;
                default:
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }
        }

        internal void StartGroupedNonUnique(Intent intent, string firstRecId)
        {
            // The line's id is stored before the screen starts, so the result handler knows which
            // group it belongs to.
            groupedFirstRecId = firstRecId;
            StartActivityForResult(intent, GroupedNonUniqueRequestCode);
        }

        private void ShowItemDetails(ContractOffHireItem item)
        {
            // State is saved first because the item screen works from the stored items, with the
            // contract's key as parent.
            controller.SaveState();
            Intent intent = new Intent(Activity, typeof(OffhireItemActivity));
            intent.PutExtra(OffhireItemActivity.ItemKeyKey, item.Key);
            intent.PutExtra(OffhireItemActivity.ModeKeyKey, (int)OffhireItemActivity.Mode.FromContract);
            intent.PutExtra(OffhireItemActivity.ParentKeyKey, controller.State.Key);
            // The live off-hire check on the item screen compares against these starting counts.
            intent.PutExtra("StaringOffHireOK", item.QuantityOK);
            intent.PutExtra("StaringOffHireDamaged", item.QuantityDamaged);
            intent.PutExtra("StaringOffHireLost", item.QuantityLost);
            StartActivityForResult(intent, ItemDetailRequestCode);
        }

        private void btnContractSearch_Click(object sender, EventArgs e)
        {
            // The keyboard is hidden and a blank number only shows a warning; otherwise Reset
            // clears any previous contract before the search.
            KeyboardHelper.HideSoftKeyboard(Activity, txtContractNo);
            string contractNo = txtContractNo.Text?.Trim() ?? string.Empty;
            if (string.IsNullOrEmpty(contractNo))
            {
                DialogHelper.ShowWarning(Activity, string.Empty, Resources.GetString(Resource.String.Validation_NoContractNumber));
                return;
            }
            controller.Reset();
            controller.SearchForContract(contractNo);
        }

        private void btnItemSearch_Click(object sender, EventArgs e)
        {
            // The text is trimmed and a null text counts as empty; blank input does nothing, and
            // the field is cleared after each search for the next scan.
            string itemNo = txtItemNo.Text?.Trim() ?? string.Empty;
            if (string.IsNullOrEmpty(itemNo))
            {
                return;
            }
            controller.SearchForItem(itemNo);
            txtItemNo.Text = string.Empty;
        }

        private void btnAdditionalCharges_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Activity, typeof(AdditionalChargesActivity));
            intent.PutExtra(AdditionalChargesActivity.ContNoKey, controller.State.ContNo);
            // The current charges are sent as JSON so the charges screen starts from them.
            intent.PutExtra(AdditionalChargesActivity.CurrentAdditionalChargesKey, JsonConvert.SerializeObject(controller.State.AdditionalCharges));
            StartActivityForResult(intent, AdditionalChargesRequestCode);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // CheckValid returns an error text, or empty when the counts can be processed.
            string error = controller.CheckValid();
            if (!string.IsNullOrEmpty(error))
            {
                DialogHelper.ShowWarning(Activity, string.Empty, error);
                return;
            }

            DialogHelper.ShowAreYouSure(Activity, Resources.GetString(Resource.String.confirm_process_offhire), delegate
            {
                controller.SaveState();
                // After confirmation, state is saved and the task fragment the host created is
                // looked up by tag to run the off-hire; it closes the screen when done.
                TaskFragment.GetFragment<OffHireContractTaskFragment>(Activity.FragmentManager, OffHireContractTaskFragment.FragmentTag).ProcessOffHires();
            });
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Controller events may come off the UI thread; once the fragment is detached,
            // Activity is null and the update is dropped.
            Activity?.RunOnUiThread(UpdateState);
        }

        void controller_ItemUpdated(object sender, GenericEventArgs<ContractOffHireItem> e)
        {
            Activity?.RunOnUiThread(() => adapter?.UpdateItem(e.Data));
        }

        void controller_OpenNonUniqueQuantities(object sender, OffHireOpenNonUniqueQuantitiesEventArgs e)
        {
            // The controller asks for one item's quantities to be entered, which opens the same
            // item screen as a row click.
            Activity?.RunOnUiThread(() => ShowItemDetails(e.Item));
        }

        private void UpdateState()
        {
            // Nothing is drawn until both the controller state and the views exist.
            if (controller?.State == null || txtContractNo == null)
            {
                return;
            }

            bool loaded = controller.ContractLoaded;
            var contract = controller.Contract;
            // A null contract number keeps whatever was typed, for example before any search.
            txtContractNo.Text = controller.State.ContNo ?? txtContractNo.Text;
            // While a contract is loaded, the number and its search button are locked, and item
            // search and Save become available.
            txtContractNo.Enabled = !loaded;
            btnContractSearch.Enabled = !loaded;
            txtContractDetails.Text = loaded && contract != null ? $"{contract.ContNo} {contract.Acct} {contract.AcctName}" : string.Empty;
            layItemSearch.Visibility = loaded ? ViewStates.Visible : ViewStates.Gone;
            // Additional charges show only for a loaded contract in a corporate session with the
            // OHRAdditionalCharges option on.
            btnAdditionalCharges.Visibility = loaded && controller.Session.IsCorporate && controller.Session.MobileSystemOptions.OHRAdditionalCharges
                ? ViewStates.Visible : ViewStates.Gone;
            btnSave.Enabled = loaded;

            // The list is filled in the controller's sort order; the adapter is null until Init
            // has run.
            adapter?.UpdateItems(loaded ? controller.SortItems(controller.State.Items.ToList()) : new List<ContractOffHireItem>());
        }

        /// <summary>
        /// One row per contract line: item and description, then the counts against the quantity
        /// on site.
        /// </summary>
        internal class ContractItemsAdapter : ModelAdapter<ContractOffHireItem>
        {
            public ContractItemsAdapter(Activity context, List<ContractOffHireItem> items) : base(context, items) { }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // GetLayout is given the recycled view and the two-line layout.
                var view = GetLayout(convertView, Resource.Layout.list_item_two_lines);
                var item = this[position];

                view.FindViewById<TextView>(Resource.Id.txtItemTitle).Text = AppendDetails(item.ItemNo, true, string.Empty, item.ItemDesc);
                view.FindViewById<TextView>(Resource.Id.txtItemSubHeading).Text =
                    $"{context.Resources.GetString(Resource.String.OffHire)}: {item.Quantity} / {item.QuantityOnSite}";
                view.FindViewById<TextView>(Resource.Id.txtItemSubHeading2).Text =
                    $"OK {item.QuantityOK}  {context.Resources.GetString(Resource.String.ItemDamaged)} {item.QuantityDamaged}  Lost {item.QuantityLost}";

                return view;
            }
        }
    }
}

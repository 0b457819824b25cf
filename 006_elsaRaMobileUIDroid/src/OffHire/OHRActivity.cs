/*
 * Counts the items of an off-hire request and processes the off-hire. The controller is kept in a
 * retained OHRTaskFragment: OnCreate either builds and initialises one or reuses the kept one,
 * then subscribes to its events. FormStateChanged drives UpdateState, which fills the header,
 * enables Save and Exchange and fills the list only while a request is loaded. The item detail and
 * exchange screens are started after the state is saved, and their Ok results reload or exchange.
 * Save validates, asks for confirmation and lets the task fragment run the off-hire in the
 * background, after which the screen closes through CloseScreen.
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
using elsaRa.Mobile.AppBusinessServices.OffHire.OHR;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.Core.OffHire;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.OffHire.OHRExchange;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    /// <summary>
    /// Off-hire of the items of an off-hire request (OHR) collected on a journey. OHRNumber and
    /// JourneyNumber name the request; its items are counted like a contract's, items may be
    /// exchanged, and Save processes the off-hire.
    /// </summary>
    [Activity(Label = "@string/OffHire", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    class OHRActivity : ListActivityBase
    {
        /// <summary>
        /// Callers put these extras on the intent to name the request and its journey; the journey
        /// number may be left out.
        /// </summary>
        public const string OHRNumberKey = "OHRNumber";
        public const string JourneyNumberKey = "JourneyNumber";
        /// <summary>
        /// These request codes tell apart the item detail result and the exchange result in
        /// OnActivityResult.
        /// </summary>
        const int ItemDetailRequestCode = 1;
        const int ExchangeRequestCode = 2;

        OHRTaskFragment taskFragment;
        OHRController controller;
        /// <summary>
        /// The adapter type belongs to the contract off-hire list, so rows on this screen look the
        /// same as contract rows.
        /// </summary>
        OffHireContractFragment.ContractItemsAdapter adapter;

        TextView txtOHRDetails;
        EditText txtItemNo;
        Button btnItemSearch;
        Button btnExchange;
        Button btnSave;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Without a session nothing is built; OnPause and OnDestroy test controller for null
            // for this case.
            if (Session == null)
                return;

            SetContentView(Resource.Layout.ohr_activity);
            ActionBar?.SetDisplayHomeAsUpEnabled(true);

            txtOHRDetails = FindViewById<TextView>(Resource.Id.txtOHRDetails);
            txtItemNo = FindViewById<EditText>(Resource.Id.txtItemNo);
            btnItemSearch = FindViewById<Button>(Resource.Id.btnItemSearch);
            btnExchange = FindViewById<Button>(Resource.Id.btnExchange);
            btnSave = FindViewById<Button>(Resource.Id.btnSave);

            // The task fragment survives recreation, so a Controller already stored on it still
            // holds the loaded request and its counts; only a first start builds and initialises a
            // new controller.
            taskFragment = TaskFragment.GetFragment<OHRTaskFragment>(FragmentManager, OHRTaskFragment.FragmentTag);
            if (taskFragment.Controller is null)
            {
                controller = new OHRController(Session, new ImageLoader(Session, this), OffHireControllerParametersBuilder.BuildOffHireControllerParameters(Session));
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // Handlers are attached on every creation and removed in OnDestroy, so a recreated
            // activity does not leave old handlers on the kept controller.
            controller.FormStateChanged += controller_FormStateChanged;
            controller.ItemUpdated += controller_ItemUpdated;
            controller.ShowMessage += controller_ShowMessage;

            // The list starts empty; UpdateState at the end of OnCreate fills it.
            adapter = new OffHireContractFragment.ContractItemsAdapter(this, new List<ContractOffHireItem>());
            ListAdapter = adapter;
            // A long press toggles the quantity of the pressed row, found by its key.
            ListView.ItemLongClick += (sender, e) => controller.ToggleQuantity(adapter[e.Position].Key);

            btnItemSearch.Click += btnItemSearch_Click;
            btnExchange.Click += btnExchange_Click;
            btnSave.Click += btnSave_Click;

            // The request named by the caller is fetched once; a recreation keeps the counts.
            string ohrNumber = Intent.GetStringExtra(OHRNumberKey);
            if (!string.IsNullOrWhiteSpace(ohrNumber))
            {
                Intent.RemoveExtra(OHRNumberKey);
                // Reset clears any previous request before the search, and a missing journey
                // number is passed as an empty string.
                controller.Reset();
                controller.SearchForOHR(ohrNumber, Intent.GetStringExtra(JourneyNumberKey) ?? string.Empty);
            }

            // A kept controller raises no FormStateChanged on recreation, so its current state is
            // drawn here.
            UpdateState();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // The counts are saved whenever the screen leaves the foreground, so screens that read
            // the stored items see current values.
            controller?.SaveState();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ItemUpdated -= controller_ItemUpdated;
                controller.ShowMessage -= controller_ShowMessage;
            }
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // State is saved first because the item screen works from the stored items, using the
            // item key and the request key as parent; its Ok result re-initialises the controller
            // to read back what it saved.
            controller.SaveState();
            var item = adapter[position];
            var intent = new Intent(this, typeof(OffhireItemActivity));
            intent.PutExtra(OffhireItemActivity.ItemKeyKey, item.Key);
            intent.PutExtra(OffhireItemActivity.ModeKeyKey, (int)OffhireItemActivity.Mode.FromOhr);
            intent.PutExtra(OffhireItemActivity.ParentKeyKey, controller.State.Key);
            // The row's current OK, damaged and lost counts are passed as the starting counts of
            // the item screen.
            intent.PutExtra("StaringOffHireOK", item.QuantityOK);
            intent.PutExtra("StaringOffHireDamaged", item.QuantityDamaged);
            intent.PutExtra("StaringOffHireLost", item.QuantityLost);
            StartActivityForResult(intent, ItemDetailRequestCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only Ok results are acted on; cancelled screens and unknown codes go to the base
            // class.
            if (resultCode == Result.Ok)
            {
                switch (requestCode)
                {
                    case ItemDetailRequestCode:
                        // Initialize reads back the counts that the item screen stored, and
                        // UpdateState redraws them.
                        controller.Initialize();
                        UpdateState();
                        return;
                    case ExchangeRequestCode:
                        // After the exchange screen reports Ok, the controller applies the
                        // exchange.
                        controller.ExchangeItem();
                        return;
                }
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void btnItemSearch_Click(object sender, EventArgs e)
        {
            // The text is trimmed and a null text counts as empty; blank input does nothing, and
            // the field is cleared after a search so the next entry starts empty.
            string itemNo = txtItemNo.Text?.Trim() ?? string.Empty;
            if (string.IsNullOrEmpty(itemNo))
            {
                return;
            }
            controller.SearchForItem(itemNo);
            txtItemNo.Text = string.Empty;
        }

        private void btnExchange_Click(object sender, EventArgs e)
        {
            // State is saved before leaving; the exchange screen gets the journey and request
            // numbers of the loaded request, and the button is only enabled while one is loaded.
            controller.SaveState();
            var intent = new Intent(this, typeof(OHRExchangeActivity));
            intent.PutExtra(OHRExchangeActivity.JourneyNoKey, controller.State.JourneyNo);
            intent.PutExtra(OHRExchangeActivity.OHRNoKey, controller.State.OHRNo);
            StartActivityForResult(intent, ExchangeRequestCode);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // CheckValid returns an error text, or empty when the counts can be processed.
            string error = controller.CheckValid();
            if (!string.IsNullOrEmpty(error))
            {
                DialogHelper.ShowWarning(this, string.Empty, error);
                return;
            }

            // State is saved and processing starts only after confirmation; the task fragment
            // outlives recreation, and when it is done it closes whichever OHRActivity is attached
            // at that time.
            DialogHelper.ShowAreYouSure(this, Resources.GetString(Resource.String.confirm_process_offhire), delegate
            {
                controller.SaveState();
                taskFragment.ProcessOffHires();
            });
        }

        internal void CloseScreen()
        {
            // Reset and save together leave both the kept controller and the stored state empty,
            // so the next visit starts without this request.
            controller.Reset();
            controller.SaveState();
            Finish();
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            RunOnUiThread(UpdateState);
        }

        void controller_ItemUpdated(object sender, GenericEventArgs<ContractOffHireItem> e)
        {
            // Only the changed row is refreshed instead of the whole list.
            RunOnUiThread(() => adapter.UpdateItem(e.Data));
        }

        void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            RunOnUiThread(() => DialogHelper.ShowMessage(this, string.Empty, e));
        }

        private void UpdateState()
        {
            // A request counts as loaded only when the state is OHRLoaded and OHR is set;
            // otherwise the header is blank, Save and Exchange are disabled and the list is
            // emptied.
            bool loaded = controller.State.State == OHRFormState.StateEnum.OHRLoaded && controller.State.OHR != null;
            var ohr = controller.State.OHR;
            // The header reads request number, account number and account name separated by
            // spaces.
            txtOHRDetails.Text = loaded ? $"{ohr.OHRNumber} {ohr.AcctNo} {ohr.AcctName}" : string.Empty;
            btnSave.Enabled = loaded;
            btnExchange.Enabled = loaded;
            // The state's items are cast to ContractOffHireItem so the shared adapter can show
            // them.
            adapter.UpdateItems(loaded ? controller.State.Items.Cast<ContractOffHireItem>().ToList() : new List<ContractOffHireItem>());
        }
    }

    /// <summary>
    /// Retained holder of the OHR controller; the off-hire is processed in the background and the
    /// screen closes afterwards, showing the controller's message if it returned one.
    /// </summary>
    class OHRTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "OHRTaskFragment";

        internal OHRController Controller { get; set; }

        /// <summary>
        /// Each call replaces Task with a new background task and starts it.
        /// </summary>
        internal void ProcessOffHires()
        {
            Task = new ProcessOffHiresTask(this);
            Task.Execute();
        }

        class ProcessOffHiresTask : AsyncTaskBase
        {
            OHRTaskFragment parent;

            public ProcessOffHiresTask(OHRTaskFragment parent)
            {
                this.parent = parent;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.Please_Wait, Resource.String.Working_on_it, false);
            }

            protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
            {
                // This runs on a background thread; each progress report is posted to the UI
                // thread, and reports are dropped while no activity is attached.
                parent.Controller.ProcessOffHires(progress => parent.Activity?.RunOnUiThread(() => parent.UpdateProgress(progress)));
                // The result is always true, and OnPostExecute closes the screen whatever it is.
                return true;
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                // The progress dialog is dismissed first; the screen is then closed through the
                // OHRActivity attached now, and if none is attached nothing closes.
                parent.DismissProgress();
                base.OnPostExecute(result);
                (parent.Activity as OHRActivity)?.CloseScreen();
            }
        }
    }
}

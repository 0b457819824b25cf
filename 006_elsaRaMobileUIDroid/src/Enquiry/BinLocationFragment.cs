/*
 * Lets the user find a stock item, see its current bin and save a new bin code, all through a
 * BinLocationController shared with the host activity. The activity passes that controller in
 * through Init once OnActivityCreated reports in; Init subscribes to controller events and draws
 * the current state. FormStateChanged events lead to RefreshValues, which shows the detail panels
 * only outside the Search state and turns away non-unique items. The scanner, advanced item search
 * and advanced bin search each start another activity under their own request code, and
 * OnActivityResult sends each result back to the right handler by that code.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

using System;

using UIS = elsaRa.Mobile.UI.Droid.Search.SearchItem;

namespace elsaRa.Mobile.UI.Droid.Enquiry
{
    using Android.App;
    using Android.Content;
    using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
    using elsaRa.Mobile.CommonData.Models;
    using elsaRa.Mobile.Core.Enquiry;
    using elsaRa.Mobile.Interfaces;
    using Resource = elsaRa.Mobile.UI.Droid.Resource;
    using elsaRa.Mobile.UI.Droid.NfcSupport;
    using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
    using elsaRa.Mobile.UI.Droid.Support;

    class BinLocationFragment : SearchFragmentBase<UIS>
    {
        #region Fields

        BinLocationController controller;

        TextView lblNewBinLocation;
        TextView lblBinDescription;
        TextView lblBinLocation;
        TextView lblBinCode;
        EditText txtNewBinCode;
        ImageButton btnBinSearch;
        Button btnSave;

        View layNewBinLocation;
        View layBinLocation;
        View layCurrentBinLocation;

        public const string FragmentTag = "BinLocationFragment";
        public const  string DialogFragmentTag = "Dialog";

        /// <summary>
        /// These codes tell OnActivityResult which launched activity is answering, so each must
        /// stay distinct within this fragment.
        /// </summary>
        public const int BarcodeRequestCode = 1;
        const int AdvancedSearchRequestCode = 2;
        const int AdvancedBinLocationSearchRequestCode = 3;

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Handlers are attached only when a different controller arrives, so calling Init again
        /// with the same controller does not subscribe twice. The search control, the scanner and
        /// the displayed values are set up again on every call.
        /// </summary>
        public void Init(BinLocationController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;

                this.controller.FormStateChanged += this.controller_FormStateChanged;
                this.controller.ShowAdvancedSearchItem += this.controller_ShowAdvancedSearchItem;
                this.controller.ShowAdvancedBinLocationSearch += this.controller_ShowAdvancedSearchBinLocation;
            }

            this.serItem.Initialize(controller);

            serItem.BtnBarcode.SetupScanner(this, BarcodeRequestCode);

            RefreshValues();
        }

        #endregion

        #region Android Launch Events

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.main_as_binlocation, container, false);
            SetupControls(view);            
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // This call is how the fragment gets its controller; Init is reached only through the
            // host activity's InitializeFragment.
            if (Activity is Interfaces.IFragmentActivity)
            {
                (Activity as Interfaces.IFragmentActivity).InitializeFragment(this);
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            // Runs on every start, but PreloadItem removes the intent extra it reads, so the
            // preload search fires at most once per intent.
            this.PreloadItem();
        }
        
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Scanner, advanced item and advanced bin results are handled here and return early.
            // Any other request code goes to the base class.
            if (requestCode == BarcodeRequestCode)
            {
                serItem.BtnBarcode.HandleBarcode(resultCode, data);
                return;
            }

            if (requestCode == AdvancedSearchRequestCode)
            {
                HandleAdvancedSearchResult(resultCode, data);
                return;
            }

            if (requestCode == AdvancedBinLocationSearchRequestCode)
            {
                HandleAdvancedBinLocationSearchResult(resultCode, data);
                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // The controller is held by the task fragment and can be handed to a later fragment
            // instance, so the handlers are removed to stop it calling back into this destroyed
            // one.
            if (this.controller != null)
            {
                this.controller.FormStateChanged -= this.controller_FormStateChanged;
                this.controller.ShowAdvancedSearchItem -= this.controller_ShowAdvancedSearchItem;
                this.controller.ShowAdvancedBinLocationSearch -= this.controller_ShowAdvancedSearchBinLocation;
            }
        }
        #endregion

        #region Controls

        void SetupControls(View view)
        {
            serItem = view.FindViewById<UIS>(Resource.Id.serBinLocationItem);
            lblBinCode = view.FindViewById<TextView>(Resource.Id.lblBinCode);

            txtNewBinCode = view.FindViewById<EditText>(Resource.Id.txtNewBinCode);
            // Pressing Enter in the new bin code box runs the bin lookup through
            // TxtBinCode_KeyPress.
            txtNewBinCode.KeyPress += this.TxtBinCode_KeyPress;

            btnSave = view.FindViewById<Button>(Resource.Id.btnSave);
            btnBinSearch = view.FindViewById<ImageButton>(Resource.Id.btnBinSearch);

            // Event Handlers ...
            this.btnBinSearch.Click += this.btnBinSearch_Click;
            this.btnSave.Click += this.btnSave_Click;

            this.layNewBinLocation = view.FindViewById(Resource.Id.layNewBinLocation);
            this.layBinLocation = view.FindViewById(Resource.Id.layBinLocation);
            this.layCurrentBinLocation = view.FindViewById(Resource.Id.layCurrent);

            this.lblNewBinLocation = view.FindViewById<TextView>(Resource.Id.lblNewBinLocation);
            this.lblBinDescription = view.FindViewById<TextView>(Resource.Id.lblBinDescription);
            this.lblBinLocation = view.FindViewById<TextView>(Resource.Id.lblBinLocation);
            // Item and bin code text start blank until controller state is applied by Init.
            ResetControls();
        }
        
        #endregion

        #region Event Handlers

        private void btnBinSearch_Click(object sender, System.EventArgs e)
        {
            SearchForBinLocation();
        }

        void btnSave_Click(object sender, System.EventArgs e)
        {
            // Saving does nothing until the controller holds a bin code. After a save the whole
            // activity closes.
            if (string.IsNullOrEmpty(this.controller.State.BinCode))
            {
                return;
            }


            this.controller.SaveNewBinLocation();
            Activity.Finish();
        }

        void controller_FormStateChanged(object sender, System.EventArgs e)
        {
            if (Activity != null)
            {
                // The refresh is posted to the UI thread and skipped when the fragment is no
                // longer attached to an activity.
                Activity.RunOnUiThread(() =>
                {
                    RefreshValues();
                });
            }
        }

        void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
        {
            StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCode, e);
        }

        void controller_ShowAdvancedSearchBinLocation(object sender, ShowAdvancedBinLocationSearchEventArgs e)
        {
            BinLocationSearchActivity.ShowSearch(this, AdvancedBinLocationSearchRequestCode, e);
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// In Search state the fields are blanked. Otherwise the selected item is shown. A
        /// non-unique item hides the bin fields, shows a warning and resets the controller instead
        /// of displaying a bin. ShowPanels runs last, so the visibility it sets on
        /// lblNewBinLocation replaces the one set by SetUniqueItemFieldVisibilty.
        /// </summary>
        void RefreshValues()
        {
            if (this.controller.State.State == BinLocationFormState.FormStateEnum.Search)
            {
                ResetControls();
            }
            else
            {
                StockItem item = controller.State.Item;
                this.serItem.Text = item.ItemNo;

                SetUniqueItemFieldVisibilty(item.Unique);

                if (!item.Unique)
                {
                    DialogHelper.ShowMessage(Activity, "Unique Items Only",
                        "Non-unique item bin locations cannot be set in mobile.");
                    this.controller.Reset();
                }
                else
                {
                    lblBinCode.Text = item.BinCode;
                    lblBinDescription.Text = this.controller.State.Description;
                    txtNewBinCode.Text = this.controller.State.BinCode;

                }
            }
            ShowPanels();
        }

        void ResetControls()
        {
            this.serItem.Text = string.Empty;
            lblBinCode.Text = string.Empty;
        }

        /// <summary>
        /// Every detail panel, label and the save button become Gone in Search state and Visible in
        /// any other state.
        /// </summary>
        void ShowPanels()
        {
            ViewStates visibility = controller.State.State == BinLocationFormState.FormStateEnum.Search
                 ? ViewStates.Gone : ViewStates.Visible;

            layNewBinLocation.Visibility = visibility;
            layBinLocation.Visibility = visibility;
            layCurrentBinLocation.Visibility = visibility;
            lblBinDescription.Visibility = visibility;
            lblNewBinLocation.Visibility = visibility;
            lblBinLocation.Visibility = visibility;
            btnSave.Visibility = visibility;
        }

        void SetUniqueItemFieldVisibilty(bool unique)
        {
            ViewStates visibility = ViewStates.Visible;

            if (!unique)
            {
                visibility = ViewStates.Gone;
            }

            lblBinCode.Visibility = visibility;
            btnBinSearch.Visibility = visibility;
            lblNewBinLocation.Visibility = visibility;
        }

        /// <summary>
        /// The chosen item number comes back in the "Result" extra and is run through the item
        /// search control. A cancelled result is ignored.
        /// </summary>
        void HandleAdvancedSearchResult(Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                string itemNo = data.GetStringExtra("Result");
                this.serItem.Search(itemNo, true);
            }
        }

        /// <summary>
        /// The chosen bin comes back in the "Result" extra and goes to the controller's bin lookup.
        /// A cancelled result is ignored.
        /// </summary>
        void HandleAdvancedBinLocationSearchResult(Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                string barcode = data.GetStringExtra("Result");
                this.controller.SearchForBinLocation(barcode);
            }
        }

        void PreloadItem()
        {
            // The item number passed in by the launching intent is removed after it is read, so a
            // later OnStart on the same activity does not search again.
            string itemNo = Activity.Intent.GetStringExtra("ItemNo");
            Activity.Intent.RemoveExtra("ItemNo");

            if (!string.IsNullOrWhiteSpace(itemNo))
            {
                this.serItem.Search(itemNo, true);
            }
        }

        /// <summary>
        /// The description and code boxes are overwritten only when the lookup leaves a non-empty
        /// bin code on the controller. Otherwise the text the user typed stays as it is.
        /// </summary>
        void SearchForBinLocation()
        {
            controller.SearchForBinLocation(txtNewBinCode.Text);

            if (!string.IsNullOrEmpty(controller.State.BinCode))
            {
                lblBinDescription.Text = controller.State.Description;
                txtNewBinCode.Text = controller.State.BinCode;
            }
        }

        void TxtBinCode_KeyPress(object sender, View.KeyEventArgs e)
        {
            // The key starts as unhandled so ordinary typing still reaches the EditText.
            e.Handled = false;

            var check = string.IsNullOrWhiteSpace(txtNewBinCode.Text); // it may be possible to enter/paste\copy white space with a keyboard
            // Blank or whitespace-only text never starts a lookup.
            if (check)
                return;
            
            // Only the key-up of Enter counts, so one press runs one lookup. The key-down is left
            // unhandled.
            bool ReturnPressed() => e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up;

            if (ReturnPressed())
            {
                e.Handled = true;
                SearchForBinLocation();
            }
        }

        #endregion

    }

    /// <summary>
    /// Holds the shared controller under a fixed tag so the activity can find it again and pass it
    /// to its fragments.
    /// </summary>
    public class BinlocationTaskFragment : TaskFragment
    {
        public const string FragmentTag = "BinlocationTaskFragment";

        public BinLocationController Controller { get; set; }
    }
}

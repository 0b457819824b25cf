/*
 * Runs the book-out screen for a service item inside an Android fragment. It binds the layout's
 * controls, then copies the controller's form state into them through RefreshState and copies user
 * edits back through UpdateState. Init must run after OnCreateView, because it uses the search
 * control found there. Init subscribes to three controller events, and OnDestroy removes those
 * subscriptions. Saving or starting a test pushes the form into state and asks the controller to
 * validate; the validation event then decides whether to warn, ask for an override, open a test
 * screen or book the item out. Child screens report back through OnActivityResult by request code.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Helpers;
using elsaRa.Mobile.UI.Droid.ServiceModule.ExtendedTestDefinitions;
using elsaRa.Mobile.UI.Droid.ServiceModule.MandatoryInspection;
using elsaRa.Mobile.UI.Droid.ServiceModule.ServiceToRepair;
using elsaRa.Mobile.UI.Droid.Support;
using NLog;
using System;
using System.Text;
using Android.Text;

namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
    [Obsolete]
    class BookOutHeaderFragment : global::Android.App.Fragment
    {
        public const string FragmentTag = "BookoutHeaderFragment";
        /// <summary>
        /// Set in Init. Almost every method here reads controller.State or controller.session
        /// through it without a null check, so Init must have run before any of them is reached.
        /// </summary>
        BookOutController controller;
        TextView itemNo;
        TextView itemBarcode;
        TextView itemSerialNo;
        TextView itemDesc1;
        TextView itemDesc2;
        TextView itemDesc3;
        TextView txtStatus;
        EditText txtQuantity;
        CheckBox chkUpdateLastServiceDate;
        TextView lblService;
        TextView lblServiceTitle;
        TextView lblMeterOld;
        EditText txtMeterNew;
        TextView lblLastServiceDate;
        TextView txtDetails;
        Button btnSave;
        Button btnTest;
        Button btnConvertToRepair;
        View layDetail1;
        TableLayout meterTableLayout;

        /// <summary>
        /// Search control bound in SetupControls. Its barcode button drives the scanner, which
        /// returns under request code 1.
        /// </summary>
        Search.SearchItem serItem;

        public override View OnCreateView(global::Android.Views.LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the framework attaches the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.ServiceBookOut, container, false);
            SetupControls(view);
            return view;
        }

        /// <summary>
        /// Both the search control and the text views must already exist from OnCreateView. The
        /// order matters: serItem is initialized before PreloadItem posts a search on it, and
        /// RefreshState runs last so the views show the state left by the preload.
        /// </summary>
        public void Init(BookOutController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
            }

            controller.FormStateChanged += controller_FormStateChanged;
            controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
            controller.HandleValidationResult += controller_HandleValidationResult;

            this.serItem.Initialize(controller);
            PreloadItem(controller.ItemNumber, controller.HistoryRecId);

            RefreshState();
        }

        /// <summary>
        /// Also passed as the callback of the date picker. When the date may be edited, the label
        /// is shown as a link, because tapping the label opens the picker. Only the label changes
        /// here; UpdateState later parses this short-date text back into State.LastServiceDate.
        /// </summary>
        public void SetLastServiceDate(DateTime date)
        {
            if (controller.State.EnableLastServiceDate)
            {
                TextViewHelper.SetTextAsLink(lblLastServiceDate, date.ToShortDateString());
            }
            else
            {
                lblLastServiceDate.Text = date.ToShortDateString();
            }            
        }

        #region Deprecated

        public override void OnDestroy()
        {
            base.OnDestroy();
            // OnDestroy can run for a fragment that never reached Init. In that case there are no
            // subscriptions to remove.
            if (this.controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
                controller.HandleValidationResult -= controller_HandleValidationResult;
            }
        }

        /// <summary>
        /// Runs on the UI thread because it shows dialogs and may start activities. An invalid
        /// result only shows a warning. Otherwise the checks run in order: user-access
        /// confirmation, meter-reading confirmation, a failed test when multiple tests at book-out
        /// are allowed (override dialog that books out as failed), and a failed test when they are
        /// not (books out as failed with no dialog). When none of these apply, the item is tested
        /// or booked out directly, depending on FromTestClick.
        /// </summary>
        void controller_HandleValidationResult(object sender, BookOutController.ValidationResultEventArgs e)
        {
            Activity.RunOnUiThread(() =>
            {
                var strWarning = Resources.GetString(Resource.String.bookOutTitle);
                BookOutEnumToStringHelper helper = new BookOutEnumToStringHelper();
                var message = helper.GetStringFromEnum(e.Message);
                if (!e.Valid)
                {
                    DialogHelper.ShowWarning(Activity, strWarning, message);
                    return;
                }
                if (e.ConfirmUserAccess)
                {
                    ShowOverrideMessage(e.FromTestClick, strWarning, message, false);
                }
                else if (e.ConfirmMeterReading)
                {
                    // The message text takes the new meter reading in its {0} placeholder.
                    message = string.Format(message, controller.State.MeterNew);
                    ShowOverrideMessage(e.FromTestClick, strWarning, message, false);
                }
                else if (e.FromFailedTestCheck && this.controller.session.MobileSystemOptions.MultipleTestsatBookout)
                {
                    ShowOverrideMessage(e.FromTestClick, strWarning, message, true);
                }
                else if (e.FromFailedTestCheck && !this.controller.session.MobileSystemOptions.MultipleTestsatBookout)
                {
                    // no override message needed
                    controller.BookOutFail = true;
                    controller.BookoutItem();
                }
                else
                {
                    if (e.FromTestClick)
                        StartExtendedTestActivity();
                    else
                        controller.BookoutItem();
                }
            });
        }

        /// <summary>
        /// Yes either opens the extended test screen (fromTest) or books the item out with
        /// BookOutFail set to bookOutFail. No does nothing, so the form stays as it is. bookOutFail
        /// is only used on the book-out path.
        /// </summary>
        private void ShowOverrideMessage(bool fromTest, string title, string message, bool bookOutFail)
        {
            if (fromTest)
                DialogHelper.ShowYesNo(Activity, title, message, (x, y) =>
                {
                    StartExtendedTestActivity();
                }, (x, y) =>
                {
                    return;
                });
            else
                DialogHelper.ShowYesNo(Activity, title, message, (x, y) =>
                {
                    controller.BookOutFail = bookOutFail;
                    controller.BookoutItem();
                }, (x, y) =>
                {
                    return;
                });
        }

        /// <summary>
        /// The chosen result returns under request code 2 and is handled by
        /// HandleAdvancedSearchResult.
        /// </summary>
        void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
        {
            var i = new Intent(Activity, typeof(Search.AdvancedSearch.ServiceRepairSearchActivity));
            i.PutExtra("SearchText", e.SearchText);
            StartActivityForResult(i, 2);
        }

        /// <summary>
        /// Request codes used by this fragment: 1 is the barcode scanner, 2 is the advanced search,
        /// 3 is a test screen and 4 is the service-to-repair conversion.
        /// </summary>
        public override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            // scanner
            if (requestCode == 1)
            {
                serItem.BtnBarcode.HandleBarcode(resultCode, data);
            }
            // advanced stock item search
            else if (requestCode == 2)
            {
                HandleAdvancedSearchResult(resultCode, data);
            }            
            else if (requestCode == 4)
            {
                if (resultCode == Result.Ok)
                {
                    // The conversion screen reports how much was booked into damage, and that
                    // amount is taken off the form quantity. For example, a quantity of "5" with 2
                    // returned becomes "3"; with 5 returned it becomes 0, which resets the
                    // controller and closes the screen.
                    var quantityBookedIntoDamage = data.GetDoubleExtra("QuantityBookedIntoDamageKey", 0);
                    var quantity = controller.State.Quantity.ConvertToDouble() - quantityBookedIntoDamage;

                    controller.State.Quantity = quantity.ToString();

                    RefreshState();

                    if (quantity == 0)
                    {
                        controller.Reset();
                        Activity.Finish();
                    }
                }
            }
            // test pass/fail
            else if (requestCode == 3)
            {
                // A cancelled test, or one that returns no data, leaves the state untouched.
                if (data != null && resultCode == Result.Ok)
                {
                    var tr = data.GetStringExtra("TestRecId");
                    // With extended tests and a single job item for the test, a final
                    // (non-partial) failure marks the record as failed, saves it, resets the
                    // controller and closes the screen without checking the test record.
                    if (this.controller.session.SystemOptions.ExtendedTests && !this.controller.session.MobileSystemOptions.CreateJobItemPerTestLine)
                    {
                        bool partialSave = data.GetBooleanExtra("PartialSaveKey", false);
                        bool failed = data.GetBooleanExtra("FailedKey", false);
                        if (!partialSave && failed)
                        {
                            controller.State.ServiceRecord.PassedTest = 0;
                            controller.SaveServiceRecord();
                            controller.Reset();
                            Activity.Finish();
                            return;
                        }
                    }
                    // Otherwise the controller decides pass or fail from the returned test record
                    // id. A pass sets both PassedTest values and clears FailedTest. A fail sets
                    // FailedTest, which UpdateState later uses to clear the
                    // update-last-service-date flag. The record is saved in both cases.
                    if (controller.GetPassedTest(tr, controller.State.ServiceRecord.TestCode, controller.State.ServiceRecord.ItemNo))
                    {
                        controller.State.PassedTest = 1;
                        controller.State.ServiceRecord.PassedTest = 1;
                        controller.State.FailedTest = false;
                    }
                    else
                        controller.State.FailedTest = true;
                    controller.SaveServiceRecord();
                }
                base.OnActivityResult(requestCode, resultCode, data);
            }
            else
                base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// A cancelled search changes nothing. The returned history record id is stored on the
        /// controller before the search is started with the returned text, so the search runs with
        /// that id already set.
        /// </summary>
        private void HandleAdvancedSearchResult(Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                var B3 = data.GetStringExtra("Result");
                var extraResult = data.GetStringExtra("ExtraResult");
                this.controller.SearchHistoryRecId = extraResult;
                this.serItem.Search(B3, false);
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Hosts that implement IFragmentActivity get this fragment handed to them once the
            // activity exists.
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }

        /// <summary>
        /// Copies the visible edits into state and saves it, so they survive the pause. UpdateState
        /// may also show a dialog at this point.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();

            this.UpdateState();
            controller.SaveState();
        }

        /// <summary>
        /// The event can arrive after the fragment has been detached. In that case Activity is null
        /// and the refresh is skipped. RefreshState overwrites the views, so edits not yet copied
        /// by UpdateState are replaced by the state values.
        /// </summary>
        void controller_FormStateChanged(object sender, EventArgs e)
        {
            if (base.Activity != null)
                base.Activity.RunOnUiThread(() =>
                {
                    RefreshState();
                });
        }

        private void ShowPanels()
        {
            // The detail area is hidden while no item is selected and shown for every other form
            // state.
            ViewStates Visibility = (controller.State.State == BookOutFormState.StateEnum.NoSelection ? ViewStates.Gone : ViewStates.Visible);
            layDetail1.Visibility = Visibility;
        }

        void SetupControls(View view)
        {
            this.serItem = view.FindViewById<Search.SearchItem>(Resource.Id.fragment_book_search);
            // The scanner is registered with request code 1, which OnActivityResult sends back to
            // the barcode button.
            this.serItem.BtnBarcode.SetupScanner(this, 1);

            itemNo = view.FindViewById<TextView>(Resource.Id.fragment_server_book_itemno);
            itemBarcode = view.FindViewById<TextView>(Resource.Id.fragment_server_book_barcode);
            itemSerialNo = view.FindViewById<TextView>(Resource.Id.fragment_server_book_serialno);
            itemDesc1 = view.FindViewById<TextView>(Resource.Id.fragment_server_book_desc1);
            itemDesc2 = view.FindViewById<TextView>(Resource.Id.fragment_server_book_desc2);
            itemDesc3 = view.FindViewById<TextView>(Resource.Id.fragment_server_book_desc3);
            txtStatus = view.FindViewById<TextView>(Resource.Id.fragment_server_book_status);
            txtQuantity = view.FindViewById<EditText>(Resource.Id.fragment_server_book_quant);
            chkUpdateLastServiceDate = view.FindViewById<CheckBox>(Resource.Id.fragment_server_book_checkbox_update);
            lblService = view.FindViewById<TextView>(Resource.Id.fragment_server_book_lastservicetype);
            lblServiceTitle = view.FindViewById<TextView>(Resource.Id.fragment_server_book_lastservicetype_title);
            lblMeterOld = view.FindViewById<TextView>(Resource.Id.fragment_server_book_meter_old);
            txtMeterNew = view.FindViewById<EditText>(Resource.Id.fragment_server_book_meter_new);
            lblLastServiceDate = view.FindViewById<TextView>(Resource.Id.fragment_server_book_lastservicedate);
            txtDetails = view.FindViewById<TextView>(Resource.Id.fragment_server_book_details);
            btnSave = view.FindViewById<Button>(Resource.Id.fragment_server_book_btn_save);
            btnTest = view.FindViewById<Button>(Resource.Id.fragment_server_book_btn_newtest);
            btnConvertToRepair = view.FindViewById<Button>(Resource.Id.fragment_server_book_btn_convert);
            layDetail1 = view.FindViewById(Resource.Id.fragment_server_book_lay_search);
            meterTableLayout = view.FindViewById<TableLayout>(Resource.Id.fragment_server_book_meter_table);
            // Click handlers are attached once for each inflated view.
            this.btnConvertToRepair.Click += btnConvertToRepair_Click;
            this.lblLastServiceDate.Click += lblLastServiceDate_Click;
            this.btnTest.Click += btnTest_Click;
            this.btnSave.Click += btnSave_Click;
        }

        /// <summary>
        /// Reverse of RefreshState: it copies every editable field into controller.State.
        /// DateTime.Parse throws if the label does not hold a date in the current culture; the
        /// label is normally written by SetLastServiceDate.
        /// </summary>
        private void UpdateState()
        {
            controller.State.Quantity = txtQuantity.Text;
            controller.State.UpdateLastServiceDate = chkUpdateLastServiceDate.Checked;
            controller.State.MeterNew = txtMeterNew.Text;
            controller.State.LastServiceDate = DateTime.Parse(lblLastServiceDate.Text);
            controller.State.Details = txtDetails.Text;
            controller.State.SearchText = serItem.Text;

            // When the last test failed and the service may only be updated on a pass, the user is
            // told about it. The update flag is cleared before the dialog is shown.
            if (controller.State.FailedTest && this.controller.session.SystemOptions.OnlyUpdateServiceOnSuccessfulTest)
            {
                controller.State.UpdateLastServiceDate = false;
                // The OK callback clears the flag again once the user dismisses the dialog.
                DialogHelper.ShowOK(Activity, Resources.GetString(Resource.String.bookOutTitle),
                    Resources.GetString(Resource.String.UpdateLastServiceDateIfPassNotSelected),
                    (sender, args) =>
                    {
                        controller.State.UpdateLastServiceDate = false;
                    });
            }
        }

        /// <summary>
        /// Gone rather than Invisible, so hidden views take up no space in the layout.
        /// </summary>
        private void SetVisibility(View view, bool visible)
        {
            if (visible)
                view.Visibility = ViewStates.Visible;
            else
                view.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// One-way copy from state to views. Visibility and enabled flags come from the state's
        /// Show and Enable values. The meter table is only toggled for corporate sessions;
        /// otherwise it keeps the visibility the layout gives it.
        /// </summary>
        private void RefreshState()
        {
            if (this.controller.session.IsCorporate)
            {
                meterTableLayout.Visibility = controller.State.IsItemMetered ? ViewStates.Visible : ViewStates.Gone;
            }

            SetVisibility(txtStatus, controller.State.ShowStatus);
            SetVisibility(chkUpdateLastServiceDate, controller.State.ShowUpdateLastServiceDate);
            SetVisibility(lblService, controller.State.ShowServiceFields);
            SetVisibility(lblServiceTitle, controller.State.ShowServiceFields);

            TextViewHelper.SetTextAndVisibility(itemNo, controller.State.ItemNo);
            TextViewHelper.SetTextAndVisibility(itemBarcode, controller.State.ItemBarcode);
            TextViewHelper.SetTextAndVisibility(itemSerialNo, controller.State.ItemSerialNo);
            TextViewHelper.SetTextAndVisibility(itemDesc1, controller.State.ItemDesc1);
            TextViewHelper.SetTextAndVisibility(itemDesc2, controller.State.ItemDesc2);
            TextViewHelper.SetTextAndVisibility(itemDesc3, controller.State.ItemDesc3);

            serItem.Enabled = controller.State.EnableItemSearch;            
            txtQuantity.Enabled = controller.State.EnableQuantity;
            chkUpdateLastServiceDate.Enabled = controller.State.EnableLastServiceDate;
            btnSave.Enabled = controller.State.EnableSave; ;
            // Details and the new meter reading are editable whenever an item is selected,
            // whatever the other Enable flags say.
            txtDetails.Enabled = controller.State.State != BookOutFormState.StateEnum.NoSelection;
            txtMeterNew.Enabled = controller.State.State != BookOutFormState.StateEnum.NoSelection;

            serItem.Text = controller.State.SearchText;
            txtStatus.Text = controller.State.Status;
            txtQuantity.Text = controller.State.Quantity;
            chkUpdateLastServiceDate.Checked = controller.State.UpdateLastServiceDate;
            lblService.Text = controller.State.ServiceLevel;
            txtMeterNew.Text = controller.State.MeterNew;
            lblMeterOld.Text = controller.State.MeterOld.ToString();
            txtDetails.Text = controller.State.Details;
            SetLastServiceDate(controller.State.LastServiceDate);

            // When a test is required, the button shows the new-test label followed by the
            // record's test code, for example "<label> - <TestCode>".
            if (controller.CheckTestRequired())
            {
                SetVisibility(btnTest, true);
                btnTest.Text = String.Format("{0} - {1}", Resources.GetString(Resource.String.action_bookout_newtest), controller.State.ServiceRecord.TestCode);
            }
            else
            {
                SetVisibility(btnTest, false);
            }

            // The convert button is shown only when the option is on and the record is a plain
            // Service. If State or ServiceRecord is null, the comparison is false and the button
            // is hidden.
            if (this.controller.session.MobileSystemOptions.ConvertToServiceRepair &&
                controller?.State?.ServiceRecord?.Type == StockItemServiceRecord.ServiceTypeEnum.Service)
                btnConvertToRepair.Visibility = ViewStates.Visible;
            else
                btnConvertToRepair.Visibility = ViewStates.Gone;

            ShowPanels();
        }
        #endregion
        #region OnClick Events
        /// <summary>
        /// starts the activity to convert a standalone service to a repair
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnConvertToRepair_Click(object sender, EventArgs e)
        {
            // Starts under request code 4. OnActivityResult then subtracts the quantity the
            // conversion booked into damage.
            var StandAloneServiceToRepairIntent = new Intent(this.Activity, typeof(ServiceToRepairActivity));
            StandAloneServiceToRepairIntent.PutExtra("QtyKey", this.controller.State.ServiceRecord.Qty);
            StandAloneServiceToRepairIntent.PutExtra("ServiceRecIdKey", this.controller.State.ServiceRecord.InspRecId);
            StandAloneServiceToRepairIntent.PutExtra("ContNoKey", this.controller.State.ServiceRecord.ContNo);
            StandAloneServiceToRepairIntent.PutExtra("CIRecIdKey", this.controller.State.ServiceRecord.CIRecId);
            StandAloneServiceToRepairIntent.PutExtra("UniqueKey", this.controller.State.ServiceRecord.Unique);
            StandAloneServiceToRepairIntent.PutExtra("OHInfoKey", this.controller.State.ServiceRecord.OHInfoMobileRecId);
            StandAloneServiceToRepairIntent.PutExtra("ItemTypeKey", (double)this.controller.State.ServiceRecord.OfficeStockType);
            StartActivityForResult(StandAloneServiceToRepairIntent, 4);
        }

        /// <summary>
        /// With extended tests and a single job item for the test, the user confirms before a new
        /// test starts; No leaves the form as it is. Otherwise the test starts at once.
        /// </summary>
        void btnTest_Click(object sender, EventArgs e)
        {
            if (this.controller.session.SystemOptions.ExtendedTests && !this.controller.session.MobileSystemOptions.CreateJobItemPerTestLine)
            {
                DialogHelper.ShowYesNo(Activity, Resources.GetString(Resource.String.action_bookout_newtest), Resources.GetString(Resource.String.doYouWantToStartNewTest),
                    (x, y) =>
                    {
                        this.StartTestActivity();
                    },
                    (x, y) =>
                    {
                        return;
                    });
            }
            else
            {
                this.StartTestActivity();
            }

        }

        /// <summary>
        /// Validation does not return its outcome here. The outcome arrives through the
        /// HandleValidationResult event and is handled in controller_HandleValidationResult.
        /// </summary>
        void btnSave_Click(object sender, EventArgs e)
        {
            this.UpdateState();
            this.controller.Validate();
        }

        /// <summary>
        /// With extended tests, no activity is started here. The form is copied into state and
        /// validated with true, and controller_HandleValidationResult then decides whether the
        /// extended test screen opens.
        /// </summary>
        private void StartTestActivity()
        {
            Intent TestIntent = null;
            if (this.controller.session.SystemOptions.ExtendedTests)
            {
                TestIntent = new Intent(this.Activity, typeof(ExtendedTestDefinitionsActivity));
                this.UpdateState();                
                this.controller.Validate(true);
                return;
            }
            else
            {
                // Otherwise inspection tests go to MandatoryInspectionActivity and all others to
                // TestActivity. Both return under request code 3 with the record, test code, item,
                // depot and on-site flag.
                if (controller.State.ServiceRecord.InspectionTest)
                {
                    TestIntent = new Intent(this.Activity, typeof(MandatoryInspectionActivity));
                }
                else
                {
                    TestIntent = new Intent(this.Activity, typeof(TestActivity));
                }
            }
            TestIntent.PutExtra("ServiceRecord", controller.State.ServiceRecord.InspRecId);
            TestIntent.PutExtra("TestCode", controller.State.ServiceRecord.TestCode);
            TestIntent.PutExtra("ItemNo", controller.State.ServiceRecord.ItemNo);
            TestIntent.PutExtra("ServiceTestDepot", controller.State.ServiceRecord.Depot);
            TestIntent.PutExtra("OnSiteServRep", controller.State.OnSite);
            StartActivityForResult(TestIntent, 3);
        }

        /// <summary>
        /// Unlike StartTestActivity, this passes the current form values as well (meter, date flag,
        /// details and quantity). The date is sent as a JSON string and the quantity as a double.
        /// The result returns under request code 3.
        /// </summary>
        private void StartExtendedTestActivity()
        {
            var TestIntent = new Intent(Activity, typeof(ExtendedTestDefinitionsActivity));
            TestIntent.PutExtra("NewMeterKey", controller.State.MeterNew);
            TestIntent.PutExtra("UpdateServiceDateKey", controller.State.UpdateLastServiceDate);
            TestIntent.PutExtra("ServiceDateKey", Newtonsoft.Json.JsonConvert.SerializeObject(controller.State.LastServiceDate));
            TestIntent.PutExtra("FromServiceKey", true);
            TestIntent.PutExtra("ServiceDetailsKey", controller.State.Details);
            double d = controller.State.Quantity.ConvertToDouble();
            TestIntent.PutExtra("ServiceQtyKey", d);
            TestIntent.PutExtra("ServiceRecord", controller.State.ServiceRecord.InspRecId);
            TestIntent.PutExtra("TestCode", controller.State.ServiceRecord.TestCode);
            TestIntent.PutExtra("ItemNo", controller.State.ServiceRecord.ItemNo);
            TestIntent.PutExtra("ServiceTestDepot", controller.State.ServiceRecord.Depot);
            TestIntent.PutExtra("OnSiteServRep", controller.State.OnSite);
            StartActivityForResult(TestIntent, 3);
        }

        /// <summary>
        /// Opens the date picker as long as the last service date is enabled and the field is valid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblLastServiceDate_Click(object sender, EventArgs e)
        {
            DateTime date;
            // The picker opens only when the date is editable and the label parses. It starts at
            // State.LastServiceDate rather than at the label, and it writes back only to the label
            // through SetLastServiceDate.
            if (controller.State.EnableLastServiceDate && DateTime.TryParse(lblLastServiceDate.Text, out date))
                new DatePickerFragment(controller.State.LastServiceDate, this.SetLastServiceDate).Show(this.FragmentManager, "DatePicker");
        }
        #endregion

        /// <summary>
        /// An empty or null item number does nothing.
        /// </summary>
        void PreloadItem(string itemNo, string historyRecId)
        {
            if (!String.IsNullOrEmpty(itemNo))
            {
                // The history record id is stored before the search is posted, so the search runs
                // with it already set.
                controller.SearchHistoryRecId = historyRecId;
                // Searched once the screen is up, as the search's task fragment is only then attached.
                serItem.Post(() => serItem.Search(itemNo, false));
                // The flag is set right away, while the search itself runs later on the UI queue.
                controller.State.FinishOnSave = true;
            }
        }
    }
}

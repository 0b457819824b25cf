/*
 * Shows the fuel lines held in the add-fuel controller's state as an editable list, driven by
 * AddFuelAdapter. OnCreateView inflates the layout and wires the two buttons. OnActivityCreated
 * then asks the hosting activity to call Init, which attaches the controller and fills the header,
 * and only after that binds the adapter. Each FormStateChanged event refreshes the list and saves
 * state on the UI thread. Adding a fuel type launches AddExtraFuelTypeActivity with the current
 * items as JSON, and the chosen type is appended to the state's fuel list when the result comes
 * back.
 */
using System;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.AddFuel;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Newtonsoft.Json;
using Android.Content;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    [Obsolete]
    class AddFuelFragment : ListFragment, IInitializableFragment<AddFuelController>
    {
        public const string FragmentTag = "AddFuelFragment";
        /// <summary>
        /// CurrentItemsKey carries the current fuel list to the add-fuel-type activity, and
        /// NewItemKey is read from the intent it returns.
        /// </summary>
        public const string CurrentItemsKey = "CurrentItemsKey";
        public const string NewItemKey = "NewItemKey";
        public const string FuelItemsKey = "FuelItems";
        public const string FuelItemsConfirmedKey = "FuelItemsConfirmedKey";
        /// <summary>
        /// Matched in OnActivityResult so that only results from the add-fuel-type activity are
        /// handled.
        /// </summary>
        public const int TargetActivityRequestCode = 1;

        /// <summary>
        /// Null until SetAdapter runs, so RefreshState and the state-change handler test it before
        /// use.
        /// </summary>
        protected AddFuelAdapter adapter;
        protected AddFuelController controller;

        protected Button btnAddExtraFuel;
        protected Button btnSave;

        protected TextView txtItem;
        protected ListView lvItems;

        /// <summary>
        /// Called by the hosting activity through InitializeFragment. It needs txtItem, so it must
        /// run after OnCreateView. It throws NullReferenceException when the controller, its
        /// session or its state is null.
        /// </summary>
        public virtual void Init(AddFuelController activityController)
        {
            // The handler is subscribed only when a different controller arrives, so calling Init
            // again with the same controller does not attach a second handler.
            if (controller != activityController)
            {
                controller = activityController ?? throw new NullReferenceException("activityController");
                controller.FormStateChanged += controller_StateChanged;
            }

            if (controller.Session == null)
                throw new NullReferenceException("session");

            if (controller.State == null)
                throw new NullReferenceException("State");
            
            SetUpControlsThatNeedTheController();
            RefreshState();
        }

        /// <summary>
        /// Raised by the controller when form state changes.
        /// </summary>
        void controller_StateChanged(object sender, EventArgs e)
        {
            // With no activity, the update is skipped; OnResume calls RefreshState when the
            // fragment comes back.
            if (this.Activity != null)
            {
                this.Activity.RunOnUiThread(() =>
                {
                    RefreshState();
                    if (adapter != null)
                        adapter.NotifyDataSetChanged();
                    // Persists the state after every change, not only on pause.
                    controller.SaveState();
                });
            }
            //else we are paused or something and when we return we will have a chance to update the ui
        }

        /// <summary>
        /// Pushes the state's fuel items into the adapter only when there is at least one item and
        /// the adapter exists, so an empty list leaves the adapter's current rows alone.
        /// </summary>
        protected virtual void RefreshState()
        {
            if (controller.State != null && controller.State.FuelItems != null && controller.State.FuelItems.Any() && adapter != null)
            {
                adapter.UpdateItems(controller.State.FuelItems);
            }
        }

        /// <summary>
        /// Runs from OnCreateView, so the click handlers are attached to each newly inflated view.
        /// </summary>
        protected void SetupControls(View view)
        {
            txtItem = view.FindViewById<TextView>(Resource.Id.txtItem);
            btnAddExtraFuel = view.FindViewById<Button>(Resource.Id.btnAddMoreFuelTypes);
            btnSave = view.FindViewById<Button>(Resource.Id.btnSave);

            btnAddExtraFuel.Click += btnAddExtraFuel_Click;
            btnSave.Click += btnSave_Click;
        }

        protected void SetUpControlsThatNeedTheController()
        {
            // For example, ItemNo "A1" and ItemDesc "Generator" give "A1: Generator".
            txtItem.Text = controller.State.ItemNo + ": " + controller.State.ItemDesc;
        }
        
        /// <summary>
        /// The hosting activity must be an MVVMSingleFragmentActivityBase&lt;AddFuelController&gt;,
        /// because SetAdapter reads controller.State, which is only set when InitializeFragment
        /// calls Init.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            MVVMSingleFragmentActivityBase<AddFuelController> activity = this.Activity as MVVMSingleFragmentActivityBase<AddFuelController>;
            if (activity != null)
                activity.InitializeFragment(this);

            SetAdapter();
            RegisterForContextMenu(this.ListView);
        }

        protected virtual void SetAdapter()
        {
            adapter = new AddFuelAdapter(this.Activity, controller.State.FuelItems, controller);
            this.ListAdapter = adapter;
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.AddFuel, container, false);
            
            SetupControls(view);

            return view;
        }
        
        public override void OnResume()
        {
            base.OnResume();
            RefreshState();
        }

        public override void OnPause()
        {
            base.OnPause();
            controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_StateChanged;
            }
        }

        //This is the options Save button
        void btnSave_Click(object sender, EventArgs e)
        {
            controller.saveFuelItems();
        }

        //This is to add a new item
        void btnAddExtraFuel_Click(object sender, EventArgs e)
        {
           //Just launch the AddExtraFuelTypeActivity and wait for the result
            Intent i = new Intent(this.Activity, typeof(AddExtraFuelTypeActivity));
            // The extra is added only when there are items, so the launched activity receives no
            // current list when the fuel list is empty.
            if (controller.State.FuelItems.Any())
            {
                var json = JsonConvert.SerializeObject(controller.State.FuelItems);

                i.PutExtra(CurrentItemsKey, json);
            }

            this.StartActivityForResult(i, TargetActivityRequestCode);
        }

        /// <summary>
        /// Only an Ok result for TargetActivityRequestCode is handled. The returned StockFuelItems
        /// JSON becomes a new line with the number, group code and description copied over, while
        /// Qty and the confirmation flags keep their defaults.
        /// </summary>
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                switch (requestCode)
                {
                    case TargetActivityRequestCode:
                        var json = data.GetStringExtra(NewItemKey);
                        if (!String.IsNullOrWhiteSpace(json))
                        {
                            var fuelItem = new StockFuelItems();
                            fuelItem = JsonConvert.DeserializeObject<StockFuelItems>(json);

                            if(fuelItem != null)
                            {
                                var newFuelItem = new StockFuelComponentItems()
                                {
                                    FuelItemNo = fuelItem.ItemNo,
                                    FuelItemGrpCode = fuelItem.GrpCode,
                                    FuelItemDescription = fuelItem.ItemDescription
                                };
                                controller.State.FuelItems.Add(newFuelItem);
                            }
                            adapter.NotifyDataSetChanged();
                        }
                        break;
                }
            }
        }
    }
}

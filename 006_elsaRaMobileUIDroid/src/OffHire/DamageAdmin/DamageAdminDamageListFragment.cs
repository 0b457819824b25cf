/*
 * Shows the damages held in a DamageAdminDamagesListController's state as a list and lets the user
 * add, amend, remove and finally save them. The hosting activity triggers Init after the view
 * exists. Init takes any damages passed as JSON in the activity intent, then wires the buttons and
 * the adapter. Add and amend open a details activity with StartActivityForResult, and
 * OnActivityResult hands the returned JSON to the controller before refreshing the adapter from
 * controller.State.Damages. Save returns the whole list as JSON under NewDamagesKey, resets the
 * controller and finishes the activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.DamageAdmin;
using elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OffHire.DamageAdmin
{
	class DamageAdminDamageListFragment : ListFragment, IInitializableFragment<DamageAdminDamagesListController>
    {
        private View v;
        private Button btnSave;
        private Button btnAdd;

        /// <summary>
        /// Request codes for StartActivityForResult; OnActivityResult tells an add result from an
        /// amend result by these values, so they must differ.
        /// </summary>
        public const int AddDamageKey = 1;
        public const int AmendDamageKey = 2;

        /// <summary>
        /// Extra keys shared with the details activities, which read the values back through these
        /// same constants.
        /// </summary>
        public const string ItemDescKey = "itemDescKey";
        public const string AcctKey = "AcctKey";
        public const string AcctNameKey = "AcctNameKey";
        public const string ContractKey = "ContractKey";
        public const string NewDamagesKey = "NewDamagesKey";
        public const string QuantityKey = "QuantityKey";
        
        public const string DamageToAmendKey = "DamageToAmendKey";
        public const string PositionKey = "PositionKey";

        protected DamageAdminListAdapter adapter;

        protected DamageAdminDamagesListController controller;

        /// <summary>
        /// Reached through the hosting activity once the fragment view exists; SetupControls uses
        /// View and ListView, so running it before OnCreateView would fail.
        /// </summary>
        public void Init(DamageAdminDamagesListController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
            }
            // When the activity was started with a JSON damage list under DamagesKey, that list
            // replaces the controller's damages; a missing or blank extra keeps whatever the
            // controller already holds.
            var damagesSerialized = this.Activity.Intent.GetStringExtra("DamagesKey");
            if  (!string.IsNullOrWhiteSpace(damagesSerialized))
            {
               var damages = JsonConvert.DeserializeObject<List<InsertDamageChargesParameters>>(damagesSerialized);
                controller.State.Damages = damages;
            }
            // The extra is removed after the first read, so a later Init on the same intent keeps
            // the edited list in the controller instead of reloading the original one.
            this.Activity.Intent.RemoveExtra("DamagesKey");
            SetupControls();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.v = inflater.Inflate(Resource.Layout.DamageAdminDamagesListFragment, container, false);
            return v;
        }


        public override void OnResume()
        {
            base.OnResume();

            // Rebinds from controller state on each resume, since the list can change while a
            // details activity is in front.
            adapter.UpdateItems(controller.State.Damages);
        }

        /// <summary>
        /// Both result paths expect the details activity to return the damage as JSON under
        /// damageKey; cancelled results and other request codes go to the base implementation.
        /// </summary>
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // add damage
            if (requestCode == AddDamageKey && resultCode == Result.Ok)
            {
                // damage
                var damage = data.GetStringExtra("damageKey");
                controller.AddNewDamageToList(damage);
                // apply
                adapter.UpdateItems(controller.State.Damages);
                return;
            }
            else if (requestCode == AmendDamageKey && resultCode == Result.Ok)
            {
                // damage
                var damage = data.GetStringExtra("damageKey");
                controller.AmendDamage(damage);
                // apply
                adapter.UpdateItems(controller.State.Damages);
                return;
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Do after fragment has been created
            var mvvmActivityBase = this.Activity as MVVMSingleFragmentActivityBase<DamageAdminDamagesListController> ;
            // Initialisation is requested here because this runs after OnCreateView has created
            // the view; a host of any other type leaves the fragment uninitialised.
            mvvmActivityBase?.InitializeFragment(this);

        }

        /// <summary>
        /// Wires both buttons, then binds a DamageAdminListAdapter over controller.State.Damages
        /// and hooks item click for amend and long click for removal.
        /// </summary>
        private void SetupControls()
        {
            // buttons
            this.btnSave = View.FindViewById<Button>(Resource.Id.damage_save_button);
            this.btnSave.Click += delegate
            {
                SaveDamages();
            };
            this.btnAdd = View.FindViewById<Button>(Resource.Id.damage_create_button);

            this.btnAdd.Click += delegate
            {
                AddDamage();
            };
            // list
            this.adapter = new DamageAdminListAdapter(this.Activity, this.controller.State.Damages);
            this.ListAdapter = adapter;

            this.ListView.ItemClick += ListViewOnItemClick;
            this.ListView.ItemLongClick += ListViewOnItemLongClick;
        }

        /// <summary>
        /// Starts the add flow, passing the item, account, contract and quantity held by the
        /// controller; OffHireDamageRegistrationDetailsActivity reads these back and locks the
        /// account and contract fields.
        /// </summary>
        private void AddDamage()
        {
            // damage details (add)
            var detailsIntent = new Intent(this.Activity, typeof(OffHireDamageRegistrationDetailsActivity));
            detailsIntent.PutExtra("itemNoKey", controller.ItemNumber);
            detailsIntent.PutExtra(ItemDescKey, controller.ItemDescription);
            detailsIntent.PutExtra(AcctKey, controller.AcctNo);
            detailsIntent.PutExtra(AcctNameKey,controller.AcctName);
            detailsIntent.PutExtra(ContractKey, controller.Contract);
            // Sent as a long because the receivers read it with GetLongExtra, which gives its
            // default of 0 for an extra stored as another type.
            detailsIntent.PutExtra(QuantityKey, (long)controller.Quantity);

            this.StartActivityForResult(detailsIntent, AddDamageKey);
        }


        /// <summary>
        /// Virtual so OffHireDamageAdminDamageListFragment can strip image parameters first; this
        /// version serialises the damages with their images. Reset runs only after the list has
        /// been serialised into the result and before Finish.
        /// </summary>
        protected virtual void SaveDamages()
        {

            var serializedDamages = JsonConvert.SerializeObject(controller.State.Damages);
            var data = new Intent();
            data.PutExtra(NewDamagesKey, serializedDamages);
            //returns results
            Activity.SetResult(Result.Ok, data);
            //resets controller 
            controller.Reset();
            Activity.Finish();
        }

        /// <summary>
        /// Opens the amend screen for the tapped entry, sending the damage as JSON plus its
        /// position; e.Position indexes controller.State.Damages directly, so the adapter must show
        /// that list in the same order.
        /// </summary>
        void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // check damage exists
            var damage = controller.State.Damages[e.Position];
            // A null entry at that position opens nothing.
            if (damage == null)
            {
                return;
            }

            // Image bytes are dropped before the damage is serialised into the intent; they are
            // put back on the entry in the list once it has been serialised.
            var originalImages = damage.Images;
            if (damage.Images.Any())
            {
                damage.Images = new List<byte[]>();
            }

           var serializedDamage =  JsonConvert.SerializeObject(damage);
            damage.Images = originalImages;

            // The amend activity builds its photos from this JSON through
            // DamageRegistrationImageHelper.GetPhotos rather than from image bytes in the intent.
            var detailIntent = new Intent(this.Activity, typeof(OffHireAmendDamageRegistrationDetailsActivity));

            detailIntent.PutExtra(ItemDescKey, controller.ItemDescription);
            detailIntent.PutExtra(DamageToAmendKey, serializedDamage);
            detailIntent.PutExtra(PositionKey, e.Position);
            detailIntent.PutExtra(QuantityKey, (long)controller.Quantity);

            this.StartActivityForResult(detailIntent, AmendDamageKey);

        }

        /// <summary>
        /// Asks for confirmation before removing; the no callback does nothing, and the position
        /// used is the one captured from this event.
        /// </summary>
        void ListViewOnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            DialogHelper.ShowYesNo(this.Activity, string.Empty, Resources.GetString(Resource.String.RemoveThisDamage), 
                (x, y) => 
                {
                    RemoveDamage(e.Position);
                },
                (x, y) => 
                {
                });
        }

        /// <summary>
        /// Looks the entry up by position and passes the object itself to the controller, then
        /// rebinds the adapter to the updated list.
        /// </summary>
        void RemoveDamage(int position)
        {
            var item = controller.State.Damages[position];
            // remove and refresh
            controller.RemoveDamage(item);
            // refersh
            this.adapter.UpdateItems(controller.State.Damages);
        }
    }
}

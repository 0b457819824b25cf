using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.OffHire.Quantities;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.OffHire.TextManagers;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    /// <summary>
    /// Off-hire quantities of one item (OK, damaged, lost, meter, fuel, damage notes and photos).
    /// The item comes from the item off-hire list, the contract off-hire list or a return request,
    /// as ModeKey says; saving returns Result.Ok to the caller.
    /// </summary>
    [Activity(Label = "@string/OffHire", WindowSoftInputMode = SoftInput.AdjustPan)]
    class OffhireItemActivity : ActivityBase, IFragmentActivity
    {
        public const string ItemKeyKey = "ItemKey";
        public const string ModeKeyKey = "ModeKey";
        public const string ParentKeyKey = "ParentKey";
        const string DetailFragmentTag = "OffhireItemDetail";
        const string DamageFragmentTag = "OffhireItemDamage";

        /// <summary>
        /// The screen the item came from; its value travels as the int ModeKey extra.
        /// </summary>
        public enum Mode
        {
            FromContract = 0,
            FromItem = 1,
            FromOhr = 2
        }

        public Mode ActivityMode { get; private set; }

        public OffHireQuantitiesControllerBase Controller { get; private set; }

        /// <summary>
        /// Photos shown with the item; empty unless a caller supplies them.
        /// </summary>
        public List<PhotoDTO> ItemImages { get; } = new List<PhotoDTO>();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (Session == null)
                return;

            ActionBar?.SetDisplayHomeAsUpEnabled(true);
            ActivityMode = (Mode)Intent.GetIntExtra(ModeKeyKey, (int)Mode.FromItem);
            Controller = BuildController();
            Controller.Initialize();
            Controller.ShowMessage += Controller_ShowMessage;

            CheckIntent();

            if (FragmentManager.FindFragmentByTag(DetailFragmentTag) == null)
            {
                var ft = FragmentManager.BeginTransaction();
                ft.Add(Android.Resource.Id.Content, new OffhireItemDetailFragment(), DetailFragmentTag);
                // Damage descriptions from the settings get their own list of damages.
                if (Controller.CheckDamageDescriptionsInUse())
                {
                    ft.Add(Android.Resource.Id.Content, new OffhireItemDamageFragment(), DamageFragmentTag);
                }
                ft.Commit();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (Controller != null)
            {
                Controller.ShowMessage -= Controller_ShowMessage;
            }
        }

        /// <summary>
        /// Loads the item named by the intent; the key is removed so a recreation does not load it
        /// over the edits kept in the saved state.
        /// </summary>
        protected virtual void CheckIntent()
        {
            string itemKey = Intent.GetStringExtra(ItemKeyKey);
            if (itemKey == null)
            {
                return;
            }

            Intent.RemoveExtra(ItemKeyKey);
            if (!Controller.LoadItem(itemKey))
            {
                Finish();
            }
        }

        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is OffhireItemDetailFragment detailFragment)
            {
                detailFragment.Init(Controller);
            }
            else if (fragment is OffhireItemDamageFragment damageFragment)
            {
                damageFragment.Init(Controller);
            }
        }

        private OffHireQuantitiesControllerBase BuildController()
        {
            var textManager = new OffHireTextManager();
            var offHireItemHelper = new OffHireItemHelper(textManager, Session);
            var imageLoader = new ImageLoader(Session, this);
            string parentKey = Intent.GetStringExtra(ParentKeyKey) ?? string.Empty;

            switch (ActivityMode)
            {
                case Mode.FromContract:
                    return new OffHireQuantitiesFromContractController(Session, offHireItemHelper, textManager, imageLoader, parentKey);
                case Mode.FromOhr:
                    return new OffHireQuantitiesFromOhrController(Session, offHireItemHelper, textManager, imageLoader, parentKey);
                default:
                    return new OffHireQuantitiesFromItemController(Session, offHireItemHelper, textManager, imageLoader, parentKey);
            }
        }

        private void Controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            RunOnUiThread(() => DialogHelper.ShowMessage(this, string.Empty, e));
        }
    }
}

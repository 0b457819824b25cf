/*
 * Hosts the damage list fragment for one item and owns the DamageAdminDamagesListController it
 * shares with that fragment. The controller is built from the launching intent's item, account,
 * contract and quantity extras, reloaded from saved state on create and saved on each pause. The
 * fragment created is OffHireDamageAdminDamageListFragment, whose save strips image parameters.
 */
using System;
using Android.App;
using Android.OS;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.DamageAdmin;
using elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.OffHire.DamageAdmin
{
    [Activity(Label = "@string/Damages",
        WindowSoftInputMode = Android.Views.SoftInput.StateAlwaysHidden)]
    class DamageAdminDamagesListActivity : MVVMSingleFragmentActivityBase<DamageAdminDamagesListController>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Reloads the state that OnPause saves, so edits made before the activity was
            // recreated are kept.
            controller.ReloadFromState();
            
        }

        protected override void OnPause()
        {
            base.OnPause();
            controller.SaveState();
        }

        /// <summary>
        /// The tag uses the base fragment's name while the constructor builds the subclass.
        /// </summary>
        protected override string FragmentTag => nameof(DamageAdminDamageListFragment);

        protected override Func<Fragment> FragmentConstructor => () => new OffHireDamageAdminDamageListFragment();

        protected override DamageAdminDamagesListController BuildNewController()
        {
            var itemNumber = this.Intent.GetStringExtra("ItemNoKey");
            var itemDescription = this.Intent.GetStringExtra("ItemDescKey");
            var acctNo = this.Intent.GetStringExtra("AcctNoKey");
            var acctName = this.Intent.GetStringExtra("AcctNameKey");
            var contract = this.Intent.GetStringExtra("ContractKey");
            // A missing quantity extra gives 0.
            var quantity = this.Intent.GetLongExtra("QuantityKey", 0);
            var imageLoader = new ImageLoader(this.Session, this);
             
            return new DamageAdminDamagesListController(this.Session, itemNumber, itemDescription, acctNo, acctName, contract, imageLoader, quantity);
        }

        public void InitializeFragment(Fragment fragment)
        {
            // The type test also matches OffHireDamageAdminDamageListFragment, the fragment this
            // activity constructs.
            if (fragment is DamageAdminDamageListFragment)
            {
                ((DamageAdminDamageListFragment)fragment).Init(this.controller);
                return;
            }
        }

        /// <summary>
        /// Resets the controller before finishing; no result is set, so the caller receives a
        /// cancelled result.
        /// </summary>
        protected override void HandleActivityCancel()
        {
            //resets controller 
            controller.Reset();
            Finish();
        }
    }
}

/*
 * Opens the damage details screen for an existing damage passed from the list fragment as JSON
 * under DamageToAmendKey. The controller is built from that damage, with its photo parameters
 * produced by DamageRegistrationImageHelper.GetPhotos. The same ImageLoader is kept in the field
 * and given to the controller. Disabled account and contract fields, validation and the JSON
 * result under damageKey all come from OffHireDamageRegistrationDetailsActivity.
 */
using System;
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.DamageAdmin;
using elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.UI.Droid.Stock.DamageRegistration;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OffHire.DamageAdmin
{
    [Activity(Label = "@string/DamageAdministration")]
    class OffHireAmendDamageRegistrationDetailsActivity : OffHireDamageRegistrationDetailsActivity
    {
        private ImageLoader imageLoader;

        protected override DamageRegistrationDetailsController BuildNewController()
        {
            var sharedImageLoader = new ImageLoader(this.Session, this);
            this.imageLoader = sharedImageLoader;
            var serializedDamage = this.Intent.GetStringExtra(DamageAdminDamageListFragment.DamageToAmendKey);
            if (serializedDamage == null)
            {
                // Without the serialised damage there is nothing to amend, so building the
                // controller stops here with an exception.
                throw new NullReferenceException(nameof(serializedDamage));
            }
            var damage = JsonConvert.DeserializeObject<InsertDamageChargesParameters>(serializedDamage);
            // The list fragment empties Images before sending, so the parameters given to the
            // controller come from this helper rather than straight from the JSON.
            var parameters = DamageRegistrationImageHelper.GetPhotos(damage, Session, imageLoader);
            var itemDescription = this.Intent.GetStringExtra(DamageAdminDamageListFragment.ItemDescKey);
            // Quantity defaults to 0 when the extra is absent; the position extra sent by the list
            // fragment is not read here.
            var quantity = this.Intent.GetLongExtra(DamageAdminDamageListFragment.QuantityKey, 0);
            return new OffHireAmendDamageRegistrationDetailsController(this.Session, 
                                                                AccountSearchTrigger, 
                                                                ContractSelectionTrigger, 
                                                                DamageCodeSelectionTrigger, 
                                                                sharedImageLoader, 
                                                                parameters, 
                                                                itemDescription,
                                                                quantity);
        }

    }
}

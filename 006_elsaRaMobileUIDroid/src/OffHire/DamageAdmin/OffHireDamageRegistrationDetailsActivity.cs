/*
 * Details screen used to register one off-hire damage for the item chosen on the list screen. The
 * controller is built from the item, account, contract and quantity extras set by
 * DamageAdminDamageListFragment.AddDamage, and the account and contract controls are disabled
 * because those values come from the list. Saving validates through the controller. On success it
 * returns the built parameters as JSON under damageKey, which the list fragment's OnActivityResult
 * reads.
 */
using Android.App;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.OffHire.DamageAdmin;
using elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration;
using elsaRa.Mobile.UI.Droid.Stock.DamageRegistration;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OffHire.DamageAdmin
{
    [Activity(Label = "@string/DamageAdministration")]
    class OffHireDamageRegistrationDetailsActivity : DamageRegistrationDetailsActivity
    {
        /// <summary>
        /// Hides the inherited member; the value must equal the literal damageKey read in
        /// DamageAdminDamageListFragment.OnActivityResult.
        /// </summary>
        public new const string damageKey = "damageKey";

        protected override DamageRegistrationDetailsController BuildNewController()
        {
            var itemNumber = this.Intent.GetStringExtra(ItemNoKey);
            var itemDescription = this.Intent.GetStringExtra(DamageAdminDamageListFragment.ItemDescKey);
            var acctNo = this.Intent.GetStringExtra(DamageAdminDamageListFragment.AcctKey);
            var acctName = this.Intent.GetStringExtra(DamageAdminDamageListFragment.AcctNameKey);
            var contract = this.Intent.GetStringExtra(DamageAdminDamageListFragment.ContractKey);
            // Read as a long because the list fragment puts it as a long; when absent it is 0.
            var quantity = this.Intent.GetLongExtra(DamageAdminDamageListFragment.QuantityKey, 0);

            return new OffHireDamageRegistrationDetailsController(this.Session, 
                                                                    AccountSearchTrigger, 
                                                                    itemNumber, 
                                                                    ContractSelectionTrigger, 
                                                                    DamageCodeSelectionTrigger, 
                                                                    new ImageLoader(this.Session, this), 
                                                                    itemDescription, 
                                                                    acctName, 
                                                                    acctNo, 
                                                                    contract, 
                                                                    quantity);
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Runs after base.OnCreate so these controls already exist; their values are fixed by
            // the list screen.
            CustomerName.Enabled = false;
            CustomerCode.Enabled = false;
            ContractNumber.Enabled = false;
            ContractSearch.Enabled = false;
            AccountSearch.Enabled = false;
        }

        /// <summary>
        /// Prompts about a missing damage code only when code and name are both blank and the user
        /// may add a miscellaneous damage at off-hire. For example, blank code, blank name and
        /// UserCannotAddMiscDamageAtOffHire false shows the prompt; the same blanks with that flag
        /// true go straight to SaveDamage, whose validation decides.
        /// </summary>
        protected override void SaveDamageConfirmation(object sender, System.EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.controller.DamageCode) &&
                string.IsNullOrWhiteSpace(this.controller.DamageName) &&
                !this.controller.UserCannotAddMiscDamageAtOffHire)
            {
                ShowYesNoDamageCodeMissing();
                return;
            }
            SaveDamage();
        }
        protected override void SaveDamage()
        {
            // Only ValidationResult.Success returns a result; any other outcome is shown to the
            // user and the screen stays open.
            var validationResult = controller.ValidateBeforeSave();
            if (validationResult == DamageRegistrationDetailsController.ValidationResult.Success)
            {
                var serializedParameters = JsonConvert.SerializeObject(controller.BuildParameters());
                
                var intent = BuildIntent(serializedParameters);
                
                SetResult(Result.Ok, intent);
                Finish();
                return;
            }

            // ask user and act on response
            ShowMessage(validationResult);
        }

        /// <summary>
        /// Virtual so subclasses can shape the result intent; this version carries only the JSON
        /// under damageKey.
        /// </summary>
        protected virtual Intent BuildIntent(string serializedParameters)
        {
            var intent = new Intent();
            intent.PutExtra(damageKey, serializedParameters);
            return intent;
        }
    }
}

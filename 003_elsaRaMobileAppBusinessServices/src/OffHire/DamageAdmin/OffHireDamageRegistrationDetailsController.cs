/*
 * Adapts the stock damage registration details controller to off-hire, where account, contract and
 * description come from the contract line. It reports FromOffHire as true and supplies no photos
 * of its own. ValidateBeforeSave keeps the base checks and adds two off-hire rules on damage code
 * and quantity.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.DamageAdmin
{
    public class OffHireDamageRegistrationDetailsController : DamageRegistrationDetailsController
    {
        public OffHireDamageRegistrationDetailsController(
            IAppServices session,
            Action<string> accountSearchTrigger,
            string itemNo,
            Action<string> contractSearchTrigger,
            Action<string> damageCodeSearchTrigger,
            IImageLoader imageLoader,
            string itemDesc,
            string acctName,
            string acctNo,
            string contract,
            long quantity)
            : base(
                session,
                accountSearchTrigger,
                itemNo,
                contractSearchTrigger,
                damageCodeSearchTrigger,
                imageLoader)
        {
            // Contract and account are checked after the base constructor has run, so the base is
            // built before a null is rejected.
            if (contract == null)
            {
                throw new ArgumentNullException(nameof(contract));
            }
            if (acctName == null)
            {
                throw new ArgumentNullException(nameof(acctName));
            }
            if (acctNo == null)
            {
                throw new ArgumentNullException(nameof(acctNo));
            }

            // Only the contract number is known here; the other two contract details are passed as
            // empty strings.
            this.UpdateContractDetails(contract, "", "");

            UpdateAccountDetails(acctNo, acctName);

            Description = itemDesc ?? string.Empty;

            // TotalQuantityDamaged caps the quantity in validation, and a new entry starts at 1.
            TotalQuantityDamaged = quantity;
            Quantity = 1;
        }

        public long TotalQuantityDamaged { get; set; }


        protected override bool FromOffHire => true;

        /// <summary>
        /// Returns a new empty list on each call, so this controller supplies no photos.
        /// </summary>
        protected override List<byte[]> GetPhotos()
        {
            return new List<byte[]>();
        }

        /// <summary>
        /// Validates the before save.
        /// </summary>
        public override DamageRegistrationDetailsController.ValidationResult ValidateBeforeSave()
        {
            // A base failure is returned unchanged before the off-hire rules run.
            var result = base.ValidateBeforeSave();

            if(result != DamageRegistrationDetailsController.ValidationResult.Success)
            {
                return result;
            }

            // When the option forbids miscellaneous damage at off-hire, a blank or whitespace
            // damage code fails.
            if (this.UserCannotAddMiscDamageAtOffHire && string.IsNullOrWhiteSpace(this.DamageCode))
            {
                return DamageRegistrationDetailsController.ValidationResult.MustAddDamageCode;
            }

            // Validate that damage quantity is not greater than damaged quantity.
            if(Quantity > TotalQuantityDamaged && session.MobileSystemOptions.GoodsInOHRSupport)
            {
                // Applied only when GoodsInOHRSupport is on: with 2 damaged in total, a quantity
                // of 3 fails and 2 passes.
                return DamageRegistrationDetailsController.ValidationResult.QuantityCannotBeGreaterThanDamaged;
            }
            
            return DamageRegistrationDetailsController.ValidationResult.Success;
        }
    }
}

/*
 * Sets up the off-hire details form to edit an existing damage. The base receives the damage's
 * item, account and contract, and the constructor then loads its code, quantity, memos, date and
 * key. InternalID is required and replaces the base identifier through GetID.
 */
using System;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.DamageAdmin
{
    public class OffHireAmendDamageRegistrationDetailsController : OffHireDamageRegistrationDetailsController
    {
        public OffHireAmendDamageRegistrationDetailsController(
            IAppServices session,
            Action<string> accountSearchTrigger,
            Action<string> contractSearchTrigger,
            Action<string> damageCodeSearchTrigger,
            IImageLoader imageLoader,
            InsertDamageChargesParameters damage,
            string itemDesc,

            long quantity)
            : base(
                session,
                accountSearchTrigger,
                damage?.ItemNumber,
                contractSearchTrigger,
                damageCodeSearchTrigger,
                imageLoader,
                itemDesc,
                damage?.AcctName,
                damage?.Acct,
                damage?.ContNo,
                quantity)
        {
            if(damage == null)
            {
                throw new ArgumentNullException(nameof(InsertDamageChargesParameters));
            }

            InternalID = damage.InternalID ?? throw new ArgumentNullException(nameof(InternalID));

            // Code and name come from the damage, so the form opens with its current damage code.
            UpdateDamageCodeDetails(damage.Code, damage.Name);

            // Overwrites the base's starting quantity of 1 with the damage's decimal quantity
            // converted to double.
            Quantity = damage.Quantity.ConvertToDouble();

            InternalMemo = damage.IntMemo;
            Memo = damage.Memo;
            Date = damage.Date;

            // Key is set last, and a damage without one is rejected.
            Key = damage.Key ?? throw new ArgumentNullException(nameof(Key));
        }

        /// <summary>
        /// Gets or sets the internal identifier.
        /// </summary>
        public string InternalID { get; set; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        protected override string GetID()
        {
            // Returns the damage's InternalID in place of the base class's identifier.
            return this.InternalID;
        }
    }
}

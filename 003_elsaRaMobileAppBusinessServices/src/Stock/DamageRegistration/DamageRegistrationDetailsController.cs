/*
 * Drives a damage registration form for a single stock item on top of the binding properties it
 * inherits. The constructor reads the item description from the local stock table, builds the
 * customer, contract and damage-code search helpers, and stamps a fresh key. Each lookup fills its
 * fields directly when its helper returns exactly one match. Otherwise it clears the field and
 * hands the typed text to a caller-supplied trigger, and the chosen value comes back through the
 * matching Update method. Save does not call ValidateBeforeSave. It builds the parameters with
 * their photos, passes them to SaveTransaction and then deletes the photos stored under the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.Utilities;

namespace elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration
{
    public class DamageRegistrationDetailsController : DamageRegistrationDetailsBindingProperties
    {
        protected readonly IAppServices session;
        protected readonly IImageLoader imageLoader;

        private readonly CustomerSearchHelper customerSearchHelper;
        private readonly ContractSearchHelper contractSearchHelper;
        private readonly DamageCodeSearchHelper damageCodeSearchHelper;
        private readonly Action<string> accountSearchTrigger;
        private readonly Action<string> contractSearchTrigger;
        private readonly Action<string> damageCodeSearchTrigger;

        /// <summary>
        /// A new GUID per instance in 32-hex-digit "N" form. It groups this registration's photos
        /// in the local store and is sent in the parameters.
        /// </summary>
        public string Key { get; protected set; }

        /// <summary>
        /// Derived classes can override this; the value is sent as FromOffHire in the parameters.
        /// </summary>
        protected virtual bool FromOffHire => false;

        public bool UserCannotAddMiscDamageAtOffHire => this.session.ElsaRaUserOptionsCorporate.UserCannotAddMiscDamageAtOffHire;

        public DamageRegistrationDetailsController(IAppServices session, Action<string> accountSearchTrigger, string itemNo, Action<string> contractSearchTrigger, Action<string> damageCodeSearchTrigger, IImageLoader imageLoader)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.imageLoader = imageLoader ?? throw new ArgumentNullException(nameof(imageLoader));
            this.ItemNo = itemNo ?? throw new ArgumentNullException(nameof(itemNo));

            // The first stock row with a matching item number supplies the description; if none is
            // found the description stays empty, so ItemDetails shows just the item number.
            var stockDescription = this.session.DBData.GetTable<DamageRegistrationStockResult>().Where(a => a.ItemNo == this.ItemNo).FirstOrDefault();
            this.Description = stockDescription?.ItemDesc ?? string.Empty;

            this.customerSearchHelper = new CustomerSearchHelper(session);
            this.contractSearchHelper = new ContractSearchHelper(session, this.ItemNo);
            this.damageCodeSearchHelper = new DamageCodeSearchHelper(session);

            this.contractSearchTrigger = contractSearchTrigger ?? throw new ArgumentNullException(nameof(contractSearchTrigger));
            this.accountSearchTrigger = accountSearchTrigger ?? throw new ArgumentNullException(nameof(accountSearchTrigger));
            this.damageCodeSearchTrigger = damageCodeSearchTrigger ?? throw new ArgumentNullException(nameof(damageCodeSearchTrigger));

            // Quantity goes through its setter, so MinusEnabled is announced as false at 1.
            this.Date = DateTime.Now;
            this.Quantity = 1;
            this.Key = Guid.NewGuid().ToString("N");
        }

        public void AccountSearch()
        {
            // Searches with whatever the user typed into the account field.
            List<CustomerSearchResult> result = this.customerSearchHelper.Search(this.AccountNumber);

            // If we only have 1 result populate details, otherwise display modal to allow search
            if (result.Count == 1)
            {
                this.UpdateAccountDetails(result[0].Code, result[0].Name);
                this.IsAccountValid = true;
            }
            else
            {
                // The typed text is kept before clearing, because setting AccountNumber to empty
                // would lose it. The trigger receives the original text, e.g. a partial code that
                // matched two customers.
                var accNo = this.AccountNumber;
                this.AccountNumber = string.Empty;
                this.AccountName = string.Empty;
                this.accountSearchTrigger.Invoke(accNo);
            }
        }

        public void DamageCodeSearch()
        {
            // No item number is passed, so the helper gets null for its second argument.
            List<DamageCodeResult> result = this.damageCodeSearchHelper.Search(this.DamageCode, null);

            // If we only have 1 result populate details, otherwise display modal to allow search
            if (result.Count == 1)
            {
                this.UpdateDamageCodeDetails(result[0].Code, result[0].Name);
                this.IsDamageCodeValid = true;
            }
            else
            {
                var code = this.DamageCode;
                this.DamageCode = string.Empty;
                this.DamageName = string.Empty;
                this.damageCodeSearchTrigger.Invoke(code);
            }
        }

        public void ContractSearch()
        {
            // A null account number becomes an empty string before it reaches the helper.
            List<GetStockItemContractDetailsResult> result = this.contractSearchHelper.Search(this.ContractNumber, this.AccountNumber ?? string.Empty);

            // If we only have 1 result populate details, otherwise display modal to allow search
            if (result.Count == 1)
            {
                // A single match sets the contract and may take over the contract's account, which
                // also locks account search.
                this.UpdateContractDetails(result[0].ContNo, result[0].Acct, result[0].AcctName);
                this.IsContractValid = true;
            }
            else
            {
                // Only the contract field is cleared here; the account stays as entered.
                var conNo = this.ContractNumber;
                this.ContractNumber = string.Empty;
                this.contractSearchTrigger.Invoke(conNo);
            }
        }

        public void UpdateAccountDetails(string code, string name)
        {
            this.AccountNumber = code;
            this.AccountName = name;

            this.IsAccountValid = true;
        }

        public void UpdateContractDetails(string contNo, string acctNo = "", string acctName = "")
        {
            this.ContractNumber = contNo;
            this.IsContractValid = true;

            // The account is replaced only when both number and name differ. Example: current
            // A1/Acme with a contract account of A2/Beta is replaced, but A1 with a different name
            // keeps the current pair.
            if (this.AccountNumber != acctNo && this.AccountName != acctName)
            {
                this.UpdateAccountDetails(acctNo, acctName);
            };

            // If a new search is done the account can be reset so need to lock it again
            this.EnableAccountSearchControls = false;
        }

        /// <summary>
        /// Choosing a damage code also resets Quantity to 1, discarding any earlier count.
        /// </summary>
        public void UpdateDamageCodeDetails(string code, string name)
        {
            this.DamageCode = code;
            this.DamageName = name;

            this.IsDamageCodeValid = true;

            this.Quantity = 1;
        }

        public void IncrementQuantity()
        {
            this.Quantity++;
        }

        public void DecrementQuantity()
        {
            // From 1 this reaches 0, which ValidateBeforeSave rejects with QuantityCannotBe0; a
            // value between 0 and 1 is left unchanged.
            if (this.Quantity >= 1)
            {
                this.Quantity--;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure is returned: account, contract, damage
        /// code, zero quantity, then the code-or-memo rule. Blank fields pass the validity checks
        /// because of the getters' blank-means-valid rule.
        /// </summary>
        public virtual ValidationResult ValidateBeforeSave()
        {
            if (!this.IsAccountValid)
            {
                return ValidationResult.InvalidAccount;
            }

            if (!this.IsContractValid)
            {
                return ValidationResult.InvalidContract;
            }

            if (!this.IsDamageCodeValid)
            {
                return ValidationResult.InvalidDamageCode;
            }

            if (this.Quantity == 0)
            {
                return ValidationResult.QuantityCannotBe0;
            }

            //Check that misc damage has either a code or a memo
            if (string.IsNullOrWhiteSpace(this.DamageCode) && string.IsNullOrEmpty(this.InternalMemo) && string.IsNullOrEmpty(this.Memo))
            {
                return ValidationResult.CodeOrMemoMustBeSetForMiscDamage;
            }

            return ValidationResult.Success;
        }

        public void Save()
        {
            // The photos are read into the parameters before RemovePhotos deletes them, so these
            // steps must stay in this order.
            var parameters = BuildParameters();
            this.session.SaveTransaction(TransactionType.InsertDamageCharges, parameters);
            this.RemovePhotos();
        }

        public void RemovePhotos()
        {
            Photo.DeletePhotos(this.session.DBData, this.Key);
        }

        /// <summary>
        /// Loads each stored photo under Key, passing the inverse of PreserveImages as the loader's
        /// second argument. Photos that load as null are skipped.
        /// </summary>
        protected virtual List<byte[]> GetPhotos()
        {
            var photos = new List<byte[]>();
            foreach (var photo in Photo.GetPhotos(this.session.DBData, this.Key, ""))
            {
                var image = this.imageLoader.LoadImage(photo.FileName, !this.session.MobileSystemOptions.PreserveImages);
                if (image != null)
                {
                    photos.Add(image);
                }
            }

            return photos;
        }

        /// <summary>
        /// A blank damage code marks the charge as Misc. The double Quantity becomes a decimal,
        /// e.g. 2.0 becomes 2m.
        /// </summary>
        public InsertDamageChargesParameters BuildParameters()
        {
            var images = this.GetPhotos();

            var parameters = new InsertDamageChargesParameters()
            {
                Acct = this.AccountNumber,
                AcctName = this.AccountName,
                Code = this.DamageCode,
                ContNo = this.ContractNumber,
                Date = this.Date,
                Depot = this.session.Depot,
                IntMemo = this.InternalMemo,
                ItemNumber = this.ItemNo,
                Memo = this.Memo,
                Misc = string.IsNullOrWhiteSpace(this.DamageCode) ? true : false,
                Name = this.DamageName,
                Quantity = Convert.ToDecimal(this.Quantity),
                ReadyForInv = false,
                ParId = string.Empty,
                Images = images,
                FromOffHire = this.FromOffHire,
                InternalID = this.GetID(),
                Key = this.Key
            };

            return parameters;
        }

        /// <summary>
        /// Virtual so derived classes can supply their own internal ID.
        /// </summary>
        protected virtual string GetID() => Support.GetDummyRecId(ElsaRaProductVersionEnum.Rental);

        public enum ValidationResult
        {
            Success,
            InvalidAccount,
            InvalidContract,
            InvalidDamageCode,
            MustAddDamageCode,
            QuantityCannotBe0,
            QuantityCannotBeGreaterThanDamaged,
            CodeOrMemoMustBeSetForMiscDamage
        }
    }
}

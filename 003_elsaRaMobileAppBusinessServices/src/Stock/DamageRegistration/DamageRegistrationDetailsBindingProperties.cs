/*
 * Holds the bindable state of a damage registration form: item, quantity, account, contract,
 * damage code, memos, date and save flag. Most setters raise MVVM Light property-change
 * notifications so a bound view refreshes. Setting an account number or a damage code also blanks
 * its paired name, so a name survives only when it is set after its code. The validity flags read
 * as true whenever their field is blank, so only a filled-in value can be invalid.
 */
using System;
using GalaSoft.MvvmLight;

namespace elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration
{
    public class DamageRegistrationDetailsBindingProperties : ViewModelBase
    {
        /// <summary>
        /// The validity flags start true, so an untouched form does not fail on account, contract
        /// or damage code.
        /// </summary>
        private bool isAccountValid = true;
        private double quantity;
        private string accountNumber;
        private string accountName;
        private bool enableAccountSearchControls = true;
        private string contractNumber;
        private bool isContractValid = true;
        private string damageCode;
        private bool isDamageCodeValid = true;
        private string damageName;
        private string memo;
        private string internalMemo;
        private bool saveEnabled;
        private DateTime date;

        public string Description { get; set; }

        public string ItemNo { get; set; }

        /// <summary>
        /// No setter raises a change notification for this property, so a bound view only sees a
        /// new value when it reads it again.
        /// </summary>
        public string ItemDetails
        {
            get
            {
                // Example: ItemNo "A1" with Description "Drill" gives "A1 - Drill", and a blank or
                // whitespace description gives just "A1".
                return string.IsNullOrWhiteSpace(this.Description) ? this.ItemNo : this.ItemNo + " - " + this.Description;
            }
        }

        public double Quantity
        {
            get
            {
                return this.quantity;
            }

            set
            {
                this.quantity = value;
                this.RaisePropertyChanged(() => this.Quantity);
                // MinusEnabled is derived from Quantity, so it is announced here too; going from 2
                // to 1 turns it false.
                this.RaisePropertyChanged(() => this.MinusEnabled);
            }
        }

        public string AccountNumber
        {
            get
            {
                return this.accountNumber;
            }

            set
            {
                this.accountNumber = value;
                // Any change of number clears the name, so code that has both must set the number
                // first, as UpdateAccountDetails does.
                this.AccountName = string.Empty;
                this.RaisePropertyChanged(() => this.AccountNumber);
            }
        }

        public string AccountName
        {
            get
            {
                return this.accountName;
            }

            set
            {
                this.accountName = value;
                this.RaisePropertyChanged(() => this.AccountName);
            }
        }

        public string ContractNumber
        {
            get
            {
                return this.contractNumber;
            }

            set
            {
                this.contractNumber = value;
                this.RaisePropertyChanged(() => this.ContractNumber);
            }
        }

        public string DamageCode
        {
            get
            {
                return this.damageCode;
            }

            set
            {
                this.damageCode = value;
                // Same pairing as the account: a new code blanks the damage name, which must be
                // set afterwards.
                this.DamageName = string.Empty;
                this.RaisePropertyChanged(() => this.DamageCode);
            }
        }

        public string DamageName
        {
            get
            {
                return this.damageName;
            }

            set
            {
                this.damageName = value;
                this.RaisePropertyChanged(() => this.DamageName);
            }
        }

        public string Memo
        {
            get
            {
                return this.memo;
            }

            set
            {
                this.memo = value;
                this.RaisePropertyChanged(() => this.Memo);
            }
        }

        public string InternalMemo
        {
            get
            {
                return this.internalMemo;
            }

            set
            {
                this.internalMemo = value;
                this.RaisePropertyChanged(() => this.InternalMemo);
            }
        }

        /// <summary>
        /// True only above 1, e.g. 2 or 1.5; at 1 or below a bound minus control is disabled.
        /// </summary>
        public bool MinusEnabled => this.Quantity > 1;

        public bool SaveEnabled
        {
            get
            {
                return this.saveEnabled;
            }

            set
            {
                this.saveEnabled = value;
                this.RaisePropertyChanged(() => this.SaveEnabled);
            }
        }

        public bool IsAccountValid
        {
            get
            {
                // A blank account number counts as valid whatever the stored flag says; the setter
                // raises no notification.
                return isAccountValid || string.IsNullOrWhiteSpace(this.AccountNumber);
            }

            set
            {
                isAccountValid = value;
            }
        }

        /// <summary>
        /// Set to false by UpdateContractDetails once a contract has been chosen.
        /// </summary>
        public bool EnableAccountSearchControls
        {
            get
            {
                return enableAccountSearchControls;
            }
            set
            {
                enableAccountSearchControls = value;
                this.RaisePropertyChanged(() => this.EnableAccountSearchControls);
            }
        }

        public bool IsContractValid
        {
            get
            {
                // As with the account, a blank contract number is always valid.
                return isContractValid || string.IsNullOrWhiteSpace(this.ContractNumber);
            }

            set
            {
                isContractValid = value;
            }
        }

        public bool IsDamageCodeValid
        {
            get
            {
                // A blank damage code is valid here, and is treated as miscellaneous damage when
                // the form is saved.
                return isDamageCodeValid || string.IsNullOrWhiteSpace(this.DamageCode);
            }

            set
            {
                isDamageCodeValid = value;
            }
        }

        public DateTime Date
        {
            get
            {
                return date;
            }

            set
            {
                date = value;
                this.RaisePropertyChanged(() => this.Date);
            }
        }
    }
}

/*
 * Holds the bindable state of the item creation form on MvvmLight's ViewModelBase, raising a
 * property change for each field a view shows. Several setters link fields. Setting the account
 * number clears the account name. Typing a serial number can copy it into the item number. Either
 * item-number setter recalculates AllowSave. The serial-to-item-number copy is decided by
 * UpdatesItemNumber, which lets the item number follow the serial only while it stays a prefix of
 * it.
 */
using System.Linq;
using GalaSoft.MvvmLight;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation
{
    public class ItemCreationControllerBaseBindings : ViewModelBase
    {
        private string accountNumber;
        public string AccountNumber
        {
            get
            {
                return accountNumber;
            }
            set
            {
                accountNumber = value;
                // The name belongs to the previous code, so it is cleared on every change; callers
                // must set the name after the code.
                AccountName = string.Empty;
                RaisePropertyChanged(() => AccountNumber);
            }
        }

        private string accountName;
        public string AccountName
        {
            get
            {
                return accountName;
            }
            set
            {
                accountName = value;
                RaisePropertyChanged(() => AccountName);
            }
        }

        private string code;
        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                code = value;
                RaisePropertyChanged(() => Code);
            }
        }

        private string serialNumber;
        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                serialNumber = value;

                // Each change to the serial is offered to UpdatesItemNumber, so the item number
                // can track the serial while it is typed.
                if (UpdatesItemNumber(value))
                {
                    EditableItemNumber = value;
                }
            }
        }

        private string editableItemNumber;
        public string EditableItemNumber
        {
            get
            {
                return editableItemNumber;
            }
            set
            {
                editableItemNumber = value;
                RaisePropertyChanged(() => EditableItemNumber);
                // Any() on a string counts characters, so a single space enables saving. This
                // setter ignores the customer item number, so whichever of the two item-number
                // setters ran last decides AllowSave.
                AllowSave = editableItemNumber != null && editableItemNumber.Any();
            }
        }

        private string editableCustomerItemNumber;
        public string EditableCustomerItemNumber
        {
            get
            {
                return editableCustomerItemNumber;
            }
            set
            {
                editableCustomerItemNumber = value;
                RaisePropertyChanged(() => EditableCustomerItemNumber);
                // Both numbers must be non-empty here; for example, customer item number "C1" with
                // item number null gives false.
                AllowSave = editableCustomerItemNumber != null && editableCustomerItemNumber.Any()
                    && editableItemNumber != null && editableItemNumber.Any();
            }
        }

        private bool customerItemNumberVisible;

        public bool CustomerItemNumberVisible
        {
            get
            {
                return customerItemNumberVisible;
            }
            set
            {
                customerItemNumberVisible = value;
                RaisePropertyChanged(() => CustomerItemNumberVisible);
            }
        }

        private bool itemNumberEnabled;

        /// <summary>
        /// While false, UpdatesItemNumber refuses every update, so the serial number no longer
        /// feeds the item number.
        /// </summary>
        public bool ItemNumberEnabled
        {
            get
            {
                return itemNumberEnabled;
            }
            set
            {
                itemNumberEnabled = value;
                RaisePropertyChanged(() => ItemNumberEnabled);
            }
        }

        private bool nextItemNoVisible;

        public bool NextItemNoVisible
        {
            get
            {
                return nextItemNoVisible;
            }
            set
            {
                nextItemNoVisible = value;
                RaisePropertyChanged(() => NextItemNoVisible);
            }
        }

        private string description;
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        private bool allowSave;

        public virtual bool AllowSave
        {
            get
            {
                return allowSave;
            }
            set
            {
                allowSave = value;
                RaisePropertyChanged(() => AllowSave);
            }
        }

        /// <summary>
        /// When using unique serial number and serial manager is enabled, item number should be the serial number.
        /// </summary>
        /// <returns>True if the ItemNumber should be updated</returns>
        protected bool UpdatesItemNumber(string input)
        {
            // With the item number at "AB": input "ABC" passes the length and prefix checks and
            // returns true, so the item number becomes "ABC". Input "A" is shorter and returns
            // false, leaving "AB". Input "XBC" fails the prefix test.
            if (!ItemNumberEnabled)
            {
                return false;
            }

            // If there's no text in the item number, it follows the input.
            if (string.IsNullOrWhiteSpace(EditableItemNumber))
            {
                return true;
            }

            // If the input text is shorter than the item number, don't change.
            if (input == null || input.Length < EditableItemNumber.Length)
            {
                // Besides ignoring a deleted character, this exit keeps the Substring below from
                // reading past the end of the input.
                return false;
            }

            // If the item number is counted 20 characters, its likely the serial and item number shouldnt be the same.
            if (EditableItemNumber.Length == 20)
            {
                // At exactly 20 characters the item number is frozen, even if the serial keeps
                // extending it.
                return false;
            }

            // The item number keeps following the input while the input starts with it.
            return input.Substring(0, EditableItemNumber.Length) == EditableItemNumber;
        }

        private string subGroupCode;
        public string SubGroupCode
        {
            get
            {
                return subGroupCode;
            }
            set
            {
                subGroupCode = value;
                RaisePropertyChanged(() => SubGroupCode);
            }
        }

        private string subGroupName;
        public string SubGroupName
        {
            get
            {
                return subGroupName;
            }
            set
            {
                subGroupName = value;
                RaisePropertyChanged(() => SubGroupName);
            }
        }
    }
}

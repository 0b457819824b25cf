/*
 * Drives a form that builds a new corporate asset item. It resolves a typed account number and
 * sub-group code into codes and names through search helpers. While online it can fetch the next
 * item number from the server. On save it packs the entered values into a StockItemCorporate and
 * hands it, serialised as JSON, to the caller's callback. The editable fields live in
 * ItemCreationControllerBaseBindings, so setting a property here can also clear linked fields or
 * recompute AllowSave there; validation and transaction failures go out through the ShowMessage
 * event rather than being thrown.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.CheckStock;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation
{
    public class ItemCreationController : ItemCreationControllerBaseBindings
    {
        protected IAppServices session;
        /// <summary>
        /// Receives the JSON of the item built by Save.
        /// </summary>
        private readonly Action<string> returnCreatedItem;
        /// <summary>
        /// This callback and subGroupSearchTrigger get the text the user typed whenever a search
        /// does not resolve to exactly one match, so the caller can open a search screen with it.
        /// </summary>
        private readonly Action<string> accountSearchTrigger;
        private readonly Action<string> subGroupSearchTrigger;
        private readonly CustomerSearchHelper customerSearchHelper;
        private readonly SubGroupSearchHelper subGroupSearchHelper;

        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        private readonly IItemCreationTextManager textManager;

        public ItemCreationController(IAppServices activitySession, Action<string> returnCreatedItem, Action<string> accountSearchTrigger, Action<string> subGroupSearchTrigger, IItemCreationTextManager textManager)
        {
            // Every dependency is checked here, so later calls can use the callbacks and text
            // manager without null checks; both search helpers share this session.
            session = activitySession ?? throw new ArgumentNullException(nameof(activitySession));
            this.textManager = textManager ?? throw new ArgumentNullException(nameof(textManager));
            this.returnCreatedItem = returnCreatedItem ?? throw new ArgumentNullException(nameof(returnCreatedItem));
            this.accountSearchTrigger = accountSearchTrigger ?? throw new ArgumentNullException(nameof(accountSearchTrigger));
            this.subGroupSearchTrigger = subGroupSearchTrigger ?? throw new ArgumentNullException(nameof(subGroupSearchTrigger));
            customerSearchHelper = new CustomerSearchHelper(session);
            subGroupSearchHelper = new SubGroupSearchHelper(session);
        }

        public void AccountSearch()
        {
            // The search uses whatever is currently in AccountNumber, which may be a partial code.
            var accountResults = customerSearchHelper.Search(AccountNumber);

            // If a single result is returned update the view and internal values.
            if (accountResults.Count == 1)
            {
                // Code must be written before name: the AccountNumber setter clears AccountName,
                // so the reverse order would leave the name blank.
                UpdateAccountDetails(accountResults[0].Code, accountResults[0].Name);
                return;
            }

            // If more than one result is returned, raise the trigger to open up the search screen.
            var searchText = AccountNumber;
            // Any count other than one, including zero, reaches here. The typed text is captured
            // first because clearing AccountNumber discards it, and both fields are emptied so no
            // stale value survives until the search screen returns a choice.
            AccountNumber = string.Empty;
            AccountName = string.Empty;
            accountSearchTrigger(searchText);
        }

        public void GetNextItemNumber()
        {
            // Fetching a number needs a server transaction, so offline use stops with a warning
            // whose title and body are the same text.
            if (!session.Online)
            {
                RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, textManager.YouMustBeOnline(), textManager.YouMustBeOnline());
                return;
            }

            // The sub-group code is a required parameter of the request, so it must be resolved
            // first.
            if (string.IsNullOrWhiteSpace(SubGroupCode))
            {
                RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, textManager.PleaseSelectSubGroup(), textManager.PleaseSelectSubGroup());
                return;
            }

            GetItemNumberParameters parameters = new GetItemNumberParameters
            {
                GrpCode = SubGroupCode,
                DepotCode = session.Depot
            };

            try
            {
                var result = session.ExecuteTransaction(TransactionType.GetNextCustomerCreatedItemNum, parameters);
                // Writing EditableItemNumber also recomputes AllowSave in the base bindings, so a
                // non-empty result enables saving.
                EditableItemNumber = result.GetData<string>();
            }
            catch (Exception e)
            {
                // Any failure in the transaction or in reading its data is shown as an error with
                // the full exception text as the message, and the item number keeps its old value.
                RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Error, textManager.Exception(), e.ToString());
            }
        }

        public void SubGroupSearch()
        {
            // The customer-equipment option is passed through to the helper alongside the typed
            // code.
            var subGroupResults = subGroupSearchHelper.GetSubGroups(SubGroupCode, session.SystemOptions.CustomerEquipmentSubGroups);

            // If a single result is returned update the view and internal values.
            if (subGroupResults.Count == 1)
            {
                SubGroupCode = subGroupResults[0].Code;
                SubGroupName = subGroupResults[0].Name;
                // Description is overwritten with the sub-group name, replacing anything entered
                // before.
                Description = SubGroupName;
                return;
            }

            // If more than one result is returned, raise the trigger to open up the search screen.
            var searchText = SubGroupCode;
            // As with accounts, zero or several matches land here, and the typed code goes to the
            // search screen after the fields are cleared.
            SubGroupCode = string.Empty;
            SubGroupName = string.Empty;
            subGroupSearchTrigger(searchText);
        }

        private void UpdateAccountDetails(string code, string name)
        {
            AccountNumber = code;
            AccountName = name;
        }

        public void RaiseShowMessage(ShowMessageEventArgsBase.MessageType type, string title, string message)
        {
            // With no subscriber the message is dropped silently, so a view must attach to
            // ShowMessage before calling the validating actions.
            ShowMessage?.Invoke(this, new ShowMessageEventArgs(type, title, message));
        }

        public virtual bool Save()
        {
            // Account and customer item number are mandatory only when the customer-equipment
            // option is on; otherwise an item can be saved with no customer.
            if (session.SystemOptions.CustomerEquipmentSubGroups)
            {
                if (string.IsNullOrWhiteSpace(AccountNumber))
                {
                    RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, textManager.PleaseSelectACustomer(), textManager.PleaseSelectACustomer());
                    return false;
                }

                if (string.IsNullOrWhiteSpace(EditableCustomerItemNumber))
                {
                    RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, textManager.PleaseEnterACustomerItemNo(), textManager.PleaseEnterACustomerItemNo());
                    return false;
                }
            }

            // CustomerCode, GrpCode and CustItemNo are coerced to empty strings, while
            // Description, ItemNo and SerialNo pass through as they are and may serialise as null.
            // RecId is a dummy value from Support, and the item is created as a unique asset at
            // the session depot.
            var stockItem = new StockItemCorporate
            {
                CustomerCode = AccountNumber ?? string.Empty,
                Type = StockItemEnums.ItemType.Asset,
                CurrentDepot = session.Depot,
                Depot = session.Depot,
                Description = Description,
                ItemNo = EditableItemNumber,
                SerialNo = SerialNumber,
                GrpCode = SubGroupCode ?? string.Empty,
                Unique = true,
                StatusCode = 0,
                RecId = Support.GetDummyRecId(MobileOptions.ElsaRaProductVersionEnum.Corporate),
                CustItemNo = EditableCustomerItemNumber ?? string.Empty
            };

            // The item goes back as JSON rather than as an object; returning true tells the caller
            // the callback has already run.
            var json = JsonConvert.SerializeObject(stockItem);
            returnCreatedItem(json);

            return true;
        }

        public void HandleCustomerEquipmentControls()
        {
            // With the customer-equipment option on, the customer item number and next-number
            // button show and the plain item number is locked. Turning ItemNumberEnabled off also
            // stops SerialNumber from being copied into the item number.
            CustomerItemNumberVisible = session.SystemOptions.CustomerEquipmentSubGroups;
            ItemNumberEnabled = !session.SystemOptions.CustomerEquipmentSubGroups;
            NextItemNoVisible = session.SystemOptions.CustomerEquipmentSubGroups;
        }
    }
}

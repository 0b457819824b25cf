/*
 * Drives the screen where a user picks a hire stock item to start a timesheet against. Initialize
 * restores the saved form state and its contract rows from the local database and fills in the
 * last-used item from app settings; SaveState writes both back. SearchForItem looks up the typed
 * item number, accepts only unique hire items, and on success fills State with the item plus one
 * display row per timesheet contract returned by TimesheetHelper, then raises FormStateChanged.
 * Rejections go out through ShowMessage, and an unknown number raises ShowAdvancedSearchItem with
 * the typed text. State stays null until Initialize or Reset runs.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core;

namespace elsaRa.Mobile.Core.Timesheets
{
    public class NewTimesheetController : IItemSearch
    {
        private Session session;
        private TimesheetHelper timesheetHelper;

        public event EventHandler FormStateChanged;

        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        public NewTimesheetController(Session session)
        {
            this.session = session;
            // The helper is built once from the same session and reused for every contract lookup.
            timesheetHelper = new TimesheetHelper (this.session);
        }

        /// <summary>
        /// SearchForItem, LoadContracts and AddResult all dereference State, so Initialize or Reset
        /// must run before them.
        /// </summary>
        public NewTimesheetFormState State { get; private set; }

        public void Initialize()
        {
            // Contracts carries [Ignore] on the form record, so it is not part of this load and is
            // filled from its own table below.
            State = session.DBApp.LoadSingle<NewTimesheetFormState>();

            // Get default item from settings
            State.LastItemNumber = session.AppSettings.LastTimesheetItemNumber;
            State.LastItemDescription = session.AppSettings.LastTimesheetItemDesc;

            // Replaces the empty list set by the form state's constructor with the stored contract
            // rows.
            State.Contracts = session.DBApp.LoadAll<NewTimesheetFormStateItem>();
        }

        public void SaveState()
        {
            session.DBApp.FlushSingle<NewTimesheetFormState>(State);

            // The contract rows are flushed separately because the form record does not store
            // them; this mirrors the two loads in Initialize.
            session.DBApp.Flush<NewTimesheetFormStateItem>(State.Contracts);
        }

        public void RaiseFormStateChanged()
        {
            // Raising only with subscribers present avoids invoking a null delegate.
            if (FormStateChanged != null)
            {
                FormStateChanged(this, new EventArgs());
            }
        }

        public void Reset()
        {
            // The fresh state has empty item fields and no LastItemNumber/LastItemDescription
            // until Initialize reads settings again, and nothing is written to the database until
            // SaveState.
            State = new NewTimesheetFormState();

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Returns true only for an item that exists, is a Hire item and is unique;
        /// overrideConfiguredSearch is not read in the body.
        /// </summary>
        public bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            var found = false;
            var item = AppBusinessServices.Helpers.StockItemHelpers.ItemHelper.GetProductSpecificInstance(session).GetItem(itemNo, StockItemIdentifierEnum.ItemNumber, false);

            if (item != null)
            {
                // Type is checked before uniqueness, so a non-unique sale item reports only the
                // hire-item message.
                if (item.Type != StockItemEnums.ItemType.Hire)
                {
                    RaiseShowMessage(Strings.SelectAHireItem);
                }
                else if (!item.Unique)
                {
                    RaiseShowMessage(Strings.SelectAUniqueItem);
                }
                else
                {
                    // ItemNo is set before LoadContracts because AddResult copies State.ItemNo
                    // into every row it builds.
                    State.State = NewTimesheetFormState.StateEnum.ItemFound;
                    State.ItemNo = item.ItemNo;
                    State.ItemDesc = item.Description;
                    LoadContracts(item);

                    found = true;
                    // Raised after the contract list is rebuilt, so listeners see the item and its
                    // contracts together.
                    RaiseFormStateChanged();
                }
            }
            else
            {
                // No error message here; the typed text is handed on so a broader search can start
                // from it.
                RaiseShowAdvancedSearchItem(itemNo);
            }

            return found;
        }

        private void LoadContracts(StockItem item)
        {
            // Clearing first makes a repeated search replace the previous item's contracts instead
            // of appending to them.
            State.Contracts.Clear();

            var contracts = timesheetHelper.GetTimesheetContracts(item.ItemNo);
            foreach (var contItem in contracts)
            {
                AddResult(contItem.ContNo, contItem.Account, contItem.AccountName, contItem.DelName, contItem.TheirRef, contItem.ContItemRecId);
            }
        }

        /// <summary>
        /// Builds three display lines for one contract. With accountName "A" and delName "B", row 1
        /// gets both names; when the names are equal only the account name appears. Row 2 holds the
        /// reference and row 3 the account followed by the contract number.
        /// </summary>
        private void AddResult(string contNo, string account, string accountName, string delName, string theirRef, string contItemRecId)
        {
            // Row 1: Customer
            string row1 = TextHelper.AppendDetails(string.Empty, false, string.Empty, accountName);

            // An ordinal, case-sensitive comparison, so names differing only in case both appear.
            if (delName != accountName)
            {
                row1 = TextHelper.AppendDetails(row1, false, string.Empty, delName);
            }

            // Row 2: Their ref
            string row2 = TextHelper.AppendDetails(string.Empty, false, Strings.Reference, theirRef);

            // Row 3: Account and Contract
            string row3 = TextHelper.AppendDetails(string.Empty, false, Strings.Account, account);
            row3 = TextHelper.AppendDetails(row3, true, Strings.Contract, contNo);

            var item = new NewTimesheetFormStateItem();
            item.Title = row1;
            item.Details = row2;
            item.Details2 = row3;
            item.Contract = contNo;
            item.CIRecId = contItemRecId;
            // Taken from State rather than a parameter, so State.ItemNo must already hold the
            // found item.
            item.ItemNo = State.ItemNo;
            State.Contracts.Add(item);
        }

        // Raise Events

        private void RaiseShowAdvancedSearchItem(string searchText)
        {
            if (ShowAdvancedSearchItem != null)
            {
                ShowAdvancedSearchItem(this, new ShowAdvancedStockItemSearchEventArgs()
                {
                    SearchText = searchText,
                });
            }
        }

        private void RaiseShowMessage(string message)
        {
            if (ShowMessage != null)
            {
                // Every message raised here is typed as an error with an empty title.
                ShowMessage(this, new ShowMessageEventArgs(ShowMessageEventArgs.MessageType.Error, string.Empty, message));
            }
        }
    }
}

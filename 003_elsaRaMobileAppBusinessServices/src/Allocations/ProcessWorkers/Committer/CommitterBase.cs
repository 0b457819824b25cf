/*
 * Turns the allocation choices held in a hire allocation state into Allocate transactions and
 * mirrors them in the local contract item table. A public entry point stores the state and bay,
 * then the protected CommitChange decides for each transaction input whether to commit. If it
 * commits, it builds the transaction and either runs it live through the helper, when asked to and
 * online, or saves it for later and updates local rows at once. Local updates either split a group
 * row into a new item or set the picked quantity on a pickable row. Subclasses supply LoadingMode,
 * which changes both the commit rule and the Pick and LoadingMode parameters.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Committer
{
    public abstract class CommitterBase
    {
        /// <summary>
        /// Set by each public CommitChange or CommitChanges call and read by the protected
        /// CommitChange for the contract number, dates and list items, so one of those entry points
        /// must run first.
        /// </summary>
        protected HireAllocationState state;
        protected readonly IAllocationsCommitterHelper helper;
        protected readonly IAppServices session;
        private readonly IHireAllocationTextManager textManager;
        /// <summary>
        /// Called when a live allocation transaction reports failure, just before the warning
        /// message is raised.
        /// </summary>
        private readonly Action<ContractPrepListItem, ContractPrepTranInput> cancelLiveAllocation;
        private readonly Action<ShowMessageEventArgsBase.MessageType, string, string> raiseShowMessage;
        /// <summary>
        /// Bay given to the last public call; it is sent as the Bay parameter and copied onto new
        /// local contract items.
        /// </summary>
        private string bay;

        /// <summary>
        /// When true, every Enterprise input commits whatever its pick state, and the Pick
        /// parameter is sent as false.
        /// </summary>
        protected abstract bool LoadingMode { get; }

        protected CommitterBase(IAllocationsCommitterHelper helper, IAppServices session, IHireAllocationTextManager textManager, Action<ShowMessageEventArgsBase.MessageType, string, string> raiseShowMessage, Action<ContractPrepListItem, ContractPrepTranInput> cancelLiveAllocation)
        {
            this.session = session;
            this.helper = helper;
            this.textManager = textManager;
            this.raiseShowMessage = raiseShowMessage;
            this.cancelLiveAllocation = cancelLiveAllocation;
        }

        public void CommitChange(HireAllocationState state, ContractPrepListItem contractPrepListItem, ContractPrepTranInput contractPrepTranInput, bool runNow, string bay)
        {
            // A null state throws here at once rather than failing later inside CommitChange.
            this.state = state ?? throw new NullReferenceException("state");
            this.bay = bay;
            CommitChange(contractPrepListItem, contractPrepTranInput, runNow);
        }

        public virtual void CommitChanges(HireAllocationState state, string bay)
        {
            this.state = state ?? throw new NullReferenceException("state");
            this.bay = bay;
            // Inputs are committed in list order and never run live, so each one becomes a saved
            // transaction plus an immediate local update.
            foreach (ContractPrepListItem listItem in state.ListItems)
            {
                foreach (ContractPrepTranInput tranInput in listItem.TransactionInputs)
                {
                    CommitChange(listItem, tranInput, false);
                }
            }
        }

        protected void CommitChange(ContractPrepListItem contractPrepListItem, ContractPrepTranInput contractPrepTranInput, bool runNow)
        {
            ISettingsManager settings = (ISettingsManager)session;
            bool isPickable = contractPrepListItem.ListItemType == ContractPrepListItemType.Pickable;
            bool isEnterprise = settings.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Enterprise;

            // Standard always commits. Enterprise commits non-pickable items, or any item in
            // loading mode, and commits a pickable item outside loading mode only when its picked
            // quantity changed and it was not already picked. Any other product type commits
            // nothing. Example: Enterprise, pickable, OriginalQuantityPicked 3 and
            // QuantityProcessed 3 gives false, so nothing is sent.
            bool shouldCommit = settings.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Standard
                || (isEnterprise && contractPrepListItem.OriginalQuantityPicked != contractPrepListItem.QuantityProcessed && !LoadingMode && isPickable && !contractPrepTranInput.AlreadyPicked)
                || (isEnterprise && (!isPickable || LoadingMode));
            if (!shouldCommit)
                return;

            // The new record id goes both into the transaction and onto the new local row, which
            // ties the two together.
            string newRecId = Support.GetDummyRecId(settings.AppSettings.ProductType);
            Transaction transaction = new Transaction(TransactionType.Allocate);
            transaction.Parameters.Add(ParameterType.ContNo, state.Contract.ContNo);
            transaction.Parameters.Add(ParameterType.ItemNo, contractPrepTranInput.ItemNo);
            transaction.Parameters.Add(ParameterType.Quantity, contractPrepTranInput.Quantity);
            // Only an empty depot falls back to the user's depot; a null depot is passed through
            // as it is.
            transaction.Parameters.Add(ParameterType.Depot, contractPrepTranInput.Depot == string.Empty ? settings.Depot : contractPrepTranInput.Depot);
            transaction.Parameters.Add(ParameterType.StartDate, state.Contract.StartDate);
            transaction.Parameters.Add(ParameterType.EndDate, state.Contract.EndDate);
            transaction.Parameters.Add(ParameterType.RecId, contractPrepListItem.InspRecId);
            transaction.Parameters.Add(ParameterType.Username, settings.Userlicence.Username);
            transaction.Parameters.Add(ParameterType.OverrideShortage, contractPrepTranInput.OverrideShortage);
            transaction.Parameters.Add(ParameterType.NewRecId, newRecId);
            transaction.Parameters.Add(ParameterType.Container, contractPrepTranInput.Container);
            transaction.Parameters.Add(ParameterType.Pick, !LoadingMode && isPickable);
            transaction.Parameters.Add(ParameterType.LoadingMode, LoadingMode);
            transaction.Parameters.Add(ParameterType.Bay, bay);
            transaction.Parameters.Add(ParameterType.ProdGrp, contractPrepListItem.ProdGrp);
            transaction.Parameters.Add(ParameterType.LoadingMode, LoadingMode);
            transaction.Parameters.Add(ParameterType.UserDepot, settings.Depot);
            if (isEnterprise)
            {
                transaction.Parameters.Add(ParameterType.XHireItem, contractPrepListItem.XHireItem);
            }
            if (contractPrepTranInput.Metered)
            {
                transaction.Parameters.Add(ParameterType.Metered, contractPrepTranInput.Metered);
                transaction.Parameters.Add(ParameterType.Meter, contractPrepTranInput.Meter);
            }
            // ServicesOverridden is sent only when all four of the corporate, option and online
            // conditions hold.
            if (settings.IsCorporate && settings.MobileSystemOptions.ValidateServiceDueAllocationsCorp && settings.SystemOptions.AlternateServiceTypes && session.Online)
            {
                transaction.Parameters.Add(ParameterType.ServicesOverridden, contractPrepTranInput.ServicesOverridden);
            }

            // Running live needs both the caller's request and a connection. Otherwise the
            // transaction is queued and local data is updated immediately, using the same local
            // step that follows a successful live run.
            if (runNow && session.Online)
            {
                RunAllocationTransaction(contractPrepListItem, contractPrepTranInput, transaction, newRecId);
            }
            else
            {
                ((ITransactionManager)session).SaveTransaction(transaction);
                if (!isPickable)
                    CommitChangeToLocalDb(contractPrepListItem, contractPrepTranInput, newRecId);
                else
                    CommitPickableLocal(contractPrepListItem, contractPrepTranInput);
            }

            // For top-level items, or items that are parents of other list items, stores a
            // NextSelectedGroup row pairing the old group id with the new record id.
            if (string.IsNullOrEmpty(contractPrepListItem.Parent) || state.ListItems.Any(x => x.Parent == contractPrepListItem.InspRecId))
            {
                session.DBApp.FlushSingle(new NextSelectedGroup
                {
                    NextSelectedGroupRecid = newRecId,
                    OldGroupRecid = contractPrepListItem.InspRecId
                });
            }
        }

        /// <summary>
        /// Splits an allocated quantity off a group row: a new open row takes the input's item and
        /// quantity under the new record id, the group's children move to it, and the group
        /// shrinks. Example: group Qty 5 and input 2 leaves the group saved with 3, while input 5
        /// deletes it. Returns quietly if no row has the group's id.
        /// </summary>
        private void CommitChangeToLocalDb(ContractPrepListItem contractPrepListItem, ContractPrepTranInput contractPrepTranInput, string newRecId)
        {
            ContractItem groupItem = session.DBData.GetTable<ContractItem>().Where(x => x.InspRECID == contractPrepListItem.InspRecId).FirstOrDefault();
            if (groupItem == null)
                return;

            ContractItem newItem = new ContractItem();
            newItem.ContNo = groupItem.ContNo;
            newItem.Depot = groupItem.Depot;
            newItem.ItemNo = contractPrepTranInput.ItemNo;
            newItem.SubGroup = groupItem.ItemNo;
            newItem.Description = groupItem.Description;
            newItem.Qty = contractPrepTranInput.Quantity;
            newItem.Status = ContractItem.StatusEnum.Open;
            newItem.BCOffHire = false;
            newItem.Barcode = groupItem.Barcode;
            newItem.DocNo2 = 0L;
            newItem.DocNo4 = 0L;
            newItem.DocNo5 = 0L;
            newItem.Container = contractPrepTranInput.Container;
            newItem.Bay = bay;
            // A consumable group yields a consumable row; every other group type yields a hire
            // row.
            newItem.Type = groupItem.Type == ContractItem.TypeEnum.ConsumableGroup
                ? ContractItem.TypeEnum.Consumable
                : ContractItem.TypeEnum.Hire;
            newItem.InspRECID = newRecId;
            newItem.InspPARITEM = groupItem.InspPARITEM;
            newItem.Meter = groupItem.Meter;
            newItem.DaysUnav = groupItem.DaysUnav;
            newItem.AnlCode = string.Empty;
            newItem.QtyOnSite = contractPrepTranInput.Quantity;
            // Writing the id back lets the caller's input refer to the new local row.
            contractPrepTranInput.Recid = newRecId;
            session.DBData.Save(newItem);

            // Children are re-pointed before the group may be deleted, so none is left pointing at
            // a removed parent.
            foreach (ContractItem child in session.DBData.GetTable<ContractItem>().Where(x => x.InspPARITEM == groupItem.InspRECID))
            {
                child.InspPARITEM = newItem.InspRECID;
                session.DBData.Save(child);
            }

            groupItem.Qty -= newItem.Qty;
            if (groupItem.Qty > 0d)
                session.DBData.Save(groupItem);
            else
                session.DBData.Delete(groupItem);
        }

        /// <summary>
        /// Updates the picked quantity and container on the pickable row itself instead of creating
        /// a new row; returns quietly if no row matches.
        /// </summary>
        private void CommitPickableLocal(ContractPrepListItem contractPrepListItem, ContractPrepTranInput contractPrepTranInput)
        {
            ContractItem item = session.DBData.GetTable<ContractItem>().AsEnumerable().FirstOrDefault(x => x.InspRECID == contractPrepListItem.InspRecId);
            if (item == null)
                return;

            ISettingsManager settings = (ISettingsManager)session;
            // Office users who are online, or who have live allocations off, add to the picked
            // quantity; otherwise it is replaced. Example: QtyPicked 2 and input 3 gives 5 in the
            // first case and 3 in the second.
            if (settings.IsOffice && (session.Online || !settings.MobileSystemOptions.LiveAllocations))
                item.QtyPicked += contractPrepTranInput.Quantity;
            else
                item.QtyPicked = contractPrepTranInput.Quantity;
            item.Container = contractPrepTranInput.Container;
            session.DBData.Save(item);
        }

        private void RunAllocationTransaction(ContractPrepListItem group, ContractPrepTranInput item, Transaction tran, string newRecId)
        {
            // Parallel.Invoke returns only after the action finishes, so the caller continues once
            // the live result has been handled; exceptions are shown as a warning message rather
            // than thrown.
            Parallel.Invoke(() =>
            {
                try
                {
                    TransactionResult result = helper.RunAllocationTransactionSuccess(tran);
                    // Local data changes only on success; a failure cancels the allocation through
                    // the callback instead.
                    if (result.Suceeded)
                        CommitLocally(group, item, tran, newRecId);
                    else
                        HandleFailedLiveAllocationTran(group, item, result);
                }
                catch (Exception ex)
                {
                    string title = "Exception in RunAllocationTransaction";
                    string details = ex.Message + "\r\n" + ex.StackTrace;
                    raiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, title, details);
                }
            });
        }

        private void HandleFailedLiveAllocationTran(ContractPrepListItem group, ContractPrepTranInput item, TransactionResult tran)
        {
            cancelLiveAllocation(group, item);
            // The title combines the allocating text with the item number; the result details
            // become the message body.
            string title = textManager.GetAllocating() + " " + item.ItemNo;
            raiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, title, tran.Details);
        }

        private void CommitLocally(ContractPrepListItem group, ContractPrepTranInput item, Transaction tran, string newRecId)
        {
            // The transaction is saved already marked as processed, since it has run live, and
            // local rows are then updated as in the queued path.
            tran.Status = Transaction.StatusEnum.Processed;
            ((ITransactionManager)session).SaveTransaction(tran);
            if (group.ListItemType != ContractPrepListItemType.Pickable)
                CommitChangeToLocalDb(group, item, newRecId);
            else
                CommitPickableLocal(group, item);
        }
    }
}

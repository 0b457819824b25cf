/*
 * Commits allocations in loading mode, so every Enterprise input is committed and Pick is sent as
 * false.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Committer
{
    public class LoadingItemsCommitter : CommitterBase
    {
        public LoadingItemsCommitter(IAppServices session, IAllocationsCommitterHelper helper, IHireAllocationTextManager textManager, Action<ShowMessageEventArgsBase.MessageType, string, string> raiseShowMessage, Action<ContractPrepListItem, ContractPrepTranInput> cancelLiveAllocation)
            : base(helper, session, textManager, raiseShowMessage, cancelLiveAllocation)
        {
        }

        /// <summary>
        /// Unlike the base loop, this passes the bay through the public CommitChange for each
        /// input, which also resets the state each time; no input runs live.
        /// </summary>
        public override void CommitChanges(HireAllocationState state, string bay)
        {
            this.state = state ?? throw new NullReferenceException("state");
            foreach (ContractPrepListItem listItem in state.ListItems)
            {
                foreach (ContractPrepTranInput tranInput in listItem.TransactionInputs)
                {
                    CommitChange(state, listItem, tranInput, false, bay);
                }
            }
        }

        /// <summary>
        /// Always true, which puts this committer in loading mode for the base commit rule and the
        /// transaction parameters.
        /// </summary>
        protected override bool LoadingMode
        {
            get { return true; }
        }
    }
}

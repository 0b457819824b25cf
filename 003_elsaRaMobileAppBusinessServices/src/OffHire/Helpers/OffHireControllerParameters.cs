/*
 * Bundles the six collaborators an off-hire controller uses into one object passed as a single
 * argument: text manager, item helper, two contract helpers, transaction executor and service due
 * helper. The constructor throws NullReferenceException, with the parameter name as the message,
 * for any null argument.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.Helpers
{
    public class OffHireControllerParameters
    {
        public OffHireControllerParameters(
            IOffHireTextManager textManager,
            OffHireItemHelper offHireItemHelper,
            IContractHelper contractHelper,
            ITransactionExecutor transactionExecutor,
            IServiceDueHelper serviceDueHelper,
            IContractHelperOffHire contractHelperOffHire)
        {
            // The properties have public setters, so the non-null rule holds only for values set
            // by this constructor; later assignments are not checked.
            TextManager = textManager ?? throw new NullReferenceException(nameof(textManager));
            OffHireItemHelper = offHireItemHelper ?? throw new NullReferenceException(nameof(offHireItemHelper));
            ContractHelper = contractHelper ?? throw new NullReferenceException(nameof(contractHelper));
            TransactionExecutor = transactionExecutor ?? throw new NullReferenceException(nameof(transactionExecutor));
            ServiceDueHelper = serviceDueHelper ?? throw new NullReferenceException(nameof(serviceDueHelper));
            ContractHelperOffHire = contractHelperOffHire ?? throw new NullReferenceException(nameof(contractHelperOffHire));
        }

        public IOffHireTextManager TextManager { get; set; }

        /// <summary>
        /// The item helper is passed as the concrete class, unlike the interface-typed members.
        /// </summary>
        public OffHireItemHelper OffHireItemHelper { get; set; }

        public IContractHelper ContractHelper { get; set; }

        public ITransactionExecutor TransactionExecutor { get; set; }

        public IServiceDueHelper ServiceDueHelper { get; set; }

        public IContractHelperOffHire ContractHelperOffHire { get; set; }

    }
}

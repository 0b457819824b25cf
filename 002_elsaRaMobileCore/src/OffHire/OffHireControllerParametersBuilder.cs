/*
 * Builds the full set of dependencies for the off-hire controller from one session. A single
 * OffHireTextManager is created and shared by the item helper and the returned parameters. Every
 * other helper is built from the session passed in. The off-hire contract helper also gets a
 * filter mode, which is read from the session's mobile system options.
 */
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;
using elsaRa.Mobile.Common.Helpers;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.OffHire.TextManagers;
using elsaRa.Mobile.Core.Helpers.AppBusinessServiceHelpers;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;

namespace elsaRa.Mobile.Core.OffHire
{
	public static class OffHireControllerParametersBuilder
	{
		public static OffHireControllerParameters BuildOffHireControllerParameters(Session session)
		{
			// This one instance goes both to OffHireItemHelper and into the parameters, so the
			// helper's messages and the controller's messages come from the same source.
			var textManager = new OffHireTextManager();

			var offHireItemHelper = new OffHireItemHelper(textManager,
			                                              session);

			var contractHelper = new ContractHelper(session);
			var transactionExecutor = new TransactionExecutor(session);
			var serviceDueHelper = new ServiceDueHelper(session);
            // The filter mode is read from the session here, once, when the parameters are built.
            var contractHelperOffHire = new ContractHelperOffHire(session, session.MobileSystemOptions.GetFilterByModeOffHire(session));
			
			// The arguments are positional, so their order must follow the
			// OffHireControllerParameters constructor.
			return new OffHireControllerParameters(textManager,
			                                       offHireItemHelper,
			                                       contractHelper,
			                                       transactionExecutor,
			                                       serviceDueHelper,
                                                   contractHelperOffHire
			                                      );
		}
	}
}

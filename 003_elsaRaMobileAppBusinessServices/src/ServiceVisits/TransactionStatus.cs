using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

namespace elsaRa.Mobile.AppBusinessServices.ServiceVisits
{
	/// <summary>
	/// Transaction states under the names the service visit download check uses: a completed
	/// transaction succeeded, a failed one waits to be sent again and an excluded one was aborted.
	/// </summary>
	public static class TransactionStatus
	{
		public const Transaction.StatusEnum Success = Transaction.StatusEnum.Completed;

		public const Transaction.StatusEnum WaitingForRetry = Transaction.StatusEnum.Failed;

		public const Transaction.StatusEnum Aborted = Transaction.StatusEnum.Excluded;
	}
}

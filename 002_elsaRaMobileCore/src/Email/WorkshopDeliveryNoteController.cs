/*
 * Prepares workshop delivery note emails with the same four identifiers as the collection note
 * controller, differing only in the EmailType passed to the base controller.
 */
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

namespace elsaRa.Mobile.Core.Email
{
	public class WorkshopDeliveryNoteController : SendEmailController
	{
		protected string journeyNumber;
		protected long collectionNumber;
		protected string WOPJobNo;
		protected string mobileActionRecId;

		public WorkshopDeliveryNoteController(Session session, string address1, string journeyNumber, long collectionNumber, string WOPJobNo, string mobileActionRecId) : base(session, address1, EmailType.WorkshopDeliveryNote)
		{
			this.journeyNumber = journeyNumber;
			this.collectionNumber = collectionNumber;
			this.WOPJobNo = WOPJobNo;
			this.mobileActionRecId = mobileActionRecId;
		}

		/// <summary>
		/// The base class calls this last when building a transaction, so these values follow the
		/// email type, addresses, depot and username.
		/// </summary>
		protected override void AddReportSpecificParametersToTransaction(Transaction tran)
		{
			tran.Parameters.Add(ParameterType.JourneyNumber, journeyNumber);
			tran.Parameters.Add(ParameterType.CollectionNumberLong, collectionNumber);
			tran.Parameters.Add(ParameterType.WOPJobNo, WOPJobNo);
			tran.Parameters.Add(ParameterType.MobileActionRecId, mobileActionRecId);
		}
	}
}

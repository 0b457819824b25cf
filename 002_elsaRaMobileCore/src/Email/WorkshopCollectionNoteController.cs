/*
 * Prepares workshop collection note emails: the base controller manages recipients and sending,
 * and this subclass attaches the journey, collection, job and action identifiers it was
 * constructed with.
 */
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

namespace elsaRa.Mobile.Core.Email
{
	public class WorkshopCollectionNoteController : SendEmailController
	{
		protected string journeyNumber;
		protected long collectionNumber;
		protected string WOPJobNo;
		protected string mobileActionRecId;

		public WorkshopCollectionNoteController(Session session, string address1, string journeyNumber, long collectionNumber, string WOPJobNo, string mobileActionRecId) : base(session, address1, EmailType.WorkshopCollectionNote)
		{
			this.journeyNumber = journeyNumber;
			this.collectionNumber = collectionNumber;
			this.WOPJobNo = WOPJobNo;
			this.mobileActionRecId = mobileActionRecId;
		}

		/// <summary>
		/// Invoked from the base transaction build after the common parameters; the collection
		/// number goes in as a long under CollectionNumberLong.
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

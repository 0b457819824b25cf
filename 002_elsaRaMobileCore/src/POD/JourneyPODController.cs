/*
 * Saves a proof of delivery reached from a journey step and ties the signed result to that step's
 * id. On top of the base save it always adds a journey action, and it adds an order action only
 * when a contract number is present.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.Core.POD
{
	public class JourneyPODController : PODController
	{
		protected readonly string stepID;

		#region Constructors
		public JourneyPODController(Session session, ProofOfDel.ProofOfDelType podType, IImageLoader imageLoader, string stepID)
			: base(session, podType, imageLoader)
		{
			// stepID becomes the parent id of the journey action saved below.
			this.stepID = stepID;	
		}
		#endregion

		#region Methods
		protected override void SaveActions()
		{
			if(!string.IsNullOrWhiteSpace(State.ContNo))
			{
				SaveOrderAction(true);
			}
			SaveJourneyAction();
		}

		protected override ProofOfDel GetProofOfDel (long docNo, ProofOfDel.ProofOfDelType type, string contNo, bool useOfflineData)
		{
			// The type argument is not passed on; the lookup uses the controller's own PodType.
			return podHelper.GetProofOfDel(docNo, this.PodType, contNo, useOfflineData, true);
		}

		private void SaveJourneyAction()
		{
			var trans = new Transaction(TransactionType.ActionSend)
			{
				Binary = State.Signature
			};
			trans.Parameters.Add(ParameterType.ParentType, ParentType.Enquiry);
			trans.Parameters.Add(ParameterType.ParentId, stepID);

			// The dummy record id is stored on State first, so the actions and the images saved
			// below all carry the same id.
			State.MobileRecId = Support.GetDummyRecId(Session.AppSettings.ProductType);
			this.PopulateActions(trans, State.MobileRecId);
			
			Session.SaveTransaction(trans);
			SaveActionImages(State.MobileRecId, true);

			if (this.Session.SystemOptions.UseCrystalForExtendedTestDefs)
			{
				this.ExtendedTestDefParameters?.ForEach (test => {
					// Tests with neither a contract number nor a job number are not sent.
					if (!string.IsNullOrEmpty(test.ContNo) || !string.IsNullOrEmpty(test.JobNo))
					{
						Session.SaveTransaction(TransactionType.CrystalExtendedTestDef, test);
					}
				});
			}
		}

		#endregion
	}
}

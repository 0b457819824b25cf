/*
 * Collects a signature and printed name for a pushed signature request. It turns them into a
 * contract, sales or off-hire signature action for the target. Initialize loads the stored form
 * state and SaveState writes it back. SaveSignature validates the form, saves the action through
 * SignatureActionHelper and then clears the state.
 */
using System;

using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Models;

namespace elsaRa.Mobile.Core.POD
{
	public class OverTheCounterController : ControllerBase 
	{
		public OverTheCounterController (Session session) : base(session)
		{

		}

		public OverTheCounterFormState State { get; private set; }


		public void Initialize() 
		{
			State = this.Session.DBApp.LoadSingle<OverTheCounterFormState>();
		}

		public void SaveState()
		{
			this.Session.DBApp.FlushSingle<OverTheCounterFormState>(State);
		}

		public void Reset() 
		{ 
			State = new OverTheCounterFormState(); 
		}

		public void SaveSignature()
		{
			// With no signature nothing is saved and the form keeps the request.
			if(this.ValidateSave()) 
			{
				// Other message types pass validation but save no action, yet the form is still
				// reset below.
				if (State.MessageType == PushMessage.MessageTypeEnum.ContractSignature
					|| State.MessageType == PushMessage.MessageTypeEnum.SalesSignature
					|| State.MessageType == PushMessage.MessageTypeEnum.OffHireSignature)
				{
					SignatureActionHelper.ContractSignatureDetails.ContractActionType actionType;
					switch (this.State.MessageType)
					{
						case PushMessage.MessageTypeEnum.ContractSignature:

							// Contract and off-hire requests share one path and differ only in the
							// action type they pass.
							actionType = SignatureActionHelper.ContractSignatureDetails.ContractActionType.ContractSignature;
							this.CreateContractSignatureAction(State.MessageTarget,actionType);

							break;

						case PushMessage.MessageTypeEnum.SalesSignature:

							CreateSalesSignatureAction(State.MessageTarget);

							break;
						case PushMessage.MessageTypeEnum.OffHireSignature:
							actionType = SignatureActionHelper.ContractSignatureDetails.ContractActionType.OffHireSignature;
							this.CreateContractSignatureAction(State.MessageTarget,actionType);

							break;
						
						default:

							throw new ArgumentException("Invalid messageType");
					}
				}

				// Only a save that went ahead empties the form; without a signature the request is kept.
				this.Reset ();
			}
		}

		private bool ValidateSave()
		{
			// Only a missing signature blocks the save; an empty printed name does not.
			if (this.State.Signature == null)
			{
				this.RaiseShowMessage(Strings.OverTheCounterSignature, string.Format(Strings.EntityRequired, Strings.Signature));
				return false;
			}

			return true;
		}

		private void CreateContractSignatureAction(string contNo, SignatureActionHelper.ContractSignatureDetails.ContractActionType actionType)
		{
			// MessageTarget arrives here as contNo, and both date arguments take the current time
			// when the details are built.
			var contractDetails = new SignatureActionHelper.ContractSignatureDetails(
				State.Signature,
				contNo,
				actionType, 
				State.PrintedName,
				string.Empty,
				DateTime.Now,
				DateTime.Now,
				State.MessageParameters);

			var helper = new SignatureActionHelper(this.Session);
			helper.SaveSignatureMobileAction(contractDetails);
		}


		private void CreateSalesSignatureAction(string contNo)
		{
			// The sales form of the details takes no action type but otherwise receives the same
			// values as the contract form.
			var contractDetails = new SignatureActionHelper.SalesSignatureDetails(
				State.Signature,
				contNo,
				State.PrintedName,
				string.Empty,
				DateTime.Now,
				DateTime.Now,
				State.MessageParameters);

			var helper = new SignatureActionHelper(this.Session);
			helper.SaveSignatureMobileAction(contractDetails);
		}
	}
}

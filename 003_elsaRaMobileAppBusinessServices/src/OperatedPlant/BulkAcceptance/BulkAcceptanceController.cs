/*
 * Lets a customer agree several operated-plant bookings with one signature. The caller's booking
 * collection is shared, not copied, and the CheckedForAgreement status flag on each booking, set
 * through SelectItem, drives ValidateSignatures, SaveSignature and AgreeBookingTime. The code does
 * not enforce an order: ValidateSignatures reports problems, but SaveSignature and
 * AgreeBookingTime do not call it. The signature fields live in the bindings base class. An
 * instance made by the parameterless constructor starts with no session, bookings or helper.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using System.Collections.ObjectModel;
using elsaRa.Mobile.AppBusinessServices.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.BulkAcceptance
{
    public class BulkAcceptanceController : BulkAcceptanceControllerBindings, IMVVMController, IMVVMSignatureController, ITimeSignatureController
    {
        /// <summary>
        /// Bundles the bookings and the callback the constructor needs; if either is null the
        /// constructor throws.
        /// </summary>
        public class CtorInputs
        {
            public ObservableCollection<OperatedPlantBookingModel> DaysToAgree { get; set; }
            public Action DispatchEditableBooking { get; set; }
        }

        protected string ControllerTag => "BulkAcceptanceController";
        private readonly IAppServices session;
        public ObservableCollection<OperatedPlantBookingModel> BookingsToAgree { get; }

        readonly Action dispatchCompleteBooking;
        private readonly DataPassBackHelper dataPassBackHelper;

        [JsonConstructor]
        public BulkAcceptanceController()
        {

        }
        /// <summary>
        /// A null session, DaysToAgree or DispatchEditableBooking throws ArgumentNullException.
        /// BookingsToAgree keeps the caller's collection itself, so status changes made here are
        /// seen by the caller.
        /// </summary>
        public BulkAcceptanceController(IAppServices session, CtorInputs inputs)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));

            BookingsToAgree = inputs.DaysToAgree ?? throw new ArgumentNullException(nameof(inputs.DaysToAgree));
            dispatchCompleteBooking = inputs.DispatchEditableBooking ?? throw new ArgumentNullException(nameof(inputs.DispatchEditableBooking));
            dataPassBackHelper = new DataPassBackHelper(session);
        }

        public void Initialise()
        {

        }

        /// <summary>
        /// Invokes the save method EditTimeController picks for this booking before the dispatch
        /// callback, so that method has already run when the callback acts.
        /// </summary>
        public void DispatchInCompleteBooking(OperatedPlantBookingModel bookingToView)
        {
            EditTimeController.GetStateSaveMethod(bookingToView).Invoke(session);
            this.dispatchCompleteBooking();
        }

        /// <summary>
        /// Only the first booking with a matching RecId is changed; an unknown id does nothing.
        /// </summary>
        public void SelectItem(string dayRecId, bool isChecked)
        {
            var obj = BookingsToAgree.FirstOrDefault(x => x.RecId == dayRecId);

            if (obj != null)
            {
                if (isChecked)
                {
                    obj.AddStatus(OperatedPlantBookingModel.Status.CheckedForAgreement);
                    return;
                }
                obj.RemoveStatus(OperatedPlantBookingModel.Status.CheckedForAgreement);
            }
        }

        /// <summary>
        /// Hides both the signature image and the button; SetSignatureControlVisibility must be
        /// called to show the button again.
        /// </summary>
        public void Reset()
        {
            SignatureNotes = null;
            SignatureName = null;
            CustomerSignature = null;
            CustomerSignatureImageVisible = false;
            CustomerSignatureButtonVisible = false;
        }

        /// <summary>
        /// Each checked booking gets its own signature action carrying the same image bytes, name
        /// and notes; with no booking checked, nothing is saved.
        /// </summary>
        public void SaveSignature()
        {
            foreach (var plantBookingItem in BookingsToAgree.Where(a => a.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.CheckedForAgreement)))
            {
                var signatureData = new SignatureActionHelper.OperatedPlantDetails(
                    CustomerSignature,
                    plantBookingItem.RecId,
                    SignatureActionHelper.OperatedPlantDetails.OperatedPlantActionType.MyScheduleTimeSheetSignature,
                    SignatureName,
                    SignatureNotes,
                    DateTime.Now, DateTime.Now
                );
                SignatureActionHelper signatureHelper = new SignatureActionHelper(session);
                signatureHelper.SaveSignatureMobileAction(signatureData);
            }
        }

        /// <summary>
        /// Exactly one of the two is visible: the button while no signature is held, the image once
        /// one is.
        /// </summary>
        public void SetSignatureControlVisibility()
        {
            CustomerSignatureButtonVisible = CustomerSignature == null;

            CustomerSignatureImageVisible = CustomerSignature != null;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins, so no signature and no name
        /// gives NoSignature. Overlaps are looked for only on checked bookings.
        /// </summary>
        public SignatureValidation ValidateSignatures()
        {
            if (CustomerSignature == null)
            {
                return SignatureValidation.NoSignature;
            }

            if (string.IsNullOrWhiteSpace(SignatureName))
            {
                return SignatureValidation.NoPrintedName;
            }

            if (!BookingsToAgree.Any(a => a.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.CheckedForAgreement)))
            {
                return SignatureValidation.NoAcceptedDays;
            }

            foreach (var plantBookingItem in BookingsToAgree.Where(a => a.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.CheckedForAgreement)))
            {
                if (plantBookingItem.TimePeriods.Any(a => a.Overlapping))
                {
                    return SignatureValidation.OverlappingTimeSpans;
                }
            }
            return SignatureValidation.Success;
        }

        /// <summary>
        /// Always returns true. CheckedForAgreement is kept alongside CustomerAccepted, and one
        /// UpdateBooking transaction is saved per checked booking.
        /// </summary>
        public bool AgreeBookingTime()
        {
            foreach (var plantBookingItem in BookingsToAgree.Where(a => a.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.CheckedForAgreement)))
            {
                plantBookingItem.AddStatus(OperatedPlantBookingModel.Status.CustomerAccepted);

                // WE need to keep the Customer Accepted status so the container knows to submit
                session.SaveTransaction(TransactionType.UpdateBooking,
                    new UpdateBookingParameters()
                    {
                        OperatedPlantBookingRecId = plantBookingItem.RecId,
                        Status = OperatedPlantBookingModel.Status.CustomerAccepted
                    });
            }

            return true;
        }

        public void UnCheckAllDays()
        {
            foreach (var booking in BookingsToAgree)
            {
                booking.AddStatus(OperatedPlantBookingModel.Status.Unchecked);
            }
        }

        /// <summary>
        /// Hands the serialized booking and the shared collection to DataPassBackHelper.
        /// </summary>
        public void ProcessAlteredBooking(string serializedBooking)
        {
            dataPassBackHelper.HandleReturnedBooking(serializedBooking, BookingsToAgree);
        }
    }
}

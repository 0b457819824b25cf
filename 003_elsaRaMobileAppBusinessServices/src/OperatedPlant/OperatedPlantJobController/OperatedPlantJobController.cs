using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers;
using elsaRa.Mobile.CommonData.Models;
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.OperatedPlantJobController
{
    /// <summary>
    /// The controller class for the booking controll activity
    /// </summary>
    public class OperatedPlantJobController : OperatedPlantJobControllerBindings, IMVVMController
    {
        private readonly OperatedPlantHelper operatedPlantHelper;
        private readonly IAppServices session;
        private readonly Action dispatchTimeCaptureBookingActivity;
        private readonly Action dispatchEditableBookingActivity;
        private readonly Action dispatchAgreedBookingActivity;
        private readonly DataPassBackHelper dataPassBackHelper;

        /// <summary>
        ///  A parameterless constructor to that serialization can be performed - never use this constructor
        /// </summary>
        [JsonConstructor]
        public OperatedPlantJobController() { }

        /// <summary>
        /// The constructor for the controller
        /// </summary>
        /// <param name="session">The current session object - no inversion of control used</param>
        /// <param name="ctorInputs">The inputs for the method as a packaged object.</param>
        public OperatedPlantJobController(IAppServices session, CtorInputs ctorInputs)
        {
            // Both the session and the job are required; the other constructor exists only for
            // serialization and leaves these fields null.
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            operatedPlantHelper = new OperatedPlantHelper(session);
            OperatedPlantJob = ctorInputs.OperatedPlantJob ?? throw new ArgumentNullException(nameof(ctorInputs.OperatedPlantJob));

            // Bulk-accept visibility is computed from the job's bookings as soon as the job is
            // assigned.
            SetBulkAcceptVisibility();
            dispatchTimeCaptureBookingActivity = ctorInputs.DispatchTimeCaptureBookingActivity ?? throw new ArgumentNullException(nameof(ctorInputs.DispatchTimeCaptureBookingActivity));
            dispatchEditableBookingActivity = ctorInputs.DispatchEditableBookingActivity ?? throw new ArgumentNullException(nameof(ctorInputs.DispatchEditableBookingActivity));
            dispatchAgreedBookingActivity = ctorInputs.DispatchAgreedBookingActivity ?? throw new ArgumentNullException(nameof(ctorInputs.DispatchAgreedBookingActivity));

            dataPassBackHelper = new DataPassBackHelper(session);
        }

        /// <summary>
        /// The controller object that was sent from the list previous - it is used as a state container
        /// </summary>
        public OperatedPlantJob OperatedPlantJob { get; }

        /// <summary>
        /// The event to notify of when open bookings were found that the user might wish to handle before agreeing time
        /// </summary>
        public event EventHandler<YesNoDialogEventArgs> OpenBookingsFound;

        /// <summary>
        /// Returns a list of days from the original object that are still unaccepted - for binding to a viewpager
        /// </summary>
        public List<OperatedPlantBookingModel> UnAgreedBookings => OperatedPlantJob
            .OperatedPlantBookings.Where(a => a.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.PROPOSED) &&
                                              !(a.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.ACCEPTED_DRIVER) ||
                                                a.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.ACCEPTED_COORDINATOR) ||
                                                a.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.COMPLETED)))
            .ToList();

        /// <summary>
        /// Method to be called when activity created, allowing for initialisation
        /// </summary>
        public void Initialise()
        {
            SetHeaderProperties();
        }

        /// <summary>
        /// A method called when the activity being binded to stops
        /// </summary>
        public void OnActivityStop()
        {
            // The job acts as the screen's state container, so it is saved as a list item when the
            // activity stops.
            operatedPlantHelper.SaveListItem(OperatedPlantJob);
        }

        /// <summary>
        /// A method to update the accepted days from what was returned from the view pager
        /// </summary>
        /// <param name="updatedData">The data once returned from the viewpager processed into controller models to be saved onto our jobs</param>
        public void UpdateAcceptedDays(string updatedData)
        {
            ObservableCollection<OperatedPlantBookingModel> acceptedDays = JsonConvert.DeserializeObject<ObservableCollection<OperatedPlantBookingModel>>(updatedData);
            // Null or unparsable data throws here instead of leaving the job half updated.
            foreach (OperatedPlantBookingModel day in acceptedDays ?? throw new ArgumentNullException(nameof(acceptedDays)))
            {
                // SingleOrDefault throws if two bookings share a RecId, and an unknown RecId also
                // throws. Bookings before the failing one have already been updated by then.
                OperatedPlantBookingModel booking = OperatedPlantJob.OperatedPlantBookings.SingleOrDefault(a => a.RecId == day.RecId);
                if (booking == null)
                {
                    throw new ArgumentNullException(nameof(booking));
                }

                booking.BookingStatus = day.BookingStatus;
                // The returned time periods replace the existing ones instead of being merged into
                // them.
                booking.TimePeriods = day.TimePeriods;
            }

            // The bookings are re-sorted by date so the list order holds after the update.
            OperatedPlantJob.OperatedPlantBookings.Sort(x => x.Date);
            SetBulkAcceptVisibility();
        }

        /// <summary>
        /// View a booking activity - defines how it is viewed - eg readonly
        /// </summary>
        public void ViewBooking(OperatedPlantBookingModel bookingToView)
        {
            //Has to have been accepted to be viewable
            if (bookingToView.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.ACCEPTED_DRIVER)
                || bookingToView.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.ACCEPTED_COORDINATOR)
                || bookingToView.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.COMPLETED))
            {
                // An accepted or completed booking always opens the agreed view, even when it is
                // also flagged as proposed.
                DispatchAgreedBooking(bookingToView);
                return;
            }

            //If proposed subject to an edit
            if (bookingToView.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.PROPOSED))
            {
                DispatchEditBooking(bookingToView);
                return;
            }

            // A booking that is neither accepted nor proposed falls through to the date-based
            // rules below.
            ValidateTimeCaptureDispatch(bookingToView);
        }

        /// <summary>
        /// Used to process a booking that has been altered and returned from time management controller
        /// </summary>
        /// <param name="serializedHeader">The altered version of the booking to be updated</param>
        public bool ProcessAlteredBooking(string serializedHeader)
        {
            bool result = dataPassBackHelper.HandleReturnedBooking(serializedHeader, OperatedPlantJob.OperatedPlantBookings);

            SetBulkAcceptVisibility();

            return result;
        }

        #region Private Methods

        /// <summary>
        /// Set header property values from unserialzied job details
        /// </summary>
        private void SetHeaderProperties()
        {
            if (OperatedPlantJob != null)
            {
                ContNo = OperatedPlantJob.ContNo;
                Machine = OperatedPlantJob.MachineItemNo;
                Address = AddressBuilder.BuildOfficeAddress(OperatedPlantJob.SiteAddressLine1, OperatedPlantJob.SiteAddressLine2, OperatedPlantJob.SiteAddressLine3, OperatedPlantJob.SiteAddressLine4, OperatedPlantJob.SitePostCode);
                Telephone = OperatedPlantJob.Telephone;
                Acct = OperatedPlantJob.AcctNo + " - " + OperatedPlantJob.AcctName;
                Contact = OperatedPlantJob.Contact;
                Details = OperatedPlantJob.Details;
                DelContact = OperatedPlantJob.DelCont;
            }
        }

        /// <summary>
        /// Internal method to determine the visibility of the bulk accept button
        /// </summary>
        private void SetBulkAcceptVisibility()
        {
            // The button is enabled only when more than one booking is proposed and not yet
            // accepted or completed. With zero or one such booking it is disabled.
            AllowBulkAcceptance = OperatedPlantJob
                .OperatedPlantBookings.Where(model => model.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.PROPOSED) &&
                                                      !(model.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.ACCEPTED_DRIVER) ||
                                                        model.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.ACCEPTED_COORDINATOR) ||
                                                        model.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.COMPLETED))).ToList().Count > 1;
        }

        /// <summary>
        /// Internal method to determine what to do with opening the time capture activity if the booking is editable
        /// </summary>
        /// <param name="bookingToView"></param>
        private void ValidateTimeCaptureDispatch(OperatedPlantBookingModel bookingToView)
        {
            //If the date is older than yesterday, dispatch to the edit activity
            if (bookingToView.Date.Date < DateTime.Now.AddDays(- 1).Date)
            {
                bookingToView.AddStatus(OperatedPlantBookingModel.Status.PROPOSED);
                DispatchEditBooking(bookingToView);
                return;
            }

            //If the date to view is in the future, dispatch to the edit activity
            if (bookingToView.Date.Date > DateTime.Now.Date)
            {
                DispatchEditBooking(bookingToView);
                return;
            }

            //If the booking has already had it's time captured dispatch to the time capture activity
            if (bookingToView.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.TIME_CAPTURED))
            {
                DispatchTimeCaptureBooking(bookingToView);
                return;
            }

            //If another booking has already been dispatched, we do not let the user open the time management until it is completed offering them an option instead
            if (OperatedPlantJob.ActiveBookings
                .Any(a => a.RecId != bookingToView.RecId))
            {
                OpenBookingsFound?.Invoke(this, new YesNoDialogEventArgs(() =>
                {
                    // Choosing yes marks the other active bookings as proposed and then opens time
                    // capture. Choosing no opens the edit view instead.
                    HandleOpenBookingsDispatch(bookingToView);
                }, () =>
                {
                    DispatchEditBooking(bookingToView);
                }));
                return;
            }

            DispatchTimeCaptureBooking(bookingToView);
        }

        /// <summary>
        /// Internal method to handle what should be set on all bookings except the one being opened
        /// </summary>
        /// <param name="booking">The booking just view - so we can ignore it</param>
        private void HandleOpenBookingsDispatch(OperatedPlantBookingModel booking)
        {
            foreach (OperatedPlantBookingModel activeBooking in OperatedPlantJob.ActiveBookings.Where(a => a.RecId != booking.RecId))
            {
                activeBooking.AddStatus(OperatedPlantBookingModel.Status.PROPOSED);
            }

            DispatchTimeCaptureBooking(booking);
        }

        /// <summary>
        /// Internal method containing all business logic to open time capture activity
        /// </summary>
        /// <param name="booking"></param>
        private void DispatchTimeCaptureBooking(OperatedPlantBookingModel booking)
        {
            booking.AddStatus(OperatedPlantBookingModel.Status.ACTIVE);
            booking.AddStatus(OperatedPlantBookingModel.Status.TIME_CAPTURED);
            // The state the target activity will load is saved before the activity is dispatched,
            // so that activity must run after this call.
            CaptureTimeController.GetStateSaveMethod(booking, OperatedPlantJob.MachineItemNo, OperatedPlantJob.OperatedPlantDefectTestCode).Invoke(session);
            dispatchTimeCaptureBookingActivity();
        }

        /// <summary>
        /// Internal method containing all business logic to open edit time activity
        /// </summary>
        /// <param name="booking"></param>
        private void DispatchEditBooking(OperatedPlantBookingModel booking)
        {
            booking.AddStatus(OperatedPlantBookingModel.Status.ACTIVE);
            EditTimeController.GetStateSaveMethod(booking).Invoke(session);
            dispatchEditableBookingActivity();
        }

        /// <summary>
        /// Internal method containing all business logic to open agreed time activity
        /// </summary>
        /// <param name="booking"></param>
        private void DispatchAgreedBooking(OperatedPlantBookingModel booking)
        {
            // The agreed view adds no status, so opening a booking to view it leaves its flags
            // unchanged.
            AgreedTimeController.GetStateSaveMethod(booking).Invoke(session);
            dispatchAgreedBookingActivity();
        }

        #endregion

        /// <summary>
        /// Class used to encapsulate inputs for this particular controller - due to the dependancy on bindings
        /// </summary>
        public class CtorInputs
        {
            /// <summary>
            /// The operated plant job currently being viewed
            /// </summary>
            public OperatedPlantJob OperatedPlantJob { get; set; }

            /// <summary>
            /// The action to call when we wish to initialise the time capture activity
            /// </summary>
            public Action DispatchTimeCaptureBookingActivity { get; set; }

            /// <summary>
            /// The action to call when we wish to initialise the edit time activity
            /// </summary>
            public Action DispatchEditableBookingActivity { get; set; }

            /// <summary>
            /// The action to dispatch when we wish to initialise the agreed time activity
            /// </summary>
            public Action DispatchAgreedBookingActivity { get; set; }
        }
    }
}

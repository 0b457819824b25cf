/*
 * Shared base for booking controllers that keep their state as JSON in SerializedController rows
 * keyed by a per-controller tag. A static GetStateSaveMethod prepares the row before the
 * controller exists, and GetSavedState reads it back during initialisation. The tag used for
 * saving must therefore equal the subclass's ControllerTag.
 */
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.State;
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.BaseClasses
{
    public abstract class BookingControllerBase<TState> : ViewModelBase where TState : class
    {
        protected readonly IAppServices session;

        /// <summary>
        /// Set by Reset; derived controllers read it when the screen stops.
        /// </summary>
        protected bool activityReset;

        public BookingControllerBase(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public OperatedPlantBookingModel Booking { get; protected set; }

        public virtual void Reset()
        {
            activityReset = true;
        }

        public ObservableCollection<MobileTimesheetPeriod> TimesheetPeriods { get; protected set; }

        /// <summary>
        /// Key that GetSavedState matches against SerializedController.Tag.
        /// </summary>
        protected abstract string ControllerTag { get; }

        /// <summary>
        /// Reads the one row whose Tag equals ControllerTag and deserialises its Data.
        /// SingleOrDefault throws if more than one row matches, and both a missing row and Data
        /// that deserialises to null end in NullReferenceException.
        /// </summary>
        protected TState GetSavedState()
        {
            var serialisedState = session.DBApp
                .GetTable<SerializedController>()
                .Where(a => a.Tag == ControllerTag)
                .SingleOrDefault();

            if (serialisedState == null)
            {
                throw new NullReferenceException("State not found");
            }

            var state = Newtonsoft.Json.JsonConvert.DeserializeObject<TState>(serialisedState.Data);

            if (state == null)
            {
                throw new NullReferenceException("State data not valid");
            }

            return state;
        }

        /// <summary>
        /// The record is built once and captured, so every call of the returned action passes the
        /// same Tag and Data to FlushSingle, using whichever session it is given.
        /// </summary>
        protected static Action<IAppServices> GetStateSaveMethod(string serialisedState, string tag)
        {
            // Create a record which will be saved to the DB.
            var savedStateRecord = new SerializedController
            {
                Tag = tag,
                Data = serialisedState
            };

            // When this function is called, the session will be past to the returned action.
            return (IAppServices session) =>
            {
                session.DBApp.FlushSingle(savedStateRecord);
            };
        }
    }
}

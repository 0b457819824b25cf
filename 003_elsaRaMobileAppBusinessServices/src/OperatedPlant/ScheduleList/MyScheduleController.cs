using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.ScheduleList
{
    /// <summary>
    /// The business logic for myschedule activity
    /// </summary>
    public class MyScheduleController : MyScheduleControllerBindings, IMVVMController
    {
        /// <summary>
        /// This tag is the key for the saved state row and must stay the same between releases, or
        /// saved date ranges will no longer be found.
        /// </summary>
        private const string ControllerTag = "MyScheduleController";

        private readonly IAppServices session;
        private readonly OperatedPlantHelper operatedPlantHelper;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="session"></param>
        public MyScheduleController(IAppServices session)
        {
            // The session is required because state and the job list are both read through it.
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            MyScheduleListItems = new ObservableCollection<OperatedPlantJob>();
            operatedPlantHelper = new OperatedPlantHelper(session);
        }

        /// <summary>
        /// The event to raise if an end date is less than start date - and we need to display message
        /// </summary>
        public event EventHandler<EventArgs> EndDateBeforeStartDate;

        /// <summary>
        /// Used to do any activity initialisation - called by the onCreate method of the activity which uses the binding
        /// </summary>
        public void Initialise()
        {
            // Saved state must be restored before the list loads, because the list query uses the
            // restored StartDate and EndDate.
            RetrieveState();
            LoadList();
        }

        /// <summary>
        /// To be called when the activity to which the controller is attached stops
        /// </summary>
        public void OnActivityStop()
        {
            SaveSate();
        }

        /// <summary>
        /// A method to load the list from the data collator based on start and end dates
        /// </summary>
        public void LoadList()
        {
            // If the range is reversed, the current list is left as it is and only the event is
            // raised so the UI can show a message.
            if (EndDate < StartDate)
            {
                EndDateBeforeStartDate?.Invoke(this, EventArgs.Empty);
                return;
            }

            MyScheduleListItems.Clear();
            // Only the date part is passed, so any time of day held in StartDate or EndDate does
            // not affect which jobs are returned.
            ObservableCollection<OperatedPlantJob> newItems = operatedPlantHelper.GetList(StartDate.Date, EndDate.Date);
            UpdateList(newItems);
        }

        /// <summary>
        /// Internal method to append a list of operated plant jobs to master work list
        /// </summary>
        /// <param name="newItems">The list of new items to populate the master list with</param>
        private void UpdateList(System.Collections.Generic.IEnumerable<OperatedPlantJob> newItems)
        {
            // A null result leaves the list empty, because it was already cleared before the
            // query.
            if (newItems == null)
            {
                return;
            }

            foreach (OperatedPlantJob item in newItems)
            {
                MyScheduleListItems.Add(item);
            }
        }

        #region Persistence

        /// <summary>
        /// Internal method to handle the saving of the state into the local db when stopping
        /// </summary>
        private void SaveSate()
        {
            // The save time is stored with the range so the range can be moved forward by the same
            // number of days on restore.
            string serializedObject = JsonConvert.SerializeObject(new State
            {
                StateSaveDate = DateTime.Now,
                StartDate = StartDate,
                EndDate = EndDate
            });

            SerializedController serializedController = new SerializedController
            {
                Tag = ControllerTag,
                Data = serializedObject
            };

            // One row per tag, so each stop replaces the previous state.
            session.DBApp.FlushSingle(serializedController);
        }

        /// <summary>
        /// Internal method to handle the retrieval of state (called when created)
        /// </summary>
        private void RetrieveState()
        {
            // get items relating to controller type
            SerializedController serializedController = session.DBApp.GetTable<SerializedController>()
                .Where(a => a.Tag == ControllerTag).FirstOrDefault();

            // if options to resume relating to tag, populate the object correctly so it can be used
            if (serializedController != null && !string.IsNullOrWhiteSpace(serializedController.Data))
            {
                // If the stored data deserializes to null, neither branch sets the dates, so they
                // keep their default values.
                State controllerState = JsonConvert.DeserializeObject<State>(serializedController.Data);
                if (controllerState != null)
                {
                    // get number of days since last backup so we can "refresh" date ranges with all previous settings retained
                    int diff = (DateTime.Now.Date - controllerState.StateSaveDate.Date).Days;

                    StartDate = controllerState.StartDate.AddDays(diff);
                    EndDate = controllerState.EndDate.AddDays(diff);
                }
            }
            else
            {
                // With no saved state, both ends default to now, which gives a single-day range.
                StartDate = DateTime.Now;
                EndDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Internal state class used for serializing and deserializing state
        /// </summary>
        public class State
        {
            /// <summary>
            ///  When was the state saved
            /// </summary>
            public DateTime StateSaveDate { get; set; }

            /// <summary>
            /// Start date of selected range
            /// </summary>
            public DateTime StartDate { get; set; }

            /// <summary>
            /// End date of selected range
            /// </summary>
            public DateTime EndDate { get; set; }

            /// <summary>
            /// Parameterless constructor for serialization
            /// </summary>
            public State() { }
        }

        #endregion

    }
}

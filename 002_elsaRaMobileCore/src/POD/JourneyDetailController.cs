/*
 * Runs the journey detail screen. It restores the saved journey number and reloads the journey
 * from it, builds a title, and lets the user complete the active step. Completing a step marks its
 * items as scanned, saves them, and hands the step to ConfirmJrnStepController. For corporate
 * drop-offs it can also queue an off-hire transaction. Other members check whether a step may be
 * edited, queue an on-site transaction, and test cross-hire allocation. Initialize or LoadJourney
 * must run before any member that reads State.Journey. The UI learns of results through the two
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Journeys;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Helpers.JourneyHelpers;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using Newtonsoft.Json;
using StepTypeEnum = elsaRa.Mobile.CommonData.Enums.JourneyEnums.StepTypeEnum;
using AllocItems = elsaRa.Mobile.CommonData.Enums.ContItemEnums.AllocItems;

namespace elsaRa.Mobile.Core.POD
{
    public class JourneyDetailController
    {
        private Session session;
        private JourneyHelper journeyHelper;

        public event EventHandler FormStateChanged;

        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        public JourneyDetailFormState State { get; private set; }

        public JourneyDetailController(Session session)
        {
            this.session = session;
            // The helper is chosen per product, so how a journey is loaded depends on the
            // session's product type.
            this.journeyHelper = JourneyHelper.GetProductSpecificInstance(session);
            
        }

        public void Initialize()
        {
            try
            {
                State = session.DBApp.LoadSingle<JourneyDetailFormState>();

                // Only the journey number is read back from the stored state; the journey itself
                // is fetched again by that number.
                if (!string.IsNullOrEmpty(State.JourneyNumber))
                {
                    State.Journey = journeyHelper.LoadJourney(State.JourneyNumber);
                }
            }
            catch
            {
                // Any failure while loading, either the state or the journey, leaves a blank state
                // rather than throwing.
                State = new JourneyDetailFormState();
            }
        }

        public void SaveState()
        {
            session.DBApp.FlushSingle<JourneyDetailFormState>(State);
        }

        public void RaiseFormStateChanged()
        {
            if (FormStateChanged != null)
            {
                FormStateChanged(this, new EventArgs());
            }
        }

       public void Reset()
        {
            State = new JourneyDetailFormState();
            this.RaiseFormStateChanged();
        }
		
		public void LoadJourney(string journeyNumber)
        {
            elsaRa.Mobile.AppBusinessServices.Models.Journey journey = journeyHelper.LoadJourney(journeyNumber);
			// The number is taken from the loaded journey, not the argument, so
			// State.JourneyNumber matches what was actually loaded.
			State.JourneyNumber = journey.Number;
			State.Journey = journey;

            // The title is built after State.Journey is set, because it reads the journey's
            // description or date.
            SetTitle();
        }

        /// <summary>
        /// Gets the Steps
        /// </summary>
        public List<JourneyStep> GetSteps()
        {
            // Returns a new empty list when the state, journey or steps are null, so callers can
            // always iterate the result.
            if (State?.Journey?.Steps != null)
            {
                return State.Journey.Steps;
            }

            return new List<elsaRa.Mobile.AppBusinessServices.Models.JourneyStep>();
        }

        public void CompleteActiveStep()
        {
            //Set the step as complete
            JourneyStep activeStep;

            // Corporate sessions match the active reference against StepReference, and others
            // against StepId. If neither matches, the method does nothing and raises no event.
            if (session.IsCorporate)
            {
                activeStep = State.Journey.Steps.FirstOrDefault(a => a.StepReference == State.ActiveStepReference);
            }
            else
            {
                activeStep = State.Journey.Steps.FirstOrDefault(a => a.StepId == State.ActiveStepReference);
            }

            if (activeStep != null)
            {
                // When the step has items, each item is set to Scanned and saved before the step
                // itself is saved.
                if (activeStep.Items.Count > 0)
                {
                    activeStep.Complete = true;
                    foreach (JourneyItem si in activeStep.Items)
                    {
                        si.ItemStatus = Convert.ToInt16(JourneyItem.ItemStatusEnum.Scanned);
                        session.DBData.Save(si);
                    }
                    
                    session.DBData.Save(activeStep);

                    // ConfirmJourneyStep is used only when step confirmation is switched on for
                    // UnitHire. Every other case completes the step with its first item, which
                    // exists because Count > 0 was checked.
                    if (session.MobileSystemOptions.ConfirmJrnSteps && session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.UnitHire)
                    {
                        ConfirmJrnStepController confirmStepCtrl = new ConfirmJrnStepController(activeStep, session, this.State.Journey);
                        confirmStepCtrl.ConfirmJourneyStep();
                    }
                    else
                    {
                        ConfirmJrnStepController confirmStepCtrl = new ConfirmJrnStepController(activeStep, session, this.State.Journey);
                        confirmStepCtrl.CompleteJourneyStep(activeStep.Items[0], true);
                    }

                    // Corporate sessions with off-hire at drop-off also queue a transaction that
                    // flags the drop-off items on the server.
                    if (activeStep.OrdType == StepTypeEnum.DropOff)
                    {
                        if (session.MobileSystemOptions.OffHireAtDropOff && session.IsCorporate)
                        {
                            UpdateThePendingFlagOnOhInfoMobile(activeStep);
                        }

                    }




                    RaiseFormStateChanged();
                }
                else
                {
                    // A step without items is completed only for GroudHire products or key-in and
                    // key-out steps, and it is completed with a null item. Any other empty step is
                    // left open and reported as an error.
                    if(session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.GroudHire || activeStep.OrdType == StepTypeEnum.KeyIn || activeStep.OrdType == StepTypeEnum.KeyOut)
                    {
                        activeStep.Complete = true;
                        session.DBData.Save(activeStep);
                        ConfirmJrnStepController confirmStepCtrl = new ConfirmJrnStepController(activeStep, session, this.State.Journey);
                        confirmStepCtrl.CompleteJourneyStep(null, true);

                        RaiseFormStateChanged();
                        return;
                    }

                    RaiseShowMessage(Strings.StepHasNoItems);
                }
            }
        }

        private void UpdateThePendingFlagOnOhInfoMobile(JourneyStep step)
        {
            // The JrnItemRecId of each step item goes into a JSON parameter together with the
            // journey number, and is sent as one UpdateOffHirePendingFlag transaction.
            List<string> journeyItemRecIdes = new List<string>();

            foreach (JourneyItem journeyItem in step.Items)
            {
                journeyItemRecIdes.Add(journeyItem.JrnItemRecId);
            }

            string parameters = JsonConvert.SerializeObject(new elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.UpdateOffHirePendingFlagParameters()
            {
                DropOffJrnItemRecIds = journeyItemRecIdes,
                JourneyNumber = step.JourneyNumber
            });

            var updateOffHirePendingFlagTransaction = new Transaction(TransactionType.UpdateOffHirePendingFlag);
            updateOffHirePendingFlagTransaction.Parameters.Add(ParameterType.UpdateOffHirePendingFlagParameters, parameters);
            session.SaveTransaction(updateOffHirePendingFlagTransaction);
        }

        /// <summary>
        /// Check the Journey is readonly
        /// </summary>
        public bool CheckReadonly(elsaRa.Mobile.AppBusinessServices.Models.JourneyStep item)
        {
            //check if journey date ok
            if (!this.session.MobileSystemOptions.DontValidateJourneyDates && this.State.Journey.Date != DateTime.Today)
            {
                // The date check runs first, so a completed step on a journey from another day
                // reports the wrong date, not the completed step. Either case returns true,
                // meaning the step is read-only.
                string message = String.Format(Strings.JourneyDateIncorrect, this.State.Journey.Date.ToShortDateString());
                RaiseShowMessage(message);
                return true;
            }

            //check step complete
            if (item.Complete)
            {
                RaiseShowMessage(Strings.StepIsComplete);
                return true;
            }

            return false;
        }

        public void SetOnSite(JourneyStep step)
        {
            // UnitHire products never send an on-site transaction.
            if (this.session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.UnitHire)
            {
                return;
            }

            //Create on site transaction
            Transaction transaction = new Transaction(TransactionType.SetStepOnsite);

            transaction.Parameters.Add(ParameterType.StepId, step.StepId);
            session.SaveTransaction(transaction);
        }

        private void RaiseShowMessage(string message)
        {
            if (this.ShowMessage != null)
            {
                // Every message from this controller is raised as an error type with an empty
                // string as its second argument.
                this.ShowMessage(this, new ShowMessageEventArgs(ShowMessageEventArgs.MessageType.Error, string.Empty, message));
            }
        }

        private void SetTitle()
        {
            string title;

            // For example, GroudHire gives the Journey label followed by the description. Other
            // products give the label, the number, and the date in brackets, such as label 123
            // (short date).
            if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.GroudHire)
            {
                title = Strings.Journey;
                if (State.Journey != null)
                {
                    title += string.Format(" {0}", State.Journey.Description);
                }
            }
            else
            {
                title = string.Format("{0} {1}", Strings.Journey, State.JourneyNumber);
                if (State.Journey != null)
                {
                    title += string.Format(" ({0})", State.Journey.Date.ToShortDateString());
                }
            }

            State.Title = title;
        }

        public bool IsXHireAllocated(JourneyStep step)
        {
            bool allocationComplete = true;

            // Only delivery steps are tested, so any other step type, or a delivery step with no
            // items, returns true.
            if (step.OrdType == StepTypeEnum.Delivery)
            {
                foreach (JourneyItem si in step.Items)
                {
                    string CIRecId = si.CIRecid;

                    foreach (JourneyStep krStep in State.Journey.Steps)
                    {
                        // For each delivery item marked AllAllocated, the pick-up step lines whose
                        // POPCIRecid equals its CIRecid and that have a positive ordered quantity
                        // are checked. Ordered 5 with delivered 3, or an incomplete pick-up step,
                        // makes the result false.
                        if (krStep.OrdType == StepTypeEnum.PickUp && si.AllocItems == AllocItems.AllAllocated)
                        {
                            //Get the quantities for the kr step
                            foreach (JourneyItem krSi in krStep.Items)
                            {
                                if (krSi.POPCIRecid == CIRecId)
                                {
                                    //Get the correct kr step item
                                    if (krSi.POPQtyOrd > 0)
                                    {
                                        if (krSi.POPQtyOrd != krSi.POPQtyDel || !krStep.Complete)
                                        {
                                            allocationComplete = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return allocationComplete;
        }
    }
}

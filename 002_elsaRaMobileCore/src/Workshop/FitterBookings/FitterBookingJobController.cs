/*
 * Drives a fitter's visit for one booking, from loading it through going on site, completing items
 * and signing off. LoadBooking resets State and fills it with display texts and items from
 * FitterBookingHelper. SetOnSite stamps the arrival time and queues an on-site transaction.
 * UpdateItemResults marks items complete from queued transactions and, once all are done, moves to
 * Offsite and builds the signature text. ValidateComplete guards CompleteBooking, which queues the
 * completion transaction with the signature and marks the booking complete in local data. State is
 * kept in the app database through Initialize and SaveState, and FormStateChanged tells the view
 * which tab to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.Core.Models;
using SQLite;

namespace elsaRa.Mobile.Core.Workshop.FitterBookings
{
    public class FitterBookingJobController
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FitterBookingJobController"/> class.
        /// </summary>
        /// <param name="session"></param>
        public FitterBookingJobController(Session session)
        {
            this.session = session;
            fitterBookingHelper = new FitterBookingHelper(this.session);
            // workshopHelper resolves the job (works order) behind the booking.
            workshopHelper = WorkshopLoadHelper.GetProductSpecificInstance(this.session);
        }

        #endregion

        #region Events

        /// <summary>
        /// Carries a tab hint: Items after going on site, Offsite once every item is complete, and
        /// NoSelection otherwise.
        /// </summary>
        public event EventHandler<StateChangeEventArgs> FormStateChanged;

        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        #endregion

        #region Properties

        public FitterBookingJobFormState State { get; set; }

        #endregion

        #region Public methods

        public void Initialize()
        {
            State = session.DBApp.LoadSingle<FitterBookingJobFormState>();
            State.Items = session.DBApp.LoadAll<FitterBookingJobFormStateItem>();

            // Booking and WorksOrder are not stored with the state, so they are reloaded whenever
            // a BookingRecId was saved.
            if(!string.IsNullOrEmpty(State.BookingRecId))
            {
                State.Booking = fitterBookingHelper.LoadBooking(State.BookingRecId);
                State.WorksOrder = workshopHelper.GetJob(State.Booking.JobNo, true, false);
            }
        }

        public void SaveState()
        {
            session.DBApp.FlushSingle(State);
            session.DBApp.Flush(State.Items);
        }

        public void RaiseFormStateChanged()
        {
            // Redraw without asking the view to change tab.
            RaiseFormStateChanged(StateChangeEventArgs.TabEnum.NoSelection);
        }

        public void Reset()
        {
            // Replaces State in memory only; nothing is stored until SaveState.
            State = new FitterBookingJobFormState();

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Completion of an item is read from queued transactions, so an item counts as complete
        /// once its completion transaction exists, before the back office confirms it. An item
        /// already complete stays complete.
        /// </summary>
        public void UpdateItemResults()
        {
            // Pull out local flag values from the table
            foreach (var item in State.Items)
            {
                if (!item.Complete)
                    item.Complete = session.CheckTransactionExists(TransactionType.SetBookingItemComplete, ParameterType.Key, item.BookingItemRecId);
            }

            // All is true on an empty list, so a booking with no items goes straight to Offsite.
            if (State.Items.All(x => x.Complete))
            {
                State.State = FitterBookingJobFormState.StateEnum.Offsite;
                SetSignatureText();
                RaiseFormStateChanged(StateChangeEventArgs.TabEnum.Offsite);
            }
            else
                RaiseFormStateChanged();
        }

        public void LoadBooking(string bookingRecId)
        {
            // Resetting first means nothing from the previous booking survives; an unknown id
            // leaves the blank state.
            Reset();

            var booking = fitterBookingHelper.LoadBooking(bookingRecId);

            if (booking != null)
            {
                State.BookingRecId = booking.BookingRecId;
                State.Booking = fitterBookingHelper.LoadBooking(bookingRecId);
                // BuildText drops null or empty parts; e.g. parts "A", null, "B" give "A",
                // newline, "B", newline.
                State.SiteText = BuildText(booking.AccountName, $"{Strings.Job} {booking.JobNo}", $"{Strings.Contract} {State.Booking.ContractNo} ({booking.Depot})");
                State.AddressText = BuildText(State.Booking.DeliveryAddress);
                State.ContactText = BuildText($"{Strings.TakenBy}: {booking.OrderedBy}", $"{Strings.Contact}: {booking.DeliveryContact} - {booking.DeliveryTelephone}");
                // The " " parts are not empty, so they survive BuildText as spacer lines between
                // the internal memo, the job detail and the item memos.
                State.MemoText = BuildText(booking.InternalMemo, " ", booking.JobDetail, " ", " ", GetItemMemos());
                State.Items = new List<FitterBookingJobFormStateItem>();

                foreach (var item in booking.Items)
                {
                    var jobItem = new FitterBookingJobFormStateItem(item);

                    // An item not yet complete in the loaded data still counts as complete when a
                    // SetBookingItemComplete transaction for it is already queued.
                    if (!item.Complete)
                    {
                        jobItem.Complete = session.CheckTransactionExists(TransactionType.SetBookingItemComplete, ParameterType.Key, jobItem.BookingItemRecId);
                    }

                    State.Items.Add(jobItem);
                }

                State.WorksOrder = workshopHelper.GetJob(State.Booking.JobNo, false, false);
            }
        }

        public void SetOnSite()
        {
            // Both times start at the same moment, so OffSiteTime never precedes OnSiteTime;
            // SetOffsiteTime moves it later.
            State.OnSiteTime = DateTime.Now;
            State.OffSiteTime = DateTime.Now;
            State.State = FitterBookingJobFormState.StateEnum.Onsite;
            // Queues the on-site transaction with the booking's RowVersion as read at load.
            CreateOnSiteTransaction();
            RaiseFormStateChanged(StateChangeEventArgs.TabEnum.Items);
        }

        public void SetOffsiteTime(DateTime time)
        {
            // Clamps to the on-site time: with OnSiteTime 10:00, 09:30 becomes 10:00 and 11:15 is
            // kept.
            if(time >= State.OnSiteTime)
                State.OffSiteTime = time;
            else
                State.OffSiteTime = State.OnSiteTime;

            RaiseFormStateChanged();
        }

        public void SetSignatureAvailable(bool available)
        {
            // Switching signature mode discards the name, the reason and any captured signature,
            // so ValidateComplete sees only the inputs of the mode now chosen.
            State.SignatureAvailable = available;
            State.SignatoryName = string.Empty;
            State.NoSignatureReason = string.Empty;
            State.Signature = null;

            RaiseFormStateChanged();
        }

        public bool CheckAllowCancel()
        {
            // Relies on enum order: Initial and BookingLoaded allow a cancel, while Onsite and
            // Offsite come after SetOnSite has queued its transaction.
            if(State.State > FitterBookingJobFormState.StateEnum.BookingLoaded)
                return false;

            return true;
        }

        public void CompleteBooking()
        {
            // Sent after ValidateComplete passes. The signature bytes travel as the transaction's
            // binary payload; SignedBy is the logged-in user and SignedName the typed signatory.
            var transaction = new Transaction(TransactionType.FitterBookingComplete);
            transaction.Parameters.Add(ParameterType.BookingRecId, State.BookingRecId);
            transaction.Parameters.Add(ParameterType.OnsiteTime, State.OnSiteTime);
            transaction.Parameters.Add(ParameterType.OffsiteTime, State.OffSiteTime);
            transaction.Parameters.Add(ParameterType.SignatureAvailable, State.SignatureAvailable);
            transaction.Parameters.Add(ParameterType.SignedBy, session.Userlicence.Username);
            transaction.Parameters.Add(ParameterType.NoSignatureReason, State.NoSignatureReason);
            transaction.Parameters.Add(ParameterType.SignedName, State.SignatoryName);
            transaction.Parameters.Add(ParameterType.JobNo, State.Booking.JobNo);
            transaction.Parameters.Add(ParameterType.DeviceId, session.DeviceId);
            transaction.Binary = State.Signature;
            session.SaveTransaction(transaction);
            // The local flag is set before Reset, while State.Booking is still loaded.
            CompleteLocally();
            Reset();
        }

        public bool ValidateComplete()
        {
            // Reports only the first missing field and returns false: with a signature, the name
            // and then the image are required; without one, a reason is required.
            if(State.SignatureAvailable)
            {
                if(string.IsNullOrEmpty(State.SignatoryName))
                {
                    RaiseShowMessage(string.Format(Strings.EntityRequired, Strings.SignatoryName));
                    return false;
                }

                if(State.Signature == null)
                {
                    RaiseShowMessage(string.Format(Strings.EntityRequired, Strings.Signature));
                    return false;
                }
            }
            else
            {
                if(string.IsNullOrEmpty(State.NoSignatureReason))
                {
                    RaiseShowMessage(string.Format(Strings.EntityRequired, Strings.NoSignatureReason));
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region Private methods

        private void CreateOnSiteTransaction()
        {
            var transaction = new Transaction(TransactionType.FitterBookingOnSite);
            transaction.Parameters.Add(ParameterType.BookingRecId, State.Booking.BookingRecId);
            transaction.Parameters.Add(ParameterType.JobNo, State.Booking.JobNo);
            transaction.Parameters.Add(ParameterType.RowVersion, State.Booking.RowVersion);
            transaction.Parameters.Add(ParameterType.DateTime, DateTime.Now);
            session.SaveTransaction(transaction);
        }

        /// <summary>
        /// Saved to the data database, not the app-state database that SaveState writes.
        /// </summary>
        private void CompleteLocally()
        {
            State.Booking.Complete = true;
            session.DBData.Save(State.Booking);
        }

        /// <summary>
        /// Joins the non-empty parts, each followed by Environment.NewLine, so the result ends with
        /// a newline and is empty when every part is null or empty.
        /// </summary>
        private string BuildText(params string[] lines)
        {
            var value = string.Empty;
            foreach(var line in lines)
            {
                if(!string.IsNullOrEmpty(line))
                {
                    value += line;
                    value += Environment.NewLine;
                }
            }

            return value;
        }

        /// <summary>
        /// For each item writes an "ItemNo: ItemDesc" line, its memo, one line per fault and a
        /// blank line; e.g. item P1 "Pump" with memo "Leak" and fault "Seal" gives four lines.
        /// </summary>
        private string GetItemMemos()
        {
            var memos = new StringBuilder();
            foreach(var item in State.Booking.Items)
            {
                memos.AppendLine($"{item.ItemNo}: {item.ItemDesc}");
                memos.AppendLine(item.ItemMemo);
                foreach(var fault in item.Faults)
                {
                    memos.AppendLine(fault.FaultText);
                }
                memos.AppendLine();
            }

            return memos.ToString();
        }

        private void RaiseFormStateChanged(StateChangeEventArgs.TabEnum selectTab)
        {
            FormStateChanged?.Invoke(this, new StateChangeEventArgs(selectTab));
        }


        /// <summary>
        /// Uses the standard text when some fault is not PartComplete, and the part-complete text
        /// otherwise, including when there are no faults; e.g. "Job %JOBNO%" with JobNo 123 becomes
        /// "Job 123".
        /// </summary>
        private void SetSignatureText()
        {
            var text = session.MobileSystemOptions.FitterSignatureText;
            if(!CheckPartCompleteFaults())
                text = session.MobileSystemOptions.FitterPartCompleteSignatureText;

            text = text.Replace("%JOBNO%", State.Booking.JobNo);
            text = text.Replace("%ACCTNO%", State.Booking.Account);
            text = text.Replace("%ACCTNAME%", State.Booking.AccountName);
            State.SignatureText = text;
        }

        private bool CheckPartCompleteFaults()
        {
            // Queries the local fault table item by item and returns true at the first fault whose
            // status is anything but PartComplete.
            foreach(FitterBookingJobFormStateItem item in State.Items)
            {
                if(session.DBData.GetTable<FitterBookingItemFault>().Any(x => x.BookingItemRecId == item.BookingItemRecId && !(x.Status == FitterBookingItemFault.StatusCode.PartComplete)))
                    return true;
            }
            return false;
        }

        private void RaiseShowMessage(string message)
        {
            ShowMessage?.Invoke(this, new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Information, string.Empty, message));
        }
        #endregion

        #region Public nested classes

        /// <summary>
        /// Tells the view which tab to select after a state change.
        /// </summary>
        public class StateChangeEventArgs : EventArgs
        {
            public StateChangeEventArgs(TabEnum selectTab)
            {
                SelectTab = selectTab;
            }

            #region Enums

            public enum TabEnum
            {
                NoSelection,
                Items,
                Offsite
            }

            #endregion

            #region Properties

            public TabEnum SelectTab { get; set; }

            #endregion
        }

        #endregion

        Session session;
		FitterBookingHelper fitterBookingHelper;
        /// <summary>
        /// Supplies the job via GetJob for the loaded booking.
        /// </summary>
        private IWorkshopHelper workshopHelper;
    }
}

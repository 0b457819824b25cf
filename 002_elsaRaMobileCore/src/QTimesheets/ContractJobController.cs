/*
 * Drives one day's contract job for the signed-in user through a fixed series of form states:
 * travel checklist, travel to site, on-site checks, timesheet, job completion, off-site checklist
 * and travel home. The step methods check what they need, move State.State to the next step and
 * raise FormStateChanged so the form can redraw. Validation failures go out through ShowMessage
 * instead of exceptions. Session.DBApp stores State and its breaks in SaveState and loads them
 * back in Initialize, and InitialSetup keeps the loaded state only while the contract, user item
 * and date still match. Signatures, check results, photos, defect mails and the final timesheet
 * are queued as Transaction records through Session.SaveTransaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Models;

namespace elsaRa.Mobile.Core.QTimesheets
{
    /// <summary>
    /// The step methods do not check the current State.State before they act, so the caller must
    /// offer only the action that matches the current step.
    /// </summary>
    public class ContractJobController
    {
        /// <summary>
        /// Loads the contract, with its items, that the job is booked against.
        /// </summary>
        private readonly ContractHelper contractHelper;
        /// <summary>
        /// Supplies the per-day timesheet parameter rows for a user item's TsNo when the contract
        /// is not a contract lift.
        /// </summary>
        private readonly TimesheetHelper timesheetHelper;
        /// <summary>
        /// Reads each captured photo file into bytes when SaveActionImages queues action images.
        /// </summary>
        private readonly IImageLoader imageLoader;

        /// <summary>
        /// Only the session is null-checked; both helpers are created here from it.
        /// </summary>
        public ContractJobController(Session session, IImageLoader imageLoader)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            contractHelper = new ContractHelper(Session);
            timesheetHelper = new TimesheetHelper(Session);
            this.imageLoader = imageLoader;
        }

        /// <summary>
        /// Handlers read State, which may be a new object after Reset, so they should not hold on
        /// to an earlier State reference.
        /// </summary>
        public event EventHandler? FormStateChanged;

        /// <summary>
        /// Carries warning text from validation; with no subscriber the warning is dropped, and the
        /// method still returns without moving to the next step.
        /// </summary>
        public event EventHandler<ShowMessageEventArgs>? ShowMessage;

        /// <summary>
        /// Null until Initialize or Reset assigns it, so one of them must run before any other
        /// member touches State.
        /// </summary>
        public ContractJobFormState State { get; private set; }

        public Session Session { get; set; }

        /// <summary>
        /// Checklist terms text, added after a new line to the notes of every checklist action so
        /// the signed record carries the terms.
        /// </summary>
        public string Terms { get; set; }

        /// <summary>
        /// Loads the stored form and its breaks, then rebuilds the object links that are stored
        /// only as IDs. The contract is resolved first because both item lookups search its Items;
        /// First throws InvalidOperationException if a stored item ID is no longer in the contract.
        /// </summary>
        public void Initialize()
        {
            State = Session.DBApp.LoadSingle<ContractJobFormState>();
            State.Breaks = Session.DBApp.LoadAll<ContractJobFormStateBreak>();

            if (!string.IsNullOrEmpty(State.ContNo))
            {
                State.Contract = contractHelper.GetContract(State.ContNo, true);
            }

            if (!string.IsNullOrEmpty(State.UserItemRecId))
            {
                State.UserItem =
                    State.Contract.Items.First(x => x.InspRECID == State.UserItemRecId);
            }

            if (!string.IsNullOrEmpty(State.OperatedItemRecId))
            {
                State.OperatedItem =
                    State.Contract.Items.First(x => x.InspRECID == State.OperatedItemRecId);
            }

            // Refreshed on every initialize so checklist notes use the current system option.
            Terms = GetTermsText();
        }

        /// <summary>
        /// Writes the single form record and the break list separately; breaks added by ToggleBreak
        /// are stored only when this runs.
        /// </summary>
        public void SaveState()
        {
            Session.DBApp.FlushSingle(State);
            Session.DBApp.Flush(State.Breaks);
        }

        public void RaiseFormStateChanged()
        {
            if (FormStateChanged != null)
            {
                FormStateChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Replaces State with a new object dated today, dropping all progress in memory; the
        /// stored copy is overwritten only at the next SaveState.
        /// </summary>
        public void Reset()
        {
            State = new ContractJobFormState();
            State.EntryDate = DateTime.Today;
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Starts a new job only when the contract, the user item or the day differs from the held
        /// state; otherwise the loaded progress is kept, so reopening the same job on the same day
        /// resumes where it stopped. If the contract or the user item cannot be found, the state
        /// stays freshly reset.
        /// </summary>
        public void InitialSetup(string contNo, string userItemRecId)
        {
            if (contNo != State.ContNo || userItemRecId != State.UserItemRecId || State.EntryDate != DateTime.Today)
            {
                Reset();
                var contract = contractHelper.GetContract(contNo);
                if (contract != null)
                {
                    var userItem = contract.Items.FirstOrDefault(x => x.InspRECID == userItemRecId);
                    if (userItem != null)
                    {
                        // The operated item is the user item's parent, matched through
                        // InspPARITEM; it stays null when the user item has no parent in this
                        // contract.
                        var operatedItem = contract.Items.FirstOrDefault(x => x.InspRECID == userItem.InspPARITEM);
                        State.ContNo = contNo;
                        State.UserItemRecId = userItemRecId;
                        State.Contract = contract;
                        State.UserItem = userItem;
                        State.OperatedItem = operatedItem;
                        State.State = ContractJobFormState.StateEnum.ContractLoaded;

                        if (operatedItem != null)
                        {
                            State.OperatedItemRecId = operatedItem.InspRECID;
                        }

                        // Primary user rule: on a contract lift the item with DriverFlag 2 is
                        // primary, otherwise DriverFlag 1 is. For example, a DriverFlag 1 user on
                        // a lift contract is a driver but not primary.
                        if (contract.ContractLift == 1)
                        {
                            if (userItem.DriverFlag == 2)
                            {
                                State.PrimaryUser = true;
                            }
                        }
                        else
                        {
                            if (userItem.DriverFlag == 1)
                            {
                                State.PrimaryUser = true;
                            }
                        }

                        // DriverUser depends on DriverFlag alone, whatever the contract type.
                        if (userItem.DriverFlag == 1)
                        {
                            State.DriverUser = true;
                        }

                        List<TimesheetParm> parms;
                        if (State.Contract.ContractLift == 1)
                        {
                            parms = GetContractLiftParms();
                        }
                        else
                        {
                            parms = timesheetHelper.GetTimesheetParms(userItem.TsNo);
                        }

                        // MinHours comes from the first parameter row; an empty parameter list
                        // leaves it unchanged.
                        if (parms.Any())
                        {
                            State.MinHours = parms[0].MinHours;
                        }
                    }
                }
            }

            // Raised on both paths so the form redraws even when the held state was kept.
            RaiseFormStateChanged();
        }

        /// <summary>
        /// A travel driver must complete the travel checklist first; anyone else goes straight to
        /// starting the journey to site.
        /// </summary>
        public virtual void StartProcess(bool travelDriver)
        {
            State.TravelDriver = travelDriver;
            if (State.TravelDriver)
            {
                State.State = ContractJobFormState.StateEnum.TravelChecklist;
            }
            else
            {
                State.State = ContractJobFormState.StateEnum.StartTravelOnsite;
            }

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Records the departure time; StopOnsiteTravel later pairs it with the arrival time in one
        /// travel action.
        /// </summary>
        public void StartOnsiteTravel()
        {
            State.OnsiteTravelStart = DateTime.Now;
            State.State = ContractJobFormState.StateEnum.StopTravelOnsite;
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Arrival branches three ways. The primary user must sign on site (Onsite, then
        /// SetOnSiteTime), a driver goes to the on-site checklist, and anyone else starts work at
        /// once, so OnSiteTime is set here only in that last case.
        /// </summary>
        public virtual void StopOnsiteTravel()
        {
            State.OnsiteTravelStop = DateTime.Now;
            if (State.PrimaryUser)
            {
                State.State = ContractJobFormState.StateEnum.Onsite;
            }
            else if (State.DriverUser)
            {
                State.State = ContractJobFormState.StateEnum.OnsiteChecklist;
            }
            else
            {
                State.State = ContractJobFormState.StateEnum.InProgress;
                State.OnSiteTime = DateTime.Now;
            }

            RaiseFormStateChanged();

            // The travel action has no signature, notes or photos and spans the recorded start and
            // stop times.
            CreateDriverItemAction(null, SignatureActionHelper.DriverSignatureDetails.DriverActionType.TravelOnSite, string.Empty, string.Empty, State.OnsiteTravelStart, State.OnsiteTravelStop);
        }

        public void StartOffsiteTravel()
        {
            State.OffsiteTravelStart = DateTime.Now;
            State.State = ContractJobFormState.StateEnum.StopTravelOffsite;
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Ends the day. The timesheet and the travel action are written while State still holds
        /// the job data, and only then does Reset discard it, so this order must be kept.
        /// </summary>
        public void StopOffsiteTravel()
        {
            State.OffsiteTravelStop = DateTime.Now;
            State.State = ContractJobFormState.StateEnum.DayComplete;
            SaveTimesheet();
            CreateDriverItemAction(
                null,
                SignatureActionHelper.DriverSignatureDetails.DriverActionType.TravelOffSite,
                string.Empty,
                string.Empty,
                State.OffsiteTravelStart,
                State.OffsiteTravelStop);
            // Reset already raises FormStateChanged; the next call raises it a second time for the
            // new, empty state.
            Reset();
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Used by the primary user after arriving. Without a captured on-site signature it warns
        /// and returns, leaving the step and the on-site time unchanged.
        /// </summary>
        public virtual void SetOnSiteTime()
        {
            if (!ValidateOnSiteSignature())
            {
                return;
            }

            State.OnSiteTime = DateTime.Now;
            if (State.DriverUser)
            {
                State.State = ContractJobFormState.StateEnum.OnsiteChecklist;
            }
            else
            {
                State.State = ContractJobFormState.StateEnum.InProgress;
            }

            // The InPlace action carries the on-site signature, with start and end both set to
            // now.
            CreateDriverItemAction(
                State.OnSiteSignature,
                SignatureActionHelper.DriverSignatureDetails.DriverActionType.InPlace,
                string.Empty,
                string.Empty,
                DateTime.Now,
                DateTime.Now);

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Returns false after raising a warning that the signature is required.
        /// </summary>
        public virtual bool ValidateOnSiteSignature()
        {
            if (State.OnSiteSignature == null)
            {
                var msg = string.Format(Strings.EntityRequired, Strings.Signature);
                RaiseShowMessage(ShowMessageEventArgs.MessageType.Warning, string.Empty, msg);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Marks leaving site and opens the timesheet step; the time is later sent as
        /// LastTimeOffSite.
        /// </summary>
        public void SetOffSiteTime()
        {
            State.OffSiteTime = DateTime.Now;
            State.State = ContractJobFormState.StateEnum.Timesheet;
            RaiseFormStateChanged();
        }

        /// <summary>
        /// After a valid timesheet, the primary user decides whether the job is complete; everyone
        /// else goes straight to choosing an off-site travel role.
        /// </summary>
        public virtual void CompleteTimesheet()
        {
            if (!ValidateTimesheet())
            {
                return;
            }

            if (State.PrimaryUser)
            {
                State.State = ContractJobFormState.StateEnum.CompleteJob;
            }
            else
            {
                State.State = ContractJobFormState.StateEnum.OffSiteTravelRole;
            }

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Either answer moves on to the off-site travel role; only the not-complete answer stores
        /// state at this point.
        /// </summary>
        public void CompleteJob(bool complete)
        {
            State.State = ContractJobFormState.StateEnum.OffSiteTravelRole;
            if (complete)
            {
                State.CompleteStatus = ContractJobFormState.CompleteEnum.Complete;
            }
            else
            {
                State.CompleteStatus = ContractJobFormState.CompleteEnum.NotComplete;
                SaveState();
            }

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Switches on State.OnABreak: while on a break, the last break in the list is closed with
        /// an end time; otherwise a new open break is appended. Last throws
        /// InvalidOperationException if the list is empty.
        /// </summary>
        public void ToggleBreak()
        {
            if (State.OnABreak)
            {
                var lastBreak = State.Breaks.Last();
                lastBreak.Complete = true;
                lastBreak.EndTime = DateTime.Now;
            }
            else
            {
                var newBreak = new ContractJobFormStateBreak();
                newBreak.StartTime = DateTime.Now;
                State.Breaks.Add(newBreak);
            }

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Returns only closed breaks, newest start first; an open break is left out until
        /// ToggleBreak closes it.
        /// </summary>
        public List<ContractJobFormStateBreak> GetBreaks()
        {
            return State.Breaks.Where(x => x.Complete).OrderByDescending(x => x.StartTime).ToList();
        }

        /// <summary>
        /// Checks in order: a result must be chosen, notes are needed only when defects were found,
        /// and a signature is always needed. The first failure warns and returns without changing
        /// the step. On success, a defect result also queues a defect mail and the action is
        /// recorded as a defect check.
        /// </summary>
        public void SaveTravelChecks()
        {
            if (State.TravelCheckResult == ContractJobFormState.CheckResultEnum.NoResult)
            {
                RaiseShowMessage(
                    ShowMessageEventArgs.MessageType.Warning,
                    string.Empty,
                    string.Format(Strings.EntityRequired, Strings.Result));
                return;
            }

            if (State.TravelCheckResult == ContractJobFormState.CheckResultEnum.Defects
                && string.IsNullOrEmpty(State.TravelCheckNotes))
            {
                RaiseShowMessage(
                    ShowMessageEventArgs.MessageType.Warning,
                    string.Empty,
                    string.Format(Strings.EntityRequired, Strings.Notes));
                return;
            }

            if (State.TravelCheckSignature == null)
            {
                RaiseShowMessage(
                    ShowMessageEventArgs.MessageType.Warning,
                    string.Empty,
                    string.Format(Strings.EntityRequired, Strings.Signature));
                return;
            }

            var actionType = SignatureActionHelper.DriverSignatureDetails.DriverActionType.UndertakingCheck;
            if (State.TravelCheckResult == ContractJobFormState.CheckResultEnum.Defects)
            {
                actionType = SignatureActionHelper.DriverSignatureDetails.DriverActionType.UndertakingCheckDefect;
                SendDefectMail(EmailType.Travel, State.TravelCheckNotes);
            }

            // The memo is the notes, a new line, then the terms text; photos under the travel
            // photo key are queued with the action.
            CreateDriverItemAction(State.TravelCheckSignature, actionType, State.TravelCheckNotes + Environment.NewLine + Terms, State.TravelCheckPhotoKey, DateTime.Now, DateTime.Now);

            // With defects the user goes to a recheck step instead of travelling; RecheckDefects
            // clears the checklist for another attempt.
            if (State.TravelCheckResult == ContractJobFormState.CheckResultEnum.Defects)
            {
                State.State = ContractJobFormState.StateEnum.TravelChecklistRecheck;
            }
            else
            {
                State.State = ContractJobFormState.StateEnum.StartTravelOnsite;
            }

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Same checks and outcomes as SaveTravelChecks, applied to the off-site travel fields; the
        /// defect mail uses the travel email type here as well.
        /// </summary>
        public void SaveOffSiteTravelChecks()
        {
            if (State.OffSiteTravelCheckResult == ContractJobFormState.CheckResultEnum.NoResult)
            {
                RaiseShowMessage(
                    ShowMessageEventArgs.MessageType.Warning,
                    string.Empty,
                    string.Format(Strings.EntityRequired, Strings.Result));
                return;
            }

            if (State.OffSiteTravelCheckResult == ContractJobFormState.CheckResultEnum.Defects
                && string.IsNullOrEmpty(State.OffSiteTravelCheckNotes))
            {
                RaiseShowMessage(
                    ShowMessageEventArgs.MessageType.Warning,
                    string.Empty,
                    string.Format(Strings.EntityRequired, Strings.Notes));
                return;
            }

            if (State.OffSiteTravelCheckSignature == null)
            {
                RaiseShowMessage(
                    ShowMessageEventArgs.MessageType.Warning,
                    string.Empty,
                    string.Format(Strings.EntityRequired, Strings.Signature));
                return;
            }

            var actionType = SignatureActionHelper.DriverSignatureDetails.DriverActionType.UndertakingCheck;
            if (State.OffSiteTravelCheckResult == ContractJobFormState.CheckResultEnum.Defects)
            {
                actionType = SignatureActionHelper.DriverSignatureDetails.DriverActionType.UndertakingCheckDefect;
                SendDefectMail(EmailType.Travel, State.OffSiteTravelCheckNotes);
            }

            CreateDriverItemAction(State.OffSiteTravelCheckSignature, actionType, State.OffSiteTravelCheckNotes + Environment.NewLine + Terms, State.OffSiteTravelCheckPhotoKey, DateTime.Now, DateTime.Now);

            if (State.OffSiteTravelCheckResult == ContractJobFormState.CheckResultEnum.Defects)
            {
                State.State = ContractJobFormState.StateEnum.OffSiteTravelChecklistRecheck;
            }
            else
            {
                State.State = ContractJobFormState.StateEnum.StartTravelOffsite;
            }

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Clears the checklist that the current recheck step belongs to and reopens it with a new
        /// photo key. Any state other than the two named rechecks is treated as the travel
        /// checklist recheck.
        /// </summary>
        public void RecheckDefects()
        {
            if (State.State == ContractJobFormState.StateEnum.OnsiteChecklistRecheck)
            {
                State.OnSiteCheckResult = ContractJobFormState.CheckResultEnum.NoResult;
                State.OnSiteCheckNotes = string.Empty;
                State.OnSiteCheckSignature = null;
                State.OnSiteCheckPhotoKey = Guid.NewGuid().ToString();
                State.State = ContractJobFormState.StateEnum.OnsiteChecklist;
            }
            else if (State.State == ContractJobFormState.StateEnum.OffSiteTravelChecklistRecheck)
            {
                State.OffSiteTravelCheckResult = ContractJobFormState.CheckResultEnum.NoResult;
                State.OffSiteTravelCheckNotes = string.Empty;
                State.OffSiteTravelCheckSignature = null;
                State.OffSiteTravelCheckPhotoKey = Guid.NewGuid().ToString();
                State.State = ContractJobFormState.StateEnum.OffSiteTravelChecklist;
            }
            else
            {
                State.TravelCheckResult = ContractJobFormState.CheckResultEnum.NoResult;
                State.TravelCheckNotes = string.Empty;
                State.TravelCheckSignature = null;
                State.TravelCheckPhotoKey = Guid.NewGuid().ToString();
                State.State = ContractJobFormState.StateEnum.TravelChecklist;
            }

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Same validation order as the travel checks. A defect-free on-site check is what starts
        /// work, so OnSiteTime is set only on that path.
        /// </summary>
        public void SaveOnSiteChecks()
        {
            if (State.OnSiteCheckResult == ContractJobFormState.CheckResultEnum.NoResult)
            {
                RaiseShowMessage(
                    ShowMessageEventArgs.MessageType.Warning,
                    string.Empty,
                    string.Format(Strings.EntityRequired, Strings.Result));
                return;
            }

            if (State.OnSiteCheckResult == ContractJobFormState.CheckResultEnum.Defects
                && string.IsNullOrEmpty(State.OnSiteCheckNotes))
            {
                RaiseShowMessage(
                    ShowMessageEventArgs.MessageType.Warning,
                    string.Empty,
                    string.Format(Strings.EntityRequired, Strings.Notes));
                return;
            }

            if (State.OnSiteCheckSignature == null)
            {
                RaiseShowMessage(
                    ShowMessageEventArgs.MessageType.Warning,
                    string.Empty,
                    string.Format(Strings.EntityRequired, Strings.Signature));
                return;
            }

            var actionType = SignatureActionHelper.DriverSignatureDetails.DriverActionType.OnSiteCheck;
            if (State.OnSiteCheckResult == ContractJobFormState.CheckResultEnum.Defects)
            {
                actionType = SignatureActionHelper.DriverSignatureDetails.DriverActionType.OnSiteCheckDefect;
                SendDefectMail(EmailType.OnSite, State.OnSiteCheckNotes);
            }

            CreateDriverItemAction(State.OnSiteCheckSignature, actionType, State.OnSiteCheckNotes + Environment.NewLine + Terms, State.OnSiteCheckPhotoKey, DateTime.Now, DateTime.Now);

            if (State.OnSiteCheckResult == ContractJobFormState.CheckResultEnum.Defects)
            {
                State.State = ContractJobFormState.StateEnum.OnsiteChecklistRecheck;
            }
            else
            {
                State.OnSiteTime = DateTime.Now;
                State.State = ContractJobFormState.StateEnum.InProgress;
            }

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Each signature setter only stores the bytes and redraws; validation happens when the
        /// checks are saved.
        /// </summary>
        public void UpdateTravelChecklistSignature(byte[] signature)
        {
            State.TravelCheckSignature = signature;
            RaiseFormStateChanged();
        }

        public void UpdateOnSiteChecklistSignature(byte[] signature)
        {
            State.OnSiteCheckSignature = signature;
            RaiseFormStateChanged();
        }

        public void UpdateOffSiteTravelChecklistSignature(byte[] signature)
        {
            State.OffSiteTravelCheckSignature = signature;
            RaiseFormStateChanged();
        }

        /// <summary>
        /// True maps to AllOk and false to Defects; neither sets NoResult back, which only
        /// RecheckDefects does.
        /// </summary>
        public void SetTravelDefects(bool ok)
        {
            if (ok)
            {
                State.TravelCheckResult = ContractJobFormState.CheckResultEnum.AllOk;
            }
            else
            {
                State.TravelCheckResult = ContractJobFormState.CheckResultEnum.Defects;
            }

            RaiseFormStateChanged();
        }

        public void SetOffSiteTravelDefects(bool ok)
        {
            if (ok)
            {
                State.OffSiteTravelCheckResult = ContractJobFormState.CheckResultEnum.AllOk;
            }
            else
            {
                State.OffSiteTravelCheckResult = ContractJobFormState.CheckResultEnum.Defects;
            }

            RaiseFormStateChanged();
        }

        public void SetOnSiteDefects(bool ok)
        {
            if (ok)
            {
                State.OnSiteCheckResult = ContractJobFormState.CheckResultEnum.AllOk;
            }
            else
            {
                State.OnSiteCheckResult = ContractJobFormState.CheckResultEnum.Defects;
            }

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Returns the photo key for the current checklist, creating it on the first request so
        /// later photos in the same checklist share it. Returns null when photos are not allowed in
        /// the current step.
        /// </summary>
        public string? SetPhotoKey()
        {
            string? ret = null;
            if (CheckAllowPhotos())
            {
                if (State.State == ContractJobFormState.StateEnum.TravelChecklist)
                {
                    if (string.IsNullOrEmpty(State.TravelCheckPhotoKey))
                    {
                        State.TravelCheckPhotoKey = Guid.NewGuid().ToString();
                    }

                    ret = State.TravelCheckPhotoKey;
                }
                else if (State.State == ContractJobFormState.StateEnum.OnsiteChecklist)
                {
                    if (string.IsNullOrEmpty(State.OnSiteCheckPhotoKey))
                    {
                        State.OnSiteCheckPhotoKey = Guid.NewGuid().ToString();
                    }

                    ret = State.OnSiteCheckPhotoKey;
                }
                else if (State.State == ContractJobFormState.StateEnum.OffSiteTravelChecklist)
                {
                    if (string.IsNullOrEmpty(State.OffSiteTravelCheckPhotoKey))
                    {
                        State.OffSiteTravelCheckPhotoKey = Guid.NewGuid().ToString();
                    }

                    ret = State.OffSiteTravelCheckPhotoKey;
                }
            }

            return ret;
        }

        /// <summary>
        /// Photos are offered only on the travel checklist and the on-site checklist.
        /// </summary>
        public bool CheckAllowPhotos()
        {
            return State.State == ContractJobFormState.StateEnum.OnsiteChecklist
                || State.State == ContractJobFormState.StateEnum.TravelChecklist;
        }

        /// <summary>
        /// Builds the list in a fixed order: the user's own item, the other employee items, the
        /// operated item's accessory tree, then every other top-level non-employee item, each
        /// followed by its accessory tree. An Initial state, or a user item missing from the
        /// contract, gives an empty list.
        /// </summary>
        public List<AdditionalContractItem> GetOtherContractItems()
        {
            var ret = new List<AdditionalContractItem>();

            if (State.State == ContractJobFormState.StateEnum.Initial)
            {
                return ret;
            }

            var employeeItem = State.Contract.Items.FirstOrDefault(x => x.InspRECID == State.UserItemRecId);
            if (employeeItem == null)
            {
                return ret;
            }

            ret.Add(new AdditionalContractItem(employeeItem.Description, employeeItem.SubGroup, employeeItem.SubGrpDesc));

            foreach (var otherEmployee in State.Contract.Items.Where(a => a.EmployeeFlag && a.InspRECID != State.UserItemRecId))
            {
                ret.Add(new AdditionalContractItem(otherEmployee.Description, otherEmployee.SubGroup, otherEmployee.SubGrpDesc));
            }

            if (State.OperatedItem != null)
            {
                foreach (var otherItem in GetAccessories(State.OperatedItem.InspRECID))
                {
                    ret.Add(otherItem);
                }
            }

            var otherItems = new List<AdditionalContractItem>();
            // Top-level items are those with no parent; the operated item is skipped here because
            // its accessories were already added above.
            var availableItems = State.Contract.Items.Where(x =>
                string.IsNullOrWhiteSpace(x.InspPARITEM) && x.EmployeeFlag == false);

            if (State.OperatedItem != null)
            {
                availableItems = availableItems.Where(x => x.InspRECID != State.OperatedItemRecId);
            }

            foreach (var dr in availableItems)
            {
                otherItems.Add(new AdditionalContractItem(dr.Description, dr.SubGroup, dr.SubGrpDesc));
                otherItems.AddRange(GetAccessories(dr.InspRECID));
            }

            ret.AddRange(otherItems);

            return ret;
        }

        /// <summary>
        /// Depth-first walk: each non-employee child of recID is added, then its own children, so
        /// an item's accessories follow it directly.
        /// </summary>
        private IEnumerable<AdditionalContractItem> GetAccessories(string recID)
        {
            var ret = new List<AdditionalContractItem>();

            foreach (var accessory in State.Contract.Items.Where(x => x.InspPARITEM == recID && !x.EmployeeFlag))
            {
                ret.Add(new AdditionalContractItem(accessory.Description, accessory.SubGroup, accessory.SubGrpDesc));
                ret.AddRange(GetAccessories(accessory.InspRECID));
            }

            return ret;
        }

        /// <summary>
        /// Relies on the numeric order of StateEnum. Going back from a step at or before the named
        /// one discards the job with Reset; from any later step nothing happens.
        /// </summary>
        public void NavigateBack()
        {
            if ((State.TravelDriver && State.State <= ContractJobFormState.StateEnum.StartTravelOnsite)
                || (!State.TravelDriver && State.State <= ContractJobFormState.StateEnum.TravelChecklist))
            {
                Reset();
            }
        }

        /// <summary>
        /// A driver must do the off-site travel checklist before leaving; a passenger starts the
        /// journey directly.
        /// </summary>
        public virtual void SetOffSiteTravelRole(bool driver)
        {
            if (driver)
            {
                State.State = ContractJobFormState.StateEnum.OffSiteTravelChecklist;
            }
            else
            {
                State.State = ContractJobFormState.StateEnum.StartTravelOffsite;
            }

            RaiseFormStateChanged();
        }

        /// <summary>
        /// Queues two timesheet transactions with the same hours. They differ in Type (0 and 1),
        /// each has its own dummy RecID, and both point at one shared Reference ID. The customer
        /// and operator signature actions are linked only to the Type 0 record.
        /// </summary>
        private void SaveTimesheet()
        {
            var jobComplete = State.CompleteStatus == ContractJobFormState.CompleteEnum.Complete;

            var slots = GetTimesheetSlots();

            var actionTimesheetRecId = Support.GetDummyRecId(Session.AppSettings.ProductType);

            for (var i = 0; i < 2; i++)
            {
                string timesheetRecId = Support.GetDummyRecId(Session.AppSettings.ProductType);
                var transaction = new Transaction(TransactionType.Timesheet);
                transaction.Parameters.Add(ParameterType.MobileRecID, State.UserItemRecId);
                transaction.Parameters.Add(ParameterType.Day, State.EntryDate);
                transaction.Parameters.Add(ParameterType.Hours1, slots[0]);
                transaction.Parameters.Add(ParameterType.Hours2, slots[1]);
                transaction.Parameters.Add(ParameterType.Hours3, slots[2]);
                transaction.Parameters.Add(ParameterType.Hours4, slots[3]);
                transaction.Parameters.Add(ParameterType.Hours5, slots[4]);
                transaction.Parameters.Add(ParameterType.Hours6, slots[5]);
                transaction.Parameters.Add(ParameterType.Username, Session.Userlicence.Username);
                // Slots 7 and 8 are always zero, since GetTimesheetSlots fills only six.
                transaction.Parameters.Add(ParameterType.Hours7, 0);
                transaction.Parameters.Add(ParameterType.Hours8, 0);
                transaction.Parameters.Add(ParameterType.JobComplete, jobComplete);
                transaction.Parameters.Add(ParameterType.Type, i);
                transaction.Parameters.Add(ParameterType.FirstTimeOnSite, State.OnSiteTime);
                transaction.Parameters.Add(ParameterType.LastTimeOffSite, State.OffSiteTime);
                transaction.Parameters.Add(ParameterType.FaultReportNo, string.Empty);
                transaction.Parameters.Add(ParameterType.TimesheetAutoCode, 0);
                transaction.Parameters.Add(ParameterType.TimesheetWebRef, string.Empty);
                transaction.Parameters.Add(ParameterType.RecID, timesheetRecId);
                transaction.Parameters.Add(ParameterType.Reference, actionTimesheetRecId);

                // Without an operated item the ItemNo parameter is still sent, as an empty string.
                if (State.OperatedItem != null)
                {
                    transaction.Parameters.Add(ParameterType.ItemNo, State.OperatedItem.ItemNo);
                }
                else
                {
                    transaction.Parameters.Add(ParameterType.ItemNo, string.Empty);
                }

                Session.SaveTransaction(transaction);

                if (i == 0)
                {
                    CreateTimesheetAction(
                        timesheetRecId,
                        SignatureActionHelper.TimesheetSignatureDetails.TimesheetEntryActionType.Customer,
                        State.CustomerTimesheetSignature,
                        State.CustomerTimesheetNotes,
                        string.Empty);

                    CreateTimesheetAction(
                        timesheetRecId,
                        SignatureActionHelper.TimesheetSignatureDetails.TimesheetEntryActionType.Operator,
                        State.OperatorTimesheetSignature,
                        State.OperatorTimesheetNotes,
                        string.Empty);
                }
            }
        }

        /// <summary>
        /// Splits the net worked hours across the day's four rate bands and adds break and travel
        /// hours as slots 5 and 6. With a contract lift standard of 8 hours (bands 8 and 16), 10
        /// worked hours and 1 break hour give 9 net, split as 8 then 1. The slots are then 8, 1, 0,
        /// 0, 1 and the travel hours.
        /// </summary>
        private double[] GetTimesheetSlots()
        {
            double[] slots = new double[6];
            List<TimesheetParm> parms;
            if (State.Contract.ContractLift == 1)
            {
                parms = GetContractLiftParms();
            }
            else
            {
                parms = timesheetHelper.GetTimesheetParms(State.UserItem.TsNo);
            }

            // DayOfWeek counts from Sunday as 0, so Monday maps to 0 and Sunday (-1) to 6. The
            // parameter list must therefore hold seven rows, starting with Monday.
            int day = (int)(State.EntryDate.DayOfWeek) - 1;
            if (day < 0)
            {
                day = 6;
            }

            TimesheetParm parm = parms[day];
            double hours = State.WorkHours - State.BreakHours;

            // The minimum is taken from the first row, not the day's row; for example, 4.5 net
            // hours with a minimum of 8 are booked as 8.
            if (hours < parms[0].MinHours)
            {
                hours = parms[0].MinHours;
            }

            double[] all = new double[] { parm.Hours1, parm.Hours2, parm.Hours3, parm.Hours4 };

            // Each band is filled up to its size before the next gets any; once the hours run out,
            // the remaining bands get 0.
            for (int i = 0; i < 4; i++)
            {
                if (hours > all[i])
                {
                    slots[i] = all[i];
                    hours -= all[i];
                }
                else
                {
                    slots[i] = hours;
                    hours = 0;
                }
            }

            // Hours beyond the four bands combined go back into the first band, so no worked time
            // is lost.
            if (hours > 0)
            {
                slots[0] += hours;
            }

            slots[4] = State.BreakHours;
            slots[5] = State.TravelHours;

            return slots;
        }

        /// <summary>
        /// A contract lift uses the same row for all seven days: the standard hours in band 1, the
        /// rest of a 24-hour day in band 2, and the standard hours as the minimum. For a standard
        /// of 8 this gives bands of 8 and 16 and a minimum of 8.
        /// </summary>
        private List<TimesheetParm> GetContractLiftParms()
        {
            var ret = new List<TimesheetParm>();
            for (var i = 1; i <= 7; i++)
            {
                var parm = new TimesheetParm();
                parm.Hours1 = State.Contract.ContractLiftStdHours;
                parm.Hours2 = 24 - parm.Hours1;
                parm.Hours3 = 0;
                parm.Hours4 = 0;
                parm.Hours5 = 0;
                parm.Hours6 = 0;
                parm.MinHours = parm.Hours1;
                parm.Day = i;
                ret.Add(parm);
            }

            return ret;
        }

        /// <summary>
        /// Throws when State is null. The hour checks run only when the corporate
        /// UpdateMobileTimesheet option is on, and a missing option chain counts as off. The
        /// operator signature is always required; the customer signature only for the primary user.
        /// </summary>
        protected bool ValidateTimesheet()
        {
            if (State is null)
            {
                throw new NullReferenceException(nameof(State));
            }

            if (Session?.ElsaRaUserOptionsCorporate?.UpdateMobileTimesheet ?? false)
            {
                if (State.WorkHours < 0)
                {
                    RaiseShowMessage(
                        ShowMessageEventArgs.MessageType.Warning,
                        string.Empty,
                        Strings.WorkedHoursMustBeGreaterThan0);
                    return false;
                }

                if (State.WorkHours - State.BreakHours < 0)
                {
                    RaiseShowMessage(
                        ShowMessageEventArgs.MessageType.Warning,
                        string.Empty,
                        Strings.BreaksMustBeLessThanHours);
                    return false;
                }
            }

            if (State.OperatorTimesheetSignature == null)
            {
                var msg = string.Format(Strings.EntityRequired, Strings.OperatorSignature);
                RaiseShowMessage(ShowMessageEventArgs.MessageType.Warning, string.Empty, msg);
                return false;
            }

            if (State.PrimaryUser && State.CustomerTimesheetSignature == null)
            {
                var msg = string.Format(Strings.EntityRequired, Strings.CustomerSignature);
                RaiseShowMessage(ShowMessageEventArgs.MessageType.Warning, string.Empty, msg);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void RaiseShowMessage(ShowMessageEventArgs.MessageType type, string title, string message)
        {
            if (ShowMessage != null)
            {
                ShowMessage(this, new ShowMessageEventArgs(type, title, message));
            }
        }

        /// <summary>
        /// Records one signature action for a timesheet record, with start and end both set to now.
        /// Then queues any photos under photoKey against the new action's mobile record ID.
        /// </summary>
        private void CreateTimesheetAction(string timesheetRecId, SignatureActionHelper.TimesheetSignatureDetails.TimesheetEntryActionType actionType, byte[]? signature, string memo, string? photoKey)
        {
            var actionDetails = new SignatureActionHelper.TimesheetSignatureDetails(signature, timesheetRecId, actionType, Session.Userlicence.Username, memo, DateTime.Now, DateTime.Now);

            var actionHelper = new SignatureActionHelper(Session);
            var mobileRecId = actionHelper.SaveSignatureMobileAction(actionDetails);
            SaveActionImages(mobileRecId, photoKey);
        }

        /// <summary>
        /// Records a driver action against the user item, tagged with the operated item's number
        /// when there is one. State.UserItem must be set, so this is only reached after a contract
        /// and user item were loaded.
        /// </summary>
        protected void CreateDriverItemAction(byte[]? signature, SignatureActionHelper.DriverSignatureDetails.DriverActionType actionType, string notes, string? photoKey, DateTime startTime, DateTime endTime)
        {
            var itemNo = State.OperatedItem != null ? State.OperatedItem.ItemNo : string.Empty;
            var actionDetails = new SignatureActionHelper.DriverSignatureDetails(
                signature,
                State.UserItem.InspRECID,
                actionType,
                Session.Userlicence.Username,
                notes,
                startTime,
                endTime,
                itemNo);
            var actionHelper = new SignatureActionHelper(Session);

            var mobileRecId = actionHelper.SaveSignatureMobileAction(actionDetails);
            SaveActionImages(mobileRecId, photoKey);
        }

        /// <summary>
        /// Loads each photo file and queues it as an image transaction linked to the action's
        /// mobile record ID and to the contract number; files that load as null are skipped. The
        /// second LoadImage argument is the inverse of the PreserveImages option.
        /// </summary>
        private void SaveActionImages(string mobileRecId, string? photoKey)
        {
            var images = Photo.GetPhotos(Session.DBData, photoKey, string.Empty);
            foreach (var eachImage in images)
            {
                var photoBinary = imageLoader.LoadImage(eachImage.FileName, !Session.MobileSystemOptions.PreserveImages);
                if (photoBinary != null)
                {
                    var trans = new Transaction(TransactionType.Image);
                    trans.Binary = photoBinary;
                    trans.Parameters.Add(ParameterType.ImageType, 1);
                    trans.Parameters.Add(ParameterType.FaultReportNo, State.ContNo);
                    trans.Parameters.Add(ParameterType.ActionNotes, eachImage.Notes);
                    trans.Parameters.Add(ParameterType.MobileRecID, mobileRecId);
                    Session.SaveTransaction(trans);
                }
            }

            // Photos are then deleted by the form state's Key, not by photoKey. The cast assumes
            // State derives from KeyedModelBase; otherwise reading Key throws
            // NullReferenceException.
            Photo.DeletePhotos(Session.DBData, (State as KeyedModelBase)!.Key);
        }

        /// <summary>
        /// Queues a mail transaction with the email type, the user item's number, the depot, the
        /// defect notes, the system email address, and the operated item's contract number or an
        /// empty string.
        /// </summary>
        private void SendDefectMail(EmailType emailType, string notes)
        {
            var trans = new Transaction(TransactionType.WriteMail);
            trans.Parameters.Add(ParameterType.Type, (int)emailType);
            trans.Parameters.Add(ParameterType.Reference, State.UserItem.ItemNo);
            trans.Parameters.Add(ParameterType.DepNo, Session.Depot);
            trans.Parameters.Add(ParameterType.ActionNotes, notes);

            if (State.OperatedItem != null)
            {
                trans.Parameters.Add(ParameterType.ContNo, State.OperatedItem.ContNo);
            }
            else
            {
                trans.Parameters.Add(ParameterType.ContNo, string.Empty);
            }

            trans.Parameters.Add(ParameterType.EMailTo, Session.MobileSystemOptions.SystemEmailTo);
            Session.SaveTransaction(trans);
        }

        /// <summary>
        /// Reads the options on every call; Initialize stores the result in Terms.
        /// </summary>
        public string GetTermsText()
        {
            return Session.MobileSystemOptions.ChecklistTerms;
        }

        /// <summary>
        /// Display row for the other-items list: a description plus a subgroup code and its
        /// description.
        /// </summary>
        public class AdditionalContractItem
        {
            public AdditionalContractItem(string itemDescription, string subGroup, string subGroupDescription)
            {
                ItemDescription = itemDescription;
                SubGroup = subGroup;
                SubGroupDescription = subGroupDescription;
            }

            public string ItemDescription { get; set; }

            public string SubGroup { get; set; }

            public string SubGroupDescription { get; set; }
        }
    }
}

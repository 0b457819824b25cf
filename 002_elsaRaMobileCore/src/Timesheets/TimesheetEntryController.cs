/*
 * Runs the timesheet entry flow for one contract line of a hire item: a checklist step, start and
 * stop times, a seven-day grid of hours, signatures, and final submission as transactions.
 * InitialSetup binds the controller to item, contract and contract-item record, builds the week
 * ending on the configured weekend day, loads existing hours and the item group's checklist, and
 * stores the item as the last one used. The stage moves to DefectTimesheet on StartTimesheet, Stop
 * after a saved defect check, DayComplete on StopTimesheet, TimesheetEntry via ShowTimesheet, and
 * WeekComplete once SaveTimesheet succeeds. Initialize and SaveState restore and persist the
 * state, with checklist and hours in their own tables and item and contract fetched again by key.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.DefectCheckList;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core;

namespace elsaRa.Mobile.Core.Timesheets
{
    /// <summary>
    /// State, Session, RaiseFormStateChanged, RaiseShowMessage, GetChecklist, PerformSaveDefect and
    /// signatureHelper are used here but declared in CheckListBaseController.
    /// </summary>
    public class TimesheetEntryController : CheckListBaseController<TimesheetEntryFormState>
    {
        private ItemHelper itemHelper;
        private ContractHelper contractHelper;
        private TimesheetHelper timesheetHelper;

        public TimesheetEntryController(Session session) : base (session)
        {
            this.itemHelper = ItemHelper.GetProductSpecificInstance(this.Session);
            this.contractHelper = new ContractHelper (this.Session);
            this.timesheetHelper = new TimesheetHelper(this.Session);
        }

        public void Initialize()
        {
            State = this.Session.DBApp.LoadSingle<TimesheetEntryFormState>();
            State.Checklist = this.Session.DBApp.LoadAll<ChecklistItem>();
            State.Hours = this.Session.DBApp.LoadAll<TimesheetEntryFormStateHours>();

            // Item and Contract carry [Ignore], so after a restart they are rebuilt from the
            // stored keys; an empty key means setup never completed and the lookup is skipped.
            if (!string.IsNullOrEmpty(State.ItemNo))
            {
                State.Item = itemHelper.LoadItemFromDb(State.ItemNo, StockItemEnums.SearchActive.Both, StockItemEnums.SearchUnique.Both, string.Empty, StockItemEnums.SearchType.X, string.Empty, StockItemIdentifierEnum.ItemNumber, string.Empty, false, false, false);
            }

            if (!string.IsNullOrEmpty(State.ContNo))
            {
                State.Contract = contractHelper.GetContract(State.ContNo, true);
            }
        }

        public void SaveState()
        {
            // Writes the same three parts Initialize reads, each to its own table.
            this.Session.DBApp.FlushSingle<TimesheetEntryFormState>(State);

            this.Session.DBApp.Flush<ChecklistItem>(State.Checklist);

            this.Session.DBApp.Flush<TimesheetEntryFormStateHours>(State.Hours);
        }

        public void Reset()
        {
            // The fresh state starts at Start with empty lists, empty notes and name, and Bonus
            // "0".
            State = new TimesheetEntryFormState();
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Returns true when the same contract line was already set up today, or when a full reload
        /// finds both the item and the record id on the contract; false otherwise.
        /// </summary>
        public bool InitialSetup(string itemNo, string contNo, string contItemRecId)
        {
            bool valid = false;

            // If the CIRecId is the same and the entry date is today then there is no need to reload the rest of the data
            if (contItemRecId == State.CIRecId && State.EntryDate == DateTime.Today)
            {
                // The short path leaves State untouched and raises no change event.
                valid = true;
            }
            else
            {
                // Reset wipes any previous entry and raises a change before the new data is
                // loaded.
                Reset();
                State.CIRecId = contItemRecId;
                State.Item = itemHelper.GetItem(itemNo);
                State.Contract = contractHelper.GetContract(contNo);
                // An unknown item or contract returns false before either is dereferenced.
                if (State.Item == null || State.Contract == null)
                {
                    RaiseFormStateChanged();
                    return false;
                }

                // Copying the keys back lets Initialize rebuild Item and Contract later.
                State.ItemNo = State.Item.ItemNo;
                State.ContNo = State.Contract.ContNo;

                // Order matters: LoadHours needs WeekStart from SetupDates and CIRecId from above,
                // and LoadChecklist reads Item.GrpCode.
                SetupDates();
                LoadHours();
                LoadChecklist(false);
                // The item is remembered even when the check below then returns false.
                SaveLastTimesheetItem(State.Item);

                // Check that the item is actually on the contract
                if (State.Item != null && State.Contract != null && State.Contract.Items.Where (x => x.ItemNo == itemNo).FirstOrDefault() != null
                    && State.Contract.Items.Any(x => x.InspRECID == contItemRecId))
                {
                    valid = true;
                }

                // Raised whether or not the check passed, so the screen shows the loaded data
                // either way.
                RaiseFormStateChanged();
            }

            return valid;
        }

        public void StartTimesheet()
        {
            // Local time from the device clock.
            State.StartTime = DateTime.Now;
            State.State = TimesheetEntryFormState.StateEnum.DefectTimesheet;

            RaiseFormStateChanged();
        }

        public void StopTimesheet()
        {
            State.StopTime = DateTime.Now;
            State.State = TimesheetEntryFormState.StateEnum.DayComplete;

            RaiseFormStateChanged();
        }

        public void UpdateOperatorSignature(byte[] signature)
        {
            State.OperatorSignature = signature;
            RaiseFormStateChanged();
        }

        public void UpdateCustomerSignature(byte[] signature)
        {
            State.CustomerSignature = signature;
            RaiseFormStateChanged();
        }

        public void SaveDefect()
        {
            // The stage advances and the signature is stored only when the base class reports the
            // defect check saved.
            if (PerformSaveDefect())
            {
                State.State = TimesheetEntryFormState.StateEnum.Stop;

                RaiseFormStateChanged();

                // Records the checklist signature under the logged-in user, with the checklist
                // notes and the current time for both timestamps.
                var signature = new SignatureActionHelper.TimesheetSignatureDetails (
                    State.ChecklistSignature,
                    State.CIRecId,
                    SignatureActionHelper.TimesheetSignatureDetails.TimesheetEntryActionType.Check,
                    this.Session.Userlicence.Username,
                    State.ChecklistNotes,
                    DateTime.Now,
                    DateTime.Now);

                signatureHelper.SaveSignatureMobileAction(signature);
            }
        }

        /// <summary>
        /// On failed validation a message is raised and nothing is written; on success transactions
        /// are stored before the stage becomes WeekComplete.
        /// </summary>
        public bool SaveTimesheet()
        {
            if (!ValidateSave())
            {
                return false;
            }

            CreateTransactions();

            State.State = TimesheetEntryFormState.StateEnum.WeekComplete;
            RaiseFormStateChanged();
            return true;
        }

        public void UpdateHours(string key, int slot, double value, string notes)
        {
            // An unknown key changes nothing and raises no event.
            var entry = State.Hours.FirstOrDefault(x => x.Key == key);

            if (entry != null)
            {
                // Slots outside 1–6 are ignored by SetHours and SetNotes, yet the change event
                // still fires.
                entry.SetHours (slot, value);
                entry.SetNotes (slot, notes);
                RaiseFormStateChanged();
            }
        }

        public void UpdateBonus(string bonus)
        {
            State.Bonus = bonus;
            RaiseFormStateChanged();
        }

        public void ShowTimesheet()
        {
            // Only the DayComplete stage moves on; in any other stage the call does nothing.
            if (State.State == TimesheetEntryFormState.StateEnum.DayComplete)
            {
                State.State = TimesheetEntryFormState.StateEnum.TimesheetEntry;
                RaiseFormStateChanged();
            }
        }

        private void SetupDates()
        {
            // Get weekend date for current date
            DateTime currentDateWeekEnd = GetWeekendDate(DateTime.Today, (DayOfWeek)this.Session.SystemOptions.Weekends);

            State.EntryDate = DateTime.Today;
            // The week is the seven days ending on the weekend date, so WeekStart + 6 is that
            // weekend day.
            State.WeekStart = currentDateWeekEnd.AddDays(-6);
        }

        private void CreateTransactions()
        {
            // The bonus goes on the first enabled day only; every other day sends 0. If hire began
            // on the week's fourth day, days one to three are disabled and day four carries the
            // bonus.
            bool firstGood = false;

            // One transaction per row, all seven days including disabled ones with zero hours; an
            // empty Hours list sends none.
            foreach (var item in State.Hours)
            {
                var tn = new Transaction(TransactionType.AddTimeSheetInformation);

                tn.Parameters.Add(ParameterType.CIRecID, State.CIRecId);
                tn.Parameters.Add(ParameterType.DateTime, item.Date);
                tn.Parameters.Add(ParameterType.Hours1, item.Hours1);
                tn.Parameters.Add(ParameterType.Hours2, item.Hours2);
                tn.Parameters.Add(ParameterType.Hours3, item.Hours3);
                tn.Parameters.Add(ParameterType.Hours4, item.Hours4);
                tn.Parameters.Add(ParameterType.Hours5, item.Hours5);
                tn.Parameters.Add(ParameterType.Hours6, item.Hours6);
                tn.Parameters.Add(ParameterType.Username, this.Session.Userlicence.Username);

                if (item.Enabled && !firstGood)
                {
                    tn.Parameters.Add(ParameterType.Bonus, State.Bonus);
                    firstGood = true;
                }
                else
                {
                    tn.Parameters.Add(ParameterType.Bonus, 0);
                }

                tn.Parameters.Add(ParameterType.PrintStatus, State.PTS);
                tn.Parameters.Add(ParameterType.BatchID, false);
                tn.Parameters.Add(ParameterType.StockNumber, State.ItemNo);

                // Save the transaction
                Session.SaveTransaction(tn);
            }

            // The customer signature is filed under the printed name and the operator signature
            // under an empty name, both with the checklist notes.
            var signature = new SignatureActionHelper.TimesheetSignatureDetails (
                State.CustomerSignature,
                State.CIRecId,
                SignatureActionHelper.TimesheetSignatureDetails.TimesheetEntryActionType.Signature,
                State.PrintedName,
                State.ChecklistNotes,
                DateTime.Now,
                DateTime.Now);

            signatureHelper.SaveSignatureMobileAction(signature);

            signature = new SignatureActionHelper.TimesheetSignatureDetails (
                State.OperatorSignature,
                State.CIRecId,
                SignatureActionHelper.TimesheetSignatureDetails.TimesheetEntryActionType.OperatorSig,
                string.Empty,
                State.ChecklistNotes,
                DateTime.Now,
                DateTime.Now);

            signatureHelper.SaveSignatureMobileAction(signature);
        }

        private bool ValidateSave()
        {
            // Checks run in order and stop at the first failure, so only one missing field is
            // reported at a time.
            if (string.IsNullOrEmpty(State.PrintedName))
            {
                string msg = string.Format(Strings.EntityRequired, Strings.PrintedName);
                RaiseShowMessage(msg);
                return false;
            }

            if (State.CustomerSignature == null)
            {
                string msg = string.Format(Strings.EntityRequired, Strings.CustomerSignature);
                RaiseShowMessage(msg);
                return false;
            }

            if (State.OperatorSignature == null)
            {
                string msg = string.Format(Strings.EntityRequired, Strings.OperatorSignature);
                RaiseShowMessage(msg);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the checklist from the item's group code, one entry per memo returned by
        /// GetChecklist.
        /// </summary>
        private void LoadChecklist(bool useOfflineData)
        {
            State.Checklist.Clear();
            var checklists = GetChecklist(State.Item.GrpCode, useOfflineData);
            foreach (var item in checklists)
            {
                State.Checklist.Add(new ChecklistItem(item.Memo));
            }
        }

        private void LoadHours()
        {
            // Find our ci item
            var ci = State.Contract.Items.FirstOrDefault(x => x.InspRECID == State.CIRecId);
            // With no matching contract line the hours are left as they were, which after Reset in
            // InitialSetup is an empty list.
            if (ci == null)
            {
                return;
            }

            // Load current hours
            var existingHours = timesheetHelper.GetTimesheetParms(ci.TsNo);

            // Clear out contract item hours ready to load
            State.Hours.Clear();

            DateTime hireDate = DateTime.MinValue;
            var con = State.Contract.Items.FirstOrDefault(x => x.InspRECID == State.CIRecId);
            if (con != null)
            {
                hireDate = con.HireDate;
            }

            for (int i = 0; i < 7; i++)
            {
                var hours = new TimesheetEntryFormStateHours();

                hours.Date = State.WeekStart.AddDays(i);

                // A day is editable and takes its stored hours only from the hire date through
                // today. With hire on Tuesday and today Thursday, Tuesday to Thursday are enabled
                // and the other days stay at zero hours with Enabled false.
                if ((hours.Date >= hireDate) && (hours.Date <= DateTime.Today))
                {
                    hours.Hours1 = existingHours[i].Hours1;
                    hours.Hours2 = existingHours[i].Hours2;
                    hours.Hours3 = existingHours[i].Hours3;
                    hours.Hours4 = existingHours[i].Hours4;
                    hours.Hours5 = existingHours[i].Hours5;
                    hours.Hours6 = existingHours[i].Hours6;
                    hours.Enabled = true;
                }

                State.Hours.Add(hours);
            }
        }

        private void SaveLastTimesheetItem(StockItem item)
        {
            // NewTimesheetController.Initialize reads these settings as its default item.
            this.Session.AppSettings.LastTimesheetItemNumber = item.ItemNo;
            this.Session.AppSettings.LastTimesheetItemDesc = item.Description;

            this.Session.DBApp.Save(this.Session.AppSettings);
        }

        /// <summary>
        /// Returns the first weekEndDay on or after date. For a Wednesday (3) and Saturday (6) the
        /// gap is 3, giving Saturday; for a Sunday weekend (0) the gap is −3, wrapped to 4, giving
        /// the following Sunday; on the weekend day itself the gap is 0 and date comes back
        /// unchanged.
        /// </summary>
        private DateTime GetWeekendDate(DateTime date, DayOfWeek weekEndDay)
        {
            var weekEnd = date;
            int weeksDayInt = ((int)weekEndDay) - ((int)date.DayOfWeek);
            if (weeksDayInt < 0) weeksDayInt += 7;
            weekEnd = weekEnd.AddDays(weeksDayInt);
            return weekEnd;
        }
    }
}

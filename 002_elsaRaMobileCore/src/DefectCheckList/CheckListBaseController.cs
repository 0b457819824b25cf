/*
 * Shared logic for defect checklist screens over a form state of type T: items are toggled,
 * annotated and signed in State, and each change raises FormStateChanged so the view can refresh.
 * Checklist templates for a group are refreshed from the server when online and are then read back
 * from the local database. Saving checks that items exist and a signature is present, then queues
 * one SaveDefectItem transaction per item; a missing signature is reported through ShowMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core.Models;

namespace elsaRa.Mobile.Core.DefectCheckList
{
    public abstract class CheckListBaseController<T> where T : ICheckListFormState
    {
        public event EventHandler<ShowMessageEventArgs> ShowMessage;
        public event EventHandler FormStateChanged;

        protected readonly SignatureActionHelper signatureHelper;

        /// <summary>
        /// A null session throws at once, so every later member can use Session without checks; the
        /// signature helper is built from the same session.
        /// </summary>
        public CheckListBaseController(Session session)
        {
            Session = session ?? throw new NullReferenceException(nameof(session));
            signatureHelper = new SignatureActionHelper(Session);
        }

        public Session Session { get; protected set; }

        public T State { get; set; }

        public void RaiseFormStateChanged()
        {
            if (FormStateChanged != null) {
                FormStateChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Unknown keys are ignored and no change event fires; with duplicate keys only the first
        /// match is flipped.
        /// </summary>
        public void ToggleChecklistItem(string key)
        {
            var checklistItem = State.Checklist.FirstOrDefault(x => x.Key == key);

            if (checklistItem != null) {
                checklistItem.Checked = !checklistItem.Checked;
                RaiseFormStateChanged();
            }
        }

        public void SetChecklistNotes(string targetKey, string notes)
        {
            var checkListItem = State.Checklist.FirstOrDefault(x => x.Key == targetKey);

            if (checkListItem != null) {
                checkListItem.Notes = notes;
                RaiseFormStateChanged();
            }
        }

        public void UpdateChecklistSignature(byte[] signature)
        {
            State.ChecklistSignature = signature;
            RaiseFormStateChanged();
        }

        protected void RaiseShowMessage(string message)
        {
            if (ShowMessage != null) {
                ShowMessage(this, new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Information, string.Empty, message));
            }
        }
        /// <summary>
        /// Returns false without saving if validation fails; otherwise every item, checked or not,
        /// becomes its own transaction, so a three-item list yields three transactions that share
        /// the form's entry date and record id.
        /// </summary>
        public bool PerformSaveDefect()
        {

            if (!ValidateDefect())
                return false;

            foreach (var checkListItem in State.Checklist)
                SaveDefectItem(checkListItem, State);

            
            return true;
        }

        /// <summary>
        /// When online and not forced offline, a successful server call replaces this group's local
        /// rows with the returned GrpCode and Memo values, and a failed call leaves the cached rows
        /// untouched. Either way the result is read back from the local table, so offline use
        /// returns the last cached list.
        /// </summary>
        protected List<ItemCheck> GetChecklist(string grpcode, bool useOfflineData)
        {
            if (Session.Online && !useOfflineData)
            {
                var transaction = new Transaction(TransactionType.GetItemCheck);
                transaction.Parameters.Add(ParameterType.GrpCode, grpcode);
                var result = Session.ExecuteTransaction(transaction);
                if (result.Success)
                {
                    Session.DBData.ExecuteNonQuery("Delete From ItemCheck Where GrpCode = ?", grpcode);
                    foreach (System.Data.DataRow dr in result.Data.Tables[0].Rows)
                    {
                        var item = new ItemCheck();
                        item.GrpCode = dr["GrpCode"].ToString();
                        item.Memo = dr["Memo"].ToString();

                        Session.DBData.Save(item);

                    }
                }
            }
            return Session.DBData.GetTable<ItemCheck>().Where(x => x.GrpCode == grpcode).ToList();
        }

        private bool ValidateDefect()
        {
            // An empty checklist fails without any message to the user, unlike the
            // missing-signature case.
            if (State.Checklist.Count == 0)
            {
                return false;
            }

            if (State.ChecklistSignature == null)
            {
                var errorMessage = string.Format(Strings.EntityRequired, Strings.Signature);
                RaiseShowMessage(errorMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The item text is sent as Memo alongside its checked flag and notes.
        /// </summary>
        private void SaveDefectItem(ChecklistItem checkListItem, ICheckListFormState State)
        {
            var transaction = new Transaction(TransactionType.SaveDefectItem);

            transaction.Parameters.Add(ParameterType.EntryDate, State.EntryDate);
            transaction.Parameters.Add(ParameterType.CIRecID, State.CIRecId);
            transaction.Parameters.Add(ParameterType.Memo, checkListItem.Text);
            transaction.Parameters.Add(ParameterType.Checked, checkListItem.Checked);
            transaction.Parameters.Add(ParameterType.Notes, checkListItem.Notes);

            
            Session.SaveTransaction(transaction);
        }

    }
}

/*
 * Drives the defect-on-delivery checklist form. It loads and persists the form state and its
 * checklist rows. It fills the checklist once from the group's item checks. On save, it marks the
 * form as done and records the signature and notes as a contract signature action.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.Core.DefectCheckList;
using elsaRa.Mobile.Core.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.Core.POD
{
    public class DefectDeliveryController : CheckListBaseController<DefectDeliveryFormState>
    {
        public DefectDeliveryController(Session session) : base(session)
        {
        }

        public void Initialize()
        {
            // The checklist rows are stored apart from the form state, so they are loaded in a
            // separate call and attached to the loaded state.
            this.State = this.Session.DBApp.LoadSingle<DefectDeliveryFormState>();
            this.State.Checklist = this.Session.DBApp.LoadAll<ChecklistItem>();
        }

        public void SaveState()
        {
            // The form state and its checklist are flushed separately, mirroring Initialize,
            // because the checklist is not part of the form state's own record.
            this.Session.DBApp.FlushSingle<DefectDeliveryFormState>(this.State);
            this.Session.DBApp.Flush<ChecklistItem>(this.State.Checklist);
        }

        public void Reset()
        {
            // A fresh checklist list is assigned because a new state does not create one, and
            // LoadChecklist reads its Count.
            this.State = new DefectDeliveryFormState();
            this.State.Checklist = new List<ChecklistItem>();
            this.RaiseFormStateChanged();
        }

        public void SaveDefect()
        {
            this.State.Checked = true;
            // The checklist is emptied before the signature is recorded, so a later LoadChecklist
            // will rebuild it from the group's checks.
            this.State.Checklist.Clear();
            this.State.State = DefectDeliveryFormState.StateEnum.Saved;
            this.RaiseFormStateChanged();

            // The signature bytes, contract number, current user's name and notes are wrapped as a
            // delivery-defect signature action, with the current time passed for both timestamps.
            SignatureActionHelper.ContractSignatureDetails header = new SignatureActionHelper.ContractSignatureDetails(this.State.ChecklistSignature, this.State.ContNo, SignatureActionHelper.ContractSignatureDetails.ContractActionType.DeliveryDefectSignature, this.Session.Userlicence.Username, this.State.ChecklistNotes, DateTime.Now, DateTime.Now, null, false, "", "", false, "");
            signatureHelper.SaveSignatureMobileAction(header);
        }

        public void LoadChecklist(bool useOfflineData)
        {
            // Rows are built only when the list is empty, so ticks already made survive repeated
            // calls; each fetched check's Memo becomes one new row.
            if (State.Checklist.Count == 0)
            {
                State.Checklist.Clear();

                List<ItemCheck> checks = GetChecklist(State.GrpCode, useOfflineData);

                foreach (ItemCheck itemCheck in checks)
                {
                    State.Checklist.Add(new ChecklistItem(itemCheck.Memo));
                }
            }
        }
    }
}

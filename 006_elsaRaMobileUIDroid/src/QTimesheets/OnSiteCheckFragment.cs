/*
 * Connects the shared check screen to the on-site checklist. Each override maps one base-class
 * hook to an on-site controller call or an on-site State field. As a result, defects, saving,
 * notes, signature, result and the editable or recheck decisions all act on the on-site check
 * only.
 */
using elsaRa.Mobile.Core.QTimesheets;
using Android.Views;

namespace elsaRa.Mobile.UI.Droid.QTimesheets
{
	class OnSiteCheckFragment : CheckFragment
	{
        protected override void SetDefects(bool ok)
        {
            Controller.SetOnSiteDefects(ok);
        }

        protected override void SaveCheck()
        {
            Controller.SaveOnSiteChecks();
        }

        protected override void UpdateState()
        {
            // Copies the notes box text into State unchanged, and GetNotes reads that same field
            // back.
            Controller.State.OnSiteCheckNotes = TxtNotes.Text;
        }

        protected override void UpdateSignature(byte[] signature)
        {
            // Unlike the notes in UpdateState, the signature goes through a controller method
            // instead of being set on State directly.
            Controller.UpdateOnSiteChecklistSignature(signature);
        }

        protected override byte[] GetSignature()
        {
            return Controller.State.OnSiteCheckSignature;
        }

        /// <summary>
        /// Only the OnsiteChecklist state unlocks editing. OnsiteChecklistRecheck leaves the screen read-only
        /// and offers the recheck instead.
        /// </summary>
        protected override bool CheckReadonly()
        {
            return Controller.State.State != ContractJobFormState.StateEnum.OnsiteChecklist;
        }

        /// <summary>
        /// True only in OnsiteChecklistRecheck.
        /// </summary>
        protected override bool CheckShowRecheck()
        {
            return Controller.State.State == ContractJobFormState.StateEnum.OnsiteChecklistRecheck;
        }

        protected override string GetNotes()
        {
            return Controller.State.OnSiteCheckNotes;
        }

        protected override ContractJobFormState.CheckResultEnum GetCheckResult()
        {
            return Controller.State.OnSiteCheckResult;
        }
	}
}

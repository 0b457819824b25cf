/*
 * Connects the shared check screen to the travel checklist. Each base-class hook is routed to a
 * travel-specific controller call or a travel State field. So defects, saving, notes, signature,
 * result and the editable or recheck decisions all act on the travel check and no other.
 */
using elsaRa.Mobile.Core.QTimesheets;
using Android.Views;

namespace elsaRa.Mobile.UI.Droid.QTimesheets
{
	class TravelCheckFragment : CheckFragment
	{
        protected override void SetDefects(bool ok)
        {
            Controller.SetTravelDefects(ok);
        }

        protected override void SaveCheck()
        {
            Controller.SaveTravelChecks();
        }

        protected override void UpdateState()
        {
            // Stores the notes box text in State as is, and GetNotes returns the same field to the
            // base class.
            Controller.State.TravelCheckNotes = TxtNotes.Text;
        }

        protected override void UpdateSignature(byte[] signature)
        {
            // Hands the signature bytes to the controller instead of writing State itself, while
            // GetSignature reads State directly.
            Controller.UpdateTravelChecklistSignature(signature);
        }

        protected override byte[] GetSignature()
        {
            return Controller.State.TravelCheckSignature;
        }

        /// <summary>
        /// Only the TravelChecklist state unlocks editing. TravelChecklistRecheck leaves the screen read-only
        /// and shows the recheck.
        /// </summary>
        protected override bool CheckReadonly()
        {
            return Controller.State.State != ContractJobFormState.StateEnum.TravelChecklist;
        }

        /// <summary>
        /// True only in TravelChecklistRecheck.
        /// </summary>
        protected override bool CheckShowRecheck()
        {
            return Controller.State.State == ContractJobFormState.StateEnum.TravelChecklistRecheck;
        }

        protected override string GetNotes()
        {
            return Controller.State.TravelCheckNotes;
        }

        protected override ContractJobFormState.CheckResultEnum GetCheckResult()
        {
            return Controller.State.TravelCheckResult;
        }
	}
}

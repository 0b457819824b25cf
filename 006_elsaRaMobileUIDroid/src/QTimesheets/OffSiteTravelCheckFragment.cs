using elsaRa.Mobile.Core.QTimesheets;
using Android.Views;

namespace elsaRa.Mobile.UI.Droid.QTimesheets
{
	/// <summary>
	/// Binds the shared check screen to the off-site travel fields and actions, so the notes,
	/// signature and result stay separate from the other stages.
	/// </summary>
	class OffSiteTravelCheckFragment : CheckFragment
	{
        protected override void SetDefects(bool ok)
        {
            Controller.SetOffSiteTravelDefects(ok);
        }

        protected override void SaveCheck()
        {
            Controller.SaveOffSiteTravelChecks();
        }

        /// <summary>
        /// Copies the typed notes into the shared state before it is used elsewhere.
        /// </summary>
        protected override void UpdateState()
        {
            Controller.State.OffSiteTravelCheckNotes = TxtNotes.Text;
        }

        protected override void UpdateSignature(byte[] signature)
        {
            Controller.UpdateOffSiteTravelChecklistSignature(signature);
        }

        protected override byte[] GetSignature()
        {
            return Controller.State.OffSiteTravelCheckSignature;
        }

        /// <summary>
        /// Editable only in the OffSiteTravelChecklist state. Every other state, including
        /// OffSiteTravelChecklistRecheck, shows the screen read-only.
        /// </summary>
        protected override bool CheckReadonly()
        {
            return Controller.State.State != ContractJobFormState.StateEnum.OffSiteTravelChecklist;
        }

        /// <summary>
        /// Shown only in OffSiteTravelChecklistRecheck, which is a different state from the one that unlocks
        /// editing.
        /// </summary>
        protected override bool CheckShowRecheck()
        {
            return Controller.State.State == ContractJobFormState.StateEnum.OffSiteTravelChecklistRecheck;
        }

        protected override string GetNotes()
        {
            return Controller.State.OffSiteTravelCheckNotes;
        }

        protected override ContractJobFormState.CheckResultEnum GetCheckResult()
        {
            return Controller.State.OffSiteTravelCheckResult;
        }
	}
}

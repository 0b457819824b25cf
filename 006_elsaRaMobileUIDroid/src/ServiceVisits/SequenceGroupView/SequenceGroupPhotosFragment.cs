/*
 * Specializes the shared photo fragment for a sequence group, making photos editable or read-only
 * from the group state.
 */
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.UI.Droid.PhotoCapture;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView
{
    internal class SequenceGroupPhotosFragment : PhotosFragmentBase<SequenceGroupController, SequenceGroupFormState>
    {
        public override string NewImageFileFormat { get { return "Route Sequence Group-{0}.jpg"; } }

        /// <summary>
        /// AddingInformation makes photos editable and Complete makes them read-only; any other
        /// state keeps the previous readOnly value before the base redraws.
        /// </summary>
        protected override void UpdateForm()
        {
            switch (controller.State.State)
            {
                case SequenceGroupFormState.StateEnum.AddingInformation:
                    readOnly = false;
                    break;
                case SequenceGroupFormState.StateEnum.Complete:
                    readOnly = true;
                    break;
            }

            base.UpdateForm();
        }
    }
}

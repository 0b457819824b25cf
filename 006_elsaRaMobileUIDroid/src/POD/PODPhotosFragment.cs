using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.UI.Droid.PhotoCapture;

namespace elsaRa.Mobile.UI.Droid.POD
{
    /// <summary>
    /// Photos of the POD as a whole (not of an item); locked once the POD is signed.
    /// </summary>
    internal class PODPhotosFragment : PhotosFragmentBase<PODController, PODFormState>
    {
        public override string NewImageFileFormat { get { return "POD-{0}.jpg"; } }

        protected override void UpdateForm()
        {
            readOnly = controller.State.State != PODFormState.StateEnum.PODLoaded;
            base.UpdateForm();
        }
    }
}

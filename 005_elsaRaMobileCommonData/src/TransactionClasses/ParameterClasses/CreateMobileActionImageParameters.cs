/*
 * An immutable pair of image bytes and notes set in the constructor; the array is kept by
 * reference, not copied.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CreateMobileActionImageParameters
    {
        public CreateMobileActionImageParameters(byte[] image, string notes)
        {
            Image = image;
            Notes = notes;
        }

        public byte[] Image { get; }
        public string Notes { get; }
    }
}

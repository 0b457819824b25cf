/*
 * Holds raw image bytes with notes; the subclass adds the RecId of a parent record.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class PhotoDTO
    {
        public byte[] ImageData { get; set; }
        public string Notes { get; set; }
    }

    public class PhotoDTOWithParent : PhotoDTO
    {
        public string ParentRecId { get; set; }
    }
}

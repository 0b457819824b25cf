/*
 * Pairs a stored image file name with an integer ProofOfDelId.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class ProofOfDelImage : ModelBase
    {
        public int ProofOfDelId { get; set; }

        public string Filename { get; set; }
    }
}

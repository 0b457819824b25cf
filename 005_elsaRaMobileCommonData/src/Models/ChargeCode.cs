/*
 * A plain code-and-description pair that does not derive from ModelBase.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class ChargeCode
    {
        public string Code { get; set; }

        public string Description { get; set; }
    }
}

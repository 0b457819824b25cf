/*
 * Holds an ImageServer and ImageDatabase name pair as two settable strings.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class MobileImageServerDTO
    {
        public string ImageServer { get; set; }
        public string ImageDatabase { get; set; }
    }
}

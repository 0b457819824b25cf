/*
 * Sub-group code with its image count and customer-equipment flag.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class DownloadSubGroupResult
    {
        public string Code { get; set; }
        public int Mobileimages { get; set; }
        public byte CustomerEquipment { get; set; }
    }
}

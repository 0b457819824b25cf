/*
 * Result of a file upload: a URL or exception text.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class AWSUploadResult
    {
        public string fileUrl { get; set; }

        public string fileException { get; set; }
    }
}

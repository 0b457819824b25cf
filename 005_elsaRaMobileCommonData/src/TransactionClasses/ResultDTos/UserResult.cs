/*
 * Holds a UserName, its GroupName and a GrpOptions flag.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class UserResult
    {
        public string UserName { get; set; }
        public string GroupName { get; set; }
        public bool GrpOptions { get; set; }
    }
}

/*
 * Carries item, user, depot, test and job or contract identifiers, plus three item description
 * lines, for an extended test definition request. All fields are plain settable values without
 * defaults.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class SendExtendedTestDefParameters
    {
        public string JobItemRecid { get; set; }
        public string Itemno { get; set; }
        public string Username { get; set; }
        public string Depot { get; set; }
        public string TestResRecId { get; set; }
        public string TestCode { get; set; }
        public bool FromJob { get; set; }
        public string JobNo { get; set; }
        public string ContNo { get; set; }

        public string ItemDesc1 { get; set; }
        public string ItemDesc2 { get; set; }
        public string ItemDesc3 { get; set; }
    }
}

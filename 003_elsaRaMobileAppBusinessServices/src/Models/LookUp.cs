/*
 * Holds an account code and name with default customer and service mobile emails, as a data model
 * deriving from ModelBase.
 */
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class LookUp : CommonData.Models.ModelBase
    {
        public string ACCT { get; set; }
        public string NAME { get; set; }
        public string CustomerDefaultMobileEmail { get; set; }
        public string ServiceDefaultMobileEmail { get; set; }
        public LookUp()
        {
            
        }
    }
}

/*
 * Stored labour amount held as a double, with a recharge flag.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class Labour : ModelBase
    {
        public double LabourValue { get; set; }
        public bool Recharge { get; set; }
    }
}

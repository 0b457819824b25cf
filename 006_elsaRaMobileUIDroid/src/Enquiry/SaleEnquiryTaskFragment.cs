/*
 * Holds the SaleEnquiryController under a fixed tag so SaleEnquiryActivity can find and reuse it.
 */
using elsaRa.Mobile.Core.Enquiry;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Enquiry
{
    internal class SaleEnquiryTaskFragment : TaskFragment
    {
        public const string FragmentTag = "SaleEnquiryTaskFragment";

        public SaleEnquiryController Controller { get; set; }
    }
}

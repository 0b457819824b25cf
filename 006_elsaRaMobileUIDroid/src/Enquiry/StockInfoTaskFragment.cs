using elsaRa.Mobile.Core.Enquiry;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Enquiry
{
    /// <summary>
    /// Keeps the stock info controller across activity recreation, so a loaded item survives a
    /// configuration change.
    /// </summary>
    internal class StockInfoTaskFragment : TaskFragment
    {
        public const string FragmentTag = "StockInfoTaskFragment";

        public StockInfoController Controller { get; set; }
    }
}

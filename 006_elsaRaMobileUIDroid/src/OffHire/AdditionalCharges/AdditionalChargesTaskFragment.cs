using elsaRa.Mobile.AppBusinessServices.OffHire.AdditionalCharges;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.OffHire.AdditionalCharges
{
    /// <summary>
    /// Retained holder of the additional charge controller; adding an item runs in the background.
    /// </summary>
    class AdditionalChargesTaskFragment : TaskFragment
    {
        internal AdditionalChargeController Controller { get; set; }

        /// <summary>
        /// Adds the found item to the list, skipping the stock check when overrideShortage is set.
        /// </summary>
        internal void AddItem(bool overrideShortage)
        {
            ExecuteGenericTask(() => Controller.AddAdditionalChargeToList(overrideShortage));
        }
    }
}

namespace elsaRa.Mobile.UI.Droid.Allocation
{
    /// <summary>
    /// Enums of the allocation screens.
    /// </summary>
    static class Enums
    {
        /// <summary>
        /// Passed as an int under GroupActivityBase.AllocationTypeKey.
        /// </summary>
        public enum AllocationType
        {
            HireAllocation = 1,
            SalesAllocation = 2
        }
    }
}

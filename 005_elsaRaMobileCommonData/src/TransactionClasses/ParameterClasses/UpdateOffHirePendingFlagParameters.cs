using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Parameters passed to the UpdateOffHirePendingFlag method
    /// </summary>
    public class UpdateOffHirePendingFlagParameters
    {
        /// <summary>
        /// List of RecIds of Journey Items that are to be set as offhire pending
        /// </summary>
        public List<string> DropOffJrnItemRecIds { get; set; }

        /// <summary>
        /// id of journey being update
        /// </summary>
        public string JourneyNumber { get; set; }
    }
}

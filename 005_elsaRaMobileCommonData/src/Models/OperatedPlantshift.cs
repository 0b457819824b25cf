/*
 * A shift record linking a contract and a plant contract item, with its start and end times kept
 * as strings.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class OperatedPlantshift
    {
        #region Properties

        public string RecId { get; set; }

        public string ContractRecId { get; set; }

        public string PlantContItemRecId { get; set; }

        /// <summary>
        /// Nullable, so a shift may have no id.
        /// </summary>
        public decimal? ShiftId { get; set; }

        public string EndTime { get; set; }

        public string StartTime { get; set; }

        #endregion Properties
    }
}

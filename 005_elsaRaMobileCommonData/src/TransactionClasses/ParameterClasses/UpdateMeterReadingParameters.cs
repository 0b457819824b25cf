using System;
using System.Linq;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Parameter for transaction.updatemeter elsaRa.Mobile.CommonData.TransactionClasses.TransactionSharedProcedures.UpdateMeterReading.
    /// </summary>
    public class UpdateMeterReadingParameters
    {
        /// <summary>
        /// Item no.
        /// </summary>
        public string Itemno { get; set; }
        /// <summary>
        /// New meter reading value.
        /// </summary>
        public decimal NewMeterReading { get; set; }
        /// <summary>
        /// Username of the logged in user.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Flag to determine if should update last ser date.
        /// </summary>
        public bool UpdateLastSerDate { get; set; }
        /// <summary>
        /// Date of meter reading.
        /// </summary>
        public DateTime MeterReadingDate { get; set; }
        /// <summary>
        /// Container number if known.
        /// </summary>
        public string ContNo { get; set; }
        /// <summary>
        /// CI record id.
        /// </summary>
        public string CIRecId { get; set; }
        /// <summary>
        /// Flag to determine where the update meter reading request came from.
        /// 1 - From Services app
        /// 2 - From LoL app
        /// 3 - From Workshop app
        /// 4 - From Reservation app
        /// </summary>
        public int Source { get; set; }

        /// <summary>
        /// Indicates that the method is executing from the Meter Reading/Services screen so that the database can update both MeterReading and LastSerDate
        /// </summary>
        public bool UpdateServiceInfo { get; set; }
        /// <summary>
        /// Indicates whether the Trip NoteId field of the stockitem table should be resetted or not
        /// </summary>
        public bool ResetTripMeter { get; set; }
        /// <summary>
        /// When doing a restore of workshop jobs with with workshop 4.14, flag to determine if the value must be
        /// saved as WOP Machine Timers Complete Date. If False, will always be saved to LastSerDate as per all other
        /// apps
        /// </summary>
        public bool CompleteWOP { get; set; }
        /// <summary>
        /// Update the meter flag in container info table, is called directly setting container info Contmeter flag if secondary meter is being changed in the Update Meter screen.
        /// </summary>
        public bool UpdateCIMeterFlag { get; set; }
        /// <summary>
        /// JIRecID and ServiceTypeCode default to empty strings rather than null, unlike the other
        /// string fields in this class.
        /// </summary>
        public string JIRecID { get; set; } = string.Empty;
        public string ServiceTypeCode { get; set; } = string.Empty;
    }
}

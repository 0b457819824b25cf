/*
 * Holds the wizard's state for one job item: descriptive columns, charge code, meter readings,
 * labour, and the timer fields that JobWizardLabourCalculator updates. Each instance builds its
 * own calculator bound to itself, so timer calls change this item. Pauses, ListOfLabour and
 * SupplierRecalls are marked Ignore and are not columns. Pauses reach storage only as JSON text in
 * SerializedPauses.
 */
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class JobWizardFormStateItem : ModelBase
    {
        [Ignore]
        public List<Labour> ListOfLabour { get; set; } = new List<Labour>();
        /// <summary>
        /// The ListOfLabour initializer runs before this body. Pauses starts as an empty list and
        /// SerializedPauses as an empty string, which DeSerializePauses turns back into an empty
        /// list.
        /// </summary>
        public JobWizardFormStateItem()
        {
            Pauses = new List<TimeSpan>();

            SerializedPauses = string.Empty;

            LabourCalculator = new JobWizardLabourCalculator(this);
        }

        [Collation("nocase")]
        public string TypeName { get; set; }

        [Collation("nocase")]
        public string ManualStatusName { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string Details { get; set; }

        [Collation("nocase")]
        public string Memo { get; set; }

        [Collation("nocase")]
        public string ItemDesc { get; set; }

        [Collation("nocase")]
        public string InspRecId { get; set; }

        [Collation("nocase")]
        public string ChargeCode { get; set; }

        [Collation("nocase")]
        public string ChargeCodeName { get; set; }

        public bool Complete { get; set; }

        public string SerializedListOfLabour { get; set; }

        public double Labour { get; set; }

        public bool RechargeLabour { get; set; }

        public bool Metered { get; set; }

        public double MeterInitial { get; set; }

        public double MeterReading { get; set; }

        public WorksOrderItem.TypeEnum Type { get; set; }

        [Ignore]
        public List<SupplierRecallDTO> SupplierRecalls { get; set; } = new List<SupplierRecallDTO>();

        #region Labour Calculations

        /// <summary>
        /// Getter-only and ignored by SQLite, so it is set only here in the constructor and rebuilt
        /// for every loaded instance.
        /// </summary>
        [Ignore]
        public JobWizardLabourCalculator LabourCalculator { get; }

        public DateTime? LabourStartTime { get; set; }

        public DateTime? LabourEndTime { get; set; }

        public DateTime? PauseStartTime { get; set; }

        /// <summary>
        /// Call JobWizardLabourCalculator.SerializePauses before saving and DeSerializePauses after
        /// loading. Otherwise Pauses and this text no longer match.
        /// </summary>
        public string SerializedPauses { get; set; }

        [Ignore]
        public List<TimeSpan> Pauses { get; set; }

        public TimeSpan LabourTime { get; set; }

        public bool EnableLabourEdit { get; set; }

        public bool EnablePause { get; set; }

        public bool EnableStop { get; set; }

        public bool LabourPaused { get; set; }

        public bool LabourCompleted { get; set; }

        #endregion

    }
}

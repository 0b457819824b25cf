/*
 * Describes one past job on an item, with dates, intervals, meter, labour and job details.
 * PeriodName, StatusName and JobItemTypeName each turn one of its enum fields into display text
 * taken from Strings, falling back to the literal "Unknown" for any value their switch does not
 * list. Those three, and Photos, are marked Ignore, so they are not table columns, and the three
 * names are worked out again on every read.
 */
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using SQLite;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    public class WorksOrderHistoryItem : ModelBase
    {
        /// <summary>
        /// Numbered by position from None 0 to MilesUsage12Months 5; Period holds one of these and
        /// selects the text PeriodName returns.
        /// </summary>
        public enum PeriodType
        {
            None,
            DaysLapsed,
            DaysUsage,
            HoursUsage,
            MilesUsage,
            MilesUsage12Months
        }
        /// <summary>
        /// LastServiced and JobItemDate are non-nullable, so an unset date reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime LastServiced { get; set; }
        public decimal Interval { get; set; }
        public decimal LastInterval { get; set; }
        public string STCode { get; set; }
        /// <summary>
        /// JobItemType and Status use the corporate enums from WorkshopJobEnums and are stored by
        /// number like the other enum fields.
        /// </summary>
        public WorkshopJobEnums.CorporateJobItemType JobItemType { get; set; }
        public WorkshopJobEnums.CorporateJobHdrStatus Status { get; set; }
        public PeriodType Period { get; set; }

        public string JobNo { get; set; }
        public string Description { get; set; }
        public string JobRecId { get; set; }
        public string ServiceTypeCode { get; set; }
        public string ServiceTypeDescription { get; set; }
        public string JobSite { get; set; }
        public decimal Meter { get; set; }
        public decimal Labour { get; set; }
        public string Mechanic { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Parts is a single string, not a list of allocation rows.
        /// </summary>
        public string Parts { get; set; }
        public string TestCode { get; set; }
        public string JobItemRecid { get; set; }
        public DateTime JobItemDate { get; set; }
        [Ignore]
        public List<PhotoDTO> Photos { get; set; }
        [Ignore]
        public string PeriodName
        {
            // Recomputed on each read with nothing cached, so it always matches the current
            // Period.
            get
            {
                // The empty start value is always replaced, since every branch below assigns str.
                string str = string.Empty;
                // All six PeriodType members have a case, so default is reached only when Period
                // holds a number outside 0 to 5, for example (PeriodType)7, which gives "Unknown";
                // HoursUsage (3) returns Strings.HoursUsage.
                switch (Period)
                {
                    case PeriodType.None:
                        str = Strings.None;
                        break;
                    case PeriodType.DaysLapsed:
                        str = Strings.DaysLapsed;
                        break;
                    case PeriodType.DaysUsage:
                        str = Strings.DaysUsage;
                        break;
                    case PeriodType.HoursUsage:
                        str = Strings.HoursUsage;
                        break;
                    case PeriodType.MilesUsage:
                        str = Strings.MilesUsage;
                        break;
                    case PeriodType.MilesUsage12Months:
                        str = Strings.MilesUsage12Months;
                        break;
                    default:
                        // Fixed text, not drawn from Strings like the other branches.
                        str = "Unknown";
                        break;
                }


                return str;
            }
        }

        [Ignore]
        public string StatusName
        {
            get
            {
                string statusName = string.Empty;
                // Ten header statuses have text; any value without a case below falls to
                // "Unknown", so a status with no case here never gets its own text.
                switch (Status)
                {
                    case WorkshopJobEnums.CorporateJobHdrStatus.Estimate:
                        statusName = Strings.Estimate;
                        break;
                    case WorkshopJobEnums.CorporateJobHdrStatus.Entered:
                        statusName = Strings.Entered;
                        break;
                    case WorkshopJobEnums.CorporateJobHdrStatus.Authorised:
                        statusName = Strings.Authorised;
                        break;
                    case WorkshopJobEnums.CorporateJobHdrStatus.WaitingParts:
                        statusName = Strings.WaitingParts;
                        break;
                    case WorkshopJobEnums.CorporateJobHdrStatus.WorkInProgress:
                        statusName = Strings.WorkInProgress;
                        break;
                    case WorkshopJobEnums.CorporateJobHdrStatus.WaitingReturn:
                        statusName = Strings.WaitingReturn;
                        break;
                    case WorkshopJobEnums.CorporateJobHdrStatus.WaitingPricing:
                        statusName = Strings.WaitingPricing;
                        break;
                    case WorkshopJobEnums.CorporateJobHdrStatus.WaitingInvoice:
                        statusName = Strings.WaitingInvoice;
                        break;
                    case WorkshopJobEnums.CorporateJobHdrStatus.Complete:
                        statusName = Strings.Complete;
                        break;
                    case WorkshopJobEnums.CorporateJobHdrStatus.Abandoned:
                        statusName = Strings.Abandoned;
                        break;
                    default:
                        statusName = "Unknown";
                        break;
                }
                return statusName;
            }
        }

        [Ignore]
        public string JobItemTypeName
        {
            // Same pattern as the two getters above: no caching and an "Unknown" fallback.
            get
            {
                string itemTypeName = string.Empty;
                // Eighteen item types have text; any value without a case, for instance a number
                // cast in from data that the enum does not name, returns "Unknown".
                switch (JobItemType)
                {
                    case WorkshopJobEnums.CorporateJobItemType.Repair:
                        itemTypeName = Strings.Repair;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.Service:
                        itemTypeName = Strings.Service;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.OffHireRepair:
                        itemTypeName = Strings.OffHireRepair;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.OffHireService:
                        itemTypeName = Strings.OffHireService;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.Warranty:
                        itemTypeName = Strings.Warranty;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.BOM:
                        itemTypeName = Strings.BOM;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.SuperSessions:
                        itemTypeName = Strings.SuperSession;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.CutDown:
                        itemTypeName = Strings.CutDown;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.Other:
                        itemTypeName = Strings.Other;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.Breakdown:
                        itemTypeName = Strings.Breakdown;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.OnHireRepair:
                        itemTypeName = Strings.OnHireRepair;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.OnHireService:
                        itemTypeName = Strings.OnHireService;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.PrepareForHire:
                        itemTypeName = Strings.PrepareForHire;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.PrepareForSale:
                        itemTypeName = Strings.PrepareForSale;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.AdditionalWork:
                        itemTypeName = Strings.AdditionalWork;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.StoresIssue:
                        itemTypeName = Strings.StoresIssue;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.SupplierRecall:
                        itemTypeName = Strings.SupplierRecall;
                        break;
                    case WorkshopJobEnums.CorporateJobItemType.DirectAllocations:
                        itemTypeName = Strings.DirectAllocations;
                        break;
                    default:
                        itemTypeName = "Unknown";
                        break;
                }
                return itemTypeName;
            }
        }
    }

}

/*
 * Stored service definition that links a code and group to an item number and user, with an access
 * flag, an interval, the last interval and the last service date. Period says how the interval is
 * measured, and PeriodName turns it into a display label that is computed on read and not stored.
 */
using System;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class ItemService : ModelBase
    {
        [Collation("nocase")]
        public string Code { get; set; }

        [Collation("nocase")]
        public string Description { get; set; }

        [Collation("nocase")]
        public string GrpCode { get; set; }

        [Collation("nocase")]
        public string Username { get; set; }

        public bool Access { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        public PeriodType Period { get; set; }

        public long Interval { get; set; }

        public long LastInterval { get; set; }

        /// <summary>
        /// Starts empty rather than null, so it can be compared without a null check.
        /// </summary>
        [Collation("nocase")]
        public string TestCode { get; set; } = string.Empty;

        public DateTime LastService { get; set; }

        /// <summary>
        /// Maps each PeriodType to a fixed English label. A value outside the enum, such as a
        /// stored 7 cast to PeriodType, falls through to "Unknown".
        /// </summary>
        [Ignore]
        public string PeriodName
        {
            get
            {
                var periodName = string.Empty;

                switch (Period)
                {
                    case PeriodType.None:
                        periodName = "None";
                        break;
                    case PeriodType.DaysLapsed:
                        periodName = "Days Lapsed";
                        break;
                    case PeriodType.DaysUsage:
                        periodName = "Days Usage";
                        break;
                    case PeriodType.HoursUsage:
                        periodName = "Hours Usage";
                        break;
                    case PeriodType.MilesUsage:
                        periodName = "Miles Usage";
                        break;
                    case PeriodType.MilesUsage12Months:
                        periodName = "Miles Usage (12 Months)";
                        break;
                    default:
                        periodName = "Unknown";
                        break;
                }

                return periodName;
            }
        }

        public enum PeriodType
        {
            None = 0,
            DaysLapsed = 1,
            DaysUsage = 2,
            HoursUsage = 3,
            MilesUsage = 4,
            MilesUsage12Months = 5
        }

        /// <summary>
        /// A separate period scale whose numbers differ from PeriodType: 2 is UnitsUsage here but
        /// DaysUsage there, and 3 is DaysUsage here but HoursUsage there, so casting a value
        /// between the two enums changes its meaning.
        /// </summary>
        public enum PeriodTypeOffice
        {
            None = 0,
            DaysLapsed = 1,
            UnitsUsage = 2,
            DaysUsage = 3
        }
    }
}

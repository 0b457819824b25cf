/*
 * Holds timesheet parameters: six hour values, a MinHours figure, a TsNo and a Day number, all
 * stored as numeric columns.
 */
using SQLite;

namespace elsaRa.Mobile.Core.Models
{
    public class TimesheetParm : elsaRa.Mobile.CommonData.Models.ModelBase
    {
        public double Hours1 { get; set; }
        public double Hours2 { get; set; }
        public double Hours3 { get; set; }
        public double Hours4 { get; set; }
        public double Hours5 { get; set; }
        public double Hours6 { get; set; }
        public double MinHours { get; set; }
        public int TsNo { get; set; }
        public int Day { get; set; }
    }
}

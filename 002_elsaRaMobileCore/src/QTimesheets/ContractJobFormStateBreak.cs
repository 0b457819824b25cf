/*
 * Records one break taken during a contract job: its start and end times and whether it has
 * finished.
 */
using System;
using System.Web;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using elsaRa.Mobile.Common.Resources;


namespace elsaRa.Mobile.Core.QTimesheets
{
    public class ContractJobFormStateBreak : ModelBase
    {
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public bool Complete { get; set; }

        public string GetDescription()
        {
            // Builds "Break - start - end" from the localized word for break and short times in
            // the current culture.
            return String.Format("{0} - {1} - {2}", Strings.Break, StartTime.ToShortTimeString(), EndTime.ToShortTimeString());
        }

    }
}

/*
 * Holds one meter reading for an ItemNo with its date, value and source, and the contract and
 * account it was taken against. Source is kept as text. The two lookup methods do not read Source;
 * each takes an integer code and returns the resource label for it from its own code set. The
 * caller must choose the method that matches the set the code came from.
 */
using System;

using SQLite;

namespace elsaRa.Mobile.Core.Models
{
    public class MeterReadingHistory : elsaRa.Mobile.CommonData.Models.ModelBase
    {
        /// <summary>
        /// Contract and account fields start empty so a reading with no contract shows blanks
        /// rather than null, while ItemNo and Source stay null until set.
        /// </summary>
        public MeterReadingHistory()
        {
            ContNo = string.Empty;
            AccountNumber = string.Empty;
            AccountName = string.Empty;
        }

        [Collation("nocase")]
        public string ItemNo { get; set; }
        public DateTime ReadingDate { get; set; }
        public double MeterReading { get; set; }
        
        [Collation("nocase")]
        public string Source { get; set; }

		[Collation("nocase")]
        public string ContNo { get; set; }

		[Collation("nocase")]
        public string AccountNumber { get; set; }

		[Collation("nocase")]
        public string AccountName { get; set; }

        /// <summary>
        /// Compares the code with each MeterReadingSourceCodeCorp member cast to int, so any
        /// integer is accepted.
        /// </summary>
        public string GetSourceNameCorporate(int source)
        {
            switch (source)
            {
                case (int)Common.Constants.MeterReadingSourceCodeCorp.MeterReading: return elsaRa.Mobile.Common.Resources.Strings.MeterReading;
                case (int)Common.Constants.MeterReadingSourceCodeCorp.OffHire: return Common.Resources.Strings.OffHire;
                case (int)Common.Constants.MeterReadingSourceCodeCorp.ContractItem: return Common.Resources.Strings.ContractItem;
                case (int)Common.Constants.MeterReadingSourceCodeCorp.ServiceAndRepair: return Common.Resources.Strings.ServiceAndRepair;
                case (int)Common.Constants.MeterReadingSourceCodeCorp.WorkshopJob: return Common.Resources.Strings.WorkshopJob;
                case (int)Common.Constants.MeterReadingSourceCodeCorp.OffhireRequest: return Common.Resources.Strings.OffhireRequest;
                case (int)Common.Constants.MeterReadingSourceCodeCorp.StockMaintenance: return Common.Resources.Strings.StockMaintenance;
                case (int)Common.Constants.MeterReadingSourceCodeCorp.ExternalUpdate: return Common.Resources.Strings.ExternalUpdate;
                case (int)Common.Constants.MeterReadingSourceCodeCorp.Suspension: return Common.Resources.Strings.Suspension;       
                // An unlisted code gives an empty string rather than an exception.
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Same kind of lookup over the MeterReadingSourceCodeOfflice members. An empty string is
        /// returned for codes outside that set.
        /// </summary>
        public string GetSourceNameOffice(int source)
        {
            switch (source)
            {
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.Contract: return Common.Resources.Strings.Contract;
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.OnHire: return Common.Resources.Strings.OnHire;
                // Service and repair workshop jobs combine two labels, giving "<WorkshopJob> -
                // <Service>" and "<WorkshopJob> - <Repair>".
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.WorkshopJobService: return string.Format("{0} - {1}", Common.Resources.Strings.WorkshopJob, Common.Resources.Strings.Service);
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.WorkshopJobRepair: return string.Format("{0} - {1}", Common.Resources.Strings.WorkshopJob, Common.Resources.Strings.Repair);
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.MeterReading: return elsaRa.Mobile.Common.Resources.Strings.MeterReading;
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.OffHire: return Common.Resources.Strings.OffHire;
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.GoodsIn: return Common.Resources.Strings.GoodsIn;
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.OHNC: return Common.Resources.Strings.OHNC;
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.Exchange: return Common.Resources.Strings.Exchange;
                // Job sheet codes return only the Service or Repair label, without the workshop
                // job prefix used above.
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.JobSheetService: return Common.Resources.Strings.Service;
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.JobSheetRepair: return Common.Resources.Strings.Repair;
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.StockMaintenance: return Common.Resources.Strings.StockMaintenance;
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.Timesheet: return Common.Resources.Strings.Timesheet;
                case (int)Common.Constants.MeterReadingSourceCodeOfflice.WorkshopJob: return Common.Resources.Strings.WorkshopJob;
                default: return string.Empty;
            }
        }
    }
}

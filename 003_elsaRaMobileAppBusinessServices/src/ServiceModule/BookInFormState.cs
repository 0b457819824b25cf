/*
 * Holds the book-in form's state as a SQLite-mapped model: which mode the form is in, the chosen
 * item's details, dates, quantity, service and test selections, and depot and stock flags. String
 * columns use case-insensitive collation, and the lists the form needs are rebuilt on each read
 * from stored strings, with test codes parsed from JSON and service levels split on '|'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule
{
    public class BookInFormState : ModelBase
    {
        /// <summary>
        /// Search is the starting mode; the controller switches to BookIn once an item is found.
        /// </summary>
        public enum StateEnum
        {
            Search,
            BookIn
        }

        /// <summary>
        /// Starts in search mode with an editable quantity of "0" and empty strings rather than
        /// nulls for most text fields.
        /// </summary>
        public BookInFormState()
        {
            this.State = StateEnum.Search;
            this.SearchText = string.Empty;
            this.StartDate = DateTime.Now;
            this.EndDate = DateTime.Now;
            this.Quantity = "0";
            this.EnableQuantity = true;
            this.ServiceLevels = string.Empty;
            this.ServiceLevelCodeList = string.Empty;
            this.ServiceTests = string.Empty;
            this.DepotOverride = false;
            this.CheckStockOverride = false;
            this.StockChecked = false;
            this.IsOnSiteServiceRepair = false;
            this.OnSiteContNo = string.Empty;
            this.ItemCurrDepot = string.Empty;
            this.Unique = false;
        }

        public StateEnum State { get; set; }
        /// <summary>
        /// 0 is read as service and any other value as repair by the controller.
        /// </summary>
        public int Type { get; set; }
        [Collation("nocase")]
        public string SearchText { get; set; }
        [Collation("nocase")]
        public string ItemNo { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        [Collation("nocase")]
        public string Details { get; set; }
        /// <summary>
        /// Index into ServiceLevelList, or -1 when a preselected service was not found.
        /// </summary>
        public int ServiceLevel { get; set; }

        /// <summary>
        /// Kept as text; the controller converts it to decimal when the transaction is built.
        /// </summary>
        [Collation("nocase")]
        public string Quantity { get; set; }

        [Collation("nocase")]
        public string SelectedTestCode { get; set; }
        public bool EnableQuantity { get; set; }
        [Collation("nocase")]
        public string ServiceLevels { get; set; }

        /// <summary>
        /// Not stored; each read deserializes SerializedTestCodes into a new list, so changes to
        /// the returned list are lost.
        /// </summary>
        [Ignore]
        public List<string> TestCodes
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(SerializedTestCodes))
                {
                    return JsonConvert.DeserializeObject<List<string>>(SerializedTestCodes);
                }
                return new List<string>();
            }
        }

        /// <summary>
        /// JSON array text that backs TestCodes.
        /// </summary>
        public string SerializedTestCodes { get; set; }

        /// <summary>
        /// Not stored; splits ServiceLevels on '|' and drops empty entries, so "A||B|" gives ["A",
        /// "B"].
        /// </summary>
        [Ignore]
        public IList<string> ServiceLevelList
        {
            get
            {

                if (!String.IsNullOrWhiteSpace(ServiceLevels))
                {
                    return ServiceLevels.Split(new[] {'|'},StringSplitOptions.RemoveEmptyEntries).ToList();
                }
                return new List<string>();
            }
        }
        [Collation("nocase")]
        public string ServiceLevelCodeList { get; set; }
        [Collation("nocase")]
        public string GroupCode { get; set; }
        public int Meter { get; set; }

        [Collation("nocase")]
        public string ItemDesc1 { get; set; }
        [Collation("nocase")]
        public string ItemDesc2 { get; set; }
        [Collation("nocase")]
        public string ItemDesc3 { get; set; }
        [Collation("nocase")]
        public string Barcode { get; set; }
        [Collation("nocase")]
        public string SerialNo { get; set; }

        [Collation("nocase")]
        public string ServiceTests { get; set; }
        /// <summary>
        /// When set, book-in uses ItemCurrDepot instead of the session depot.
        /// </summary>
        public bool DepotOverride { get; set; }
        public bool CheckStockOverride { get; set; }
        /// <summary>
        /// Sent as the stock-check override on the book-out transaction.
        /// </summary>
        public bool StockChecked { get; set; }

        public bool IsOnSiteServiceRepair { get; set; }

        [Collation("nocase")]
        public string OnSiteContNo { get; set; }


        [Collation("nocase")]
        public string ItemCurrDepot {get;set;}

        public bool Unique { get; set; }

        public DateTime? LastServiceDate { get; set; }
 
    }
}

/*
 * Models an order header row stored through SQLite, with its item lines and notes held in memory
 * only. The numeric Status drives two derived values: a display name and whether the order is a
 * quote. Several enum names share values, so either name reaches the same case.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class Order : ModelBase
    {
        /// <summary>
        /// Starts Items empty so lines can be added at once; Notes gets no list and stays null
        /// until assigned.
        /// </summary>
        public Order()
        {
            Items = new List<OrderItem>();
        }

        [Collation("nocase")]
        public string OrderNo { get; set; }
        [Collation("nocase")]
        public string Acct { get; set; }
        [Collation("nocase")]
        public string AcctName { get; set; }
        [Collation("nocase")]
        public string SPCode { get; set; }
        [Collation("nocase")]
        public string SalesPerson { get; set; }
        [Collation("nocase")]
        public string OrderBy { get; set; }
        public DateTime OrderDate { get; set; }
        public DateTime DelDate { get; set; }
        [Collation("nocase")]
        public string DelTime { get; set; }
        public OrderStatus Status { get; set; }
        [Collation("nocase")]
        public string Contact { get; set; }
        [Collation("nocase")]
        public string Telephone { get; set; }
        [Collation("nocase")]
        public string TheirRef { get; set; }
        [Collation("nocase")]
        public string DelName { get; set; }
        [Collation("nocase")]
        public string DelAddress { get; set; }
        [Collation("nocase")]
        public string DelPCode { get; set; }
        [Collation("nocase")]
        public string HireDepot { get; set; }

        /// <summary>
        /// Maps Status to display text; aliases such as Quote or Cancelled carry the same numbers
        /// and land in the Estimate or Abandoned cases. Any value without a case, for instance 3
        /// cast to OrderStatus, gives Unknown, and Completed shows as Complete.
        /// </summary>
        public string StatusName
        {
            get
            {
                string status = string.Empty;

                switch (Status)
                {
                    case OrderStatus.Estimate:
                        status = "Estimate";
                        break;
                    case OrderStatus.WaitingDelivery:
                        status = "Waiting Delivery";
                        break;
                    case OrderStatus.WaitingInvoice:
                        status = "Waiting Invoice";
                        break;
                    case OrderStatus.Completed:
                        status = "Complete";
                        break;
                    case OrderStatus.Abandoned:
                        status = "Abandoned";
                        break;
                    default:
                        status = "Unknown";
                        break;
                }

                return status;

            }
        }

        /// <summary>
        /// Ignore keeps the list out of the table, so saving or loading an Order does not save or
        /// load its lines; OrderItem carries its own OrderNo column for linking.
        /// </summary>
        [Ignore]
        public List<OrderItem> Items { get; set; }

        /// <summary>
        /// Also kept out of the table, and null on a new instance.
        /// </summary>
        [Ignore]
        public List<CommonData.Models.Note> Notes { get; set; }

        [Collation("nocase")]
        public string CRMDeliveryMobile { get; set; }
        [Collation("nocase")]
        public string OrdByEmail { get; set; }
        [Collation("nocase")]
        public string CRMDeliveryEmail { get; set; }
        [Collation("nocase")]
        public string CRMDeliveryTelephone { get; set; }
        [Collation("nocase")]
        public string CRMDeliveryContact { get; set; }
        [Collation("nocase")]
        public string CRMContact { get; set; }

        /// <summary>
        /// Ignored by the table mapping and derived only from Status; a Quote-named status has
        /// Estimate's value, so it counts too.
        /// </summary>
        [Ignore]
        public bool IsQuote
        {
            get
            {
                return Status == OrderStatus.Estimate;
            }
        }

        /// <summary>
        /// Values are fixed explicitly and leave gaps at 3 and at 5 to 8; StatusName treats any gap
        /// value as Unknown.
        /// </summary>
        public enum OrderStatus
        {
            Estimate = 0,
            WaitingDelivery = 1,
            WaitingInvoice = 2,
            Completed = 4,
            Abandoned = 9,
            // The same statuses under the names the screens use: an estimate is a quote, an
            // abandoned order a cancelled one.
            Quote = Estimate,
            Cancelled = Abandoned,
            SalesOrder = WaitingDelivery,
        }

    }
}

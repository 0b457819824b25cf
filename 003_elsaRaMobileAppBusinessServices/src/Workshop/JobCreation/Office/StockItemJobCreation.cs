/*
 * Holds the details of a stock item chosen for workshop job creation, implementing
 * IWorkshopJobCreationStock with plain settable properties. These cover the item's identity, type,
 * serial number, descriptions, memo, meter reading, image count, owning customer and default
 * emails, plus a StockItemCreation parameter from CompleteWorkshopJobParameters. The class has no
 * logic of its own.
 */
using System;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office
{
    public class StockItemJobCreation : IWorkshopJobCreationStock
    {
        public string ItemNo { get; set; }

        public string RecId { get; set; }

        public StockItemEnums.ItemType Type { get; set; }

        public string SerialNo { get; set; }

        public string Description { get; set; }

        public string Description2 { get; set; }

        public string Description3 { get; set; }

        public string ExternalMemo { get; set; }

        public decimal Meter { get; set; }

        public int MobileImages { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerName { get; set; }

        public double Unique { get; set; }

        public string CustomerDefaultEmail { get; set; }

        public string ServiceDefaultEmail { get; set; }

        public CompleteWorkshopJobParameters.StockItemCreation StockCreationParameter { get; set; }

    }
}

/*
 * Wraps a list of CrossHireItemCollection rows with one CreateMobileActionParameters and a
 * PurchaseOrderNumber; the list is not initialised and stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CollectCrossHireItemsParameters
    {
        public List<CrossHireItemCollection> CrossHireItemCollection { get; set; }
        public CreateMobileActionParameters MobileActionParameters { get; set; }
        public string PurchaseOrderNumber { get; set; }
    }

    public class CrossHireItemCollection
    {
        public string RecId { get; set; }
        public decimal Quantity { get; set; }
        public DateTime LastDel { get; set; }
    }
}

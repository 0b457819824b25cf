/*
 * Stock details for creating a workshop job. Most members are strings, but Type uses
 * StockItemEnums.ItemType, Meter is a decimal, MobileImages is an int and Unique is a double.
 */
using elsaRa.Mobile.CommonData.Enums;
using System;

namespace elsaRa.Mobile.CommonData.Interfaces
{
    public interface IWorkshopJobCreationStock
    {
        string ItemNo { get; set; }

        string RecId { get; set; }

        StockItemEnums.ItemType Type { get; set; }

        string SerialNo { get; set; }

        string Description { get; set; }

        string Description2 { get; set; }

        string Description3 { get; set; }

        string ExternalMemo { get; set; }

        decimal Meter { get; set; }

        int MobileImages { get; set; }

        string CustomerCode { get; set; }

        string CustomerName { get; set; }

        double Unique { get; set; }

        string CustomerDefaultEmail { get; set; }

        string ServiceDefaultEmail { get; set; }
    }
}

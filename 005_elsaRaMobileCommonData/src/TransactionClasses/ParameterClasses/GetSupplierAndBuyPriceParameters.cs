/*
 * Holds an item number, a depot and a date for a supplier and buy price lookup.
 */
using System;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetSupplierAndBuyPriceParameters
{
    public string ItemNumber { get; set; }
    public string Depot { get; set; }
    public DateTime Date { get; set; }
}

/*
 * Holds a contract, two depots and a date, plus a list of ItemsToMoveToOhnc entries. Each entry
 * names one contract item with its user, device, depot, source and pending state.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Enums;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class OhrFromDeliveryParameters
{
    public string ContNo { get; set; }
    public string Depot { get; set; }
    public string DepotTB { get; set; }
    public DateTime Date { get; set; }
    /// <summary>
    /// Starts as an empty list, so items can be added without a null check.
    /// </summary>
    public List<ItemsToMoveToOhnc> ItemsToMoveToOhnc { get; set; } = new();
}

public class ItemsToMoveToOhnc
{
    public string ContNo { get; set; }
    public string Username { get; set; }
    public string DeviceId { get; set; }
    public string Depot { get; set; }
    public string CIRecId { get; set; }
    public OffHireEnums.Source Source { get; set; }
    public bool Pending { get; set; }
    public string ItemNo { get; set; }
}

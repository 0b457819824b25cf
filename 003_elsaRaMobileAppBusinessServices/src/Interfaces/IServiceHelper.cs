/*
 * Declares the lookup of service records for a stock item, service descriptions and item services,
 * and the last service date.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IServiceHelper
{
    List<StockItemServiceRecord> GetItemServiceRecord(string itemNo, string depot, string recId, bool allowMultipleRecords, bool useOfflineData);
    string GetServiceDescription(string serviceCode, string itemGrpCode);
    List<ItemService> GetItemServices(string groupCode, string itemNo);
    List<StockItemServiceRecord> LoadItemServiceRecords(string itemNo, string depot, string inspRecId);
    /// <summary>
    /// Takes no arguments and returns a nullable DateTime, so callers must handle a null result.
    /// </summary>
    DateTime? GetLastServiceDate();
}

/*
 * Holds user, stock item, data sync group and selected date for a calendar request, plus a flag
 * that asks for offline data.
 */
using System;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetMyCalendarParameters
{
    public string MobileUserName { get; set; }
    public string StockItemNumber { get; set; }
    public string DataSyncGroupName { get; set; }
    public DateTime SelectedDate { get; set; }
    public bool GetOfflineData { get; set; }
}

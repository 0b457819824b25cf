/*
 * Refreshes the locally stored calendar for offline use by emptying the calendar table, requesting
 * offline calendar data for today's date and saving each returned entry. It shares that table with
 * MyCalendarControllerBindings, whose online load empties and refills it again.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.MyCalendar
{
public class MyCalendarOfflineDataHelper
{
    private readonly IAppServices session;

    public MyCalendarOfflineDataHelper(IAppServices session)
    {
        // A null session throws ArgumentNullException here rather than inside DownloadOfflineData.
        this.session = session ?? throw new ArgumentNullException(nameof(session));
    }
    public void DownloadOfflineData()
    {
        // Need to refresh table every time we sync with offline data
        var table = session.DBData.GetTable<OperatedPlantMyCalendarListItems>();
        session.DBData.DeleteCollection(table);

        string transaction = JsonConvert.SerializeObject(new GetMyCalendarParameters()
        {
            MobileUserName = session.Userlicence.Username,
            StockItemNumber = session.Userlicence.StockItemNumber,
            DataSyncGroupName = session.Userlicence.GroupName,
            SelectedDate = DateTime.Today,
            GetOfflineData = true
        });

        JSONResult result = session.ExecuteTransaction(CommonData.Enums.TransactionType.GetOfflineMyCalendar,
            transaction);

        // On failure or a null DataString the table stays empty, because the deletion has already
        // happened; no error is passed to the caller.
        if (result.Success && result.DataString != null)
        {
            var workWeeks = JsonConvert.DeserializeObject<List<OperatedPlantMyCalendarListItems>>(result.DataString);

            foreach (var workWeek in workWeeks)
            {
                session.DBData.Save(workWeek);
            }
        }
    }
}
}

/*
 * Binds the calendar screen's state and loads its data. Changing SelectedDate reloads the month
 * into the local table and DisplayItemsList, then filters SelectedDayItems to the entries covering
 * the chosen day. LoadCalendarItems fetches from the server only while online; otherwise it shows
 * whatever the table already holds, such as data stored by MyCalendarOfflineDataHelper. Only
 * SelectedDate raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using elsaRa.Mobile.CommonData.Enums;
using GalaSoft.MvvmLight;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.MyCalendar
{
    public class MyCalendarControllerBindings : ViewModelBase
    {
        private CalendarViewHelper calendarHelper = new CalendarViewHelper();
        public List<OperatedPlantMyCalendarListItems> MonthItems { get; set; }
        public List<OperatedPlantMyCalendarListItems> SelectedDayItems { get; set; }
        public List<CalendarDayItem> DisplayItemsList { get; set; }

        private DateTime selectedDate;
        public DateTime SelectedDate
        {
            get { return selectedDate; }
            set
            {
                // An equal date does nothing. LoadCalendarItems must run before the filter, since
                // the filter reads the MonthItems it assigns. The test compares dates only, so an
                // entry counts for every day from its start day to its end day.
                if (selectedDate != value)
                {
                    selectedDate = value;
                    DisplayItemsList = new List<CalendarDayItem>();
                    LoadCalendarItems();
                    SelectedDayItems = MonthItems.Where(a => selectedDate.Date >= a.StartDate.Date && selectedDate.Date <= a.EndDate.Date).ToList();
                    RaisePropertyChanged(() => SelectedDate);
                }
            }
        }

        public IAppServices Session { get; set; }

        public void LoadCalendarItems()
        {
            if (Session.Online)
            {
                // Emptied before the request, so a failed request or null data leaves the table
                // empty.
                var table = Session.DBData.GetTable<OperatedPlantMyCalendarListItems>();
                Session.DBData.DeleteCollection(table);

                var transaction = JsonConvert.SerializeObject(new GetMyCalendarParameters()
                {
                    MobileUserName = Session.Userlicence.Username,
                    StockItemNumber = Session.Userlicence.StockItemNumber,
                    DataSyncGroupName = Session.Userlicence.GroupName,
                    SelectedDate = SelectedDate,
                    GetOfflineData = false
                });

                JSONResult result = Session.ExecuteTransaction(CommonData.Enums.TransactionType.GetMyCalendar,
                    transaction);

                if (result.Success && result.DataString != null)
                {
                    var workWeeks = JsonConvert.DeserializeObject<List<OperatedPlantMyCalendarListItems>>(result.DataString);

                    foreach (var workWeek in workWeeks)
                    {
                        Session.DBData.Save(workWeek);
                    }
                }

            }

            // The whole table is read, whatever dates it holds.
            MonthItems = Session.DBData.GetTable<OperatedPlantMyCalendarListItems>().ToList();

            DisplayItemsList = calendarHelper.GetItemsForSelectedMonth(SelectedDate, MonthItems);
            
            OperatedPlantHelper plantHelper = new OperatedPlantHelper(Session);
            // Passes the first and last day of the selected month: the 1st plus one month minus
            // one day, so the 30th for a 30-day month.
            plantHelper.GetList(new DateTime(selectedDate.Date.Year, selectedDate.Date.Month, 1), 
                new DateTime(selectedDate.Date.Year, selectedDate.Date.Month, 1).AddMonths(1).AddDays(-1));
        }
    }
}

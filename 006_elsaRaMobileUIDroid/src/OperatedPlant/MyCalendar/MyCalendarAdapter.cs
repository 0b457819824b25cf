/*
 * Fills the calendar grid so that each CalendarDayItem becomes a button cell showing the item's
 * Text, with its look and clickability set by a formatter chosen by the item's type. Tapping a
 * clickable cell turns its number back into a full date, using the month and year of the matching
 * day in the controller's displayed items, and stores it as the controller's SelectedDate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.MyCalendar;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;


namespace elsaRa.Mobile.UI.Droid.OperatedPlant.MyCalendar
{
    class MyCalendarAdapter : AdapterBase<CalendarDayItem>, View.IOnClickListener
    {
        private MyCalendarController controller;
        /// <summary>
        /// One formatter per day type; GetView looks the type up directly, so every type an item
        /// can carry needs an entry here.
        /// </summary>
        private Dictionary<CalendarDayItem.CalendarDayItemType, Action<Button>> cellFormatters;

        public MyCalendarAdapter(Activity context, MyCalendarController controller, List<CalendarDayItem> items) : base(context, items)
        {
            this.controller = controller;
            SetUpFormattersDictionary();
        }

        private void SetUpFormattersDictionary()
        {
            // Header and other-month cells are made non-clickable, so GetView attaches no click
            // listener to them; all other types stay clickable.
            cellFormatters = new Dictionary<CalendarDayItem.CalendarDayItemType, Action<Button>>
            {
                {CalendarDayItem.CalendarDayItemType.OtherMonthDay, (gridcell) =>
                    {
                        gridcell.SetTextColor(Color.LightGray);
                        gridcell.Clickable = false;
                    } },
                {CalendarDayItem.CalendarDayItemType.EmptyDay, (gridcell) => gridcell.SetTextColor(Color.Black) },
                {CalendarDayItem.CalendarDayItemType.Header, (gridcell) =>
                    {
                        gridcell.SetTextColor(Color.Black);
                        gridcell.Clickable = false;
                        gridcell.Typeface = Typeface.DefaultBold;
                    } },
                {CalendarDayItem.CalendarDayItemType.SelectedDay, (gridcell) =>
                    {
                        gridcell.SetTextColor(Color.White);
                        gridcell.SetBackgroundColor(Color.ParseColor("#128737"));
                    } },
                {CalendarDayItem.CalendarDayItemType.AbsenceAndJob, (gridcell) =>
                    {
                        gridcell.SetTextColor(Color.White);
                        gridcell.SetBackgroundColor(Color.ParseColor("#19abdd"));
                    } },
                {CalendarDayItem.CalendarDayItemType.Job, (gridcell) =>
                    {
                        gridcell.SetTextColor(Color.White);
                        gridcell.SetBackgroundColor(Color.ParseColor("#eb8c00"));
                    } },
                {CalendarDayItem.CalendarDayItemType.Absence, (gridcell) =>
                    {
                        gridcell.SetTextColor(Color.White);
                        gridcell.SetBackgroundColor(Color.ParseColor("#dd101a"));
                    } }
            };
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = GetLayout(convertView, Resource.Layout.CalendarDayCell);
            var calendarDayItem = this[position];

            var button = (Button)view.FindViewById(Resource.Id.calDayButtonNumber);
            button.SetText(calendarDayItem.Text, TextView.BufferType.Normal);
            // Recycled cells may come back non-clickable from an earlier header or other-month
            // day, so clickability is reset before the formatter runs.
            button.Clickable = true;
            cellFormatters[calendarDayItem.Type](button);

            if (button.Clickable)
            {
                button.SetOnClickListener(this);
            }

            return view;
        }

        public void OnClick(View v)
        {
            // The cell text is the day number, for example "15"; only clickable cells reach here,
            // which excludes headers.
            int day = int.Parse(((Button)v).Text);
            // Headers and other-month days are skipped so that a "15" from a neighbouring month
            // cannot match; the remaining item dated on the 15th supplies the month and year, and
            // SingleOrDefault throws if more than one such item exists.
            DateTime displayedDate = controller.DisplayItemsList
                .Where(a => a.Type != CalendarDayItem.CalendarDayItemType.OtherMonthDay && a.Type != CalendarDayItem.CalendarDayItemType.Header && a.Date.Day == day)
                .Select(x => x.Date)
                .SingleOrDefault();

            int month = displayedDate.Month;
            int year = displayedDate.Year;

            controller.SelectedDate = new DateTime(year, month, day);
            v.PostInvalidate();
        }
    }
}

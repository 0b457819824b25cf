/*
 * Shows a month calendar grid above a list of the selected day's items, lets the user step between
 * months and opens operated plant jobs. The controller arrives through Init, which sets
 * SelectedDate to today and wires the controls only for a new controller. A binding on
 * SelectedDate points to UpdateSelectedDate, which rebuilds the grid adapter and the day list. The
 * month buttons move a local month/year pair that drives the title and also shift SelectedDate by
 * one month. Pull-to-refresh reruns the same update. Tapping a plant item opens its job only when
 * its machine stock is valid; otherwise a warning is shown.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.MyCalendar;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.OperatedPlant.OperatedPlantJobActivity;
using elsaRa.Mobile.UI.Droid.Support;
using System;
using System.Collections.Generic;
using System.Globalization;
using IListAdapter = Android.Widget.IListAdapter;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.MyCalendar
{
    class MyCalendarFragment : ListFragment, IInitializableFragment<MyCalendarController>, View.IOnClickListener
    {
        /// <summary>
        /// Request code passed to StartActivityForResult when a plant item is opened from the list.
        /// </summary>
        private int MyScheduleWizardRequestCode = 1;
        View v;
        MyCalendarController controller;
        SwipeRefreshLayout swipeRefreshLayout;
        readonly List<Binding> bindings = new List<Binding>();

        public void Init(MyCalendarController controller)
        {
            // Setup runs only for a different controller, so a repeated Init with the same one
            // adds no second set of click handlers and bindings.
            if (this.controller != controller)
            {
                this.controller = controller;
                // Today is assigned before the controls and the SelectedDate binding are set up.
                controller.SelectedDate = DateTime.Today;

                SetupControls();
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (Activity is MVVMSingleFragmentActivityBase<MyCalendarController> hostActivity)
            {
                hostActivity.InitializeFragment(this);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.MyCalendar, container, false);

            return v;
        }

        private Button currentMonthTitle;
        private Button prevMonthButton;
        private Button nextMonthButton;
        private TextView selectedDateTextView;
        private GridView calendarGridView;
        private MyCalendarAdapter calendarCellAdapter;
        /// <summary>
        /// month and year track the title shown above the grid, apart from controller.SelectedDate;
        /// SetupControls starts them at the current month.
        /// </summary>
        private int month;
        private int year;

        private void SetupControls()
        {
            month = DateTime.Now.Month;
            year = DateTime.Now.Year;

            calendarGridView = v.FindViewById<GridView>(Resource.Id.calendar_gridview);

            prevMonthButton = v.FindViewById<Button>(Resource.Id.btnPrevMonth);
            prevMonthButton.SetText("<", TextView.BufferType.Normal);
            prevMonthButton.SetOnClickListener(this);

            currentMonthTitle = v.FindViewById<Button>(Resource.Id.currentMonth);
            var currentMonthName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Now.Month);
            // The title is the current culture's month name, a space and the four-digit year.
            currentMonthTitle.SetText(currentMonthName + " " + DateTime.Now.Year.ToString(), TextView.BufferType.Normal);

            nextMonthButton = v.FindViewById<Button>(Resource.Id.btnNextMonth);
            nextMonthButton.SetText(">", TextView.BufferType.Normal);
            nextMonthButton.SetOnClickListener(this);

            selectedDateTextView = v.FindViewById<TextView>(Resource.Id.selectedDate);
            // Every SelectedDate change is routed to UpdateSelectedDate, which redraws the grid,
            // the date text and the day list.
            bindings.Add(this.SetBinding(() => controller.SelectedDate).WhenSourceChanges(UpdateSelectedDate));

            ListView.ItemClick += ListViewOnItemClick;

            swipeRefreshLayout = v.FindViewById<SwipeRefreshLayout>(Resource.Id.hireDataList);
            // The refresh reruns UpdateSelectedDate at once and then clears the refreshing
            // indicator.
            swipeRefreshLayout.Refresh += (s, e) =>
            {
                UpdateSelectedDate();
                swipeRefreshLayout.Refreshing = false;
            };
        }

        private void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Items are read back through the adapter that UpdateSelectedDate builds from
            // SelectedDayItems.
            var item = ((ObservableAdapter<OperatedPlantMyCalendarListItems>)ListAdapter)[e.Position];

            // Only IndividualPlant items react to a click. With valid stock, the job activity
            // opens and receives ItemRecId under OperatedPlantJob.
            if (item.Type == MyCalendarEventType.Type.IndividualPlant && item.ValidMachineStock)
            {
                var intent = new Intent(Activity, typeof(OperatedPlantJobActivity.OperatedPlantJobActivity));
                intent.PutExtra("OperatedPlantJob", item.ItemRecId);
                StartActivityForResult(intent, MyScheduleWizardRequestCode);
            }

            // The same type with invalid stock shows a warning instead; clicks on other types do
            // nothing.
            if (item.Type == MyCalendarEventType.Type.IndividualPlant && !item.ValidMachineStock)
            {
                DialogHelper.ShowWarning(Activity, GetString(Resource.String.InvalidOperatedPlant), GetString(Resource.String.NotAvailableOperatedPlant));
            }
        }

        private void UpdateSelectedDate()
        {
            selectedDateTextView.Text = controller.SelectedDate.ToShortDateString();

            // A new grid adapter is built from DisplayItemsList on every update rather than
            // refreshing the old one.
            calendarCellAdapter = new MyCalendarAdapter(Activity, controller, controller.DisplayItemsList);
            calendarCellAdapter.NotifyDataSetChanged();
            calendarGridView.Adapter = calendarCellAdapter;

            // Each day-list row is rendered by GetAdapter below.
            ListAdapter = controller.SelectedDayItems.GetAdapter<OperatedPlantMyCalendarListItems>(GetAdapter);

            v.PostInvalidate();
        }

        /// <summary>
        /// Unlike UpdateSelectedDate, this also rewrites the month title from the given month and
        /// year, and it leaves the day list and date text untouched.
        /// </summary>
        private void SetGridCellAdapterToDate(int month, int year)
        {
            calendarCellAdapter = new MyCalendarAdapter(Activity, controller, controller.DisplayItemsList);
            currentMonthTitle.SetText(string.Format("{0} {1}", CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month), year), TextView.BufferType.Normal);
            calendarCellAdapter.NotifyDataSetChanged();
            calendarGridView.Adapter = calendarCellAdapter;
        }

        public void OnClick(View v)
        {
            if (v == prevMonthButton)
            {
                // January wraps back to December of the previous year: month 1 becomes 12 and year
                // drops by one.
                if (month <= 1)
                {
                    month = 12;
                    year--;
                }
                else
                {
                    month--;
                }
                SetGridCellAdapterToDate(month, year);
                // AddMonths keeps the day where possible and clamps it otherwise; for example, the
                // 31st moved back into a 30-day month becomes the 30th.
                controller.SelectedDate = controller.SelectedDate.AddMonths(-1);
            }
            if (v == nextMonthButton)
            {
                // A value above 11 means December, which wraps to January of the next year.
                if (month > 11)
                {
                    month = 1;
                    year++;
                }
                else
                {
                    month++;
                }
                SetGridCellAdapterToDate(month, year);
                // This shifts SelectedDate by one month, the same step the local month counter
                // takes.
                controller.SelectedDate = controller.SelectedDate.AddMonths(1);
            }
        }

        View GetAdapter(int position, OperatedPlantMyCalendarListItems item, View view)
        {
            // A recycled row view is reused when one is passed; only a null view is inflated, with
            // no parent.
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.MyCalendarListItem, null);
            }

            // Any type other than IndividualPlant gets the job label.
            if (item.Type == MyCalendarEventType.Type.IndividualPlant)
            {
                view.FindViewById<TextView>(Resource.Id.TVType).Text = GetString(Resource.String.MenuType_Plant);
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.TVType).Text = GetString(Resource.String.OpsMan2020_Job);
            }

            view.FindViewById<TextView>(Resource.Id.TVDesc).Text = item.Description;
            view.FindViewById<TextView>(Resource.Id.TVNotes).Text = item.Notes;

            return view;
        }
    }
}

/*
 * Tests the operator's schedule, diary, bulk agreement and calendar. Some tests open one screen
 * through the signed-in base class and tap through it; others run the whole app from login in a
 * shell built on the seed, rewritten first where a test needs other bookings. The calendar grid
 * tests call the grid helper directly with hand-made items and no session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.MyCalendar;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Tests.Server;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Time
{
    /// <summary>
    /// The operator's schedule and calendar tiles with the seed jobs of SMITH (JONES's job stays
    /// out), and the time screens a booking opens.
    /// </summary>
    public class OperatedPlantTests : SignedInShell
    {
        public OperatedPlantTests(ServerStandIn server) : base(server)
        {
        }

        [Fact]
        public void AScheduledBookingsTimeIsAgreedWithTheCustomersSignature()
        {
            Open("elsaRa.Mobile.UI.Droid.OperatedPlant.ScheduleList.MyScheduleActivity");
            // The schedule is expected to list only the signed-in operator's seed jobs.
            var screen = Run("show");
            Assert.Contains("machineTextRow TextView \"C2001\"", screen);
            Assert.Contains("machineTextRow TextView \"C2002\"", screen);
            Assert.DoesNotContain("C2003", screen);

            // Opens the first job and its diary; the second diary row is an agreed day shown as a
            // full day that cannot be changed.
            Run("select List 0");
            Run("tap Diary");
            screen = Run("select List 1");
            Assert.Contains("== AgreedTimeActivity", screen);
            Assert.Contains("chkFullDay CheckBox \"Full day\" [x] [disabled]", screen);
            Run("back");

            // The first diary row opens time editing at its stored start time.
            screen = Run("select List 0");
            Assert.Contains("== EditTimeActivity", screen);
            Assert.Contains("txtStartTime TextView \"12:30\"", screen);
            Run("tap Signature");
            // Save on the Signature tab is refused until the customer signs; after drawing, saving
            // and a printed name, the job screen returns.
            screen = Run("tap btnSave");
            Assert.Contains("The customer signature is missing.", screen);
            Run("dialog OK");
            Run("tap btnCustomerSignature");
            Run("draw signatureView 10,10 50,50 90,20");
            Run("tap btnSignatureSave");
            Run("type txtPrintedName Ann Lee");
            screen = Run("tap btnSave");
            Assert.Contains("== OperatedPlantJobActivity", screen);

            // Takes the last queued booking update and loads its parameters from the session
            // before reading them; joined, their values must name the edited booking.
            var update = Session.DBData.GetTable<Transaction>().ToList().Last(t => t.Type == TransactionType.MY_DAYS_UPDATE_BOOKING);
            update.LoadParameters(Session);
            Assert.Contains("\"OperatedPlantBookingRecId\":\"OPB-1\"", string.Concat(update.Parameters.Select(p => p.Value)));
        }

        [Fact]
        public void TheScheduleDiaryShowsTheDaysOperatingHours()
        {
            using (var app = new App.AppShell())
            {
                // Logs in, opens the schedule, the first job and its diary, and reads the
                // operating start time from the diary output.
                var transcript = app.Run(app.Login("SMITH", "test").Concat(new[] { "tap Operated Plant My Schedule", "select List 0", "tap Diary" }).ToArray());

                Assert.Contains("tvOperating TextView \"07:30\"", App.LoginTests.From(transcript, "tap Diary"));
            }
        }

        [Fact]
        public void BulkAgreementListsOnlyTheProposedDaysNotYetAccepted()
        {
            // Three bookings for the same job: two share one status value and the third has
            // another.
            const string bookings = "{ \"RecId\": \"OPB-3\", \"JobRecId\": \"OPJ-2\", \"Date\": \"2026-02-02T00:00:00\", \"BookingStatus\": 1024, \"TimePeriods\": [] }, "
                + "{ \"RecId\": \"OPB-4\", \"JobRecId\": \"OPJ-2\", \"Date\": \"2026-02-03T00:00:00\", \"BookingStatus\": 1024, \"TimePeriods\": [] }, "
                + "{ \"RecId\": \"OPB-5\", \"JobRecId\": \"OPJ-2\", \"Date\": \"2026-02-04T00:00:00\", \"BookingStatus\": 1056, \"TimePeriods\": [] }";
            // The seed text is rewritten before the app starts, swapping the single booking record
            // for the three above; the match is on exact text, so any difference in the seed's
            // spacing leaves the seed unchanged.
            using (var app = new App.AppShell(seed => seed.Replace(
                "{ \"RecId\": \"OPB-3\", \"JobRecId\": \"OPJ-2\", \"Date\": \"2026-02-02T00:00:00\", \"BookingStatus\": 0, \"TimePeriods\": [] }", bookings)))
            {
                var transcript = app.Run(app.Login("SMITH", "test").Concat(new[] { "tap Operated Plant My Schedule", "select List 1", "tap Diary", "tap btnBulkAcceptance" }).ToArray());

                var bulk = App.LoginTests.From(transcript, "tap btnBulkAcceptance");
                Assert.Contains("== BulkAgreementActivity", bulk);
                // Only two rows are expected: the booking with the other status is left out.
                Assert.Contains("List ListView (2 rows)", bulk);
            }
        }

        /// <summary>The My Calendar grid of January 2026 with the given items.</summary>
        private static List<CalendarDayItem> JanuaryGrid(params OperatedPlantMyCalendarListItems[] items) =>
            new CalendarViewHelper().GetItemsForSelectedMonth(new DateTime(2026, 1, 17), items.ToList());

        [Fact]
        public void TheCalendarGridMarksTheMonthsDaysThatHaveABooking()
        {
            // A booking over two days marks its second day as a job, so the end date counts as
            // booked.
            var job = new OperatedPlantMyCalendarListItems { Type = MyCalendarEventType.Type.OperatedPlantJob, StartDate = new DateTime(2026, 1, 5), EndDate = new DateTime(2026, 1, 6) };
            var cells = JanuaryGrid(job);

            Assert.Equal(CalendarDayItem.CalendarDayItemType.Job, cells.Single(c => c.Date == new DateTime(2026, 1, 6)).Type);
        }

        [Fact]
        public void TheCalendarGridMarksTheLastDayOfABookingThatEndsInTheMorning()
        {
            // An evening start with a morning end still marks the end day.
            var job = new OperatedPlantMyCalendarListItems { Type = MyCalendarEventType.Type.OperatedPlantJob, StartDate = new DateTime(2026, 1, 5, 18, 0, 0), EndDate = new DateTime(2026, 1, 6, 8, 0, 0) };
            var cells = JanuaryGrid(job);

            Assert.Equal(CalendarDayItem.CalendarDayItemType.Job, cells.Single(c => c.Date == new DateTime(2026, 1, 6)).Type);
        }

        [Fact]
        public void TheCalendarGridKeepsADaysAbsenceWhenASecondJobFallsOnIt()
        {
            var day = new DateTime(2026, 1, 6);
            // The absence comes first and two jobs follow on the same day; the day must end as
            // absence and job, so neither job may overwrite the absence.
            var cells = JanuaryGrid(
                new OperatedPlantMyCalendarListItems { Type = MyCalendarEventType.Type.Absence, StartDate = day, EndDate = day },
                new OperatedPlantMyCalendarListItems { Type = MyCalendarEventType.Type.OperatedPlantJob, StartDate = day, EndDate = day },
                new OperatedPlantMyCalendarListItems { Type = MyCalendarEventType.Type.OperatedPlantJob, StartDate = day, EndDate = day });

            Assert.Equal(CalendarDayItem.CalendarDayItemType.AbsenceAndJob, cells.Single(c => c.Date == day).Type);
        }

        [Fact]
        public void TheCalendarListsTheOperatorsBookingsOfTheDayAndOpensThePlantsJob()
        {
            Open("elsaRa.Mobile.UI.Droid.OperatedPlant.MyCalendar.MyCalendarActivity");
            // Months from the seed month to today: in March of the following year this gives 12 +
            // 3 - 1 = 14 taps back, and a negative count taps forward instead.
            var months = (DateTime.Today.Year - 2026) * 12 + DateTime.Today.Month - 1;
            var screen = string.Empty;
            for (var i = 0; i < Math.Abs(months); i++)
                screen = Run(months > 0 ? "tap btnPrevMonth" : "tap btnNextMonth");
            // Already on that month no tap was made above, so next then back prints the month to
            // check.
            if (months == 0)
                screen = Run("tap btnNextMonth") + Run("tap btnPrevMonth");

            Assert.Contains("currentMonth Button \"January 2026\"", screen);
            Assert.Contains("TVDesc TextView \"EXC100 Excavator - C2001\"", screen);
            Assert.Contains("TVNotes TextView \"Holiday\"", screen);
            // This plant number from the seed is expected to stay off the operator's calendar.
            Assert.DoesNotContain("DMP300", screen);

            // The first booking of the day opens its plant's job.
            screen = Run("select List 0");
            Assert.Contains("== OperatedPlantJobActivity", screen);
            Assert.Contains("tvContractor TextView \"C2001\"", screen);
        }
    }
}

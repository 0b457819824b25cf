/*
 * Drives the "my jobs" list: it loads the saved form state, searches the signed-in user's workshop
 * jobs for one date or for all dates, and merges the result rows into one list item per job. Each
 * job's completion flags are adjusted by pending ZWOUCOMP and ZPARTIALISSUED transactions. The
 * list is then sorted by the chosen key and FormStateChanged is raised. Initialize must run before
 * any other method, because State is null until then. SaveState writes the state and its items
 * back separately.
 */
using elsaRa.Mobile.AppBusinessServices.Search.HelperItems;
using elsaRa.Mobile.AppBusinessServices.Search.Workshop;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.Core.Search.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using static elsaRa.Mobile.AppBusinessServices.Search.Workshop.WorkshopSearchHelper;

namespace elsaRa.Mobile.Core.Workshop
{
    public class MyJobsController
    {
        #region Private
        private Session session;

        /// <summary>
        /// MinDate and MaxDate only bound the search when ShowAll is set, and they stand in for an
        /// unbounded range.
        /// </summary>
        private readonly static DateTime MinDate = new DateTime(2000, 1, 1);

        private readonly static DateTime MaxDate = new DateTime(2100, 1, 1);
        #endregion

        #region Constructor and Public Fields
        public MyJobsController(Session session)
        {
            this.session = session;
        }
        public event EventHandler FormStateChanged;

        public MyJobsFormState State { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// The items are loaded separately because MyJobsFormState.Items is not stored with the
        /// state row. The saved SortBy is replaced by the app setting, so the sort choice comes
        /// from settings rather than from the saved form.
        /// </summary>
        public void Initialize()
        {
            State = this.session.DBApp.LoadSingle<MyJobsFormState>();
            State.SortBy = (MyJobsFormState.SortByEnum)session.AppSettings.WorkshopMyJobsSortBy;
            State.Items = session.DBApp.LoadAll<MyJobsFormStateItem>();
        }

        /// <summary>
        /// The state row and the item rows are flushed in two calls, matching how Initialize loads
        /// them.
        /// </summary>
        public void SaveState()
        {
            session.DBApp.FlushSingle(State);
            session.DBApp.Flush(State.Items);
        }

        /// <summary>
        /// The sort is applied to the current items first and then persisted to the app settings,
        /// so a later Initialize restores the same order.
        /// </summary>
        public void SetSortBy(int value)
        {
            State.SortBy = (MyJobsFormState.SortByEnum)value;
            SortItems();
            session.AppSettings.WorkshopMyJobsSortBy = (int)State.SortBy;
            session.DBApp.Save(session.AppSettings);
            RaiseFormStateChanged();
        }

        public void RaiseFormStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Only State is replaced. The stored rows are left alone until SaveState runs.
        /// </summary>
        public void Reset()
        {
            State = new MyJobsFormState();
            RaiseFormStateChanged();
        }

        /// <summary>
        /// A single date searches from that date to the same date. For example, with Date at 5
        /// March, fromDate and toDate are both 5 March, while ShowAll widens the range to 2000
        /// through 2100.
        /// </summary>
        public void LoadItems()
        {
            var fromDate = State.Date;
            var toDate = State.Date;

            if (State.ShowAll)
            {
                fromDate = MinDate;
                toDate = MaxDate;
            }

            var workshopSearchHelper = WorkshopSearchHelper.GetProductSpecificInstance(session, new WorkshopSearchHelperCore(session));
            var searchResults = workshopSearchHelper.Search(string.Empty, (int)StatusFilterType.StatusComplete, session.Userlicence.Username, fromDate, toDate);

            // The list is rebuilt from scratch, so items from an earlier load never linger.
            State.Items = new List<MyJobsFormStateItem>();
            // Rows are taken in job-date order, so the first row of each job creates its item and
            // later rows with the same JobNo only add lines to it.
            foreach (var o in searchResults.OrderBy(x => x.JobDate).ToList())
            {
                LoadItem(o);
            }
            // The final order comes from SortBy, not from the job-date order used while merging.
            SortItems();

            State.State = MyJobsFormState.StateEnum.ItemsLoaded;
            RaiseFormStateChanged();
        }

        public void UpdateDate(DateTime date)
        {
            State.ShowAll = false;
            State.Date = date;
        }

        public void ShowAll()
        {
            State.ShowAll = true;
        }

        public Dictionary<int, string> GetSortByList()
        {
            return new Dictionary<int, string>
            {
                { 0, Strings.DateTime },
                { 1, Strings.Item },
                { 2, Strings.Job },
                { 3, Strings.Sent }
            };
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Turns one search row into a list entry, or appends that row's item description and
        /// number to an entry that already exists for the job.
        /// </summary>
        private void LoadItem(WorkshopSearchResult searchResult)
        {
            var details1 = TextHelper.AppendDetails(string.Empty, false, string.Empty, searchResult.ItemDesc);
            details1 = TextHelper.AppendDetails(details1, true, string.Empty, searchResult.ItemNo);

            var foundItem = State.Items.FirstOrDefault(x => x.JobNo == searchResult.JobNo);
            if (foundItem == null)
            {
                var title = TextHelper.AppendDetails(string.Empty, false, string.Empty, searchResult.JobDate.ToShortDateString());
                title = TextHelper.AppendDetails(title, true, string.Empty, searchResult.JobTime);
                title = TextHelper.AppendDetails(title, true, string.Empty, searchResult.DelName);
                title = TextHelper.AppendDetails(title, true, string.Empty, searchResult.Postcode);

                var details2 = string.Empty;
                details2 = TextHelper.AppendDetails(details2, true, Strings.Job, searchResult.JobNo);
                details2 = TextHelper.AppendDetails(details2, true, string.Empty, searchResult.AcctName);

                var details1Complete = string.Empty;
                if (!string.IsNullOrEmpty(searchResult.JobDesc))
                {
                    details1Complete += searchResult.JobDesc;
                    details1Complete += System.Environment.NewLine;
                }
                details1Complete += details1;

                // A job counts as complete if the search says so or if a ZWOUCOMP transaction is
                // still pending for it.
                var complete = searchResult.Complete;
                var partiallyComplete = searchResult.PartiallyComplete;
                if (!complete)
                {
                    complete = session.IsTransactionPending(TransactionType.ZWOUCOMP, ParameterType.PERSONALCOMPLETEDLATER, searchResult.JobNo);
                }
                // When a ZWOUCOMP transaction is pending, the partial flag is cleared, so the job
                // shows as fully complete.
                if (complete && partiallyComplete && session.IsTransactionPending(TransactionType.ZWOUCOMP, ParameterType.PERSONALCOMPLETEDLATER, searchResult.JobNo))
                {
                    partiallyComplete = false;
                }
                // A job that is neither complete nor partial becomes partial only when a
                // ZPARTIALISSUED transaction is pending and no ZWOUCOMP transaction is.
                if (!partiallyComplete && !complete)
                {
                    if (session.IsTransactionPending(TransactionType.ZPARTIALISSUED, ParameterType.PERSONALCOMPLETEDLATER, searchResult.JobNo)
                        && !session.IsTransactionPending(TransactionType.ZWOUCOMP, ParameterType.PERSONALCOMPLETEDLATER, searchResult.JobNo))
                    {
                        partiallyComplete = true;
                    }
                }

                var sentDate = GetSentDate(searchResult.JobNo);

                foundItem = new MyJobsFormStateItem
                {
                    JobNo = searchResult.JobNo,
                    Title = title,
                    Details1 = details1Complete,
                    Details2 = details2,
                    Complete = complete,
                    ItemNo = searchResult.ItemNo,
                    SentDate = sentDate,
                    JobDate = searchResult.JobDate,
                    PartiallyComplete = partiallyComplete,
                    JobTime = searchResult.JobTime
                };
                State.Items.Add(foundItem);
            }
            else
            {
                // A repeat row for the job adds its details as a new line under the existing text.
                foundItem.Details1 = foundItem.Details1 + System.Environment.NewLine + details1;
            }
        }

        /// <summary>
        /// Returns the latest Sent time among push messages of type ZWORKSHOPJOBREMA that target
        /// this job. With no such message it returns DateTime.MaxValue, so unsent jobs sort after
        /// every sent job when ordering by Sent.
        /// </summary>
        private DateTime GetSentDate(string jobNo)
        {
            var table = session.DBData.GetTable<Models.PushMessage>()
                .Where(x => (int)x.Type == (int)TransactionType.ZWORKSHOPJOBREMA && x.Target == jobNo);
            if (table.Count() > 0)
            {
                return table.Max(x => x.Sent);
            }
            return DateTime.MaxValue;
        }

        /// <summary>
        /// A SortBy value outside the four cases leaves the order unchanged. This can happen
        /// because SetSortBy and Initialize cast an int into the enum without checking it.
        /// </summary>
        private void SortItems()
        {
            switch (State.SortBy)
            {
                case MyJobsFormState.SortByEnum.JobDate:
                    State.Items = State.Items.OrderBy(x => x.JobDate).ThenBy(x => x.JobTime).ToList();
                    break;
                case MyJobsFormState.SortByEnum.ItemNumber:
                    State.Items = State.Items.OrderBy(x => x.ItemNo).ToList();
                    break;
                case MyJobsFormState.SortByEnum.JobNumber:
                    State.Items = State.Items.OrderBy(x => x.JobNo).ToList();
                    break;
                case MyJobsFormState.SortByEnum.Sent:
                    State.Items = State.Items.OrderBy(x => x.SentDate).ToList();
                    break;
            }
        }
        #endregion
    }
}

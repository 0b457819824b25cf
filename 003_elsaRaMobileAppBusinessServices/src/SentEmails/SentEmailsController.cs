/*
 * Loads the user's sent emails for a chosen date range and reports, through events, either an
 * invalid range or a replaced list.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Collections.ObjectModel;

namespace elsaRa.Mobile.AppBusinessServices.SentEmails
{
    public class SentEmailsController : SentEmailControllerBindings, IMVVMController
    {
        private readonly SentEmailsHelper sentEmailsHelper;

        public event EventHandler<EventArgs> EndDateBeforeStartDate;
        public event EventHandler<EventArgs> RefreshList;

        public SentEmailsController(IAppServices session)
        {
            sentEmailsHelper = new SentEmailsHelper(session);
            SentEmails = new ObservableCollection<MobileEmailModel>();
        }

        public void Initialise()
        {
            StartDate = DateTime.Now.Date;
            EndDate = DateTime.Now.Date;
            LoadList();
        }

        public void LoadList()
        {
            // If the end is earlier than the start, only the warning event fires and the list
            // stays as it was.
            if (EndDate < StartDate)
            {
                EndDateBeforeStartDate?.Invoke(this, EventArgs.Empty);
                return;
            }
            // SentEmails then points at a new collection and its setter raises no notification, so
            // RefreshList is how listeners learn to rebind.
            SentEmails.Clear();
            SentEmails = sentEmailsHelper.GetSentEmailsByUser(StartDate.Date, EndDate.Date);
            RefreshList?.Invoke(this, EventArgs.Empty);
        }
    }
}

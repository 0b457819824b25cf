using System;
using System.Linq;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.SentEmails;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Email.SentEmails
{
    /// <summary>
    /// The sent emails list: a start and end date, and one row per email the user sent between
    /// them. The dates are read when the list is refreshed from the options menu.
    /// </summary>
    class SentEmailsFragment : MVVMFragmentBase<SentEmailsController>
    {
        EditText txtStartDate;
        EditText txtEndDate;
        ListView lstSentEmails;

        public override int ViewId
        {
            get { return Resource.Layout.SentEmails; }
        }

        protected override void SetUpControls()
        {
            txtStartDate = view.FindViewById<EditText>(Resource.Id.txtSentEmailsStartDate);
            txtEndDate = view.FindViewById<EditText>(Resource.Id.txtSentEmailsEndDate);
            lstSentEmails = view.FindViewById<ListView>(Resource.Id.lstSentEmails);

            txtStartDate.Text = controller.StartDate.ToShortDateString();
            txtEndDate.Text = controller.EndDate.ToShortDateString();
            // A date that does not parse leaves the controller's date as it was.
            txtStartDate.TextChanged += (s, e) => { if (DateTime.TryParse(txtStartDate.Text, out var d)) controller.StartDate = d; };
            txtEndDate.TextChanged += (s, e) => { if (DateTime.TryParse(txtEndDate.Text, out var d)) controller.EndDate = d; };

            controller.RefreshList += Controller_RefreshList;
            ShowList();
        }

        void Controller_RefreshList(object sender, EventArgs e)
        {
            ShowList();
        }

        void ShowList()
        {
            var rows = controller.SentEmails.Select(a => a.Date.ToString("g") + "  " + a.EmailType + "  " + (a.ContNo ?? a.JobNo ?? a.ItemNo) + "  " + string.Join(", ", a.Addresses ?? new System.Collections.Generic.List<string>())).ToList();
            lstSentEmails.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, rows);
        }

        public override void OnDestroy()
        {
            if (controller != null)
            {
                controller.RefreshList -= Controller_RefreshList;
            }
            base.OnDestroy();
        }
    }
}

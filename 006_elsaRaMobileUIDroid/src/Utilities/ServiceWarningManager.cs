/*
 * Turns controller service events into Android dialogs and actions through handlers with
 * event-handler signatures. Service and service-due warnings show an alert whose buttons continue
 * through the event's postBack, go back through OnBackPressed, or open service-level selection.
 * Book-into-service events go straight to selection, which starts BookInActivity with the chosen
 * level. Country-level events save one service book-in transaction per checked result through the
 * session. Dialogs are raised through RunOnUiThread, so the handlers can be called off the UI
 * thread.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Widget;

using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.ServiceModule;

namespace elsaRa.Mobile.UI.Droid.Utilities
{
    class ServiceWarningManager
    {
        private Activity activity;
        /// <summary>
        /// Used only by the country-level book-in, for the depot, the user name and saving
        /// transactions.
        /// </summary>
        protected readonly IAppServices session;

        public const string ItemNoKey = "ItemNoKey";
        public const string ItemDescKey = "ItemDescKey";
        public const string ServiceDueKey = "ServiceDueKey";
        public const string ScreenFromKey = "ScreenFromKey";
        public const string ReturnedResultsKey = "ReturnedResultsKey";

        const int CountryLevelServiceDueWarning = 1;

        public ServiceWarningManager(Activity activity, IAppServices session)
        {
            // Every handler needs the activity for dialogs and resources; session is not checked.
            if (activity == null)
                throw new NullReferenceException("activity");

            this.activity = activity;
            this.session = session;
        }

        public void Controller_BookIntoService(object sender, AllocationItemServiceNeededEventArgs e)
        {
            // Passing true means that a single available level still shows an overdue notice
            // before book-in.
            BookInToServiceSelection(true, e.ItemNo, e.ServiceLevels);
        }

        public void Controller_ProcessServiceWarnings(object sender, AllocationItemServiceWarningEventArgs e)
        {
            // Each handler captures e, so Continue resumes the interrupted operation and the
            // service button opens selection with overDueItems false.
            EventHandler<DialogClickEventArgs> PickAnywayClickHandler = (a, b) => { e.postBack.DoPostBack(); };
            EventHandler<DialogClickEventArgs> PutBackClickHandler = (a, b) => { activity.OnBackPressed(); };

            EventHandler<DialogClickEventArgs> ServiceClickHandler = (a, b) =>
            {
                BookInToServiceSelection(false, e.ItemNo, e.ServiceLevels);
            };

            activity.RunOnUiThread(() =>
                {
                    // One line per message component, built from a format resource with its name
                    // and days till due; with no components the dialog still shows, with an empty
                    // message.
                    StringBuilder sb = new StringBuilder();

                    foreach (AllocationItemServiceWarningEventArgs.MessageComponent current in e.MessageComponents)
                    {
                        sb.AppendLine(string.Format(activity.Resources.GetString(Resource.String.AllocationItemServiceWarningServiceDaysIn), current.Name, current.DaysTillDue));
                    }

                    new AlertDialog.Builder(activity)
                        .SetMessage(sb.ToString())
                        .SetNegativeButton(activity.Resources.GetString(Resource.String.Continue), PickAnywayClickHandler)
                        .SetNeutralButton(activity.Resources.GetString(Resource.String.PutBack), PutBackClickHandler)
                        .SetPositiveButton(activity.Resources.GetString(Resource.String.AllocationItemServiceWarningYes), ServiceClickHandler)
                        .Show();
                });
        }

        public void Controller_ProcessServiceDueWarnings(object sender, AllocationItemServiceDueWarningEventArgs e)
        {
            // We can receive the service due warning events but have nothing in the message string.
            if (!string.IsNullOrWhiteSpace(e.MessageString))
            {
                EventHandler<DialogClickEventArgs> PickAnywayClickHandler = (a, b) => { e.postBack.DoPostBack(); };
                EventHandler<DialogClickEventArgs> PutBackClickHandler = (a, b) => { activity.OnBackPressed(); };

                activity.RunOnUiThread(() =>
                {
                    new AlertDialog.Builder(activity)
                        .SetMessage(e.MessageString)
                        // Pick Anyway
                        .SetNegativeButton(activity.Resources.GetString(Resource.String.OK), PickAnywayClickHandler)
                        // Put back
                        .SetPositiveButton(activity.Resources.GetString(Resource.String.Cancel), PutBackClickHandler)
                        .Show();
                });
            }
        }

        private void BookInToServiceSelection(bool overDueItems, string itemNo, string[] availableServiceLevels)
        {
            // The intent always carries Repair false and the full level list along with the chosen
            // level.
            Action<string> startBookIn =
                selectedSeviceLevel =>
                        activity.StartActivity(new Intent(activity, typeof(BookInActivity)).PutExtra("ItemNo", itemNo).PutExtra("Repair", false).PutExtra("AvailableServiceLevels", availableServiceLevels).PutExtra("SelectedServiceLevel", selectedSeviceLevel));

            EventHandler<DialogClickEventArgs> serviceSelectionHandler = (sender, e) =>
            {
                // List entry 0 is "Select a service level" skip over this if selected
                string selectedSeviceLevel = e.Which > 0 ? availableServiceLevels[e.Which] : availableServiceLevels[0];
                startBookIn(selectedSeviceLevel);
            };

            // If there is only one available service level just go straight into BookInForm
            if (availableServiceLevels.Count() == 1)
            {
                if (overDueItems)
                {
                    // The user must acknowledge the notice, and the shared selection handler then
                    // starts the book-in with the only level.
                    activity.RunOnUiThread(() => DialogHelper.ShowOK(activity, string.Empty, activity.Resources.GetString(Resource.String.AllocationItemServiceDueOverDueOnlyServiceLevels), serviceSelectionHandler));
                }
                else
                {
                    startBookIn(availableServiceLevels[0]);
                }
                return;
            }

            // Otherwise provide a choice of service options
            int titleId = overDueItems ? Resource.String.AllocationItemServiceDueOverDueChooseServiceLevels : Resource.String.AllocationItemServiceDueChooseServiceLevels;
            activity.RunOnUiThread(() => DialogHelper.ShowList(activity, activity.Resources.GetString(titleId), availableServiceLevels, serviceSelectionHandler));
        }

        public void Controller_BookCountryLevelIntoService(object sender, AllocationItemServiceDueWarningEventArgs e)
        {
            BookCountryLevelIntoService(e.Results, e.ItemNo);
        }

        /// <summary>
        /// Unchecked results are skipped and a null list throws. Each checked one builds its own
        /// parameters: a new 32-character hex id (a Guid without hyphens), quantity 1, start, end
        /// and transaction dates all set to now, and the stock check overridden.
        /// </summary>
        private void BookCountryLevelIntoService(List<ServiceDueSearchResult> results, string itemNo)
        {
            foreach (ServiceDueSearchResult result in results)
            {
                if (result.ServiceChecked)
                {
                    CommonData.TransactionClasses.ParameterClasses.BookInServiceParameters parms = new CommonData.TransactionClasses.ParameterClasses.BookInServiceParameters()
                    {
                        NewRecId = Guid.NewGuid().ToString().Replace("-", String.Empty),
                        ItemNumber = itemNo,
                        Quantity = 1,
                        StartDate = DateTime.Now,
                        EndDate = DateTime.Now,
                        TranDate = DateTime.Now,
                        Depot = session.Depot,
                        UserName = session.Userlicence.Username,
                        Type = CommonData.Enums.ServiceRepairTypeEnum.Service,
                        TestCode = result.TestCode,
                        ServiceCode = result.ServiceCode,
                        Details = string.Empty,
                        StockCheckOverride = true
                    };

                    // Saved as a ServiceBookIn transaction, one call per checked result.
                    session.SaveTransaction(CommonData.Enums.TransactionType.ServiceBookIn, parms);
                }
            }
        }
    }
}

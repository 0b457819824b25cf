/*
 * Handles a job wizard that finds an existing works order by number instead of creating one.
 * Searching clears the current job, fetches and validates the order, loads it into the wizard
 * state, notifies listeners and saves state. If the job was created on the mobile, a start action
 * is also queued and the item tab selected. Saving writes allocations and labour, completes the
 * job header and action, replays transactions stored against the job's InspRECID, then resets the
 * wizard.
 */
using System;
using System.Linq;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate
{
    public class CorporateCreatedJobWizardController : JobWizardController
    {
        public CorporateCreatedJobWizardController(Interfaces.IAppServices session, Interfaces.IImageLoader imageLoader, Interfaces.IWorkshopHelper workshopHelper, IWorkshopJobTextManager textManager, Interfaces.IStockItemAvailabilityHelper availabilityHelper, Interfaces.ISpinnerItemsFactory statusListFactory) : base(session, imageLoader, workshopHelper, textManager, availabilityHelper, statusListFactory)
        {
        }


        /// <summary>
        /// Starting only updates wizard state, stamping the current local time as the start time.
        /// </summary>
        public override void StartJob()
        {
            State.Started = true;
            State.StartTime = DateTime.Now;
            State.State = JobWizardFormState.StateEnum.JobStarted;
        }

        public override bool SearchForJob(string jobNo)
        {
            // Clears the job first, so any failed lookup leaves an empty works order rather than
            // the previously selected job.
            State.Job = new WorksOrder();

            if (string.IsNullOrEmpty(jobNo))
                return false;

            WorksOrder job = workshopHelper.GetJob(jobNo, false, false);

            if (job == null)
                return false;

            if (!CheckJobIsValid(job))
                return false;

            State.State = JobWizardFormState.StateEnum.JobSelected;
            State.Job = job;

            LoadJob(job);

            RaiseFormStateChanged();

            SaveState();

            // Only jobs flagged as created on the mobile get a start action, after their state has
            // been saved.
            if (State.IsJobCreatedInMobile)
            {
                CreateStartJobMobileAction();
                RaiseFormStateChanged(FormStateChangeEventArgs.SelectTabEnum.SelectItem);
            }

            return true;
        }

        protected override void CreateSaveTransactions()
        {
            SaveAllocations();

            SaveLabour();

            CompleteJobHeader();

            CompleteJobAction();

            SaveEmailTransactions();

            // Reset runs last because the steps above still read State.Job.
            Reset();
        }

        private void SaveEmailTransactions()
        {
            // Stored extended test definition parameters for this job are each sent as one
            // transaction, then deleted so they are not sent twice.
            var sts = session.DBApp.GetTable<Models.SerializedData>().Where(a => a.Identifier == State.Job.InspRECID && a.Type == typeof(CommonData.TransactionClasses.ParameterClasses.SendExtendedTestDefParameters).FullName).ToList();
            foreach (Models.SerializedData st in sts)
            {
                var t = Newtonsoft.Json.JsonConvert.DeserializeObject<CommonData.TransactionClasses.ParameterClasses.SendExtendedTestDefParameters>(st.Data);
                session.SaveTransaction(CommonData.Enums.TransactionType.StartWorksOrderCounterAppAndSendAttachedDocs, t);
            }
            session.DBApp.DeleteCollection(sts);

            // Runs after the delete above, so rows already sent as extended test parameters are
            // not read again here.
            var sts2 = session.DBApp.GetTable<Models.SerializedData>().Where(a => a.Identifier == State.Job.InspRECID).ToList();
            foreach (Models.SerializedData st in sts2)
            {
                var t = Newtonsoft.Json.JsonConvert.DeserializeObject<CommonData.TransactionClasses.LegacyTransactionClasses.Transaction>(st.Data);
                t.Date = DateTime.Now;
                // Single throws unless the transaction has exactly one JobNo parameter; its value
                // becomes the current job number.
                t.Parameters.Single(a => a.Type == CommonData.Enums.ParameterType.JobNo).Value = State.Job.JobNo;
                session.SaveTransaction(t);
            }
            session.DBApp.DeleteCollection(sts2);
        }
    }
}

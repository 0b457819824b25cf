using Android.App;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using Java.Lang;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard
{
    /// <summary>
    /// Retained task fragment of the job wizard, found by the tag "JobWizardTaskFragment". It keeps
    /// the wizard's controller across activity restarts and runs the job's server work (saving,
    /// the PO request, refreshing the parts) off the UI thread behind a progress dialog.
    /// </summary>
    internal class JobWizardTaskFragment : TaskFragment
    {
        internal JobWizardController Controller { get; set; }

        /// <summary>
        /// Saves the job; with closeOnFinish the wizard closes once the job is saved.
        /// </summary>
        public void CompleteJob(Session session, bool closeOnFinish)
        {
            Task = new CompleteJobTask(this, closeOnFinish);
            Task.Execute();
        }

        public void CreatePORequest()
        {
            Task = new CreatePORequestTask(this);
            Task.Execute();
        }

        public void RefreshParts()
        {
            Task = new RefreshPartsTask(this);
            Task.Execute();
        }

        #region Nested type: CompleteJobTask

        private class CompleteJobTask : AsyncTaskBase
        {
            private readonly JobWizardTaskFragment parent;
            private readonly bool closeOnFinish;

            public CompleteJobTask(JobWizardTaskFragment parent, bool closeOnFinish)
            {
                this.parent = parent;
                this.closeOnFinish = closeOnFinish;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.AppTitle, Resource.String.Working_on_it, false);
            }

            protected override Object DoBackgroundWork(params Object[] @params)
            {
                // The controller shows its own messages when the job does not validate.
                return parent.Controller.SaveJob();
            }

            protected override void OnPostExecute(Object result)
            {
                parent.DismissProgress();
                base.OnPostExecute(result);

                if (closeOnFinish && (bool)result && parent.Activity != null)
                {
                    parent.Activity.Finish();
                }
            }
        }

        #endregion

        #region Nested type: CreatePORequestTask

        private class CreatePORequestTask : AsyncTaskBase
        {
            private readonly JobWizardTaskFragment parent;

            public CreatePORequestTask(JobWizardTaskFragment parent)
            {
                this.parent = parent;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.AppTitle, Resource.String.Working_on_it, false);
            }

            protected override Object DoBackgroundWork(params Object[] @params)
            {
                return parent.Controller.CreatePORequest();
            }

            protected override void OnPostExecute(Object result)
            {
                parent.DismissProgress();
                base.OnPostExecute(result);

                // A refused request has shown its message; the entered PO stays for another try.
                if ((bool)result)
                {
                    parent.Controller.HandlePOResult();
                }
            }
        }

        #endregion

        #region Nested type: RefreshPartsTask

        private class RefreshPartsTask : AsyncTaskBase
        {
            private readonly JobWizardTaskFragment parent;
            private WorksOrder job;

            public RefreshPartsTask(JobWizardTaskFragment parent)
            {
                this.parent = parent;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.AppTitle, Resource.String.LoadingItems, false);
            }

            protected override Object DoBackgroundWork(params Object[] @params)
            {
                job = parent.Controller.RefreshWorksOrder();
                return true;
            }

            protected override void OnPostExecute(Object result)
            {
                parent.DismissProgress();
                base.OnPostExecute(result);

                // The parts fragment writes each PO number the server now holds into its part.
                parent.Controller.RefreshParts(job);
            }
        }

        #endregion
    }
}
